/*
 * Turns the analyser's resolution of the word under the caret into a completion-style hover entry.
 * It also supplies the settings and pointer geometry that decide when such a tooltip appears and
 * whether it stays open. BuildDocumentAt switches on the resolution kind and hands off to helpers
 * that build the entry from the schema catalog, a CTE, a script declaration or a fixed source
 * label. Paths without usable data return null, so no tooltip is shown for them.
 * HoverSettings.Load reads the show flag and delay from a settings service, and HoverGeometry
 * judges each pointer position against an open tooltip's card.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.Strings;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.Modules.QueryExecutor.Autocomplete;

namespace Completion
{
    /// <summary>Resolves the schema-aware hover payload for the symbol under the cursor.</summary>
    internal static class HoverDocumentBuilder
    {
        /// <summary>
        /// Projects the analyser's <see cref="ScriptResolution"/> onto the completion-popup payload shape.
        /// Returns null (tooltip suppressed) when there is no analysis, no symbol, or nothing to show for it.
        /// </summary>
        public static CompletionEntry BuildDocumentAt(IScriptAnalysis analysis, int caret)
        {
            // A null analysis or negative caret returns null before the analyser is asked, so no
            // tooltip is built.
            if (analysis == null || caret < 0) return null;

            var resolution = analysis.ResolveAt(caret);
            if (resolution == null) return null;

            switch (resolution.Kind)
            {

                case ScriptResolutionKind.Column:
                    return Column(resolution);

                case ScriptResolutionKind.Object:
                case ScriptResolutionKind.Alias:
                    // Objects and aliases try the richest data first: a catalog object, labelled
                    // with the source alias if there is one and otherwise with the hovered text.
                    // Then comes a CTE, then a bare column list, and last a generic line built
                    // from the dotted name parts or, with no parts, the plain name.
                    if (resolution.DbObject != null) return FromCatalog(resolution.DbObject, resolution.Source != null && resolution.Source.Alias != null ? resolution.Source.Alias : resolution.Text);
                    if ((resolution.Source?.Cte) != null) return FromCte(resolution.Source.Cte, resolution.Text);
                    if ((resolution.Source?.Columns) != null) return FromSource(StringTable.yA(), resolution.Text, "Columns: " + string.Join(", ", resolution.Source.Columns));
                    return FromSource("Source", resolution.Text, "Table, view, alias or keyword source: " + (resolution.Source == null ? "unknown" : resolution.Source.Parts?.Count > 0 ? string.Join(".", resolution.Source.Parts) : resolution.Source.Name) + StringTable.yC());

                case ScriptResolutionKind.Cte:
                    // A CTE kind without CTE data yields no tooltip; passing null as the bind name
                    // makes the entry carry the CTE's own name.
                    return (resolution.Cte) != null ? FromCte(resolution.Cte, null) : null;

                case ScriptResolutionKind.Routine:
                case ScriptResolutionKind.Function:
                    // Only a resolved DbRoutine gets a tooltip; the title joins the kind word, the
                    // signature and, when the routine document has one, " — returns" with the
                    // return type.
                    if (!(resolution.DbObject is DbRoutine routine)) return null;
                    var routineDoc = CompletionEngine.BuildRoutineDocument(routine);
                    var routineDescription = routineDoc.KindWord + " " + CompletionEngine.BuildRoutineSignature(routine)
                        + (routineDoc.Returns != null ? " — returns " + routineDoc.Returns : string.Empty);
                    return new CompletionEntry { Document = routineDoc, Title = routineDescription };

                case ScriptResolutionKind.Package:
                    return FromSource("Package", resolution.Text, "Oracle package with procedures, functions and public variables.");

                case ScriptResolutionKind.Meta:
                    return FromSource("Meta", resolution.Text, "Database metadata object; K = db_key, N = connection_name.");

                case ScriptResolutionKind.Table:
                case ScriptResolutionKind.View:
                    // Tables and views with no catalog entry show nothing, unlike unknown words
                    // below, which still get a card.
                    if (resolution.DbObject == null) return null;
                    return FromCatalog(resolution.DbObject, null);

                case ScriptResolutionKind.SqlKeyword:
                case ScriptResolutionKind.PlSqlKeyword:
                    // A non-empty message from the analyser takes precedence over the default
                    // keyword text.
                    return FromSource(resolution.Kind == ScriptResolutionKind.PlSqlKeyword ? StringTable.yf() : StringTable.yF(), resolution.Text, string.IsNullOrEmpty(resolution.Message) ? StringTable.yG() : resolution.Message);

                case ScriptResolutionKind.Variable:
                case ScriptResolutionKind.Constant:
                case ScriptResolutionKind.Parameter:
                case ScriptResolutionKind.RowVarField:
                case ScriptResolutionKind.LocalState:
                    // Every declaration-like kind shares one builder that reads
                    // resolution.Declaration and returns null when it is absent.
                    return Declaration(resolution);

                case ScriptResolutionKind.DateFormat:
                    return FromSource(StringTable.yg(), resolution.Text, StringTable.yH());

                case ScriptResolutionKind.NumberFormat:
                    return FromSource(StringTable.yh(), resolution.Text, StringTable.yI());

                case ScriptResolutionKind.FormatModel:
                    return FromSource(StringTable.yi(), resolution.Text, StringTable.yJ());

                case ScriptResolutionKind.CommentWord:
                    return FromSource(StringTable.yj(), resolution.Text, StringTable.yK());

                case ScriptResolutionKind.Unknown:
                    // Unknown words still produce a card, so the user sees that the word was
                    // looked up and not matched.
                    return FromSource(StringTable.Vg(), resolution.Text, string.IsNullOrEmpty(resolution.Message) ? "No schema item is known for this word." : resolution.Message);

                default:
                    return null;
            }
        }

        private static CompletionEntry FromSource(string source, string name, string description)
        {
            // Each generic entry uses CompletionKind.Variable whatever the source label. The
            // description goes into both Text and Detail, and the title reads "source name —
            // description".
            return new CompletionEntry { Document = new ItemDocument { Kind = CompletionKind.Variable, KindWord = source, Name = name, Text = description }, Detail = description, Title = source + " " + name + " — " + description };
        }

        /// <summary>
        /// Field hover: the column's type, nullability, primary key, foreign key reference, identity and default.
        /// </summary>
        private static CompletionEntry Column(ScriptResolution resolution)
        {
            var column = resolution.Column;
            // The bound source's name takes precedence over the resolved object's name; both may
            // be null, in which case the unqualified column name is used.
            var objectName = resolution.Source != null ? resolution.Source.Name : resolution.Object?.Name;
            if (column == null)
            {
                // A column missing from the schema cache still gets a card, qualified with the
                // object name when known and built from the raw ColumnName.
                return FromSource("Column", (objectName != null ? objectName + "." : string.Empty) + resolution.ColumnName,
                    "Column on " + (objectName ?? "unknown object") + " not found in the schema cache.");
            }
            var item = CompletionEngine.BuildColumnDocument(objectName, column);

            string reference = null;
            if (resolution.DbObject is DbTable table)
            {
                // The first foreign key that lists this column, matched case-insensitively, wins.
                // The column's position in that list picks the referenced column. Example: a key
                // on (A, B) referencing T(X, Y), hovered on "b", gives index 1 and reference
                // "T.Y". If ReferencedColumns held only X, the reference would be just "T".
                foreach (var constraint in table.Constraints.Where(c => c.Type == ConstraintType.ForeignKey))
                {
                    var index = constraint.Columns.FindIndex(name => string.Equals(name, column.Name, StringComparison.OrdinalIgnoreCase));
                    if (index >= 0)
                    {
                        reference = constraint.ReferencedTable + (index < constraint.ReferencedColumns.Count ? "." + constraint.ReferencedColumns[index] : string.Empty);
                        break;
                    }
                }
            }

            if (reference != null)
            {
                // The first row of the column document is flagged so the card shows the reference
                // alongside the title text.
                item.Rows[0].ForeignKey = true;
                item.Rows[0].Reference = reference;
            }

            // Example: an identity primary key Id of type int on Orders, not nullable and with no
            // default, gives "Column Orders.Id int, not nullable, primary key, identity". A
            // default value is trimmed before it is appended.
            var description = "Column " + (objectName != null ? objectName + "." : string.Empty) + column.Name + " " + column.NativeType
                + (column.IsNullable ? ", nullable" : ", not nullable")
                + (column.IsPrimaryKey ? ", primary key" : string.Empty)
                + (reference != null ? ", foreign key to " + reference : string.Empty)
                + (column.IsIdentity ? ", identity" : string.Empty)
                + (!string.IsNullOrWhiteSpace(column.DefaultValue) ? ", default " + column.DefaultValue.Trim() : string.Empty);
            return new CompletionEntry { Document = item, Title = description };
        }

        /// <summary>Catalog match: the object's column count and, for tables, the row-count estimate.</summary>
        private static CompletionEntry FromCatalog(DbObject obj, string bindName)
        {
            var item = CompletionEngine.BuildObjectDocument(obj);
            // The count is the number of rows in the object document, with More appended only when
            // it is positive.
            var description = item.KindWord + " " + (string.IsNullOrEmpty(obj.Schema) ? obj.Name : obj.Schema + "." + obj.Name)
                + " — " + item.Rows.Count + (item.More > 0 ? StringTable.rB() + item.More : string.Empty) + StringTable.ym();
            if (obj is DbTable table)
            {
                // "N0" formats with group separators and no decimals under the current culture, so
                // 1234567 becomes "1,234,567" in an English culture.
                if (table.RowCountEstimate.HasValue) description += " Estimated rows " + table.RowCountEstimate.Value.ToString("N0") + ".";
            }

            // When the object is reached through an alias, the card takes the alias as its name.
            // It keeps the schema-qualified real name as its qualifier, and its title gains an
            // "Alias x = " prefix.
            if (bindName != null)
            {
                item.Qualifier = string.IsNullOrEmpty(obj.Schema) ? obj.Name : obj.Schema + "." + obj.Name;
                item.Name = bindName;
                item.KindWord = StringTable.yl() + item.KindWord;
                description = "Alias " + bindName + " = " + description;
            }

            // Only tables carry a Table reference; views and other catalog objects leave it null.
            return new CompletionEntry { Document = item, Title = description, Table = (obj is DbTable) ? obj.ToRef() : null };
        }

        /// <summary>CTE hover: the inline column list, or that the shape is unknown.</summary>
        private static CompletionEntry FromCte(ScriptCte cte, string bindName)
        {
            // A null column list and an empty one are both treated as an unknown shape.
            var columns = cte.Columns == null || cte.Columns.Count == 0 ? "composite / unknown shape (SELECT *)" : "Columns: " + string.Join(", ", cte.Columns);
            // With a bind name, the entry shows that name and points at the CTE's real name
            // through the qualifier.
            var item = new ItemDocument { Kind = CompletionKind.Cte, KindWord = "CTE", Name = bindName ?? cte.Name, Qualifier = bindName != null ? StringTable.yl() + cte.Name : null, Text = columns };
            return new CompletionEntry { Document = item, Detail = columns, Title = "CTE " + cte.Name + " — " + columns };
        }

        /// <summary>
        /// Declaration hover: show its declared type, or its columns, so the user can confirm what the analyser sees.
        /// </summary>
        private static CompletionEntry Declaration(ScriptResolution resolution)
        {
            var decl = resolution.Declaration;
            if (decl == null) return null;
            // Declared type text takes precedence over a column list, which takes precedence over
            // the generic line; the kind's name is lowercased to form the label.
            return FromSource(decl.Kind.ToString().ToLowerInvariant(), decl.Name, decl.TypeText ?? (decl.Columns != null ? "Columns: " + string.Join(", ", decl.Columns) : "Declaration in the current script."));
        }
    }

    /// <summary>
    /// Tooltip settings resolver — reads the operator's hover preferences from the settings store with a
    /// fail-soft pattern: any read failure drops back to the compiled defaults.
    /// </summary>
    internal sealed class HoverSettings
    {
        public const string HoverInfo = "hoverInfo";
        public const string HoverDelayMs = "hoverDelayMs";

        public static HoverSettings Load(ISettingsService settings)
        {
            var p = new HoverSettings();
            // A null settings service yields the defaults: ShowInfo true and DelayMs 500.
            if (settings == null) return p;
            try { p.ShowInfo = settings.Get<bool>(StringTable.GetString1048(), null); }
            catch (Exception)
            {
                // Missing key / broken settings store — default already true.
            }

            // The delay is clamped to 100–3000 ms, so a stored 50 becomes 100, 5000 becomes 3000
            // and 800 is kept. A throwing read leaves 500.
            try { p.DelayMs = Math.Max(100, Math.Min(3000, settings.Get<int>(StringTable.GetString1051(), null))); }
            catch (Exception)
            {
                // Missing/unparsable delay — keep the compiled default.
            }

            return p;
        }

        /// <summary>
        /// The two reads are independent, so a failure on one key leaves the other key's stored
        /// value in effect.
        /// </summary>
        public bool ShowInfo = true;
        public int DelayMs = 500;
    }

    /// <summary>
    /// Tooltip-lifecycle geometry. <see cref="MaxHoverMs"/> is the time since the tooltip was shown beyond
    /// which it is no longer kept open outside its card's bounds.
    /// </summary>
    internal static class HoverGeometry
    {
        public const int MaxHoverMs = 1500;

        /// <summary>
        /// Whether a tooltip that is currently on screen should stay open for the cursor now at
        /// <paramref name="pos"/>. True while the cursor is inside the card's bounds, or, while the time since it
        /// was shown is not above <see cref="MaxHoverMs"/>, inside the area spanning the last position and the card.
        /// </summary>
        public static bool IsWithinHoverArea(Point pos, Point lastPos, Rectangle cardBounds, int idle)
        {
            // A pointer inside the card keeps the tooltip open no matter how much time has passed.
            if (cardBounds.Contains(pos)) return true;
            if (idle > MaxHoverMs) return false;
            // Example: with the last pointer at (100,100), a 12×12 box from (94,94) is unioned
            // with the card to span the gap between them, then grown 4 px on every side. For a
            // card to the right, a pointer at (90,100) stays inside while idle is at most 1500.
            var target = Rectangle.Union(new Rectangle(lastPos.X - 6, lastPos.Y - 6, 12, 12), cardBounds);
            target.Inflate(4, 4);
            return target.Contains(pos);
        }
    }
}
