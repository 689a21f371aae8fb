// Stand-in for DevExpress.XtraLayout (not the vendor's code): a LayoutControl is a scrolling
// panel that places the controls of its items in rows. A group holds rows of items; AddItem
// starts a new row and Move puts an item beside (Left/Right) or above/below (Top/Bottom)
// another. An item's text is a label left of (or above) its control; fixed sizes come from
// MinSize/MaxSize when SizeConstraintsType is Custom, the rest of a row's width is shared.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout.Utils
{
    public enum InsertType { Top, Bottom, Left, Right }
    public enum LayoutVisibility { Always, Never, OnlyInCustomization, OnlyInRuntime }
}

namespace DevExpress.XtraLayout
{
    public enum SizeConstraintsType { Default, SupportHorzAlignment, Custom }

    public abstract partial class BaseLayoutItem
    {
        private string _text = string.Empty;
        private bool _textVisible = true;
        private LayoutVisibility _visibility;

        public string Name { get; set; }
        public string Text { get => _text; set { _text = value ?? string.Empty; Relayout(); } }
        public bool TextVisible { get => _textVisible; set { _textVisible = value; Relayout(); } }

        public LayoutVisibility Visibility
        {
            get => _visibility;
            set { _visibility = value; Relayout(); }
        }

        /// <summary>The group the item stands in.</summary>
        public LayoutControlGroup Parent { get; internal set; }

        internal virtual LayoutControl Owner => Parent?.Owner;

        internal bool IsShown => _visibility == LayoutVisibility.Always || _visibility == LayoutVisibility.OnlyInRuntime;

        /// <summary>Moves this item next to <paramref name="target"/>: on its row (Left/Right) or on a new row above or below it.</summary>
        public void Move(BaseLayoutItem target, InsertType type)
        {
            var group = target?.Parent;
            if (group == null || target == this) return;
            Parent?.Detach(this);
            group.Insert(this, target, type);
            Relayout();
        }

        internal void Relayout() => Owner?.PerformLayout();
    }

    public partial class LayoutControlItem : BaseLayoutItem
    {
        private Control _control;
        private Locations _textLocation;
        private SizeConstraintsType _sizeConstraintsType;
        private Size _minSize, _maxSize;

        public Control Control
        {
            get => _control;
            set
            {
                if (_control != null && Owner != null) Owner.Controls.Remove(_control);
                _control = value;
                Owner?.Adopt(this);
                Relayout();
            }
        }

        public Locations TextLocation { get => _textLocation; set { _textLocation = value; Relayout(); } }
        public SizeConstraintsType SizeConstraintsType { get => _sizeConstraintsType; set { _sizeConstraintsType = value; Relayout(); } }
        public Size MinSize { get => _minSize; set { _minSize = value; Relayout(); } }
        public Size MaxSize { get => _maxSize; set { _maxSize = value; Relayout(); } }

        internal bool Custom => _sizeConstraintsType == SizeConstraintsType.Custom;
    }

    /// <summary>Empty room in a layout; it takes no height.</summary>
    public partial class EmptySpaceItem : BaseLayoutItem { }

    public partial class LayoutControlGroup : BaseLayoutItem, IEnumerable<BaseLayoutItem>
    {
        private readonly List<List<BaseLayoutItem>> _rows = new List<List<BaseLayoutItem>>();
        private LayoutControl _owner;
        private bool _groupBordersVisible = true;

        internal LayoutControlGroup() { }

        internal LayoutControlGroup(LayoutControl owner) { _owner = owner; }

        internal override LayoutControl Owner => _owner ?? Parent?.Owner;

        public bool GroupBordersVisible { get => _groupBordersVisible; set { _groupBordersVisible = value; Relayout(); } }

        /// <summary>The items of this group, row by row.</summary>
        public IReadOnlyList<BaseLayoutItem> Items => _rows.SelectMany(row => row).ToList();

        internal IReadOnlyList<List<BaseLayoutItem>> Rows => _rows;

        public LayoutControlGroup AddGroup(string text)
        {
            var group = new LayoutControlGroup { Text = text };
            AddItem(group);
            return group;
        }

        public LayoutControlItem AddItem() => (LayoutControlItem)AddItem(new LayoutControlItem());

        public LayoutControlItem AddItem(string text, Control control)
        {
            var item = new LayoutControlItem { Text = text };
            AddItem(item);
            item.Control = control;
            return item;
        }

        /// <summary>Adds the item on a row of its own at the bottom of the group.</summary>
        public BaseLayoutItem AddItem(BaseLayoutItem item)
        {
            item.Parent?.Detach(item);
            item.Parent = this;
            _rows.Add(new List<BaseLayoutItem> { item });
            Owner?.AdoptAll(item);
            Relayout();
            return item;
        }

        internal void Detach(BaseLayoutItem item)
        {
            foreach (var row in _rows)
                if (row.Remove(item)) break;
            _rows.RemoveAll(row => row.Count == 0);
            item.Parent = null;
        }

        internal void Insert(BaseLayoutItem item, BaseLayoutItem target, InsertType type)
        {
            item.Parent = this;
            int rowIndex = _rows.FindIndex(row => row.Contains(target));
            var row = _rows[rowIndex];
            switch (type)
            {
                case InsertType.Left: row.Insert(row.IndexOf(target), item); break;
                case InsertType.Right: row.Insert(row.IndexOf(target) + 1, item); break;
                case InsertType.Top: _rows.Insert(rowIndex, new List<BaseLayoutItem> { item }); break;
                default: _rows.Insert(rowIndex + 1, new List<BaseLayoutItem> { item }); break;
            }
            Owner?.AdoptAll(item);
        }

