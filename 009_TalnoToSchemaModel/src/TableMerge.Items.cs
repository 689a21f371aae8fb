using System;
using System.Collections.Generic;
using System.Linq;

namespace TalnoTo.SchemaModel
{
    public static partial class TableMerge
    {
        /// <summary>
        /// Merges one kind of item into <paramref name="target"/> (which starts as mine): an item only
        /// theirs changed is taken from theirs (added, replaced or removed in place); an item both
        /// sides changed, and differently, keeps mine. Each one taken or kept is noted as
        /// "label name".
        /// </summary>
        private static void MergeItems<T>(List<T> target, List<T> baseItems, List<T> mine, List<T> theirs,
            Func<T, Guid> idOf, Func<T, T> clone, Func<T, string> nameOf, string label,
            HashSet<Guid> mineChanged, HashSet<Guid> theirsChanged, HashSet<Guid> mineTheirsDiffer,
            MergeResult result) where T : class
        {
            var ids = baseItems.Concat(mine).Concat(theirs).Select(idOf).Distinct().ToList();
            foreach (var id in ids)
            {
                if (!theirsChanged.Contains(id))
                    continue;
                var theirsItem = theirs.FirstOrDefault(i => idOf(i) == id);
                var known = theirsItem ?? mine.FirstOrDefault(i => idOf(i) == id) ?? baseItems.FirstOrDefault(i => idOf(i) == id);
                var text = label + " " + nameOf(known);
                if (mineChanged.Contains(id))
                {
                    if (mineTheirsDiffer.Contains(id))
                        result.Kept.Add(text);
                    continue;
                }

                var at = target.FindIndex(i => idOf(i) == id);
                if (theirsItem == null)
                {
                    if (at >= 0)
                        target.RemoveAt(at);
                }
                else if (at >= 0)
                {
                    target[at] = clone(theirsItem);
                }
                else
                {
                    target.Insert(Math.Min(theirs.IndexOf(theirsItem), target.Count), clone(theirsItem));
                }
                result.Taken.Add(text);
            }
        }
    }
}
