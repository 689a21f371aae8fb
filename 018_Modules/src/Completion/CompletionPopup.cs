using System.Drawing;
using TalnoTo.Modules.QueryExecutor.Autocomplete;

namespace Completion
{
    /// <summary>The completion popup's look: the colour of each kind's marker, readable on light and dark skins.</summary>
    internal static class CompletionPopup
    {
        public static Color GetKindColor(CompletionKind kind)
        {
            bool dark = ThemeColors.IsDarkTheme();
            switch (kind)
            {
                case CompletionKind.Table: return dark ? Color.FromArgb(110, 170, 255) : Color.FromArgb(30, 90, 190);
                case CompletionKind.View: return dark ? Color.FromArgb(120, 200, 230) : Color.FromArgb(20, 120, 150);
                case CompletionKind.Column: return dark ? Color.FromArgb(150, 210, 140) : Color.FromArgb(40, 130, 60);
                case CompletionKind.Function:
                case CompletionKind.TableFunction: return dark ? Color.FromArgb(220, 170, 255) : Color.FromArgb(130, 60, 170);
                case CompletionKind.Procedure: return dark ? Color.FromArgb(240, 160, 200) : Color.FromArgb(170, 50, 110);
                case CompletionKind.Keyword: return dark ? Color.FromArgb(110, 160, 255) : Color.FromArgb(0, 70, 200);
                case CompletionKind.DataType: return dark ? Color.FromArgb(90, 200, 190) : Color.FromArgb(0, 120, 110);
                default: return ThemeColors.GetMutedTextColor();
            }
        }
    }
}
