/*
 * Supplies the display colour and label for each completion kind. Colour lookups are passed
 * straight to CompletionPopup, and labels come from the string table, with one generic fallback
 * label.
 */
using App.Strings;
using TalnoTo.Modules.QueryExecutor;
using TalnoTo.Modules.QueryExecutor.Autocomplete;

namespace Completion
{
    internal static class CompletionStyle
    {
        /// <summary>
        /// Only forwards to CompletionPopup, so the colour for a kind is the same here as in the
        /// popup.
        /// </summary>
        public static System.Drawing.Color GetKindColor(CompletionKind v)
        {
            return CompletionPopup.GetKindColor(v);
        }

        public static string GetKindLabel(CompletionKind v)
        {
            switch (v)
            {
                case CompletionKind.Table:        return StringTable.GetString1715();
                case CompletionKind.View:         return StringTable.GetString1716();
                case CompletionKind.Column:       return StringTable.GetString1717();
                case CompletionKind.Function:     return StringTable.GetString1718();
                case CompletionKind.TableFunction:return StringTable.GetString1719();
                case CompletionKind.Procedure:    return StringTable.GetString1720();
                case CompletionKind.Keyword:      return StringTable.GetString1721();
                case CompletionKind.DataType:     return StringTable.GetString1722();
                // Any kind not listed above, including a value cast from an unnamed integer, gets
                // this shared fallback label instead of an exception.
                default: return StringTable.Text286();
            }
        }
    }
}
