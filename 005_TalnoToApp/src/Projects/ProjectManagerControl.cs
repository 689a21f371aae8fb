/*
 * Shows the program's projects and their connections as a two-level tree, with a toolbar that acts
 * on the focused row and a read-only panel describing it. Each toolbar handler reads SelectedRow
 * and then hands the work to ProjectUi, the ProjectService or ProjectPackage. It changes the tree
 * directly only through RefreshDetails. The control subscribes to the service's Changed and
 * ActiveChanged events, and each one rebuilds the whole tree through RebuildTree. That rebuild
 * regenerates the ManageRow list and the image collection, rebinds the tree, restores the previous
 * focus and then refreshes the buttons and the details.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using ConnectionInfo = TalnoTo.Models.ConnectionInfo;
using ProjectInfo = TalnoTo.Models.ProjectInfo;

namespace TalnoTo.App.Projects
{
    /// <summary>
    /// Projects &amp; Connections manager page. Projects are
    /// top rows in the tree, their connections the child rows; the toolbar
    /// acts on the selection and the details panel mirrors it. Double-click
    /// a row to edit it.
    /// </summary>
    public class ProjectManagerControl : UserControl
    {
        #region Controls

        private IContainer components = null;
        private PanelControl pnlLeft;
        private SimpleButton btnNewProject;
        private SimpleButton btnNewConnection;
        private SimpleButton btnEdit;
        private SimpleButton btnRemove;
        private SimpleButton btnSetActive;
        private SimpleButton btnSetDefault;
        private SimpleButton btnFavorite;
        private SimpleButton btnNotes;
        private SimpleButton btnOpenFolder;
        private SimpleButton btnAddExisting;
        private SimpleButton btnExport;
        private SimpleButton btnImport;
        private SimpleButton btnRelocate;
        private PanelControl pnlDetails;
        private MemoEdit memoDetails;
        private TreeList tlProjects;
        /// <summary>
        /// Holds one 16-pixel image per row, both project tiles and engine logos. Rows point into
        /// it by index, and ClearImages empties it at the start of every rebuild.
        /// </summary>
        private DevExpress.Utils.ImageCollection imageCollection;
        private TreeListColumn colName;
        private TreeListColumn colKind;
        private TreeListColumn colEnv;
        private TreeListColumn colFlags;
        private FolderBrowserDialog folderBrowserDialog;
        private SaveFileDialog saveFileDialog;
        private OpenFileDialog openFileDialog;
        #endregion

        /// <summary>
        /// Source of the project list, the active project and connection, the store and the notes.
        /// Its events trigger every rebuild.
        /// </summary>
        private readonly ProjectService service;
        /// <summary>
        /// The same list instance stays bound as the tree's DataSource. It is cleared and refilled
        /// on each rebuild instead of being replaced.
        /// </summary>
        private readonly List<ManageRow> rows = new List<ManageRow>();
        /// <summary>
        /// Stays true while RebuildTree rebinds and refocuses, so the focus changes during that
        /// window do not each run RefreshDetails.
        /// </summary>
        private bool suppressSelection;

        public ProjectManagerControl(ProjectService service)
        {
            InitializeComponent();
            this.service = service;
            this.service.Changed += OnServiceChanged;
            this.service.ActiveChanged += OnServiceChanged;
            // The service's events hold references to this control, so they are detached on
            // disposal to stop later changes from rebuilding a disposed tree.
            this.Disposed += (s, e) =>
            {
                this.service.Changed -= OnServiceChanged;
                this.service.ActiveChanged -= OnServiceChanged;
            };
            // Fills the tree once at construction, because the service events only fire on later
            // changes.
            RebuildTree();
        }

#pragma warning disable RCS1163 // Unused parameter
#pragma warning disable IDE0060

        #region UI event handlers (wired in the designer)

        private void BtnNewProject_Click(object sender, EventArgs e)
        {
            ProjectUi.NewProjectWithConnection(FindForm(), service);
        }

        private void BtnNewConnection_Click(object sender, EventArgs e)
        {
            // Needs a row with project info. On a connection row the new connection goes to that
            // connection's parent project.
            var row = SelectedRow;
            if (row?.Project != null)
                ProjectUi.NewConnection(FindForm(), service, row.Project);
        }

        private void BtnEdit_Click(object sender, EventArgs e)
        {
            var row = SelectedRow;
            if (row?.Project == null) return;
            if (row.Connection != null)
                ProjectUi.EditConnection(FindForm(), service, row.Project, row.Connection);
            else
                ProjectUi.EditProject(FindForm(), service, row.Project);
        }

        /// <summary>
        /// A project row passes the LoadedProject rather than its info, so the row can be removed
        /// even when the project is unavailable.
        /// </summary>
        private void BtnRemove_Click(object sender, EventArgs e)
        {
            var row = SelectedRow;
            if (row == null) return;
            if (row.Connection != null)
                ProjectUi.RemoveConnection(FindForm(), service, row.Project, row.Connection);
            else
                ProjectUi.RemoveProject(FindForm(), service, row.Loaded);
        }

        private void BtnSetActive_Click(object sender, EventArgs e)
        {
            var row = SelectedRow;
            if (row?.Project != null)
                service.SetActive(row.Project, row.Connection);
        }

        private void BtnSetDefault_Click(object sender, EventArgs e)
        {
            var row = SelectedRow;
            if (row?.Connection != null)
                service.SetDefaultConnection(row.Project, row.Connection);
        }

        /// <summary>
        /// Only flips and saves the flag here. The star prefix and the sort order change only when
        /// the tree is rebuilt.
        /// </summary>
        private void BtnFavorite_Click(object sender, EventArgs e)
        {
            var row = SelectedRow;
            if (row?.Project == null) return;
            row.Project.IsFavorite = !row.Project.IsFavorite;
            service.SaveProject(row.Project);
        }

        private void BtnNotes_Click(object sender, EventArgs e)
        {
            var row = SelectedRow;
            if (row?.Project == null) return;
            if (row.Connection != null)
                ProjectUi.ShowConnectionNotes(FindForm(), service, row.Project, row.Connection);
            else
                ProjectUi.ShowProjectNotes(FindForm(), service, row.Project);
            // The notes dialog can add or delete notes, so the details panel is rebuilt afterwards
            // to update the notes summary.
            RefreshDetails();
        }

        private void BtnOpenFolder_Click(object sender, EventArgs e)
        {
            var row = SelectedRow;
            if (row?.Loaded == null) return;
            // The folder is wrapped in quotes so that a path containing spaces reaches
            // explorer.exe as a single argument.
            if (System.IO.Directory.Exists(row.Loaded.Folder))
                System.Diagnostics.Process.Start("explorer.exe", "\"" + row.Loaded.Folder + "\"");
            else
                Toasts.Warning(this, "This project's folder no longer exists.", "Open folder");
        }

        private void BtnAddExisting_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog.ShowDialog(FindForm()) != DialogResult.OK) return;
            try
            {
                service.AddExisting(folderBrowserDialog.SelectedPath);
            }
            catch (Exception ex)
            {
                Toasts.Error(this, ex.Message, "Could not add project");
            }
        }

        /// <summary>
        /// Export works only on a project row with info. The passphrase is asked for first, then
        /// the target file, and cancelling either one ends the export with nothing written.
        /// </summary>
        private void BtnExport_Click(object sender, EventArgs e)
        {
            var row = SelectedRow;
            if (row?.Project == null || row.Connection != null) return;
            using (var dialog = new PassphraseDialog(true, row.Project.Name))
            {
                if (dialog.ShowDialog(FindForm()) != DialogResult.OK) return;
                // Proposes the project name as the file name. The dialog's DefaultExt adds the
                // package extension.
                saveFileDialog.FileName = row.Project.Name;
                if (saveFileDialog.ShowDialog(FindForm()) != DialogResult.OK) return;
                try
                {
                    ProjectPackage.Export(service, row.Project, saveFileDialog.FileName,
                        dialog.Passphrase, dialog.IncludeFiles);
                    Toasts.Success(this, "Project exported to " + saveFileDialog.FileName, "Export project");
                }
                catch (Exception ex)
                {
                    Toasts.Error(this, "Export failed: " + ex.Message, "Export project");
                }
            }
        }

        /// <summary>
        /// Opens the import file browser directly (the manager's own Import
        /// toolbar button routes through BtnImport_Click).
        /// </summary>
        public void ImportProject()
        {
            BtnImport_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// Import proceeds in order: pick the package, read its manifest, ask for a passphrase only
        /// if the manifest reports secrets, decide how to handle an id clash, choose the target
        /// folder, then import. Cancelling any dialog returns with nothing imported.
        /// </summary>
        private void BtnImport_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog(FindForm()) != DialogResult.OK) return;

            try
            {
                var manifest = ProjectPackage.ReadManifest(openFileDialog.FileName);

                string passphrase = null;
                if (manifest.HasSecrets)
                {
                    using (var dialog = new PassphraseDialog(false, manifest.ProjectName))
                    {
                        if (dialog.ShowDialog(FindForm()) != DialogResult.OK) return;
                        passphrase = dialog.Passphrase;
                    }
                }

                // Same id already imported somewhere? Offer replace / copy.
                var existing = service.Projects.FirstOrDefault(p => p.IsAvailable && p.Info.Id == manifest.ProjectId);
                // Without an available project of the same id there is no clash, so the import is
                // always treated as a copy into a new folder.
                var conflict = ProjectPackage.ConflictMode.ImportAsCopy;
                if (existing != null)
                {
                    // A remembered choice of replace or copy skips the prompt. Any other stored
                    // value falls through to the Yes/No/Cancel question.
                    var remembered = TalnoTo.App.Settings.ProjectManagerSettings.Current.ImportExisting;
                    if (remembered == TalnoTo.App.Settings.HostSettings.ProjectManager.ImportReplace)
                        conflict = ProjectPackage.ConflictMode.Replace;
                    else if (remembered == TalnoTo.App.Settings.HostSettings.ProjectManager.ImportCopy)
                        conflict = ProjectPackage.ConflictMode.ImportAsCopy;
                    else
                    {
                        var answer = DevExpress.XtraEditors.XtraMessageBox.Show(FindForm(),
                            "\"" + manifest.ProjectName + "\" is already imported.\n\n" +
                            "Yes — replace the existing project (overwrites its connections and notes)\n" +
                            "No — import as a copy with a fresh id (keeps both)",
                            "Import project", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        if (answer == DialogResult.Cancel) return;
                        conflict = answer == DialogResult.Yes ? ProjectPackage.ConflictMode.Replace : ProjectPackage.ConflictMode.ImportAsCopy;
                    }
                }

                string targetFolder;
                if (conflict == ProjectPackage.ConflictMode.Replace)
                {
                    // A replace always reuses the existing project's folder, so no folder dialog
                    // is shown.
                    targetFolder = existing.Folder;
                }
                else
                {
                    folderBrowserDialog.Description = "Choose where to import the project";
                    if (folderBrowserDialog.ShowDialog(FindForm()) != DialogResult.OK) return;
                    targetFolder = folderBrowserDialog.SelectedPath;
                    // A copy must land in a folder that does not already hold a project. Existing
                    // project folders belong to Add existing instead.
                    if (service.Store.IsProjectFolder(targetFolder))
                    {
                        Toasts.Warning(this, "That folder already contains a project. Choose an empty folder, or use Add existing.", "Import project");
                        return;
                    }
                }

                var project = ProjectPackage.Import(service, openFileDialog.FileName, passphrase, targetFolder, conflict);
                Toasts.Success(this, "\"" + project.Name + "\" imported to " + targetFolder, "Import project");
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                Toasts.Error(this, "Wrong passphrase — the file could not be opened.", "Import project");
            }
            catch (Exception ex)
            {
                Toasts.Error(this, "Import failed: " + ex.Message, "Import project");
            }
        }

        private void BtnRelocate_Click(object sender, EventArgs e)
        {
            var row = SelectedRow;
            // Requires a LoadedProject. The button itself is shown only for project rows without
            // project info, as set in RefreshDetails.
            if (row?.Loaded == null) return;
            folderBrowserDialog.Description = "Choose the project's new folder";
            if (folderBrowserDialog.ShowDialog(FindForm()) != DialogResult.OK) return;
            try
            {
                service.Relocate(row.Loaded, folderBrowserDialog.SelectedPath);
            }
            catch (Exception ex)
            {
                Toasts.Error(this, ex.Message, "Could not relocate project");
            }
        }

        #endregion

        #region Tree

        private void OnServiceChanged(object sender, EventArgs e)
        {
            // Service events may arrive on another thread, and BeginInvoke queues the rebuild onto
            // the UI thread. Before the handle exists, no marshalling is possible, so the rebuild
            // runs inline.
            if (IsHandleCreated && InvokeRequired)
                BeginInvoke((Action)RebuildTree);
            else
                RebuildTree();
        }

        private void RebuildTree()
        {
            suppressSelection = true;

            // Remember what is selected so a rebuild keeps the focus.
            var restoreConnection = SelectedRow?.Connection?.Id;
            var restoreProject = SelectedRow?.Loaded?.Folder;

            rows.Clear();
            ClearImages();

            // Ids are numbered consecutively from 1 across both kinds of row. For example, project
            // A gets 1, its two connections 2 and 3, and the next project 4. Connection rows point
            // at their project through ParentId, and project rows keep ParentId 0, which matches
            // the tree's RootValue.
            int id = 0;
            // Sorting descending on a boolean puts available favorites first. Both groups are then
            // ordered by display name, ignoring case under the current culture.
            foreach (var project in service.Projects.OrderByDescending(p => p.IsAvailable && p.Info.IsFavorite).ThenBy(p => p.DisplayName, StringComparer.CurrentCultureIgnoreCase))
            {
                id++;
                var projectRow = new ManageRow
                {
                    Id = id,
                    Name = (project.IsAvailable && project.Info.IsFavorite ? "★ " : string.Empty) + project.DisplayName,
                    Kind = "Project",
                    Flags = project.IsAvailable ? (project.Info.Connections.Count == 0 ? "No connection" : string.Empty) : "Unavailable",
                    Loaded = project,
                    Project = project.Info
                };
                // Active is prefixed to any existing flag. An active project with no connections
                // therefore shows "Active, No connection". Unavailable projects never get Active
                // and show only "Unavailable".
                if (project.IsAvailable && ReferenceEquals(service.ActiveProject, project.Info))
                    projectRow.Flags = projectRow.Flags.Length > 0 ? "Active, " + projectRow.Flags : "Active";
                projectRow.ImageIndex = AddProjectImage(project);
                rows.Add(projectRow);

                // Unavailable projects get no child rows, since their connection list is not read.
                if (!project.IsAvailable) continue;

                foreach (var connection in project.Info.Connections)
                {
                    var flags = new List<string>();
                    if (connection.IsDefault) flags.Add("Default");
                    if (ReferenceEquals(service.ActiveConnection, connection)) flags.Add("Active");
                    // A connection whose connection string the store cannot produce is flagged.
                    // The flags are joined in a fixed order, for example "Default, Active, No
                    // password".
                    if (!service.Store.TryGetConnectionString(connection, out _)) flags.Add("No password");

                    id++;
                    var connectionRow = new ManageRow
                    {
                        Id = id,
                        ParentId = projectRow.Id,
                        Name = connection.Name,
                        Kind = ConnectionTypeNames.Display(connection.Type),
                        Environment = ConnectionTypeNames.Badge(connection.Environment),
                        Flags = string.Join(", ", flags),
                        Loaded = project,
                        Project = project.Info,
                        Connection = connection,
                        ImageIndex = imageCollection.Images.Add(new System.Drawing.Bitmap(EngineLogos.Get(connection.Type, 16)))
                    };
                    rows.Add(connectionRow);
                }
            }

            // Setting the source to null before reassigning the same list makes the tree reload
            // it, instead of seeing an unchanged reference.
            tlProjects.DataSource = null;
            tlProjects.DataSource = rows;
            tlProjects.ExpandAll();

            // Called while suppressSelection is still true, so the focus moves it makes do not
            // refresh details. RefreshDetails then runs once after the flag is cleared.
            RestoreSelection(restoreProject, restoreConnection);
            suppressSelection = false;
            RefreshDetails();
        }

        /// <summary>
        /// A saved connection id takes priority and is matched by Id. Otherwise the project row is
        /// matched by its folder. If nothing matches, for example because the selected connection
        /// was deleted, focus falls back to the first top-level node.
        /// </summary>
        private void RestoreSelection(string projectFolder, Guid? connectionId)
        {
            foreach (TreeListNode node in tlProjects.GetNodeList())
            {
                var row = tlProjects.GetDataRecordByNode(node) as ManageRow;
                if (row == null) continue;
                if (connectionId.HasValue ? row.Connection != null && row.Connection.Id == connectionId.Value : row.Connection == null && row.Loaded != null && row.Loaded.Folder == projectFolder)
                {
                    tlProjects.FocusedNode = node;
                    return;
                }
            }
            if (tlProjects.Nodes.Count > 0)
                tlProjects.FocusedNode = tlProjects.Nodes[0];
        }

        /// <summary>
        /// Sets every toolbar button's state from the focused row: project rows have a null
        /// Connection, and connection rows carry both project and connection.
        /// </summary>
        private void RefreshDetails()
        {
            var row = SelectedRow;
            bool isProject = row != null && row.Connection == null;
            bool isConnection = row != null && row.Connection != null;
            bool hasProject = row != null && row.Project != null;

            btnNewConnection.Enabled = hasProject;
            btnEdit.Enabled = hasProject;
            btnRemove.Enabled = row != null;
            btnSetActive.Enabled = hasProject;
            // Set as default is disabled when the connection is already the default, so it never
            // reapplies the same default.
            btnSetDefault.Enabled = isConnection && !row.Connection.IsDefault;
            btnFavorite.Enabled = isProject && hasProject;
            btnFavorite.Text = isProject && hasProject && row.Project.IsFavorite ? "Unmark favorite" : "Mark favorite";
            btnNotes.Enabled = hasProject;
            btnOpenFolder.Enabled = row != null && row.Loaded != null;
            btnExport.Enabled = isProject && hasProject;
            // Relocate is visible rather than just enabled, and only on a project row that has no
            // ProjectInfo.
            btnRelocate.Visible = isProject && !hasProject;

            memoDetails.Text = DescribeSelection(row);
        }

        /// <summary>
        /// Builds the text for the details panel. Unavailable projects show their load error and
        /// the relocate hint, then stop before reading any project info.
        /// </summary>
        private string DescribeSelection(ManageRow row)
        {
            if (row == null) return "Select a project or a connection.";

            var sb = new StringBuilder();
            if (row.Connection == null)
            {
                sb.AppendLine(row.Loaded.DisplayName);
                sb.AppendLine("Folder: " + row.Loaded.Folder);
                if (!row.Loaded.IsAvailable)
                {
                    sb.AppendLine();
                    sb.AppendLine(row.Loaded.Error);
                    sb.AppendLine("Relocate lets you point at the project's current folder.");
                    return sb.ToString();
                }
                if (!string.IsNullOrWhiteSpace(row.Project.Description))
                {
                    sb.AppendLine();
                    sb.AppendLine(row.Project.Description);
                }
                sb.AppendLine();
                sb.AppendLine("Connections: " + row.Project.Connections.Count);
                // The notes for a project come from its notes root, while a connection's notes
                // come from a folder looked up by project and connection name.
                AppendNotesSummary(sb, service.Notes.NotesRoot(row.Project));
            }
            else
            {
                var connection = row.Connection;
                sb.AppendLine(connection.Name);
                sb.AppendLine("Project: " + row.Project.Name);
                sb.AppendLine("Type: " + ConnectionTypeNames.Display(connection.Type));
                sb.AppendLine("Environment: " + ConnectionTypeNames.Badge(connection.Environment));
                sb.AppendLine("Database: " + connection.Database);
                AppendNotesSummary(sb, service.Notes.ConnectionFolder(row.Project, connection.Name));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Adds nothing, not even a blank line, when the folder has no notes. Otherwise it adds a
        /// count line and then one bullet per note, with its type caption and title.
        /// </summary>
        private void AppendNotesSummary(StringBuilder sb, string folder)
        {
            var notes = service.Notes.List(folder);
            if (notes.Count == 0) return;
            sb.AppendLine();
            sb.AppendLine("Notes: " + notes.Count + " (editable documents and secrets)");
            foreach (var note in notes)
                sb.AppendLine("• [" + NotesEditSession.TypeCaption(note.Type) + "] " + note.Title);
        }

        private void TlProjects_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            if (!suppressSelection)
            {
                RefreshDetails();
            }
        }

        private void TlProjects_DoubleClick(object sender, EventArgs e)
        {
            // Double-click follows the same rule as the Edit button, so rows that Edit rejects are
            // ignored.
            if (btnEdit.Enabled) BtnEdit_Click(sender, e);
        }

        private void TlProjects_GetStateImage(object sender, GetStateImageEventArgs e)
        {
            // Supplies each node's image index, which was chosen when the row was built. The
            // default of -1 leaves the node without an image.
            var row = tlProjects.GetDataRecordByNode(e.Node) as ManageRow;
            if (row != null) e.NodeImageIndex = row.ImageIndex;
        }

        /// <summary>
        /// Returns the index of the new image in imageCollection. A custom icon is scaled to a
        /// 16×16 copy, and the original is disposed. If there is no icon, or loading it throws, a
        /// tile is rendered from the display name and the project id, using Guid.Empty for
        /// unavailable projects.
        /// </summary>
        private int AddProjectImage(LoadedProject project)
        {
            Image icon = null;
            try
            {
                if (project.IsAvailable)
                    icon = service.Store.LoadIcon(project.Info);
            }
            catch (Exception) { /* a corrupt icon is not worth failing the grid over */ }

            Image tile = icon != null
                ? new Bitmap(icon, new Size(16, 16))
                : ProjectTile.Render(project.DisplayName, project.IsAvailable ? project.Info.Id : Guid.Empty, 16);
            if (icon != null) icon.Dispose();

            return imageCollection.Images.Add(tile);
        }

        /// <summary>
        /// The images are copied to a list before disposal and only cleared afterwards. Disposing
        /// them releases the bitmaps that each rebuild creates again.
        /// </summary>
        private void ClearImages()
        {
            foreach (var image in imageCollection.Images.Cast<Image>().ToList())
                image.Dispose();
            imageCollection.Images.Clear();
        }


        #region Nested types

        /// <summary>One row in the manager tree: a project or one of its connections.</summary>
        public class ManageRow
        {
            /// <summary>
            /// Id and ParentId are the tree's key and parent fields. ParentId 0 marks a top-level
            /// project row.
            /// </summary>
            public int Id { get; set; }
            public int ParentId { get; set; }
            public string Name { get; set; }
            public string Kind { get; set; }
            public string Environment { get; set; }
            public string Flags { get; set; }
            /// <summary>
            /// Set on both kinds of row. A null Connection is what marks a project row throughout
            /// this control.
            /// </summary>
            public LoadedProject Loaded { get; set; }
            public ProjectInfo Project { get; set; }
            public ConnectionInfo Connection { get; set; }
            public int ImageIndex { get; set; } = -1;
        }

        #endregion

        #endregion

        #region Designer code (edit via the visual designer)

        /// <summary>
        /// Matches the text that RebuildTree writes into Flags for an available project with no
        /// connections.
        /// </summary>
        internal const string NoConnectionLabel = "No connection";
        /// <summary>
        /// These expose the bound row list and the tree's node count to other code in the same
        /// assembly.
        /// </summary>
        internal IReadOnlyList<ManageRow> GetRows() => rows;
        internal int GetNodeCount() => tlProjects.GetNodeList().Count;
        
        /// <summary>
        /// Null when no node is focused or the focused record is not a ManageRow. Every handler
        /// checks for that before acting.
        /// </summary>
        ManageRow SelectedRow => tlProjects.GetDataRecordByNode(tlProjects.FocusedNode) as ManageRow;

        /// <summary>
        /// Disposing the container also disposes imageCollection, which was created with it as its
        /// owner.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tree is bound by KeyFieldName "Id" and ParentFieldName "ParentId", with RootValue 0,
        /// which must stay in step with how RebuildTree numbers its rows. Its images come from
        /// imageCollection through GetStateImage.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            imageCollection = new DevExpress.Utils.ImageCollection(components);
            pnlLeft = new DevExpress.XtraEditors.PanelControl();
            btnNewProject = new DevExpress.XtraEditors.SimpleButton();
            btnNewConnection = new DevExpress.XtraEditors.SimpleButton();
            btnEdit = new DevExpress.XtraEditors.SimpleButton();
            btnRemove = new DevExpress.XtraEditors.SimpleButton();
            btnSetActive = new DevExpress.XtraEditors.SimpleButton();
            btnSetDefault = new DevExpress.XtraEditors.SimpleButton();
            btnFavorite = new DevExpress.XtraEditors.SimpleButton();
            btnNotes = new DevExpress.XtraEditors.SimpleButton();
            btnOpenFolder = new DevExpress.XtraEditors.SimpleButton();
            btnRelocate = new DevExpress.XtraEditors.SimpleButton();
            btnAddExisting = new DevExpress.XtraEditors.SimpleButton();
            btnImport = new DevExpress.XtraEditors.SimpleButton();
            btnExport = new DevExpress.XtraEditors.SimpleButton();
            pnlDetails = new DevExpress.XtraEditors.PanelControl();
            memoDetails = new DevExpress.XtraEditors.MemoEdit();
            tlProjects = new DevExpress.XtraTreeList.TreeList();
            colName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            colKind = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            colEnv = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            colFlags = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            openFileDialog = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)pnlLeft).BeginInit();
            pnlLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pnlDetails).BeginInit();
            pnlDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)memoDetails.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)tlProjects).BeginInit();
            SuspendLayout();
            // 
            // pnlLeft
            // 
            pnlLeft.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            pnlLeft.Controls.Add(btnExport);
            pnlLeft.Controls.Add(btnImport);
            pnlLeft.Controls.Add(btnAddExisting);
            pnlLeft.Controls.Add(btnRelocate);
            pnlLeft.Controls.Add(btnOpenFolder);
            pnlLeft.Controls.Add(btnNotes);
            pnlLeft.Controls.Add(btnFavorite);
            pnlLeft.Controls.Add(btnSetDefault);
            pnlLeft.Controls.Add(btnSetActive);
            pnlLeft.Controls.Add(btnRemove);
            pnlLeft.Controls.Add(btnEdit);
            pnlLeft.Controls.Add(btnNewConnection);
            pnlLeft.Controls.Add(btnNewProject);
            pnlLeft.Dock = System.Windows.Forms.DockStyle.Top;
            pnlLeft.Location = new System.Drawing.Point(0, 0);
            pnlLeft.Name = "pnlLeft";
            pnlLeft.Size = new System.Drawing.Size(900, 80);
            pnlLeft.TabIndex = 0;
            // 
            // btnNewProject
            // 
            btnNewProject.Location = new System.Drawing.Point(12, 8);
            btnNewProject.Name = "btnNewProject";
            btnNewProject.Size = new System.Drawing.Size(120, 28);
            btnNewProject.TabIndex = 0;
            btnNewProject.Text = "New project…";
            btnNewProject.Click += BtnNewProject_Click;
            // 
            // btnNewConnection
            // 
            btnNewConnection.Location = new System.Drawing.Point(138, 8);
            btnNewConnection.Name = "btnNewConnection";
            btnNewConnection.Size = new System.Drawing.Size(120, 28);
            btnNewConnection.TabIndex = 1;
            btnNewConnection.Text = "New connection…";
            btnNewConnection.Click += BtnNewConnection_Click;
            // 
            // btnEdit
            // 
            btnEdit.Location = new System.Drawing.Point(264, 8);
            btnEdit.Name = "btnEdit";
            btnEdit.Size = new System.Drawing.Size(90, 28);
            btnEdit.TabIndex = 2;
            btnEdit.Text = "Edit…";
            btnEdit.Click += BtnEdit_Click;
            // 
            // btnRemove
            // 
            btnRemove.Location = new System.Drawing.Point(360, 8);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new System.Drawing.Size(90, 28);
            btnRemove.TabIndex = 3;
            btnRemove.Text = "Remove";
            btnRemove.Click += BtnRemove_Click;
            // 
            // btnSetActive
            // 
            btnSetActive.Location = new System.Drawing.Point(468, 8);
            btnSetActive.Name = "btnSetActive";
            btnSetActive.Size = new System.Drawing.Size(130, 28);
            btnSetActive.TabIndex = 4;
            btnSetActive.Text = "Switch to connection";
            btnSetActive.Click += BtnSetActive_Click;
            // 
            // btnSetDefault
            // 
            btnSetDefault.Location = new System.Drawing.Point(604, 8);
            btnSetDefault.Name = "btnSetDefault";
            btnSetDefault.Size = new System.Drawing.Size(120, 28);
            btnSetDefault.TabIndex = 5;
            btnSetDefault.Text = "Set as default";
            btnSetDefault.Click += BtnSetDefault_Click;
            // 
            // btnFavorite
            // 
            btnFavorite.Location = new System.Drawing.Point(730, 8);
            btnFavorite.Name = "btnFavorite";
            btnFavorite.Size = new System.Drawing.Size(130, 28);
            btnFavorite.TabIndex = 6;
            btnFavorite.Text = "Mark favorite";
            btnFavorite.Click += BtnFavorite_Click;
            // 
            // btnNotes
            // 
            btnNotes.Location = new System.Drawing.Point(12, 42);
            btnNotes.Name = "btnNotes";
            btnNotes.Size = new System.Drawing.Size(120, 28);
            btnNotes.TabIndex = 7;
            btnNotes.Text = "Notes…";
            btnNotes.Click += BtnNotes_Click;
            // 
            // btnOpenFolder
            // 
            btnOpenFolder.Location = new System.Drawing.Point(138, 42);
            btnOpenFolder.Name = "btnOpenFolder";
            btnOpenFolder.Size = new System.Drawing.Size(120, 28);
            btnOpenFolder.TabIndex = 8;
            btnOpenFolder.Text = "Open folder";
            btnOpenFolder.Click += BtnOpenFolder_Click;
            // 
            // btnRelocate
            // 
            btnRelocate.Location = new System.Drawing.Point(264, 42);
            btnRelocate.Name = "btnRelocate";
            btnRelocate.Size = new System.Drawing.Size(120, 28);
            btnRelocate.TabIndex = 9;
            btnRelocate.Text = "Relocate…";
            btnRelocate.Visible = false;
            btnRelocate.Click += BtnRelocate_Click;
            // 
            // btnAddExisting
            // 
            btnAddExisting.Location = new System.Drawing.Point(468, 42);
            btnAddExisting.Name = "btnAddExisting";
            btnAddExisting.Size = new System.Drawing.Size(150, 28);
            btnAddExisting.TabIndex = 10;
            btnAddExisting.Text = "Add existing folder…";
            btnAddExisting.Click += BtnAddExisting_Click;
            // 
            // btnImport
            // 
            btnImport.Location = new System.Drawing.Point(624, 42);
            btnImport.Name = "btnImport";
            btnImport.Size = new System.Drawing.Size(110, 28);
            btnImport.TabIndex = 11;
            btnImport.Text = "Import…";
            btnImport.Click += BtnImport_Click;
            // 
            // btnExport
            // 
            btnExport.Location = new System.Drawing.Point(740, 42);
            btnExport.Name = "btnExport";
            btnExport.Size = new System.Drawing.Size(120, 28);
            btnExport.TabIndex = 12;
            btnExport.Text = "Export…";
            btnExport.Click += BtnExport_Click;
            // 
            // pnlDetails
            // 
            pnlDetails.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            pnlDetails.Controls.Add(memoDetails);
            pnlDetails.Dock = System.Windows.Forms.DockStyle.Right;
            pnlDetails.Location = new System.Drawing.Point(600, 80);
            pnlDetails.Name = "pnlDetails";
            pnlDetails.Padding = new System.Windows.Forms.Padding(6);
            pnlDetails.Size = new System.Drawing.Size(300, 420);
            pnlDetails.TabIndex = 2;
            // 
            // memoDetails
            // 
            memoDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            memoDetails.Location = new System.Drawing.Point(6, 6);
            memoDetails.Name = "memoDetails";
            memoDetails.Properties.ReadOnly = true;
            memoDetails.Size = new System.Drawing.Size(288, 408);
            memoDetails.TabIndex = 0;
            // 
            // tlProjects
            // 
            tlProjects.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { colName, colKind, colEnv, colFlags });
            tlProjects.StateImageList = imageCollection;
            tlProjects.GetStateImage += TlProjects_GetStateImage;
            tlProjects.Dock = System.Windows.Forms.DockStyle.Fill;
            tlProjects.KeyFieldName = "Id";
            tlProjects.Location = new System.Drawing.Point(0, 80);
            tlProjects.Name = "tlProjects";
            tlProjects.OptionsBehavior.Editable = false;
            tlProjects.OptionsView.ShowIndicator = false;
            tlProjects.ParentFieldName = "ParentId";
            tlProjects.RootValue = 0;
            tlProjects.Size = new System.Drawing.Size(600, 420);
            tlProjects.TabIndex = 1;
            tlProjects.FocusedNodeChanged += TlProjects_FocusedNodeChanged;
            tlProjects.DoubleClick += TlProjects_DoubleClick;
            // 
            // colName
            // 
            colName.Caption = "Name";
            colName.FieldName = "Name";
            colName.Name = "colName";
            colName.Visible = true;
            colName.VisibleIndex = 0;
            colName.Width = 240;
            // 
            // colKind
            // 
            colKind.Caption = "Engine";
            colKind.FieldName = "Kind";
            colKind.Name = "colKind";
            colKind.Visible = true;
            colKind.VisibleIndex = 1;
            colKind.Width = 140;
            // 
            // colEnv
            // 
            colEnv.Caption = "Environment";
            colEnv.FieldName = "Environment";
            colEnv.Name = "colEnv";
            colEnv.Visible = true;
            colEnv.VisibleIndex = 2;
            colEnv.Width = 90;
            // 
            // colFlags
            // 
            colFlags.Caption = "State";
            colFlags.FieldName = "Flags";
            colFlags.Name = "colFlags";
            colFlags.Visible = true;
            colFlags.VisibleIndex = 3;
            colFlags.Width = 200;
            // 
            // folderBrowserDialog
            // 
            folderBrowserDialog.Description = "Choose a project folder";
            // 
            // saveFileDialog
            // 
            saveFileDialog.DefaultExt = "cidproj";
            saveFileDialog.Filter = "Project package (*.cidproj)|*.cidproj";
            saveFileDialog.Title = "Export project";
            // 
            // openFileDialog
            // 
            openFileDialog.Filter = "Project package (*.cidproj)|*.cidproj";
            openFileDialog.Title = "Import project";
            // 
            // ProjectManagerControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            Controls.Add(tlProjects);
            Controls.Add(pnlDetails);
            Controls.Add(pnlLeft);
            Name = "ProjectManagerControl";
            Size = new System.Drawing.Size(900, 500);
            ((System.ComponentModel.ISupportInitialize)pnlLeft).EndInit();
            pnlLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pnlDetails).EndInit();
            pnlDetails.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)memoDetails.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)tlProjects).EndInit();
            ResumeLayout(false);
        }

        #endregion

#pragma warning restore RCS1163 // Unused parameter
#pragma warning restore IDE0060
    }
}
