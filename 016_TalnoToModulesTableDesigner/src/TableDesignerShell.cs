using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using TalnoTo.Models;

namespace TalnoTo.Modules.TableDesigner
{
    /// <summary>
    /// The table-design document's control: on the
    /// left the connection's table list (a search box, the tables, "Open" and "New"), on the right
    /// one tab page per designer tab, each holding its <see cref="TableDesignerView"/>.
    /// The shell only shows; the document opens, creates and closes tabs through its events.
    /// </summary>
    public sealed class TableDesignerShell : UserControl
    {
        private readonly List<TableDesignerTab> tabs = new List<TableDesignerTab>();
        private readonly SplitContainerControl split;
        private readonly TextEdit searchEdit;
        private readonly ListBoxControl tableList;
        private readonly LabelControl listStatus;
        private readonly SimpleButton openButton;
        private readonly SimpleButton newButton;
        private readonly XtraTabControl pages;
        private List<ObjectRef> tables = new List<ObjectRef>();
        private List<ObjectRef> shown = new List<ObjectRef>();

        public TableDesignerShell()
        {
            split = new SplitContainerControl { Dock = DockStyle.Fill };
            searchEdit = new TextEdit { Dock = DockStyle.Top };
            searchEdit.ToolTip = "Filter the tables by name";
            tableList = new ListBoxControl { Dock = DockStyle.Fill, IntegralHeight = false };
            listStatus = new LabelControl { Dock = DockStyle.Bottom, Height = 20 };
            var buttons = new PanelControl { Dock = DockStyle.Top, Height = 32 };
            openButton = new SimpleButton { Text = "Open", Location = new Point(4, 3), Size = new Size(70, 26) };
            newButton = new SimpleButton { Text = "New", Location = new Point(78, 3), Size = new Size(70, 26) };
            openButton.ToolTip = "Open the selected table's design";
            newButton.ToolTip = "Design a new table";
            buttons.Controls.Add(openButton);
            buttons.Controls.Add(newButton);
            split.Panel1.Controls.Add(tableList);
            split.Panel1.Controls.Add(searchEdit);
            split.Panel1.Controls.Add(buttons);
            split.Panel1.Controls.Add(listStatus);
            pages = new XtraTabControl { Dock = DockStyle.Fill, ClosePageButtonShowMode = ClosePageButtonShowMode.InAllTabPageHeaders };
            split.Panel2.Controls.Add(pages);
            split.SplitterPosition = 220;
            Controls.Add(split);

            searchEdit.EditValueChanged += (s, e) => SearchTables(Convert.ToString(searchEdit.EditValue));
            tableList.DoubleClick += (s, e) => RequestOpen();
            tableList.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) RequestOpen(); };
            openButton.Click += (s, e) => RequestOpen();
            newButton.Click += (s, e) => NewRequested?.Invoke(this, EventArgs.Empty);
            pages.SelectedIndexChanged += (s, e) => ActiveTabChanged?.Invoke(this, EventArgs.Empty);
            pages.CloseButtonClick += (s, e) =>
            {
                var tab = tabs.FirstOrDefault(t => t.Page == ((ClosePageEventArgs)e).Page);
                if (tab != null) TabCloseRequested?.Invoke(this, tab);
            };
        }

        /// <summary>A table of the list is to be opened.</summary>
        public event EventHandler<ObjectRef> OpenRequested;

        /// <summary>"New" was asked for.</summary>
        public event EventHandler NewRequested;

        /// <summary>A tab's close sign was clicked.</summary>
        public event EventHandler<TableDesignerTab> TabCloseRequested;

        /// <summary>Another designer tab came to the front.</summary>
        public event EventHandler ActiveTabChanged;

        public IReadOnlyList<TableDesignerTab> Tabs => tabs;

        public TableDesignerTab ActiveTab
        {
            get
            {
                var page = pages.SelectedTabPage;
                return page == null ? null : tabs.FirstOrDefault(t => t.Page == page);
            }
        }

        /// <summary>Adds the tab's page, holding its view, and brings it to the front.</summary>
        public void AddTab(TableDesignerTab tab)
        {
            tabs.Add(tab);
            tab.Page = new XtraTabPage { Text = tab.Title };
            tab.View.Dock = DockStyle.Fill;
            tab.Page.Controls.Add(tab.View);
            pages.TabPages.Add(tab.Page);
            pages.SelectedTabPage = tab.Page;
            ActiveTabChanged?.Invoke(this, EventArgs.Empty);
        }

        public void RemoveTab(TableDesignerTab tab)
        {
            if (!tabs.Remove(tab)) return;
            if (tab.Page != null)
            {
                tab.Page.Controls.Remove(tab.View);
                pages.TabPages.Remove(tab.Page);
                tab.Page.Dispose();
                tab.Page = null;
            }
            ActiveTabChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SelectTab(TableDesignerTab tab)
        {
            if (tab != null && tab.Page != null) pages.SelectedTabPage = tab.Page;
        }

        /// <summary>The tab that shows the table, if one does.</summary>
        public TableDesignerTab FindTab(ObjectRef table) => tabs.FirstOrDefault(t => !t.IsNewTable && t.Matches(table));

        /// <summary>Puts each tab's title (with its modified marker) on its page header.</summary>
        public void RefreshMarks()
        {
            foreach (var tab in tabs)
                if (tab.Page != null && tab.Page.Text != tab.Title) tab.Page.Text = tab.Title;
        }

        public void SetListStatus(string text)
        {
            listStatus.Text = text ?? string.Empty;
        }

        /// <summary>The connection's tables, shown through the search text.</summary>
        public void SetTables(IReadOnlyList<ObjectRef> list)
        {
            tables = list == null ? new List<ObjectRef>() : list.ToList();
            SetListStatus(tables.Count == 1 ? "1 table" : tables.Count + " tables");
            SearchTables(Convert.ToString(searchEdit.EditValue));
        }

        /// <summary>The names the list shows now.</summary>
        public IReadOnlyList<string> ShownTableNames => shown.Select(DisplayName).ToList();

        /// <summary>Shows the tables whose name holds the text (all of them for no text).</summary>
        public void SearchTables(string text)
        {
            text = text ?? string.Empty;
            if (Convert.ToString(searchEdit.EditValue) != text) searchEdit.EditValue = text;
            shown = tables.Where(t => text.Length == 0 || DisplayName(t).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            tableList.BeginUpdate();
            try
            {
                tableList.Items.Clear();
                foreach (var t in shown) tableList.Items.Add(DisplayName(t));
                if (shown.Count > 0) tableList.SelectedIndex = 0;
            }
            finally { tableList.EndUpdate(); }
        }

        /// <summary>The table selected in the list, or null.</summary>
        public ObjectRef SelectedListTable()
        {
            var index = tableList.SelectedIndex;
            return index >= 0 && index < shown.Count ? shown[index] : null;
        }

        private void RequestOpen()
        {
            var table = SelectedListTable();
            if (table != null) OpenRequested?.Invoke(this, table);
        }

        private static string DisplayName(ObjectRef t) => string.IsNullOrEmpty(t.Schema) ? t.Name : t.Schema + "." + t.Name;
    }
}
