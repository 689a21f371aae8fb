using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.Strings;
using TalnoTo.Modules.QueryExecutor;
using TalnoTo.Modules.QueryExecutor.Autocomplete;
using TalnoTo.Modules.QueryExecutor.KeywordHelp;

namespace Completion
{
    /// <summary>
    /// The help card: a header (the dialect's logo, the word and its kind) over the entry that
    /// <see cref="EntryLayout"/> lays out, scrolled with the wheel. See-also links ask for the word
    /// (Ctrl+click or a middle click: in a new tab); in panel mode the syntax and example carry their
    /// copy/insert chips.
    /// </summary>
    public class DocumentPanel : Control
    {
        private ItemDocument document;
        private HelpEntry entry;
        private EntryLayout layout;
        private int layoutWidth = -1;
        private int scroll;
        private readonly ToolTip tip = new ToolTip();
        private string shownTip;

        public DocumentPanel()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>The word of a see-also link that was clicked.</summary>
        public sealed class SeeAlsoEventArgs : EventArgs
        {
            public string Word { get; set; }

            public bool NewTab { get; set; }
        }

        /// <summary>A chip of the card was clicked: copy the syntax (strict), copy the example, or insert it.</summary>
        public sealed class CardActionEventArgs : EventArgs
        {
            public const string Strict = "strict";
            public const string Loose = "loose";
            public const string Insert = "insert";

            public string Action { get; set; }

            public string Text { get; set; }
        }

        public event EventHandler BackRequested;

        public event EventHandler<SeeAlsoEventArgs> SeeAlsoRequested;

        public event EventHandler<CardActionEventArgs> CardAction;

        /// <summary>The dialect's logo before the title; null for none.</summary>
        public Image HeaderLogo { get; set; }

        public int HeaderLogoSize { get { return Scale(20); } }

        /// <summary>True in the pinned panel: the card shows its copy and insert chips.</summary>
        public bool PanelMode { get; set; }

        /// <summary>Shows the back arrow in the header.</summary>
        public bool CanGoBackExternal { get; set; }

        /// <summary>Shows a document; a keyword's help document shows its whole help entry.</summary>
        public void ShowDocument(ItemDocument doc, string summary)
        {
            document = doc;
            entry = doc == null ? null : KeywordHelpStore.ShippedDialects.Select(d => KeywordHelpStore.Find(d, doc.Name))
                .FirstOrDefault(e => e != null && e.Summary == summary && e.Syntax.All(line => doc.Text.Contains(line))) ?? AsEntry(doc, summary);
            layoutWidth = -1;
            scroll = 0;
            Invalidate();
        }

        /// <summary>A document that is no keyword's help (a table, a column) as an entry: its text and rows.</summary>
        private static HelpEntry AsEntry(ItemDocument doc, string summary)
        {
            string text = doc.ToString();
            int firstLine = text.IndexOf('\n');
            return new HelpEntry { Word = doc.Name, Kind = doc.KindWord, Summary = summary, Description = firstLine < 0 ? null : text.Substring(firstLine + 1) };
        }

        /// <summary>Scrolls the card by <paramref name="delta"/> pixels (negative: up), within its height.</summary>
        public void ScrollHelp(int delta)
        {
            EnsureLayout();
            int max = layout == null ? 0 : Math.Max(0, layout.TotalHeight + HeaderHeight - Height);
            scroll = Math.Max(0, Math.Min(max, scroll + delta));
            Invalidate();
        }

        private int Scale(int px)
        {
            // Mono's WinForms has no Control.DeviceDpi: the DPI is read from the control's graphics.
            using (Graphics g = CreateGraphics()) return (int)Math.Round(px * g.DpiX / 96.0);
        }

        private int HeaderHeight { get { return Scale(36); } }

        private Rectangle BackBounds { get { return new Rectangle(Scale(6), Scale(8), Scale(20), Scale(20)); } }

        private FontSet fonts;

        private FontSet Fonts
        {
            get
            {
                return fonts ?? (fonts = new FontSet
                {
                    DescriptionFont = new Font(Font.FontFamily, 9f),
                    SummaryFont = new Font(Font.FontFamily, 9.5f, FontStyle.Bold),
                    LabelFont = new Font(Font.FontFamily, 8f, FontStyle.Bold),
                    SyntaxFont = new Font(FontFamily.GenericMonospace, 9f),
                    ResultFont = new Font(Font.FontFamily, 8f, FontStyle.Italic),
                });
            }
        }

