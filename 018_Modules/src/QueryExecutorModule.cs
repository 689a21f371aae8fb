/*
 * Registers the query editor module with the host. It supplies display text and an SVG icon read
 * from StringTable, maps object intents to open requests, and builds a new QueryDocument for each
 * request. It also publishes a toolbar entry, settings callbacks, tools and a command list. Every
 * command targets the active document: it checks that the document is a QueryDocument and acts on
 * its QueryView, and most also ask RunLock whether the command may run given the view's lock
 * state. The only mutable state kept here is the per-module document counter.
 */
using DevExpress.Utils.Svg;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using App.Strings;
using Completion;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryExecutor;

/// <summary>
/// Module entry point that the host reads through its overrides; Services, inherited from
/// ModuleBase, is handed on to documents and dialogs.
/// </summary>
public class QueryExecutorModule : ModuleBase
{
    /// <summary>
    /// A compile-time constant, so referencing assemblies copy its value when they are built and
    /// must be rebuilt if it changes. The Id property below reads StringTable instead of returning
    /// this constant.
    /// </summary>
    public const string ModuleId = "ezsql.queryexecutor";
    /// <summary>
    /// Count of documents created by this module instance. CreateDocument increments it before use,
    /// so numbering starts at 1. Nothing here decrements or resets it, so numbers are not reused
    /// after a document closes.
    /// </summary>
    private int _queryCount;

    /// <summary>
    /// These four properties call StringTable on every read rather than caching, so they reflect
    /// whatever that table returns at the time.
    /// </summary>
    public override string Id => StringTable.Text320();
    public override string Name => StringTable.GetString883();
    public override string Description => StringTable.GetString884();
    public override string Category => StringTable.GetString885();

    public override SvgImage? Icon
    {
        get
        {
            // Each read decodes the StringTable entry as UTF-8 SVG markup and parses a new
            // SvgImage. Nothing is cached, so repeated reads produce separate instances. The
            // stream is disposed when the getter returns, after FromStream has read it.
            using var stream = new MemoryStream(Encoding.UTF8.GetBytes(StringTable.GetString886()));
            return SvgImage.FromStream(stream);
        }
    }

    /// <summary>
    /// Returns two handlers for the same intent id. The first, with priority 10, covers tables,
    /// views, procedures, functions, triggers and sequences for one action. The second, with
    /// priority 5, covers only tables and views for another action. A table or view intent is
    /// therefore handled by one or the other depending on the action it carries.
    /// </summary>
    public override IEnumerable<IntentHandlerDescriptor> GetIntentHandlers()
    {
        return new[]
        {
            new IntentHandlerDescriptor
            {
                // Each ToOpenRequest copies the intent's connection and stores the target and the
                // action string in Arguments under two fixed StringTable keys. The null-forgiving
                // Target! means the handler assumes every matching intent carries a target.
                // CreateDocument later receives this request.
                IntentId = StringTable.GetString788(),
                ObjectKinds = new List<ObjectKind>
                {
                    ObjectKind.Table, ObjectKind.View, ObjectKind.Procedure,
                    ObjectKind.Function, ObjectKind.Trigger, ObjectKind.Sequence
                },
                Actions = new List<string> { StringTable.GetString795() },
                Label = StringTable.GetString887(),
                Priority = 10,
                ToOpenRequest = intent => new OpenRequest
                {
                    Connection = intent.Connection,
                    Arguments =
                    {
                        [StringTable.GetString850()] = intent.Target!,
                        [StringTable.GetString851()] = StringTable.GetString795(),
                    }
                }
            },
            new IntentHandlerDescriptor
            {
                IntentId = StringTable.GetString788(),
                ObjectKinds = new List<ObjectKind> { ObjectKind.Table, ObjectKind.View },
                Actions = new List<string> { StringTable.GetString852() },
                Label = StringTable.GetString888(),
                Priority = 5,
                ToOpenRequest = intent => new OpenRequest
                {
                    Connection = intent.Connection,
                    Arguments =
                    {
                        [StringTable.GetString850()] = intent.Target!,
                        [StringTable.GetString851()] = StringTable.GetString852(),
                    }
                }
            }
        };
    }

