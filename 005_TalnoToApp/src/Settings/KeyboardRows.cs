/*
 * Builds the rows of the keyboard editor. ForModule keeps the commands whose module id matches,
 * ignoring case. For each one it works out a default key, the current key from an optional
 * KeyBindingStore and an override state, then sorts the rows by command label. ShellFixed turns
 * the host's fixed key table into read-only rows flagged as fixed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.App.Modules;
using TalnoTo.App.Shell;

namespace TalnoTo.App.Settings
{
    /// <summary>Row model for the keyboard editor: one binding per
    /// row with Command / Where / default / current / state columns.</summary>
    public static class KeyboardRows
    {
        /// <summary>Rows for every command of one module, sorted by command.</summary>
        public static IList<KeyboardRow> ForModule(IEnumerable<HostCommand> commands, string moduleId, string moduleName,
            KeyBindingStore store)
        {
            var rows = new List<KeyboardRow>();
            foreach (var c in commands.Where(c => string.Equals(c.Module.Id, moduleId, StringComparison.OrdinalIgnoreCase)))
            {
                // If Canonical yields null, the raw shortcut is used instead, and if that is also
                // null the default becomes the empty string.
                string def = KeyBindingStore.Canonical(c.Command.Shortcut) ?? c.Command.Shortcut ?? string.Empty;
                // Without a store the current key equals the default, and no row is marked as
                // overridden.
                string cur = store == null ? def : store.Effective(c.FullId, c.Command.Shortcut);
                bool overridden = store != null && store.IsOverridden(c.FullId);
                // State is empty when the command is not overridden, "cleared" when it is
                // overridden to an empty key, and "custom" otherwise. A command without a Text
                // uses its Id as the label.
                rows.Add(new KeyboardRow
                {
                    FullId = c.FullId,
                    Command = string.IsNullOrEmpty(c.Command.Text) ? c.Command.Id : c.Command.Text,
                    Where = c.Command.Scope == Contracts.CommandScope.Shell ? "Host" : "In " + moduleName + " module",
                    DefaultKey = def,
                    CurrentKey = cur ?? string.Empty,
                    State = overridden ? (string.IsNullOrEmpty(cur) ? "cleared" : "custom") : string.Empty,
                });
            }
            // Rows are ordered case-insensitively by the label shown, not by FullId. OrderBy is
            // stable, so equal labels keep the order of the input commands.
            return rows.OrderBy(r => r.Command, StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>Display-only rows for the host's own fixed shortcuts.</summary>
        public static IList<KeyboardRow> ShellFixed()
        {
            // Each table row is read by position: index 1 is the key, 2 the command and 3 the
            // location. FullId stays empty because these rows have no command to rebind.
            return Shell.ShellFixedKeys.Rows.Select(r => new KeyboardRow
            {
                FullId = string.Empty,
                Command = r[2],
                Where = r[3],
                DefaultKey = r[1],
                CurrentKey = r[1],
                State = "fixed",
                Fixed = true,
            }).ToList();
        }
    }

    /// <summary>
    /// A row's FullId is empty exactly when it came from ShellFixed.
    /// </summary>
    public sealed class KeyboardRow
    {
        public string FullId { get; set; }
        public string Command { get; set; }
        public string Where { get; set; }
        public string DefaultKey { get; set; }
        public string CurrentKey { get; set; }
        public string State { get; set; }
        /// <summary>A host key shown for reference, not editable.</summary>
        public bool Fixed { get; set; }
    }
}
