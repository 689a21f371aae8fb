namespace TalnoTo.NavigatorModel
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using TalnoTo.Models;

    /// <summary>
    /// The outcome of a search: the hits, plus whether the run stopped early.
    /// </summary>
    /// <remarks>
    /// The collection is keyed by object identity, so "list everything" - an empty search text -
    /// returns one hit per object and never more.
    ///
    /// <see cref="Truncated"/> is why the collection is not a bare list: a result that stopped at
    /// <see cref="ObjectSearchRequest.MaxResults"/> has to say so. Reported once, not once per
    /// scanned object.
    /// </remarks>
    public sealed class SearchResults : IEnumerable<SearchHit>
    {
        // Ordinal, because names that differ only in case are different objects.
        private readonly Dictionary<string, SearchHit> _index = new Dictionary<string, SearchHit>(System.StringComparer.Ordinal);
        private readonly List<SearchHit> _hits = new List<SearchHit>();

        public IReadOnlyList<SearchHit> Hits => _hits;

        /// <summary>True when <see cref="ObjectSearchRequest.MaxResults"/> stopped the run before it finished.</summary>
        public bool Truncated { get; internal set; }

        /// <summary>The limit that was applied, so a host can say which number was hit.</summary>
        public int MaxResults { get; internal set; }

        public IEnumerator<SearchHit> GetEnumerator() => _hits.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _hits.GetEnumerator();

        /// <summary>A stable identity for an object, good across catalog/schema/name/signature.</summary>
        public static string KeyOf(DbObject o)
        {
            if (o.Id != null) return o.Id;

            // A synthesised object has no id, but still has to be unique. The kind goes in because
            // SearchKind.Any crosses kinds - a table and a synonym can share a name, but they are not
            // the same hit.
            return ((int)o.Kind) + "\u0001" + o.Catalog + "\u0001" + o.Schema + "\u0001" + o.Name + "\u0001" + o.Signature;
        }

        /// <summary>The hit for this object, adding it first if this is the first time it has matched.</summary>
        internal SearchHit FindOrAdd(DbObject o, bool create, System.Func<SearchHit> make)
        {
            string key = KeyOf(o);

            SearchHit existing;
            if (_index.TryGetValue(key, out existing))
                return existing;

            if (!create) return null;

            if (MaxResults > 0 && _hits.Count >= MaxResults)
            {
                Truncated = true;
                return null;
            }

            var hit = make();
            _index[key] = hit;
            _hits.Add(hit);
            return hit;
        }

        /// <summary>Attach a source scan's hits to an object that is already here.</summary>
        /// <remarks>
        /// A name, column or parameter hit comes from the snapshot; code comes from the source cache,
        /// which is separate. So the host scans a result it has already bounded and hands the lines back.
        /// </remarks>
        public bool AddCode(DbObject o, System.Collections.Generic.IEnumerable<CodeLineHit> lines)
        {
            var hit = FindOrAdd(o, create: true, make: () => MetadataSearch.CreateHit(o, isSystem: false));
            if (hit == null) return false;

            hit.Code.Clear();
            hit.Code.AddRange(lines);
            return true;
        }

        public int Count => _hits.Count;

        public int ByName => _hits.Count(d => d.InName);

        public int ByColumn => _hits.Count(d => d.Columns.Count > 0);

        public int ByParameter => _hits.Count(d => d.Parameters.Count > 0);

        public int ByCode => _hits.Count(d => d.Code.Count > 0);

        /// <summary>
        /// "12 objects: 9 by name, 3 by column" - the only place the search gets to say how many places
        /// matched.
        /// </summary>
        /// <remarks>Culture-formatted: the count goes into the sentence the user reads.</remarks>
        public string Summary()
        {
            var parts = new System.Collections.Generic.List<string>();
            if (ByName > 0) parts.Add(Strings.StringTable.Text302() + ByName);
            if (ByColumn > 0) parts.Add(Strings.StringTable.Text303() + ByColumn);
            if (ByParameter > 0) parts.Add(Strings.StringTable.Text304() + ByParameter);
            if (ByCode > 0) parts.Add(Strings.StringTable.Text305() + ByCode);

            string text = Strings.StringTable.Text306() + Count.ToString("N0", System.Globalization.CultureInfo.CurrentCulture);
            if (parts.Count > 0)
                text += " (" + string.Join(", ", parts) + ")";

            if (Truncated)
                text += Strings.StringTable.Text308() + MaxResults.ToString("N0", System.Globalization.CultureInfo.CurrentCulture) + Strings.StringTable.Text309();

            return text;
        }

        /// <summary>
        /// Sort by kind, then name.
        /// </summary>
        public void Sort()
        {
            var sorted = _hits
                .OrderBy(d => MetadataSearch.KindOrder(d.Kind))
                .ThenBy(d => d.Display, System.StringComparer.CurrentCultureIgnoreCase)
                .ToList();
            _hits.Clear();
            _hits.AddRange(sorted);
        }
    }
}