    /// <summary>
    /// Passes four callbacks instead of opening anything now: the snippet manager, the workspace
    /// manager, the alias map dialog and the virtual keys dialog. Each lambda reads Services only
    /// when invoked, so every dialog opens against the module's services at click time.
    /// </summary>
    public override SettingsDefinition GetSettingsDefinition()
        => QuerySettings.Definition(
            () => SnippetManagerLauncher.OpenSnippetManager(Services, null, null),
            () => WorkspaceManager.Open(Services),
            () => DialogLauncher.ShowAliasMapDialog(Services),
            () => DialogLauncher.ShowVirtualKeysDialog(Services));

    /// <summary>
    /// Builds a new document for every request. Because of the pre-increment, the first document
    /// receives 1, the second 2, and so on. No request is declined here.
    /// </summary>
    public override IModuleDocument? CreateDocument(OpenRequest request)
        => new QueryDocument(Services, request, ++_queryCount);

    /// <summary>
    /// Publishes a single large toolbar button with Order 1, whose action is EntryAction.Open().
    /// </summary>
    public override IEnumerable<ShellEntryDescriptor> GetShellEntries()
    {
        return new[]
        {
            new ShellEntryDescriptor
            {
                Id = StringTable.GetString889(),
                Location = ShellLocation.Toolbar,
                Presentation = EntryPresentation.LargeButton,
                Order = 1,
                Text = StringTable.GetString890(),
                Tooltip = StringTable.GetString891(),
                Action = EntryAction.Open(),
            },
        };
    }

    /// <summary>
    /// Builds a run command for one RunMode. The command is available only when three conditions
    /// hold: the active document is a QueryDocument, RunLock allows this id at the view's current
    /// lock state, and the editor has no selection. Selecting text therefore disables these range
    /// commands. Execute casts without checking, so it relies on IsAvailable having passed; with
    /// any other document type the cast throws InvalidCastException.
    /// </summary>
    private static ModuleCommand QueryCommand(
        string id,
        string text,
        string description,
        string shortcut,
        RunMode mode)
        => new()
        {
            Id = id,
            Text = text,
            Description = description,
            Shortcut = shortcut,
            Scope = CommandScope.ActiveDocument,
            IsAvailable = context => context.Document is QueryDocument query && RunLock.IsCommandAvailable(id, query.QueryView.IsLocked) && !query.QueryView.HasSelection,
            Execute = context => ((QueryDocument)context.Document!).QueryView.StartRunRange(mode)
        };

    /// <summary>
    /// Builds an editor command whose label is the GetString892 prefix followed by text.
    /// Availability checks the QueryDocument first, then RunLock, then the optional predicate; a
    /// null predicate counts as true. For example, Uppercase passes query =&gt; query.HasSelection,
    /// so it stays disabled with no selection even when RunLock allows it. Find passes no predicate
    /// and depends only on RunLock.
    /// </summary>
    private static ModuleCommand QueryActionCommand(
        string id,
        string text,
        string description,
        string shortcut,
        Action<QueryView> execute,
        Func<QueryView, bool>? available = null)
        => new()
        {
            Id = id,
            Text = StringTable.GetString892() + text,
            Description = description,
            Shortcut = shortcut,
            Scope = CommandScope.ActiveDocument,
            IsAvailable = context => context.Document is QueryDocument document && RunLock.IsCommandAvailable(id, document.QueryView.IsLocked) && (available?.Invoke(document.QueryView) ?? true),
            Execute = context => execute(((QueryDocument)context.Document!).QueryView)
        };

    /// <summary>
    /// Builds a placeholder command that is never available and does nothing when executed. Its
    /// description joins the text, a StringTable separator, the rule and a closing string.
    /// </summary>
    private static ModuleCommand UnimplementedQueryCommand(string id, string text, string shortcut, string unavailableRule)
    {
        // Records the rule in the shared CommandCatalog map as a side effect of building the
        // command. Indexer assignment overwrites an earlier entry for the same id rather than
        // throwing, so the last call wins.
        CommandCatalog.UnavailableUntil[id] = unavailableRule;
        return new()
        {
            Id = id,
            Text = StringTable.GetString892() + text,
            Description = text + StringTable.GetString893() + unavailableRule + StringTable.Text244(),
            Shortcut = shortcut,
            Scope = CommandScope.ActiveDocument,
            IsAvailable = _ => false,
            Execute = _ => { }
        };
    }

