using System;
using App.Strings;
using DevExpress.Utils.Svg;

namespace TalnoTo.App.Shell
{
	public class PaletteItem
	{
		public int Score(string query)
		{
			if (string.IsNullOrWhiteSpace(query))
			{
				return 0;
			}
			string text = (this.Text ?? string.Empty).ToLowerInvariant();
			string text2 = (this.Text + StringTable.Text26() + this.Detail + StringTable.Text26() + this.Group).ToLowerInvariant();
			int num = 0;
			foreach (string text3 in query.ToLowerInvariant().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (!text2.Contains(text3))
				{
					return -1;
				}
				if (text.StartsWith(text3))
				{
					num += 3;
				}
				else if (text.Contains(StringTable.Text26() + text3) || text.Contains(StringTable.CachedString1018() + text3) || text.Contains(StringTable.Text171() + text3))
				{
					num += 2;
				}
				else if (text.Contains(text3))
				{
					num++;
				}
			}
			return num;
		}

		public string Group { get; set; }

		public string Text { get; set; }

		public string Detail { get; set; }

		public string Shortcut { get; set; }

		public SvgImage Icon { get; set; }

		public Action Execute { get; set; }
	}
}
