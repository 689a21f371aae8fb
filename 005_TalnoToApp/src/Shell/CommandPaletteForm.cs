using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace TalnoTo.App.Shell
{
    /// <summary>
    /// The command palette: a search box over every entry the shell can run, ranked and grouped by
    /// <see cref="PaletteRanker"/>. Enter or a click runs the chosen entry (the caller runs it once
    /// the palette is closed); Escape closes it.
    /// </summary>
    public class CommandPaletteForm : XtraForm
    {
        private readonly List<PaletteItem> items;
        private readonly TextEdit queryEdit;
        private readonly ListBox list;
        private List<object> shown = new List<object>();
        private Font groupFont;

        public CommandPaletteForm(List<PaletteItem> items)
        {
            this.items = items ?? new List<PaletteItem>();
            queryEdit = new TextEdit { Name = "queryEdit", Dock = DockStyle.Top };
            queryEdit.TextChanged += (sender, e) => Arrange();
            queryEdit.KeyDown += QueryKeyDown;
            list = new ListBox { Name = "itemList", Dock = DockStyle.Fill, DrawMode = DrawMode.OwnerDrawFixed, ItemHeight = 22, IntegralHeight = false, BorderStyle = BorderStyle.None };
            list.DrawItem += DrawEntry;
            list.MouseClick += (sender, e) => { int index = list.IndexFromPoint(e.Location); if (index >= 0 && shown[index] is PaletteItem) Choose(index); };
            list.KeyDown += QueryKeyDown;

            SuspendLayout();
            Controls.Add(list);
            Controls.Add(queryEdit);
            AutoScaleDimensions = new SizeF(96f, 96f);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(560, 380);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            KeyPreview = true;
            Text = "Command palette";
            Name = "CommandPaletteForm";
            ResumeLayout(false);

            Arrange();
        }

        /// <summary>The entry chosen, once the palette closed with OK.</summary>
        public PaletteItem Chosen { get; private set; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            queryEdit.Focus();
        }

        private void Arrange()
        {
            shown = PaletteRanker.Arrange(items, queryEdit.Text);
            list.BeginUpdate();
            try
            {
                list.Items.Clear();
                foreach (object entry in shown)
                {
                    list.Items.Add(entry);
                }
            }
            finally
            {
                list.EndUpdate();
            }
            list.SelectedIndex = NextItem(-1, 1);
        }

        /// <summary>The first entry (not a group caption) from <paramref name="from"/> on in the given direction, or -1.</summary>
        private int NextItem(int from, int step)
        {
            for (int i = from + step; i >= 0 && i < shown.Count; i += step)
            {
                if (shown[i] is PaletteItem)
                {
                    return i;
                }
            }
            return -1;
        }

        private void QueryKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Down:
                case Keys.Up:
                    int next = NextItem(list.SelectedIndex, e.KeyCode == Keys.Down ? 1 : -1);
                    if (next >= 0)
                    {
                        list.SelectedIndex = next;
                    }
                    e.Handled = true;
                    break;
                case Keys.Return:
                    if (list.SelectedIndex >= 0)
                    {
                        Choose(list.SelectedIndex);
                    }
                    e.Handled = true;
                    break;
                case Keys.Escape:
                    DialogResult = DialogResult.Cancel;
                    e.Handled = true;
                    break;
            }
        }

        private void Choose(int index)
        {
            Chosen = shown[index] as PaletteItem;
            if (Chosen != null)
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void DrawEntry(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= shown.Count)
            {
                return;
            }
            var item = shown[e.Index] as PaletteItem;
            if (item == null)
            {
                if (groupFont == null)
                {
                    groupFont = new Font(list.Font, FontStyle.Bold);
                }
                e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
                TextRenderer.DrawText(e.Graphics, Convert.ToString(shown[e.Index]), groupFont, e.Bounds, SystemColors.GrayText, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                return;
            }
            e.DrawBackground();
            Color fore = (e.State & DrawItemState.Selected) != 0 ? SystemColors.HighlightText : list.ForeColor;
            Rectangle text = new Rectangle(e.Bounds.Left + 12, e.Bounds.Top, e.Bounds.Width - 12, e.Bounds.Height);
            TextRenderer.DrawText(e.Graphics, item.Text, list.Font, text, fore, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            string right = string.IsNullOrEmpty(item.Shortcut) ? item.Detail : item.Shortcut + "   " + item.Detail;
            TextRenderer.DrawText(e.Graphics, right ?? string.Empty, list.Font, text, (e.State & DrawItemState.Selected) != 0 ? fore : SystemColors.GrayText, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && groupFont != null)
            {
                groupFont.Dispose();
                groupFont = null;
            }
            base.Dispose(disposing);
        }
    }
}
