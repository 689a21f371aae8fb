/*
 * Registers the Navigator with the host. It supplies the module's identity and icon, the settings
 * page from NavigatorSettings, one sidebar entry, one intent handler and a list of commands, and
 * it creates each document as a NavigatorDocument over the host services. The Browse intent
 * becomes an open request whose arguments carry the intent's target under RevealArgument, and
 * NavigatorDocument reads that entry back to reveal the object. Every command is built by one
 * helper, which scopes it to the open document. That helper's availability test checks that the
 * document is a NavigatorDocument before it asks any per-command condition.
 */
using System.Collections.Generic;
using DevExpress.Utils.Svg;
using TalnoTo.Contracts;
using TalnoTo.NavigatorModel;

namespace TalnoTo.Modules.Navigator
{
    /// <summary>
    /// The Database Navigator module - one tree of the connection's schema and
    /// the commands that run against it.
    /// </summary>
    public sealed class NavigatorModule : ModuleBase
    {
        public const string ModuleId = "ezsql.navigator";

        /// <summary>The open-request argument naming the object to select in the
        /// tree - how another module puts an object on screen in the Navigator.
        /// The value is an <see cref="TalnoTo.Models.ObjectRef"/>.</summary>
        public const string RevealArgument = "revealObject";

        public override string Id
        {
            get { return ModuleId; }
        }

        public override string Name
        {
            get { return "Database Navigator"; }
        }

        public override string Description
        {
            get { return "Browse a database as a tree of schemas, tables, views and programs."; }
        }

        public override string Category
        {
            get { return ModuleCategories.Navigation; }
        }

        public override SvgImage Icon
        {
            get
            {
                // Each read of Icon builds a new SvgImage from the connection icon's markup, and
                // the stream is disposed once FromStream has returned.
                using (System.IO.MemoryStream s = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(Svg.Connection)))
                {
                    return SvgImage.FromStream(s);
                }
            }
        }

        public override IModuleDocument CreateDocument(OpenRequest request)
        {
            // Each call builds a new document, whose constructor reads the reveal target from this
            // same request.
            return new NavigatorDocument(Services, request);
        }

        public override SettingsDefinition GetSettingsDefinition()
        {
            return NavigatorSettings.Definition();
        }

        public override IEnumerable<IntentHandlerDescriptor> GetIntentHandlers()
        {
            return new[]
            {
                new IntentHandlerDescriptor
                {
                    IntentId = NavigatorIntents.Browse,
                    Label = "Browse database",
                    Priority = 1,
                    ToOpenRequest = delegate(Intent intent)
                    {
                        // A Browse intent becomes an open request for the intent's connection. A
                        // null target still puts a RevealArgument entry in the arguments;
                        // RevealTargetOf then reads it as null, so the tree opens without
                        // revealing anything.
                        return new OpenRequest
                        {
                            Connection = intent.Connection,
                            OpenedBy = intent.OpenedBy,
                            Arguments = new Dictionary<string, object>
                            {
                                // Another module's object, handed on
                                // unchanged for the document to reveal.
                                { RevealArgument, intent.Target }
                            }
                        };
                    }
                }
            };
        }

        public override IEnumerable<ShellEntryDescriptor> GetShellEntries()
        {
            return new[]
            {
                new ShellEntryDescriptor
                {
                    // The one sidebar entry, whose action opens the module. Its text is taken from
                    // Name, so both read the same.
                    Id = "navigator",
                    Location = ShellLocation.Sidebar,
                    Presentation = EntryPresentation.MostRecentyUsedChild,
                    Order = 2,
                    Text = Name,
                    Tooltip = "Browse the current database",
                    Action = EntryAction.Open()
                }
            };
        }

        public override IEnumerable<ModuleCommand> GetCommands()
        {
            // Each entry pairs an action on the document's view with an optional availability
            // check. A null check means the command is available whenever the context holds a
            // NavigatorDocument. Expand all and Collapse all both call ExpandSelected and differ
            // only in the flag they pass, while the system-objects command flips SystemTick.
            return new[]
            {
                Command("navigator.refresh", "Refresh",
                    "Refresh the object tree", "F5",
                    delegate(NavigatorDocument d) { d.NavigatorView.RefreshObjects(); },
                    delegate(NavigatorDocument d) { return d.NavigatorView.CanRefresh; }),
                Command("navigator.filter", "Filter objects",
                    "Move the cursor to the filter box", "Ctrl+F",
                    delegate(NavigatorDocument d) { d.NavigatorView.FocusFilter(); },
                    null),
                Command("navigator.summary", "Object summary",
                    "Open the summary for the selected object", null,
                    delegate(NavigatorDocument d) { d.NavigatorView.RunOnSelection(NavAction.Summary); },
                    delegate(NavigatorDocument d) { return d.NavigatorView.CanRunOnSelection(NavAction.Summary); }),
                Command("navigator.ddl", "Object DDL",
                    "Show the object's definition", null,
                    delegate(NavigatorDocument d) { d.NavigatorView.RunOnSelection(NavAction.Definition); },
                    delegate(NavigatorDocument d) { return d.NavigatorView.CanRunOnSelection(NavAction.Definition); }),
                Command("navigator.select", "Select top 1000 rows",
                    "Run a query selecting the selected table", null,
                    delegate(NavigatorDocument d) { d.NavigatorView.RunOnSelection(NavAction.SelectTop); },
                    delegate(NavigatorDocument d) { return d.NavigatorView.CanRunOnSelection(NavAction.SelectTop); }),
                Command("navigator.toggleSystem", "Show system objects",
                    "Show or hide the database's built-in schemas",
                    "Ctrl+Shift+Alt+Z",
                    delegate(NavigatorDocument d) { d.NavigatorView.SystemTick = ! d.NavigatorView.SystemTick; },
                    delegate(NavigatorDocument d) { return d.NavigatorView.IsReady; }),
                Command("navigator.expandAll", "Expand all",
                    "Expand every node", null,
                    delegate(NavigatorDocument d) { d.NavigatorView.ExpandSelected(true); },
                    delegate(NavigatorDocument d) { return d.NavigatorView.IsReady; }),
                Command("navigator.collapseAll", "Collapse all",
                    "Collapse every node", null,
                    delegate(NavigatorDocument d) { d.NavigatorView.ExpandSelected(false); },
                    delegate(NavigatorDocument d) { return d.NavigatorView.IsReady; })
            };
        }

        /// <summary>
        /// Wraps a typed action and an optional check into a command scoped to the open document.
        /// Example: the filter command passes a null check, so its IsAvailable is true for any
        /// NavigatorDocument and false when the context holds another module's document or none at
        /// all.
        /// </summary>
        private static ModuleCommand Command(string id, string text, string description,
            string shortcut, System.Action<NavigatorDocument> execute,
            System.Func<NavigatorDocument, bool> canExecute)
        {
            return new ModuleCommand
            {
                Id = id,
                Text = text,
                Description = description,
                Shortcut = shortcut,
                Scope = CommandScope.OpenDocument,
                IsAvailable = delegate(CommandContext context)
                {
                    NavigatorDocument document = context.Document as NavigatorDocument;
                    // The type test comes first, so canExecute never receives a document of
                    // another type.
                    return document != null && (canExecute == null || canExecute(document));
                },
                Execute = delegate(CommandContext context)
                {
                    // Unlike IsAvailable, this step casts the document without testing its type.
                    execute((NavigatorDocument)context.Document);
                }
            };
        }
    }
}
