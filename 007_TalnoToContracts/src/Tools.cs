using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace TalnoTo.Contracts
{
    /// <summary>
    /// One call from the model: a tool name, and its raw arguments. Arguments are values, not
    /// JSON — adapters decide how they arrived.
    /// </summary>
    public sealed class ToolCall
    {
        public string ToolName { get; set; }

        public IDictionary<string, object> Arguments { get; set; } = new Dictionary<string, object>();

        public string GetString(string key)
        {
            object value;
            // Returns null when Arguments is null, the key is absent or its value is null; any
            // other value goes through ToString, so an int 5 gives "5".
            return Arguments != null && Arguments.TryGetValue(key, out value) && value != null
                ? value.ToString()
                : null;
        }
    }

    /// <summary>Everything a tool may reach, and nothing more.</summary>
    public sealed class ToolContext
    {
        public IHostServices Services { get; set; }

        public string SessionId { get; set; }

        public OpenedBy OpenedBy { get; set; } = OpenedBy.Claude;

        public CancellationToken Cancellation { get; set; }

        /// <summary>How many rows read() may return at most.</summary>
        public int MaxRows { get; set; }

        public bool ScriptIsReadOnly { get; set; }

        /// <summary>The target shown on an approval sheet.</summary>
        public string ApprovedTarget { get; set; }
    }

    /// <summary>
    /// The outcome of checking a call before any approval is shown: either an error, or the
    /// text an approval sheet should speak — written by the module that owns the tool.
    /// </summary>
    public sealed class ToolPreparation
    {
        /// <summary>Null when the call is acceptable.</summary>
        public string Error { get; set; }

        /// <summary>The Summary line shown on the approval sheet.</summary>
        public string Summary { get; set; }

        /// <summary>The exact filesystem object an approved mutation may replace or create. Null for
        /// non-file tools.</summary>
        public string TargetPath { get; set; }

        /// <summary>Exact content that will be shown as editable text. Null for
        /// non-content tools.</summary>
        public string Content { get; set; }

        public string Warning { get; set; }

        /// <summary>
        /// Only Error is set; Summary, TargetPath, Content and Warning stay null.
        /// </summary>
        public static ToolPreparation Refuse(string error)
        {
            return new ToolPreparation { Error = error };
        }
    }

    /// <summary>
    /// What one call returned to the model. Text is what the model reads; IsError marks it as
    /// an argument or state problem rather than a result, without throwing across the boundary.
    /// </summary>
    public sealed class ToolResult
    {
        public string Text { get; set; }

        public bool IsError { get; set; }

        /// <summary>
        /// IsError stays false, which marks the text as a result.
        /// </summary>
        public static ToolResult Ok(string text)
        {
            return new ToolResult { Text = text };
        }

        /// <summary>
        /// Returns the problem as text with IsError set, without throwing.
        /// </summary>
        public static ToolResult Error(string text)
        {
            return new ToolResult { Text = text, IsError = true };
        }
    }

    /// <summary>
    /// One capability a model may call.
    /// </summary>
    public sealed class ToolDescriptor
    {
        /// <summary>
        /// As a const, this value is copied into every assembly that reads it, so changing it takes
        /// effect there only after they are rebuilt.
        /// </summary>
        public const int MaxRowsPerResult = 20;

        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// An object schema with no declared properties, so a tool that leaves this unset
        /// advertises no parameters.
        /// </summary>
        public string ParametersSchema { get; set; } = "{\"type\":\"object\",\"properties\":{}}";

        /// <summary>The shape of this tool's effect.</summary>
        public ToolKind Kind { get; set; }

        /// <summary>How dangerous one concrete call would be.</summary>
        public Func<ToolCall, RiskLevel> AssessRisk { get; set; }

        public string Example { get; set; }

        /// <summary>True for a tool that returns rows from a connection rather than facts about
        /// it.</summary>
        public bool ReadsRows { get; set; }

        /// <summary>The script a tool call would run — null for tools that never name one.</summary>
        public Func<ToolCall, string> ScriptOf { get; set; }

        /// <summary>Asks for approval on every attempt.</summary>
        public bool AlwaysAsk { get; set; }

        /// <summary>Checks the arguments with no side effect. Null means every call is
        /// shape-valid.</summary>
        public Func<ToolCall, IHostServices, ToolPreparation> Prepare { get; set; }

        public Func<ToolCall, ToolContext, Task<ToolResult>> Invoke { get; set; }
    }
}
