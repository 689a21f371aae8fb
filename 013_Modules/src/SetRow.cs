/*
 * Plain data holder for one set row: number, name, row count, columns text, capped text.
 */
namespace TalnoTo.Modules.QueryHistoric
{
    public sealed class SetRow
    {
        public int Number { get; set; }

        public string Name { get; set; }

        public long Rows { get; set; }

        public string ColumnsText { get; set; }

        public string Capped { get; set; }
    }
}
