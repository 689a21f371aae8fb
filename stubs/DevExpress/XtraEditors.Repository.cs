// Stand-in for DevExpress.XtraEditors.Repository (not the vendor's code): the editor settings
// that the project sets, applied by the owning editor. Partial, so other files may add members.
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>The settings of a <see cref="TextEdit"/>.</summary>
    public partial class RepositoryItemTextEdit
    {
        private string _nullValuePrompt;
        private bool _nullValuePromptShowForEmptyValue;

        /// <summary>Grey hint text shown while the editor is empty.</summary>
        public string NullValuePrompt
        {
            get => _nullValuePrompt;
            set { _nullValuePrompt = value; Owner?.Invalidate(); }
        }

        /// <summary>Keep showing the hint while the empty editor has the focus.</summary>
        public bool NullValuePromptShowForEmptyValue
        {
            get => _nullValuePromptShowForEmptyValue;
            set { _nullValuePromptShowForEmptyValue = value; Owner?.Invalidate(); }
        }
    }
}
