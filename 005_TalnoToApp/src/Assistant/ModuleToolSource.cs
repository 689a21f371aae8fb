using System;
using System.Collections.Generic;
using System.Linq;
using App.Strings;
using TalnoTo.App.Modules;
using TalnoTo.Contracts;
using TalnoTo.Mcp;
using Newtonsoft.Json.Linq;

namespace TalnoTo.App.Assistant
{
    /// <summary>
    /// Exposes module tools under their full names.
    ///
    /// The tool's <c>Kind</c> and <c>ReadsRows</c> are carried onto the descriptor unchanged.
    /// </summary>
    public sealed class ModuleToolSource : IMcpToolSource
    {
        private readonly HostServiceHub _hub;
        private readonly ToolInvoker _invoker;

        public ModuleToolSource(HostServiceHub hub)
        {
            _hub = hub;
            _invoker = new ToolInvoker(hub);
        }

        public IEnumerable<McpTool> GetTools()
        {
            List<HostTool> tools = null;
            // The manager's list is copied with ToList inside the delegate, so it is enumerated
            // within the shell's Invoke rather than later on the caller's thread.
            _hub.Shell.Invoke(new Action(delegate { tools = _hub.Manager.GetTools().ToList(); }));

            return tools.Select(t =>
            {
                // The full name is captured once, so each tool's Invoke delegate calls the tool it
                // was listed under.
                string name = t.FullName;
                return new McpTool
                {
                    Name = name,
                    Description = t.Tool.Description,
                    SchemaJson = t.Tool.ParametersSchema,
                    Kind = t.Tool.Kind,
                    ReadsRows = t.Tool.ReadsRows,
                    Example = t.Tool.Example,
                    Source = t.Module.DisplayName,
                    Invoke = (call, cancel) => _invoker.InvokeAsync(name, ToCall(call),
                        StringTable.GetString2605(), cancel,
                        call.Arguments,
                        // The delegation notes a tool may read or record.
                        call.Notes),
                };
            }).ToList();
        }

        /// <summary>
        /// The call's arguments as plain values: a JSON value keeps its value, anything else
        /// is passed on as its JSON text.
        /// </summary>
        internal static ToolCall ToCall(McpCall call)
        {
            var arguments = new Dictionary<string, object>(StringComparer.Ordinal);
            // Missing arguments give an empty dictionary, never null.
            if (call.Arguments != null)
            {
                foreach (JProperty property in call.Arguments.Properties())
                {
                    // A JValue is unwrapped, so 3 becomes the number 3. Objects and arrays become
                    // JSON text such as {"a":1}. Keys match case-sensitively, and a repeated name
                    // keeps its last value.
                    arguments[property.Name] = property.Value is JValue
                        ? ((JValue)property.Value).Value
                        : property.Value.ToString();
                }
            }

            return new ToolCall { ToolName = call.Name, Arguments = arguments };
        }
    }
}
