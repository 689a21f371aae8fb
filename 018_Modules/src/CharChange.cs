namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>One replacement in the editor text: <see cref="Length"/> characters at <see cref="Position"/> become <see cref="Insert"/>.</summary>
    public sealed class CharChange
    {
        public int Position { get; set; }

        public int Length { get; set; }

        public string Insert { get; set; } = string.Empty;
    }
}
