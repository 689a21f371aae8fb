/*
 * Registers the table designer with the host: identity and menu metadata, an administration-menu
 * entry, a handler that opens tables from an InvokeIntent, and a set of document-scoped commands.
 * The menu entry and intent handler describe how a document is opened, and CreateDocument builds a
 * TableDesignerDocument from the host's Services and the OpenRequest. Every command comes from the
 * Command helper, which gates it on the active document being a ready designer and forwards
 * execution to that document's ActiveView.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DevExpress.Utils.Svg;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.Resources;

namespace TalnoTo.Modules.TableDesigner
{
    /// <summary>
    /// The Table Designer module: the menu entry, the Explorer InvokeIntent handler, and
    /// the designer commands.
    /// </summary>
    public sealed class TableDesignerModule : ModuleBase
    {
        public const string ModuleId = "ezsql.tabledesigner";

        public override string Id { get { return ModuleId; } }
        public override string Name { get { return UiText.TableDesignerName; } }
        public override string Description { get { return "Adds columns and creates tables"; } }
        public override string Category { get { return UiText.Actions; } }
        public override SvgImage Icon
        {
            get
            {
                // Each read parses the inline markup into a new SvgImage; the memory stream is
                // disposed when the using block exits after FromStream.
                const string svg = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"48\" height=\"48\" viewBox=\"0 0 48 48\"><rect width=\"48\" height=\"48\" rx=\"8\" fill=\"#34495e\"/>" +
                                   "<rect x=\"10\" y=\"10\" width=\"28\" height=\"28\" rx=\"2\" fill=\"#fff\"/>" +
                                   "<rect x=\"16\" y=\"10\" width=\"24\" height=\"28\" rx=\"2\" fill=\"#34495e\"/>" +
                                   "<rect x=\"24\" y=\"10\" width=\"16\" height=\"20\" rx=\"2\" fill=\"#34495e\"/>" +
                                   "<rect x=\"10\" y=\"30\" width=\"32\" height=\"8\" rx=\"1\" fill=\"#34495e\"/></svg>";
                using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(svg)))
                {
                    return SvgImage.FromStream(ms);
                }
            }
        }

        public override IModuleDocument CreateDocument(OpenRequest request)
        {
            return new TableDesignerDocument(Services, request);
        }

        public override SettingsDefinition GetSettingsDefinition()
        {
            return TableDesignerSettings.Definition();
        }

        public override IEnumerable<ShellEntryDescriptor> GetShellEntries()
        {
            return new[]
            {
                new ShellEntryDescriptor
                {
                    Id = "table-designer",
                    Location = ShellLocation.AdministrationMenu,
                    Presentation = EntryPresentation.MenuItem,
                    Order = 3,
                    Text = UiText.TableDesignerName,
                    Tooltip = "Create or modify table structure",
                    Action = EntryAction.Open(),
                }
            };
        }

        public override IEnumerable<IntentHandlerDescriptor> GetIntentHandlers()
        {
            return new[]
            {
                new IntentHandlerDescriptor
                {
                    // Handles InvokeIntent only for tables with the Open or Design action; the
                    // request copies the event's connection and opener and carries the chosen
                    // object under OpenRequest.TargetArgument.
                    IntentId = Intents.InvokeIntent,
                    ObjectKinds = new List<ObjectKind> { ObjectKind.Table },
                    Actions = new List<string> { UiText.Open, UiText.Design },
                    Label = UiText.TableDesignerName,
                    Priority = 5,
                    ToOpenRequest = e => new OpenRequest { Connection = e.Connection, OpenedBy = e.OpenedBy, Arguments = new Dictionary<string, object> { { OpenRequest.TargetArgument, e.Target } } },
                }
            };
        }

        public override IEnumerable<ModuleCommand> GetCommands()
        {
            // Commands with a shortcut also need ColumnKeysActive (see Command), and apply and
            // open-in-query-executor add their own enabled predicate. MoveSelected takes -1 for up
            // and 1 for down.
            return new[]
            {
                Command("table-designer.add-column", UiText.AddColumn, UiText.AddColumnTableDescription, "Ctrl+Insert", d => d.ActiveView.AddColumn()),
                Command("table-designer.delete-column", UiText.DeleteColumn, UiText.DeleteColumnDescription, "Ctrl+Delete", d => d.ActiveView.DeleteSelectedColumn()),
                Command("table-designer.undo-delete", UiText.UndoDeleteAddColumn, UiText.UndoDeleteDescription, null, d => d.ActiveView.UndoDelete()),
                Command("table-designer.move-up", UiText.MoveUp, UiText.MoveSelectedColumnUpDescription, "Alt+Up", d => d.ActiveView.MoveSelected(-1)),
                Command("table-designer.move-down", UiText.MoveDown, UiText.MoveSelectedColumnDownDescription, "Alt+Down", d => d.ActiveView.MoveSelected(1)),
                Command("table-designer.apply", UiText.ApplyChanges, UiText.ApplyTableChangesOrReviewTheirEffectDescription, null, d => d.ActiveView.ClickApply(), d => d.ActiveView.ApplyAllowed),
                Command("table-designer.open-in-query-executor", UiText.OpenInQueryExecutor, UiText.OpenInQueryExecutorDescription, null, d => d.ActiveView.ClickOpenInQueryExecutor(), d => d.ActiveView.OpenInQueryExecutorEnabled),
            };
        }

        private static ModuleCommand Command(string id, string text, string description, string shortcut, Action<TableDesignerDocument> execute, Func<TableDesignerDocument, bool> enabled = null)
        {
            // A shortcut marks a command as key-driven: for add-column's Ctrl+Insert, columnKey is
            // true, so the command is unavailable while the view's ColumnKeysActive is false,
            // whereas apply, with a null shortcut, skips that test.
            bool columnKey = !string.IsNullOrEmpty(shortcut);
            // The pattern match runs first and && short-circuits, so ActiveModel, ActiveView and
            // the cast in the enabled call are reached only for a TableDesignerDocument; the
            // enabled predicate, when supplied, is tested last.
            return new ModuleCommand
            {
                Id = id,
                Text = text,
                Description = description,
                Shortcut = shortcut,
                Scope = CommandScope.Document,
                IsAvailable = context => context.Document is TableDesignerDocument designer
                                         && designer.ActiveModel != null && designer.ActiveModel.State == DesignerState.Ready
                                         && (!columnKey || designer.ActiveView.ColumnKeysActive)
                                         && (enabled == null || enabled((TableDesignerDocument)context.Document)),
                Execute = context => execute((TableDesignerDocument)context.Document),
            };
        }
    }
}
