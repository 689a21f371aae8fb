// Stand-in for DevExpress.XtraEditors (not the vendor's code): thin subclasses of the matching
// WinForms controls with only the members the project calls. The classes are partial so that
// other files of this stand-in can add the members their callers need.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>A single-line text editor over <see cref="TextBox"/>; shows Properties.NullValuePrompt while empty.</summary>
    public partial class TextEdit : TextBox
    {
        private const int WM_PAINT = 0x000F;
        private ToolTip _toolTip;

        public TextEdit()
        {
            Properties = CreateProperties();
            Properties.Owner = this;
            Properties.PropertiesChanged += delegate { ApplyProperties(); };
        }

        public RepositoryItemTextEdit Properties { get; }

        /// <summary>The hint shown when the pointer rests on the editor.</summary>
        public string ToolTip
        {
            get => _toolTip?.GetToolTip(this) ?? string.Empty;
            set => (_toolTip ?? (_toolTip = new ToolTip())).SetToolTip(this, value);
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg != WM_PAINT || TextLength > 0 || string.IsNullOrEmpty(Properties.NullValuePrompt)) return;
            if (Focused && !Properties.NullValuePromptShowForEmptyValue) return;
            using (Graphics graphics = CreateGraphics())
            {
                TextRenderer.DrawText(graphics, Properties.NullValuePrompt, Font, ClientRectangle, SystemColors.GrayText,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }

        protected override void OnGotFocus(System.EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(System.EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
            RaiseEditValueChanged();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _toolTip?.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>Message boxes, shown by the WinForms <see cref="MessageBox"/>.</summary>
    public static partial class XtraMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
