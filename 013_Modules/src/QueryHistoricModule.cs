/*
 * Registers the query history module with the shell: its localized identity strings, an inline SVG
 * icon, a sidebar entry that opens a document, a settings definition whose two buttons get
 * handlers, and six commands. CreateDocument gives each new QueryHistoricDocument the module's
 * Services and the open request. Every command is built through Command, which gates and
 * dispatches it on the active document being a QueryHistoricDocument and then drives that
 * document's HistoryView.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils.Svg;
using TalnoTo.Contracts;
using TalnoTo.CustomControls;
using static TalnoTo.Modules.QueryHistoric.LocalizationStringsModuleQueryHistoric;

namespace TalnoTo.Modules.QueryHistoric;

public sealed class QueryHistoricModule : ModuleBase
{
    public const string ModuleId = "ezsql.queryhistoric";

    public override string Id => M0003L;
    public override string Name => M0004L;
    public override string Description => M0005L;
    public override string Category => PublicStartingConstants.CategoryName132;

    public override SvgImage Icon
    {
        // Inline SVG, so no resource file is needed.
        get
        {
            const string svg = IconSvg;
            // The SVG text is encoded to UTF-8 and parsed again on every read of the property; the
            // stream is disposed once FromStream returns.
            using var stream = new MemoryStream(Encoding.UTF8.GetBytes(svg));
            return SvgImage.FromStream(stream);
        }
    }

    public override IModuleDocument CreateDocument(OpenRequest request)
    {
        return new QueryHistoricDocument(Services, request);
    }

    public override SettingsDefinition GetSettingsDefinition()
    {
        // "Reset layout" routes to the HistoryView helper — a static, UI-free call; "Manage…" opens the
        // history management dialog.
        return QueryHistoricSettings.Definition(
            resetLayout: () => HistoryView.ResetStoredLayout(Services),
            manageHistory: () => { using var dlg = new ManageHistoryDialog(Services); dlg.ShowDialog(Form.ActiveForm); });
    }

    public override IEnumerable<ShellEntryDescriptor> GetShellEntries()
    {
        return new[]
        {
            new ShellEntryDescriptor
            {
                Id = M0008L,
                Location = ShellLocation.SidebarTopSection,
                Presentation = EntryPresentation.CollapsibleEntries,
                Order = 4,
                Text = M0004L,
                Tooltip = M0009L,
                Action = EntryAction.Open()
            }
        };
    }

    /// <summary>
    /// Open needs both an openable record and list focus, Copy needs only an openable record, and
    /// Refresh and Summary share CanRefresh.
    /// </summary>
    public override IEnumerable<ModuleCommand> GetCommands()
    {
        // One command per menu item, each with its own shortcut.
        return new[]
        {
            Command(M0010L, M0011L, M0012L, M0013L, d => d.HistoryView.RefreshHistory(), d => d.HistoryView.CanRefresh),
            Command(M0014L, M0015L, M0016L, M0017L, d => d.HistoryView.FocusSearch()),
            Command(M0018L, M0019L, M0020L, M0021L, d => d.HistoryView.OpenInQueryExecutor(), d => d.HistoryView.CanOpenInEditor && d.HistoryView.ListHasFocus),
            Command(M0022L, M0023L, M0024L, M0025L, d => d.HistoryView.CopySql(), d => d.HistoryView.CanOpenInEditor),
            Command(M0026L, M0027L, M0028L, M0029L, d => d.HistoryView.ShowSummary(), d => d.HistoryView.CanRefresh),
            Command(M0030L, M0031L, M0032L, M0033L, d => d.HistoryView.ShowHistoryTab()),
        };
    }

    private static ModuleCommand Command(string id, string text, string description, string shortcut,
        System.Action<QueryHistoricDocument> execute, System.Func<QueryHistoricDocument, bool> isAvailable = null)
    {
        // IsAvailable checks the document type before any extra predicate, and Execute's cast
        // relies on that check having passed. A null isAvailable makes the command available for
        // any history document, as with the search and history-tab commands.
        return new ModuleCommand
        {
            Id = id,
            Text = text,
            Description = description,
            Shortcut = shortcut,
            Scope = CommandScope.ActiveDocument,
            IsAvailable = context => context.Document is QueryHistoricDocument d && (isAvailable == null || isAvailable(d)),
            Execute = context => execute((QueryHistoricDocument)context.Document)
        };
    }
}