        private void EnsureLayout()
        {
            if (entry == null) { layout = null; return; }
            if (layout != null && layoutWidth == Width) return;
            using (Graphics g = CreateGraphics())
            {
                string dialect = entry.Dialect;
                layout = EntryLayout.Create(entry, g, Width, Fonts, Scale,
                    word => dialect != null && KeywordHelpStore.Find(dialect, word) != null, null, PanelMode);
            }
            layoutWidth = Width;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            if (entry == null) return;
            EnsureLayout();

            g.TranslateTransform(0, HeaderHeight - scroll);
            foreach (TextBlock block in layout.Items)
            {
                if (block == null) continue;
                if (block.IsRule)
                {
                    using (var brush = new SolidBrush(block.ForeColor)) g.FillRectangle(brush, block.Bounds);
                    continue;
                }
                if (block.BackColor.HasValue)
                {
                    using (var brush = new SolidBrush(block.BackColor.Value)) g.FillRectangle(brush, block.Bounds);
                    if (!block.IsBox)
                        using (var pen = new Pen(block.ForeColor)) g.DrawRectangle(pen, block.Bounds);
                }
                if (string.IsNullOrEmpty(block.Text)) continue;
                if (block.IsLink)
                {
                    using (var link = new Font(block.Font, FontStyle.Underline))
                        TextRenderer.DrawText(g, block.Text, link, block.Bounds, block.ForeColor, block.Flags);
                }
                else
                {
                    TextRenderer.DrawText(g, block.Text, block.Font, block.Bounds, block.ForeColor, block.Flags);
                }
            }
            g.ResetTransform();

            // The header stays on top while the card scrolls.
            using (var brush = new SolidBrush(BackColor)) g.FillRectangle(brush, 0, 0, Width, HeaderHeight);
            int x = Scale(10);
            if (CanGoBackExternal)
            {
                TextRenderer.DrawText(g, "\u2190", Fonts.SummaryFont, BackBounds, EntryLayout.LinkColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                x = BackBounds.Right + Scale(6);
            }
            if (HeaderLogo != null)
            {
                g.DrawImage(HeaderLogo, x, (HeaderHeight - HeaderLogoSize) / 2, HeaderLogoSize, HeaderLogoSize);
                x += HeaderLogoSize + Scale(6);
            }
            using (var title = new Font(Font.FontFamily, 12f, FontStyle.Bold))
            {
                Size size = TextRenderer.MeasureText(g, entry.Word ?? string.Empty, title);
                TextRenderer.DrawText(g, entry.Word, title, new Point(x, (HeaderHeight - size.Height) / 2), ForeColor, TextFormatFlags.NoPrefix);
                TextRenderer.DrawText(g, entry.Kind, Fonts.LabelFont, new Rectangle(x + size.Width + Scale(8), 0, Math.Max(0, Width - x - size.Width - Scale(8)), HeaderHeight),
                    ThemeColors.GetMutedTextColor(), TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis);
            }
            using (var pen = new Pen(ThemeColors.GetControlEdgeColor())) g.DrawLine(pen, 0, HeaderHeight - 1, Width, HeaderHeight - 1);
        }

        private TextBlock BlockAt(Point p)
        {
            if (layout == null || p.Y < HeaderHeight) return null;
            var at = new Point(p.X, p.Y - HeaderHeight + scroll);
            return layout.Items.LastOrDefault(b => b != null && (b.IsLink || b.IsSyntaxTag) && b.Bounds.Contains(at));
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            ScrollHelp(-e.Delta * Scale(40) / 120);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            TextBlock block = BlockAt(e.Location);
            Cursor = block != null || (CanGoBackExternal && BackBounds.Contains(e.Location)) ? Cursors.Hand : Cursors.Default;
            string hint = block == null ? null : block.Hint;
            if (hint == shownTip) return;
            shownTip = hint;
            if (hint == null) tip.Hide(this);
            else tip.Show(hint, this, e.X + Scale(12), e.Y + Scale(16), 4000);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (CanGoBackExternal && e.Button == MouseButtons.Left && BackBounds.Contains(e.Location))
            {
                BackRequested?.Invoke(this, EventArgs.Empty);
                return;
            }
            TextBlock block = BlockAt(e.Location);
            if (block == null) return;
            if (block.IsLink)
            {
                bool newTab = e.Button == MouseButtons.Middle || (ModifierKeys & Keys.Control) != 0;
                SeeAlsoRequested?.Invoke(this, new SeeAlsoEventArgs { Word = block.LinkTarget, NewTab = newTab });
            }
            else if (e.Button == MouseButtons.Left)
            {
                string action = block.Text == StringTable.GetString1485() ? CardActionEventArgs.Insert
                    : block.Kind == StringTable.GetString1475() ? CardActionEventArgs.Strict : CardActionEventArgs.Loose;
                CardAction?.Invoke(this, new CardActionEventArgs { Action = action, Text = block.Tooltip });
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            layoutWidth = -1;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) tip.Dispose();
            base.Dispose(disposing);
        }
    }
}
