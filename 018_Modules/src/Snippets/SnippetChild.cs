/*
 * Describes an object that can fill a snippet slot, with its fields and parameters held as
 * SnippetChild items, and formats its name for a dialect. ChildrenFor picks which of the two lists
 * suits the kind of slot being filled. FullName builds a quoted name through DialectTraits and
 * adds the schema only when the dialect has schemas and the schema is not that dialect's default.
 */
using System;
using System.Collections.Generic;
using App.Strings;
using TalnoTo.Models;
using TalnoTo.Modules.QueryExecutor.Autocomplete;

namespace TalnoTo.Modules.QueryExecutor.Snippets
{
    public sealed class SnippetChild
    {
        public string Name { get; set; }

        public string TypeText { get; set; }

        public bool IsParameter { get; set; }
    }

    public sealed class SnippetObject
    {
        public ObjectKind Kind { get; set; }

        public string Schema { get; set; }

        public string Name { get; set; }

        public List<SnippetChild> Fields { get; } = (new List<SnippetChild>());

        public List<SnippetChild> Parameters { get; } = (new List<SnippetChild>());

        /// <summary>
        /// Kinder des Auflösungs-Schlitzes — begrenzt auf das am Schlitz Sinnvolle, sonst wären
        /// Triggerfelder in Prozedurargumenten auswählbar.
        /// </summary>
        public List<SnippetChild> ChildrenFor(SnippetObjectKind slotKind)
        {
            // Parameter-style slots always get Parameters, even when that list is empty.
            if ((slotKind == SnippetObjectKind.ObjectWithParameters || slotKind == SnippetObjectKind.StoredProcedure || slotKind == SnippetObjectKind.ScalarFunction)) return Parameters;
            if ((slotKind == SnippetObjectKind.Table || slotKind == SnippetObjectKind.View || slotKind == SnippetObjectKind.ObjectWithFields))
            {
                // Foreign tables, synonyms and materialized views get Fields even when none are
                // loaded, so a synonym without fields yields an empty list; other objects fall
                // back to Parameters when they have no fields.
                return (Fields.Count > 0 || Kind == ObjectKind.ForeignTable || Kind == ObjectKind.Synonym || Kind == ObjectKind.MaterializedView) ? Fields : Parameters;
            }
            if ((slotKind == SnippetObjectKind.TableFunction))
            {
                return (Fields.Count > 0) ? Fields : Parameters;
            }
            // For any other slot kind, triggers and events get Parameters and everything else
            // prefers Fields when it has any; callers receive the object's own lists, so changing
            // them changes this object.
            return ((Kind == ObjectKind.Trigger || Kind == ObjectKind.Event)) ? Parameters : ((Fields.Count > 0) ? Fields : Parameters);
        }

        public string FullName(string dialect)
        {
            string name = (DialectTraits.Quote(dialect, Name));
            // Without a schema, or in a dialect without schemas, only the quoted name is returned.
            if ((String.IsNullOrEmpty(Schema) || !DialectTraits.HasSchemas(dialect))) return name;
            string defaultSchema = (DialectTraits.DefaultSchemaOf(dialect));
            // A schema equal to the dialect's default, ignoring case, is left out; otherwise the
            // quoted schema and the string-table separator are put in front of the name.
            return ((defaultSchema != null && Schema.Equals(defaultSchema, StringComparison.OrdinalIgnoreCase))) ? name : (DialectTraits.Quote(dialect, Schema) + StringTable.Text146() + (name));
        }

        public override string ToString()
        {
            // Unquoted and independent of dialect, unlike FullName.
            return (String.IsNullOrEmpty(Schema) ? string.Empty : Schema + StringTable.Text146()) + (Name);
        }
    }
}
