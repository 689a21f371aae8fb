/*
 * Builds the speed-dial grid as a flat list of rows, with no UI code involved. Rows takes the
 * available projects from the ProjectService, splits them into favourites and others, and resolves
 * recent connections through RecentConnections. Each list is filtered with Matches. Add then emits
 * each section's header, followed by its rows unless the section is collapsed. TimeAgo renders
 * each recent row's age against the caller-supplied nowUtc, so the output is fixed for a given
 * reference time.
 */
using App.Strings;
using TalnoTo.App.Projects;
using TalnoTo.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalnoTo.App.SpeedDial
{
    /// <summary>Pure speed-dial data selection (WinForms-free).</summary>
    public static class SpeedDialModel
    {
        /// <summary>Every whitespace-separated filter word must appear (case-insensitive) in the joined texts.</summary>
        public static bool Matches(string filter, params string[] texts)
        {
            // A null, empty or all-space filter matches everything, so Rows with no filter keeps
            // every item.
            if (string.IsNullOrWhiteSpace(filter))
            {
                return true;
            }
            // Null or empty texts are dropped before joining; matching is plain substring
            // containment, so the word "pro" matches "Project".
            string hay = string.Join(StringTable.Text26(), texts.Where(t => !string.IsNullOrEmpty(t))).ToLowerInvariant();
            return filter.Trim().ToLowerInvariant().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .All(w => hay.Contains(w));
        }

        /// <summary>Relative "how long ago" string; UTC in, culture-sensitive local date fallback.</summary>
        public static string TimeAgo(DateTime usedUtc, DateTime nowUtc)
        {
            TimeSpan d = nowUtc - usedUtc;
            // A usedUtc later than nowUtc would give a negative span; clamping makes it fall into
            // the first branch.
            if (d < TimeSpan.Zero)
            {
                d = TimeSpan.Zero;
            }
            if (d.TotalMinutes < 1)
            {
                return StringTable.Text125();
            }
            // Each branch truncates rather than rounds: 90 minutes fails this test, reaches the
            // hour branch and yields (int)1.5 = 1.
            if (d.TotalMinutes < 60)
            {
                return ((int)d.TotalMinutes) + StringTable.Text126();
            }
            if (d.TotalHours < 24)
            {
                return ((int)d.TotalHours) + StringTable.Text127();
            }
            // Spans from 24 up to 48 hours, such as 36, get a fixed text instead of a count.
            if (d.TotalHours < 48)
            {
                return StringTable.Text128();
            }
            if (d.TotalDays < 7)
            {
                return ((int)d.TotalDays) + StringTable.Text129();
            }
            // From 7 to under 30 days the count is whole weeks: 20 days gives (int)(20 / 7) = 2.
            if (d.TotalDays < 30)
            {
                return ((int)(d.TotalDays / 7)) + StringTable.Text130();
            }
            // Thirty days or more falls back to the local date, formatted with the table's format
            // string.
            return usedUtc.ToLocalTime().ToString(StringTable.Text131());
        }

        /// <summary>Available recent connections, newest first, resolved via the live registry.</summary>
        public static List<Tuple<ProjectInfo, ConnectionInfo, DateTime>> RecentConnections(ProjectService service)
        {
            var list = new List<Tuple<ProjectInfo, ConnectionInfo, DateTime>>();
            // Sorting before resolving keeps the list newest first; entries for which Resolve
            // returns null are skipped.
            foreach (ProjectRegistry.RecentEntry e in service.Recents.OrderByDescending(r => r.UsedUtc))
            {
                Tuple<ProjectInfo, ConnectionInfo> resolved = service.Resolve(e);
                if (resolved != null)
                {
                    list.Add(Tuple.Create(resolved.Item1, resolved.Item2, e.UsedUtc));
                }
            }
            return list;
        }

        /// <summary>The full flat speed-dial grid (filter + collapse applied). nowUtc is the reference time for the relative ages.</summary>
        public static List<SpeedDialRow> Rows(ProjectService service, string filter, ISet<SpeedDialSection> collapsed, DateTime nowUtc)
        {
            // A null collapsed set is treated as nothing collapsed.
            collapsed = collapsed ?? new HashSet<SpeedDialSection>();
            bool filtering = !string.IsNullOrWhiteSpace(filter);
            // Sorting once here leaves both favs and others in name order, since Where keeps the
            // source order.
            List<ProjectInfo> available = service.Projects
                .Where(p => p.IsAvailable)
                .Select(p => p.Info)
                .OrderBy(p => p.Name, StringComparer.CurrentCultureIgnoreCase)
                .ToList();

            List<ProjectInfo> favs = available.Where(p => p.IsFavorite
                && Matches(filter, p.Name)).ToList();
            List<ProjectInfo> others = available.Where(p => !p.IsFavorite
                && Matches(filter, p.Name)).ToList();
            // Recents are matched on project and connection name together, so each filter word may
            // hit either one.
            List<Tuple<ProjectInfo, ConnectionInfo, DateTime>> recents = RecentConnections(service)
                .Where(r => Matches(filter, r.Item1.Name, r.Item2.Name)).ToList();

            var rows = new List<SpeedDialRow>();
            // Sections are emitted in the fixed order Favourites, Recent, Others, and each count
            // is taken after filtering.
            Add(rows, SpeedDialSection.Favourites, StringTable.Text132(), favs.Count, filtering, collapsed, () =>
                favs.Select(p => new SpeedDialRow
                {
                    Kind = SpeedDialRowKind.Project,
                    Section = SpeedDialSection.Favourites,
                    Text = p.Name,
                    Project = p
                }));
            Add(rows, SpeedDialSection.Recent, StringTable.Text133(), recents.Count, filtering, collapsed, () =>
                recents.Select(r => new SpeedDialRow
                {
                    Kind = SpeedDialRowKind.Recent,
                    Section = SpeedDialSection.Recent,
                    Text = r.Item2.Name,
                    Detail = r.Item1.Name,
                    Ago = TimeAgo(r.Item3, nowUtc),
                    Project = r.Item1,
                    Connection = r.Item2,
                    UsedUtc = r.Item3
                }));
            Add(rows, SpeedDialSection.Others, StringTable.Text134(), others.Count, filtering, collapsed, () =>
                others.Select(p => new SpeedDialRow
                {
                    Kind = SpeedDialRowKind.Project,
                    Section = SpeedDialSection.Others,
                    Text = p.Name,
                    Project = p
                }));
            return rows;
        }

        /// <summary>
        /// Header always shows (unless filtering empties the whole section). When collapsed,
        /// the section's rows are omitted entirely.
        /// </summary>
        private static void Add(List<SpeedDialRow> rows, SpeedDialSection section, string header, int count,
            bool filtering, ISet<SpeedDialSection> collapsed, Func<IEnumerable<SpeedDialRow>> rowsOf)
        {
            // An empty section is dropped only while filtering; with no filter, an empty section
            // still shows its header with count 0.
            if (filtering && count == 0)
            {
                return;
            }
            bool isCollapsed = collapsed.Contains(section);
            rows.Add(new SpeedDialRow
            {
                Kind = SpeedDialRowKind.Header,
                Section = section,
                Text = header,
                Count = count,
                Collapsed = isCollapsed
            });
            // rowsOf is invoked only for expanded sections, so a collapsed Recent section never
            // computes TimeAgo. Its header still carries the full count.
            if (!isCollapsed)
            {
                rows.AddRange(rowsOf());
            }
        }
    }
}
