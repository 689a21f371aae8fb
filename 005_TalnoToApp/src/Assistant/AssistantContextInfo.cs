/*
 * Holds the assistant's view of the workbench: connection, environment, script, selected text,
 * current statement and an error flag, all set by callers; Target derives which text to act on.
 */
using System.Drawing;

namespace TalnoTo.App.Assistant
{
    /// <summary>
    /// AI 助手当前工作台上下文。运行时组装，不落盘。
    /// </summary>
    public sealed class AssistantContextInfo
    {
        public bool HasConnection { get; set; }
        public string ConnectionText { get; set; }
        public string ConnectionName { get; set; }
        public bool IsProduction { get; set; }
        /// <summary>
        /// Gray until a caller assigns a colour.
        /// </summary>
        public Color EnvironmentColor { get; set; } = Color.Gray;
        public string ScriptTitle { get; set; }
        public string Selection { get; set; }
        public string Statement { get; set; }
        public bool HasError { get; set; }

        public string Target
        {
            get
            {
                // Selection wins when it has any non-whitespace; with Selection "  " and Statement
                // "SELECT 1", Target is "SELECT 1". If both are blank it returns null, never an
                // empty string.
                if (!string.IsNullOrWhiteSpace(Selection)) return Selection;
                return string.IsNullOrWhiteSpace(Statement) ? null : Statement;
            }
        }
    }
}
