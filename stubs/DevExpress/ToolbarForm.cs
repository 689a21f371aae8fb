// Stand-in for DevExpress.XtraBars.ToolbarForm (not the vendor's code): a form with a toolbar
// across its top. The toolbar is a WinForms ToolStrip that shows TitleItemLinks.
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace DevExpress.XtraBars.ToolbarForm
{
    public partial class ToolbarForm : XtraForm
    {
        private ToolbarFormControl _toolbarFormControl;

        /// <summary>The toolbar shown across the top of the form.</summary>
        public ToolbarFormControl ToolbarFormControl
        {
            get => _toolbarFormControl;
            set
            {
                _toolbarFormControl = value;
                if (value == null) return;
                value.Dock = DockStyle.Top;
                if (value.Parent != this) Controls.Add(value);
            }
        }
    }

    /// <summary>The toolbar of a <see cref="ToolbarForm"/>: one ToolStrip item per title item link.</summary>
    public partial class ToolbarFormControl : ToolStrip, ISupportInitialize, ILinksOwner
    {
        public ToolbarFormControl()
        {
            GripStyle = ToolStripGripStyle.Hidden;
            ShowItemToolTips = true;
            Dock = DockStyle.Top;
            TitleItemLinks = new BarItemLinkCollection(this);
        }

        public BarItemLinkCollection TitleItemLinks { get; }
        public ToolbarFormManager Manager { get; set; }

        public void BeginInit() { }
        public void EndInit() { }

        void ILinksOwner.LinksChanged() => TitleItemLinks.Fill(Items, false);
    }

    public partial class ToolbarFormManager : BarManager
    {
        public ToolbarFormManager() { }
        public ToolbarFormManager(IContainer container) : base(container) { }
    }
}
