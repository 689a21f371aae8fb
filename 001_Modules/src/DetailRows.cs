/*
 * Turns model objects into the row lists that the detail panes show. Columns first gathers the
 * foreign-key column names from a table's constraints, then walks the owner's columns by ordinal,
 * filling each size cell through LengthText and flagging rows whose name is in the matching set.
 * Parameters walks a routine's parameters by position and labels each direction. Both methods
 * treat a null matching set as no matches and turn null defaults into empty cells.
 */
using System.Collections.Generic;
using System.Linq;
using App.Resources;
using TalnoTo.Models;
using TalnoTo.NavigatorModel;

namespace TalnoTo.Modules.Search
{
    /// <summary>One parameter row in the routine detail view.</summary>
    public sealed class ParameterRow
    {
        public string Marker { get; set; }
        public int Position { get; set; }
        public string Name { get; set; }
        public string Datatype { get; set; }
        public string Direction { get; set; }
        public string Default { get; set; }
        /// <summary>
        /// Set only when the row's title is in the matching set; Marker is non-empty exactly when
        /// this is true.
        /// </summary>
        public bool Matches { get; set; }
    }

    /// <summary>
    /// Builds the rows of the object detail panes from the model: a table's or
    /// procedure's columns or a routine's parameters.
    /// </summary>
    public static class DetailRows
    {
        /// <summary>
        /// The type as a driver reports it; the native string already carries any
        /// size, so it renders unchanged.
        /// </summary>
        public static string TypeText(string native, int? length, int? precision, int? scale)
        {
            return native;
        }

        /// <summary>
        /// One column's Length cell: the length where the type has one, a negative
        /// length shown explicitly; otherwise the precision with any positive scale.
        /// Empty where neither applies.
        /// </summary>
        public static string LengthText(DbColumn c)
        {
            // Length wins over precision, so a column that carries both shows only its length; for
            // example, Length 50 renders "50".
            if (c.Length != null)
            {
                var length = c.Length.Value;
                // A negative length shows as that fixed text instead of the number itself.
                return length < 0 ? StringTable.Text92() : length.ToString();
            }
            if (c.Precision != null)
            {
                // The scale is appended only when it is positive: precision 10 with scale 2 gives
                // "10", then the separator text, then "2", while scale 0 or null gives just "10".
                string scale
                    = c.Scale != null && c.Scale.Value > 0 ? StringTable.Text93() + c.Scale.Value : string.Empty;
                return c.Precision.Value + scale;
            }
            return string.Empty;
        }

        public static List<ColumnRow> Columns(DbObject owner, ISet<string> matching)
        {
            // Names compare case-insensitively, so a constraint column spelled differently from
            // the column still marks it. Only tables add entries here, so other owners never show
            // a foreign-key mark.
            var fk = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
            if (owner is DbTable t)
            {
                foreach (DbConstraint c in t.Constraints)
                {
                    if (c.Type == ConstraintType.ForeignKey)
                    {
                        foreach (string col in c.Columns)
                        {
                            fk.Add(col);
                        }
                    }
                }
            }

            var rows = new List<ColumnRow>();
            foreach (DbColumn c in MetadataSearch.ColumnsOf(owner).OrderBy(x => x.Ordinal))
            {
                // A column without this property leaves the formula null, which the row then shows
                // as empty.
                c.Properties.TryGetValue(StringTable.Text340(), out string formula);
                // Contains uses the set's own comparer, so case handling in matching depends on
                // how the caller built the set.
                bool hit = matching != null && matching.Contains(c.Name);
                rows.Add(new ColumnRow
                {
                    Matches = hit,
                    Marker = hit ? StringTable.Text95() : string.Empty,
                    Name = c.Name,
                    Datatype = c.NativeType,
                    Length = LengthText(c),
                    Nullable = c.IsNullable ? StringTable.Text97() : StringTable.Text96(),
                    PKey = c.IsPrimaryKey ? StringTable.Text97() : string.Empty,
                    FKey = fk.Contains(c.Name) ? StringTable.Text97() : string.Empty,
                    Computed = c.IsComputed ? StringTable.Text97() : string.Empty,
                    Formula = formula ?? string.Empty,
                    Default = c.DefaultValue ?? string.Empty,
                });
            }
            return rows;
        }

        public static List<ParameterRow> Parameters(DbRoutine routine, ISet<string> matching)
        {
            var rows = new List<ParameterRow>();
            foreach (DbParameter p in routine.Parameters.OrderBy(x => x.Position))
            {
                // The same text serves as both the displayed name and the match key, whereas
                // Columns matches on the raw column name.
                string title = MetadataSearch.ParameterText(p);
                bool hit = matching != null && matching.Contains(title);
                rows.Add(new ParameterRow
                {
                    Matches = hit,
                    Marker = hit ? StringTable.Text95() : string.Empty,
                    Position = p.Position,
                    Name = title,
                    Datatype = p.NativeType,
                    Direction = p.Direction == ParameterMode.In ? StringTable.Text101()
                        : p.Direction == ParameterMode.Out ? StringTable.Text100()
                        : p.Direction == ParameterMode.Return ? StringTable.Text99()
                        : p.Direction == ParameterMode.Implicit ? StringTable.Text98()
                        : p.Direction.ToString().ToLowerInvariant(),
                    Default = p.DefaultValue ?? string.Empty,
                });
            }
            return rows;
        }
    }
}
