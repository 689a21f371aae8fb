using System;
using System.Collections.Generic;
using System.IO;
using TalnoTo.App.History;
using TalnoTo.App.Modules;

namespace TalnoTo.App.Assistant;

/// <summary>
/// The conversation each project had with Claude Code, remembered by its session id so the next
/// session of the project resumes it. Kept in the assistant's settings, by project id (the empty
/// id stands for "no project").
/// </summary>
public sealed class AssistantSessions
{
    private const string Key = "sessions";

    private readonly HostServiceHub hub;

    public AssistantSessions(HostServiceHub hub)
    {
        this.hub = hub;
    }

    /// <summary>The stored session id of the project; null when there is none.</summary>
    public string Get(Guid projectId)
    {
        Dictionary<string, string> all = Load();
        return all.TryGetValue(projectId.ToString("D"), out string id) && !string.IsNullOrEmpty(id) ? id : null;
    }

    public void Set(Guid projectId, string sessionId)
    {
        Dictionary<string, string> all = Load();
        all[projectId.ToString("D")] = sessionId;
        Save(all);
    }

    public void Remove(Guid projectId)
    {
        Dictionary<string, string> all = Load();
        if (all.Remove(projectId.ToString("D"))) Save(all);
    }

    /// <summary>
    /// The folder Claude Code runs in: the project's assistant folder, or the app's own when no
    /// project is active. Claude Code keeps its conversations by folder, so a project resumes only
    /// its own. The folder is created.
    /// </summary>
    public static string WorkingFolderFor(HostServiceHub hub, string projectFolder)
    {
        string folder = Path.Combine(string.IsNullOrEmpty(projectFolder) ? hub.AppDataFolder : projectFolder, ArchiveParts.ActivityFolder);
        Directory.CreateDirectory(folder);
        return folder;
    }

    private Dictionary<string, string> Load()
    {
        try
        {
            return AssistantSettings.ServiceFor(hub).AppStore.Get<Dictionary<string, string>>(Key, null)
                   ?? new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }
        catch (Exception)
        {
            return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }
    }

    private void Save(Dictionary<string, string> all)
    {
        try
        {
            AssistantSettings.ServiceFor(hub).AppStore.Set(Key, all);
        }
        catch (Exception ex)
        {
            AppLog.Warn("Assistant", "Saving the assistant's conversations failed: " + ex.Message);
        }
    }
}