        public IEnumerator<BaseLayoutItem> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class LayoutControl : Panel, ISupportInitialize
    {
        private const int Spacing = 4;
        private readonly Dictionary<BaseLayoutItem, Label> _labels = new Dictionary<BaseLayoutItem, Label>();
        private int _updateCount;

        public LayoutControl()
        {
            Root = new LayoutControlGroup(this) { GroupBordersVisible = false };
        }

        public LayoutControlGroup Root { get; }

        public void BeginUpdate() { _updateCount++; SuspendLayout(); }

        public void EndUpdate()
        {
            if (_updateCount > 0) _updateCount--;
            ResumeLayout(false);
            if (_updateCount == 0) PerformLayout();
        }

        public void BeginInit() => BeginUpdate();
        public void EndInit() => EndUpdate();

        /// <summary>Puts the item's control (and those of a group's items) on this panel.</summary>
        internal void AdoptAll(BaseLayoutItem item)
        {
            if (item is LayoutControlItem controlItem) Adopt(controlItem);
            if (item is LayoutControlGroup group) foreach (var child in group.Items) AdoptAll(child);
        }

        internal void Adopt(LayoutControlItem item)
        {
            if (item.Control != null && item.Control.Parent != this) Controls.Add(item.Control);
        }

        private Label LabelOf(BaseLayoutItem item, bool caption)
        {
            if (!_labels.TryGetValue(item, out var label))
            {
                label = new Label { AutoSize = false, TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true };
                if (caption) label.Font = new Font(Font, FontStyle.Bold);
                _labels[item] = label;
                Controls.Add(label);
            }
            label.Text = item.Text;
            return label;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (_updateCount > 0 || Root == null) return;
            foreach (var label in _labels.Values) label.Visible = false;
            int width = ClientSize.Width - Padding.Horizontal - (VerticalScroll.Visible ? 0 : SystemInformation.VerticalScrollBarWidth);
            Arrange(Root, Padding.Left + AutoScrollPosition.X, Padding.Top + AutoScrollPosition.Y, Math.Max(50, width), true);
        }

        /// <summary>Places the rows of a group from (x, y) in the given width; returns the height used.</summary>
        private int Arrange(LayoutControlGroup group, int x, int y, int width, bool shown)
        {
            int top = y;
            if (shown && group != Root && group.GroupBordersVisible && group.TextVisible && group.Text.Length > 0)
            {
                var caption = LabelOf(group, true);
                caption.SetBounds(x, y, width, caption.PreferredHeight + 2);
                caption.Visible = true;
                y += caption.Height + Spacing;
                x += 8;
                width -= 8;
            }
            int textWidth = group.Items.OfType<LayoutControlItem>()
                .Where(i => i.TextVisible && i.Text.Length > 0 && i.TextLocation != Locations.Top)
                .Select(i => TextRenderer.MeasureText(i.Text, Font).Width + 6).DefaultIfEmpty(0).Max();
            foreach (var row in group.Rows)
            {
                var items = row.Where(i => i.IsShown && shown).ToList();
                foreach (var hidden in row.Where(i => !items.Contains(i))) Hide(hidden);
                if (items.Count == 0) continue;
                int fixedWidth = items.Sum(i => FixedWidth(i) ?? 0) + Spacing * (items.Count - 1);
                int flexible = items.Count(i => FixedWidth(i) == null);
                int share = flexible == 0 ? 0 : Math.Max(20, (width - fixedWidth) / flexible);
                int left = x, rowHeight = 0;
                foreach (var item in items)
                {
                    int itemWidth = FixedWidth(item) ?? share;
                    int height = Place(item, left, y, itemWidth, textWidth);
                    rowHeight = Math.Max(rowHeight, height);
                    left += itemWidth + Spacing;
                }
                if (rowHeight > 0) y += rowHeight + Spacing;
            }
            return y - top;
        }

        private static int? FixedWidth(BaseLayoutItem item) =>
            item is LayoutControlItem control && control.Custom && control.MaxSize.Width > 0 ? Math.Max(control.MinSize.Width, control.MaxSize.Width) : (int?)null;

        private int Place(BaseLayoutItem item, int x, int y, int width, int textWidth)
        {
            if (item is LayoutControlGroup group) return Arrange(group, x, y, width, true);
            if (!(item is LayoutControlItem controlItem)) return 0;
            int labelHeight = 0, labelWidth = 0;
            bool hasText = controlItem.TextVisible && controlItem.Text.Length > 0;
            if (hasText)
            {
                var label = LabelOf(controlItem, false);
                label.Visible = true;
                if (controlItem.TextLocation == Locations.Top)
                {
                    label.SetBounds(x, y, width, label.PreferredHeight);
                    labelHeight = label.Height + 2;
                }
                else labelWidth = textWidth;
            }
            var control = controlItem.Control;
            if (control == null) return labelHeight;
            control.Visible = true;
            control.SetBounds(x + labelWidth, y + labelHeight, Math.Max(10, width - labelWidth), control.Height);
            int height = control.Height;
            if (controlItem.Custom)
            {
                if (controlItem.MaxSize.Height > 0) height = Math.Min(height, controlItem.MaxSize.Height);
                height = Math.Max(height, controlItem.MinSize.Height);
                control.Height = height;
            }
            if (hasText && labelWidth > 0) _labels[controlItem].SetBounds(x, y + labelHeight, labelWidth, Math.Max(height, 20));
            return labelHeight + height;
        }

        private void Hide(BaseLayoutItem item)
        {
            if (item is LayoutControlItem controlItem && controlItem.Control != null) controlItem.Control.Visible = false;
            if (item is LayoutControlGroup group) foreach (var child in group.Items) Hide(child);
        }
    }
}
