// Stand-in for DevExpress.XtraTreeList (not the vendor's code): TreeList is a WinForms TreeView
// that builds its nodes from the rows of DataSource (KeyFieldName/ParentFieldName; rows whose
// parent is RootValue or missing are roots). A node shows the values of the visible columns in
// VisibleIndex order; GetStateImage picks the node's image from StateImageList.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
    public class FocusedNodeChangedEventArgs : EventArgs
    {
        public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node) { OldNode = oldNode; Node = node; }
        public TreeListNode OldNode { get; }
        public TreeListNode Node { get; }
    }

    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

    public class GetStateImageEventArgs : EventArgs
    {
        public GetStateImageEventArgs(TreeListNode node) { Node = node; }
        public TreeListNode Node { get; }
        public int NodeImageIndex { get; set; } = -1;
    }

    public delegate void GetStateImageEventHandler(object sender, GetStateImageEventArgs e);

    public partial class TreeListOptionsBehavior
    {
        internal TreeListOptionsBehavior(TreeList tree) { }

        /// <summary>Whether cells may be edited; node texts (made of several columns) are never edited here.</summary>
        public bool Editable { get; set; } = true;
    }

    public partial class TreeListOptionsView
    {
        public bool ShowIndicator { get; set; } = true;
    }

    /// <summary>The top-level nodes, typed.</summary>
    public partial class TreeListNodes : IEnumerable<TreeListNode>
    {
        private readonly TreeNodeCollection _nodes;

        internal TreeListNodes(TreeNodeCollection nodes) { _nodes = nodes; }

        public int Count => _nodes.Count;
        public TreeListNode this[int index] => (TreeListNode)_nodes[index];
        public IEnumerator<TreeListNode> GetEnumerator() => _nodes.Cast<TreeListNode>().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class TreeList : TreeView, ISupportInitialize
    {
        private object _dataSource;
        private object _stateImageList;
        private TreeListNode _focused;
        private int _initCount;

        public TreeList()
        {
            Columns = new TreeListColumnCollection(this);
            OptionsBehavior = new TreeListOptionsBehavior(this);
            Nodes = new TreeListNodes(base.Nodes);
            HideSelection = false;
            FullRowSelect = true;
        }

        public TreeListColumnCollection Columns { get; }
        public TreeListOptionsBehavior OptionsBehavior { get; }
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public new TreeListNodes Nodes { get; }

        public string KeyFieldName { get; set; } = "ID";
        public string ParentFieldName { get; set; } = "ParentID";
        public object RootValue { get; set; } = 0;

        public object DataSource
        {
            get => _dataSource;
            set { _dataSource = value; if (_initCount == 0) Rebuild(); }
        }

        /// <summary>The images for GetStateImage: an <see cref="ImageCollection"/> or an <see cref="ImageList"/>.</summary>
        public new object StateImageList
        {
            get => _stateImageList;
            set
            {
                _stateImageList = value;
                ImageList = value is ImageCollection collection ? collection.ImageList : value as ImageList;
            }
        }

        public TreeListNode FocusedNode
        {
            get => SelectedNode as TreeListNode;
            set => SelectedNode = value;
        }

        public event GetStateImageEventHandler GetStateImage;
        public event FocusedNodeChangedEventHandler FocusedNodeChanged;

        public object GetDataRecordByNode(TreeListNode node) => node?.DataRecord;

        /// <summary>Every node, parents before their children.</summary>
        public List<TreeListNode> GetNodeList()
        {
            var all = new List<TreeListNode>();
            void Walk(TreeNodeCollection nodes) { foreach (TreeListNode node in nodes.OfType<TreeListNode>()) { all.Add(node); Walk(node.Nodes); } }
            Walk(base.Nodes);
            return all;
        }

        public void BeginInit() => _initCount++;

        public void EndInit()
        {
            if (_initCount > 0 && --_initCount == 0) Rebuild();
        }

        /// <summary>Builds the nodes from the data source.</summary>
        internal void Rebuild()
        {
            if (IsVirtual) { RebuildVirtual(); return; }
            BeginUpdate();
            try
            {
                base.Nodes.Clear();
                var list = _dataSource == null ? null : ListBindingHelper.GetList(_dataSource) as IList;
                if (list == null) return;
                var properties = ListBindingHelper.GetListItemProperties(list);
                var keyProperty = properties.Find(KeyFieldName, true);
                var parentProperty = properties.Find(ParentFieldName, true);
                var byKey = new Dictionary<string, TreeListNode>();
                var created = new List<(TreeListNode node, string parent)>();
                foreach (object record in list)
                {
                    var node = new TreeListNode(this, record);
                    node.Text = NodeText(record, properties);
                    string key = keyProperty == null ? null : Convert.ToString(keyProperty.GetValue(record));
                    if (key != null && !byKey.ContainsKey(key)) byKey[key] = node;
                    created.Add((node, parentProperty == null ? null : Convert.ToString(parentProperty.GetValue(record))));
                }
                string root = Convert.ToString(RootValue);
                foreach (var (node, parent) in created)
                {
                    if (parent != null && parent != root && byKey.TryGetValue(parent, out var owner) && owner != node) owner.Nodes.Add(node);
                    else base.Nodes.Add(node);
                    if (GetStateImage != null)
                    {
                        var args = new GetStateImageEventArgs(node);
                        GetStateImage(this, args);
                        node.ImageIndex = node.SelectedImageIndex = args.NodeImageIndex;
                    }
                }
            }
            finally { EndUpdate(); }
            if (base.Nodes.Count > 0 && SelectedNode == null) SelectedNode = base.Nodes[0];
            else Refocus();
        }

        /// <summary>Rebuilds the node texts after a column changed.</summary>
        internal void RefreshTexts()
        {
            var list = _dataSource == null ? null : ListBindingHelper.GetList(_dataSource) as IList;
            if (list == null) return;
            var properties = ListBindingHelper.GetListItemProperties(list);
            foreach (var node in GetNodeList()) node.Text = NodeText(node.DataRecord, properties);
        }

        private string NodeText(object record, PropertyDescriptorCollection properties)
        {
            var values = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex)
                .Select(c => properties.Find(c.FieldName ?? string.Empty, true)?.GetValue(record))
                .Select(value => Convert.ToString(value))
                .Where(text => !string.IsNullOrEmpty(text));
            return string.Join("   \u00B7   ", values);
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            Refocus();
        }

        private void Refocus()
        {
            var node = SelectedNode as TreeListNode;
            if (node == _focused) return;
            var old = _focused;
            _focused = node;
            FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(old, node));
        }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>A node of a <see cref="TreeList"/>; holds its data row.</summary>
    public partial class TreeListNode : TreeNode
    {
        internal TreeListNode(TreeList tree, object record) { TreeList = tree; DataRecord = record; }

        public TreeList TreeList { get; }
        internal object DataRecord { get; }
        public TreeListNode ParentNode => Parent as TreeListNode;
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public partial class TreeListColumn
    {
        private string _fieldName;
        private bool _visible;
        private int _visibleIndex = -1;

        internal TreeList TreeList { get; set; }

        public string Caption { get; set; }
        public string Name { get; set; }
        public int Width { get; set; }
        public string FieldName { get => _fieldName; set { _fieldName = value; TreeList?.RefreshTexts(); } }

        public bool Visible
        {
            get => _visible;
            set { _visible = value; if (value && _visibleIndex < 0) _visibleIndex = 0; if (!value) _visibleIndex = -1; TreeList?.RefreshTexts(); }
        }

        public int VisibleIndex
        {
            get => _visibleIndex;
            set { _visibleIndex = value; _visible = value >= 0; TreeList?.RefreshTexts(); }
        }
    }

    public partial class TreeListColumnCollection : IEnumerable<TreeListColumn>
    {
        private readonly TreeList _tree;
        private readonly List<TreeListColumn> _columns = new List<TreeListColumn>();

        internal TreeListColumnCollection(TreeList tree) { _tree = tree; }

        public int Count => _columns.Count;
        public TreeListColumn this[int index] => _columns[index];
        public TreeListColumn this[string fieldName] => _columns.FirstOrDefault(c => c.FieldName == fieldName);

        public void Add(TreeListColumn column) { column.TreeList = _tree; _columns.Add(column); _tree.RefreshTexts(); }
        public void AddRange(TreeListColumn[] columns) { foreach (var column in columns) Add(column); }
        public IEnumerator<TreeListColumn> GetEnumerator() => _columns.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _columns.GetEnumerator();
    }
}
