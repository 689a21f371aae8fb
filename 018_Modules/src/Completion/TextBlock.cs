/*
 * One positioned drawing item produced by EntryLayout: text with its font and colors, or a rule,
 * box, link or action chip, as its flags select.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Completion
{
    internal sealed class TextBlock
    {
        public string Kind;
        public Rectangle Bounds;
        public string Text;
        public Font Font;
        public Color ForeColor;
        public TextFormatFlags Flags;
        public Color? BackColor;
        public bool IsRule;
        public bool IsBox;
        public bool IsLink;
        public string LinkTarget;
        public string Hint;
        public string Tooltip;
        public bool IsSyntaxTag;
    }
}
