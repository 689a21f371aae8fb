using System;
using System.Collections.Generic;
using TalnoTo.Models;

namespace TalnoTo.Contracts
{
    public sealed class ScriptBatch
    {
        public int Index { get; set; }
        public ScriptBatchKind Kind { get; set; }

        /// <summary>
        /// [Start, End) — End includes any terminating separator, which makes the next
        /// batch start immediately after it.
        /// </summary>
        public int Start { get; set; }
        public int End { get; set; }

        /// <summary>
        /// Where the statement itself ends, before any trailing separator.
        /// </summary>
        public int ContentEnd { get; set; }

        /// <summary>0-based, relative to the whole document.</summary>
        public int FirstLine { get; set; }
        public int LineCount { get; set; }

        /// <summary>
        /// Comments and whitespace only.
        /// </summary>
        public bool IsEmpty { get; set; }

        public string Command { get; set; }

        /// <summary>Defaults to 1.</summary>
        public int RepeatCount { get; set; } = 1;

        /// <summary>Whether any terminating separator was present and so included in [Start, End).</summary>
        public bool HasSeparator
        {
            get { return End > ContentEnd; }
        }

        /// <summary>Converts a 0-based line inside this batch to a 0-based document line.</summary>
        public int ToScriptLine(int batchLine)
        {
            return FirstLine + batchLine;
        }

        public int ToBatchLine(int scriptLine)
        {
            return scriptLine - FirstLine;
        }

        /// <summary>
        /// Converts a 1-based line number reported by the engine against the *batch* text
        /// into a 0-based document line. The engine counts the text it was
        /// given, so batch-relative engine lines start at 1.
        /// </summary>
        public int ScriptLineFromEngineLine(int engineLine)
        {
            return FirstLine + engineLine - 1;
        }

        public bool Contains(int offset)
        {
            return offset >= Start && offset < End;
        }

        public override string ToString()
        {
            return Kind + " " + Index + " [" + Start + ".." + ContentEnd + ".." + End + ") x" + RepeatCount;
        }
    }

    public sealed class ScriptDiagnostic
    {
        public string Code { get; set; }
        public ScriptSeverity Severity { get; set; }
        public string Message { get; set; }
        public int Start { get; set; }
        public int Length { get; set; }
        public int Line { get; set; }

        public override string ToString()
        {
            return Code + " line " + Line + ": " + Message;
        }
    }

    /// <summary>
    /// One statement's output in a batch plan.
    /// </summary>
    public sealed class StatementResultPlan
    {
        /// <summary>
        /// The statement this plan entry came from.
        /// </summary>
        public ScriptNode Node { get; set; }

        public string Name { get; set; }

        public int DirectiveStart { get; set; } = -1;

        public int DirectiveEnd { get; set; } = -1;
        public int ResultSets { get; set; } = 1;

        public override string ToString()
        {
            return (Name ?? "(no name)") + " " + Node + (ResultSets < 0 ? " ?" : " x" + ResultSets);
        }
    }

    /// <summary>
    /// Maps the result sets of one batch back onto the statements that produced them.
    /// </summary>
    public sealed class BatchResultPlan
    {
        public int BatchIndex { get; set; }
        public bool Sequential { get; set; }
        public string UnitName { get; set; }
        public IReadOnlyList<StatementResultPlan> Statements { get; set; } = new StatementResultPlan[0];

        public string NameOf(int ordinal)
        {
            StatementResultPlan statement;
            if (!TryStatementOf(ordinal, out statement)) return UnitNameOf(ordinal);
            return statement.Name;
        }

        public bool TryStatementOf(int ordinal, out StatementResultPlan statement)
        {
            statement = null;
            if (ordinal < 0 || !Sequential) return false;
            int seen = 0;
            foreach (var item in Statements)
            {
                if (item.ResultSets < 0) return false;
                for (int i = 0; i < item.ResultSets; i++)
                {
                    if (seen == ordinal)
                    {
                        statement = item;
                        return true;
                    }
                    seen++;
                }
            }
            return false;
        }

        private string UnitNameOf(int ordinal)
        {
            if (ordinal < 0 || Sequential || string.IsNullOrEmpty(UnitName)) return null;
            if (ordinal == 0) return UnitName;
            return UnitName + " (" + (ordinal + 1) + ")";
        }
    }

    /// <summary>
    /// One operator in a backend-specific execution plan. The tree keeps the engine's
    /// own operators; this contract carries no planner vocabulary.
    /// </summary>
    public sealed class PlanNode
    {
        public string Operator { get; set; }
        /// <summary>Object name, filter, join condition — the part that locates the step.</summary>
        public string Detail { get; set; }
        /// <summary>Cost as the engine reports it on that node. Null when the engine
        /// reports no cost for the node.</summary>
        public double? Cost { get; set; }
        public double? CostPercent { get; set; }
        public double? EstimatedRows { get; set; }

        public IList<KeyValuePair<string, string>> Properties { get; } = new List<KeyValuePair<string, string>>();
        public IList<PlanNode> Children { get; } = new List<PlanNode>();

        public override string ToString()
        {
            return Operator + (string.IsNullOrEmpty(Detail) ? string.Empty : " — " + Detail);
        }
    }

    /// <summary>
    /// A normalised execution plan. The raw engine output travels with it, verbatim.
    /// </summary>
    public sealed class ExecutionPlan
    {
        public const string RawFormatOracleText = "text";
        public const string RawFileExtensionOracle = ".txt";
        public const string CostUnitOracle = "Oracle optimizer cost";

        public string Engine { get; set; }
        public string Sql { get; set; }
        public PlanNode Root { get; set; }

        /// <summary>The raw engine output, verbatim. Best effort —
        /// null where the engine offers none.</summary>
        public string Raw { get; set; }

        /// <summary>What this engine's cost numbers mean, shown with the tree.</summary>
        public string CostUnit { get; set; }

        /// <summary>An extra line for the Output window.</summary>
        public string Note { get; set; }

        /// <summary>How Raw is rendered in the raw view. Defaults to plain text.</summary>
        public string RawFormat { get; set; } = "text";

        /// <summary>The file extension used for Raw, dot included.</summary>
        public string RawFileExtension { get; set; } = ".txt";

        /// <summary>How many statements the request being explained actually contained.</summary>
        public int StatementCount { get; set; } = 1;

        /// <summary>
        /// The indented text tree of Root — operator, detail, then [cost, rows]. Empty when
        /// there is no tree. No line has a trailing line break at the end of the text.
        /// </summary>
        public string ToTreeText()
        {
            var sb = new System.Text.StringBuilder();
            if (Root != null) Append(sb, Root, 0);
            return sb.ToString().TrimEnd('\r', '\n');
        }

        private static void Append(System.Text.StringBuilder sb, PlanNode node, int depth)
        {
            sb.Append(' ', depth * 2).Append(node.Operator);
            if (!string.IsNullOrEmpty(node.Detail)) sb.Append(" — ").Append(node.Detail);

            var numbers = new List<string>();
            // Invariant culture, so the numbers never carry a comma as decimal separator.
            if (node.CostPercent.HasValue) numbers.Add(node.CostPercent.Value.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + "%");
            if (node.EstimatedRows.HasValue) numbers.Add(node.EstimatedRows.Value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + " rows");
            if (numbers.Count > 0) sb.Append("  [").Append(string.Join(", ", numbers)).Append(']');

            sb.AppendLine();
            foreach (var child in node.Children) Append(sb, child, depth + 1);
        }
    }
}
