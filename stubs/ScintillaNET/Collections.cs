// Stand-in for ScintillaNET (not the vendor's code): the per-line, per-margin, per-marker,
// per-selection, per-indicator and per-style views that the editor reaches through the
// Scintilla control's collections. They hold no text themselves: each reads and writes the
// control's document.
using System;
using System.Drawing;

namespace ScintillaNET
{
    /// <summary>One document line.</summary>
    public class Line
    {
        private readonly Scintilla owner;

        internal Line(Scintilla owner, int index)
        {
            this.owner = owner;
            Index = index;
        }

        /// <summary>Zero-based line number.</summary>
        public int Index { get; }

        /// <summary>Character position of the line start.</summary>
        public int Position => owner.LineStart(Index);

        /// <summary>Length including the line ending.</summary>
        public int Length => owner.LineEnd(Index, true) - owner.LineStart(Index);

        /// <summary>Text including the line ending.</summary>
        public string Text => owner.GetTextRange(Position, Length);

        /// <summary>Height of the line in pixels.</summary>
        public int Height => owner.LineHeightPixels;

        /// <summary>Columns of leading white space (tabs count to the next tab stop).</summary>
        public int Indentation
        {
            get => owner.GetIndentation(Index);
            set => owner.SetIndentation(Index, value);
        }

        /// <summary>Position just after the leading white space.</summary>
        public int IndentPosition => owner.GetIndentPosition(Index);

        /// <summary>Expands every fold that hides this line.</summary>
        public void EnsureVisible() => owner.EnsureLineVisible(Index);

        /// <summary>Collapses or expands the fold this line heads.</summary>
        public void ToggleFold() => owner.ToggleFoldAt(Index);

        /// <summary>Flag bits of the fold level (<see cref="FoldLevelFlags.Header"/>, <see cref="FoldLevelFlags.White"/>).</summary>
        public FoldLevelFlags FoldLevelFlags => (FoldLevelFlags)(owner.GetFoldLevel(Index) & 0xF000);

        /// <summary>The fold header line that contains this line, or -1.</summary>
        public int FoldParent => owner.GetFoldParent(Index);

        /// <summary>First line from this one on that carries a marker in <paramref name="markerMask"/>, or -1.</summary>
        public int MarkerNext(uint markerMask) => owner.MarkerNext(Index, markerMask);

        /// <summary>Bit mask of the markers on this line.</summary>
        public uint MarkerGet() => owner.MarkerGet(Index);

        /// <summary>Adds marker <paramref name="marker"/> (0-31) to this line.</summary>
        public void MarkerAdd(int marker) => owner.MarkerAdd(Index, marker);

        /// <summary>Removes marker <paramref name="marker"/> from this line; -1 removes all.</summary>
        public void MarkerDelete(int marker) => owner.MarkerDelete(Index, marker);

        /// <summary>Annotation shown under the line, or null.</summary>
        public string AnnotationText
        {
            get => owner.GetAnnotationText(Index);
            set => owner.SetAnnotationText(Index, value);
        }

        /// <summary>Style of the annotation.</summary>
        public int AnnotationStyle
        {
            get => owner.GetAnnotationStyle(Index);
            set => owner.SetAnnotationStyle(Index, value);
        }

        /// <summary>Number of text lines of the annotation (0 when there is none).</summary>
        public int AnnotationLines => owner.GetAnnotationLines(Index);
    }

    /// <summary>The lines of the document.</summary>
    public class LineCollection
    {
        private readonly Scintilla owner;

        internal LineCollection(Scintilla owner) { this.owner = owner; }

        /// <summary>Number of lines (at least 1).</summary>
        public int Count => owner.LineCount;

        /// <summary>The line <paramref name="index"/>, clamped to the existing lines.</summary>
        public Line this[int index] => new Line(owner, Math.Max(0, Math.Min(index, owner.LineCount - 1)));
    }

    /// <summary>One margin left of the text.</summary>
    public class Margin
    {
        private readonly Scintilla owner;
        private int width;
        private MarginType type;
        private uint mask;
        private Color backColor = Color.Empty;

