/*
 * Builds the fixed list of tool descriptors whose delegates read the active query document, open
 * or run a script on a resolved connection, show an edit proposal, or write a new script file.
 * Work on documents goes through the UI service's Invoke, with results captured in locals that are
 * read after Invoke returns. Replies are built by concatenating string-table fragments with values
 * passed through EscapeJson. File creation takes two steps: PrepareCreateFile plans the target
 * path and summary, and CreateFile plans it again and writes only when that path matches the
 * approved target.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using App.Strings;
using TalnoTo.Contracts;
using TalnoTo.Modules.QueryExecutor;

namespace Completion {

    /// <summary>Routes tool calls from the Assistant module onto the query module's own surface.
    /// Everything that touches a document hops to the UI thread via the host's UI service.
    /// The project's current connection is looked up again by id on every call.</summary>
    internal static class ToolCatalog {

        /// <summary>Cap on a script's text coming back as a tool result, so a
        /// large document cannot flood the call/result pane.</summary>
        internal const int MaxOutputLength = 20000;

        private const string ConnectionIdSchema = "\"connectionId\":{\"type\":\"string\",\"description\":\"Optional: the id of a connection (see connection_list); the active connection when left out\"}";

        /// <summary>
        /// Returns a new array of eight descriptors on every call, in this order; nothing is cached
        /// between calls.
        /// </summary>
        public static IEnumerable<ToolDescriptor> GetToolDescriptors() {
            return new ToolDescriptor[] {
                RunQueryScript(),
                OpenQueryScript(),
                ProposeQueryEdit(),
                GetQueryScript(),
                GetEditorState(),
                GetLastError(),
                GetLastRunSummary(),
                CreateScript()
            };
        }

        private static ToolDescriptor ProposeQueryEdit() {
            return new ToolDescriptor {
                Name = StringTable.ProposeEditName(),
                Kind = ToolKind.Interact,
                Example = StringTable.ProposeEditExample(),
                Description = StringTable.ProposeEditDescription(),
                ParametersSchema = StringTable.ProposeEditSchema(),
                Invoke = (call, ctx) => {
                    // A missing or whitespace-only proposal text is rejected before anything runs
                    // on the UI thread.
                    string text = call.GetString(StringTable.LoadString481());
                    if (string.IsNullOrWhiteSpace(text)) {
                        return Task.FromResult(ToolResult.Error(StringTable.ProposalTextMissing()));
                    }
                    // Stays null when no document is active, and the call then ends with the same
                    // error that ReadDocument uses.
                    string summary = null;
                    ctx.Services.Ui.Invoke(() => {
                        QueryDocument doc = ActiveDocumentRegistry.GetActiveDocument();
                        if (doc == null) {
                            return;
                        }
                        AssistantRange range = doc.CaptureRange();
                        ctx.Services.Assistant.ShowProposal(doc, range, text, call.GetString(StringTable.ProposalReasonKey()));
                        // The selection label is chosen only when the captured range's text equals
                        // the current selection exactly; any other captured range is reported as
                        // the statement target. For example, a range holding "select 1" with
                        // nothing selected gets the statement label.
                        string target = range == null
                            ? StringTable.NoRangeCaptured()
                            : range.Text == doc.GetSelection() ? StringTable.SelectionTarget() : StringTable.StatementTarget();
                        summary = StringTable.ProposalShownStart() + EscapeJson(target) + StringTable.ProposalShownEnd();
                    });
                    return Task.FromResult(summary == null
                        ? ToolResult.Error(StringTable.GetString1432())
                        : ToolResult.Ok(summary));
                }
            };
        }

        private static ToolDescriptor OpenQueryScript() {
            return new ToolDescriptor {
                Name = StringTable.OpenQueryName(),
                Kind = ToolKind.Interact,
                Example = StringTable.OpenQueryExample(),
                Description = StringTable.OpenQueryDescription(),
                ParametersSchema = StringTable.OpenQuerySchema(),
                Invoke = (call, ctx) => {
                    string sql = call.GetString(StringTable.Text321());
                    if (string.IsNullOrWhiteSpace(sql)) {
                        return Task.FromResult(ToolResult.Error(StringTable.QueryTextMissing()));
                    }
                    // The connection is resolved before the UI call, so a missing or unknown
                    // connection fails without touching the UI.
                    ConnectionRef connection = ResolveConnection(call, ctx);
                    if (connection == null) {
                        return Task.FromResult(ToolResult.Error(StringTable.NoConnectionToOpen()));
                    }
                    QueryDocument doc = null;
                    ctx.Services.Ui.Invoke(() => {
                        // The SQL travels to the new document as an argument under the same key
                        // that is read from the call. The "as" cast turns a document of any other
                        // type into null, which is reported as not opened.
                        doc = ctx.Services.Navigation.OpenDocument(StringTable.Text320(), new OpenRequest {
                            Connection = connection,
                            OpenedBy = ctx.OpenedBy,
                            Arguments = new Dictionary<string, object> { { StringTable.Text321(), sql } }
                        }) as QueryDocument;
                    });
                    if (doc == null) {
                        return Task.FromResult(ToolResult.Error(StringTable.DocumentNotOpened()));
                    }
                    return Task.FromResult(ToolResult.Ok(StringTable.QueryOpenedStart() + EscapeJson(doc.Title) + StringTable.QueryOpenedOn() + EscapeJson(connection.ConnectionName + StringTable.Text243() + connection.Environment.ToString() + StringTable.Text244()) + StringTable.LoadString659()));
                }
            };
        }

        private static ToolDescriptor GetQueryScript() {
            return new ToolDescriptor {
                Name = StringTable.ReadScriptName(),
                Kind = ToolKind.Read,
                Example = StringTable.ReadScriptExample(),
                Description = StringTable.ReadScriptDescription() + MaxOutputLength + StringTable.ReadScriptDescriptionEnd(),
                Invoke = (call, ctx) => Task.FromResult(ReadDocument(ctx, DescribeScript))
            };
        }

        private static ToolDescriptor GetEditorState() {
            return new ToolDescriptor {
                Name = StringTable.ReadSelectionName(),
                Kind = ToolKind.Read,
                Example = StringTable.ReadSelectionExample(),
                Description = StringTable.ReadSelectionDescription(),
                Invoke = (call, ctx) => Task.FromResult(ReadDocument(ctx, DescribeSelection))
            };
        }

        private static ToolDescriptor GetLastError() {
            return new ToolDescriptor {
                Name = StringTable.ReadLastErrorName(),
                Kind = ToolKind.Read,
                Example = StringTable.ReadLastErrorExample(),
                Description = StringTable.ReadLastErrorDescription(),
                Invoke = (call, ctx) => Task.FromResult(ReadDocument(ctx, doc => {
                    // A document that does not implement IAssistantActions, or one that returns
                    // null, falls back to the no-error text, so this selector never returns null.
                    IAssistantActions a = doc as IAssistantActions;
                    return (a == null ? null : a.GetLastError()) ?? StringTable.NoLastError();
                }))
            };
        }

        private static ToolDescriptor GetLastRunSummary() {
            return new ToolDescriptor {
                Name = StringTable.ReadRunSummaryName(),
                Kind = ToolKind.Read,
                Example = StringTable.ReadRunSummaryExample(),
                Description = StringTable.ReadRunSummaryDescription(),
                Invoke = (call, ctx) => Task.FromResult(ReadDocument(ctx, doc => {
                    IAssistantActions a = doc as IAssistantActions;
                    // Uses the same fallback pattern as the last-error tool: a missing interface
                    // or a null summary yields the no-summary text.
                    return (a == null ? null : a.GetLastRunSummary()) ?? StringTable.NoRunSummary();
                }))
            };
        }

        /// <summary>
        /// Shared by the four read-only tools. The selector runs inside the UI invocation, and a
        /// null result, whether from no active document or from the selector, becomes one common
        /// error.
        /// </summary>
        private static ToolResult ReadDocument(ToolContext ctx, Func<QueryDocument, string> selector) {
            string result = null;
            ctx.Services.Ui.Invoke(() => {
                QueryDocument doc = ActiveDocumentRegistry.GetActiveDocument();
                if (doc != null) {
                    result = selector(doc);
                }
            });
            return result != null
                ? ToolResult.Ok(result)
                : ToolResult.Error(StringTable.GetString1432());
        }

        private static string DescribeScript(QueryDocument doc) {
            // A null script is treated as empty. The length is counted in UTF-16 chars, so a
            // 25,000-char script is cut to its first 20,000 chars and gets the truncated flag.
            string text = doc.GetScriptText() ?? string.Empty;
            bool truncated = text.Length > MaxOutputLength;
            return StringTable.ScriptTitleStart() + EscapeJson(doc.ScriptTitle) + StringTable.GetString1459() + DescribeConnection(doc) + StringTable.ScriptTruncatedLabel() + (truncated ? StringTable.LoadString672() : StringTable.LoadString671()) + StringTable.ScriptTextLabel() + EscapeJson(truncated ? text.Substring(0, MaxOutputLength) : text) + StringTable.LoadString659();
        }

        private static string DescribeSelection(QueryDocument doc) {
            string selection = doc.GetSelection();
            string statement = doc.GetStatementAtCaret();
            // Selection and statement are capped separately, so the whole reply can be longer than
            // MaxOutputLength. A null part gets the same placeholder that DescribeConnection uses
            // for a document with no connection.
            return StringTable.ScriptTitleStart() + EscapeJson(doc.ScriptTitle) + StringTable.SelectionLabel() + (selection == null ? StringTable.LoadString657() : EscapeJson(Cap(selection))) + StringTable.StatementAtCaretLabel() + (statement == null ? StringTable.LoadString657() : EscapeJson(Cap(statement))) + StringTable.LoadString659();
        }

        private static string DescribeConnection(QueryDocument doc) {
            ConnectionRef connection = doc.Connection;
            if (connection != null) {
                return EscapeJson(connection.ConnectionName + StringTable.Text243() + connection.Environment.ToString() + StringTable.Text244());
            }
            return StringTable.LoadString657();
        }

        private static string Cap(string text) {
            // Text at or under the limit is returned unchanged; longer text keeps only its first
            // MaxOutputLength chars.
            return text.Length <= MaxOutputLength ? text : text.Substring(0, MaxOutputLength);
        }

        private static ConnectionRef ResolveConnection(ToolCall call, ToolContext ctx) {
            string id = call.GetString(StringTable.GetString1433());
            Guid guid;
            // An id that is present and parses as a Guid is looked up and may still yield null. An
            // id that is absent or does not parse falls back to the active connection without
            // reporting an error.
            return id != null && Guid.TryParse(id, out guid)
                ? ctx.Services.Projects.Find(guid)
                : ctx.Services.Projects.ActiveConnection;
        }

        private static ToolDescriptor CreateScript() {
            return new ToolDescriptor {
                Name = StringTable.CreateFileName(),
                Kind = ToolKind.Execute,
                AlwaysAsk = true,
                Example = StringTable.GetString1434(),
                Description = StringTable.GetString1435(),
                ParametersSchema = StringTable.GetString1436(),
                Prepare = PrepareCreateFile,
                Invoke = CreateFile
            };
        }

        private static ToolPreparation PrepareCreateFile(ToolCall call, IHostServices services) {
            ConnectionRef connection = null;
            string id = call.GetString(StringTable.GetString1433());
            Guid guid;
            // Repeats ResolveConnection's rule against IHostServices, because no ToolContext is
            // available at this stage.
            connection = id != null && Guid.TryParse(id, out guid)
                ? services.Projects.Find(guid) : services.Projects.ActiveConnection;

            if (connection == null) {
                return ToolPreparation.Refuse(StringTable.GetString1437());
            }

            string folder;
            // Any failure to get the project folder becomes a null folder, and SaveFileRules.Plan
            // decides whether that is acceptable.
            try { folder = services.Notes.GetProjectFolder(connection.ProjectId); }
            catch (Exception) { folder = null; }

            string content = call.GetString(StringTable.GetString1438());
            SavePlan plan = SaveFileRules.Plan(folder, connection.ConnectionName, call.GetString(StringTable.GetString1439()), call.GetString(StringTable.GetString1440()), content);
            if (plan.Error != null) {
                return ToolPreparation.Refuse(plan.Error);
            }

            // The byte count in the summary comes from Encoding.UTF8. The write in CreateFile
            // encodes with SaveFileRules.Utf8.
            int bytes = Encoding.UTF8.GetByteCount(content);
            return new ToolPreparation {
                TargetPath = plan.Path,
                Content = content,
                Summary = plan.Renamed
                    ? StringTable.GetString1441() + plan.FileName + StringTable.Text243() + plan.RequestedName + StringTable.GetString1443() + bytes + StringTable.GetString1442()
                    : StringTable.GetString1441() + plan.FileName + StringTable.LoadString689() + bytes + StringTable.GetString1442()
            };
        }

        private static Task<ToolResult> CreateFile(ToolCall call, ToolContext ctx) {
            // Resolved exactly as at preparation, so the plan cannot be for a different file.
            ToolPreparation plan = PrepareCreateFile(call, ctx.Services);
            if (plan.Error != null) {
                return Task.FromResult(ToolResult.Error(plan.Error));
            }

            // The comparison ignores case, so an approval for "Q.sql" matches a planned "q.sql". A
            // missing approval is refused just like a mismatching one.
            if (ctx.ApprovedTarget == null || !string.Equals(plan.TargetPath, ctx.ApprovedTarget, StringComparison.OrdinalIgnoreCase)) {
                return Task.FromResult(ToolResult.Error(StringTable.GetString1444() + plan.TargetPath + StringTable.GetString1445()));
            }

            // Resolved only for the document opened after the write; the target path has already
            // been fixed by the plan.
            ConnectionRef connection = ResolveConnection(call, ctx);
            try {
                // Creates any missing parent folders. An existing file at the target makes
                // CreateNew throw IOException, which becomes an error result with nothing
                // overwritten.
                Directory.CreateDirectory(Path.GetDirectoryName(plan.TargetPath));

                // CreateNew, not a rename over an earlier check: someone else's file of the
                // same name must not be clobbered between the prompt and the write.
                byte[] bytes = SaveFileRules.Utf8.GetBytes(plan.Content);
                using (var stream = new FileStream(plan.TargetPath, FileMode.CreateNew, FileAccess.Write, FileShare.None)) {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (IOException error) {
                return Task.FromResult(ToolResult.Error(StringTable.GetString1446() + error.Message));
            }
            catch (UnauthorizedAccessException error) {
                return Task.FromResult(ToolResult.Error(StringTable.GetString1446() + error.Message));
            }

            // The file is on disk. A failure to open it past this point must not
            // tell the model that nothing was created.
            bool opened = false;
            try {
                ctx.Services.Ui.Invoke(() => {
                    // The file is opened by its path, under a different argument key from the SQL
                    // key used by the open and run tools.
                    opened = ctx.Services.Navigation.OpenDocument(StringTable.Text320(), new OpenRequest {
                        Connection = connection,
                        OpenedBy = ctx.OpenedBy,
                        Arguments = new Dictionary<string, object> { { StringTable.Text337(), plan.TargetPath } }
                    }) != null;
                });
            }
            catch (Exception) {
                opened = false;
            }

            // Reports success whenever the write succeeded, with the opened flag telling the model
            // whether the editor actually showed the file.
            return Task.FromResult(ToolResult.Ok(StringTable.GetString1447() + EscapeJson(plan.TargetPath) + StringTable.GetString1448() + EscapeJson(Path.GetFileName(plan.TargetPath)) + StringTable.GetString1449() + (opened ? StringTable.LoadString672() : StringTable.LoadString671()) + StringTable.LoadString659()));
        }

        private static ToolDescriptor RunQueryScript() {
            return new ToolDescriptor {
                Name = StringTable.GetString1450(),
                Kind = ToolKind.Execute,
                ScriptOf = call => call.GetString(StringTable.Text321()),
                Example = StringTable.GetString1451(),
                Description = StringTable.GetString1452(),
                ParametersSchema = StringTable.GetString1453(),
                Invoke = async (call, ctx) => {
                    string sql = call.GetString(StringTable.Text321());
                    if (string.IsNullOrWhiteSpace(sql)) {
                        return ToolResult.Error(StringTable.QueryTextMissing());
                    }
                    ConnectionRef connection = ResolveConnection(call, ctx);
                    if (connection == null) {
                        return ToolResult.Error(StringTable.NoConnectionToRun());
                    }

                    QueryDocument doc = null;
                    Task<AssistantRunResult> run = null;
                    // Opening the document and starting the run happen in a single UI invocation.
                    // The run is only started there, and the await below happens off the UI
                    // thread.
                    ctx.Services.Ui.Invoke(() => {
                        doc = ctx.Services.Navigation.OpenDocument(StringTable.Text320(), new OpenRequest {
                            Connection = connection,
                            OpenedBy = ctx.OpenedBy,
                            Arguments = new Dictionary<string, object> { { StringTable.Text321(), sql } }
                        }) as QueryDocument;
                        if (doc != null) {
                            // The call's MaxRows, read-only flag and cancellation token go
                            // straight to the run, and MaxRows is also passed to Summarize.
                            run = doc.QueryView.RunForAssistant(sql, QueryView.AssistantTimeout, ctx.MaxRows,
                                ctx.ScriptIsReadOnly, ctx.Cancellation);
                        }
                    });
                    if (doc == null || run == null) {
                        return ToolResult.Error(StringTable.DocumentNotOpened());
                    }

                    // ConfigureAwait(false) means Summarize may run on a thread-pool thread, which
                    // is fine because it only reads the result object.
                    return Summarize(await run.ConfigureAwait(false), connection, ctx.MaxRows);
                }
            };
        }

        internal static ToolResult Summarize(AssistantRunResult result, ConnectionRef connection, int sampleRows) {
            var sb = new StringBuilder();
            // TimedOut is checked before Status, so a run that timed out is reported as a timeout
            // whatever its status. A status other than the four named ones gets the last fallback
            // text.
            string end = result.TimedOut ? StringTable.GetString1458() : result.Status == RunStatus.Completed ? StringTable.GetString1457() : result.Status == RunStatus.Cancelled ? StringTable.GetString1456() : result.Status == RunStatus.Forced ? StringTable.GetString1455() : result.Status == RunStatus.Refused ? StringTable.GetString1454() : StringTable.LoadString706();
            sb.Append(StringTable.LoadString661()).Append(EscapeJson(end));
            sb.Append(StringTable.GetString1459()).Append(EscapeJson(connection.ConnectionName + StringTable.Text243() + connection.Environment.ToString() + StringTable.Text244()));
            sb.Append(StringTable.LoadString665()).Append(result.ElapsedMs.ToString(CultureInfo.InvariantCulture));
            sb.Append(StringTable.LoadString666());
            sb.Append(string.Join(StringTable.LoadString663(), result.Statements.Select(FormatStatement)));
            sb.Append(StringTable.GetString1460());

            List<AssistantResultSet> sets;
            // Sets is copied under a lock on the result object, and the copy is then formatted
            // outside the lock.
            lock (result) {
                sets = result.Sets.ToList();
            }
            sb.Append(string.Join(StringTable.LoadString663(), sets.Select(set => {
                string text = StringTable.LoadString668() + string.Join(StringTable.LoadString663(), set.Columns.Select(EscapeJson)) + StringTable.LoadString669() + set.Rows + StringTable.LoadString670() + (set.Capped ? StringTable.LoadString672() : StringTable.LoadString671());
                // Sample rows are added only when sampling was requested and this set actually has
                // samples; otherwise the set shows just columns, row count and capped flag.
                if (sampleRows > 0 && set.Sample.Count > 0) {
                    text += StringTable.SampleRowsLabel() + string.Join(StringTable.LoadString663(), set.Sample.Select(FormatColumns)) + StringTable.LoadString667();
                }
                return text + StringTable.LoadString659();
            })));
            sb.Append(StringTable.LoadString667());
            if (!string.IsNullOrEmpty(result.Error)) {
                // Only when no statement already carries the error itself.
                if (result.Statements.All(s => s.Ok)) {
                    sb.Append(StringTable.GetString1461()).Append(EscapeJson(result.Error));
                }
            }
            sb.Append(StringTable.GetString1462()).Append(EscapeJson(sampleRows > 0 ? StringTable.GetString1464() + sampleRows + StringTable.GetString1465() : StringTable.GetString1463()));
            sb.Append(StringTable.LoadString659());

            // Cancelled and Forced runs still count as Ok; only Failed, Refused or a timeout makes
            // the reply an error.
            bool ok = result.Status != RunStatus.Failed && result.Status != RunStatus.Refused && !result.TimedOut;
            // A timeout is an Error result, even over sets that completed.
            return ok ? ToolResult.Ok(sb.ToString()) : ToolResult.Error(sb.ToString());
        }

        private static string FormatStatement(RunStatement statement) {
            return StringTable.StatementNumberLabel() + statement.Number + StringTable.StatementOkLabel() + (statement.Ok ? StringTable.LoadString672() : StringTable.LoadString671()) + StringTable.StatementDurationLabel() + statement.DurationMs + StringTable.StatementRowsLabel() + statement.Rows + StringTable.StatementAffectedLabel() + statement.Affected + (statement.Ok ? string.Empty : StringTable.GetString1461() + EscapeJson(statement.Error ?? string.Empty) + (statement.ErrorLine >= 0 ? StringTable.LoadString656() + (statement.ErrorLine + 1) : string.Empty)) + StringTable.LoadString659();
        }

        private static string FormatColumns(string[] values) {
            // Each value in a sample row is escaped on its own and joined with the same separator
            // used everywhere else in the reply.
            return StringTable.SampleRowStart() + string.Join(StringTable.LoadString663(), values.Select(EscapeJson)) + StringTable.LoadString667();
        }

        internal static string EscapeJson(string value) {
            // A null value yields an empty string value. The result is closed with a double quote
            // below, so callers splice it in as a complete value.
            var sb = new StringBuilder(StringTable.Text237());
            string text = value ?? string.Empty;
            for (int i = 0; i < text.Length; i++) {
                char c = text[i];
                switch (c) {
                    case '"': sb.Append(StringTable.GetString1466()); break;
                    case '\\': sb.Append(StringTable.GetString1467()); break;
                    case '\n': sb.Append(StringTable.GetString1468()); break;
                    case '\r': sb.Append(StringTable.GetString1469()); break;
                    case '\t': sb.Append(StringTable.GetString1470()); break;
                    default:
                        // Every other control character is escaped as \uXXXX.
                        if (c < ' ') {
                            sb.Append(StringTable.GetString1471()).Append(((int)c).ToString(StringTable.GetString1472()));
                        }
                        else {
                            // Characters at or above space, including every non-ASCII char, are
                            // copied through unchanged.
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.Append('"').ToString();
        }
    }
}
