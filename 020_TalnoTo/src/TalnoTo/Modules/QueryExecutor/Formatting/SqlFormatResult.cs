/*
 * Public entry point that reformats SQL and then checks the result. Format hands the text to the
 * SqlFormatting formatter and restores the source's final line ending. It then re-tokenizes both
 * source and output with TokensEqual. When the two token streams differ, the untouched input is
 * returned and the result is marked unsafe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SqlFormatting;
using Strings;

namespace TalnoTo.Modules.QueryExecutor.Formatting
{
	/// <summary>
	/// When Safe is false, Text holds the untouched input and Rejected holds the formatted output
	/// that failed the token comparison.
	/// </summary>
	public sealed class SqlFormatResult
	{
		public string Text;
		public bool PartlyLeftAlone;
		public string Rejected;
		public bool Safe = true;
	}

	public sealed class SqlFormatOptions
	{
		public FormatCase Case;
		public bool BreakPerClause = true;
		public bool UseTabs = true;
		public int TabWidth = 4;
		public bool KeepBlankLines = true;
		public bool LeadingCommas;
		public bool JoinOnOwnLine = true;
		public bool CompactLists;
		public int CompactMaxItems = 5;
		public int CompactMaxChars = 100;
		public ISet<string> Functions;
		public string NewLine = StringTable.Text63();

		/// <summary>
		/// MemberwiseClone is shallow, so a clone shares the same Functions set instance.
		/// </summary>
		public SqlFormatOptions Clone() { return (SqlFormatOptions)MemberwiseClone(); }
	}

	public static class SqlFormatter
	{
		public static SqlFormatResult Format(string text, string dialect, SqlFormatOptions options, int baseLevel = 0)
		{
			options = options ?? new SqlFormatOptions();
			// A null dialect defaults to the value the tokenizer tests for T-SQL; lowercasing
			// matches the tokenizer's exact comparisons.
			dialect = (dialect ?? StringTable.Text3()).ToLowerInvariant();
			if (string.IsNullOrWhiteSpace(text))
				return new SqlFormatResult { Text = text };

			global::SqlFormatting.SqlFormatter formatter = new global::SqlFormatting.SqlFormatter(text, dialect, options, baseLevel);
			string formatted = formatter.Render();
			SqlFormatResult result = new SqlFormatResult { Text = formatted, PartlyLeftAlone = formatter.PartlyLeftAlone };

			// Keep the source's own final-line ending.
			string ending = OriginalFinalLineEnding(text);
			// An empty ending always skips this branch; otherwise trailing whitespace is replaced
			// by the source's ending.
			if (!formatted.EndsWith(ending, StringComparison.Ordinal) && ending.Length > 0)
			{
				formatted = formatted.TrimEnd(new char[0]) + ending;
				result.Text = formatted;
			}

			// Safety: the lexed token streams must agree, case-insensitively
			// for words. Anything else means the rewrite changed the SQL.
			if (!TokensEqual(text, formatted, dialect))
				return new SqlFormatResult { Text = text, Safe = false, PartlyLeftAlone = formatter.PartlyLeftAlone, Rejected = formatted };

			return result;
		}

		/// <summary>
		/// Examines only the trailing whitespace run: without Text64 the result is empty, with
		/// Text64 but no Text63 it is Text64, and otherwise it is Text63.
		/// </summary>
		static string OriginalFinalLineEnding(string text)
		{
			int end = text.Length;
			while (end > 0 && char.IsWhiteSpace(text[end - 1]))
				end--;
			string tail = text.Substring(end);
			if (!tail.Contains(StringTable.Text64()))
				return string.Empty;
			if (!tail.Contains(StringTable.Text63()))
				return StringTable.Text64();
			return StringTable.Text63();
		}

		/// <summary>Whether two lexed token streams mean the same SQL.</summary>
		public static bool TokensEqual(string a, string b, string dialect)
		{
			List<SqlToken> first = SqlTokenizer.Tokenize(a, dialect);
			List<SqlToken> second = SqlTokenizer.Tokenize(b, dialect);
			// Only kinds and texts are compared; NewlinesBefore and HasLeadingSpace are ignored,
			// so layout changes pass while comment text must match exactly.
			if (first.Count != second.Count) return false;
			for (int index = 0; index < first.Count; index++)
			{
				if (first[index].Kind != second[index].Kind) return false;
				if (first[index].Kind == FKind.Word
					? !string.Equals(first[index].Text, second[index].Text, StringComparison.OrdinalIgnoreCase)
					: first[index].Text != second[index].Text)
					return false;
			}
			return true;
		}
	}
}
