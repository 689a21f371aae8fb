/*
 * Runs the modal dialogs for creating, editing and removing projects and connections, then applies
 * the results through ProjectService; it also opens the notes dialogs. Cancelling a dialog yields
 * null or false, and some service failures are turned into toasts rather than thrown.
 * NewProjectWithConnection chains the project and connection steps through replaceable factories,
 * and NotesDialogOpener can stand in for the modal notes window. The removal methods read
 * ProjectManagerSettings.Current to decide whether to ask first and what else is deleted.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using TalnoTo.App.Settings;
using TalnoTo.Models;

namespace TalnoTo.App.Projects
{
    /// <summary>
    /// Dialog-driven operations for projects and connections, shared by the project
    /// picker and the Project Manager tab, so both behave identically.
    /// </summary>
    public static class ProjectUi
    {
        /// <summary>
        /// Shown by NewProjectWithConnection whenever the new project still has zero connections
        /// after the connection step.
        /// </summary>
        internal const string NoConnectionWarning = "This project has no connection yet. It will not appear in the project picker and cannot be selected until it has one. Add a connection later in the Project Manager tab.";

        /// <summary>
        /// Test seam: replaces the modal <see cref="ProjectDialog"/> when set.
        /// </summary>
        internal static Func<IWin32Window, ProjectService, ProjectInfo> NewProjectFactory = NewProject;

        /// <summary>
        /// Test seam, same rationale as <see cref="NewProjectFactory"/>: lets a test drive
        /// the add-project-then-connection flow without a modal dialog.
        /// </summary>
        internal static Func<IWin32Window, ProjectService, ProjectInfo, ConnectionInfo> NewConnectionFactory = NewConnection;

        /// <summary>
        /// Returns null only when project creation is cancelled or fails; a cancelled or rejected
        /// connection step still returns the created project.
        /// </summary>
        public static ProjectInfo NewProjectWithConnection(IWin32Window owner, ProjectService service)
        {
            // Goes through the factory fields rather than NewProject and NewConnection directly,
            // so a test that replaces them controls both steps.
            var created = NewProjectFactory(owner, service);
            if (created == null)
            {
                return null;
            }
            // Every project needs a connection, so ask for one right away.
            var connection = NewConnectionFactory(owner, service, created);
            // A cancelled connection dialog still leaves the project created, with no
            // connection at all, so warn explicitly.
            if (created.Connections.Count == 0)
            {
                // The warning depends on the project's Connections list, not on the value returned
                // by the connection step.
                Toasts.Warning(owner as Control, NoConnectionWarning, "No connection yet");
            }
            return created;
        }

        public static ProjectInfo NewProject(IWin32Window owner, ProjectService service)
        {
            using (var dlg = new ProjectDialog(service, null))
            {
                if (dlg.ShowDialog(owner) != DialogResult.OK) return null;
                try
                {
                    // The new project becomes active with a null connection, which lets
                    // NewConnection later make its first connection the active one.
                    var created = service.CreateProject(dlg.ProjectName, dlg.Description, dlg.FolderPath, dlg.IsFavorite, dlg.IconSourcePath);
                    service.SetActive(created, null);
                    return created;
                }
                catch (Exception ex)
                {
                    // Any exception from creation or activation is reported here and null is
                    // returned, so callers see the same result as a cancel.
                    Toasts.Error(owner as Control, "Could not create the project: " + ex.Message, "Project");
                    return null;
                }
            }
        }

        /// <summary>
        /// Copies the dialog values onto the caller's instance before saving, so the object is
        /// changed in place; failures in the icon store or the save are not caught here.
        /// </summary>
        public static bool EditProject(IWin32Window owner, ProjectService service, ProjectInfo project)
        {
            using (var dlg = new ProjectDialog(service, project))
            {
                if (dlg.ShowDialog(owner) != DialogResult.OK) return false;
                project.Name = dlg.ProjectName;
                project.Description = dlg.Description;
                project.IsFavorite = dlg.IsFavorite;
                // A cleared icon wins over a new path; with neither set, the existing icon is
                // kept.
                if (dlg.IconCleared)
                {
                    service.Store.ClearIcon(project);
                }
                else if (dlg.IconSourcePath != null)
                {
                    service.Store.SetIcon(project, dlg.IconSourcePath);
                }
                service.SaveProject(project);
                return true;
            }
        }

        /// <summary>Asks for confirmation first (app settings) and whether to delete the folder.</summary>
        public static bool RemoveProject(IWin32Window owner, ProjectService service, LoadedProject loaded)
        {
            // Deleting the folder forces the confirmation even when ConfirmBeforeDelete is off;
            // the title, text and icon switch to the warning form in that case.
            var settings = ProjectManagerSettings.Current;
            bool deleteFolder = settings.DeleteFolderToo;
            if (deleteFolder || settings.ConfirmBeforeDelete)
            {
                string message = deleteFolder
                    ? "Remove '" + loaded.DisplayName + "' from the project list and delete its folder (" + loaded.Folder + ") from disk?"
                    : "Remove '" + loaded.DisplayName + "' from the project list? Its files are left untouched.";
                // Only an explicit Yes proceeds; No or closing the box returns false without
                // touching the service.
                if (XtraMessageBox.Show(owner, message, deleteFolder ? "Remove project and delete its folder" : "Remove project",
                        MessageBoxButtons.YesNo, deleteFolder ? MessageBoxIcon.Warning : MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return false;
                }
            }
            service.RemoveProject(loaded, deleteFolder);
            return true;
        }

        public static ConnectionInfo NewConnection(IWin32Window owner, ProjectService service, ProjectInfo project)
        {
            // Opens with no existing connection and Oracle preselected as the type.
            using (var dlg = new ConnectionDialog(service, project, null, ConnectionType.Oracle))
            {
                if (dlg.ShowDialog(owner) != DialogResult.OK) return null;
                var connection = dlg.Connection;
                try
                {
                    // Only ConnectionRuleException becomes a warning toast with a null result; any
                    // other exception propagates to the caller.
                    service.AddConnection(project, connection, dlg.PlainConnectionString);
                }
                catch (ConnectionRuleException ex)
                {
                    Toasts.Warning(owner as Control, ex.Message, "Connection");
                    return null;
                }
                // Activates the connection only when its project is the same active instance and
                // no connection is active yet, for example straight after NewProject set the
                // project active with a null connection.
                if (ReferenceEquals(service.ActiveProject, project) && service.ActiveConnection == null)
                {
                    service.SetActive(project, connection);
                }
                return connection;
            }
        }

        public static bool EditConnection(IWin32Window owner, ProjectService service, ProjectInfo project, ConnectionInfo connection)
        {
            // Starts the dialog on the connection's current type; the edited copy and its previous
            // name are passed to UpdateConnection together.
            using (var dlg = new ConnectionDialog(service, project, connection, connection.Type))
            {
                if (dlg.ShowDialog(owner) != DialogResult.OK) return false;
                try
                {
                    service.UpdateConnection(project, dlg.Connection, dlg.PlainConnectionString, dlg.PreviousName);
                }
                catch (ConnectionRuleException ex)
                {
                    Toasts.Warning(owner as Control, ex.Message, "Connection");
                    return false;
                }
                return true;
            }
        }

        /// <summary>Asks first (app settings); also asks about associated notes, which an unlinked file would strand.</summary>
        public static bool RemoveConnection(IWin32Window owner, ProjectService service, ProjectInfo project, ConnectionInfo connection)
        {
            var confirm = "Remove the connection '" + connection.Name + "' from project '" + project.Name + "'?";
            // Unlike RemoveProject, the confirmation here depends on ConfirmBeforeDelete alone.
            if (ProjectManagerSettings.Current.ConfirmBeforeDelete)
            {
                if (XtraMessageBox.Show(owner, confirm, "Remove connection", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
                {
                    return false;
                }
            }
            bool deleteNotes = false;
            // The notes question is asked regardless of the confirm setting, but only when the
            // service reports notes for this connection name; answering No leaves deleteNotes
            // false.
            if (service.Notes.HasConnectionNotes(project, connection.Name))
            {
                var notesQuestion = "This connection has notes attached. Delete the connection's notes folder too? Choosing No moves them to the project notes folder and leaves them unlinked.";
                deleteNotes = XtraMessageBox.Show(owner, notesQuestion, "Remove connection", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            }
            service.RemoveConnection(project, connection, deleteNotes);
            return true;
        }

        /// <summary>Test seam: when assigned, replaces the modal notes dialog so a test
        /// can drive the connection notes wiring without showing a window.</summary>
        internal static Action<NotesDialog> NotesDialogOpener;

        /// <summary>
        /// A null connection opens the project's notes root with the flag set to true and the
        /// project name as title; otherwise it opens that connection's folder with false and a
        /// title such as "Sales / Prod".
        /// </summary>
        internal static NotesDialog CreateNotesDialog(ProjectService service, ProjectInfo project, ConnectionInfo connection)
        {
            if (connection == null)
            {
                return new NotesDialog(service.Notes, service.Notes.NotesRoot(project), true, project.Name);
            }
            return new NotesDialog(service.Notes, service.Notes.ConnectionFolder(project, connection.Name), false, project.Name + " / " + connection.Name);
        }

        public static void ShowConnectionNotes(IWin32Window owner, ProjectService service, ProjectInfo project, ConnectionInfo connection)
        {
            using (var dlg = CreateNotesDialog(service, project, connection))
            {
                // The opener receives the dialog inside the using block, so it must finish with it
                // before returning; the dialog is disposed right after.
                if (NotesDialogOpener != null)
                {
                    NotesDialogOpener(dlg);
                    return;
                }
                dlg.ShowDialog(owner);
            }
        }

        /// <summary>
        /// Unlike ShowConnectionNotes, this path ignores NotesDialogOpener and always shows the
        /// dialog modally.
        /// </summary>
        public static void ShowProjectNotes(IWin32Window owner, ProjectService service, ProjectInfo project)
        {
            using (var dlg = CreateNotesDialog(service, project, null))
            {
                dlg.ShowDialog(owner);
            }
        }
    }
}
