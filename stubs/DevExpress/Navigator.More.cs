// Stand-in (not the vendor's code): the DevExpress members the Database Navigator module (006)
// uses. The TreeList's virtual mode (VirtualTreeGetChildNodes / VirtualTreeGetCellValue) builds
// its TreeView nodes from the records the handlers give, a node's children when it is first
// opened; GetSelectImage picks a node's icon, NodeCellStyle its font and colour, a right click
// raises PopupMenuShowing and shows the DXPopupMenu it fills as a context menu. A button shows
// its ImageOptions image; an SvgImageCollection serves its images to the tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Svg;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.Utils
{
    public partial class ToolTipController
    {
        public ToolTipController() { }

        public ToolTipController(IContainer container) { container?.Add(this); }
    }

    /// <summary>A list of SVG images; each is drawn into an ImageList for the controls that show it.</summary>
    public partial class SvgImageCollection : IEnumerable<SvgImage>, ISupportInitialize
    {
        private readonly List<SvgImage> _images = new List<SvgImage>();

        public SvgImageCollection() { }

        public SvgImageCollection(IContainer container) { container?.Add(this); }

        internal ImageList ImageList { get; } = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };

        public int Count => _images.Count;
        public SvgImage this[int index] => _images[index];

        public int Add(SvgImage image)
        {
            _images.Add(image);
            ImageList.Images.Add(image.Render(ImageList.ImageSize));
            return _images.Count - 1;
        }

        public void Clear()
        {
            _images.Clear();
            ImageList.Images.Clear();
        }

        public IEnumerator<SvgImage> GetEnumerator() => _images.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _images.GetEnumerator();

        public void BeginInit() { }
        public void EndInit() { }

        protected override void Dispose(bool disposing)
        {
            if (disposing) ImageList.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace DevExpress.XtraEditors
{
    public partial class SimpleButton
    {
        private ImageOptions _imageOptions;

        /// <summary>The button's image, shown left of its text.</summary>
        public ImageOptions ImageOptions
        {
            get
            {
                if (_imageOptions == null)
                {
                    _imageOptions = new ImageOptions();
                    _imageOptions.Changed += delegate
                    {
                        Image = _imageOptions.GetImage(new Size(16, 16));
                        ImageAlign = string.IsNullOrEmpty(Text) ? ContentAlignment.MiddleCenter : ContentAlignment.MiddleLeft;
                        TextImageRelation = TextImageRelation.ImageBeforeText;
                    };
                }
                return _imageOptions;
            }
        }
    }
}

namespace DevExpress.XtraTreeList
{
    public partial class TreeListHitInfo
    {
        public TreeListNode Node { get; internal set; }
        public HitInfoType HitInfoType { get; internal set; }
    }

    public partial class NodeEventArgs
    {
        public NodeEventArgs(TreeListNode node) { Node = node; }
        public TreeListNode Node { get; }
    }

    public delegate void NodeEventHandler(object sender, NodeEventArgs e);

    public partial class BeforeExpandEventArgs
    {
        public BeforeExpandEventArgs(TreeListNode node) { Node = node; }
        public TreeListNode Node { get; }
        public bool CanExpand { get; set; } = true;
    }

    public delegate void BeforeExpandEventHandler(object sender, BeforeExpandEventArgs e);

    public partial class PopupMenuShowingEventArgs
    {
        public PopupMenuShowingEventArgs(DXPopupMenu menu, Point point) { Menu = menu; Point = point; }
        public DXPopupMenu Menu { get; }
        public Point Point { get; }
        public bool Allow { get; set; } = true;
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    public partial class GetSelectImageEventArgs
    {
        public GetSelectImageEventArgs(TreeListNode node) { Node = node; }
        public TreeListNode Node { get; }
        public int NodeImageIndex { get; set; } = -1;
    }

    public delegate void GetSelectImageEventHandler(object sender, GetSelectImageEventArgs e);

    public partial class GetCustomNodeCellStyleEventArgs
    {
        public GetCustomNodeCellStyleEventArgs(TreeListNode node, TreeListColumn column) { Node = node; Column = column; }
        public TreeListNode Node { get; }
        public TreeListColumn Column { get; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public delegate void GetCustomNodeCellStyleEventHandler(object sender, GetCustomNodeCellStyleEventArgs e);

    /// <summary>Asks for the records under <see cref="Node"/> (null: the top records).</summary>
    public partial class VirtualTreeGetChildNodesInfo
    {
        public VirtualTreeGetChildNodesInfo(object node) { Node = node; }
        public object Node { get; }
        public IEnumerable Children { get; set; }
    }

    public delegate void VirtualTreeGetChildNodesEventHandler(object sender, VirtualTreeGetChildNodesInfo e);

    /// <summary>Asks for the value a record shows in a column.</summary>
    public partial class VirtualTreeGetCellValueInfo
    {
        public VirtualTreeGetCellValueInfo(object node, TreeListColumn column) { Node = node; Column = column; }
        public object Node { get; }
        public TreeListColumn Column { get; }
        public object CellData { get; set; }
    }

    public delegate void VirtualTreeGetCellValueEventHandler(object sender, VirtualTreeGetCellValueInfo e);

    public class TreeListOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
    }

    public partial class TreeListOptionsView
    {
        public bool ShowHorzLines { get; set; } = true;
        public bool ShowVertLines { get; set; } = true;
        public bool ShowColumns { get; set; } = true;
    }

    public partial class TreeListOptionsBehavior
    {
        public bool AutoPopulateColumns { get; set; } = true;
    }

    public partial class TreeList
    {
        private object _selectImageList;
        private TreeListOptionsSelection _optionsSelection;

        public TreeListOptionsSelection OptionsSelection => _optionsSelection ?? (_optionsSelection = new TreeListOptionsSelection());

        public ToolTipController ToolTipController { get; set; }

        /// <summary>The node icons for GetSelectImage: an <see cref="SvgImageCollection"/>, an <see cref="ImageCollection"/> or an <see cref="ImageList"/>.</summary>
        public object SelectImageList
        {
            get => _selectImageList;
            set
            {
                _selectImageList = value;
                ImageList = value is SvgImageCollection svg ? svg.ImageList
                    : value is ImageCollection collection ? collection.ImageList : value as ImageList;
            }
        }

        public event VirtualTreeGetChildNodesEventHandler VirtualTreeGetChildNodes;
        public event VirtualTreeGetCellValueEventHandler VirtualTreeGetCellValue;
        public event GetSelectImageEventHandler GetSelectImage;
        public event GetCustomNodeCellStyleEventHandler NodeCellStyle;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public new event BeforeExpandEventHandler BeforeExpand;
        public new event NodeEventHandler AfterExpand;
        public new event NodeEventHandler AfterCollapse;

        private bool IsVirtual => VirtualTreeGetChildNodes != null && _dataSource != null;

        /// <summary>What is at a point of the tree: the node, and whether it is its expand button.</summary>
        public TreeListHitInfo CalcHitInfo(Point point)
        {
            TreeViewHitTestInfo hit = HitTest(point);
            var info = new TreeListHitInfo { Node = hit.Node as TreeListNode };
            switch (hit.Location)
            {
                case TreeViewHitTestLocations.PlusMinus: info.HitInfoType = HitInfoType.Button; break;
                case TreeViewHitTestLocations.Label:
                case TreeViewHitTestLocations.Image:
                case TreeViewHitTestLocations.StateImage: info.HitInfoType = HitInfoType.Cell; break;
                default: info.HitInfoType = info.Node != null ? HitInfoType.Row : HitInfoType.Empty; break;
            }
            return info;
        }

        /// <summary>Scrolls the node into view, opening its parents.</summary>
        public void MakeNodeVisible(TreeListNode node) => node?.EnsureVisible();

        /// <summary>Virtual mode: the top records' nodes, each node's children made when it is opened.</summary>
        private void RebuildVirtual()
        {
            BeginUpdate();
            try
            {
                base.Nodes.Clear();
                AddVirtualNodes(base.Nodes, null);
            }
            finally { EndUpdate(); }
            if (base.Nodes.Count > 0 && SelectedNode == null) SelectedNode = base.Nodes[0];
            else Refocus();
        }

        private IList ChildRecords(object record)
        {
            var info = new VirtualTreeGetChildNodesInfo(record);
            VirtualTreeGetChildNodes?.Invoke(this, info);
            return info.Children == null ? new object[0] : info.Children.Cast<object>().ToList();
        }

        private void AddVirtualNodes(TreeNodeCollection into, object parent)
        {
            TreeListColumn column = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).FirstOrDefault();
            foreach (object record in ChildRecords(parent))
            {
                var node = new TreeListNode(this, record);
                var cell = new VirtualTreeGetCellValueInfo(record, column);
                VirtualTreeGetCellValue?.Invoke(this, cell);
                node.Text = Convert.ToString(cell.CellData);
                if (ChildRecords(record).Count > 0)
                {
                    node.ChildrenPending = true;
                    node.Nodes.Add(new TreeNode());   // the expand button until the children are made
                }
                into.Add(node);
                StyleNode(node, column);
            }
        }

        /// <summary>Makes a virtual node's children the first time they are needed.</summary>
        internal void EnsureChildren(TreeListNode node)
        {
            if (!node.ChildrenPending || !IsVirtual) return;
            node.ChildrenPending = false;
            node.Nodes.Clear();
            AddVirtualNodes(node.Nodes, node.DataRecord);
        }

        private void StyleNode(TreeListNode node, TreeListColumn column)
        {
            if (GetSelectImage != null)
            {
                var image = new GetSelectImageEventArgs(node);
                GetSelectImage(this, image);
                node.ImageIndex = node.SelectedImageIndex = image.NodeImageIndex;
            }
            if (NodeCellStyle != null)
            {
                var style = new GetCustomNodeCellStyleEventArgs(node, column);
                NodeCellStyle(this, style);
                if (style.Appearance.Font != null) node.NodeFont = style.Appearance.Font;
                if (!style.Appearance.ForeColor.IsEmpty) node.ForeColor = style.Appearance.ForeColor;
            }
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            base.OnBeforeExpand(e);
            var node = e.Node as TreeListNode;
            if (node == null) return;
            EnsureChildren(node);
            var args = new BeforeExpandEventArgs(node);
            BeforeExpand?.Invoke(this, args);
            if (!args.CanExpand) e.Cancel = true;
        }

        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            base.OnAfterExpand(e);
            if (e.Node is TreeListNode node) AfterExpand?.Invoke(this, new NodeEventArgs(node));
        }

        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            base.OnAfterCollapse(e);
            if (e.Node is TreeListNode node) AfterCollapse?.Invoke(this, new NodeEventArgs(node));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A right click focuses the node under it first, as the menu is for that node.
            if (e.Button == MouseButtons.Right && HitTest(e.Location).Node is TreeListNode node) SelectedNode = node;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right || PopupMenuShowing == null) return;
            var args = new PopupMenuShowingEventArgs(new DXPopupMenu(), e.Location);
            PopupMenuShowing(this, args);
            if (!args.Allow || args.Menu.Items.Count == 0) return;
            args.Menu.ToContextMenu().Show(this, e.Location);
        }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public partial class TreeListNode
    {
        /// <summary>Virtual mode: the children are still to be made (a placeholder stands for them).</summary>
        internal bool ChildrenPending { get; set; }

        /// <summary>Whether the node is open; opening it makes its children first.</summary>
        public bool Expanded
        {
            get => IsExpanded;
            set
            {
                if (value)
                {
                    TreeList.EnsureChildren(this);
                    Expand();
                }
                else Collapse();
            }
        }

        /// <summary>Opens the node and everything under it.</summary>
        public new void ExpandAll()
        {
            Expanded = true;
            foreach (TreeListNode child in Nodes.OfType<TreeListNode>().ToList()) child.ExpandAll();
        }
    }
}
