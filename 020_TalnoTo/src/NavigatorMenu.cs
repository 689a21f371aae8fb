/*
 * Builds the navigator context menu as a plain list of entries for each node kind, so one list can
 * be rendered as a popup or queried by other code. For picks the entries from the node's Kind, and
 * engine checks in SqlTemplates decide whether the Alter and trigger toggle entries appear.
 * ForList, Has and OpensScript all reuse For's view of node kinds. DeleteText supplies the drop
 * label, which NavActionRunner also uses as the delete dialog title and as the base of its toast.
 * The order of the add calls is the menu order, and SeparatorBefore marks where a line is drawn.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TalnoTo.Models;
using Strings;

namespace TalnoTo.NavigatorModel
{
    /// <summary>
    /// One command of the Navigator context menu.
    /// </summary>
    public sealed class NavMenuEntry
    {
        /// <summary>What it does.</summary>
        public NavAction Action { get; set; }

        /// <summary>
        /// Display text for the entry: a StringTable text, the computed Select top text, or the
        /// drop label from DeleteText.
        /// </summary>
        public string Text { get; set; }

        /// <summary>Sitting behind a separator line.</summary>
        public bool SeparatorBefore { get; set; }
    }

    /// <summary>
    /// The context menu structure, model-side so the popup and the keyboard read the same list:
    /// the entries for a node, behind separator lines.
    /// </summary>
    public static class NavigatorMenu
    {
        /// <summary>The context menu's commands for a node, each with its separator flag.</summary>
        public static IReadOnlyList<NavMenuEntry> For(NavNode node, ConnectionType engine, int selectTopRows)
        {
            // A null node yields an empty list, so ForList adds nothing and Has returns false.
            var entries = new List<NavMenuEntry>();
            if (node == null) return entries;
            // The lambda appends to entries, so the order of the add calls below is exactly the
            // order of the menu.
            Action<NavAction, string, bool> add =
                (a, t, s) => entries.Add(new NavMenuEntry { Action = a, Text = t, SeparatorBefore = s });
            // The row count is formatted with the invariant culture, so its digits do not change
            // with the UI culture. This text is used only by the SelectTop entries of tables and
            // views.
            var selectTopText = StringTable.Text341()
                + selectTopRows.ToString(StringTable.Text241(), CultureInfo.InvariantCulture)
                + StringTable.Text342();
            switch (node.Kind)
            {
                case NavKind.Root:
                    add(NavAction.NewDatabase, StringTable.Text343(), false);
                    // RefreshAll sits behind a separator. NavActionRunner handles it the same way
                    // as Refresh, through host.RefreshObjects.
                    add(NavAction.RefreshAll, StringTable.Text344(), true);
                    break;
                case NavKind.Catalog:
                case NavKind.Schema:
                    add(NavAction.Refresh, StringTable.Text345(), false);
                    add(NavAction.CopyName, StringTable.Text346(), true);
                    break;
                case NavKind.Group:
                    add(NavAction.Refresh, StringTable.Text345(), false);
                    // New table is offered only on the Tables group, not on the other groups.
                    if (node.Group == NavGroup.Tables)
                        add(NavAction.NewTable, StringTable.Text347(), false);
                    // Copy names is offered only when the group's Count is above zero.
                    // NavActionRunner joins the quoted names of the children, one per line.
                    if (node.Count > 0)
                        add(NavAction.CopyNames, StringTable.Text348(), true);
                    break;
                case NavKind.Table:
                    add(NavAction.OpenScript, StringTable.Text349(), false);
                    add(NavAction.SelectTop, selectTopText, false);
                    add(NavAction.EditInTableDesigner, StringTable.Text350(), false);
                    add(NavAction.NewTable, StringTable.Text347(), false);
                    // The separator here starts the script block. A second separator before Copy
                    // name sets off the naming and refresh commands.
                    add(NavAction.ScriptCreate, StringTable.Text351(), true);
                    add(NavAction.ScriptSelect, StringTable.Text352(), false);
                    add(NavAction.ScriptInsert, StringTable.Text353(), false);
                    add(NavAction.ScriptUpdate, StringTable.Text354(), false);
                    add(NavAction.ScriptDelete, StringTable.Text355(), false);
                    // The delete entry's text comes from DeleteText, so it matches the title of
                    // the confirmation dialog that NavActionRunner opens.
                    add(NavAction.DeleteObject, DeleteText(node), false);
                    add(NavAction.CopyName, StringTable.Text346(), true);
                    add(NavAction.Refresh, StringTable.Text345(), false);
                    break;
                case NavKind.View:
                    add(NavAction.OpenScript, StringTable.Text349(), false);
                    add(NavAction.SelectTop, selectTopText, false);
                    add(NavAction.ScriptCreate, StringTable.Text351(), true);
                    // Alter is listed only when the engine supports it for views. NavActionRunner
                    // turns it into a CREATE script with alter set.
                    if (SqlTemplates.CanAlter(engine, ObjectKind.View))
                        add(NavAction.ScriptAlter, StringTable.Text356(), false);
                    add(NavAction.ScriptSelect, StringTable.Text352(), false);
                    add(NavAction.DeleteObject, DeleteText(node), false);
                    add(NavAction.CopyName, StringTable.Text346(), true);
                    add(NavAction.Refresh, StringTable.Text345(), false);
                    break;
                case NavKind.StoredProcedure:
                    add(NavAction.OpenScript, StringTable.Text349(), false);
                    add(NavAction.ExecuteTemplate, StringTable.Text357(), false);
                    add(NavAction.ScriptCreate, StringTable.Text351(), true);
                    if (SqlTemplates.CanAlter(engine, ObjectKind.StoredProcedure))
                        add(NavAction.ScriptAlter, StringTable.Text356(), false);
                    add(NavAction.DeleteObject, DeleteText(node), false);
                    add(NavAction.CopyName, StringTable.Text346(), true);
                    add(NavAction.Refresh, StringTable.Text345(), false);
                    break;
                case NavKind.ScalarFunction:
                case NavKind.TableFunction:
                    add(NavAction.OpenScript, StringTable.Text349(), false);
                    add(NavAction.CallTemplate, StringTable.Text358(), false);
                    add(NavAction.ScriptCreate, StringTable.Text351(), true);
                    // A single check on ObjectKind.ScalarFunction decides Alter for both scalar
                    // and table functions.
                    if (SqlTemplates.CanAlter(engine, ObjectKind.ScalarFunction))
                        add(NavAction.ScriptAlter, StringTable.Text356(), false);
                    add(NavAction.DeleteObject, DeleteText(node), false);
                    add(NavAction.CopyName, StringTable.Text346(), true);
                    add(NavAction.Refresh, StringTable.Text345(), false);
                    break;
                case NavKind.Trigger:
                    add(NavAction.OpenScript, StringTable.Text349(), false);
                    // The as cast leaves trig null when Source is not a DbTrigger. A null or
                    // enabled trigger is offered Disable, and only a trigger marked IsDisabled is
                    // offered Enable.
                    var trig = node.Source as DbTrigger;
                    if (SqlTemplates.CanToggleTrigger(engine))
                        add(trig != null && trig.IsDisabled
                                ? NavAction.ScriptEnableTrigger : NavAction.ScriptDisableTrigger,
                            trig != null && trig.IsDisabled ? StringTable.Text360() : StringTable.Text359(),
                            false);
                    // Triggers, like sequences, synonyms and user types below, get no Refresh
                    // entry.
                    add(NavAction.ScriptCreate, StringTable.Text351(), true);
                    add(NavAction.DeleteObject, DeleteText(node), false);
                    add(NavAction.CopyName, StringTable.Text346(), true);
                    break;
                case NavKind.Sequence:
                case NavKind.Synonym:
                case NavKind.UserType:
                    add(NavAction.OpenScript, StringTable.Text349(), false);
                    add(NavAction.ScriptCreate, StringTable.Text351(), true);
                    add(NavAction.DeleteObject, DeleteText(node), false);
                    add(NavAction.CopyName, StringTable.Text346(), true);
                    break;
                // Any other kind, such as a column or parameter node, gets only Copy name, with no
                // separator before it. NameOf copies its quoted identifier rather than a qualified
                // name.
                default:
                    add(NavAction.CopyName, StringTable.Text346(), false);
                    break;
            }
            return entries;
        }

        /// <summary>The object commands followed by Show in navigator, appended whenever any
        /// command exists.</summary>
        public static IReadOnlyList<NavMenuEntry> ForList(NavNode node, ConnectionType engine, int selectTopRows)
        {
            // Every case in For adds at least one entry, so Show in navigator is appended for
            // every non-null node, behind its own separator.
            var entries = new List<NavMenuEntry>(For(node, engine, selectTopRows));
            if (entries.Count > 0)
                entries.Add(new NavMenuEntry { Action = NavAction.ShowInNavigator,
                    Text = StringTable.Text361(), SeparatorBefore = true });
            return entries;
        }

        /// <summary>Drop verb for the node's kind.</summary>
        public static string DeleteText(NavNode node)
        {
            // The default label is returned for any kind that has no drop entry in For.
            switch (node.Kind)
            {
                case NavKind.Table: return StringTable.Text362();
                case NavKind.View: return StringTable.Text363();
                case NavKind.StoredProcedure: return StringTable.Text364();
                case NavKind.ScalarFunction:
                case NavKind.TableFunction: return StringTable.Text365();
                case NavKind.Trigger: return StringTable.Text366();
                case NavKind.Sequence: return StringTable.Text367();
                case NavKind.Synonym: return StringTable.Text368();
                case NavKind.UserType: return StringTable.Text369();
                default: return StringTable.Text323();
            }
        }

        /// <summary>Node kinds whose Enter press opens a document instead of expanding.</summary>
        public static bool OpensScript(NavNode node)
        {
            // These are exactly the kinds whose menu in For begins with OpenScript, so the two
            // switches must be kept in step.
            if (node == null) return false;
            switch (node.Kind)
            {
                case NavKind.Table:
                case NavKind.View:
                case NavKind.StoredProcedure:
                case NavKind.ScalarFunction:
                case NavKind.TableFunction:
                case NavKind.Trigger:
                case NavKind.Sequence:
                case NavKind.Synonym:
                case NavKind.UserType:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>True if the menu for this node contains the given action (UI enablement).</summary>
        public static bool Has(NavNode node, ConnectionType engine, NavAction action)
        {
            // The row count only shapes the Select top text, so any value yields the same actions.
            // The whole list is built on each call.
            foreach (var e in For(node, engine, 1000))
                if (e.Action == action) return true;
            return false;
        }
    }
}