    /// <summary>
    /// Iterator that yields the editor commands lazily and creates fresh command objects on each
    /// enumeration. The yield order becomes the order of these commands in the list that
    /// GetCommands returns.
    /// </summary>
    private static IEnumerable<ModuleCommand> QueryEditActionCommands()
    {
        // Find and go-to commands. FindNext receives true for the next-match command and false for
        // the previous-match command.
        yield return QueryActionCommand(StringTable.Text30(), StringTable.FindCommandText(), StringTable.FindCommandDescription(), StringTable.FindCommandShortcut(), query => query.ShowFind());
        yield return QueryActionCommand(StringTable.FindNextCommandId(), StringTable.FindNextCommandText(), StringTable.FindNextCommandDescription(), StringTable.FindNextCommandShortcut(), query => query.FindNext(true));
        yield return QueryActionCommand(StringTable.FindPreviousCommandId(), StringTable.FindPreviousCommandText(), StringTable.FindPreviousCommandDescription(), StringTable.FindPreviousCommandShortcut(), query => query.FindNext(false));
        yield return QueryActionCommand(StringTable.FindWordCommandId(), StringTable.FindWordCommandText(), StringTable.FindWordCommandDescription(), StringTable.FindWordCommandShortcut(), query => query.FindWord());
        yield return QueryActionCommand(StringTable.GetString1083(), StringTable.GotoLineCommandText(), StringTable.GotoLineCommandDescription(), StringTable.GotoLineCommandShortcut(), query => query.ShowGoToLine());

        // Comment and case commands. Only the two plain case commands require a selection; the
        // keyword case commands have no predicate and an empty shortcut.
        yield return QueryActionCommand(StringTable.Text22(), StringTable.CommentLinesCommandText(), StringTable.CommentLinesCommandDescription(), StringTable.CommentLinesCommandShortcut(), query => query.CommentSelection(true));
        yield return QueryActionCommand(StringTable.Text25(), StringTable.UncommentLinesCommandText(), StringTable.UncommentLinesCommandDescription(), StringTable.UncommentLinesCommandShortcut(), query => query.CommentSelection(false));
        yield return QueryActionCommand(StringTable.GetString1084(), StringTable.UppercaseCommandText(), StringTable.UppercaseCommandDescription(), StringTable.UppercaseCommandShortcut(), query => query.ChangeCase(true), query => query.HasSelection);
        yield return QueryActionCommand(StringTable.GetString1085(), StringTable.LoadString519(), StringTable.LowercaseCommandDescription(), StringTable.LowercaseCommandShortcut(), query => query.ChangeCase(false), query => query.HasSelection);
        yield return QueryActionCommand(StringTable.KeywordUppercaseCommandId(), StringTable.KeywordUppercaseCommandText(), StringTable.KeywordUppercaseCommandDescription(), string.Empty, query => query.ChangeKeywordCase(true));
        yield return QueryActionCommand(StringTable.KeywordLowercaseCommandId(), StringTable.LoadString490(), StringTable.KeywordLowercaseCommandDescription(), string.Empty, query => query.ChangeKeywordCase(false));

        // Bookmark and file commands; OpenFile receives null and SaveFile receives false, both
        // passed straight to the view.
        yield return QueryActionCommand(StringTable.BookmarkToggleCommandId(), StringTable.BookmarkToggleCommandText(), StringTable.BookmarkToggleCommandDescription(), StringTable.BookmarkToggleCommandShortcut(), query => query.ToggleBookmark());
        yield return QueryActionCommand(StringTable.BookmarkNextCommandId(), StringTable.BookmarkNextCommandText(), StringTable.BookmarkNextCommandDescription(), StringTable.BookmarkNextCommandShortcut(), query => query.GoToBookmark(true));
        yield return QueryActionCommand(StringTable.BookmarkPreviousCommandId(), StringTable.BookmarkPreviousCommandText(), StringTable.BookmarkPreviousCommandDescription(), StringTable.BookmarkPreviousCommandShortcut(), query => query.GoToBookmark(false));
        yield return QueryActionCommand(StringTable.BookmarkClearCommandId(), StringTable.BookmarkClearCommandText(), StringTable.BookmarkClearCommandDescription(), StringTable.BookmarkClearCommandShortcut(), query => query.ClearBookmarks());
        yield return QueryActionCommand(StringTable.FileOpenCommandId(), StringTable.FileOpenCommandText(), StringTable.FileOpenCommandDescription(), StringTable.FileOpenCommandShortcut(), query => query.OpenFile(null));
        yield return QueryActionCommand(StringTable.FileSaveCommandId(), StringTable.FileSaveCommandText(), StringTable.FileSaveCommandDescription(), StringTable.FileSaveCommandShortcut(), query => query.SaveFile(false));

        // Fold levels 1 to 4 pass their own number, and the unfold-all command passes 0 to the
        // same Fold method. Levels three and four have no shortcut.
        yield return QueryActionCommand(StringTable.FoldLevelOneCommandId(), StringTable.FoldLevelOneCommandText(), StringTable.FoldLevelOneCommandDescription(), StringTable.FoldLevelOneCommandShortcut(), query => query.Fold(1));
        yield return QueryActionCommand(StringTable.FoldLevelTwoCommandId(), StringTable.FoldLevelTwoCommandText(), StringTable.FoldLevelTwoCommandDescription(), StringTable.FoldLevelTwoCommandShortcut(), query => query.Fold(2));
        yield return QueryActionCommand(StringTable.UnfoldAllCommandId(), StringTable.UnfoldAllCommandText(), StringTable.UnfoldAllCommandDescription(), StringTable.UnfoldAllCommandShortcut(), query => query.Fold(0));
        yield return QueryActionCommand(StringTable.FoldLevelThreeCommandId(), StringTable.FoldLevelThreeCommandText(), StringTable.FoldLevelThreeCommandDescription(), string.Empty, query => query.Fold(3));
        yield return QueryActionCommand(StringTable.FoldLevelFourCommandId(), StringTable.FoldLevelFourCommandText(), StringTable.FoldLevelFourCommandDescription(), string.Empty, query => query.Fold(4));
        yield return QueryActionCommand(StringTable.ErrorNextCommandId(), StringTable.ErrorNextCommandText(), StringTable.ErrorNextCommandDescription(), StringTable.ErrorNextCommandShortcut(), query => query.GoToError(true));
        yield return QueryActionCommand(StringTable.ErrorPreviousCommandId(), StringTable.ErrorPreviousCommandText(), StringTable.ErrorPreviousCommandDescription(), StringTable.ErrorPreviousCommandShortcut(), query => query.GoToError(false));

        // Line editing, formatting and completion commands. The two autocomplete commands have
        // separate ids and shortcuts but both call TriggerAutocomplete and share the
        // AutocompleteAvailable gate.
        yield return QueryActionCommand(StringTable.DuplicateLineCommandId(), StringTable.DuplicateLineCommandText(), StringTable.DuplicateLineCommandDescription(), StringTable.DuplicateLineCommandShortcut(), query => query.DuplicateLine());
        yield return QueryActionCommand(StringTable.DeleteLineCommandId(), StringTable.DeleteLineCommandText(), StringTable.DeleteLineCommandDescription(), StringTable.DeleteLineCommandShortcut(), query => query.DeleteLine());
        yield return QueryActionCommand(StringTable.MoveLineUpCommandId(), StringTable.MoveLineUpCommandText(), StringTable.MoveLineUpCommandDescription(), StringTable.MoveLineUpCommandShortcut(), query => query.MoveLine(true));
        yield return QueryActionCommand(StringTable.MoveLineDownCommandId(), StringTable.MoveLineDownCommandText(), StringTable.MoveLineDownCommandDescription(), StringTable.MoveLineDownCommandShortcut(), query => query.MoveLine(false));
        yield return QueryActionCommand(StringTable.GetString1086(), StringTable.JoinLinesCommandText(), StringTable.JoinLinesCommandDescription(), StringTable.JoinLinesCommandShortcut(), query => query.JoinLines());
        yield return QueryActionCommand(StringTable.MatchingBracketCommandId(), StringTable.MatchingBracketCommandText(), StringTable.MatchingBracketCommandDescription(), StringTable.MatchingBracketCommandShortcut(), query => query.GoToMatchingBracket());
        yield return QueryActionCommand(StringTable.FormatSqlCommandId(), StringTable.FormatSqlCommandText(), StringTable.FormatSqlCommandDescription(), StringTable.FormatSqlCommandShortcut(), query => query.FormatSql());
        yield return QueryActionCommand(StringTable.AutocompleteCommandId(), StringTable.AutocompleteCommandText(), StringTable.AutocompleteCommandDescription(), StringTable.AutocompleteCommandShortcut(), query => query.TriggerAutocomplete(), query => query.AutocompleteAvailable);
        yield return QueryActionCommand(StringTable.AutocompleteAltCommandId(), StringTable.AutocompleteAltCommandText(), StringTable.AutocompleteAltCommandDescription(), StringTable.AutocompleteAltCommandShortcut(), query => query.TriggerAutocomplete(), query => query.AutocompleteAvailable);
        yield return QueryActionCommand(StringTable.QueryHelpCommandId(), StringTable.QueryHelpCommandText(), StringTable.QueryHelpCommandDescription(), StringTable.QueryHelpCommandShortcut(), query => query.ToggleHelpPanel());
        // Inserting a snippet needs SnippetsAvailable. Adding one has no gate. Saving the
        // selection as a snippet needs both SnippetsAvailable and a selection.
        yield return QueryActionCommand(StringTable.SnippetInsertCommandId(), StringTable.SnippetInsertCommandText(), StringTable.SnippetInsertCommandDescription(), StringTable.SnippetInsertCommandShortcut(), query => query.ShowSnippetList(), query => query.SnippetsAvailable);
        yield return QueryActionCommand(StringTable.SnippetAddCommandId(), StringTable.SnippetAddCommandText(), StringTable.SnippetAddCommandDescription(), string.Empty, query => query.OpenSnippetManager());
        yield return QueryActionCommand(StringTable.SnippetSaveCommandId(), StringTable.SnippetSaveCommandText(), StringTable.SnippetSaveCommandDescription(), string.Empty, query => query.SaveSelectionAsSnippet(), query => query.SnippetsAvailable && query.HasSelection);
        yield return QueryActionCommand(StringTable.GoDefinitionCommandId(), StringTable.GoDefinitionCommandText(), StringTable.GoDefinitionCommandDescription(), StringTable.GoDefinitionCommandShortcut(), query => query.GoToDefinition());

        // The five assistant commands differ only in the AssistantAction value they pass. All are
        // gated by CanRunEditorActions and have no shortcut.
        yield return QueryActionCommand(StringTable.AssistantExplainSelectionCommandId(), StringTable.AssistantExplainSelectionCommandText(), StringTable.AssistantExplainSelectionCommandDescription(), string.Empty, query => query.RunAssistantAction(AssistantAction.ExplainSelection), query => query.CanRunEditorActions());
        yield return QueryActionCommand(StringTable.AssistantFixSelectionCommandId(), StringTable.AssistantFixSelectionCommandText(), StringTable.AssistantFixSelectionCommandDescription(), string.Empty, query => query.RunAssistantAction(AssistantAction.FixSelection), query => query.CanRunEditorActions());
        yield return QueryActionCommand(StringTable.AssistantOptimizeSelectionCommandId(), StringTable.AssistantOptimizeSelectionCommandText(), StringTable.AssistantOptimizeSelectionCommandDescription(), string.Empty, query => query.RunAssistantAction(AssistantAction.OptimizeSelection), query => query.CanRunEditorActions());
        yield return QueryActionCommand(StringTable.AssistantGenerateFromSelectionCommandId(), StringTable.AssistantGenerateFromSelectionCommandText(), StringTable.AssistantGenerateFromSelectionCommandDescription(), string.Empty, query => query.RunAssistantAction(AssistantAction.GenerateFromSelection), query => query.CanRunEditorActions());
        yield return QueryActionCommand(StringTable.AssistantSuggestFromSchemaCommandId(), StringTable.AssistantSuggestFromSchemaCommandText(), StringTable.AssistantSuggestFromSchemaCommandDescription(), string.Empty, query => query.RunAssistantAction(AssistantAction.SuggestFromSchema), query => query.CanRunEditorActions());
        // Last command in the list, gated by IsNotesAvailable on the view.
        yield return QueryActionCommand(StringTable.Text41(), StringTable.OpenNotesCommandText(), StringTable.OpenNotesCommandDescription(), StringTable.OpenNotesCommandShortcut(), query => query.OpenNotes(), query => query.IsNotesAvailable());
    }

