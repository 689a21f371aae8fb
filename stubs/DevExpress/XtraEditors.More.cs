// Stand-in for DevExpress.XtraEditors (not the vendor's code): the editors and containers the
// project uses, each a thin subclass of the matching WinForms control. Properties (a repository
// item) hold the editor's settings and are applied to the WinForms control when they change;
// EditValue/EditValueChanged are the control's own value and change event.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }
    public enum SplitFixedPanel { None, Panel1, Panel2 }

    /// <summary>Hint texts of the editors, one WinForms tooltip per control.</summary>
    internal static class EditorToolTips
    {
        private static readonly ConditionalWeakTable<Control, ToolTip> Tips = new ConditionalWeakTable<Control, ToolTip>();

        internal static string Get(Control control) => Tips.TryGetValue(control, out var tip) ? tip.GetToolTip(control) : string.Empty;

        internal static void Set(Control control, string text)
        {
            var tip = Tips.GetValue(control, key => { var created = new ToolTip(); key.Disposed += delegate { created.Dispose(); }; return created; });
            tip.SetToolTip(control, text);
            foreach (Control child in control.Controls) tip.SetToolTip(child, text);
        }

        /// <summary>The WinForms border a DevExpress border style stands for.</summary>
        internal static BorderStyle ToBorderStyle(BorderStyles style, BorderStyle whenDefault)
        {
            switch (style)
            {
                case BorderStyles.NoBorder: return BorderStyle.None;
                case BorderStyles.Style3D: return BorderStyle.Fixed3D;
                case BorderStyles.Default: return whenDefault;
                default: return BorderStyle.FixedSingle;
            }
        }

        internal static void ApplyAppearance(Control control, RepositoryItem properties)
        {
            control.ResetFont();
            control.ResetForeColor();
            control.ResetBackColor();
            properties.Appearance.ApplyTo(control);
            if (properties.ReadOnly && properties.AppearanceReadOnly.HasValues) properties.AppearanceReadOnly.ApplyTo(control);
            else if (control.ContainsFocus && properties.AppearanceFocused.HasValues) properties.AppearanceFocused.ApplyTo(control);
        }
    }

    public partial class TextEdit
    {
        private object _lastEditValue;

        /// <summary>The edited value: the text.</summary>
        [Browsable(false)]
        public virtual object EditValue
        {
            get => Text;
            set => Text = value == null ? string.Empty : Convert.ToString(value);
        }

        public event EventHandler EditValueChanged;

        protected virtual RepositoryItemTextEdit CreateProperties() => new RepositoryItemTextEdit();

        /// <summary>Applies the settings in Properties to the text box.</summary>
        protected virtual void ApplyProperties()
        {
            ReadOnly = Properties.ReadOnly;
            MaxLength = Properties.MaxLength > 0 ? Properties.MaxLength : 32767;
            UseSystemPasswordChar = Properties.UseSystemPasswordChar;
            BorderStyle = EditorToolTips.ToBorderStyle(Properties.BorderStyle, BorderStyle.Fixed3D);
            EditorToolTips.ApplyAppearance(this, Properties);
            Invalidate();
        }

        protected void RaiseEditValueChanged()
        {
            object value = EditValue;
            if (Equals(value, _lastEditValue)) return;
            _lastEditValue = value;
            EditValueChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            if (Properties.AppearanceFocused.HasValues) EditorToolTips.ApplyAppearance(this, Properties);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            if (Properties.AppearanceFocused.HasValues) EditorToolTips.ApplyAppearance(this, Properties);
        }
    }

    /// <summary>A multi-line text editor.</summary>
    public partial class MemoEdit : TextEdit
    {
        public MemoEdit()
        {
            Multiline = true;
            ApplyProperties();
        }

        public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;

        protected override RepositoryItemTextEdit CreateProperties() => new RepositoryItemMemoEdit();

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            ScrollBars = Properties.ScrollBars;
            WordWrap = Properties.WordWrap;
        }
    }

    /// <summary>A text editor with buttons inside it on the right; a click raises ButtonClick.</summary>
    public partial class ButtonEdit : TextEdit
    {
        private readonly List<Button> _shown = new List<Button>();
        private bool _defaultAdded;

        public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;

        public event ButtonPressedEventHandler ButtonClick;

        protected override RepositoryItemTextEdit CreateProperties() => new RepositoryItemButtonEdit();

        /// <summary>An editor that was given no button gets one when it is first shown.</summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!_defaultAdded && Properties.Buttons.Count == 0) Properties.Buttons.Add(new EditorButton());
            _defaultAdded = true;
            ShowButtons();
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            bool locked = Properties.ReadOnly || Properties.TextEditStyle != TextEditStyles.Standard;
            ReadOnly = locked;
            if (locked && !Properties.Appearance.Options.UseBackColor && !Properties.ReadOnly) BackColor = SystemColors.Window;
            ShowButtons();
        }

        /// <summary>Clicks the given button of this editor.</summary>
        protected virtual void OnButtonClick(EditorButton button)
        {
            Properties.RaiseButtonClick(this, button);
            ButtonClick?.Invoke(this, new ButtonPressedEventArgs(button));
        }

        private void ShowButtons()
        {
            foreach (var shown in _shown) { Controls.Remove(shown); shown.Dispose(); }
            _shown.Clear();
            foreach (var button in Properties.Buttons.Reverse())
            {
                if (!button.Visible) continue;
                var shown = new Button
                {
                    Text = button.DisplayText,
                    Dock = DockStyle.Right,
                    Width = button.Width > 0 ? button.Width : 20,
                    Enabled = button.Enabled && Enabled,
                    Padding = Padding.Empty,
                    TabStop = false,
                    Cursor = Cursors.Default
                };
                EditorButton clicked = button;
                shown.Click += delegate { OnButtonClick(clicked); };
                if (!string.IsNullOrEmpty(button.ToolTip)) EditorToolTips.Set(shown, button.ToolTip);
                Controls.Add(shown);
                _shown.Add(shown);
            }
        }
    }

    /// <summary>A colour editor: the text shows the colour, the button opens the colour dialog.</summary>
    public partial class ColorPickEdit : ButtonEdit
    {
        private Color _color = Color.Empty;

        public new RepositoryItemColorPickEdit Properties => (RepositoryItemColorPickEdit)base.Properties;

        protected override RepositoryItemTextEdit CreateProperties() => new RepositoryItemColorPickEdit { TextEditStyle = TextEditStyles.DisableTextEditor };

        public Color Color
        {
            get => _color;
            set
            {
                _color = value;
                Text = value.IsEmpty ? string.Empty : ColorTranslator.ToHtml(Color.FromArgb(value.R, value.G, value.B));
                RaiseEditValueChanged();
            }
        }

        public override object EditValue
        {
            get => _color;
            set => Color = value is Color color ? color : value == null ? Color.Empty : ColorTranslator.FromHtml(Convert.ToString(value));
        }

        protected override void OnButtonClick(EditorButton button)
        {
            base.OnButtonClick(button);
            using (var dialog = new ColorDialog { Color = _color.IsEmpty ? Color.White : _color, FullOpen = true })
            {
                if (dialog.ShowDialog(FindForm()) == DialogResult.OK) Color = dialog.Color;
            }
        }
    }

    /// <summary>A combo box editor over <see cref="ComboBox"/>; Properties.Items are its items.</summary>
    public partial class ComboBoxEdit : ComboBox, ISupportInitialize
    {
        private object _lastEditValue;
        private bool _syncing;

        public ComboBoxEdit()
        {
            Properties = CreateProperties();
            Properties.Owner = this;
            Properties.PropertiesChanged += delegate { ApplyProperties(); };
            Properties.Items.Changed += delegate { SyncItems(); };
            ApplyProperties();
        }

        public RepositoryItemComboBox Properties { get; }

        public string ToolTip { get => EditorToolTips.Get(this); set => EditorToolTips.Set(this, value); }

        /// <summary>The chosen item; with an editable text, the text when no item matches.</summary>
        [Browsable(false)]
        public virtual object EditValue
        {
            get => SelectedIndex >= 0 ? SelectedItem : DropDownStyle == ComboBoxStyle.DropDownList || Text.Length == 0 ? null : Text;
            set
            {
                int index = value == null ? -1 : Properties.Items.IndexOf(value);
                if (index < 0 && value != null)
                    index = Properties.Items.Cast<object>().ToList().FindIndex(item => Equals(Convert.ToString(item), Convert.ToString(value)));
                SelectedIndex = index;
                if (index < 0 && DropDownStyle != ComboBoxStyle.DropDownList) Text = value == null ? string.Empty : Convert.ToString(value);
                RaiseEditValueChanged();
            }
        }

        public event EventHandler EditValueChanged;

        public void BeginInit() => Properties.BeginInit();
        public void EndInit() => Properties.EndInit();

        protected virtual RepositoryItemComboBox CreateProperties() => new RepositoryItemComboBox();

        protected virtual void ApplyProperties()
        {
            DropDownStyle = Properties.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
            MaxDropDownItems = Math.Max(1, Math.Min(100, Properties.DropDownRows));
            Enabled = !Properties.ReadOnly;
            EditorToolTips.ApplyAppearance(this, Properties);
        }

        private void SyncItems()
        {
            object selected = SelectedItem;
            _syncing = true;
            try
            {
                Items.Clear();
                Items.AddRange(Properties.Items.ToArray());
                if (selected != null && Items.Contains(selected)) SelectedItem = selected;
            }
            finally { _syncing = false; }
            RaiseEditValueChanged();
        }

        protected void RaiseEditValueChanged()
        {
            if (_syncing) return;
            object value = EditValue;
            if (Equals(value, _lastEditValue)) return;
            _lastEditValue = value;
            EditValueChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            RaiseEditValueChanged();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            RaiseEditValueChanged();
        }
    }

    /// <summary>A combo box whose items carry a value and an image from Properties.SmallImages.</summary>
    public partial class ImageComboBoxEdit : ComboBoxEdit
    {
        public ImageComboBoxEdit()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        public new RepositoryItemImageComboBox Properties => (RepositoryItemImageComboBox)base.Properties;

        /// <summary>The value of the chosen item.</summary>
        public override object EditValue
        {
            get => (SelectedItem as ImageComboBoxItem)?.Value;
            set
            {
                SelectedIndex = Properties.Items.Cast<ImageComboBoxItem>().ToList().FindIndex(item => Equals(item.Value, value));
                RaiseEditValueChanged();
            }
        }

        protected override RepositoryItemComboBox CreateProperties() => new RepositoryItemImageComboBox();

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            Invalidate();
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                var item = Items[e.Index] as ImageComboBoxItem;
                int left = e.Bounds.Left + 2;
                var images = Properties.SmallImages;
                if (item != null && images != null && item.ImageIndex >= 0 && item.ImageIndex < images.Images.Count)
                {
                    Image image = images.Images[item.ImageIndex];
                    int size = Math.Min(e.Bounds.Height - 2, images.ImageSize.Height);
                    e.Graphics.DrawImage(image, new Rectangle(left, e.Bounds.Top + (e.Bounds.Height - size) / 2, size, size));
                    left += size + 4;
                }
                TextRenderer.DrawText(e.Graphics, Convert.ToString(Items[e.Index]), e.Font, new Rectangle(left, e.Bounds.Top, e.Bounds.Right - left, e.Bounds.Height),
                    e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }

    /// <summary>A check box; Properties.Caption is its text and EditValue its checked state.</summary>
    public partial class CheckEdit : CheckBox
    {
        public CheckEdit()
        {
            Properties = new RepositoryItemCheckEdit { Owner = this };
            Properties.PropertiesChanged += delegate { ApplyProperties(); };
        }

        public RepositoryItemCheckEdit Properties { get; }

        public string ToolTip { get => EditorToolTips.Get(this); set => EditorToolTips.Set(this, value); }

        [Browsable(false)]
        public object EditValue
        {
            get => Checked;
            set => Checked = value != null && value != DBNull.Value && Convert.ToBoolean(value);
        }

        public event EventHandler EditValueChanged;

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            EditValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ApplyProperties()
        {
            if (Properties.Caption != null) Text = Properties.Caption;
            AutoCheck = !Properties.ReadOnly;
            EditorToolTips.ApplyAppearance(this, Properties);
        }
    }

    /// <summary>A number editor over <see cref="NumericUpDown"/>.</summary>
    public partial class SpinEdit : NumericUpDown
    {
        public SpinEdit()
        {
            Properties = new RepositoryItemSpinEdit { Owner = this };
            Properties.PropertiesChanged += delegate { ApplyProperties(); };
            Maximum = decimal.MaxValue / 2;
            Minimum = decimal.MinValue / 2;
        }

        public RepositoryItemSpinEdit Properties { get; }

        public string ToolTip { get => EditorToolTips.Get(this); set => EditorToolTips.Set(this, value); }

        [Browsable(false)]
        public object EditValue
        {
            get => Value;
            set => Value = Math.Max(Minimum, Math.Min(Maximum, value == null || value == DBNull.Value ? 0m : Convert.ToDecimal(value)));
        }

        public event EventHandler EditValueChanged;

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            EditValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ApplyProperties()
        {
            // Only a range that is set (not both zero) limits the value.
            if (Properties.MinValue != 0 || Properties.MaxValue != 0)
            {
                Minimum = Math.Min(Properties.MinValue, Properties.MaxValue);
                Maximum = Math.Max(Properties.MinValue, Properties.MaxValue);
            }
            var mask = Regex.Match(Properties.Mask.EditMask ?? string.Empty, @"^[nNdDfF](\d+)$");
            DecimalPlaces = mask.Success ? int.Parse(mask.Groups[1].Value) : Properties.IsFloatValue ? 2 : 0;
            ThousandsSeparator = (Properties.Mask.EditMask ?? string.Empty).StartsWith("N", StringComparison.OrdinalIgnoreCase);
            ReadOnly = Properties.ReadOnly;
            InterceptArrowKeys = !Properties.ReadOnly;
            EditorToolTips.ApplyAppearance(this, Properties);
        }
    }

    /// <summary>An image box; Properties.SizeMode says how the image fits.</summary>
    public partial class PictureEdit : PictureBox, ISupportInitialize
    {
        public PictureEdit()
        {
            Properties = new RepositoryItemPictureEdit { Owner = this };
            Properties.PropertiesChanged += delegate { ApplyProperties(); };
        }

        public RepositoryItemPictureEdit Properties { get; }

        public object EditValue { get => Image; set => Image = value as Image; }

        public void BeginInit() => Properties.BeginInit();
        public void EndInit() => Properties.EndInit();

        private void ApplyProperties()
        {
            switch (Properties.SizeMode)
            {
                case PictureSizeMode.Zoom: case PictureSizeMode.Squeeze: SizeMode = PictureBoxSizeMode.Zoom; break;
                case PictureSizeMode.Stretch: case PictureSizeMode.StretchHorizontal: case PictureSizeMode.StretchVertical: SizeMode = PictureBoxSizeMode.StretchImage; break;
                default: SizeMode = PictureBoxSizeMode.Normal; break;
            }
            BorderStyle = EditorToolTips.ToBorderStyle(Properties.BorderStyle, BorderStyle.FixedSingle);
            EditorToolTips.ApplyAppearance(this, Properties);
        }
    }

    /// <summary>A push button.</summary>
    public partial class SimpleButton : Button
    {
        private BorderStyles _buttonStyle;

        public string ToolTip { get => EditorToolTips.Get(this); set => EditorToolTips.Set(this, value); }

        public AppearanceObject Appearance { get; }

        public SimpleButton()
        {
            Appearance = new AppearanceObject();
            Appearance.Changed += delegate { Appearance.ApplyTo(this); };
        }

        /// <summary>NoBorder draws a flat button without a frame.</summary>
        public BorderStyles ButtonStyle
        {
            get => _buttonStyle;
            set
            {
                _buttonStyle = value;
                FlatStyle = value == BorderStyles.NoBorder ? FlatStyle.Flat : FlatStyle.Standard;
                FlatAppearance.BorderSize = value == BorderStyles.NoBorder ? 0 : 1;
            }
        }
    }

    /// <summary>A label; sizes itself to its text (LabelAutoSizeMode), and draws HTML text without its tags.</summary>
    public partial class LabelControl : Label
    {
        private LabelAutoSizeMode _autoSizeMode;
        private bool _allowHtmlString;

        public LabelControl()
        {
            AutoSize = true;
            Appearance = new AppearanceObject();
            Appearance.Changed += delegate { ApplyAppearance(); };
        }

        public AppearanceObject Appearance { get; }

        public string ToolTip { get => EditorToolTips.Get(this); set => EditorToolTips.Set(this, value); }

        public LabelAutoSizeMode AutoSizeMode
        {
            get => _autoSizeMode;
            set
            {
                _autoSizeMode = value;
                AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal;
                FitHeight();
            }
        }

        public bool AllowHtmlString { get => _allowHtmlString; set { _allowHtmlString = value; Invalidate(); } }

        private string ShownText => _allowHtmlString ? SuperToolTip.StripHtml(Regex.Replace(Text ?? string.Empty, "<br\\s*/?>", "\n", RegexOptions.IgnoreCase)) : Text;

        private void ApplyAppearance()
        {
            Appearance.ApplyTo(this);
            if (Appearance.Options.UseTextOptions) TextAlign = Appearance.TextOptions.Alignment;
            FitHeight();
        }

        /// <summary>A label that grows downwards takes the height its wrapped text needs.</summary>
        private void FitHeight()
        {
            if (_autoSizeMode != LabelAutoSizeMode.Vertical || Width <= 0) return;
            Size needed = TextRenderer.MeasureText(ShownText, Font, new Size(Width - Padding.Horizontal, int.MaxValue), TextFormatFlags.WordBreak);
            int height = needed.Height + Padding.Vertical;
            if (Height != height) Height = height;
        }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); FitHeight(); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); FitHeight(); }
        protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); FitHeight(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!_allowHtmlString) { base.OnPaint(e); return; }
            TextRenderer.DrawText(e.Graphics, ShownText, Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.WordBreak | TextFormatFlags.Left | TextFormatFlags.Top);
        }
    }

    /// <summary>A panel with an optional border.</summary>
    public partial class PanelControl : Panel, ISupportInitialize
    {
        private BorderStyles _borderStyle;

        public PanelControl()
        {
            base.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            Appearance = new AppearanceObject();
            Appearance.Changed += delegate { Appearance.ApplyTo(this); };
        }

        public AppearanceObject Appearance { get; }

        public new BorderStyles BorderStyle
        {
            get => _borderStyle;
            set { _borderStyle = value; base.BorderStyle = EditorToolTips.ToBorderStyle(value, System.Windows.Forms.BorderStyle.FixedSingle); }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A panel with a caption over <see cref="GroupBox"/>.</summary>
    public partial class GroupControl : GroupBox, ISupportInitialize
    {
        public GroupControl()
        {
            Appearance = new AppearanceObject();
            Appearance.Changed += delegate { Appearance.ApplyTo(this); };
        }

        public AppearanceObject Appearance { get; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A panel docked to a side of its parent; the border on its inner edge can be dragged to resize it.</summary>
    public partial class SidePanel : Panel
    {
        private int _borderThickness = 1;
        private int _dragStart = -1, _widthAtStart;

        public SidePanel() { ResizeRedraw = true; DoubleBuffered = true; }

        public int BorderThickness
        {
            get => _borderThickness;
            set { _borderThickness = Math.Max(0, value); ApplyBorder(); }
        }

        /// <summary>The width of the zone along the border in which a drag resizes the panel.</summary>
        public int OverlayResizeZoneThickness { get; set; }

        public int GetBorderThickness() => _borderThickness;

        protected override void OnDockChanged(EventArgs e) { base.OnDockChanged(e); ApplyBorder(); }

        private void ApplyBorder()
        {
            Padding = Dock == DockStyle.Right ? new Padding(_borderThickness, 0, 0, 0)
                : Dock == DockStyle.Left ? new Padding(0, 0, _borderThickness, 0)
                : Dock == DockStyle.Bottom ? new Padding(0, _borderThickness, 0, 0)
                : Dock == DockStyle.Top ? new Padding(0, 0, 0, _borderThickness) : Padding.Empty;
            Invalidate();
        }

        private bool InResizeZone(Point point)
        {
            int zone = Math.Max(_borderThickness, OverlayResizeZoneThickness);
            return Dock == DockStyle.Right ? point.X < zone : Dock == DockStyle.Left && point.X >= Width - zone;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_borderThickness <= 0) return;
            Rectangle border = Dock == DockStyle.Right ? new Rectangle(0, 0, _borderThickness, Height)
                : Dock == DockStyle.Left ? new Rectangle(Width - _borderThickness, 0, _borderThickness, Height)
                : Dock == DockStyle.Bottom ? new Rectangle(0, 0, Width, _borderThickness)
                : new Rectangle(0, Height - _borderThickness, Width, _borderThickness);
            using (var brush = new SolidBrush(SystemColors.ControlDark)) e.Graphics.FillRectangle(brush, border);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && InResizeZone(e.Location)) { _dragStart = PointToScreen(e.Location).X; _widthAtStart = Width; Capture = true; return; }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_dragStart >= 0)
            {
                int delta = PointToScreen(e.Location).X - _dragStart;
                Width = Math.Max(_borderThickness + 4, _widthAtStart + (Dock == DockStyle.Right ? -delta : delta));
                return;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_dragStart >= 0) { _dragStart = -1; Capture = false; return; }
            base.OnMouseUp(e);
        }
    }

    /// <summary>A list box.</summary>
    public partial class ListBoxControl : ListBox, ISupportInitialize
    {
        public string ToolTip { get => EditorToolTips.Get(this); set => EditorToolTips.Set(this, value); }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A list of check boxes holding <see cref="CheckedListBoxItem"/>s; ItemChecking may refuse a change, ItemCheck reports it.</summary>
    public partial class CheckedListBoxControl : CheckedListBox, ISupportInitialize
    {
        public CheckedListBoxControl()
        {
            CheckOnClick = true;
            Items = new CheckedListBoxItemCollection(this);
        }

        public new CheckedListBoxItemCollection Items { get; }

        public string ToolTip { get => EditorToolTips.Get(this); set => EditorToolTips.Set(this, value); }

        public event ItemCheckingEventHandler ItemChecking;

        public new event DevExpress.XtraEditors.Controls.ItemCheckEventHandler ItemCheck;

        public void BeginInit() { }
        public void EndInit() { }

        internal ObjectCollection BaseItems => base.Items;

        protected override void OnItemCheck(System.Windows.Forms.ItemCheckEventArgs ice)
        {
            var item = ice.Index >= 0 && ice.Index < Items.Count ? Items[ice.Index] : null;
            if (item != null && !item.Enabled) { ice.NewValue = ice.CurrentValue; return; }
            if (Items.Loading) return;
            var checking = new ItemCheckingEventArgs(ice.Index, ice.NewValue, ice.CurrentValue);
            ItemChecking?.Invoke(this, checking);
            if (checking.Cancel) { ice.NewValue = ice.CurrentValue; return; }
            base.OnItemCheck(ice);
            if (item != null) item.CheckState = ice.NewValue;
            if (ice.NewValue != ice.CurrentValue)
                ItemCheck?.Invoke(this, new DevExpress.XtraEditors.Controls.ItemCheckEventArgs(ice.Index, ice.NewValue));
        }
    }

    /// <summary>The items of a <see cref="CheckedListBoxControl"/>, kept in step with the list box's own items.</summary>
    public partial class CheckedListBoxItemCollection : IEnumerable<CheckedListBoxItem>
    {
        private readonly CheckedListBoxControl _owner;
        private readonly List<CheckedListBoxItem> _items = new List<CheckedListBoxItem>();

        internal CheckedListBoxItemCollection(CheckedListBoxControl owner) { _owner = owner; }

        internal bool Loading { get; private set; }

        public int Count => _items.Count;
        public CheckedListBoxItem this[int index] => _items[index];

        public int Add(CheckedListBoxItem item)
        {
            Loading = true;
            try
            {
                _items.Add(item);
                return _owner.BaseItems.Add(item, item.CheckState);
            }
            finally { Loading = false; }
        }

        public int Add(object value, string description, CheckState state, bool enabled = true) => Add(new CheckedListBoxItem(value, description, state) { Enabled = enabled });

        public void Clear()
        {
            _items.Clear();
            _owner.BaseItems.Clear();
        }

        public IEnumerator<CheckedListBoxItem> GetEnumerator() => _items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }

    /// <summary>Two panels with a splitter; Horizontal puts them side by side.</summary>
    public partial class SplitContainerControl : SplitContainer
    {
        private SplitFixedPanel _fixedPanel = SplitFixedPanel.Panel1;

        public SplitContainerControl()
        {
            base.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            SplitterMoved += delegate { SplitterPositionChanged?.Invoke(this, EventArgs.Empty); };
        }

        public bool Horizontal
        {
            get => Orientation == Orientation.Vertical;
            set => Orientation = value ? Orientation.Vertical : Orientation.Horizontal;
        }

        public int SplitterPosition
        {
            get => SplitterDistance;
            set { if (value > 0) SplitterDistance = value; }
        }

        public new SplitFixedPanel FixedPanel
        {
            get => _fixedPanel;
            set { _fixedPanel = value; base.FixedPanel = (System.Windows.Forms.FixedPanel)(int)value; }
        }

        public event EventHandler SplitterPositionChanged;
    }

    public partial class XtraForm : Form { }

    public partial class XtraUserControl : UserControl { }

    public partial class XtraScrollableControl : ScrollableControl
    {
        public XtraScrollableControl() { AutoScroll = true; }
    }

    public static partial class WindowsFormsSettings
    {
        /// <summary>Per-monitor DPI comes from the application's own manifest/App.config here; nothing more to set.</summary>
        public static void SetPerMonitorDpiAware() { }
    }
}
