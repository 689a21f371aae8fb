/*
 * Holds the five fonts EntryLayout assigns to the different kinds of help text.
 */
using System.Drawing;

namespace Completion
{
    internal sealed class FontSet
    {
        public Font DescriptionFont;
        public Font SummaryFont;
        public Font LabelFont;
        public Font SyntaxFont;
        public Font ResultFont;
    }
}
