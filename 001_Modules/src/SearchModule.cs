/*
 * Registers the Nav+ search tool with the host. It names and describes the module, builds an
 * inline SVG icon, creates a SearchDocument for each open request, hands over the settings form
 * from SearchSettings and adds one view-group button. All commands are document-scoped and act on
 * the active SearchDocument's SearchView. Each is built by Command, so it stays unavailable unless
 * that document type is active and its own predicate passes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using App.Resources;
using DevExpress.Utils.Svg;
using TalnoTo.Contracts;
using TalnoTo.NavigatorModel;

namespace TalnoTo.Modules.Search
{
    public sealed class SearchModule : ModuleBase
    {
        /// <summary>
        /// Every shell entry and command id below starts with this value, but they are typed out as
        /// literals rather than built from it.
        /// </summary>
        public const string ModuleId = "ezsql.search";

        public override string Id => ModuleId;
        public override string Name => "Nav+";
        public override string Description => "Model explorer: find packages/functions/procedures/classes, Oracle objects, IIS applications and C# source; open, run and edit matches";
        public override string Category => "Tools";
        public override SvgImage Icon
        {
            get
            {
                // Each read parses the inline markup again and returns a new SvgImage; the memory
                // stream is released once FromStream returns.
                using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(
                    @"<svg xmlns='http://www.w3.org/2000/svg' width='16' height='16' viewBox='0 0 16 16'><rect x='1' y='1' width='14' height='14' rx='3' fill='#9e4545'/><text x='8' y='11.5' text-anchor='middle' font-family='Segoe UI,Arial' font-size='7.5' font-weight='700' fill='#ffffff'>NAV</text></svg>")))
                    return SvgImage.FromStream(ms);
            }
        }

        /// <summary>
        /// Every open request gets a new document, which builds its own SearchView for the
        /// request's connection.
        /// </summary>
        public override IModuleDocument CreateDocument(OpenRequest request)
        {
            return new SearchDocument(Services, request);
        }

        /// <summary>
        /// A fresh definition is built by SearchSettings on each call.
        /// </summary>
        public override SettingsDefinition GetSettingsDefinition()
        {
            return SearchSettings.Definition();
        }

        public override IEnumerable<ShellEntryDescriptor> GetShellEntries()
        {
            // Returns a single large button in the view group; an Order of 03 is simply 3.
            return new[]
            {
                new ShellEntryDescriptor
                {
                    Id = "ezsql.search.open",
                    Location = ShellLocation.ViewGroup,
                    Presentation = EntryPresentation.LargeButton,
                    Order = 03,
                    Text = "Nav+",
                    Tooltip = "Open a Nav+ search and navigation document for the selected connection",
                    Action = EntryAction.Open()
                }
            };
        }

        public override IEnumerable<ModuleCommand> GetCommands()
        {
            // Commands without a predicate, such as focus, are available whenever a SearchDocument
            // is active. The mode commands change the scope or kind and then search at once. The
            // match-step commands move by +1 or −1 and are live only while ScriptHitsActive is
            // true.
            return new[]
            {
                Command("ezsql.search.focus",
                    "Focus search box", "Put the cursor in the search box", "Ctrl+F",
                    d => d.SearchView.FocusSearch()),
                Command("ezsql.search.run",
                    "Search", "Run the search (or Enter in the box)", null,
                    d => d.SearchView.SearchNow(),
                    d => d.SearchView.IsReady),
                Command("ezsql.search.cancel",
                    "Cancel search", "Stop the running search", StringTable.Text17(),
                    d => d.SearchView.CancelCode(),
                    d => d.SearchView.CanCancel),
                Command("ezsql.search.open",
                    "Open in editor", "Open the definition / content of the focused hit in a document", StringTable.Text21(),
                    d => d.SearchView.OpenSelected(),
                    d => d.SearchView.HasSelection && d.SearchView.ListHasFocus),
                Command("ezsql.search.scriptAction",
                    "Run / script on hit", "Run the hit's definition, its creatable DDL or its find-table PL/SQL on the open SQL document", "Ctrl+R",
                    d => d.SearchView.RunOnSelection(NavAction.Definition),
                    d => d.SearchView.CanRunOnSelection(NavAction.Definition)),
                Command("ezsql.search.mode.code",
                    "Search: code", "Search reusable code (packages, functions, procedures, classes)", StringTable.Text29(),
                    d => { d.SearchView.SetSearchIn(false, false, false, true); d.SearchView.SearchNow(); },
                    d => d.SearchView.IsReady),
                Command("ezsql.search.mode.table",
                    "Search: table", "Search for tables", StringTable.Text33(),
                    d => { d.SearchView.ChooseKind(SearchKind.Table); d.SearchView.SearchNow(); },
                    d => d.SearchView.IsReady),
                Command("ezsql.search.mode.view",
                    "Search: view", "Search for views", StringTable.Text37(),
                    d => { d.SearchView.ChooseKind(SearchKind.View); d.SearchView.SearchNow(); },
                    d => d.SearchView.IsReady),
                Command("ezsql.search.matchNext",
                    "Next match", "Scroll the open definition document to the next search term", "F3",
                    d => d.SearchView.StepMatch(1),
                    d => d.SearchView.ScriptHitsActive),
                Command("ezsql.search.matchPrevious",
                    "Previous match", "Scroll the open definition document to the previous search term", "Shift+F3",
                    d => d.SearchView.StepMatch(-1),
                    d => d.SearchView.ScriptHitsActive)
            };
        }

        /// <summary>
        /// isAvailable is optional; null means the command needs only an active SearchDocument.
        /// </summary>
        private static ModuleCommand Command(string id, string text, string description, string shortcut,
            Action<SearchDocument> execute, Func<SearchDocument, bool> isAvailable = null)
        {
            // Execute casts without a type check and would throw InvalidCastException for any
            // other document; the type test lives in IsAvailable, which checks it before the
            // predicate, so the predicate only ever sees a SearchDocument.
            return new ModuleCommand
            {
                Id = id,
                Text = text,
                Description = description,
                Shortcut = shortcut,
                Scope = CommandScope.Document,
                IsAvailable = ctx => ctx.Document is SearchDocument && (isAvailable == null || isAvailable((SearchDocument)ctx.Document)),
                Execute = ctx => execute((SearchDocument)ctx.Document)
            };
        }
    }
}
