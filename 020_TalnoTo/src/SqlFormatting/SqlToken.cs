/*
 * Splits SQL text into a flat list of SqlToken values in one left-to-right pass. Flags derived
 * from the dialect string switch comment styles, quoting, variables, prefixed literals and
 * whole-line batch or delimiter commands on and off. Tokenize drives the scan and calls the static
 * helpers to find where lines, comments and quoted runs end. Each token records its kind, its
 * source text and the newlines before it. A delimiter command changes the delimiter for the rest
 * of the scan, and an unterminated comment, string or quoted run turns the remainder into one Raw
 * token and ends the scan.
 */
using System;
using System.Collections.Generic;
using TalnoTo.Modules.QueryExecutor.Formatting;
using Strings;

namespace SqlFormatting
{
	internal sealed class SqlToken
	{
		/// <summary>
		/// Matches only Word tokens, ignoring case, so a quoted identifier or string with the same
		/// letters never counts as the keyword.
		/// </summary>
		public bool IsKeyword(string word) { return Kind == FKind.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase); }
		/// <summary>
		/// True only for a Punct token of exactly one character, so multi-character Punct text
		/// never matches.
		/// </summary>
		public bool IsPunctuation(char c) { return Kind == FKind.Punct && Text.Length == 1 && Text[0] == c; }

		/// <summary>Returns true if this token is a comment (line or block).</summary>
		public bool IsComment() => Kind == FKind.LineComment || Kind == FKind.BlockComment;

		public override string ToString() { return Kind + StringTable.Text0() + Text; }

