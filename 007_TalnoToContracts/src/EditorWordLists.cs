using System.Collections.Generic;

namespace TalnoTo.Contracts
{
    /// <summary>
    /// What a database contributes to a script editor's word lists: its reserved words,
    /// functions, and data types for completion and highlighting.
    /// </summary>
    public sealed class EditorWordLists
    {
        /// <summary>
        /// Each list starts as an empty array, so it can be enumerated without a null check unless
        /// a caller sets null.
        /// </summary>
        public IReadOnlyList<string> Keywords { get; set; } = new string[0];

        public IReadOnlyList<string> Functions { get; set; } = new string[0];

        public IReadOnlyList<string> DataTypes { get; set; } = new string[0];
    }
}
