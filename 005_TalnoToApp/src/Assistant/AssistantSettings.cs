using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using App.Strings;
using TalnoTo.App.Modules;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.App.Assistant;

/// <summary>The assistant's settings: their keys, their definition (labels, defaults and help
/// for the Assistant page) and the settings service they live in.</summary>
public static class AssistantSettings
{
    /// <summary>The owner id of the assistant's settings file.</summary>
    public const string OwnerId = "assistant";

    public const string Enabled = "enabled";
    public const string ClaudePath = "claudePath";
    public const string RemindClaudeMissing = "remindClaudeMissing";
    public const string RowReading = "rowReading";
    public const string ActivityRetentionMonths = "activityRetentionMonths";
    public const string LogFontSize = "logFontSize";
    public const string McpClient = "mcpClient";

    private static readonly ConditionalWeakTable<HostServiceHub, ModuleSettingsService> Services =
        new ConditionalWeakTable<HostServiceHub, ModuleSettingsService>();

    /// <summary>The settings service of the assistant for this hub (one per hub).</summary>
    public static ModuleSettingsService ServiceFor(HostServiceHub hub)
    {
        if (hub == null) throw new ArgumentNullException(nameof(hub));
        return Services.GetValue(hub, h => new ModuleSettingsService(h, OwnerId, Definition));
    }

    /// <summary>Whether the user let Claude Code work with the application.</summary>
    public static bool IsEnabled(HostServiceHub hub)
    {
        return hub != null && ServiceFor(hub).Get<bool>(Enabled);
    }

    /// <summary>The key of the policy for statements that only read, in this environment.</summary>
    public static string SelectKey(EnvironmentType environment)
    {
        return "select" + EnvironmentPart(environment);
    }

    /// <summary>The key of the policy for statements that change data, in this environment.</summary>
    public static string ChangeKey(EnvironmentType environment)
    {
        return "change" + EnvironmentPart(environment);
    }

    // The keys carry the names the policy rows had before the environments were named Prod, QA
    // and Dev: the Prod row is "Global", the QA row "Prod" and the Dev row "Test" (the labels of
    // the rows on the Assistant page say Prod, QA and Dev).
    private static string EnvironmentPart(EnvironmentType environment)
    {
        switch (environment)
        {
            case EnvironmentType.Prod:
                return "Global";
            case EnvironmentType.QA:
                return "Prod";
            default:
                return "Test";
        }
    }

    public static SettingsDefinition Definition()
    {
        string run = StringTable.Text341(), ask = StringTable.Text342();
        return new SettingsDefinition
        {
            Fields = new List<SettingField>
            {
                new SettingField { Key = Enabled, Label = StringTable.StringEntry390(), Type = SettingFieldType.Bool, Group = "Claude Code", Default = false, HelpText = StringTable.StringEntry391() },
                new SettingField { Key = ClaudePath, Label = "Claude Code program", Type = SettingFieldType.Path, Group = "Claude Code", Default = string.Empty, HelpText = "The claude program to run. Left empty, it is looked for on the PATH and in the user's .local\\bin folder." },
                new SettingField { Key = RemindClaudeMissing, Label = "Remind me when Claude Code is missing", Type = SettingFieldType.Bool, Group = "Claude Code", Default = true, HelpText = "At start-up, says so when the assistant is on and Claude Code cannot be found." },
                new SettingField { Key = "selectGlobal", Label = "Reading statements, Prod", Type = SettingFieldType.Choice, Group = "Statements", Default = run, Choices = new List<string> { run, ask }, HelpText = "Whether a statement that only reads runs at once or asks first, on Prod connections." },
                new SettingField { Key = "changeGlobal", Label = "Changing statements, Prod", Type = SettingFieldType.Choice, Group = "Statements", Default = ask, Choices = new List<string> { ask, run }, HelpText = "Whether a statement that changes data runs at once or asks first, on Prod connections. Running without asking needs a confirmation." },
                new SettingField { Key = "selectProd", Label = "Reading statements, QA", Type = SettingFieldType.Choice, Group = "Statements", Default = run, Choices = new List<string> { run, ask }, HelpText = "Whether a statement that only reads runs at once or asks first, on QA connections." },
                new SettingField { Key = "changeProd", Label = "Changing statements, QA", Type = SettingFieldType.Choice, Group = "Statements", Default = ask, Choices = new List<string> { ask, run }, HelpText = "Whether a statement that changes data runs at once or asks first, on QA connections. Running without asking needs a confirmation." },
                new SettingField { Key = "selectTest", Label = "Reading statements, Dev", Type = SettingFieldType.Choice, Group = "Statements", Default = run, Choices = new List<string> { run, ask }, HelpText = "Whether a statement that only reads runs at once or asks first, on Dev connections." },
                new SettingField { Key = "changeTest", Label = "Changing statements, Dev", Type = SettingFieldType.Choice, Group = "Statements", Default = ask, Choices = new List<string> { ask, run }, HelpText = "Whether a statement that changes data runs at once or asks first, on Dev connections. Running without asking needs a confirmation." },
                new SettingField { Key = RowReading, Label = "Connections whose rows the assistant may read", Type = SettingFieldType.List, Group = "Rows", Default = null, HelpText = "Without a tick, the assistant sees the structure of a connection's database but none of its rows." },
                new SettingField { Key = ActivityRetentionMonths, Label = "Months the activity is kept", Type = SettingFieldType.Integer, Group = "Activity", Default = 12, Min = 1, Max = 36, HelpText = "Activity files older than this many months are deleted when the assistant panel opens." },
                new SettingField { Key = LogFontSize, Label = "Text size of the conversation", Type = SettingFieldType.Integer, Group = "Activity", Default = 10, Min = 8, Max = 20, HelpText = "The size, in points, of the text in the assistant's panel." },
                new SettingField { Key = McpClient, Label = "MCP client configuration", Type = SettingFieldType.Button, Group = "MCP", HelpText = "The address and the key of the application's local MCP server, for another MCP client. They change at every start." },
            }
        };
    }
}
