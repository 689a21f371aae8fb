using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TalnoTo.Contracts;
using TalnoTo.Models;
using Strings;

namespace TalnoTo.NavigatorModel
{
    /// <summary>
    /// Executes one node menu action. Script texts come from SqlTemplates through the
    /// connection's ISqlDialect. Documents, the table designer and the navigator are reached
    /// through the host service contracts (document service, intent bus, system log). A failure
    /// becomes a toast and a log warning.
    /// </summary>
    public sealed class NavActionRunner
    {
        public const string QueryExecutorId = "ezsql.queryexecutor";
        public const string TableDesignerId = "ezsql.tabledesigner";
        public const string NavigatorId = "ezsql.navigator";

        private readonly INavActionHost host;

        public NavActionRunner(INavActionHost host) { this.host = host; }

        private ConnectionRef Conn() { return host.Connection; }

        private IHostServices Services() { return host.Services; }

        /// <summary>
        /// Runs <paramref name="action"/> on <paramref name="node"/>. A failure becomes a toast
        /// on the caller's surface and a warning in the log. A zero <paramref name="line"/> leaves
        /// the window at its own position.
        /// </summary>
        public void Run(NavAction action, NavNode node, int line = 0)
        {
            // Without a node, a connection or the host services there is nothing to act on and no
            // surface to toast on, so the call returns silently.
            if (node == null || Conn() == null || Services() == null) return;
            try
            {
                // The dialect is resolved once per call. Q and QI hand the templates this
                // connection's quoting, so generated names follow the engine's rules.
                var dialect = Services().Database.GetDialect(Conn().Type);
                Func<ObjectRef, string> Q = o => dialect.QuoteName(o);
                Func<string, string> QI = s => dialect.QuoteIdentifier(s);
                var engine = Conn().Type;
                switch (action)
                {
                    case NavAction.OpenScript:
                        OpenForScript(node, line);
                        break;
                    // Select top is the only ready script that takes focus. Every other template
                    // opens without it.
                    case NavAction.SelectTop:
                        OpenReadyScript(
                            SqlTemplates.SelectTop(engine, Q(node.Ref), host.SelectTopRows), true);
                        break;
                    case NavAction.EditInTableDesigner:
                        OpenDesigner(node);
                        break;
                    case NavAction.NewTable:
                        OpenNewDesigner();
                        break;
                    case NavAction.ScriptInsert:
                        // The casts on node.Source throw when the node holds another object type.
                        // The catch below turns that into a toast rather than letting it escape
                        // Run.
                        OpenReadyScript(SqlTemplates.InsertTemplate((DbTable)node.Source, Q, QI), false);
                        break;
                    case NavAction.ScriptUpdate:
                        OpenReadyScript(SqlTemplates.UpdateTemplate((DbTable)node.Source, Q, QI), false);
                        break;
                    case NavAction.ScriptSelect:
                        OpenReadyScript(SqlTemplates.SelectColumns(node.Source, Q, QI), false);
                        break;
                    case NavAction.ScriptDelete:
                        OpenReadyScript(SqlTemplates.DeleteTemplate((DbTable)node.Source, Q, QI), false);
                        break;
                    case NavAction.ScriptCreate:
                        OpenCreateScript(node, false);
                        break;
                    case NavAction.ScriptAlter:
                        OpenCreateScript(node, true);
                        break;
                    case NavAction.ScriptDrop:
                        OpenReadyScript(SqlTemplates.Drop(engine, node.Source, Q, QI), false);
                        break;
                    case NavAction.DeleteObject:
                        DeleteObject(node, Q, QI);
                        break;
                    case NavAction.ScriptEnableTrigger:
                        OpenReadyScript(
                            SqlTemplates.SetTriggerEnabled(engine, (DbTrigger)node.Source, true, Q, QI),
                            false);
                        break;
                    case NavAction.ScriptDisableTrigger:
                        OpenReadyScript(
                            SqlTemplates.SetTriggerEnabled(engine, (DbTrigger)node.Source, false, Q, QI),
                            false);
                        break;
                    case NavAction.ExecuteTemplate:
                        OpenReadyScript(SqlTemplates.ExecuteProcedure(engine, (DbRoutine)node.Source, Q), false);
                        break;
                    case NavAction.CallTemplate:
                        OpenReadyScript(SqlTemplates.CallFunction(engine, (DbRoutine)node.Source, Q), false);
                        break;
                    case NavAction.NewDatabase:
                        OpenReadyScript(SqlTemplates.CreateDatabase(engine, QI), false);
                        break;
                    case NavAction.CopyName:
                        Copy(NameOf(node, dialect));
                        break;
                    case NavAction.CopyNames:
                        Copy(string.Join(Environment.NewLine, node.Children.Select(c => NameOf(c, dialect)).ToArray()));
                        break;
                    case NavAction.Refresh:
                    // Both refresh actions reload the same object list through the host.
                    case NavAction.RefreshAll:
                        host.RefreshObjects();
                        break;
                    case NavAction.ShowInNavigator:
                        RequestReveal(node);
                        break;
                }
            }
            catch (Exception ex)
            {
                Services().Ui.ShowToast(host.Name + StringTable.Text314() + ex.Message);
                // The log call has its own try, so a failing log cannot escape Run after the toast
                // has been shown.
                try { Services().Log.Warn(host.Name + StringTable.Text315() + action + StringTable.Text316() + ex.Message); }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// The text behind Copy name: a node with an object reference, columns and parameters
        /// excepted, is its quoted qualified name; anything else is its quoted identifier.
        /// </summary>
        public static string NameOf(NavNode node, ISqlDialect dialect)
        {
            var oref = node.Ref;
            // Columns and parameters yield only their own quoted identifier, even when they carry
            // an object reference. Name falls back to Text when it is null.
            if (oref != null && node.Kind != NavKind.Column && node.Kind != NavKind.Parameter)
                return dialect.QuoteName(oref);
            return dialect.QuoteIdentifier(node.Name ?? node.Text);
        }

        private void Copy(string text)
        {
            // The host is told about the copy before the clipboard is touched, so it hears of it
            // even when SetText fails. SetText throws on an empty string or a busy clipboard, and
            // both become the toast.
            host.Copied(text);
            try { Clipboard.SetText(text); }
            catch (Exception) { Services().Ui.ShowToast(StringTable.Text317()); }
        }

        /// <summary>
        /// Opens the node's object in a script document, positioned at <paramref name="line"/>
        /// when it is above zero.
        /// </summary>
        private void OpenForScript(NavNode node, int line)
        {
            // A node without an object reference opens nothing and shows no toast.
            if (node.Ref == null) return;
            var request = new OpenRequest { Connection = Conn() };
            request.Arguments[StringTable.Text318()] = node.Ref;
            request.Arguments[StringTable.Text319()] =
                StringTable.Text284();
            // Zero or negative line numbers add no position argument.
            if (line > 0)
                request.Arguments[StringTable.Text320()] = line.ToString();
            OpenDocument(StringTable.Text321(), request, StringTable.Text322());
        }

        /// <summary>
        /// Asks for confirmation in the delete dialog (or the host's hook) and, when confirmed,
        /// reports the dropped object and refreshes the objects.
        /// </summary>
        private void DeleteObject(NavNode node, Func<ObjectRef, string> quoteName, Func<string, string> quoteIdentifier)
        {
            var source = node.Source;
            if (source == null) return;
            var conn = Conn();
            var engine = conn.Type;
            // The rows are computed once and shared by the dialog display and RunAsync, so what
            // runs is what was listed. RunAsync uses the connection captured here, not whatever is
            // current later, and cannot be cancelled.
            var rows = ObjectDeleter.Rows(engine, new DbObject[] { source }, quoteName, quoteIdentifier);
            var dialog = new DeleteObjectDialog(new DeleteObjectInfo
            {
                Rows = rows,
                EngineNote = ObjectDeleter.EngineNote(engine),
                RetypeName = conn.Environment == EnvironmentType.Production ? conn.ConnectionName : null,
                OpenScript = text => OpenReadyScript(text, false),
                RunAsync = () => ObjectDeleter.RunAsync(Services().Database, conn, engine, rows, CancellationToken.None)
            });
            dialog.Text = NavigatorMenu.DeleteText(node);
            using (dialog)
            {
                var hook = host.DeleteDialogHook;
                // A host hook, when present, supplies the result in place of the modal dialog.
                if ((hook != null ? hook(dialog) : dialog.ShowDialog(host.Owner)) == DialogResult.OK)
                {
                    // The toast and the refresh happen only on OK. The name is schema-qualified
                    // only when the schema is non-empty.
                    Services().Ui.ShowToast(
                        NavigatorMenu.DeleteText(node).Replace(StringTable.Text323(), StringTable.Text324())
                        + StringTable.Text300()
                        + (string.IsNullOrEmpty(source.Schema)
                            ? source.Name
                            : source.Schema + StringTable.Text75() + source.Name)
                        + StringTable.Text75());
                    host.RefreshObjects();
                }
            }
        }

        /// <summary>
        /// CREATE/ALTER script: the definition is read in the background through the metadata
        /// contract, turned into ALTER form when asked, and opened in a script document while the
        /// connection is still the current one. An unreadable definition opens its error text.
        /// </summary>
        private void OpenCreateScript(NavNode node, bool alter)
        {
            if (node.Ref == null) return;
            // The connection is captured before the background read. The UI step compares it by
            // reference with the current one, and drops the text if the user has switched
            // connections meanwhile.
            var conn = Conn();
            var engine = conn.Type;
            var name = node.Text;
            Services().Metadata.GetDefinitionAsync(conn, node.Ref)
                .ContinueWith(t =>
                {
                    string text;
                    // A faulted read puts its base exception message into the document. A
                    // cancelled read has no exception and gets the fixed fallback text. A
                    // whitespace-only definition counts as empty.
                    if (t.Status != TaskStatus.RanToCompletion)
                        text = StringTable.Text443() + name + StringTable.Text444()
                             + (t.Exception == null
                                ? StringTable.Text445()
                                : t.Exception.GetBaseException().Message);
                    else if (string.IsNullOrWhiteSpace(t.Result))
                        text = StringTable.Text446() + name + StringTable.Text75();
                    else text = SqlTemplates.WithViewNote(
                        engine, node.Ref.Kind,
                        alter ? SqlTemplates.AlterFromDefinition(engine, t.Result) : t.Result);
                    // The continuation may run off the UI thread, so opening the document is
                    // marshalled through the host.
                    host.RunOnUi(() =>
                    {
                        if (ReferenceEquals(conn, Conn())) OpenReadyScript(text, false);
                    });
                });
        }

        /// <summary>
        /// Opens a script document with the given SQL text; nothing runs.
        /// </summary>
        private void OpenReadyScript(string text, bool takeFocus = false)
        {
            var request = new OpenRequest { Connection = Conn() };
            request.Arguments[StringTable.Text325()] = text;
            if (takeFocus)
                request.Arguments[StringTable.Text326()] = StringTable.Text327();
            OpenDocument(StringTable.Text321(), request, StringTable.Text322());
        }

        /// <summary>
        /// Asks the table designer, through the intent bus, to edit the node's object. Unhandled
        /// is a quiet toast.
        /// </summary>
        private void OpenDesigner(NavNode node)
        {
            if (node.Ref == null) return;
            var task = Services().Navigation.RequestAsync(
                new Intent(StringTable.Text333(), Conn(), node.Ref, StringTable.Text334()), StringTable.Text329());
            HandleIntent(task, StringTable.Text335());
        }

        /// <summary>
        /// Opens an empty table designer for the active connection.
        /// </summary>
        private void OpenNewDesigner()
        {
            var request = new OpenRequest { Connection = Conn() };
            request.Arguments[StringTable.Text328()] = StringTable.Text327();
            OpenDocument(StringTable.Text329(), request, StringTable.Text330());
        }

        private void OpenDocument(string documentType, OpenRequest request, string closedText)
        {
            var document = Services().Navigation.OpenDocument(documentType, request);
            // A null document means nothing opened. The toast names the document kind passed in as
            // closedText.
            if (document == null)
                Services().Ui.ShowToast(StringTable.Text331() + closedText
                    + StringTable.Text332());
        }

        /// <summary>
        /// Asks the navigator, through the intent bus, to show the node's object. Unhandled is a
        /// quiet toast.
        /// </summary>
        private void RequestReveal(NavNode node)
        {
            if (node.Ref == null) return;
            var task = Services().Navigation.RequestAsync(
                new Intent(StringTable.Text336(), Conn(), node.Ref, null), StringTable.Text337());
            HandleIntent(task, StringTable.Text338());
        }

        private void HandleIntent(System.Threading.Tasks.Task<IntentResult> task, string closedText)
        {
            task.ContinueWith(t =>
            {
                // Completed and handled shows nothing. Completed and unhandled shows the result
                // message, or closedText when it is null. Faulted shows the exception message.
                // Cancelled shows nothing. The toast is posted because the continuation is not on
                // the UI thread.
                string text = t.Status != TaskStatus.RanToCompletion || t.Result.Handled
                    ? (t.Status == TaskStatus.Faulted ? t.Exception.GetBaseException().Message : null)
                    : (t.Result.Message ?? closedText);
                if (text != null) Services().Ui.Post(() => Services().Ui.ShowToast(text));
            });
        }
    }
}
