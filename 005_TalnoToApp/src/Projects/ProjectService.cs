using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TalnoTo.CommonCode;
using TalnoTo.Models;

namespace TalnoTo.App.Projects
{
    /// <summary>
    /// The known/recent project registry for this machine: the list of folders the user has opened
    /// and the "Recent ..." pairs. Persisted as one JSON file — an entry is machine state, not
    /// project state, so it never belongs inside a project folder.
    /// </summary>
    public class ProjectRegistry
    {
        public const int MaxRecents = 20;

        public class KnownProjectEntry
        {
            public string Folder { get; set; }
            public DateTime LastOpenedUtc { get; set; }
        }

        public class RecentEntry
        {
            public string Folder { get; set; }
            public Guid ConnectionId { get; set; }
            public DateTime UsedUtc { get; set; }
        }

        /// <summary>The serialized file shape.</summary>
        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
        private class RegistryData
        {
            public int SchemaVersion { get; set; } = 1;
            public List<KnownProjectEntry> Projects { get; set; } = new List<KnownProjectEntry>();
            public List<RecentEntry> Recents { get; set; } = new List<RecentEntry>();
            public string ActiveFolder { get; set; }
            public Guid? ActiveConnectionId { get; set; }
        }

        private readonly string registryFile;
        private RegistryData data = new RegistryData();

        /// <summary>Cap of the Recent pairs list. Clamped to at least 1 — zero/negative would erase the cap guarantee in SetActive.</summary>
        public int RecentsCap { get => cap; set { var c = Math.Max(1, value); if (c != cap) { cap = c; if (data.Recents.Count > c) { data.Recents.RemoveRange(c, data.Recents.Count - c); Save(); } } } }
        private int cap = MaxRecents;

        public ProjectRegistry(string registryFile)
        {
            this.registryFile = registryFile;
            Load();
        }

        public IReadOnlyList<KnownProjectEntry> Projects => data.Projects;
        public IReadOnlyList<RecentEntry> Recents => data.Recents;
        public string ActiveFolder => data.ActiveFolder;
        public Guid? ActiveConnectionId => data.ActiveConnectionId;

        private static bool SameFolder(string a, string b) => string.Equals(Path.GetFullPath(a).TrimEnd('\\', '/'), Path.GetFullPath(b).TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase);

        /// <summary>Whether the folder is already in the Projects list.</summary>
        public bool IsKnown(string folder) => data.Projects.Any(p => SameFolder(p.Folder, folder));

        /// <summary>Add a folder to the Projects list (no-op if already known — never duplicates).</summary>
        public void AddKnown(string folder)
        {
            if (!IsKnown(folder)) data.Projects.Add(new KnownProjectEntry { Folder = Path.GetFullPath(folder), LastOpenedUtc = DateTime.UtcNow });
            Save();
        }

        /// <summary>Remove a folder from the list; its recents go too. Never touches the folder itself.</summary>
        public void RemoveKnown(string folder)
        {
            data.Projects.RemoveAll(p => SameFolder(p.Folder, folder));
            data.Recents.RemoveAll(r => SameFolder(r.Folder, folder));
            if (data.ActiveFolder != null && SameFolder(data.ActiveFolder, folder)) { data.ActiveFolder = null; data.ActiveConnectionId = null; }
            Save();
        }

        /// <summary>Record the active project/connection; bumps the pair to the front of Recents.</summary>
        public void SetActive(string folder, Guid? connectionId)
        {
            data.ActiveFolder = folder == null ? null : Path.GetFullPath(folder);
            data.ActiveConnectionId = connectionId;
            if (folder != null)
            {
                var known = data.Projects.FirstOrDefault(p => SameFolder(p.Folder, folder));
                if (known != null) known.LastOpenedUtc = DateTime.UtcNow;
                if (connectionId.HasValue)
                {
                    data.Recents.RemoveAll(r => SameFolder(r.Folder, folder) && r.ConnectionId == connectionId.Value);
                    data.Recents.Insert(0, new RecentEntry { Folder = Path.GetFullPath(folder), ConnectionId = connectionId.Value, UsedUtc = DateTime.UtcNow });
                    if (data.Recents.Count > cap) data.Recents.RemoveRange(cap, data.Recents.Count - cap);
                }
            }
            Save();
        }

