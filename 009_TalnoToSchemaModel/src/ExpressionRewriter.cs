using System.Collections.Generic;
using System.Text;

namespace TalnoTo.SchemaModel
{
    /// <summary>Rewrites the column names an expression text refers to.</summary>
    public static class ExpressionRewriter
    {
        /// <summary>
        /// The expression with every identifier that names an old column replaced by its new name,
        /// in one pass (so swapped names stay swapped). Bare, "double-quoted", [bracketed] and
        /// `backticked` identifiers are rewritten and keep their quoting; string literals are left
        /// alone. The comparison is the dictionary's own.
        /// </summary>
        public static string RenameColumns(string expression, IReadOnlyDictionary<string, string> renames)
        {
            if (string.IsNullOrEmpty(expression) || renames == null || renames.Count == 0)
                return expression;

            var result = new StringBuilder(expression.Length);
            int i = 0;
            while (i < expression.Length)
            {
                char c = expression[i];
                if (c == '\'')
                {
                    int end = ClosingQuote(expression, i, '\'');
                    if (end < 0)
                        end = expression.Length;
                    result.Append(expression, i, end - i);
                    i = end;
                }
                else if (c == '"' || c == '[' || c == '`')
                {
                    char close = c == '[' ? ']' : c;
                    int end = ClosingQuote(expression, i, close);
                    string renamed;
                    if (end > 0 && renames.TryGetValue(Unquoted(expression.Substring(i + 1, end - i - 2), close), out renamed))
                        result.Append(c).Append(renamed.Replace(close.ToString(), new string(close, 2))).Append(close);
                    else
                        result.Append(expression, i, (end > 0 ? end : expression.Length) - i);
                    i = end > 0 ? end : expression.Length;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    int start = i;
                    while (i < expression.Length && (char.IsLetterOrDigit(expression[i]) || expression[i] == '_' || expression[i] == '$' || expression[i] == '#'))
                        i++;
                    string word = expression.Substring(start, i - start);
                    string renamed;
                    result.Append(renames.TryGetValue(word, out renamed) ? renamed : word);
                }
                else if (char.IsDigit(c))
                {
                    int start = i;
                    while (i < expression.Length && (char.IsLetterOrDigit(expression[i]) || expression[i] == '_' || expression[i] == '.'))
                        i++;
                    result.Append(expression, start, i - start);
                }
                else
                {
                    result.Append(c);
                    i++;
                }
            }
            return result.ToString();
        }

        private static string Unquoted(string inner, char close)
        {
            return inner.Replace(new string(close, 2), close.ToString());
        }

        /// <summary>The index just past the closing quote of a quoted run starting at
        /// <paramref name="start"/>, or -1 when the run is not closed; a doubled closing quote
        /// stays inside the run.</summary>
        private static int ClosingQuote(string text, int start, char close)
        {
            int i = start + 1;
            while (i < text.Length)
            {
                if (text[i] == close)
                {
                    if (i + 1 < text.Length && text[i + 1] == close)
                    {
                        i += 2;
                        continue;
                    }
                    return i + 1;
                }
                i++;
            }
            return -1;
        }
    }
}
