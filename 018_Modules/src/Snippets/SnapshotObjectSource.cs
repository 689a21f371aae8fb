/*
 * Turns a loaded database snapshot into snippet objects and serves them filtered by template slot
 * kind. ObjectsOf converts the snapshot on its first call, caches the result, and on each call
 * returns the cached objects that Accepts admits for the requested kind. Tables and views carry
 * their columns as fields; routines carry their non-return parameters and their result columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Strings;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryExecutor.Snippets
{
    /// <summary>
    /// An <see cref="ISnippetObjectSource"/> backed by a loaded <see cref="DatabaseSnapshot"/>.
    /// Conversion to <see cref="SnippetObject"/> happens once; later lookups filter the
    /// converted list by kind.
    /// </summary>
    public sealed class SnapshotObjectSource : ISnippetObjectSource
    {
        private readonly DatabaseSnapshot snapshot;
        /// <summary>
        /// Null until the first ObjectsOf call. After that the snapshot is never read again.
        /// </summary>
        private List<SnippetObject> converted;

        public SnapshotObjectSource(DatabaseSnapshot snapshot) { this.snapshot = snapshot; }

        /// <summary>Whether a db object qualifies for a template slot.</summary>
        public static bool Accepts(SnippetObjectKind slot, ObjectKind actual)
        {
            switch (slot)
            {
                // Any admits all five object kinds. Every other ObjectKind value returns false.
                case SnippetObjectKind.Any: return actual == ObjectKind.Table || actual == ObjectKind.View || actual == ObjectKind.StoredProcedure || actual == ObjectKind.ScalarFunction || actual == ObjectKind.TableFunction;
                case SnippetObjectKind.Table: return actual == ObjectKind.Table;
                case SnippetObjectKind.View: return actual == ObjectKind.View;
                case SnippetObjectKind.StoredProcedure: return actual == ObjectKind.StoredProcedure;
                case SnippetObjectKind.ScalarFunction: return actual == ObjectKind.ScalarFunction;
                case SnippetObjectKind.TableFunction: return actual == ObjectKind.TableFunction;
                case SnippetObjectKind.ObjectWithFields: return actual == ObjectKind.Table || actual == ObjectKind.View || actual == ObjectKind.TableFunction;
                // A slot kind without its own case admits only routines: procedures, scalar
                // functions and table functions.
                default: return actual == ObjectKind.StoredProcedure || actual == ObjectKind.ScalarFunction || actual == ObjectKind.TableFunction;
            }
        }

        public IReadOnlyList<SnippetObject> ObjectsOf(SnippetObjectKind kind)
        {
            if (converted == null)
            {
                converted = Convert();
            }
            // Builds a fresh list on each call, so callers can modify it without affecting the
            // cache.
            return converted.Where(c => Accepts(kind, c.Kind)).ToList();
        }

        private List<SnippetObject> Convert()
        {
            List<SnippetObject> list = new List<SnippetObject>();
            // A null snapshot gives an empty list. That empty list is cached, so every later
            // lookup is also empty.
            if (snapshot == null)
            {
                return list;
            }
            foreach (DbTable t in snapshot.Tables)
            {
                SnippetObject o = new SnippetObject { Kind = ObjectKind.Table, Schema = t.Schema, Name = t.Name };
                // Columns are listed by their Ordinal rather than in the order the snapshot stores
                // them.
                foreach (DbColumn c in t.Columns.OrderBy(x => x.Ordinal))
                {
                    o.Fields.Add(new SnippetChild { Name = c.Name, TypeText = TypeOf(c) });
                }
                list.Add(o);
            }
            foreach (DbView v in snapshot.Views)
            {
                SnippetObject o = new SnippetObject { Kind = ObjectKind.View, Schema = v.Schema, Name = v.Name };
                foreach (DbColumn c in v.Columns.OrderBy(x => x.Ordinal))
                {
                    o.Fields.Add(new SnippetChild { Name = c.Name, TypeText = TypeOf(c) });
                }
                list.Add(o);
            }
            foreach (DbRoutine r in snapshot.Routines)
            {
                // Routines of any other kind are skipped, so they never reach a slot.
                if (r.RoutineKind != ObjectKind.StoredProcedure && r.RoutineKind != ObjectKind.ScalarFunction && r.RoutineKind != ObjectKind.TableFunction)
                {
                    continue;
                }
                SnippetObject o = new SnippetObject { Kind = r.RoutineKind, Schema = r.Schema, Name = r.Name };
                // Return-direction parameters are dropped; the remaining parameters are listed by
                // Position.
                foreach (DbParameter p in r.Parameters.Where(p => p.Direction != ParameterMode.Return).OrderBy(p => p.Position))
                {
                    // Parameter type text gets only the first substitution, while column type text
                    // in TypeOf gets both. A null format result becomes empty text.
                    o.Parameters.Add(new SnippetChild { Name = p.Name, TypeText = (Autocomplete.TypeText.Format(p) ?? string.Empty).Replace(StringTable.ReplaceFrom1(), StringTable.ReplaceTo1()), IsParameter = true });
                }
                foreach (DbColumn c in r.ResultColumns.OrderBy(x => x.Ordinal))
                {
                    o.Fields.Add(new SnippetChild { Name = c.Name, TypeText = TypeOf(c) });
                }
                list.Add(o);
            }
            // Null schemas sort as empty, so they come before named schemas, and comparisons
            // ignore case. OrderBy is stable, so objects with equal schema and name stay in
            // tables, views, routines order.
            return list.OrderBy(c => c.Schema ?? string.Empty, StringComparer.OrdinalIgnoreCase).ThenBy(c => c.Name, StringComparer.OrdinalIgnoreCase).ToList();
        }

        private static string TypeOf(DbColumn c)
        {
            string tail = Autocomplete.TypeText.Format(c);
            // A null format result gives empty text. Otherwise the first substitution runs, then
            // the second.
            return tail == null ? string.Empty : tail.Replace(StringTable.ReplaceFrom1(), StringTable.ReplaceTo1()).Replace(StringTable.ReplaceFrom2(), StringTable.ReplaceTo2());
        }
    }
}
