/*
 * Lets the assistant ask for permission before a host tool runs. The call names a prefixed tool
 * and its arguments, and the prefix is stripped before the host tool is looked up. Query and
 * information tools pass straight through, while any other kind is prepared and sent to
 * _hub.Approval for a user decision. An approved call is recorded in _hub.ApprovalGrants. Every
 * outcome, including refusals and lookup failures, comes back as a JSON envelope with a status
 * field rather than as a failed ToolResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using App.Strings;
using App.Ui;
using TalnoTo.App.Modules;
using TalnoTo.Contracts;
using TalnoTo.Mcp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalnoTo.App.Assistant
{
    /// <summary>
    /// 宿主内置工具源：暴露 <c>approval_prompt</c>——助理为要执行的工具请求授权；
    /// 本工具把请求送进审批服务，由用户裁决。
    /// </summary>
    /// <remarks>
    /// 本工具只请求授权，自身不执行被请求的工具。
    /// </remarks>
    public sealed class ApprovalPromptSource : TalnoTo.Mcp.IMcpToolSource
    {
        /// <summary>暴露给助理的工具名。</summary>
        public const string ToolName = "approval_prompt";

        /// <summary>
        /// Shared services used by Invoke: Shell runs the tool-list read, Manager lists host tools,
        /// Approval asks the user, and ApprovalGrants keeps approved calls.
        /// </summary>
        private readonly TalnoTo.App.Modules.HostServiceHub _hub;
        private readonly TalnoTo.App.Modules.ToolInvoker _invoker;

        /// <summary>构造（协作者 hub 内）。</summary>
        public ApprovalPromptSource(TalnoTo.App.Modules.HostServiceHub hub)
        {
            _hub = hub;
            _invoker = new TalnoTo.App.Modules.ToolInvoker(hub);
        }

        /// <summary>工具目录（平铺进助理总表）。</summary>
        public System.Collections.Generic.IEnumerable<TalnoTo.Mcp.McpTool> GetTools()
        {
            return new System.Collections.Generic.List<TalnoTo.Mcp.McpTool>
            {
                new TalnoTo.Mcp.McpTool
                {
                    // The catalog holds exactly one entry, and Invoke is bound to this instance so
                    // it can reach _hub and _invoker.
                    Name = StringTable.ApprovalToolName(),
                    Description = StringTable.ApprovalToolDescription(),
                    SchemaJson = StringTable.ApprovalToolSchema(),
                    Kind = ToolKind.Information,
                    Source = StringTable.ApprovalToolSource(),
                    Invoke = this.Invoke
                }
            };
        }

        private async Task<ToolResult> Invoke(McpCall call, CancellationToken cancellationToken)
        {
            // A missing name becomes empty, which fails the prefix check below and yields an error
            // envelope.
            var requestedName = call.GetString(StringTable.GetString2563()) ?? string.Empty;
            // Anything that is not a JObject, including null, becomes an empty object, so later
            // steps always have an arguments object to echo or store.
            var argsObject = call.Arguments[StringTable.CachedString855()] as JObject ?? new JObject();
            var prefix = StringTable.ToolNamePrefix();
            if (!requestedName.StartsWith(prefix, StringComparison.Ordinal))
            {
                return Envelope(StringTable.GetString2564());
            }

            // The prefix is removed by length, so a prefix of 4 characters on a 10-character name
            // leaves the last 6 characters as the name to look up.
            var actualName = requestedName.Substring(prefix.Length);
            List<TalnoTo.App.Modules.HostTool> tools = null;
            try
            {
                // The tool list is read inside _hub.Shell.Invoke and copied with ToList, so the
                // lookup below works on a snapshot; any exception is logged and reported as an
                // error envelope.
                _hub.Shell.Invoke(new Action(delegate { tools = _hub.Manager.GetTools().ToList(); }));
            }
            catch (Exception ex)
            {
                AppLog.Error(StringTable.ApprovalLogSource(), StringTable.GetString2565(), ex);
                return Envelope(StringTable.GetString2566());
            }

            // Matching is exact and ordinal on FullName; if several tools share a name, the first
            // one wins.
            var tool = tools.FirstOrDefault(delegate(TalnoTo.App.Modules.HostTool t) { return string.Equals(t.FullName, actualName, StringComparison.Ordinal); });
            if (tool == null)
            {
                return Envelope(StringTable.GetString2567() + actualName);
            }

            // Query and Information tools need no prompt, so their arguments are echoed back as
            // approved and no grant is stored.
            if (tool.Tool.Kind == ToolKind.Query || tool.Tool.Kind == ToolKind.Information)
            {
                return Envelope(argsObject);
            }

            var actualCall = new McpCall { Name = actualName, Arguments = argsObject };
            var invoked = ModuleToolSource.ToCall(actualCall);
            // The stripped name and arguments are repackaged as a new call, and ToolName is then
            // set to the matched tool's own Name for the invoker.
            invoked.ToolName = tool.Tool.Name;
            // Connection and preparation are resolved before asking, so the request can show them,
            // and a preparation error ends the call without prompting the user.
            var connection = _invoker.ResolveConnectionFor(invoked);
            var preparation = _invoker.PrepareTool(tool, invoked);
            if (preparation != null && preparation.Error != null)
            {
                return Envelope(preparation.Error);
            }

            var outcome = await _hub.Approval.DecideAsync(_invoker.BuildApprovalRequest(tool, invoked, connection, preparation)).ConfigureAwait(false);
            ActivityNotes.WriteConnectionNotes(call.Notes, connection);
            // Notes are written whether or not the user approved, so a denied request still leaves
            // a summary, the decision and a description of the call.
            call.Notes[StringTable.NoteSummaryKey()] = StringTable.NoteSummaryPrefix() + actualName + StringTable.Text124();
            call.Notes[StringTable.CachedString863()] = StringTable.ApprovalDecisionText();
            call.Notes[StringTable.ApprovalDecisionText()] = outcome.Decision;
            call.Notes[StringTable.NoteDetailKey()] = ActivityNotes.DescribeToolCall(tool, invoked, preparation != null ? preparation.TargetPath : null);
            if (!outcome.Approved)
            {
                return Envelope(outcome.Message);
            }

            // The grant is keyed by the stripped name and the exact arguments; it is marked
            // read-only only when a verdict exists and reports IsReadOnly.
            _hub.ApprovalGrants.Put(actualName, argsObject, outcome.Verdict != null && outcome.Verdict.IsReadOnly, preparation != null ? preparation.TargetPath : null);
            return Envelope(argsObject);
        }

        private static ToolResult Envelope(JObject argsObject)
        {
            return ToolResult.Ok(new JObject { { StringTable.EnvelopeStatusKey(), StringTable.EnvelopeOkStatus() }, { StringTable.EnvelopeArgumentsKey(), argsObject } }.ToString(Formatting.None));
        }

        private static ToolResult Envelope(string message)
        {
            // Errors also go out through ToolResult.Ok; the status value inside the JSON, not the
            // result itself, tells the assistant that the request failed.
            return ToolResult.Ok(new JObject { { StringTable.EnvelopeStatusKey(), StringTable.EnvelopeErrorStatus() }, { StringTable.CachedString857(), message } }.ToString(Formatting.None));
        }
    }
}
