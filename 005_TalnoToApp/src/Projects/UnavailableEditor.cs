using System.Drawing;
using System.Windows.Forms;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.App.Projects
{
    /// <summary>
    /// Stands in the connection dialog for a database type whose provider is not loaded: it says
    /// so, keeps the connection string it was given unchanged, and refuses to save.
    /// </summary>
    internal sealed class UnavailableEditor : ConnectionEditor
    {
        private readonly ConnectionType type;
        private readonly Label notice;
        private string connectionString = string.Empty;

        public UnavailableEditor(ConnectionType type)
        {
            this.type = type;
            notice = new Label
            {
                Dock = DockStyle.Fill,
                ForeColor = Color.Firebrick,
                Text = "No provider for " + ConnectionTypeNames.Display(type) + " is loaded. Its plug-in is missing from the plugins folder or could not be started; see the log.",
            };
            Controls.Add(notice);
            Size = new Size(500, 60);
        }

        public override ConnectionType EngineType => type;

        public override string BuildConnectionString() => connectionString;

        public override void LoadConnectionString(string connectionString) => this.connectionString = connectionString ?? string.Empty;

        public override string ValidateFields() => notice.Text;

        public override void ApplyDefaults()
        {
        }
    }
}
