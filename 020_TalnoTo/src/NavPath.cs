using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Models;

namespace TalnoTo.NavigatorModel
{
    /// <summary>Encoding stable navigator keys (see <see cref="NavNode.Key"/>).</summary>
    public static class NavPath
    {
        /// <summary>Escapes a schema or name for use as a path segment.</summary>
        public static string Escape(string segment)
        {
            // '%' must be encoded first, otherwise the escape character itself would later be
            // interpreted when unescaping again.  '/' separates path segments.
            return (segment ?? string.Empty)
                .Replace("%", "%25")
                .Replace("/", "%2F");
        }

        public static string Unescape(string segment)
        {
            return (segment ?? string.Empty)
                .Replace("%2F", "/")
                .Replace("%25", "%");
        }

        public static IReadOnlyList<string> Split(string key)
        {
            return (key ?? string.Empty).Split('/').Select(Unescape).ToList();
        }
    }

    /// <summary>The options the UI passes down; the model only interprets them.</summary>
    public sealed class NavOptions
    {
        public bool ShowSystemObjects { get; set; }
        public bool HideEmptyGroups { get; set; }
        public SchemaDisplay SchemaDisplay { get; set; }
        /// <summary>Hides a schema without any visible child.</summary>
        public bool HideEmptySchemas { get; set; } = true;
        /// <summary>The schema placed first and marked as the current one; empty means none.</summary>
        public string PreferredSchema { get; set; }
        public bool FilterIncludesColumns { get; set; }
        public bool ShowPublicSynonyms { get; set; }
    }

    /// <summary>How the row count of a group/object is displayed.</summary>
    public static class NavRowCount
    {
        static string Render(long n, bool prefixed)
        {
            return (prefixed ? "~" : string.Empty)
                 + n.ToString("N0", System.Globalization.CultureInfo.InvariantCulture)
                 + (n == 1 && !prefixed ? " row" : " rows");
        }

        /// <summary>What is shown: estimate first, exact value once available.
        /// <c>null</c> = show nothing.</summary>
        public static string Text(RowCountMode mode, long? estimate, long? exact)
        {
            if (mode == RowCountMode.None) return null;
            if ((mode == RowCountMode.ExactOnDemand || mode == RowCountMode.Automatic) && exact.HasValue)
                return Render(exact.Value, false);
            return estimate.HasValue && estimate.Value >= 0 ? Render(estimate.Value, true) : null;
        }

        /// <summary>Should the "exact" button next to the count be offered?</summary>
        public static bool OffersExactButton(RowCountMode mode, long? exact)
        {
            return (mode == RowCountMode.ExactOnDemand || mode == RowCountMode.Automatic) && !exact.HasValue;
        }

        /// <summary>Whether <c>Automatic</c> should count this one on its own: when there is no
        /// usable estimate or the estimate is below <paramref name="limit"/>.</summary>
        public static bool CountsByItself(RowCountMode mode, long? estimate, long limit)
        {
            if (mode != RowCountMode.Automatic || limit <= 0) return false;
            return !estimate.HasValue || estimate.Value < 0 || estimate.Value < limit;
        }
    }

    /// <summary>Which properties an object type shows. Anything not listed here is not
    /// applicable.</summary>
    public static class NavDetailTabs
    {
        public static IReadOnlyList<string> For(NavKind kind)
        {
            switch (kind)
            {
                case NavKind.Table: return new[] { "Columns", "Checks", "Keys", "Triggers", "Indexes", "Source" };
                case NavKind.View: return new[] { "Columns", "Source" };
                case NavKind.StoredProcedure:
                case NavKind.ScalarFunction: return new[] { "Arguments", "Source" };
                case NavKind.TableFunction: return new[] { "Arguments", "Columns", "Source" };
                case NavKind.Sequence:
                case NavKind.UserType: return new[] { "General", "Source" };
                case NavKind.Synonym: return new[] { "Target", "Source" };
                case NavKind.Trigger: return new[] { "Source" };
                default: return new string[0];
            }
        }
    }