		/// <summary>
		/// Set once by the tokenizer; IsKeyword, IsPunctuation and IsComment all branch on it
		/// first.
		/// </summary>
		public FKind Kind;
		/// <summary>
		/// The exact source slice, except that Command lines are trimmed and comments lose trailing
		/// whitespace.
		/// </summary>
		public string Text;
		/// <summary>Newlines seen between the previous token and this one.</summary>
		public int NewlinesBefore;
		/// <summary>Whether the character immediately preceding this token in
		/// the original text is whitespace.</summary>
		public bool HasLeadingSpace;
	}

	internal static class SqlTokenizer
	{
		/// <summary>
		/// Tried before TwoCharOperators so the longest operator wins; each candidate is compared
		/// on exactly its first three characters.
		/// </summary>
		static readonly string[] ThreeCharOperators = new []{ StringTable.Text27(), StringTable.Text28(), StringTable.Text29(), StringTable.Text30(), StringTable.Text31(), StringTable.Text32(), StringTable.Text33(), StringTable.Text34() };
		static readonly string[] TwoCharOperators = new [] { StringTable.Text35(), StringTable.Text36(), StringTable.Text37(), StringTable.Text38(), StringTable.Text39(), StringTable.Text40(), StringTable.Text41(), StringTable.Text42(), StringTable.Text43(), StringTable.Text44(), StringTable.Text45(), StringTable.Text46(), StringTable.Text47(), StringTable.Text48(), StringTable.Text49(), StringTable.Text50(), StringTable.Text51(), StringTable.Text52(), StringTable.Text53(), StringTable.Text54(), StringTable.Text55(), StringTable.Text56(), StringTable.Text57(), StringTable.Text58(), StringTable.Text59(), StringTable.Text60(), StringTable.Text61(), StringTable.Text62(), StringTable.Text39() };

		public static List<SqlToken> Tokenize(string text, string dialect)
		{
			List<SqlToken> tokens = new List<SqlToken>();
			// Ordinal, case-sensitive comparisons, so the caller must pass the dialect already
			// normalised; an unrecognised dialect leaves every flag false.
			bool isMySql = dialect == StringTable.Text1() || dialect == StringTable.Text2();
			bool isTSql = dialect == StringTable.Text3();
			bool isPostgres = dialect == StringTable.Text4();
			bool isOracle = dialect == StringTable.Text5();
			bool isBracketDialect = dialect == StringTable.Text6();
			// Replaced by the argument of a delimiter command; while it keeps this initial value,
			// the delimiter checks below are skipped.
			string delimiter = StringTable.Text7();
			// Ends up holding the offset of each token's first character, parallel to tokens, for
			// the HasLeadingSpace pass.
			List<int> starts = new List<int>();
			int lastStart = 0;
			int pos = 0;
			int length = text.Length;
			// Newlines seen since the last token.
			int newlines = 0;
			// True while nothing but whitespace precedes the scanner on the physical line.
			bool atLineStart = true;

			while (pos < length)
			{
				char ch = text[pos];
				// Only '\n' is counted, so a CRLF pair counts once and the '\r' is skipped as
				// whitespace.
				if (ch == '\n')
				{
					newlines++;
					pos++;
					atLineStart = true;
					continue;
				}
				if (char.IsWhiteSpace(ch))
				{
					pos++;
					continue;
				}

				int start = pos;
				// Record this token's start offset.
				while (starts.Count < tokens.Count)
					starts.Add(lastStart);
				// Every branch that emits a token starts after this point, so the token added on
				// the previous iteration receives lastStart, which is its own start, before
				// lastStart moves on.
				lastStart = start;

				// Command detection: only meaningful at line starts.
				if (atLineStart)
				{
					// A command must fill the whole trimmed line; pos then jumps to the line end,
					// so nothing else on that line is tokenized.
					int lineEnd = LineEnd(text, pos);
					string line = text.Substring(pos, lineEnd - pos).Trim();
					if (isTSql && IsBatchCommand(line))
					{
						AddToken(tokens, FKind.Command, line, newlines);
						pos = lineEnd;
						newlines = 0;
						atLineStart = false;
						continue;
					}
					if (isMySql && line.StartsWith(StringTable.Text8(), StringComparison.OrdinalIgnoreCase))
					{
						// The prefix must be followed by the end of the line or by whitespace; any
						// non-empty remainder becomes the delimiter for all later text.
						if (line.Length == 9 || char.IsWhiteSpace(line[9]))
						{
							string argument = line.Length > 9 ? line.Substring(9).Trim() : string.Empty;
							if (argument.Length > 0)
								delimiter = argument;
							AddToken(tokens, FKind.Command, line, newlines);
							pos = lineEnd;
							newlines = 0;
							atLineStart = false;
							continue;
						}
					}
					if (isOracle && line == StringTable.Text9())
					{
						AddToken(tokens, FKind.Command, line, newlines);
						pos = lineEnd;
						newlines = 0;
						atLineStart = false;
						continue;
					}
				}
				// Any token that is not a command clears this, so commands are recognised only as
				// the first token on a line.
				atLineStart = false;

				// Custom statement delimiter.
				if (delimiter != StringTable.Text7() &&
					string.CompareOrdinal(text, pos, delimiter, 0, delimiter.Length) == 0)
				{
					// Tested before comments, quotes and operators, so a custom delimiter wins
					// even when its characters could start one of those.
					pos += delimiter.Length;
					AddToken(tokens, FKind.Terminator, delimiter, newlines);
					newlines = 0;
					continue;
				}

				// Line comment --
				if (ch == '-' && pos + 1 < length && text[pos + 1] == '-')
				{
					// In MySQL, the dashes start a comment only when followed by whitespace or the
					// end of the text; otherwise they fall through to the operator cases, as in
					// "1--2".
					if (!isMySql || pos + 2 >= length || char.IsWhiteSpace(text[pos + 2]))
					{
						pos = LineEnd(text, pos);
						// The comment stops before the line break, so the break is counted into
						// the next token's NewlinesBefore.
						AddToken(tokens, FKind.LineComment, text.Substring(start, pos - start).TrimEnd(new char[0]), newlines);
						newlines = 0;
						continue;
					}
				}

				// Hash comment (# to end of line).
				if ((ch == '#') & isMySql)
				{
					pos = LineEnd(text, pos);
					AddToken(tokens, FKind.LineComment, text.Substring(start, pos - start).TrimEnd(new char[0]), newlines);
					newlines = 0;
					continue;
				}

				// Block comment.
				if (ch == '/' && pos + 1 < length && text[pos + 1] == '*')
				{
					int commentEnd = BlockCommentEnd(text, pos, isTSql | isPostgres);
					if (commentEnd < 0)
					{
						AddToken(tokens, FKind.Raw, text.Substring(pos), newlines);
						return tokens;
					}
					pos = commentEnd;
					AddToken(tokens, FKind.BlockComment, text.Substring(start, pos - start), newlines);
					newlines = 0;
					continue;
				}

				// String literal with doubling escape.
				if (ch == '\'' || (ch == '"' & isMySql))
				{
					// MySQL also treats double quotes as string delimiters and enables backslash
					// escapes inside them.
					int stringEnd = QuotedEnd(text, pos, ch, isMySql);
					if (stringEnd < 0)
					{
						AddToken(tokens, FKind.Raw, text.Substring(pos), newlines);
						return tokens;
					}
					pos = stringEnd;
					AddToken(tokens, FKind.String, text.Substring(start, pos - start), newlines);
					newlines = 0;
					continue;
				}

				// Dollar-quoted string $$...$$ or $tag$...$tag$, and positional parameters $1.
				if (isPostgres && ch == '$')
				{
					// Collects letters, digits and underscores after '$' to find a possible tag,
					// as in "$$" (empty tag) or "$body$".
					int tagEnd = pos + 1;
					for (; tagEnd < length && (char.IsLetterOrDigit(text[tagEnd]) || text[tagEnd] == '_'); tagEnd++)
					{
					}
					// A tag counts only if it is empty or does not begin with a digit, so "$1" is
					// left to the positional-parameter case below.
					if (tagEnd < length && text[tagEnd] == '$' && (tagEnd <= pos + 1 || !char.IsDigit(text[pos + 1])))
					{
						string tag = text.Substring(pos, tagEnd - pos + 1);
						// The closing tag must match the opening one exactly, including case.
						int closeTag = text.IndexOf(tag, tagEnd + 1, StringComparison.Ordinal);
						if (closeTag < 0)
						{
							AddToken(tokens, FKind.Raw, text.Substring(pos), newlines);
							return tokens;
						}
						// End just past the closing tag.
						pos = closeTag + tag.Length;
						AddToken(tokens, FKind.String, text.Substring(start, pos - start), newlines);
						newlines = 0;
						continue;
					}
					if (pos + 1 < length && char.IsDigit(text[pos + 1]))
					{
						// Consumes all digits, so "$12" becomes one Variable token.
						pos++;
						for (; pos < length && char.IsDigit(text[pos]); pos++)
						{
						}
						AddToken(tokens, FKind.Variable, text.Substring(start, pos - start), newlines);
						newlines = 0;
						continue;
					}
				}

				// Quoted identifier.
				if (ch == '"' || ch == '`' || (ch == '[' && (isTSql | isBracketDialect)))
				{
					// Bracketed names close with ']', and other quoted identifiers close with the
					// same character; a doubled closer stays inside.
					char close = ch == '[' ? ']' : ch;
					int quotedEnd = QuotedEnd(text, pos, close, false);
					if (quotedEnd < 0)
					{
						AddToken(tokens, FKind.Raw, text.Substring(pos), newlines);
						return tokens;
					}
					pos = quotedEnd;
					AddToken(tokens, FKind.Quoted, text.Substring(start, pos - start), newlines);
					newlines = 0;
					continue;
				}

				// Variable / bind variable.
				if ((ch == '@' && pos + 1 < length && (
						char.IsLetterOrDigit(text[pos + 1]) || text[pos + 1] == '_' || text[pos + 1] == '@' ||
						text[pos + 1] == '#' || text[pos + 1] == '$')) ||
					(isOracle && ch == ':' && pos + 1 < length && (char.IsLetterOrDigit(text[pos + 1]) || text[pos + 1] == '_')))
				{
					// A MySQL dot continues the name only when the token began with "@@" and a
					// letter follows, so "@@session.x" stays one token.
					pos++;
					while (pos < length && (text[pos] == '@' || char.IsLetterOrDigit(text[pos]) || text[pos] == '_' || text[pos] == '$' ||
						text[pos] == '#' || (isMySql && text[pos] == '.' && pos + 1 < length && char.IsLetter(text[pos + 1]) && text[start + 1] == '@')))
					{
						pos++;
					}
					AddToken(tokens, FKind.Variable, text.Substring(start, pos - start), newlines);
					newlines = 0;
					continue;
				}

				// Temp tables #name.
				if ((ch == '#') & isTSql)
				{
					// Reached only when '#' was not taken as a MySQL comment; T-SQL names such as
					// "##tmp" become Variable tokens.
					pos++;
					while (pos < length && (text[pos] == '#' || char.IsLetterOrDigit(text[pos]) || text[pos] == '_' || text[pos] == '$'))
						pos++;
					AddToken(tokens, FKind.Variable, text.Substring(start, pos - start), newlines);
					newlines = 0;
					continue;
				}

				// Identifier / keyword, also prefixed string literals.
				if (char.IsLetter(ch) || ch == '_')
				{
					pos++;
					while (pos < length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_' || text[pos] == '$' || (isOracle && text[pos] == '#')))
					{
						// Stops a word at the custom delimiter; with "$$" as delimiter, "END$$"
						// yields the word END and then a Terminator, not one word.
						if (delimiter != StringTable.Text7() &&
							string.CompareOrdinal(text, pos, delimiter, 0, delimiter.Length) == 0) break;
						pos++;
					}
					string word = text.Substring(start, pos - start);
					// A word of at most two characters that is a literal prefix and is directly
					// followed by a quote makes one String token, prefix included.
					if (pos < length && text[pos] == '\'' && word.Length <= 2
						&& IsLiteralPrefix(word))
					{
						// Oracle alternative quoting for the listed prefixes; backslash escapes
						// apply only for Postgres with its two listed prefixes.
						int literalEnd = (isOracle && (word == StringTable.Text10() || word == StringTable.Text11() || word == StringTable.Text12() ||
							word == StringTable.Text13() || word == StringTable.Text14() || word == StringTable.Text15()))
							? AlternativeQuoteEnd(text, pos)
							: QuotedEnd(text, pos, '\'', isPostgres && (word == StringTable.Text16() || word == StringTable.Text17()));
						if (literalEnd < 0)
						{
							// The Raw token starts at the prefix, not at the quote.
							AddToken(tokens, FKind.Raw, text.Substring(start), newlines);
							return tokens;
						}
						pos = literalEnd;
						AddToken(tokens, FKind.String, text.Substring(start, pos - start), newlines);
						newlines = 0;
						continue;
					}
					AddToken(tokens, FKind.Word, word, newlines);
					newlines = 0;
					continue;
				}

				// Number (also .5)
				if (char.IsDigit(ch) || ch == '.' && pos + 1 < length && char.IsDigit(text[pos + 1]) &&
					(tokens.Count <= 0 || !IsValueLike(tokens[tokens.Count - 1]) || newlines != 0 || tokens[tokens.Count - 1].Kind == FKind.Operator))
				{
					// A digit always starts a number, while ".5" does so only when it cannot be a
					// qualifier: at the start, after a newline, or after a token that is not
					// value-like.
					pos++;
					while (pos < length)
					{
						// The run takes letters, digits, underscores and single dots, so "1.5e-3"
						// is one token while "1..5" stops before "..".
						char next = text[pos];
						if (char.IsLetterOrDigit(next) || next == '_')
							pos++;
						else if (next == '.' && !(pos + 1 < length && text[pos + 1] == '.'))
							pos++;
						else if ((next == '+' || next == '-') && (text[pos - 1] == 'e' || text[pos - 1] == 'E') &&
							pos + 1 < length && char.IsDigit(text[pos + 1]) && !text.Substring(start, pos - start).StartsWith(StringTable.Text18(), StringComparison.OrdinalIgnoreCase))
							pos++;
						else
							break;
					}

					AddToken(tokens, FKind.Number, text.Substring(start, pos - start), newlines);
					newlines = 0;
					continue;
				}

				// Punctuation.
				if (ch == '(' || ch == ')' || ch == ',' || ch == ';' || ch == '.')
				{
					// Single characters only; a dot reaches here when it does not start a number,
					// as in "t.col".
					pos++;
					AddToken(tokens, FKind.Punct, ch.ToString(), newlines);
					newlines = 0;
					continue;
				}

				// Operators, longest first.
				string op = null;
				// Three-character candidates are tried first, then two-character ones, then the
				// single character.
				foreach (string candidate in ThreeCharOperators)
				{
					if (string.CompareOrdinal(text, pos, candidate, 0, 3) == 0) { op = candidate; break; }
				}
				if (op == null)
				{
					foreach (string candidate in TwoCharOperators)
					{
						if (string.CompareOrdinal(text, pos, candidate, 0, 2) == 0) { op = candidate; break; }
					}
				}
				if (op == null) op = ch.ToString();
				if (op.Length > 1)
				{
					// A longer match containing either of these strings is cut back to one
					// character, so the rest is scanned again on the next iteration.
					if (op.Contains(StringTable.Text19()) || op.Contains(StringTable.Text20()))
						op = ch.ToString();
				}
				pos += op.Length;
				// The operators listed here are emitted as Punct even though they are matched in
				// the operator tables.
				AddToken(tokens, (op == StringTable.Text21() || op == StringTable.Text22() || op == StringTable.Text23() || op == StringTable.Text24()) ? FKind.Punct : FKind.Operator, op,
					newlines);
				newlines = 0;
			}

			// Catch up the start offsets for the remaining tokens.
			while (starts.Count < tokens.Count)
				starts.Add(lastStart);
			// Runs only when the scan finishes without a Raw early return; the first token, at
			// offset 0, always gets false.
			for (int index = 0; index < tokens.Count; index++)
			{
				tokens[index].HasLeadingSpace = starts[index] > 0 && char.IsWhiteSpace(text[starts[index] - 1]);
			}
			return tokens;
		}

		/// <summary>
		/// Word, Number, String, Quoted, Variable and ")" end an operand, so a following ".5" is
		/// read as a dot and a number.
		/// </summary>
		static bool IsValueLike(SqlToken token) => token.Kind == FKind.Word || token.Kind == FKind.Number || token.Kind == FKind.String ||
										   token.Kind == FKind.Quoted || token.Kind == FKind.Variable || token.IsPunctuation(')');

		/// <summary>
		/// Case-insensitive; prefixes of other lengths can still match only through the final
		/// comparison.
		/// </summary>
		static bool IsLiteralPrefix(string prefix)
		{
			string lower = prefix.ToLowerInvariant();
			switch (lower)
			{
				case "b":
				case "e":
				case "n":
				case "q":
				case "r":
				case "u":
				case "x":
					return true;
				default:
					return lower == StringTable.Text12();
			}
		}

		static void AddToken(List<SqlToken> tokens, FKind kind, string text, int newlines)
		{
			// HasLeadingSpace stays false here and is filled in by the pass at the end of
			// Tokenize.
			tokens.Add(new SqlToken { Kind = kind, Text = text, NewlinesBefore = newlines });
		}

		/// <summary>
		/// Returns the index of the first '\r' or '\n' at or after start, or the text length, so
		/// the line break itself is never included.
		/// </summary>
		static int LineEnd(string text, int start)
		{
			int end = start;
			for (; end < text.Length && text[end] != '\n' && text[end] != '\r'; end++)
			{
			}
			return end;
		}

		static bool IsBatchCommand(string line)
		{
			// After the prefix, the rest must be empty or an integer, so a prefix followed by " 5"
			// matches but a prefix followed by letters does not.
			if (line.Length < 2 || !line.StartsWith(StringTable.Text25(), StringComparison.OrdinalIgnoreCase))
				return false;

			string rest = line.Substring(2).Trim();
			int count;
			return rest.Length == 0 || int.TryParse(rest, out count);
		}

		/// <summary>Scan from <paramref name="start"/> (at <c>/*</c>) to the
		/// matching close. Nest only when allowed. Returns the index just
		/// past the close, or -1.</summary>
		static int BlockCommentEnd(string text, int start, bool nested)
		{
			int depth = 1;
			int i = start + 2;
			while (i < text.Length)
			{
				if (nested && text[i] == '/' && i + 1 < text.Length && text[i + 1] == '*') { depth++; i += 2; }
				else if (text[i] == '*' && i + 1 < text.Length && text[i + 1] == '/') { depth--; i += 2; if (depth == 0) return i; }
				else i++;
			}
			return -1;
		}

		/// <summary>Scan a quoted literal/identifier starting at the quote
		/// char. Handles doubling escapes always; backslash escapes only when
		/// <paramref name="backslashEscapes"/> is set. Returns past the close, or -1.</summary>
		static int QuotedEnd(string text, int start, char quote, bool backslashEscapes)
		{
			int i = start + 1;
			while (i < text.Length)
			{
				char ch = text[i];
				// A backslash skips the next character, so an escaped quote never closes the
				// literal.
				if (backslashEscapes && ch == '\\' && i + 1 < text.Length) { i += 2; continue; }
				if (ch == quote)
				{
					// A doubled quote is kept as content, as in 'it''s', and scanning continues
					// past both characters.
					if (i + 1 < text.Length && text[i + 1] == quote) { i += 2; continue; }
					return i + 1;
				}
				i++;
			}
			return -1;
		}

		/// <summary>Index past an alternative-quote literal whose opening quote is at
		/// <paramref name="start"/>, or -1. Bracket-like openers close with their partner.</summary>
		static int AlternativeQuoteEnd(string text, int start)
		{
			// The delimiter character directly follows the opening quote; a quote at the end of
			// the text cannot start a literal.
			if (start + 1 >= text.Length) return -1;
			char open = text[start + 1];
			char close;
			switch (open)
			{
				case '[': close = ']'; break;
				case '{': close = '}'; break;
				case '(': close = ')'; break;
				case '<': close = '>'; break;
				default: close = open; break;
			}
			// The search starts after the delimiter character, and the returned index is two past
			// the position where the closing character is found.
			int end = text.IndexOf(close.ToString() + StringTable.Text26(), start + 2, StringComparison.Ordinal);
			return end >= 0 ? end + 2 : -1;
		}
	}
}
