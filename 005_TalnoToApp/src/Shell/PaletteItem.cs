/*
 * Holds one command palette entry and scores how well it matches a search query. Scoring splits
 * the query on spaces and requires every word to occur in the entry's text, detail or group. Words
 * that match earlier or more cleanly in the visible text add more points.
 */
using System;
using App.Strings;
using DevExpress.Utils.Svg;

namespace TalnoTo.App.Shell
{
	public class PaletteItem
	{
		/// <summary>
		/// Returns -1 when any word is absent, which excludes the entry, and 0 for a blank query.
		/// For each word, a match at the start of Text adds 3, a match right after one of three
		/// separator strings adds 2, and a match elsewhere in Text adds 1. A word found only in
		/// Detail or Group adds 0 but still keeps the entry. Example: a two-word query where one
		/// word starts Text and the other appears only in Detail scores 3.
		/// </summary>
		public int Score(string query)
		{
			if (string.IsNullOrWhiteSpace(query))
			{
				return 0;
			}
			string text = (this.Text ?? string.Empty).ToLowerInvariant();
			string searchable = (this.Text + StringTable.Text26() + this.Detail + StringTable.Text26() + this.Group).ToLowerInvariant();
			int score = 0;
			foreach (string word in query.ToLowerInvariant().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (!searchable.Contains(word))
				{
					return -1;
				}
				if (text.StartsWith(word))
				{
					score += 3;
				}
				else if (text.Contains(StringTable.Text26() + word) || text.Contains(StringTable.CachedString1018() + word) || text.Contains(StringTable.Text171() + word))
				{
					score += 2;
				}
				else if (text.Contains(word))
				{
					score++;
				}
			}
			return score;
		}

		public string Group { get; set; }

		public string Text { get; set; }

		public string Detail { get; set; }

		public string Shortcut { get; set; }

		public SvgImage Icon { get; set; }

		public Action Execute { get; set; }
	}
}
