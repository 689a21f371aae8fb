/*
 * Turns palette items and a query into a flat display list made of group header strings, each
 * followed by that group's items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Strings;

namespace TalnoTo.App.Shell
{
	public static class PaletteRanker
	{
		/// <summary>
		/// Scores are computed once and frozen by ToList, and matches with a negative score are
		/// removed. Ties in score keep their input order through the stable index sort. GroupBy
		/// then keeps that ranking inside each group. Groups listed in GroupOrder come first in its
		/// order, and all others follow at int.MaxValue in the order they first appear.
		/// </summary>
		public static List<object> Arrange(IEnumerable<PaletteItem> items, string query)
		{
			List<object> list = new List<object>();
			IEnumerable<IGrouping<string, PaletteItem>> groups = items
				.Select((PaletteItem p, int i) => new
				{
					Item = p,
					Index = i,
					Score = p.Score(query)
				})
				.Where(c => c.Score >= 0)
				.ToList()
				.OrderByDescending(c => c.Score)
				.ThenBy(c => c.Index)
				.Select(c => c.Item)
				.GroupBy((PaletteItem p) => p.Group)
				.OrderBy(delegate(IGrouping<string, PaletteItem> group)
				{
					if (Array.IndexOf<string>(PaletteRanker.GroupOrder, group.Key) >= 0)
					{
						return Array.IndexOf<string>(PaletteRanker.GroupOrder, group.Key);
					}
					return int.MaxValue;
				});
			foreach (IGrouping<string, PaletteItem> grouping in groups)
			{
				list.Add(grouping.Key);
				list.AddRange(grouping);
			}
			return list;
		}

		/// <summary>
		/// Preferred order of group headers, matched against each item's Group value.
		/// </summary>
		public static readonly string[] GroupOrder = new string[] { StringTable.Text80(), StringTable.Text135(), StringTable.CachedString1049() };
	}
}
