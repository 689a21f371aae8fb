using App.Strings;

namespace App.Ui;

/// <summary>The font families of the assistant's panel: one for text, one for code.</summary>
internal static class TypographyTokens
{
    public static string FontFamilyUi() => StringTable.Text136();

    public static string FontFamilyMono() => StringTable.CachedString978();
}
