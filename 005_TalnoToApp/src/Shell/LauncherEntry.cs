/*
 * Flattens a module's launcher items into one flat list of entries that can each be launched
 * directly. Plain items and single-action entries each produce one entry, and menu entries are
 * walked recursively so that only leaf actions remain. Each leaf records its top-level menu text
 * as its group, and falls back to the module icon and to its own text for tooltips.
 */
using System.Collections.Generic;
using App.Strings;
using DevExpress.Utils.Svg;
using TalnoTo.App.Modules;
using TalnoTo.Contracts;

namespace TalnoTo.App.Shell
{
	public class LauncherEntry
	{
		public ModuleInfo Module { get; set; }

		public string Text { get; set; }

		public string Tooltip { get; set; }

		public SvgImage Icon { get; set; }

		public EntryAction Action { get; set; }

		public string GroupText { get; set; }

		/// <summary>
		/// Items with an entry whose presentation is neither Single nor Menu, and Menu entries with
		/// null Items, add nothing.
		/// </summary>
		public static List<LauncherEntry> Flatten(IEnumerable<LauncherItem> items)
		{
			List<LauncherEntry> list = new List<LauncherEntry>();
			foreach (LauncherItem launcherItem in items)
			{
				if (launcherItem.Entry == null)
				{
					list.Add(new LauncherEntry
					{
						Module = launcherItem.Module,
						Text = launcherItem.Text,
						Tooltip = launcherItem.Tooltip,
						Icon = launcherItem.Icon,
						Action = EntryAction.Open()
					});
				}
				else
				{
					EntryPresentation presentation = launcherItem.Entry.Presentation;
					if (presentation != EntryPresentation.Single)
					{
						// The menu's own text is passed both as root, which becomes GroupText, and
						// as the starting path.
						if (presentation == EntryPresentation.Menu && launcherItem.Entry.Items != null)
						{
							LauncherEntry.Append(list, launcherItem.Module, launcherItem.Entry.Items, launcherItem.Entry.Text, launcherItem.Entry.Text, launcherItem.Icon);
						}
					}
					else
					{
						list.Add(new LauncherEntry
						{
							Module = launcherItem.Module,
							Text = launcherItem.Text,
							Tooltip = launcherItem.Tooltip,
							Icon = launcherItem.Icon,
							Action = launcherItem.Entry.Action ?? EntryAction.Open()
						});
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Separators are skipped. Items with children recurse with the path extended. Leaves with
		/// no Action are dropped. However deep a leaf is, its GroupText is always the top-level
		/// root, not the nested path.
		/// </summary>
		private static void Append(List<LauncherEntry> entries, ModuleInfo module, IEnumerable<EntryItem> items, string root, string path, SvgImage fallbackIcon)
		{
			foreach (EntryItem entryItem in items)
			{
				if (!entryItem.IsSeparator)
				{
					if (entryItem.Items != null && entryItem.Items.Count > 0)
					{
						LauncherEntry.Append(entries, module, entryItem.Items, root, path + StringTable.Text164() + entryItem.Text, fallbackIcon);
					}
					else if (entryItem.Action != null)
					{
						entries.Add(new LauncherEntry
						{
							Module = module,
							Text = entryItem.Text,
							Tooltip = (string.IsNullOrEmpty(entryItem.Tooltip) ? entryItem.Text : entryItem.Tooltip),
							Icon = (entryItem.Icon ?? fallbackIcon),
							Action = entryItem.Action,
							GroupText = root
						});
					}
				}
			}
		}
	}
}
