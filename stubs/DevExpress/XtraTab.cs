// Stand-in for DevExpress.XtraTab (not the vendor's code): a tab control over the WinForms
// TabControl whose pages are XtraTabPages. When a header handler or a close button is asked for,
// the headers are drawn by the control: CustomDrawTabHeader may paint over the default header,
// and the close sign on a header closes the page through CloseButtonClick.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraTab
{
    public enum ClosePageButtonShowMode { Default, InActiveTabPageHeader, InAllTabPageHeaders, InAllTabPagesAndTabControlHeader, InActiveTabPageAndTabControlHeader, InTabControlHeader }

    /// <summary>A tab page as the tab headers see it.</summary>
    public interface IXtraTabPage
    {
        string Text { get; }
    }

    public partial class XtraTabPage : TabPage, IXtraTabPage
    {
        public XtraTabPage() { UseVisualStyleBackColor = true; }

        /// <summary>The header's image, drawn before the caption when the control draws its headers.</summary>
        public Image HeaderImage { get; set; }

        /// <summary>The hint shown on the header.</summary>
        public string Tooltip { get => ToolTipText; set => ToolTipText = value; }
    }

    public class TabHeaderInfo
    {
        internal TabHeaderInfo(IXtraTabPage page) { Page = page; }
        public IXtraTabPage Page { get; }
    }

    public class TabHeaderCustomDrawEventArgs : EventArgs
    {
        private readonly Action _defaultDraw;
        private bool _drawn;

        internal TabHeaderCustomDrawEventArgs(Graphics graphics, Rectangle bounds, IXtraTabPage page, Action defaultDraw)
        {
            Graphics = graphics;
            Bounds = bounds;
            TabHeaderInfo = new TabHeaderInfo(page);
            _defaultDraw = defaultDraw;
        }

        public Graphics Graphics { get; }
        public Rectangle Bounds { get; }
        public TabHeaderInfo TabHeaderInfo { get; }

        /// <summary>True when the handler painted the header (the default header is then not drawn again).</summary>
        public bool Handled { get; set; }

        /// <summary>Paints the default header now, so the handler can draw over it.</summary>
        public void DefaultDraw()
        {
            if (_drawn) return;
            _drawn = true;
            _defaultDraw();
        }
    }

    public delegate void TabHeaderCustomDrawEventHandler(object sender, TabHeaderCustomDrawEventArgs e);

    public class ClosePageEventArgs : EventArgs
    {
        internal ClosePageEventArgs(XtraTabPage page) { Page = page; }
        public XtraTabPage Page { get; }
    }

    /// <summary>The pages of an <see cref="XtraTabControl"/>, typed.</summary>
    public partial class XtraTabPageCollection : IEnumerable<XtraTabPage>
    {
        private readonly XtraTabControl _owner;

        internal XtraTabPageCollection(XtraTabControl owner) { _owner = owner; }

        private TabControl.TabPageCollection Pages => _owner.BasePages;

        public int Count => Pages.Count;
        public XtraTabPage this[int index] => (XtraTabPage)Pages[index];
        public void Add(XtraTabPage page) => Pages.Add(page);
        public void AddRange(XtraTabPage[] pages) => Pages.AddRange(pages);
        public void Insert(int index, XtraTabPage page) => Pages.Insert(index, page);
        public void Remove(XtraTabPage page)
        {
            // Mono's TabControl fails when the page holding the container's active control is its
            // last one: the container then re-selects into the emptied tab control. The tab
            // control takes the active control first.
            var container = _owner.GetContainerControl() as ContainerControl;
            if (container != null && container.ActiveControl != null && (container.ActiveControl == page || page.Contains(container.ActiveControl)))
                container.ActiveControl = _owner;
            Pages.Remove(page);
        }
        public bool Contains(XtraTabPage page) => Pages.Contains(page);
        public int IndexOf(XtraTabPage page) => Pages.IndexOf(page);
        public void Clear() => Pages.Clear();

        public IEnumerator<XtraTabPage> GetEnumerator()
        {
            foreach (XtraTabPage page in _owner.AllPages) yield return page;   // hidden pages included
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class XtraTabControl : TabControl, ISupportInitialize
    {
        private const int CloseSize = 12;
        private ClosePageButtonShowMode _closePageButtonShowMode;
        private TabHeaderCustomDrawEventHandler _customDrawTabHeader;

        public XtraTabControl()
        {
            TabPages = new XtraTabPageCollection(this);
            ShowToolTips = true;
        }

        public new XtraTabPageCollection TabPages { get; }

        internal TabPageCollection BasePages => base.TabPages;

        public XtraTabPage SelectedTabPage
        {
            get => SelectedTab as XtraTabPage;
            set => SelectedTab = value;
        }

        public ClosePageButtonShowMode ClosePageButtonShowMode
        {
            get => _closePageButtonShowMode;
            set { _closePageButtonShowMode = value; UpdateDrawMode(); }
        }

        /// <summary>Lets a handler paint a page header.</summary>
        public event TabHeaderCustomDrawEventHandler CustomDrawTabHeader
        {
            add { _customDrawTabHeader += value; UpdateDrawMode(); }
            remove { _customDrawTabHeader -= value; UpdateDrawMode(); }
        }

        /// <summary>Raised when the close sign of a page header is clicked.</summary>
        public event EventHandler CloseButtonClick;

        public void BeginInit() => SuspendLayout();
        public void EndInit() => ResumeLayout();

        private bool DrawsHeaders => _customDrawTabHeader != null || _closePageButtonShowMode != ClosePageButtonShowMode.Default;

        private void UpdateDrawMode()
        {
            DrawMode = DrawsHeaders ? TabDrawMode.OwnerDrawFixed : TabDrawMode.Normal;
            Padding = _closePageButtonShowMode != ClosePageButtonShowMode.Default ? new Point(14 + CloseSize / 2, 4) : new Point(6, 3);
            Invalidate();
        }

        private bool ShowsClose(int index)
        {
            switch (_closePageButtonShowMode)
            {
                case ClosePageButtonShowMode.InActiveTabPageHeader:
                case ClosePageButtonShowMode.InActiveTabPageAndTabControlHeader:
                    return index == SelectedIndex;
                case ClosePageButtonShowMode.InAllTabPageHeaders:
                case ClosePageButtonShowMode.InAllTabPagesAndTabControlHeader:
                    return true;
                default:
                    return false;
            }
        }

        private Rectangle CloseBounds(Rectangle header) =>
            new Rectangle(header.Right - CloseSize - 5, header.Top + (header.Height - CloseSize) / 2, CloseSize, CloseSize);

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            if (e.Index < 0 || e.Index >= base.TabPages.Count) return;
            var page = base.TabPages[e.Index];
            Rectangle bounds = e.Bounds;
            Graphics graphics = e.Graphics;
            void Default() => DrawHeader(graphics, bounds, page, e.Index);
            var args = new TabHeaderCustomDrawEventArgs(graphics, bounds, page as IXtraTabPage, Default);
            _customDrawTabHeader?.Invoke(this, args);
            if (!args.Handled) args.DefaultDraw();
        }

        private void DrawHeader(Graphics graphics, Rectangle bounds, TabPage page, int index)
        {
            bool active = index == SelectedIndex;
            using (var back = new SolidBrush(active ? SystemColors.Window : SystemColors.Control)) graphics.FillRectangle(back, bounds);
            int left = bounds.Left + 4;
            Image image = (page as XtraTabPage)?.HeaderImage;
            if (image != null)
            {
                int size = Math.Min(16, bounds.Height - 4);
                graphics.DrawImage(image, new Rectangle(left, bounds.Top + (bounds.Height - size) / 2, size, size));
                left += size + 3;
            }
            int right = ShowsClose(index) ? CloseBounds(bounds).Left - 2 : bounds.Right - 2;
            TextRenderer.DrawText(graphics, page.Text, Font, new Rectangle(left, bounds.Top, Math.Max(0, right - left), bounds.Height), SystemColors.ControlText,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            if (ShowsClose(index))
            {
                Rectangle close = CloseBounds(bounds);
                using (var pen = new Pen(SystemColors.ControlDarkDark, 1.5f))
                {
                    graphics.DrawLine(pen, close.Left + 2, close.Top + 2, close.Right - 2, close.Bottom - 2);
                    graphics.DrawLine(pen, close.Right - 2, close.Top + 2, close.Left + 2, close.Bottom - 2);
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            for (int index = 0; index < base.TabPages.Count; index++)
            {
                Rectangle header = GetTabRect(index);
                if (!header.Contains(e.Location)) continue;
                bool onClose = ShowsClose(index) && CloseBounds(header).Contains(e.Location);
                if ((e.Button == MouseButtons.Left && onClose) || (e.Button == MouseButtons.Middle && _closePageButtonShowMode != ClosePageButtonShowMode.Default))
                    CloseButtonClick?.Invoke(this, new ClosePageEventArgs(base.TabPages[index] as XtraTabPage));
                return;
            }
        }
    }
}
