// Stand-in for DevExpress.XtraBars.Docking2010 (not the vendor's code): a DocumentManager whose
// TabbedView shows each document as a page of an XtraTabControl filling the container. Pages
// activate, close (DocumentClosing may refuse) and raise the view's document events; the saved
// layout is the order of the pages, by the name of each document's control.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Utils;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraTab;

namespace DevExpress.XtraBars.Docking2010
{
    public partial class DocumentManager : Component, ISupportInitialize
    {
        private Control _containerControl;
        private BaseView _view;

        public DocumentManager() { }
        public DocumentManager(IContainer container) : this() { container?.Add(this); }

        public Control ContainerControl
        {
            get => _containerControl;
            set { _containerControl = value; _view?.Attach(this); }
        }

        public BaseView View
        {
            get => _view;
            set { _view = value; _view?.Attach(this); }
        }

        public BaseViewCollection ViewCollection { get; } = new BaseViewCollection();

        public void BeginInit() { }
        public void EndInit() { }
    }

    public partial class BaseViewCollection : IEnumerable<BaseView>
    {
        private readonly List<BaseView> _views = new List<BaseView>();

        public int Count => _views.Count;
        public void Add(BaseView view) { if (!_views.Contains(view)) _views.Add(view); }
        public void AddRange(BaseView[] views) { foreach (var view in views) Add(view); }
        public IEnumerator<BaseView> GetEnumerator() => _views.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _views.GetEnumerator();
    }
}

namespace DevExpress.XtraBars.Docking2010.Views
{
    public class DocumentEventArgs : EventArgs
    {
        public DocumentEventArgs(BaseDocument document) { Document = document; }
        public BaseDocument Document { get; }
    }

    public delegate void DocumentEventHandler(object sender, DocumentEventArgs e);

    public class DocumentCancelEventArgs : CancelEventArgs
    {
        public DocumentCancelEventArgs(BaseDocument document) { Document = document; }
        public BaseDocument Document { get; }
    }

    public delegate void DocumentCancelEventHandler(object sender, DocumentCancelEventArgs e);

    /// <summary>A document of a view: its control, caption and image.</summary>
    public partial class BaseDocument
    {
        private string _caption;

        internal BaseDocument(Control control, string caption)
        {
            Control = control;
            _caption = caption;
            ImageOptions.Changed += delegate { OnChanged(); };
        }

        public Control Control { get; }
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public string Caption { get => _caption; set { _caption = value; OnChanged(); } }

        internal event EventHandler Changed;
        protected void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }

    public partial class BaseView : Component, ISupportInitialize
    {
        public DocumentManager Manager { get; private set; }

        public void BeginInit() { }
        public void EndInit() { }

        internal void Attach(DocumentManager manager)
        {
            Manager = manager;
            if (manager.ContainerControl != null) OnAttached(manager.ContainerControl);
        }

        protected virtual void OnAttached(Control container) { }
    }

    public partial class DocumentCollection : IEnumerable<BaseDocument>
    {
        private readonly List<BaseDocument> _documents = new List<BaseDocument>();

