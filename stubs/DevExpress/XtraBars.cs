// Stand-in for DevExpress.XtraBars (not the vendor's code): bar items shown as WinForms
// ToolStrip items. A BarManager puts each Bar on the form as a ToolStrip (the status bar as a
// StatusStrip) inside the BarDockControl on the bar's side. Every link of an item gets its own
// ToolStripItem, kept up to date when the item's caption, hint, image, visibility or state
// changes; clicking one raises the item's ItemClick. Drop-down buttons open a PopupMenu as a
// menu or a PopupControlContainer as a drop-down panel. The skin items list the skin names and
// palettes of the stand-in's SkinManager and set them on UserLookAndFeel.Default.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum BarItemLinkAlignment { Default, Left, Right }
    public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
    public enum BarButtonStyle { Default, DropDown, Check, CheckDropDown }
    [Flags] public enum BarCanDockStyle { None = 0, Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemCancelEventArgs : CancelEventArgs
    {
        public ItemCancelEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }

    public delegate void ItemCancelEventHandler(object sender, ItemCancelEventArgs e);

    /// <summary>Something that shows a list of item links (a bar, a menu, a sub-menu, a title bar).</summary>
    internal interface ILinksOwner
    {
        void LinksChanged();
    }

    /// <summary>An item placed in a bar or menu.</summary>
    public partial class BarItemLink : IDisposable
    {
        private bool _beginGroup;

        internal BarItemLink(BarItemLinkCollection links, BarItem item) { Links = links; Item = item; }

        public BarItem Item { get; }
        internal BarItemLinkCollection Links { get; private set; }

        /// <summary>A separator stands before this link.</summary>
        public bool BeginGroup { get => _beginGroup; set { _beginGroup = value; Links?.OnChanged(); } }

        /// <summary>Removes the link from its bar or menu.</summary>
        public void Dispose() => Links?.Remove(this);

        internal void Detach() { Links = null; Item.Links.Remove(this); }
    }

    public partial class BarItemLinkCollection : IEnumerable<BarItemLink>
    {
        private readonly ILinksOwner _owner;
        private readonly List<BarItemLink> _links = new List<BarItemLink>();

        internal BarItemLinkCollection(ILinksOwner owner) { _owner = owner; }

        public int Count => _links.Count;
        public BarItemLink this[int index] => _links[index];

        public BarItemLink Add(BarItem item) => Add(item, false);

        public BarItemLink Add(BarItem item, bool beginGroup)
        {
            var link = new BarItemLink(this, item);
            item.Links.Add(link);
            _links.Add(link);
            if (beginGroup) link.BeginGroup = true; else OnChanged();
            return link;
        }

        public void Remove(BarItemLink link)
        {
            if (!_links.Remove(link)) return;
            link.Detach();
            OnChanged();
        }

        public void Clear()
        {
            foreach (var link in _links.ToList()) link.Detach();
            _links.Clear();
            OnChanged();
        }

        internal void OnChanged() => _owner.LinksChanged();

        public IEnumerator<BarItemLink> GetEnumerator() => _links.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _links.GetEnumerator();

        /// <summary>Fills a strip with one ToolStripItem per link (a separator before a group).</summary>
        internal void Fill(ToolStripItemCollection target, bool inMenu)
        {
            foreach (ToolStripItem old in target.Cast<ToolStripItem>().ToList()) { BarItem.Forget(old); old.Dispose(); }
            target.Clear();
            var views = new List<ToolStripItem>();
            foreach (var link in _links)
            {
                if (link.BeginGroup && views.Count > 0) views.Add(new ToolStripSeparator { Alignment = link.Item.Alignment == BarItemLinkAlignment.Right ? ToolStripItemAlignment.Right : ToolStripItemAlignment.Left });
                views.Add(link.Item.CreateView(link, inMenu));
            }
            // A ToolStrip lays right-aligned items from the right edge; the links keep their left-to-right order.
            target.AddRange(views.Where(view => view.Alignment != ToolStripItemAlignment.Right).ToArray());
            target.AddRange(Enumerable.Reverse(views.Where(view => view.Alignment == ToolStripItemAlignment.Right)).ToArray());
        }
    }

    /// <summary>The item as the designer stored it on a bar; applied to the bar's links by the manager.</summary>
    public partial class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) : this(item, false) { }
        public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
        public BarItem Item { get; }
        public bool BeginGroup { get; }
    }

    public partial class LinksInfo : IEnumerable<LinkPersistInfo>
    {
        private readonly List<LinkPersistInfo> _items = new List<LinkPersistInfo>();

        public int Count => _items.Count;
        public void Add(LinkPersistInfo info) => _items.Add(info);
        public void AddRange(LinkPersistInfo[] infos) => _items.AddRange(infos);
        public void Clear() => _items.Clear();
        public IEnumerator<LinkPersistInfo> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }

    /// <summary>An item of the bars: its caption, hint, image and state, shown by every link to it.</summary>
    public partial class BarItem : Component
    {
        private static readonly Dictionary<ToolStripItem, BarItem> Owners = new Dictionary<ToolStripItem, BarItem>();

        private readonly List<ToolStripItem> _views = new List<ToolStripItem>();
        private string _caption = string.Empty, _hint;
        private bool _enabled = true;
        private BarItemVisibility _visibility;
        private BarItemLinkAlignment _alignment;
        private BarItemPaintStyle _paintStyle;
        private SuperToolTip _superTip;
        private BarManager _manager;

        public BarItem()
        {
            ImageOptions.Changed += delegate { UpdateViews(); };
        }

        public BarItem(BarManager manager, string caption) : this()
        {
            _caption = caption ?? string.Empty;
            Manager = manager;
            manager?.Items.Add(this);
        }

        public string Name { get; set; }
        public int Id { get; set; }
        public object Tag { get; set; }
        public ImageOptions ImageOptions { get; } = new ImageOptions();

        public BarManager Manager { get => _manager; set => _manager = value; }

        public string Caption { get => _caption; set { _caption = value ?? string.Empty; UpdateViews(); } }
        public string Hint { get => _hint; set { _hint = value; UpdateViews(); } }
        public SuperToolTip SuperTip { get => _superTip; set { _superTip = value; UpdateViews(); } }
        public bool Enabled { get => _enabled; set { _enabled = value; UpdateViews(); } }
        public BarItemVisibility Visibility { get => _visibility; set { _visibility = value; UpdateViews(); } }
        public BarItemLinkAlignment Alignment { get => _alignment; set { _alignment = value; UpdateViews(); } }
        public BarItemPaintStyle PaintStyle { get => _paintStyle; set { _paintStyle = value; UpdateViews(); } }

        /// <summary>The links that show this item.</summary>
        internal List<BarItemLink> Links { get; } = new List<BarItemLink>();

        public event ItemClickEventHandler ItemClick;

        /// <summary>Clicks the item, as a click on one of its links does.</summary>
        public void PerformClick() => OnClick(Links.FirstOrDefault());

        internal virtual void OnClick(BarItemLink link)
        {
            if (_enabled) ItemClick?.Invoke(this, new ItemClickEventArgs(this, link));
        }

        /// <summary>Makes the ToolStripItem that shows this item for one link.</summary>
        internal ToolStripItem CreateView(BarItemLink link, bool inMenu)
        {
            ToolStripItem view = CreateToolStripItem(link, inMenu);
            _views.Add(view);
            Owners[view] = this;
            UpdateView(view);
            return view;
        }

        internal static void Forget(ToolStripItem view)
        {
            if (Owners.TryGetValue(view, out var item)) { item._views.Remove(view); Owners.Remove(view); }
            if (view is ToolStripDropDownItem dropDown)
                foreach (ToolStripItem child in dropDown.DropDownItems) Forget(child);
        }

        internal virtual ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripItem view = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
            view.Click += delegate { OnClick(link); };
            return view;
        }

        internal void UpdateViews()
        {
            foreach (var view in _views.ToList()) UpdateView(view);
        }

        /// <summary>Shows the item's state on a ToolStripItem. An SVG image of the stand-in is blank, so
        /// an item whose only picture is an SVG image keeps its caption visible.</summary>
        internal virtual void UpdateView(ToolStripItem view)
        {
            view.Text = _caption;
            view.Name = Name;
            view.Enabled = _enabled;
            view.Available = _visibility != BarItemVisibility.Never && _visibility != BarItemVisibility.OnlyInCustomizing;
            view.Alignment = _alignment == BarItemLinkAlignment.Right ? ToolStripItemAlignment.Right : ToolStripItemAlignment.Left;
            string tip = _superTip?.ToString();
            view.ToolTipText = string.IsNullOrEmpty(tip) ? _hint : tip;
            view.Image = ImageOptions.GetImage(new Size(16, 16));
            bool realImage = ImageOptions.Image != null;
            switch (_paintStyle)
            {
                case BarItemPaintStyle.Caption:
                case BarItemPaintStyle.CaptionInMenu:
                    view.DisplayStyle = view.Owner is ToolStripDropDownMenu ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Text;
                    break;
                case BarItemPaintStyle.CaptionGlyph:
                    view.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    break;
                default:
                    view.DisplayStyle = view.Image == null || !realImage || view.Owner is ToolStripDropDownMenu ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var link in Links.ToList()) link.Dispose();
                _manager?.Items.Remove(this);
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>A button; with ButtonStyle DropDown it opens its DropDownControl (a PopupMenu or a PopupControlContainer).</summary>
    public partial class BarButtonItem : BarItem
    {
        public BarButtonItem() { }
        public BarButtonItem(BarManager manager, string caption) : base(manager, caption) { }

        public BarButtonStyle ButtonStyle { get; set; }
        public bool ActAsDropDown { get; set; }
        public Component DropDownControl { get; set; }

        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            bool dropDown = ButtonStyle == BarButtonStyle.DropDown && DropDownControl != null;
            if (!dropDown) return base.CreateToolStripItem(link, inMenu);
            ToolStripDropDownItem view;
            if (inMenu) view = new ToolStripMenuItem();
            else if (ActAsDropDown) view = new ToolStripDropDownButton();
            else
            {
                var split = new ToolStripSplitButton();
                split.ButtonClick += delegate { OnClick(link); };
                view = split;
            }
            if (DropDownControl is PopupMenu menu) view.DropDown = menu.CreateDropDown();
            else if (DropDownControl is PopupControlContainer container) view.DropDown = container.CreateDropDown();
            return view;
        }
    }

    /// <summary>A caption in a bar (a status text).</summary>
    public partial class BarStaticItem : BarItem
    {
        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripItem view = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripStatusLabel { Spring = false };
            view.Click += delegate { OnClick(link); };
            return view;
        }
    }

    /// <summary>A sub-menu: its item links open below it.</summary>
    public partial class BarSubItem : BarItem, ILinksOwner
    {
        private readonly List<ToolStripDropDownItem> _menus = new List<ToolStripDropDownItem>();

        public BarSubItem() { ItemLinks = new BarItemLinkCollection(this); }
        public BarSubItem(BarManager manager, string caption) : base(manager, caption) { ItemLinks = new BarItemLinkCollection(this); }

        public BarItemLinkCollection ItemLinks { get; }

        public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);

        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripDropDownItem view = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            _menus.Add(view);
            view.Disposed += delegate { _menus.Remove(view); };
            view.DropDownOpening += delegate { OnClick(link); };
            ItemLinks.Fill(view.DropDownItems, true);
            return view;
        }

        void ILinksOwner.LinksChanged()
        {
            foreach (var menu in _menus.ToList()) ItemLinks.Fill(menu.DropDownItems, true);
        }
    }

    /// <summary>An editor in a bar: a progress bar or a search box, from Edit.</summary>
    public partial class BarEditItem : BarItem
    {
        private readonly List<Control> _editors = new List<Control>();
        private object _editValue;
        private int _editWidth = 100;

        public RepositoryItem Edit { get; set; }
        public int EditWidth { get => _editWidth; set { _editWidth = value; foreach (var editor in _editors) editor.Width = value; } }

        public object EditValue
        {
            get => _editValue;
            set { _editValue = value; foreach (var editor in _editors) Show(editor); }
        }

        /// <summary>Raised before the editor takes the focus; Cancel keeps it from being edited.</summary>
        public event ItemCancelEventHandler ShowingEditor;

        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            Control editor;
            if (Edit is RepositoryItemProgressBar bar) editor = new ProgressBarControl(bar);
            else
            {
                var text = new TextEdit { TabStop = false };
                if (Edit is RepositoryItemTextEdit textProperties)
                {
                    text.Properties.NullValuePrompt = textProperties.NullValuePrompt;
                    text.Properties.NullValuePromptShowForEmptyValue = textProperties.NullValuePromptShowForEmptyValue;
                }
                text.EditValueChanged += delegate { _editValue = text.EditValue; };
                text.Enter += delegate
                {
                    var args = new ItemCancelEventArgs(this, link);
                    ShowingEditor?.Invoke(this, args);
                    if (args.Cancel && text.FindForm() is Form form) form.BeginInvoke((Action)(() => { if (!form.IsDisposed) form.ActiveControl = null; }));
                };
                editor = text;
            }
            editor.Width = _editWidth;
            _editors.Add(editor);
            editor.Disposed += delegate { _editors.Remove(editor); };
            Show(editor);
            return new EditorHost(editor, this);
        }

        internal override void UpdateView(ToolStripItem view)
        {
            string caption = Caption;
            base.UpdateView(view);
            view.Text = string.Empty;
            if (view is ToolStripControlHost host) EditorToolTipText(host.Control, string.IsNullOrEmpty(Hint) ? caption : Hint);
        }

        /// <summary>Holds the editor in the bar at EditWidth.</summary>
        private sealed class EditorHost : ToolStripControlHost
        {
            private readonly BarEditItem _item;

            internal EditorHost(Control editor, BarEditItem item) : base(editor) { _item = item; }

            public override Size GetPreferredSize(Size constrainingSize) => new Size(_item.EditWidth, Math.Max(20, Control.PreferredSize.Height));
        }

        private static void EditorToolTipText(Control control, string text)
        {
            if (control is TextEdit edit) edit.ToolTip = text;
        }

        private void Show(Control editor)
        {
            if (editor is ProgressBarControl bar) bar.EditValue = _editValue;
            else if (editor is TextEdit text && !text.Focused) text.EditValue = _editValue;
        }
    }

    /// <summary>Lists the registered skins; choosing one sets it on UserLookAndFeel.Default.</summary>
    public partial class SkinDropDownButtonItem : BarItem
    {
        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripDropDownItem view = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            view.DropDownItems.Add(new ToolStripMenuItem());
            view.DropDownOpening += delegate
            {
                view.DropDownItems.Clear();
                foreach (var skin in SkinManager.Default.Skins)
                {
                    string name = skin.SkinName;
                    var choice = new ToolStripMenuItem(name) { Checked = name == UserLookAndFeel.Default.SkinName };
                    choice.Click += delegate { UserLookAndFeel.Default.SetSkinStyle(name); };
                    view.DropDownItems.Add(choice);
                }
            };
            return view;
        }
    }

    /// <summary>Lists the palettes of the current skin; choosing one sets it on UserLookAndFeel.Default.</summary>
    public partial class SkinPaletteDropDownButtonItem : BarItem
    {
        internal override ToolStripItem CreateToolStripItem(BarItemLink link, bool inMenu)
        {
            ToolStripDropDownItem view = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            view.DropDownItems.Add(new ToolStripMenuItem());
            view.DropDownOpening += delegate
            {
                view.DropDownItems.Clear();
                var lookAndFeel = UserLookAndFeel.Default;
                var palettes = SkinManager.Default.Skins[lookAndFeel.SkinName]?.Palettes ?? new string[0];
                foreach (string palette in palettes)
                {
                    string name = palette;
                    var choice = new ToolStripMenuItem(name) { Checked = name == lookAndFeel.ActiveSvgPaletteName || (name == palettes[0] && lookAndFeel.ActiveSvgPaletteName.Length == 0) };
                    choice.Click += delegate { lookAndFeel.SetSkinStyle(lookAndFeel.SkinName, name); };
                    view.DropDownItems.Add(choice);
                }
                if (view.DropDownItems.Count == 0) view.DropDownItems.Add(new ToolStripMenuItem("(" + lookAndFeel.SkinName + ")") { Enabled = false });
            };
            return view;
        }
    }

    public class OptionsBar
    {
        public bool AllowQuickCustomization { get; set; } = true;
        public bool DrawDragBorder { get; set; } = true;
        public bool UseWholeRow { get; set; }
        public bool MultiLine { get; set; }
    }

    /// <summary>A bar: a ToolStrip (the manager's status bar a StatusStrip) showing its item links.</summary>
    public partial class Bar : ILinksOwner
    {
        private ToolStrip _strip;

        public Bar() { ItemLinks = new BarItemLinkCollection(this); }

        public Bar(BarManager manager, string name) : this()
        {
            BarName = name;
            Text = name;
            manager?.Bars.Add(this);
        }

        public string BarName { get; set; }
        public string Text { get; set; }
        public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;
        public BarDockStyle DockStyle { get; set; } = BarDockStyle.Top;
        public BarItemLinkCollection ItemLinks { get; }
        public LinksInfo LinksPersistInfo { get; } = new LinksInfo();
        public OptionsBar OptionsBar { get; } = new OptionsBar();
        public BarManager Manager { get; internal set; }
        public bool Visible { get; set; } = true;

        public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);

        /// <summary>The strip that shows this bar, made on first use.</summary>
        internal ToolStrip Strip
        {
            get
            {
                if (_strip != null) return _strip;
                bool status = Manager?.StatusBar == this;
                _strip = status ? new StatusStrip { SizingGrip = false, LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow } : new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
                _strip.Name = BarName;
                _strip.Text = Text;
                _strip.ShowItemToolTips = true;
                _strip.Dock = DockStyle == BarDockStyle.Bottom ? System.Windows.Forms.DockStyle.Bottom
                    : DockStyle == BarDockStyle.Left ? System.Windows.Forms.DockStyle.Left
                    : DockStyle == BarDockStyle.Right ? System.Windows.Forms.DockStyle.Right : System.Windows.Forms.DockStyle.Top;
                ItemLinks.Fill(_strip.Items, false);
                return _strip;
            }
        }

        void ILinksOwner.LinksChanged()
        {
            if (_strip != null) ItemLinks.Fill(_strip.Items, false);
        }
    }

    public partial class Bars : IEnumerable<Bar>
    {
        private readonly BarManager _manager;
        private readonly List<Bar> _bars = new List<Bar>();

        internal Bars(BarManager manager) { _manager = manager; }

        public int Count => _bars.Count;
        public Bar this[int index] => _bars[index];
        public Bar this[string name] => _bars.FirstOrDefault(bar => bar.BarName == name);

        public void Add(Bar bar)
        {
            bar.Manager = _manager;
            _bars.Add(bar);
            _manager.Install();
        }

        public void AddRange(Bar[] bars) { foreach (var bar in bars) Add(bar); }
        public IEnumerator<Bar> GetEnumerator() => _bars.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _bars.GetEnumerator();
    }

    public partial class BarManagerItems : IEnumerable<BarItem>
    {
        private readonly BarManager _manager;
        private readonly List<BarItem> _items = new List<BarItem>();

        internal BarManagerItems(BarManager manager) { _manager = manager; }

        public int Count => _items.Count;
        public BarItem this[int index] => _items[index];

        public void Add(BarItem item)
        {
            if (_items.Contains(item)) return;
            item.Manager = _manager;
            _items.Add(item);
        }

        public void AddRange(BarItem[] items) { foreach (var item in items) Add(item); }
        public void Remove(BarItem item) => _items.Remove(item);
        public IEnumerator<BarItem> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }

    public partial class RepositoryItemCollection : IEnumerable<RepositoryItem>
    {
        private readonly List<RepositoryItem> _items = new List<RepositoryItem>();

        public int Count => _items.Count;
        public void Add(RepositoryItem item) => _items.Add(item);
        public void AddRange(RepositoryItem[] items) => _items.AddRange(items);
        public IEnumerator<RepositoryItem> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }

    public partial class BarDockControls : IEnumerable<BarDockControl>
    {
        private readonly BarManager _manager;
        private readonly List<BarDockControl> _controls = new List<BarDockControl>();

        internal BarDockControls(BarManager manager) { _manager = manager; }

        public int Count => _controls.Count;
        public BarDockControl this[int index] => _controls[index];

        public void Add(BarDockControl control)
        {
            _controls.Add(control);
            control.Manager = _manager;
        }

        public IEnumerator<BarDockControl> GetEnumerator() => _controls.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _controls.GetEnumerator();
    }

    /// <summary>The side of the form where bars dock; it takes the height (or width) of the bars in it.</summary>
    public partial class BarDockControl : Panel
    {
        public BarDockControl() { CausesValidation = false; Size = Size.Empty; }

        public BarManager Manager { get; set; }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            e.Control.SizeChanged += delegate { Fit(); };
            Fit();
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            Fit();
        }

        protected override void OnDockChanged(EventArgs e)
        {
            base.OnDockChanged(e);
            Fit();
        }

        private void Fit()
        {
            bool vertical = Dock == DockStyle.Left || Dock == DockStyle.Right;
            int size = Controls.Cast<Control>().Sum(c => vertical ? c.Width : c.Height);
            if (vertical) Width = size; else Height = size;
        }
    }

    /// <summary>Holds the bars and items of a form and puts the bars on it.</summary>
    public partial class BarManager : Component, ISupportInitialize
    {
        private Control _form;
        private int _initCount;

        public BarManager()
        {
            Bars = new Bars(this);
            Items = new BarManagerItems(this);
            DockControls = new BarDockControls(this);
        }

        public BarManager(IContainer container) : this() { container?.Add(this); }

        public Bars Bars { get; }
        public BarManagerItems Items { get; }
        public BarDockControls DockControls { get; }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public int MaxItemId { get; set; }
        public Bar StatusBar { get; set; }
        public Bar MainMenu { get; set; }

        public Control Form
        {
            get => _form;
            set { _form = value; Install(); }
        }

        public void BeginInit() => _initCount++;

        public void EndInit()
        {
            if (_initCount > 0 && --_initCount == 0) Install();
        }

        /// <summary>Puts each bar's strip into the dock control on its side (or on the form itself).</summary>
        internal void Install()
        {
            if (_initCount > 0 || _form == null) return;
            foreach (var bar in Bars)
            {
                if (bar.ItemLinks.Count == 0)
                    foreach (var info in bar.LinksPersistInfo) bar.ItemLinks.Add(info.Item, info.BeginGroup);
                ToolStrip strip = bar.Strip;
                Control target = DockControls.FirstOrDefault(dock => dock.Dock == strip.Dock) ?? _form;
                if (strip.Parent != target) target.Controls.Add(strip);
                strip.Visible = bar.Visible;
            }
        }
    }

    /// <summary>A menu of item links, shown as a WinForms context menu.</summary>
    public partial class PopupMenu : Component, ISupportInitialize, ILinksOwner
    {
        private readonly List<ContextMenuStrip> _dropDowns = new List<ContextMenuStrip>();

        public PopupMenu() { ItemLinks = new BarItemLinkCollection(this); }
        public PopupMenu(IContainer container) : this() { container?.Add(this); }

        public BarItemLinkCollection ItemLinks { get; }
        public BarManager Manager { get; set; }
        public string Name { get; set; }

        public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>Shows the menu at a screen point.</summary>
        public void ShowPopup(Point screenPoint) => CreateDropDown().Show(screenPoint);

        internal ContextMenuStrip CreateDropDown()
        {
            var dropDown = new ContextMenuStrip { ShowItemToolTips = true };
            ItemLinks.Fill(dropDown.Items, true);
            _dropDowns.Add(dropDown);
            dropDown.Disposed += delegate { _dropDowns.Remove(dropDown); };
            return dropDown;
        }

        void ILinksOwner.LinksChanged()
        {
            foreach (var dropDown in _dropDowns.ToList()) ItemLinks.Fill(dropDown.Items, true);
        }
    }

    /// <summary>A panel shown as a drop-down under a bar button; BeforePopup runs before it opens
    /// (and may set the panel's size). The panel moves into the drop-down when it first opens.</summary>
    public partial class PopupControlContainer : Panel, ISupportInitialize
    {
        private ToolStripDropDown _dropDown;
        private Panel _holder;

        public PopupControlContainer() { Visible = false; BorderStyle = BorderStyle.FixedSingle; }
        public PopupControlContainer(IContainer container) : this() { container?.Add(this); }

        public BarManager Manager { get; set; }

        public event CancelEventHandler BeforePopup;

        public void BeginInit() { }
        public void EndInit() { }

        public void HidePopup() => _dropDown?.Close();

        /// <summary>Shows the panel at a screen point.</summary>
        public void ShowPopup(Point screenPoint) => CreateDropDown().Show(screenPoint);

        internal ToolStripDropDown CreateDropDown()
        {
            if (_dropDown != null) return _dropDown;
            _holder = new Panel { Size = Size, Margin = Padding.Empty };
            _dropDown = new ToolStripDropDown { Padding = Padding.Empty };
            _dropDown.Items.Add(new ToolStripControlHost(_holder) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false, Size = Size });
            _dropDown.Opening += (sender, e) =>
            {
                BeforePopup?.Invoke(this, e);
                if (e.Cancel) return;
                if (Parent != _holder)
                {
                    Parent?.Controls.Remove(this);
                    Location = Point.Empty;
                    _holder.Controls.Add(this);
                }
                Visible = true;
                var host = (ToolStripControlHost)_dropDown.Items[0];
                host.Size = _holder.Size = Size;
            };
            return _dropDown;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _dropDown?.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace DevExpress.XtraBars.Ribbon.Gallery
{
    // The project imports this namespace without using a type of it; a type keeps the namespace in the assembly.
    internal static class GalleryNamespace { }
}
