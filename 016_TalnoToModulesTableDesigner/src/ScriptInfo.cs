namespace TalnoTo.Modules.TableDesigner
{
    using System.Collections.Generic;
    using TalnoTo.SchemaModel;

    /// <summary>
    /// The rendered script plus the view state it implies (statement rows, the info banner text,
    /// and the risk scan). Pure data.
    /// </summary>
    public sealed class ScriptInfo
    {
        /// <summary>
        /// Statements, Text and Risks start empty, not null, so HasStatements can read Count
        /// directly unless a caller assigns null.
        /// </summary>
        public IReadOnlyList<Statement> Statements { get; set; } = new Statement[0];

        public string Text { get; set; } = string.Empty;

        /// <summary>The info banner text for the script.</summary>
        public string RebuildReason { get; set; }

        public IReadOnlyList<RiskItem> Risks { get; set; } = new RiskItem[0];

        /// <summary>The empty-state text.</summary>
        public string Empty { get; set; }

        public bool HasStatements
        {
            // False for an empty script. Only Statements is checked, not Text.
            get { return Statements.Count > 0; }
        }
    }
}