        internal Margin(Scintilla owner, int index, MarginType type, int width, uint mask)
        {
            this.owner = owner;
            Index = index;
            this.type = type;
            this.width = width;
            this.mask = mask;
        }

        public int Index { get; }

        /// <summary>Width in pixels (0 hides the margin).</summary>
        public int Width
        {
            get => width;
            set { width = Math.Max(0, value); owner.MarginsChanged(); }
        }

        public MarginType Type
        {
            get => type;
            set { type = value; owner.MarginsChanged(); }
        }

        /// <summary>Markers shown in this margin, one bit per marker.</summary>
        public uint Mask
        {
            get => mask;
            set { mask = value; owner.MarginsChanged(); }
        }

        /// <summary>Whether a click raises <see cref="Scintilla.MarginClick"/>.</summary>
        public bool Sensitive { get; set; }

        /// <summary>Background of a symbol margin (empty: the line number style's background).</summary>
        public Color BackColor
        {
            get => backColor;
            set { backColor = value; owner.MarginsChanged(); }
        }
    }

    /// <summary>The five margins.</summary>
    public class MarginCollection
    {
        private readonly Margin[] margins;

        internal MarginCollection(Scintilla owner)
        {
            margins = new[]
            {
                new Margin(owner, 0, MarginType.Number, 0, 0),
                new Margin(owner, 1, MarginType.Symbol, 16, ~Marker.MaskFolders),
                new Margin(owner, 2, MarginType.Symbol, 0, 0),
                new Margin(owner, 3, MarginType.Symbol, 0, 0),
                new Margin(owner, 4, MarginType.Symbol, 0, 0),
            };
        }

        public int Count => margins.Length;

        public Margin this[int index] => margins[Math.Max(0, Math.Min(index, margins.Length - 1))];
    }

    /// <summary>One of the 32 markers: how it is drawn.</summary>
    public class Marker
    {
        /// <summary>Marker numbers of the fold margin symbols.</summary>
        public const int FolderEnd = 25;
        public const int FolderOpenMid = 26;
        public const int FolderMidTail = 27;
        public const int FolderTail = 28;
        public const int FolderSub = 29;
        public const int Folder = 30;
        public const int FolderOpen = 31;

        /// <summary>Mask of the seven fold marker numbers.</summary>
        public const uint MaskFolders = 0xFE000000;

        private readonly Scintilla owner;
        private MarkerSymbol symbol = MarkerSymbol.Circle;

        internal Marker(Scintilla owner, int index)
        {
            this.owner = owner;
            Index = index;
        }

        public int Index { get; }

        public MarkerSymbol Symbol
        {
            get => symbol;
            set { symbol = value; owner.MarginsChanged(); }
        }

        internal Color ForeColor { get; private set; } = Color.Black;

        internal Color BackColor { get; private set; } = Color.White;

        public void SetForeColor(Color color) { ForeColor = color; owner.MarginsChanged(); }

        public void SetBackColor(Color color) { BackColor = color; owner.MarginsChanged(); }
    }

    /// <summary>The 32 markers.</summary>
    public class MarkerCollection
    {
        private readonly Marker[] markers = new Marker[32];

        internal MarkerCollection(Scintilla owner)
        {
            for (int i = 0; i < markers.Length; i++)
            {
                markers[i] = new Marker(owner, i);
            }
        }

        public Marker this[int index] => markers[Math.Max(0, Math.Min(index, markers.Length - 1))];
    }

    /// <summary>One selection: anchor and caret.</summary>
    public class Selection
    {
        private readonly Scintilla owner;

        internal Selection(Scintilla owner, int index)
        {
            this.owner = owner;
            Index = index;
        }

        public int Index { get; }

        public int Anchor => owner.SelectionAnchorAt(Index);

        public int Caret => owner.SelectionCaretAt(Index);
    }

    /// <summary>All selections; one entry when there is a single caret.</summary>
    public class SelectionCollection
    {
        private readonly Scintilla owner;

        internal SelectionCollection(Scintilla owner) { this.owner = owner; }

