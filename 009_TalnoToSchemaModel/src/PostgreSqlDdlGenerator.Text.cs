namespace TalnoTo.SchemaModel
{
    public sealed partial class PostgreSqlDdlGenerator
    {
        // notes on the ALTER statements
        private const string NewIdentityNumbersRowsFrom = "The new identity column numbers the existing rows from ";
        private const string SerialSequenceDropped = "The sequence the SERIAL column used goes with it.";
        private const string SeedsFrom = "The existing rows are numbered from ";
        private const string NewRowsContinue = "; new rows continue from there.";
        private const string RestartNote = "The new start value counts only after the identity is restarted (ALTER ... RESTART); rows already there keep their values.";
        private const string NoteSeparator = " ";
        private const string CannotReorderColumns = "PostgreSQL cannot reorder columns; the new order is not applied.";

        /// <summary>An expression as written into DDL: trimmed, with runs of whitespace outside
        /// literals and quoted names squeezed to one space.</summary>
        internal static string Expression(string text)
        {
            return Collapsed(text);
        }
    }
}