    public static class NavStatus
    {
        public static string Summary(string connectionName, string database, DatabaseSnapshot snapshot)
        {
            var parts = new System.Collections.Generic.List<string> { connectionName, database };
            if (snapshot != null)
            {
                // Only procedures are counted among the routines.
                int routines = snapshot.Routines.Count(r => r.RoutineKind == ObjectKind.Procedure);
                parts.Add(snapshot.Tables.Count + (snapshot.Tables.Count == 1 ? " table - " : " tables - ") +
                          snapshot.Views.Count + (snapshot.Views.Count == 1 ? " view" : " views") +
                          (routines > 0 ? " - " + routines + (routines == 1 ? " procedure" : " procedures") : string.Empty));
            }
            return string.Join(" - ", parts.Where(s => !string.IsNullOrEmpty(s)));
        }

        public static string Refreshed(DatabaseSnapshot snapshot)
        {
            return snapshot == null
                ? "Never refreshed."
                : "Refreshed " + snapshot.LoadedUtc.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Keeps which nodes are open. The tree does this when filtering or when it is
    /// rebuilt, because the row handles change; the keys do not.</summary>
    public sealed class ExpansionState
    {
        private readonly HashSet<string> expanded = new HashSet<string>(StringComparer.Ordinal);
        private HashSet<string> beforeFilter;

        public IReadOnlyCollection<string> Expanded
        {
            get { return expanded; }
        }

        public bool IsExpanded(string key)
        {
            return expanded.Contains(key);
        }

        public void Expand(string key)
        {
            if (!string.IsNullOrEmpty(key)) expanded.Add(key);
        }

        /// <summary>Collapsing also forgets the open descendants again.</summary>
        public void Collapse(string key)
        {
            expanded.Remove(key);
            expanded.RemoveWhere(k => k.StartsWith(key + "/", StringComparison.Ordinal));
        }

        public void Set(string key, bool expanded)
        {
            if (expanded) Expand(key);
            else Collapse(key);
        }

        public void Clear()
        {
            expanded.Clear();
        }

        /// <summary>The open keys in ordinal order, for storing.</summary>
        public IReadOnlyList<string> Save()
        {
            return expanded.OrderBy(k => k, StringComparer.Ordinal).ToList();
        }

        public int Restore(IEnumerable<string> saved, NavigatorTree tree)
        {
            expanded.Clear();
            int missed = 0;
            foreach (string key in saved ?? new string[0])
            {
                if (tree != null && tree.Find(key) != null) expanded.Add(key);
                else missed++;
            }
            return missed;
        }

        /// <summary>Expand-all during a filter. The previous state is remembered and restored by
        /// <see cref="EndFilter"/>.</summary>
        public void BeginFilter(IEnumerable<string> autoExpand)
        {
            if (beforeFilter == null)
                beforeFilter = new HashSet<string>(expanded, StringComparer.Ordinal);
            expanded.Clear();
            foreach (string key in autoExpand) expanded.Add(key);
        }

        /// <summary>Call after every keystroke of an active filter: the matching parents open up and
        /// non-matching ones close again. Unlike <see cref="BeginFilter"/> the state captured at the
        /// start stays untouched.</summary>
        public void UpdateFilter(IEnumerable<string> autoExpand)
        {
            if (beforeFilter == null) { BeginFilter(autoExpand); return; }
            expanded.Clear();
            foreach (string key in autoExpand) expanded.Add(key);
        }

        public bool EndFilter(NavigatorTree tree)
        {
            if (beforeFilter == null) return false;
            expanded.Clear();
            foreach (string key in beforeFilter)
                if (tree == null || tree.Find(key) != null) expanded.Add(key);
            beforeFilter = null;
            return true;
        }

        public bool FilterActive
        {
            get { return beforeFilter != null; }
        }
    }

    /// <summary>One row of a drop result: an object and what happened to it.</summary>
    public sealed class DeleteRow
    {
        public string ObjectName { get; set; }
        public string ObjectType { get; set; }
        public string Owner { get; set; }
        public string Status { get; set; }
        public string Message { get; set; }
        /// <summary>The DDL statement that was or would have been executed.</summary>
        public string Statement { get; set; }
    }
}
