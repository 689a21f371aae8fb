// Stand-in for DevExpress.Utils and DevExpress.Data (not the vendor's code): appearances that
// are applied to the owning WinForms control, image options, image collections, super tooltips
// shown as plain tooltip text, and the small enums the project sets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils.Svg;

namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }
}

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
    public enum WordWrap { Default, Wrap, NoWrap }
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum VertAlignment { Default, Top, Center, Bottom }
    public enum Locations { Default, Left, Top, Right, Bottom }
    public enum FormatType { None, Numeric, DateTime, Custom }

    /// <summary>Which appearance settings are in force (set as a value is assigned).</summary>
    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseBackColor { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseTextOptions { get; set; }
    }

    /// <summary>Text layout of an appearance.</summary>
    public partial class TextOptions
    {
        private readonly AppearanceObject _owner;
        private WordWrap _wordWrap;
        private HorzAlignment _hAlignment;
        private VertAlignment _vAlignment;

        internal TextOptions(AppearanceObject owner) { _owner = owner; }

        public WordWrap WordWrap { get => _wordWrap; set { _wordWrap = value; _owner.OnChanged(); } }
        public HorzAlignment HAlignment { get => _hAlignment; set { _hAlignment = value; _owner.OnChanged(); } }
        public VertAlignment VAlignment { get => _vAlignment; set { _vAlignment = value; _owner.OnChanged(); } }

        /// <summary>The WinForms alignment these options stand for.</summary>
        internal ContentAlignment Alignment
        {
            get
            {
                int column = _hAlignment == HorzAlignment.Center ? 1 : _hAlignment == HorzAlignment.Far ? 2 : 0;
                int row = _vAlignment == VertAlignment.Center ? 1 : _vAlignment == VertAlignment.Bottom ? 2 : 0;
                return (ContentAlignment)(1 << (row * 4 + column));
            }
        }
    }

    /// <summary>Font and colours of a control or a part of it; <see cref="Changed"/> lets the owner apply them.</summary>
    public class AppearanceObject
    {
        private Font _font;
        private Color _foreColor, _backColor, _borderColor;
        private FontStyle _fontStyleDelta;

        public AppearanceObject()
        {
            Options = new AppearanceOptions();
            TextOptions = new TextOptions(this);
        }

        public event EventHandler Changed;

        public AppearanceOptions Options { get; }
        public TextOptions TextOptions { get; }

        public Font Font { get => _font; set { _font = value; Options.UseFont = value != null; OnChanged(); } }
        public Color ForeColor { get => _foreColor; set { _foreColor = value; Options.UseForeColor = !value.IsEmpty; OnChanged(); } }
        public Color BackColor { get => _backColor; set { _backColor = value; Options.UseBackColor = !value.IsEmpty; OnChanged(); } }
        public Color BorderColor { get => _borderColor; set { _borderColor = value; Options.UseBorderColor = !value.IsEmpty; OnChanged(); } }
        public FontStyle FontStyleDelta { get => _fontStyleDelta; set { _fontStyleDelta = value; OnChanged(); } }

        internal bool HasValues => _font != null || !_foreColor.IsEmpty || !_backColor.IsEmpty;

        internal void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        /// <summary>Sets the control's font and colours from the values this appearance holds.</summary>
        internal void ApplyTo(Control control)
        {
            if (control == null) return;
            if (_font != null && Options.UseFont) control.Font = _font;
            if (!_foreColor.IsEmpty && Options.UseForeColor) control.ForeColor = _foreColor;
            if (!_backColor.IsEmpty && Options.UseBackColor) control.BackColor = _backColor;
        }
    }

    /// <summary>The format a value is shown in (a grid column's DisplayFormat).</summary>
    public class FormatInfo
    {
        public string FormatString { get; set; }
        public FormatType FormatType { get; set; }

        internal string Format(object value)
        {
            if (value == null || value == DBNull.Value) return string.Empty;
            if (FormatType == FormatType.None || string.IsNullOrEmpty(FormatString)) return Convert.ToString(value);
            return value is IFormattable formattable ? formattable.ToString(FormatString, null) : Convert.ToString(value);
        }
    }

    /// <summary>The image of an item: an SVG image (drawn blank), a bitmap, and the SVG's size.</summary>
    public class ImageOptions
    {
        private SvgImage _svgImage;
        private Image _image;
        private Size _svgImageSize;

        public event EventHandler Changed;

        public SvgImage SvgImage { get => _svgImage; set { _svgImage = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public Image Image { get => _image; set { _image = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public Size SvgImageSize { get => _svgImageSize; set { _svgImageSize = value; Changed?.Invoke(this, EventArgs.Empty); } }

        /// <summary>The picture to show at the given size: the bitmap, else the SVG drawn at that size.</summary>
        internal Image GetImage(Size size)
        {
            if (_image != null) return _image;
            if (_svgImage == null) return null;
            return _svgImage.Render(_svgImageSize.IsEmpty ? size : _svgImageSize);
        }
    }

    /// <summary>A list of images over a WinForms <see cref="ImageList"/>.</summary>
    public partial class ImageCollection : Component
    {
        public ImageCollection() { Images = new ImageCollectionImages(this); }

        public ImageCollection(IContainer container) : this() { container?.Add(this); }

        internal ImageList ImageList { get; } = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };

        public Size ImageSize { get => ImageList.ImageSize; set => ImageList.ImageSize = value; }

        public ImageCollectionImages Images { get; }

        protected override void Dispose(bool disposing)
        {
            if (disposing) ImageList.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>The images of an <see cref="ImageCollection"/>; Add returns the new index.</summary>
    public class ImageCollectionImages : IEnumerable
    {
        private readonly ImageCollection _owner;
        private readonly List<Image> _images = new List<Image>();

        internal ImageCollectionImages(ImageCollection owner) { _owner = owner; }

        public int Count => _images.Count;
        public Image this[int index] => _images[index];

        public int Add(Image image)
        {
            _images.Add(image);
            _owner.ImageList.Images.Add(image);
            return _images.Count - 1;
        }

        public void Clear()
        {
            _images.Clear();
            _owner.ImageList.Images.Clear();
        }

        public IEnumerator GetEnumerator() => _images.GetEnumerator();
    }

    /// <summary>One line of a <see cref="SuperToolTip"/>.</summary>
    public abstract class BaseToolTipItem
    {
        internal abstract string PlainText { get; }
    }

    public class ToolTipItem : BaseToolTipItem
    {
        public string Text { get; set; }
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        internal override string PlainText => SuperToolTip.StripHtml(Text);
    }

    public class ToolTipTitleItem : ToolTipItem { }

    public class ToolTipSeparatorItem : BaseToolTipItem
    {
        internal override string PlainText => null;
    }

    public class ToolTipItemCollection : IEnumerable<BaseToolTipItem>
    {
        private readonly List<BaseToolTipItem> _items = new List<BaseToolTipItem>();

        public int Count => _items.Count;
        public BaseToolTipItem this[int index] => _items[index];
        public void Add(BaseToolTipItem item) => _items.Add(item);
        public void AddSeparator() => _items.Add(new ToolTipSeparatorItem());
        public void Clear() => _items.Clear();
        public IEnumerator<BaseToolTipItem> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }

    /// <summary>A tooltip of several lines; shown as plain text (HTML tags removed) by the WinForms tooltip.</summary>
    public class SuperToolTip
    {
        public DefaultBoolean AllowHtmlText { get; set; }
        public int MaxWidth { get; set; }
        public ToolTipItemCollection Items { get; } = new ToolTipItemCollection();

        /// <summary>The lines of the tooltip as text; a separator leaves an empty line.</summary>
        public override string ToString()
        {
            var lines = Items.Select(item => item.PlainText ?? string.Empty).ToList();
            while (lines.Count > 0 && lines[lines.Count - 1].Length == 0) lines.RemoveAt(lines.Count - 1);
            return string.Join(Environment.NewLine, lines);
        }

        internal static string StripHtml(string text)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            return System.Net.WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", string.Empty));
        }
    }
}
