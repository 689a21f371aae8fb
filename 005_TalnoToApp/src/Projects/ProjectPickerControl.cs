using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using TalnoTo.Models;

namespace TalnoTo.App.Projects
{
    /// <summary>
    /// The title bar's connection picker: every available project with its connections, the active
    /// one marked, an entry to work without a connection, and the project actions below.
    /// </summary>
    public class ProjectPickerControl : XtraUserControl
    {
        /// <summary>The actions offered under the list.</summary>
        public enum PickerAction
        {
            NewProject,
            NewConnection,
            Manage,
            RefreshObjects,
        }

        /// <summary>A connection was chosen; a null connection means "no connection".</summary>
        public sealed class ConnectionChosenEventArgs : EventArgs
        {
            public ConnectionChosenEventArgs(ProjectInfo project, ConnectionInfo connection)
            {
                Project = project;
                Connection = connection;
            }

            public ProjectInfo Project { get; }

            public ConnectionInfo Connection { get; }
        }

        public sealed class PickerActionEventArgs : EventArgs
        {
            public PickerActionEventArgs(PickerAction action)
            {
                Action = action;
            }

            public PickerAction Action { get; }
        }

        private readonly TreeView tree;
        private readonly FlowLayoutPanel actions;
        private Font boldFont;

        public event EventHandler<ConnectionChosenEventArgs> ConnectionChosen;

        public event EventHandler<PickerActionEventArgs> ActionChosen;

        public ProjectPickerControl()
        {
            tree = new TreeView { Name = "projectTree", Dock = DockStyle.Fill, HideSelection = false, FullRowSelect = true, ShowLines = false, BorderStyle = BorderStyle.None };
            tree.NodeMouseClick += (sender, e) => { if (e.Button == MouseButtons.Left && e.Node.Tag is ConnectionInfo) Choose(e.Node); };
            tree.NodeMouseDoubleClick += (sender, e) => Choose(e.Node);
            tree.KeyDown += (sender, e) => { if (e.KeyCode == Keys.Return && tree.SelectedNode != null) { Choose(tree.SelectedNode); e.Handled = true; } };
            actions = new FlowLayoutPanel { Name = "actions", Dock = DockStyle.Bottom, Height = 64, FlowDirection = FlowDirection.LeftToRight, Padding = new Padding(4) };
            AddAction("New project...", PickerAction.NewProject);
            AddAction("New connection...", PickerAction.NewConnection);
            AddAction("Manage projects", PickerAction.Manage);
            AddAction("Refresh objects", PickerAction.RefreshObjects);
            Controls.Add(tree);
            Controls.Add(actions);
            Size = new Size(340, 420);
        }

        /// <summary>Lists the available projects and their connections again, marking the active connection.</summary>
        public void Reload(ProjectService service)
        {
            if (boldFont == null)
            {
                boldFont = new Font(tree.Font, FontStyle.Bold);
            }
            tree.BeginUpdate();
            try
            {
                tree.Nodes.Clear();
                if (service == null)
                {
                    return;
                }
                TreeNode none = tree.Nodes.Add("(no connection)");
                none.Tag = null;
                foreach (LoadedProject loaded in service.Projects.Where(p => p.IsAvailable && p.Info.Connections.Count > 0)
                             .OrderByDescending(p => p.Info.IsFavorite).ThenBy(p => p.DisplayName, StringComparer.CurrentCultureIgnoreCase))
                {
                    TreeNode projectNode = tree.Nodes.Add(loaded.DisplayName);
                    projectNode.Tag = loaded.Info;
                    foreach (ConnectionInfo connection in loaded.Info.Connections)
                    {
                        TreeNode node = projectNode.Nodes.Add(connection.Name + "  (" + ConnectionTypeNames.Short(connection.Type) + ", " + ConnectionTypeNames.Badge(connection.Environment) + ")");
                        node.Tag = connection;
                        node.ForeColor = EnvironmentColors.Parse(connection.Color, tree.ForeColor);
                        if (ReferenceEquals(connection, service.ActiveConnection))
                        {
                            node.NodeFont = boldFont;
                            tree.SelectedNode = node;
                        }
                    }
                    projectNode.Expand();
                }
                if (service.ActiveConnection == null)
                {
                    none.NodeFont = boldFont;
                    tree.SelectedNode = none;
                }
            }
            finally
            {
                tree.EndUpdate();
            }
        }

        private void AddAction(string text, PickerAction action)
        {
            var button = new SimpleButton { Text = text, Size = new Size(160, 24), Name = "action" + action };
            button.Click += (sender, e) => ActionChosen?.Invoke(this, new PickerActionEventArgs(action));
            actions.Controls.Add(button);
        }

        private void Choose(TreeNode node)
        {
            if (node == null)
            {
                return;
            }
            var connection = node.Tag as ConnectionInfo;
            if (connection != null)
            {
                ConnectionChosen?.Invoke(this, new ConnectionChosenEventArgs(node.Parent.Tag as ProjectInfo, connection));
            }
            else if (node.Parent == null && node.Tag == null)
            {
                ConnectionChosen?.Invoke(this, new ConnectionChosenEventArgs(null, null));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && boldFont != null)
            {
                boldFont.Dispose();
                boldFont = null;
            }
            base.Dispose(disposing);
        }
    }
}
