/*
 * Builds a navigation tree of database objects from a loaded snapshot, shaped by the engine's
 * groups, its capability flags, display options and an optional filter. Build runs BuildRoot once.
 * BuildRoot sorts every snapshot object that belongs to one of the engine's groups and passes the
 * filter into _index by bucket (catalog and/or schema) and group, and it fills the match count and
 * the auto-expand key set. Nodes below the root are not built up front: each node gets a resolver
 * delegate (ResolveChildren, BucketChildren, BucketChildrenCore, ObjectNodes, then per-kind
 * children) that reads _index to produce its children. BucketPath, GroupPath and ObjectPath must
 * build the same segment tokens as those nodes, so that Find and FindObject can walk down to an
 * object by its key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Models;
using Strings;

namespace TalnoTo.NavigatorModel
{
    /// <summary>
    /// A tree of <see cref="NavNode"/> built from a <see cref="DatabaseSnapshot"/>.
    /// </summary>
    public sealed class NavigatorTree
    {
        /// <summary>
        /// Source of every object, catalog and schema list. It is only read after construction.
        /// </summary>
        private readonly DatabaseSnapshot _snapshot;
        private readonly ConnectionType _engine;
        private readonly ProviderCapabilities _capabilities;
        private readonly NavOptions _options;
        private readonly NavFilter _filter;
        /// <summary>
        /// Groups the engine shows, in display order. Objects whose group is not listed are dropped
        /// in BuildRoot, and BucketChildrenCore emits groups in this order.
        /// </summary>
        private readonly IReadOnlyList<NavGroup> _engineGroups;
        /// <summary>
        /// Grouped and flat are mutually exclusive, and both are false when the provider reports no
        /// schemas. In that case objects all fall into a schema-less bucket.
        /// </summary>
        private readonly bool _schemaGrouped;
        private readonly bool _schemaFlat;
        /// <summary>
        /// True only when the snapshot holds more than one catalog. Otherwise catalog names are
        /// left out of bucket keys and no catalog level appears.
        /// </summary>
        private readonly bool _catalogGrouped;

        // Objects per bucket (catalog/schema) and group, filled while the root is built.
        private readonly Dictionary<string, Dictionary<NavGroup, List<DbObject>>> _index =
            new Dictionary<string, Dictionary<NavGroup, List<DbObject>>>(StringComparer.Ordinal);

        /// <summary>
        /// Node keys to auto-expand. This set stays empty unless a filter is active.
        /// </summary>
        private readonly HashSet<string> _matchPath = new HashSet<string>(StringComparer.Ordinal);
        /// <summary>
        /// Objects that matched only through a column name. These are the only objects whose own
        /// path is expanded.
        /// </summary>
        private readonly HashSet<DbObject> _matched = new HashSet<DbObject>();
        private NavNode _root;
        /// <summary>
        /// Counts every accepted object, so with an empty filter it equals the number of objects
        /// placed in the tree. System objects are not counted.
        /// </summary>
        private int _matchCount;

        private NavigatorTree(DatabaseSnapshot snapshot, ConnectionType engine, ProviderCapabilities capabilities,
                              NavOptions options, NavFilter filter)
        {
            _snapshot = snapshot;
            _engine = engine;
            _capabilities = capabilities;
            // Null options and filter fall back to defaults, so later code never null-checks
            // _options or _filter.
            _options = options ?? new NavOptions();
            _filter = filter ?? NavFilter.None;
            _engineGroups = NavigatorShape.Groups(engine, capabilities);

            var hasSchemas = capabilities != null && capabilities.HasSchemas;
            var schemaDisplay = _options.SchemaDisplay;
            // Default display resolves per engine: flat (schema-qualified names in one list) for
            // MySQL, a schema level for everything else.
            if (schemaDisplay == SchemaDisplay.Default)
                schemaDisplay = engine == ConnectionType.MySql ? SchemaDisplay.Flat : SchemaDisplay.Grouped;
            _schemaFlat = hasSchemas && schemaDisplay == SchemaDisplay.Flat;
            _schemaGrouped = hasSchemas && !_schemaFlat;
            _catalogGrouped = snapshot.Catalogs.Count > 1;
        }

        /// <summary>The root node of the tree built from the snapshot.</summary>
        public NavNode Root { get { return _root; } private set { _root = value; } }

        /// <summary>The parsed filter the tree was built with.</summary>
        public NavFilter Filter { get { return _filter; } }

        /// <summary>
        /// The keys of the nodes the controller should expand when a filter is active: the root
        /// and every node on a path to a match, at every level.
        /// </summary>
        public IReadOnlyCollection<string> AutoExpand { get { return _matchPath; } }

        /// <summary>The number of objects that match the filter.</summary>
        public int MatchCount { get { return _matchCount; } private set { _matchCount = value; } }

        /// <summary>Builds the sidebar tree for a provider engine and its capability flags.</summary>
        /// <param name="snapshot">The snapshot holding the loaded database.</param>
        /// <param name="engine">The provider engine the tree is built for.</param>
        /// <param name="capabilities">The provider's capability flags.</param>
        /// <param name="options">Display options; null uses the defaults.</param>
        /// <param name="filterText">Deferred-search text; null or empty means no filter.</param>
        public static NavigatorTree Build(DatabaseSnapshot snapshot, ConnectionType engine, ProviderCapabilities capabilities,
                                          NavOptions options = null, string filterText = null)
        {
            // Only the snapshot is required. Options and filter text may be null, and capabilities
            // may be null, which means no schemas.
            if (snapshot == null) throw new ArgumentNullException("snapshot");

            // The filter is parsed once here. BuildRoot must run before Root is read, since every
            // lazy resolver reads the _index that it fills.
            var tree = new NavigatorTree(snapshot, engine, capabilities, options, NavFilter.Parse(filterText));
            tree.BuildRoot();
            return tree;
        }

        private static string BucketKey(string catalog, string schema)
        {
            return (catalog ?? string.Empty) + "\u0001" + (schema ?? string.Empty);
        }

        private void AddToBucket(string catalog, string schema, NavGroup group, DbObject o)
        {
            // Catalog and schema enter the key only when that level is grouped. In flat mode every
            // schema of a catalog shares one bucket.
            var bucket = BucketKey(_catalogGrouped ? catalog : null, _schemaGrouped ? schema : null);
            Dictionary<NavGroup, List<DbObject>> groups;
            if (!_index.TryGetValue(bucket, out groups))
                _index[bucket] = groups = new Dictionary<NavGroup, List<DbObject>>();
            List<DbObject> list;
            if (!groups.TryGetValue(group, out list))
                groups[group] = list = new List<DbObject>();
            list.Add(o);
        }

        /// <summary>
        /// Does this object (or one of its columns) match the filter? Matching columns count only
        /// when the options want them to (<see cref="NavOptions.FilterIncludesColumns"/>).
        /// </summary>
        private bool Matches(DbObject o, out bool viaColumn)
        {
            viaColumn = false;
            // An empty filter accepts everything and never reports a column match.
            if (_filter.IsEmpty) return true;
            if (_filter.Matches(o.Name)) return true;
            // A qualified filter (SCHEMA.name) matches the object's schema-qualified name.
            if (_schemaFlat && !string.IsNullOrEmpty(o.Schema)
                && _filter.Matches(o.Schema + "." + o.Name)) return true;

            if (_options.FilterIncludesColumns)
            {
                var table = o as DbTable;
                var view = o as DbView;
                // Only tables and views have columns to search. Other kinds get null here and can
                // match by name alone.
                var columns = table != null ? (IEnumerable<DbColumn>)table.Columns : (view != null ? view.Columns : null);
                if (columns != null && columns.Any(MatchColumn))
                {
                    // The out flag tells BuildRoot the hit came from a column, so the object's
                    // path is expanded to show the column.
                    viaColumn = true;
                    return true;
                }
            }
            return false;
        }

        private void BuildRoot()
        {
            Action<DbObject, NavGroup> accept = (o, group) =>
            {
                // NavGroup.None and groups the engine does not list are dropped before matching,
                // so they add nothing to the count or the index.
                if (group == NavGroup.None || !_engineGroups.Contains(group)) return;
                bool viaColumn;
                if (!Matches(o, out viaColumn)) return;
                if (viaColumn) _matched.Add(o);
                _matchCount++;
                AddToBucket(o.Catalog, o.Schema, group, o);
            };

            foreach (var t in _snapshot.Tables) accept(t, NavGroup.Tables);
            foreach (var v in _snapshot.Views) accept(v, NavGroup.Views);
            // Routines land in the group their routine kind maps to, which may be one the engine
            // does not list.
            foreach (var r in _snapshot.Routines) accept(r, NavigatorShape.GroupOf(r.RoutineKind));
            foreach (var s in _snapshot.Sequences) accept(s, NavGroup.Sequences);
            // Public synonyms are skipped unless the option asks for them. Private synonyms are
            // always offered.
            foreach (var s in _snapshot.Synonyms)
                if (!s.IsPublic || _options.ShowPublicSynonyms) accept(s, NavGroup.Synonyms);
            foreach (var t in _snapshot.UserTypes) accept(t, NavGroup.Types);
            // Only triggers without a parent object become database-level triggers. Triggers on
            // tables and views appear under those objects through TableChildren and ViewChildren.
            foreach (var t in _snapshot.Triggers)
                if (t.ParentKind == ObjectKind.None) accept(t, NavGroup.DatabaseTriggers);

            // The root is labelled with the first catalog's name, or "Database" when there is no
            // catalog or its name is empty.
            var dbName = _snapshot.Catalogs.Count > 0 ? _snapshot.Catalogs[0].Name : null;
            Root = new NavNode(null, NavKind.Root, "server", string.IsNullOrEmpty(dbName) ? "Database" : dbName, ResolveChildren)
            {
                Name = dbName,
            };

            // With a filter, every node on a path to a name/column match gets an entry in the
            // match-path index, so it is auto-expanded.
            if (!_filter.IsEmpty)
            {
                _matchPath.Add(Root.Key);
                // While filtering, every bucket holds only matching objects, so each non-empty
                // group is on a path to a match.
                foreach (var bucket in _index)
                    foreach (var group in bucket.Value)
                        if (group.Value.Count > 0)
                            _matchPath.Add(GroupPath(bucket.Key, group.Key));
                foreach (var o in _matched)
                {
                    _matchPath.Add(ObjectPath(o));
                    // Besides the object itself, one fixed child segment below it is added, so the
                    // level under a column-matched object also expands.
                    _matchPath.Add(ObjectPath(o) + "/" + NavPath.Escape(StringTable.Text388()));
                }

                // Every proper prefix of each collected key is added too. For example, "r/a/b/c"
                // also adds "r/a/b" and "r/a". The loop stops when no '/' remains after position
                // zero, and it iterates over a copy because the set grows.
                foreach (var p in _matchPath.ToList())
                {
                    var cut = p.LastIndexOf('/');
                    while (cut > 0)
                    {
                        _matchPath.Add(p.Substring(0, cut));
                        cut = p.Substring(0, cut).LastIndexOf('/');
                    }
                }
            }
        }

        /// <summary>Tree path of a bucket: the root plus one escaped token per used level.</summary>
        private string BucketPath(string bucket)
        {
            // Part 0 is the catalog and part 1 the schema; empty parts mean that level is not
            // used.
            var parts = bucket.Split('\u0001');
            var path = Root.Key;
            // These prefixes must match the tokens of the catalog and schema nodes built in
            // ResolveChildren and BucketChildren.
            if (_catalogGrouped && parts[0].Length > 0)
                path += "/" + NavPath.Escape(StringTable.Text389() + parts[0]);
            if (_schemaGrouped && parts.Length > 1 && parts[1].Length > 0)
                path += "/" + NavPath.Escape(StringTable.Text390() + parts[1]);
            return path;
        }

        private string GroupPath(string bucket, NavGroup group)
        {
            // The group segment is a fixed prefix plus the lowercase enum name. This is the same
            // token BuildGroupNode and GroupChild give group nodes.
            return BucketPath(bucket) + "/" + NavPath.Escape(StringTable.Text391() + group.ToString().ToLowerInvariant());
        }

        private string ObjectPath(DbObject o)
        {
            // Triggers are always placed in the database-triggers group, since only parentless
            // triggers reach the root-level lists. Other kinds map through NavigatorShape.GroupOf.
            var group = o is DbTrigger ? NavGroup.DatabaseTriggers : NavigatorShape.GroupOf(o.Kind);
            return GroupPath(BucketKey(_catalogGrouped ? o.Catalog : null, _schemaGrouped ? o.Schema : null), group)
                   + "/" + NavPath.Escape(ObjectToken(o));
        }

        /// <summary>Segment token identifying an object, unique within its parent (group or schema).</summary>
        private string ObjectToken(DbObject o)
        {
            // The kind prefix keeps a table and a view of the same name apart. The signature keeps
            // overloads apart. For example, a Function named "f" with signature "int" in schema
            // "dbo" in flat mode gives "function:dbo.f(int)".
            var prefix = o.Kind.ToString().ToLowerInvariant();
            return prefix + ":" + (_schemaFlat && !string.IsNullOrEmpty(o.Schema) ? o.Schema + "." : string.Empty)
                   + o.Name
                   + (string.IsNullOrEmpty(o.Signature) ? string.Empty : "(" + o.Signature + ")");
        }

        /// <summary>Children of the root node: catalog nodes, schema nodes, or the flat group list.</summary>
        private IReadOnlyList<NavNode> ResolveChildren(NavNode root)
        {
            var nodes = new List<NavNode>();
            if (_catalogGrouped)
            {
                // Catalogs are sorted case-insensitively. Each catalog node resolves its children
                // through BucketChildren with its own catalog name.
                foreach (var catalog in _snapshot.Catalogs.OrderBy(c => c.Name, StringComparer.InvariantCultureIgnoreCase))
                {
                    // A per-iteration local is captured so each lambda sees its own catalog.
                    var cat = catalog;
                    nodes.Add(new NavNode(root, NavKind.Catalog, StringTable.Text389() + cat.Name, cat.Name,
                                          n => BucketChildren(n, cat.Name, null)) { Name = cat.Name, Source = cat });
                }
                return nodes;
            }
            // With a single catalog the catalog level is skipped, and the root shows the bucket's
            // children directly.
            nodes.AddRange(BucketChildren(root, null, null));
            return nodes;
        }

        /// <summary>Schema nodes plus the server-level groups (Grouped), or the groups of the bucket.</summary>
        private IReadOnlyList<NavNode> BucketChildren(NavNode parent, string catalog, string preferred)
        {
            if (_schemaGrouped)
            {
                var nodes = new List<NavNode>();
                // Each schema node is built only from names, counts and the snapshot's schema
                // entry. Its groups are produced later through BucketChildrenCore with that
                // schema.
                foreach (var schemaName in SchemaNamesOf(catalog))
                {
                    var schema = schemaName;
                    var count = BucketCount(catalog, schema);
                    // The count comes from the index. While filtering, it counts only matches, so
                    // hidden schemas are those with no matching objects.
                    if (count == 0 && _options.HideEmptySchemas) continue;
                    nodes.Add(new NavNode(parent, NavKind.Schema, StringTable.Text390() + schema, schema,
                                          n => BucketChildrenCore(n, catalog, schema))
                    {
                        Name = schema,
                        Count = count,
                        Source = _snapshot.Schemas.FirstOrDefault(s => string.Equals(s.Name, schema, StringComparison.Ordinal)),
                    });
                }
                // Server-level nodes (triggers) have no schema above them; they would vanish from the
                // tree when a schema hides them, so they join the schema list.
                if (parent.Kind == NavKind.Root || parent.Kind == NavKind.Catalog)
                    nodes.AddRange(BucketChildrenCore(parent, catalog, null, keepEmpty: true));
                return nodes;
            }
            // Without a schema level, the groups of the catalog-only (or empty) bucket are listed
            // directly.
            return BucketChildrenCore(parent, catalog, null, true);
        }

        private IEnumerable<string> SchemaNamesOf(string catalog)
        {
            // Order: default/preferred schema first, then the rest alphabetically.
            var set = new HashSet<string>(StringComparer.Ordinal);
            // Snapshot schemas with no catalog count for every catalog. A null catalog takes every
            // schema.
            foreach (var s in _snapshot.Schemas)
                if (catalog == null || s.Catalog == null || string.Equals(s.Catalog, catalog, StringComparison.Ordinal))
                    set.Add(s.Name);
            // Schemas known only from indexed objects are added as well, so objects whose schema
            // is missing from the schema list still get a node.
            foreach (var kv in _index)
            {
                var parts = kv.Key.Split('\u0001');
                if (catalog != null && parts[0] != catalog) continue;
                if (parts.Length > 1 && parts[1].Length > 0) set.Add(parts[1]);
            }
            string preferred = _options.PreferredSchema;
            // The preferred schema, compared ignoring case, sorts first. The rest follow in
            // case-insensitive order, e.g. preferred "dbo" then "Audit", "sales".
            return set.OrderBy(s => preferred != null && string.Equals(s, preferred, StringComparison.OrdinalIgnoreCase) ? 0 : 1)
                      .ThenBy(s => s, StringComparer.InvariantCultureIgnoreCase)
                      .ToList();
        }

        private int BucketCount(string catalog, string schema)
        {
            Dictionary<NavGroup, List<DbObject>> groups;
            // No bucket means no accepted objects, so the count is 0.
            if (!_index.TryGetValue(BucketKey(_catalogGrouped ? catalog : null, schema), out groups)) return 0;
            return groups.Values.Sum(v => v.Count);
        }

        /// <summary>
        /// Group nodes of one bucket (catalog and schema), plus the System Objects group at the
        /// top of the tree.
        /// </summary>
        private IReadOnlyList<NavNode> BucketChildrenCore(NavNode parent, string catalog, string schema)
        {
            return BucketChildrenCore(parent, catalog, schema, false);
        }

        private IReadOnlyList<NavNode> BucketChildrenCore(NavNode parent, string catalog, string schema, bool keepEmpty)
        {
            var nodes = new List<NavNode>();
            Dictionary<NavGroup, List<DbObject>> groups;
            // A missing bucket leaves groups null, and each group then counts as empty.
            _index.TryGetValue(BucketKey(_catalogGrouped ? catalog : null, schema), out groups);

            foreach (var group in _engineGroups)
            {
                // In grouped mode the schema-less call, made for the root or a catalog, emits only
                // the database-triggers group. Every other group lives under a schema.
                if (_schemaGrouped && schema == null && group != NavGroup.DatabaseTriggers) continue;

                List<DbObject> list;
                if (groups == null || !groups.TryGetValue(group, out list)) list = new List<DbObject>();
                // Empty groups are dropped when the options hide them, and always while a filter
                // is active.
                if (list.Count == 0 && (_options.HideEmptyGroups || !_filter.IsEmpty)) continue;
                // An empty Database Triggers group shows only at the top of the tree, and not for MySQL.
                if (group == NavGroup.DatabaseTriggers && list.Count == 0
                    && (schema != null || _engine == ConnectionType.MySql)) continue;
                // Count on the node is the list size at build time; the object nodes themselves
                // are produced later by ObjectNodes.
                nodes.Add(BuildGroupNode(parent, group, list));
            }

            // System objects: a group, only at the top of the tree.
            if (!_schemaGrouped || schema == null)
            {
                // System objects come straight from the snapshot and not from _index, so engine
                // groups and MatchCount do not apply to them.
                if (_options.ShowSystemObjects && _snapshot.SystemObjects != null
                    && (parent.Kind == NavKind.Root || (parent.Kind == NavKind.Catalog && nodes.Count >= 0)))
                {
                    // Objects with no catalog appear under every catalog. While filtering, only
                    // names are matched here, not columns or qualified names.
                    var system = _snapshot.SystemObjects
                        .Where(o => catalog == null || o.Catalog == null || o.Catalog == catalog)
                        .Where(o => _filter.IsEmpty || _filter.Matches(o.Name))
                        .ToList();
                    // An empty system group still shows when there is no filter and empty groups
                    // are not hidden.
                    if (system.Count > 0 || (_filter.IsEmpty && !_options.HideEmptyGroups))
                        nodes.Add(BuildGroupNode(parent, NavGroup.SystemObjects, system));
                }
            }
            return nodes;
        }

        private NavNode BuildGroupNode(NavNode parent, NavGroup group, List<DbObject> list)
        {
            return new NavNode(parent, NavKind.Group, StringTable.Text391() + group.ToString().ToLowerInvariant(),
                               NavigatorShape.GroupText(group), n => ObjectNodes(n, group, list))
            {
                Group = group,
                Count = list.Count,
            };
        }

        private IReadOnlyList<NavNode> ObjectNodes(NavNode parent, NavGroup group, List<DbObject> list)
        {
            var nodes = new List<NavNode>(list.Count);
            // Sorting uses the displayed label (schema-qualified in flat mode) and then the
            // signature, both ignoring case, so overloads of one name stay together.
            foreach (var o in list.OrderBy(ObjectLabel, StringComparer.InvariantCultureIgnoreCase)
                                  .ThenBy(o => o.Signature, StringComparer.InvariantCultureIgnoreCase))
                nodes.Add(BuildObjectNode(parent, o, group == NavGroup.SystemObjects));
            return nodes;
        }

        /// <summary>A single object node with its icon/subtype and child groups per kind.</summary>
        private NavNode BuildObjectNode(NavNode parent, DbObject o, bool isSystem)
        {
            NavKind kind;
            Func<NavNode, IReadOnlyList<NavNode>> resolve = null;
            string subtype = null;
            string detail = null;
            string label = o.Name;
            // System objects always show their schema. Other objects show it only in flat mode.
            if (isSystem || _schemaFlat)
            {
                if (!string.IsNullOrEmpty(o.Schema)) label = o.Schema + "." + o.Name;
            }

            var table = o as DbTable;
            var view = o as DbView;
            var routine = o as DbRoutine;
            var sequence = o as DbSequence;
            var synonym = o as DbSynonym;
            var type = o as DbUserType;
            var trigger = o as DbTrigger;
            if (table != null)
            {
                kind = NavKind.Table;
                resolve = n => TableChildren(n, table);
            }
            else if (view != null)
            {
                kind = NavKind.View;
                resolve = n => ViewChildren(n, view);
                // The view's subtype comes from its property map and stays null when the key is
                // absent.
                view.Properties.TryGetValue(StringTable.Text393(), out subtype);
            }
            else if (routine != null)
            {
                // Any routine kind other than function or procedure is shown as a table function.
                kind = routine.RoutineKind == ObjectKind.Function ? NavKind.ScalarFunction
                     : routine.RoutineKind == ObjectKind.Procedure ? NavKind.StoredProcedure
                     : NavKind.TableFunction;
                resolve = n => RoutineChildren(n, routine);
                routine.Properties.TryGetValue(StringTable.Text393(), out subtype);
                // Functions with no subtype property default to "scalar" or "table"; procedures
                // stay without one.
                if (subtype == null && kind != NavKind.StoredProcedure) subtype = kind == NavKind.ScalarFunction ? "scalar" : "table";
                detail = string.IsNullOrEmpty(routine.Signature) ? null : routine.Signature;
            }
            else if (sequence != null)
            {
                kind = NavKind.Sequence;
                detail = sequence.IsOwnedByColumn ? "owned by column" : null;
            }
            else if (synonym != null)
            {
                kind = NavKind.Synonym;
                // Empty target parts are skipped. For example, schema "dbo" and name "t" with no
                // server or catalog give "-> dbo.t".
                detail = "-> " + string.Join(".", new[] { synonym.TargetServer, synonym.TargetCatalog, synonym.TargetSchema, synonym.TargetName }
                                                       .Where(s => !string.IsNullOrEmpty(s)));
            }
            else if (type != null)
            {
                kind = NavKind.UserType;
                subtype = type.TypeKind.ToString().ToLowerInvariant();
            }
            else if (trigger != null)
            {
                kind = NavKind.Trigger;
                detail = trigger.IsDisabled ? "disabled" : null;
            }
            else
                kind = NavKind.Table;

            // The node key token is the same ObjectToken that ObjectPath uses, which lets
            // FindObject reach this node.
            return new NavNode(parent, kind, ObjectToken(o), label, resolve)
            {
                Schema = o.Schema,
                Name = o.Name,
                Signature = o.Signature,
                Subtype = subtype,
                Detail = detail,
                Source = o,
                IsSystem = isSystem,
            };
        }

        /// <summary>Columns / Keys / Indexes / Constraints / Triggers group nodes under a table.</summary>
        private IReadOnlyList<NavNode> TableChildren(NavNode parent, DbTable table)
        {
            var nodes = new List<NavNode>();
            // Columns are sorted by ordinal. Every non-check constraint (primary, foreign, unique
            // and others) goes to Keys, and check constraints go to Constraints.
            nodes.Add(GroupChild(parent, NavGroup.Columns, table.Columns.Cast<DbObject>().OrderBy(c => ((DbColumn)c).Ordinal).ToList(), (n, o) => ColumnNode(n, o)));
            nodes.Add(GroupChild(parent, NavGroup.Keys, table.Constraints.Where(c => c.Type != ConstraintType.Check).Cast<DbObject>().ToList(), (n, o) => ConstraintNode(n, o)));
            nodes.Add(GroupChild(parent, NavGroup.Indexes, table.Indexes.Cast<DbObject>().ToList(), (n, o) => IndexNode(n, o)));
            nodes.Add(GroupChild(parent, NavGroup.Constraints, table.Constraints.Where(c => c.Type == ConstraintType.Check).Cast<DbObject>().ToList(), (n, o) => ConstraintNode(n, o)));
            nodes.Add(GroupChild(parent, NavGroup.Triggers, table.Triggers.Cast<DbObject>().ToList(), (n, o) => TriggerNode(n, o)));
            // All five groups are always built, and empty ones are then removed only when the
            // options hide empty groups.
            return _options.HideEmptyGroups ? nodes.Where(n => n.Count > 0).ToList() : nodes;
        }

        private IReadOnlyList<NavNode> ViewChildren(NavNode parent, DbView view)
        {
            var nodes = new List<NavNode>
            {
                GroupChild(parent, NavGroup.Columns, view.Columns.Cast<DbObject>().OrderBy(c => ((DbColumn)c).Ordinal).ToList(), (n, o) => ColumnNode(n, o)),
            };
            // Unlike tables, views show Indexes and Triggers only when non-empty, whatever the
            // options say.
            if (view.Indexes.Count > 0)
                nodes.Add(GroupChild(parent, NavGroup.Indexes, view.Indexes.Cast<DbObject>().ToList(), (n, o) => IndexNode(n, o)));
            if (view.Triggers.Count > 0)
                nodes.Add(GroupChild(parent, NavGroup.Triggers, view.Triggers.Cast<DbObject>().ToList(), (n, o) => TriggerNode(n, o)));
            return nodes;
        }

        private IReadOnlyList<NavNode> RoutineChildren(NavNode parent, DbRoutine routine)
        {
            var nodes = new List<NavNode>();
            // Functions always show a Parameters group, even with no parameters. Other routines
            // show it only when they have parameters or empty groups are not hidden.
            if (routine.Parameters.Count > 0 || routine.RoutineKind == ObjectKind.Function || !_options.HideEmptyGroups)
                nodes.Add(GroupChild(parent, NavGroup.Parameters, routine.Parameters.Cast<DbObject>().OrderBy(p => ((DbParameter)p).Position).ToList(), (n, o) => ParameterNode(n, o)));
            // Result columns appear only for table functions that report at least one.
            if (routine.RoutineKind == ObjectKind.TableFunction && routine.ResultColumns.Count > 0)
                nodes.Add(GroupChild(parent, NavGroup.Columns, routine.ResultColumns.Cast<DbObject>().OrderBy(c => ((DbColumn)c).Ordinal).ToList(), (n, o) => ColumnNode(n, o)));
            return nodes;
        }

        private static NavNode GroupChild(NavNode parent, NavGroup group, List<DbObject> list,
                                          Func<NavNode, DbObject, NavNode> child)
        {
            return new NavNode(parent, NavKind.Group, StringTable.Text391() + group.ToString().ToLowerInvariant(),
                               NavigatorShape.GroupText(group), n => list.Select(o => child(n, o)).ToList())
            {
                Group = group,
                Count = list.Count,
            };
        }

        private static NavNode ColumnNode(NavNode parent, DbObject o)
        {
            var c = (DbColumn)o;
            // An empty native type is filtered out below. For example, int, primary key, not
            // nullable and identity give "int, PK, not null, identity".
            var desc = new List<string> { c.NativeType };
            if (c.IsPrimaryKey) desc.Add("PK");
            desc.Add(c.IsNullable ? "null" : "not null");
            if (c.IsIdentity) desc.Add("identity");
            if (c.IsComputed) desc.Add("computed");
            return new NavNode(parent, NavKind.Column, StringTable.Text404() + c.Name, c.Name, null)
            {
                Name = c.Name,
                Source = c,
                Detail = string.Join(", ", desc.Where(s => !string.IsNullOrEmpty(s))),
            };
        }

        private static NavNode ConstraintNode(NavNode parent, DbObject o)
        {
            var c = (DbConstraint)o;
            // Unnamed constraints are labelled by their type, e.g. "(check)".
            var label = o.Name ?? "(" + c.Type.ToString().ToLowerInvariant() + ")";
            // For a foreign key on cust_id referencing sales.customer, the detail is "(cust_id) ->
            // sales.customer". Without a referenced schema it is "(cust_id) -> customer".
            var detail = c.Type == ConstraintType.Check ? c.Expression
                       : c.Type == ConstraintType.ForeignKey
                           ? "(" + string.Join(", ", c.Columns) + ") -> " + (string.IsNullOrEmpty(c.ReferencedSchema) ? string.Empty : c.ReferencedSchema + ".") + c.ReferencedTable
                           : "(" + string.Join(", ", c.Columns) + ")";
            return new NavNode(parent, c.Type == ConstraintType.Check ? NavKind.Constraint : NavKind.Key,
                               StringTable.Text406() + (o.Name ?? o.Id ?? label), label, null)
            {
                Name = o.Name,
                Source = c,
                Subtype = c.Type.ToString().ToLowerInvariant(),
                Detail = detail,
            };
        }

        private static NavNode IndexNode(NavNode parent, DbObject o)
        {
            var idx = (DbIndex)o;
            var token = idx.Name ?? "(unnamed)";
            // As with constraints, the key falls back to the Id before the "(unnamed)" label.
            return new NavNode(parent, NavKind.Index, StringTable.Text408() + (o.Name ?? o.Id ?? token), token, null)
            {
                Name = o.Name,
                Source = idx,
                Subtype = idx.IsUnique ? "unique" : null,
                Detail = (idx.IsUnique ? "unique " : string.Empty) + "(" + string.Join(", ", idx.Columns) + ")",
            };
        }

        private static NavNode TriggerNode(NavNode parent, DbObject o)
        {
            var t = (DbTrigger)o;
            return new NavNode(parent, NavKind.Trigger, StringTable.Text411() + t.Name, t.Name, null)
            {
                Schema = t.Schema,
                Name = t.Name,
                Source = t,
                Detail = (t.IsDisabled ? "disabled " : string.Empty) + t.Timing.ToString().ToLowerInvariant() + " " + string.Join("/", t.Events).ToLowerInvariant(),
            };
        }

        private static NavNode ParameterNode(NavNode parent, DbObject o)
        {
            var p = (DbParameter)o;
            // A return value is labelled "(return)". An unnamed parameter at position 2 is
            // labelled "(any)2".
            var name = p.Direction == ParameterMode.Return ? "(return)" : (p.Name ?? "(any)" + p.Position);
            // The position is part of the key, so unnamed parameters and the return value get
            // distinct segments.
            return new NavNode(parent, NavKind.Parameter, StringTable.Text414() + p.Position + ":" + name, name, null)
            {
                Name = p.Name,
                Source = p,
                Detail = p.NativeType + (p.Direction == ParameterMode.In || p.Direction == ParameterMode.Return ? string.Empty : ", " + p.Direction.ToString().ToLowerInvariant()),
            };
        }

        /// <summary>
        /// Finds the node placed at <paramref name="key"/>: the first child whose path is an
        /// ancestor of the key answers, and the search descends. Null when no node has the key.
        /// Resolves lazily built subtrees.
        /// </summary>
        public NavNode Find(string key)
        {
            // The walk starts at the root and moves down one level per loop. It reads Children
            // only along the path, so only the subtrees on that path are resolved.
            if (string.IsNullOrEmpty(key) || Root == null) return null;

            var node = Root;
            if (node.Key == key) return node;
            while (key.StartsWith(node.Key + "/", StringComparison.Ordinal))
            {
                // The first child whose key equals the target or is a '/'-prefix of it is taken.
                // If no child fits, the key is not in the tree.
                var child = node.Children.FirstOrDefault(c => key == c.Key || key.StartsWith(c.Key + "/", StringComparison.Ordinal));
                if (child == null) return null;
                if (child.Key == key) return child;
                node = child;
            }
            return null;
        }

        /// <summary>The node for a snapshot object; null when the object is not in the snapshot or not visible under this engine.</summary>
        public NavNode FindObject(ObjectRef target)
        {
            if (target == null) return null;
            // The object is looked up in the snapshot first. An object filtered out or outside the
            // engine's groups has a path with no node, so Find returns null.
            var o = _snapshot.Find(target);
            if (o == null) return null;
            return Find(ObjectPath(o));
        }

        private bool MatchColumn(DbColumn c)
        {
            // Used as a method group by Matches. Column names are compared with the same filter as
            // object names.
            return _filter.Matches(c.Name);
        }

        /// <summary>Label of an object node under the current display options (flat = schema-qualified).</summary>
        private string ObjectLabel(DbObject o)
        {
            // Must produce the same text BuildObjectNode shows for non-system objects, since
            // ObjectNodes sorts by it.
            return _schemaFlat && !string.IsNullOrEmpty(o.Schema) ? o.Schema + "." + o.Name : o.Name;
        }
    }
}
