/*
 * Internal string constants, written lowercase with spaces; being const, each text is compiled
 * into every use, so changing a value needs all users rebuilt. A member's name and value can
 * differ: VariableName holds "variable".
 */
namespace Completion
{
    internal static class SqlContextNames
    {
        public const string StatementStart = "statement start";

        public const string SelectList = "select list";

        public const string Table = "table";

        public const string AfterTable = "after table";

        public const string Expression = "expression";

        public const string On = "on";

        public const string InsertColumns = "insert columns";

        public const string UpdateSet = "update set";

        public const string ExecTarget = "exec target";

        public const string ExecArguments = "exec arguments";

        public const string DataType = "data type";

        public const string VariableName = "variable";

        public const string TempTable = "temp table";

        public const string Qualified = "qualified";

        public const string ExpandStar = "expand star";

        public const string Values = "values";

        public const string Other = "other";
    }
}