        public int Count => owner.SelectionCount;

        public Selection this[int index] => new Selection(owner, Math.Max(0, Math.Min(index, owner.SelectionCount - 1)));
    }

    /// <summary>How one of the 32 indicators is drawn. Its ranges live in the document
    /// (<see cref="Scintilla.IndicatorFillRange"/>).</summary>
    public class Indicator
    {
        private readonly Scintilla owner;
        private IndicatorStyle style = IndicatorStyle.Plain;
        private Color foreColor = Color.FromArgb(0, 0x7F, 0);
        private int alpha = 30;

        internal Indicator(Scintilla owner, int index)
        {
            this.owner = owner;
            Index = index;
        }

        public int Index { get; }

        public IndicatorStyle Style
        {
            get => style;
            set { style = value; owner.FormatsChanged(); }
        }

        public Color ForeColor
        {
            get => foreColor;
            set { foreColor = value; owner.FormatsChanged(); }
        }

        /// <summary>Opacity (0-255) of a box fill.</summary>
        public int Alpha
        {
            get => alpha;
            set { alpha = Math.Max(0, Math.Min(255, value)); owner.FormatsChanged(); }
        }

    }

    /// <summary>The 32 indicators.</summary>
    public class IndicatorCollection
    {
        private readonly Indicator[] indicators = new Indicator[32];

        internal IndicatorCollection(Scintilla owner)
        {
            for (int i = 0; i < indicators.Length; i++)
            {
                indicators[i] = new Indicator(owner, i);
            }
        }

        public Indicator this[int index] => indicators[Math.Max(0, Math.Min(index, indicators.Length - 1))];
    }

    /// <summary>One of the 256 text styles: the colours and font that styled text is shown with.</summary>
    public class Style
    {
        /// <summary>Style numbers with a fixed meaning.</summary>
        public const int Default = 32;
        public const int LineNumber = 33;
        public const int BraceLight = 34;
        public const int BraceBad = 35;

        private readonly Scintilla owner;
        private Color foreColor = Color.Black;
        private Color backColor = Color.White;
        private string font = "Courier New";
        private float sizeF = 10f;
        private bool bold;
        private bool italic;
        private bool underline;

        internal Style(Scintilla owner, int index)
        {
            this.owner = owner;
            Index = index;
        }

        public int Index { get; }

        public Color ForeColor
        {
            get => foreColor;
            set { foreColor = value; Changed(); }
        }

        public Color BackColor
        {
            get => backColor;
            set { backColor = value; Changed(); }
        }

        /// <summary>Font family name.</summary>
        public string Font
        {
            get => font;
            set { font = string.IsNullOrEmpty(value) ? font : value; Changed(); }
        }

        public float SizeF
        {
            get => sizeF;
            set { sizeF = value > 0 ? value : sizeF; Changed(); }
        }

        public bool Bold
        {
            get => bold;
            set { bold = value; Changed(); }
        }

        public bool Italic
        {
            get => italic;
            set { italic = value; Changed(); }
        }

        public bool Underline
        {
            get => underline;
            set { underline = value; Changed(); }
        }

        internal void CopyFrom(Style other)
        {
            foreColor = other.foreColor;
            backColor = other.backColor;
            font = other.font;
            sizeF = other.sizeF;
            bold = other.bold;
            italic = other.italic;
            underline = other.underline;
        }

        internal void Reset(Color fore, Color back, bool isBold)
        {
            foreColor = fore;
            backColor = back;
            font = "Courier New";
            sizeF = 10f;
            bold = isBold;
            italic = false;
            underline = false;
        }

        private void Changed() => owner.StyleDefinitionChanged(Index);
    }

    /// <summary>The 256 styles.</summary>
    public class StyleCollection
    {
        private readonly Style[] styles = new Style[256];

        internal StyleCollection(Scintilla owner)
        {
            for (int i = 0; i < styles.Length; i++)
            {
                styles[i] = new Style(owner, i);
            }
        }

        public int Count => styles.Length;

        public Style this[int index] => styles[index & 0xFF];
    }
}