    /// <summary>
    /// Tools come straight from ToolCatalog with nothing filtered or added here.
    /// </summary>
    public override IEnumerable<ToolDescriptor> GetTools() => ToolCatalog.GetToolDescriptors();

    /// <summary>
    /// Run commands come first, followed by editor commands. ToList evaluates both sequences
    /// immediately, so each call returns a new list of newly built command objects.
    /// </summary>
    public override IEnumerable<ModuleCommand> GetCommands()
        => QueryCommands().Concat(QueryEditActionCommands()).ToList();

    /// <summary>
    /// Builds the run-related commands as a new array on each call. The run-all, plan and three
    /// range commands consult RunLock. Stop, force stop, refresh and toggle-results do not, so the
    /// view's IsLocked has no effect on them.
    /// </summary>
    private static IEnumerable<ModuleCommand> QueryCommands() => new[]
    {
        new ModuleCommand
        {
            // Run-all is gated by RunEnabled and calls RequestRun; unlike the range commands built
            // by QueryCommand, it has no selection check. Stop and force stop depend only on
            // StopEnabled, refresh only on CanRefreshObjects, and the results toggle only on the
            // active document being a QueryDocument. Refresh sets no shortcut, and toggle-results
            // sets no description.
            Id = StringTable.Text9(),
            Text = StringTable.GetString894(),
            Description = StringTable.GetString895(),
            Shortcut = StringTable.GetString896(),
            Scope = CommandScope.ActiveDocument,
            IsAvailable = context => context.Document is QueryDocument query && RunLock.IsCommandAvailable(StringTable.Text9(), query.QueryView.IsLocked) && query.QueryView.RunEnabled,
            Execute = context => ((QueryDocument)context.Document!).QueryView.RequestRun()
        },
        QueryCommand(StringTable.GetString897(), StringTable.GetString898(), StringTable.GetString899(), StringTable.GetString900(), RunMode.Current),
        QueryCommand(StringTable.GetString901(), StringTable.GetString902(), StringTable.GetString903(), StringTable.GetString904(), RunMode.UpToCursor),
        QueryCommand(StringTable.GetString905(), StringTable.GetString906(), StringTable.GetString907(), StringTable.GetString904(), RunMode.FromCursor),
        new ModuleCommand
        {
            Id = StringTable.GetString908(),
            Text = StringTable.GetString909(),
            Description = StringTable.GetString910(),
            Shortcut = StringTable.GetString911(),
            Scope = CommandScope.ActiveDocument,
            IsAvailable = context => context.Document is QueryDocument query && RunLock.IsCommandAvailable(StringTable.GetString908(), query.QueryView.IsLocked) && query.QueryView.PlanEnabled,
            Execute = context => ((QueryDocument)context.Document!).QueryView.ShowEstimatedPlan()
        },
        new ModuleCommand
        {
            Id = StringTable.Text12(),
            Text = StringTable.GetString912(),
            Description = StringTable.GetString913(),
            Shortcut = StringTable.GetString914(),
            Scope = CommandScope.ActiveDocument,
            IsAvailable = context => context.Document is QueryDocument query && query.QueryView.StopEnabled,
            Execute = context => ((QueryDocument)context.Document!).QueryView.RequestStop()
        },
        new ModuleCommand
        {
            Id = StringTable.GetString915(),
            Text = StringTable.GetString916(),
            Description = StringTable.GetString917(),
            Shortcut = StringTable.GetString918(),
            Scope = CommandScope.ActiveDocument,
            IsAvailable = context => context.Document is QueryDocument query && query.QueryView.StopEnabled,
            Execute = context => ((QueryDocument)context.Document!).QueryView.RequestForceStop()
        },
        new ModuleCommand
        {
            Id = StringTable.GetString919(),
            Text = StringTable.GetString920(),
            Description = StringTable.GetString921(),
            Scope = CommandScope.ActiveDocument,
            IsAvailable = context => context.Document is QueryDocument query && query.QueryView.CanRefreshObjects,
            Execute = context => ((QueryDocument)context.Document!).QueryView.RefreshObjects()
        },
        new ModuleCommand
        {
            Id = StringTable.GetString922(),
            Text = StringTable.GetString923(),
            Shortcut = StringTable.GetString924(),
            Scope = CommandScope.ActiveDocument,
            IsAvailable = context => context.Document is QueryDocument,
            Execute = context => ((QueryDocument)context.Document!).QueryView.ToggleResults()
        }
    };
}
