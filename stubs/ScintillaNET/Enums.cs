// Stand-in for ScintillaNET (not the vendor's code): the enumerations and constants that the
// editor sets or reads, with only the values it uses plus the ones the stand-in itself draws.
using System;

namespace ScintillaNET
{
    /// <summary>Border drawn around the control.</summary>
    public enum BorderStyle { None, FixedSingle, Fixed3D }

    /// <summary>Drawing technology (remembered; the stand-in always draws through WinForms).</summary>
    public enum Technology { Default, DirectWrite }

    /// <summary>How much text is styled in the background (remembered; the stand-in styles the whole document).</summary>
    public enum IdleStyling { None, ToVisible, AfterVisible, All }

    /// <summary>What a margin shows.</summary>
    public enum MarginType { Symbol, Number }

    /// <summary>Which fold actions the control performs by itself.</summary>
    [Flags]
    public enum AutomaticFold { None = 0, Show = 1, Click = 2 }

    /// <summary>Shape a marker draws in a symbol margin.</summary>
    public enum MarkerSymbol
    {
        Circle, RoundRect, Arrow, SmallRect, ShortArrow, Empty, Background, Bookmark,
        VLine, LCorner, TCorner, BoxPlus, BoxPlusConnected, BoxMinus, BoxMinusConnected,
    }

    /// <summary>How annotations are shown.</summary>
    public enum Annotation { Hidden, Standard, Boxed, Indented }

    /// <summary>Lines drawn around folds (remembered).</summary>
    [Flags]
    public enum FoldFlags { None = 0, LineAfterContracted = 16 }

    /// <summary>Whether a paste goes into the main selection only or into each selection.</summary>
    public enum MultiPaste { Once, Each }

    /// <summary>Where the caret may go past the end of a line (remembered).</summary>
    [Flags]
    public enum VirtualSpace { None = 0, RectangularSelection = 1 }

    /// <summary>When the built-in context menu shows (the stand-in never shows one).</summary>
    public enum PopupMode { Never, All, Text }

    /// <summary>What <see cref="Scintilla.FoldAll"/> does.</summary>
    public enum FoldAction { Contract, Expand, Toggle }

    /// <summary>Flag bits of a line's fold level.</summary>
    [Flags]
    public enum FoldLevelFlags { None = 0, White = 0x1000, Header = 0x2000 }

    /// <summary>Line ending that Enter and pasted text use.</summary>
    public enum Eol { CrLf, Cr, Lf }

    /// <summary>What changed since the last <see cref="Scintilla.UpdateUI"/>.</summary>
    [Flags]
    public enum UpdateChange { None = 0, Content = 1, Selection = 2, VScroll = 4, HScroll = 8 }

    /// <summary>How an indicator is drawn.</summary>
    public enum IndicatorStyle { Plain, Squiggle, Hidden, Box, RoundBox, StraightBox, FullBox, Dots, TextFore }
}
