using System;

namespace TalnoTo.Modules.QueryExecutor.Snippets
{
    /// <summary>
    /// What the caret sitting right after a word means - the half of the feature that is
    /// not UI at all.
    /// </summary>
    public static class SnippetTrigger
    {
        /// <summary>
        /// A word directly after one of these characters is treated as part of a larger token, as
        /// in "x.es".
        /// </summary>
        private const string NotAWord = ".@#$[`\\";

        /// <summary>A letter, a digit or an underscore - the shape of a shortcut.</summary>
        public static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_';

        /// <summary>The word ending at the caret, and where it starts. False when the caret
        /// is not at the end of a word, or the word follows a character that makes it part
        /// of something else - <c>x.es|</c> is a column being qualified, not a snippet being run.</summary>
        public static bool TryFindWord(string text, int caret, out int start, out string word)
        {
            start = caret;
            word = null;
            // A caret equal to text.Length is allowed: the word can end the text.
            if (text == null || caret <= 0 || caret > text.Length) return false;
            int begin = caret;
            while (begin > 0 && IsWordChar(text[begin - 1])) begin--;
            // The character before the caret is not a word character, so there is no word to
            // expand.
            if (begin == caret) return false;

            // A word right after one of these characters is not a shortcut.
            if (begin > 0 && NotAWord.IndexOf(text[begin - 1]) >= 0) return false;

            start = begin;
            word = text.Substring(begin, caret - begin);
            return true;
        }

        /// <summary>The indentation of the line the position is on, so a snippet dropped
        /// into a nested block can keep it.</summary>
        public static string IndentationOf(string text, int position)
        {
            if (text == null) return string.Empty;
            int lineStart = Math.Min(position, text.Length);
            while (lineStart > 0 && text[lineStart - 1] != '\n' && text[lineStart - 1] != '\r') lineStart--;
            int end = lineStart;
            while (end < text.Length && (text[end] == ' ' || text[end] == '\t')) end++;
            return text.Substring(lineStart, end - lineStart);
        }
    }
}
