// Stand-in for the DevExpress tile control (not the vendor's code): groups of tiles laid out in
// columns on a scrolling panel; each tile is a flat WinForms button that raises ItemClick.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public enum TileItemSize { Default, Small, Medium, Wide, Large }
    public enum TileItemContentAlignment { Default, TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight, Manual }
    public enum TileItemImageScaleMode { Default, NoScale, Stretch, ZoomInside, ZoomOutside }
    public enum TileControlScrollMode { Default, None, ScrollBar, ScrollButtons, Auto }

    public class TileItemEventArgs : EventArgs
    {
        public TileItemEventArgs(TileItem item) { Item = item; }
        public TileItem Item { get; }
    }

    public delegate void TileItemClickEventHandler(object sender, TileItemEventArgs e);

    /// <summary>The appearances of a tile in its states.</summary>
    public class TileItemAppearances
    {
        public AppearanceObject Normal { get; } = new AppearanceObject();
        public AppearanceObject Hovered { get; } = new AppearanceObject();
        public AppearanceObject Pressed { get; } = new AppearanceObject();
        public AppearanceObject Selected { get; } = new AppearanceObject();
    }

    public partial class TileItem
    {
        public string Text { get; set; }
        public object Tag { get; set; }
        public TileItemSize ItemSize { get; set; }
        public TileItemContentAlignment TextAlignment { get; set; }
        public TileItemContentAlignment ImageAlignment { get; set; }
        public TileItemImageScaleMode ImageScaleMode { get; set; }
        public ImageOptions ImageOptions { get; } = new ImageOptions();

        public event TileItemClickEventHandler ItemClick;

        /// <summary>Clicks the tile.</summary>
        public void PerformClick() => ItemClick?.Invoke(this, new TileItemEventArgs(this));
    }

    public partial class TileGroup
    {
        public TileGroup() { Items = new TileItemCollection(this); }

        public string Text { get; set; }
        public TileItemCollection Items { get; }
        internal TileControl Control { get; set; }
    }

    public partial class TileItemCollection : IEnumerable<TileItem>
    {
        private readonly TileGroup _group;
        private readonly List<TileItem> _items = new List<TileItem>();

        internal TileItemCollection(TileGroup group) { _group = group; }

        public int Count => _items.Count;
        public TileItem this[int index] => _items[index];
        public void Add(TileItem item) { _items.Add(item); _group.Control?.Rebuild(); }
        public void Clear() { _items.Clear(); _group.Control?.Rebuild(); }
        public IEnumerator<TileItem> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }

    public partial class TileGroupCollection : IEnumerable<TileGroup>
    {
        private readonly TileControl _owner;
        private readonly List<TileGroup> _groups = new List<TileGroup>();

        internal TileGroupCollection(TileControl owner) { _owner = owner; }

        public int Count => _groups.Count;
        public TileGroup this[int index] => _groups[index];

        public void Add(TileGroup group)
        {
            group.Control = _owner;
            _groups.Add(group);
            _owner.Rebuild();
        }

        public void Clear()
        {
            foreach (var group in _groups) group.Control = null;
            _groups.Clear();
            _owner.Rebuild();
        }

        public IEnumerator<TileGroup> GetEnumerator() => _groups.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _groups.GetEnumerator();
    }

    /// <summary>Tiles in labelled groups, ColumnCount tiles of ItemSize pixels to a row.</summary>
    public partial class TileControl : Panel
    {
        public TileControl()
        {
            AutoScroll = true;
            Groups = new TileGroupCollection(this);
            AppearanceGroupText.Changed += delegate { Rebuild(); };
            AppearanceItem.Normal.Changed += delegate { Rebuild(); };
        }

        public TileGroupCollection Groups { get; }
        public TileItemAppearances AppearanceItem { get; } = new TileItemAppearances();
        public AppearanceObject AppearanceGroupText { get; } = new AppearanceObject();
        public bool AllowDrag { get; set; }
        public bool AllowSelectedItem { get; set; }
        public int ColumnCount { get; set; }
        public int IndentBetweenGroups { get; set; } = 20;
        public int IndentBetweenItems { get; set; } = 8;
        public int ItemSize { get; set; } = 120;
        public int MaxId { get; set; }
        public Orientation Orientation { get; set; } = Orientation.Vertical;
        public TileControlScrollMode ScrollMode { get; set; }
        public bool ShowGroupText { get; set; }

        internal void Rebuild()
        {
            SuspendLayout();
            foreach (Control old in new List<Control>(Controls.Cast())) { Controls.Remove(old); old.Dispose(); }
            int x0 = Padding.Left, y = Padding.Top - VerticalScroll.Value;
            int columns = ColumnCount > 0 ? ColumnCount : Math.Max(1, (ClientSize.Width - Padding.Horizontal + IndentBetweenItems) / (ItemSize + IndentBetweenItems));
            foreach (var group in Groups)
            {
                if (ShowGroupText && !string.IsNullOrEmpty(group.Text))
                {
                    var caption = new Label { Text = group.Text, AutoSize = true, Location = new Point(x0, y), BackColor = Color.Transparent };
                    AppearanceGroupText.ApplyTo(caption);
                    Controls.Add(caption);
                    y += caption.PreferredHeight + 6;
                }
                int column = 0;
                foreach (var item in group.Items)
                {
                    int span = item.ItemSize == TileItemSize.Wide || item.ItemSize == TileItemSize.Large ? 2 : 1;
                    if (column + span > columns && column > 0) { column = 0; y += ItemSize + IndentBetweenItems; }
                    Controls.Add(CreateTile(item, new Rectangle(x0 + column * (ItemSize + IndentBetweenItems), y, span * ItemSize + (span - 1) * IndentBetweenItems, ItemSize)));
                    column += span;
                }
                if (column > 0) y += ItemSize + IndentBetweenItems;
                y += IndentBetweenGroups;
            }
            ResumeLayout(true);
        }

        private Button CreateTile(TileItem item, Rectangle bounds)
        {
            var normal = AppearanceItem.Normal;
            var hovered = AppearanceItem.Hovered;
            var tile = new Button
            {
                Bounds = bounds,
                Text = item.Text,
                FlatStyle = FlatStyle.Flat,
                TextImageRelation = TextImageRelation.ImageAboveText,
                TextAlign = ContentAlignment.BottomCenter,
                ImageAlign = ContentAlignment.MiddleCenter,
                Image = item.ImageOptions.GetImage(new Size(32, 32)),
                Tag = item
            };
            normal.ApplyTo(tile);
            if (!normal.BorderColor.IsEmpty) tile.FlatAppearance.BorderColor = normal.BorderColor;
            if (!hovered.BackColor.IsEmpty) tile.FlatAppearance.MouseOverBackColor = hovered.BackColor;
            tile.MouseEnter += delegate { if (!hovered.BorderColor.IsEmpty) tile.FlatAppearance.BorderColor = hovered.BorderColor; };
            tile.MouseLeave += delegate { if (!normal.BorderColor.IsEmpty) tile.FlatAppearance.BorderColor = normal.BorderColor; };
            tile.Click += delegate { item.PerformClick(); };
            return tile;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (ColumnCount <= 0 && Groups.Count > 0) Rebuild();
        }
    }

    internal static class ControlCollectionExtensions
    {
        internal static IEnumerable<Control> Cast(this Control.ControlCollection controls)
        {
            foreach (Control control in controls) yield return control;
        }
    }
}
