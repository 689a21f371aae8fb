namespace App.Ui;

using System.Drawing;
using DevExpress.LookAndFeel;
using TalnoTo.Editor;

// Whether the active skin's control surface is dark.
internal static class ThemeDetector
{
    /// <summary>
    /// Reads the skin's Control colour rather than the OS one, so the answer follows the active
    /// skin.
    /// </summary>
    public static bool IsDarkTheme() => BuiltInThemes.IsDarkSurface(LookAndFeelHelper.GetSystemColor(UserLookAndFeel.Default, SystemColors.Control));
}