        /// <summary>Replace a folder across the lists — the relocate operation. Pairs are re-keyed to the new folder.</summary>
        public void ReplaceFolder(string oldFolder, string newFolder)
        {
            foreach (var p in data.Projects.Where(p => SameFolder(p.Folder, oldFolder))) p.Folder = Path.GetFullPath(newFolder);
            foreach (var r in data.Recents.Where(r => SameFolder(r.Folder, oldFolder))) r.Folder = Path.GetFullPath(newFolder);
            if (data.ActiveFolder != null && SameFolder(data.ActiveFolder, oldFolder)) data.ActiveFolder = Path.GetFullPath(newFolder);
            Save();
        }

        private void Load()
        {
            if (!File.Exists(registryFile)) return;
            try
            {
                var loaded = JsonFile.Read<RegistryData>(registryFile);
                if (loaded != null)
                {
                    if (loaded.Projects == null) loaded.Projects = new List<KnownProjectEntry>();
                    if (loaded.Recents == null) loaded.Recents = new List<RecentEntry>();
                    data = loaded;
                }
            }
            catch (Exception)
            {
                /* a corrupt registry only loses the lists — it never blocks startup */
                data = new RegistryData();
            }
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(registryFile));
            JsonFile.Write(registryFile, data);
        }
    }

    /// <summary>
    /// The project host: owns the project registry and the active project/connection, knows how
    /// to create/open/relocate a project folder, and fires Changed so the toolbar re-wires.
    /// </summary>
    public class ProjectService
    {
        private readonly List<LoadedProject> projects = new List<LoadedProject>();
        private readonly ProjectRegistry registry;

        public event EventHandler Changed;
        public event EventHandler ActiveChanged;

        public ProjectStore Store { get; private set; }
        public NoteStore Notes { get; private set; }

        public IReadOnlyList<LoadedProject> Projects => projects;
        public IReadOnlyList<ProjectRegistry.RecentEntry> Recents => registry.Recents;
        /// <summary>Cap of the Recent pairs list.</summary>
        public int RecentsCap { get => registry.RecentsCap; set => registry.RecentsCap = value; }
        public ProjectInfo ActiveProject { get; private set; }
        public ConnectionInfo ActiveConnection { get; private set; }

        public ProjectService(string registryFile)
        {
            Store = new ProjectStore();
            Notes = new NoteStore();
            registry = new ProjectRegistry(registryFile);
            Reload();
        }

        /// <summary>Reload every known project from disk and re-establish the active pair.</summary>
        public void Reload()
        {
            projects.Clear();
            foreach (var entry in registry.Projects)
                projects.Add(LoadEntry(entry.Folder));
            ActiveProject = null;
            ActiveConnection = null;
            if (registry.ActiveFolder != null)
            {
                var loaded = Find(registry.ActiveFolder);
                if (loaded != null && loaded.IsAvailable)
                {
                    ActiveProject = loaded.Info;
                    ActiveConnection = registry.ActiveConnectionId == null ? null : loaded.Info.Connections.FirstOrDefault(c => c.Id == registry.ActiveConnectionId.Value);
                }
            }
            // A deliberately cleared connection survives a project reload — only a switch restores a default.
            if (hadNoSelection) ActiveConnection = null;
        }

        private LoadedProject LoadEntry(string folder)
        {
            var loaded = new LoadedProject { Folder = folder };
            if (!Directory.Exists(folder))
            {
                loaded.Error = "The folder no longer exists: it was moved, deleted, or the drive is not connected.";
                return loaded;
            }
            if (!Store.IsProjectFolder(folder))
            {
                loaded.Error = "The folder does not contain a project (no project.json).";
                return loaded;
            }
            try
            {
                bool migrate;
                loaded.Info = Store.Load(folder, out migrate);
                PostLoad(loaded.Info, migrate);
            }
            catch (Exception ex)
            {
                loaded.Error = "The project file could not be read: " + ex.Message;
            }
            return loaded;
        }

        private void PostLoad(ProjectInfo project, bool migrate)
        {
            if (migrate)
            {
                try { Store.Save(project); }
                catch (Exception ex) { TalnoTo.App.AppLog.Warn("ProjectService", "could not write migrated project.json of '" + project.Name + "': " + ex.Message); }
            }
            try
            {
                var migrated = Notes.MigrateLegacyNotes(project);
                if (migrated > 0) TalnoTo.App.AppLog.Info("ProjectService", migrated + " note(s) moved into per-connection subfolders of '" + project.Name + "'.");
            }
            catch (Exception ex) { TalnoTo.App.AppLog.Warn("ProjectService", "note migration of '" + project.Name + "' failed: " + ex.Message); }
        }

        /// <summary>Loaded state for a folder, or null if it is not in the registry.</summary>
        public LoadedProject Find(string folder) => projects.FirstOrDefault(p => string.Equals(Path.GetFullPath(p.Folder).TrimEnd('\\', '/'), Path.GetFullPath(folder).TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase));

        /// <summary>Resolve a recent pair to its project + connection, or null on any miss.</summary>
        public Tuple<ProjectInfo, ConnectionInfo> Resolve(ProjectRegistry.RecentEntry recent)
        {
            var loaded = Find(recent.Folder);
            if (loaded == null || !loaded.IsAvailable) return null;
            var connection = loaded.Info.Connections.FirstOrDefault(c => c.Id == recent.ConnectionId);
            return connection == null ? null : Tuple.Create(loaded.Info, connection);
        }

        /// <summary>Create a new project folder and add it to the registry.</summary>
        public ProjectInfo CreateProject(string name, string description, string folder, bool favorite, string iconSourcePath)
        {
            if (Store.IsProjectFolder(folder)) throw new InvalidOperationException("The folder already contains a project.");
            var project = new ProjectInfo { Name = name.Trim(), Description = description, IsFavorite = favorite, FolderPath = Path.GetFullPath(folder) };
            if (!string.IsNullOrEmpty(iconSourcePath)) Store.SetIcon(project, iconSourcePath);
            Store.Save(project);
            registry.AddKnown(project.FolderPath);
            Reload();
            FireChanged();
            return Find(project.FolderPath).Info;
        }

        /// <summary>Open an existing project folder: add it to the registry (never moves or rewrites the folder).</summary>
        public ProjectInfo AddExisting(string folder)
        {
            if (!Store.IsProjectFolder(folder)) throw new InvalidOperationException("The folder does not contain a project (no project.json).");
            registry.AddKnown(folder);
            Reload();
            FireChanged();
            return Find(folder).Info;
        }

        /// <summary>Persist a project's definition.</summary>
        public void SaveProject(ProjectInfo project)
        {
            Store.Save(project);
            FireChanged();
        }

        /// <summary>Change the project icon from a source image path, or clear it; an empty path leaves it unchanged.</summary>
        public void ChangeIcon(ProjectInfo project, string iconSourcePath, bool clear)
        {
            if (clear) Store.ClearIcon(project);
            else if (!string.IsNullOrEmpty(iconSourcePath)) Store.SetIcon(project, iconSourcePath);
            SaveProject(project);
        }

        /// <summary>Remove a project from the list; the folder is deleted only when the caller asked for it.</summary>
        public void RemoveProject(LoadedProject loaded, bool deleteFiles)
        {
            var wasActive = ActiveProject != null && loaded.Info != null && ActiveProject == loaded.Info;
            registry.RemoveKnown(loaded.Folder);
            if (deleteFiles && Directory.Exists(loaded.Folder)) Directory.Delete(loaded.Folder, true);
            Reload();
            FireChanged();
            if (wasActive) ActiveChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The relocate operation: re-key every reference after a move/duplicate/clone of the folder.</summary>
        public void Relocate(LoadedProject loaded, string newFolder)
        {
            if (!Store.IsProjectFolder(newFolder)) throw new InvalidOperationException("The folder does not contain a project (no project.json).");
            registry.ReplaceFolder(loaded.Folder, newFolder);
            Reload();
            FireChanged();
        }

        // --- Connections ---

        /// <summary>
        /// The save/delete/default rules.
        /// </summary>
        public void AddConnection(ProjectInfo project, ConnectionInfo connection, string plainConnectionString)
        {
            ConnectionRules.Enforce(project, connection);
            Store.SetConnectionString(connection, plainConnectionString);
            project.Connections.Add(connection);
            if (project.Connections.Count == 1) connection.IsDefault = true;
            ApplyDefaultFlag(project, connection);
            SaveProject(project);
        }

        public void UpdateConnection(ProjectInfo project, ConnectionInfo connection, string plainConnectionString, string previousName = null)
        {
            ConnectionRules.Enforce(project, connection);
            if (plainConnectionString != null) Store.SetConnectionString(connection, plainConnectionString);
            ApplyDefaultFlag(project, connection);
            if (previousName != null && !string.Equals(previousName, connection.Name, StringComparison.Ordinal))
                Notes.RenameConnectionFolder(project, previousName, connection.Name);
            SaveProject(project);
        }

        /// <summary>Delete a connection. When it was the default, the first remaining one becomes the default.</summary>
        public void RemoveConnection(ProjectInfo project, ConnectionInfo connection, bool deleteNotes = false)
        {
            var wasDefault = connection.IsDefault;
            var wasActive = ActiveConnection == connection;
            project.Connections.Remove(connection);
            if (deleteNotes && !project.Connections.Any(c => FolderNameRule.SameFolder(c.Name, connection.Name))) Notes.DeleteConnectionFolder(project, connection.Name); // only when no sibling shares the folder
            if (wasDefault && project.Connections.Count > 0) project.Connections[0].IsDefault = true;
            SaveProject(project);
            if (wasActive)
            {
                // The selection left with the connection: nothing is active until the user picks
                // one — never switch to a different connection on their behalf.
                ActiveConnection = null;
                registry.SetActive(project.FolderPath, null);
                ActiveChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void SetDefaultConnection(ProjectInfo project, ConnectionInfo connection)
        {
            project.SetDefaultConnection(connection);
            SaveProject(project);
        }

        /// <summary>Clear the default flag on every other connection when this one is the default (single default).</summary>
        static private void ApplyDefaultFlag(ProjectInfo project, ConnectionInfo connection)
        {
            if (connection.IsDefault) project.SetDefaultConnection(connection);
        }

        /// <summary>Make (project, connection) the active pair and update Recents; a null connection means the project's default.</summary>
        public void SetActive(ProjectInfo project, ConnectionInfo connection)
        {
            hadNoSelection = false;
            ActiveProject = project;
            ActiveConnection = connection ?? project?.DefaultConnection;
            registry.SetActive(project?.FolderPath, ActiveConnection?.Id);
            ActiveChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Drop the active connection ("not selected"). The project itself stays open and keeps its
        /// default marker; the next explicit switch selects connections again.
        /// <paramref name="persist"/> off leaves the registry with the pair it remembered.
        /// </summary>
        public void ClearActiveConnection(bool persist)
        {
            hadNoSelection = true;
            ActiveConnection = null;
            if (persist) registry.SetActive(ActiveProject?.FolderPath, null);
            ActiveChanged?.Invoke(this, EventArgs.Empty); // "no connection" counts as a switch too
        }

        /// <summary>Sticky across project (re)loads; reset by every explicit SetActive.</summary>
        private bool hadNoSelection;

        private void FireChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }
}