        public int Count => _documents.Count;
        public BaseDocument this[int index] => _documents[index];
        public bool Contains(BaseDocument document) => document != null && _documents.Contains(document);
        internal void Add(BaseDocument document) => _documents.Add(document);
        internal void Remove(BaseDocument document) => _documents.Remove(document);
        public IEnumerator<BaseDocument> GetEnumerator() => _documents.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace DevExpress.XtraBars.Docking2010.Views.Tabbed
{
    /// <summary>A document shown as a tab page, with the hint of its header.</summary>
    public partial class Document : BaseDocument
    {
        private string _tooltip, _tooltipTitle;
        private SuperToolTip _superTip;

        internal Document(Control control, string caption) : base(control, caption) { }

        public string Tooltip { get => _tooltip; set { _tooltip = value; OnChanged(); } }
        public string TooltipTitle { get => _tooltipTitle; set { _tooltipTitle = value; OnChanged(); } }
        public SuperToolTip SuperTip { get => _superTip; set { _superTip = value; OnChanged(); } }

        /// <summary>The header hint: the super tooltip, else title and text.</summary>
        internal string HintText
        {
            get
            {
                string super = _superTip?.ToString();
                if (!string.IsNullOrEmpty(super)) return super;
                return string.Join(Environment.NewLine, new[] { _tooltipTitle, _tooltip }.Where(text => !string.IsNullOrEmpty(text)));
            }
        }
    }

    /// <summary>The tab page of a document.</summary>
    public partial class DocumentTabPage : XtraTabPage
    {
        internal DocumentTabPage(Document document) { Document = document; }

        /// <summary>The document this page shows.</summary>
        public BaseDocument Document { get; }
    }

    public class DocumentGroupProperties
    {
        private readonly TabbedView _view;
        private ClosePageButtonShowMode _closePageButtonShowMode;

        internal DocumentGroupProperties(TabbedView view) { _view = view; }

        public ClosePageButtonShowMode ClosePageButtonShowMode
        {
            get => _closePageButtonShowMode;
            set { _closePageButtonShowMode = value; if (_view.Tabs != null) _view.Tabs.ClosePageButtonShowMode = value; }
        }
    }

    /// <summary>Activates and closes the documents of a <see cref="TabbedView"/>.</summary>
    public partial class TabbedViewController
    {
        private readonly TabbedView _view;

        internal TabbedViewController(TabbedView view) { _view = view; }

        public bool Activate(BaseDocument document) => _view.Activate(document);

        public bool Close(BaseDocument document) => _view.Close(document);

        /// <summary>Puts the pages back in the order their documents were opened.</summary>
        public void ResetLayout() => _view.Reorder(_view.Documents.ToList());
    }

    public partial class TabbedView : BaseView
    {
        private BaseDocument _active;
        private BaseDocument _unannounced;   // made active by AddDocument, not yet told
        private bool _adding;

        public TabbedView()
        {
            Controller = new TabbedViewController(this);
            DocumentGroupProperties = new DocumentGroupProperties(this);
        }

        public TabbedView(IContainer container) : this() { container?.Add(this); }

        public DocumentCollection Documents { get; } = new DocumentCollection();
        public BaseDocument ActiveDocument => _active;
        public TabbedViewController Controller { get; }
        public DocumentGroupProperties DocumentGroupProperties { get; }
        public DefaultBoolean EnableFreeLayoutMode { get; set; }

        public event DocumentCancelEventHandler DocumentClosing;
        public event DocumentEventHandler DocumentClosed;
        public event DocumentEventHandler DocumentActivated;
        public event DocumentEventHandler DocumentDeactivated;
        public event TabHeaderCustomDrawEventHandler CustomDrawTabHeader;

        internal XtraTabControl Tabs { get; private set; }

        protected override void OnAttached(Control container)
        {
            if (Tabs != null) return;
            Tabs = new XtraTabControl { Dock = DockStyle.Fill, Name = "documentTabs" };
            Tabs.ClosePageButtonShowMode = DocumentGroupProperties.ClosePageButtonShowMode;
            Tabs.CustomDrawTabHeader += (sender, e) => CustomDrawTabHeader?.Invoke(this, e);
            Tabs.CloseButtonClick += (sender, e) => { if (((ClosePageEventArgs)e).Page is DocumentTabPage page) Close(page.Document); };
            Tabs.SelectedIndexChanged += delegate { SyncActive(); };
            container.Controls.Add(Tabs);
            Tabs.BringToFront();
        }

        public BaseDocument AddDocument(Control control) => AddDocument(control, null);

        /// <summary>Shows the control as a new document (its caption, else the control's text) and activates it.</summary>
        public BaseDocument AddDocument(Control control, string caption)
        {
            var document = new Document(control, caption ?? control.Text);
            var page = new DocumentTabPage(document) { Text = document.Caption ?? string.Empty };
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            document.Changed += delegate
            {
                page.Text = document.Caption ?? string.Empty;
                page.HeaderImage = document.ImageOptions.GetImage(new System.Drawing.Size(16, 16));
                page.ToolTipText = document.HintText;
                Tabs?.Invalidate();
            };
            Documents.Add(document);
            _adding = true;
            try
            {
                Tabs?.TabPages.Add(page);
                Activate(document);
            }
            finally { _adding = false; }
            return document;
        }

        internal bool Activate(BaseDocument document)
        {
            var page = PageOf(document);
            if (page == null) return false;
            Tabs.SelectedTab = page;
            SyncActive();
            if (!_adding && document == _unannounced) Announce();
            return true;
        }

        internal bool Close(BaseDocument document)
        {
            if (!Documents.Contains(document)) return false;
            var closing = new DocumentCancelEventArgs(document);
            DocumentClosing?.Invoke(this, closing);
            if (closing.Cancel) return false;
            var page = PageOf(document);
            Documents.Remove(document);
            if (page != null) Tabs.TabPages.Remove(page);
            SyncActive();
            DocumentClosed?.Invoke(this, new DocumentEventArgs(document));
            page?.Dispose();
            return true;
        }

        /// <summary>Writes the order of the pages (by the name of each document's control).</summary>
        public void SaveLayoutToXml(Stream stream)
        {
            var pages = Tabs == null ? Enumerable.Empty<DocumentTabPage>() : Tabs.TabPages.OfType<DocumentTabPage>();
            new XElement("TabbedView",
                pages.Select(page => new XElement("Document", new XAttribute("Name", page.Document.Control.Name ?? string.Empty), new XAttribute("Caption", page.Document.Caption ?? string.Empty))))
                .Save(stream);
        }

        /// <summary>Puts the open documents in the saved order; documents the layout does not name follow.</summary>
        public void RestoreLayoutFromXml(Stream stream)
        {
            var names = XElement.Load(stream).Elements("Document").Select(element => (string)element.Attribute("Name")).ToList();
            var ordered = Documents.OrderBy(document =>
            {
                int index = names.IndexOf(document.Control.Name);
                return index < 0 ? int.MaxValue : index;
            }).ToList();
            Reorder(ordered);
        }

        internal void Reorder(IList<BaseDocument> order)
        {
            if (Tabs == null) return;
            var active = _active;
            Tabs.SuspendLayout();
            try
            {
                for (int index = 0; index < order.Count; index++)
                {
                    var page = PageOf(order[index]);
                    if (page == null || Tabs.TabPages.IndexOf(page) == index) continue;
                    Tabs.TabPages.Remove(page);
                    Tabs.TabPages.Insert(index, page);
                }
            }
            finally { Tabs.ResumeLayout(); }
            if (active != null) Activate(active);
        }

        private DocumentTabPage PageOf(BaseDocument document) =>
            Tabs?.TabPages.OfType<DocumentTabPage>().FirstOrDefault(page => page.Document == document);

        private void SyncActive()
        {
            var current = (Tabs?.SelectedTab as DocumentTabPage)?.Document;
            if (current == _active) return;
            var previous = _active;
            _active = current;
            _unannounced = null;
            if (previous != null) DocumentDeactivated?.Invoke(this, new DocumentEventArgs(previous));
            if (current == null) return;
            if (_adding && Tabs.IsHandleCreated)
            {
                // A document shown by AddDocument is told active once its caller has it: at the
                // caller's Controller.Activate, else as soon as the caller is done.
                _unannounced = current;
                Tabs.BeginInvoke(new Action(Announce));
                return;
            }
            DocumentActivated?.Invoke(this, new DocumentEventArgs(current));
        }

        private void Announce()
        {
            var document = _unannounced;
            _unannounced = null;
            if (document != null && document == _active) DocumentActivated?.Invoke(this, new DocumentEventArgs(document));
        }
    }
}
