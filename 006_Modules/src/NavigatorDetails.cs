/*
 * Turns database model objects (table columns, constraints, indexes, triggers, routine parameters,
 * sequences, user types and synonyms) into flat row objects for detail sections. Each public
 * method is stateless and independent: it takes model data, filters and sorts it, then maps each
 * item to a Detail row whose labels and separators come from calls rather than inline text.
 * Columns and Keys both build foreign-key targets through Reference, so schema-qualified names
 * look the same in both sections. Properties and Target drop empty values, so a row appears only
 * when there is something to show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.NavigatorModel;

namespace TalnoTo.Modules.Navigator
{
    /// <summary>
    /// Centralizes the construction of the detail sections (Columns, Keys,
    /// Indexes, ...).
    /// </summary>
    public static class NavigatorDetails
    {
        /// <summary>
        /// Columns are emitted in Ordinal order; owner supplies the constraints used to fill each
        /// column's ForeignKey text.
        /// </summary>
        public static List<DetailColumn> Columns(IEnumerable<DbColumn> columns, DbTable owner)
        {
            // Only foreign-key constraints matter here; a null owner gives an empty list, so no
            // column gets a ForeignKey value.
            List<DbConstraint> constraints = owner == null ? new List<DbConstraint>() : owner.Constraints.Where(d => d.Type == ConstraintType.ForeignKey).ToList();

            List<DetailColumn> result = new List<DetailColumn>();
            foreach (DbColumn column in columns.OrderBy(d => d.Ordinal))
            {
                DetailColumn row = new DetailColumn
                {
                    Name = column.Name,
                    Type = column.NativeType,
                    Null = column.IsNullable ? AT.data.strings.Yes() : AT.data.strings.No(),
                    PrimaryKey = column.IsPrimaryKey,
                    Default = column.DefaultValue,
                    Computed = column.IsComputed
                };

                // The match is case-insensitive, and if a column belongs to several foreign keys
                // only the first one in the constraint list is shown.
                DbConstraint foreign = constraints.FirstOrDefault(c => c.Columns.Contains(column.Name, StringComparer.OrdinalIgnoreCase));
                if (foreign != null)
                {
                    // Columns and ReferencedColumns are treated as parallel lists. Example:
                    // Columns [A, B], ReferencedColumns [X, Y], schema "s", table "t": column B
                    // gives position 1, so the text is "s" + separator + "t" + separator + "Y". If
                    // the index falls outside ReferencedColumns, only the table reference is kept.
                    int position = foreign.Columns.FindIndex(c => string.Equals(c, column.Name, StringComparison.OrdinalIgnoreCase));
                    string referenced = Reference(foreign.ReferencedSchema, foreign.ReferencedTable);
                    row.ForeignKey = referenced + (position >= 0 && position < foreign.ReferencedColumns.Count ? AT.data.format.schemaSeparator() + foreign.ReferencedColumns[position] : string.Empty);
                }

                // The description comes from the column's property bag, under the key returned by
                // Description(); without that key, Description stays unset.
                if (column.Properties.TryGetValue(AT.data.strings.Description(), out string description))
                {
                    row.Description = description;
                }

                result.Add(row);
            }
            return result;
        }

        /// <summary>
        /// Returns true when at least one row has a non-empty Description; an empty sequence yields
        /// false.
        /// </summary>
        public static bool HasDescriptions(IEnumerable<DetailColumn> rows)
        {
            return rows.Any(d => !string.IsNullOrEmpty(d.Description));
        }

        public static List<DetailKey> Keys(DbTable table)
        {
            List<DetailKey> result = new List<DetailKey>();
            // Check constraints are left out here because Checks lists them. Sorting uses the enum
            // order of Type, then the name ignoring case.
            foreach (DbConstraint constraint in table.Constraints.Where(d => d.Type != ConstraintType.Check)
                                                  .OrderBy(d => d.Type).ThenBy(d => d.Name, StringComparer.OrdinalIgnoreCase))
            {
                // Any constraint that is neither a primary key nor a foreign key gets the Unique
                // label. References, OnDelete and OnUpdate are filled only for foreign keys and
                // stay null otherwise.
                result.Add(new DetailKey
                {
                    Name = constraint.Name,
                    Kind = constraint.Type == ConstraintType.PrimaryKey ? AT.data.strings.PrimaryKey() : constraint.Type == ConstraintType.ForeignKey ? AT.data.strings.ForeignKey() : AT.data.strings.Unique(),
                    Columns = string.Join(AT.data.format.commaSpace(), constraint.Columns),
                    References = constraint.Type == ConstraintType.ForeignKey ? Reference(constraint.ReferencedSchema, constraint.ReferencedTable) + AT.data.strings.ReferencesSeparator() + string.Join(AT.data.format.commaSpace(), constraint.ReferencedColumns) + AT.data.strings.ReferencesSuffix() : null,
                    OnDelete = constraint.Type == ConstraintType.ForeignKey ? ConstraintAction(constraint.OnDelete) : null,
                    OnUpdate = constraint.Type == ConstraintType.ForeignKey ? ConstraintAction(constraint.OnUpdate) : null
                });
            }
            return result;
        }

        public static List<DetailIndex> Indexes(IEnumerable<DbIndex> indexes)
        {
            // Primary-key indexes are skipped. Included is null rather than an empty string when
            // there are no included columns, and Method is null when the property bag has no such
            // entry.
            return indexes.Where(d => !d.IsPrimaryKey).OrderBy(d => d.Name, StringComparer.OrdinalIgnoreCase)
                   .Select(d => new DetailIndex
                   {
                       Name = d.Name,
                       Unique = d.IsUnique,
                       Columns = string.Join(AT.data.format.commaSpace(), d.Columns),
                       Included = d.IncludedColumns.Count == 0 ? null : string.Join(AT.data.format.commaSpace(), d.IncludedColumns),
                       Filter = d.Filter,
                       Method = d.Properties.TryGetValue(AT.data.strings.Method(), out string method) ? method : null
                   }).ToList();
        }

        public static List<DetailConstraint> Checks(DbTable table)
        {
            // Keeps only check constraints, the exact complement of the filter used in Keys,
            // sorted by name ignoring case.
            return table.Constraints.Where(d => d.Type == ConstraintType.Check)
                   .OrderBy(d => d.Name, StringComparer.OrdinalIgnoreCase)
                   .Select(d => new DetailConstraint { Name = d.Name, Expression = d.Expression }).ToList();
        }

        public static List<DetailTrigger> Triggers(IEnumerable<DbTrigger> triggers)
        {
            return triggers.OrderBy(d => d.Name, StringComparer.OrdinalIgnoreCase)
                   .Select(d => new DetailTrigger
                   {
                       Name = d.Name,
                       Timing = d.Timing == TriggerTiming.InsteadOf ? AT.data.strings.InsteadOfTiming() : d.Timing.ToString(),
                       Events = string.Join(AT.data.format.commaSpace(), d.Events),
                       State = d.IsDisabled ? AT.data.strings.Disabled() : AT.data.strings.Enabled()
                   }).ToList();
        }

        public static List<DetailParameter> Parameters(DbRoutine routine)
        {
            // Parameters are sorted by Position. A return-value parameter shows a fixed label in
            // place of its name, and InOut gets its own label while other directions use the enum
            // name.
            return routine.Parameters.OrderBy(d => d.Position)
                   .Select(d => new DetailParameter
                   {
                       Position = d.Position,
                       Name = d.Direction == ParameterMode.ReturnValue ? AT.data.strings.ReturnValueLabel() : d.Name,
                       Direction = d.Direction == ParameterMode.InOut ? AT.data.strings.InOutDirection() : d.Direction.ToString(),
                       Type = d.NativeType,
                       Default = d.DefaultValue
                   }).ToList();
        }

        public static List<DetailProperty> Properties(DbObject target)
        {
            List<DetailProperty> result = new List<DetailProperty>();

            // Null or empty values add no row, so callers can pass null to suppress a property.
            void Add(string name, string value)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    result.Add(new DetailProperty { Name = name, Value = value });
                }
            }

            if (target is DbSequence sequence)
            {
                Add(AT.data.strings.DataType(), sequence.DataType);
                Add(AT.data.strings.Start(), sequence.StartValue);
                Add(AT.data.strings.Increment(), sequence.Increment);
                Add(AT.data.strings.Minimum(), sequence.MinValue);
                Add(AT.data.strings.Maximum(), sequence.MaxValue);
                // Cycle always receives a Yes or No text, unlike the optional numeric settings
                // before it.
                Add(AT.data.strings.Cycle(), sequence.IsCycle ? AT.data.strings.YesHumanReadable() : AT.data.strings.NoHumanReadable());
                Add(AT.data.strings.CacheSize(), sequence.CacheSize);
                // The owner row appears only for sequences owned by a column and shows the Column
                // label, not the column's name.
                if (sequence.IsOwnedByColumn)
                {
                    Add(AT.data.strings.OwnedBy(), AT.data.strings.Column());
                }
            }

            // This is a separate check rather than an else branch, so the sequence and user-type
            // blocks are tested independently.
            if (target is DbUserType userType)
            {
                Add(AT.data.strings.Kind(), userType.TypeKind.ToString());
                Add(AT.data.strings.Base(), userType.BaseType);
                // Nullability is reported only for DomainType and Class kinds; other kinds pass
                // null, and Add then skips the row.
                Add(AT.data.strings.Nullable(), userType.TypeKind == UserTypeKind.DomainType || userType.TypeKind == UserTypeKind.Class ? userType.IsNullable ? AT.data.strings.YesHumanReadable() : AT.data.strings.NoHumanReadable() : null);
                // An empty member list becomes null, so no Members row is added.
                Add(AT.data.strings.Members(), userType.Members.Count == 0 ? null : string.Join(AT.data.format.commaSpace(), userType.Members));
            }

            return result;
        }

        public static List<DetailProperty> Target(DbSynonym synonym)
        {
            List<DetailProperty> result = new List<DetailProperty>();

            // Same filtering as in Properties: empty target parts, such as a missing server,
            // produce no row.
            void Add(string name, string value)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    result.Add(new DetailProperty { Name = name, Value = value });
                }
            }

            Add(AT.data.strings.Server(), synonym.TargetServer);
            Add(AT.data.strings.Database(), synonym.TargetCatalog);
            Add(AT.data.strings.Schema(), synonym.TargetSchema);
            Add(AT.data.strings.Object(), synonym.TargetName);
            // The Public row appears only when IsPublic is true; false passes null and is skipped.
            Add(AT.data.strings.Public(), synonym.IsPublic ? AT.data.strings.YesHumanReadable() : null);

            return result;
        }

        static string Reference(string schema, string name)
        {
            // Example: schema "s" and name "t" give "s" + separator + "t". A null or empty schema
            // returns the bare name.
            return string.IsNullOrEmpty(schema) ? name : schema + AT.data.format.schemaSeparator() + name;
        }

        static string ConstraintAction(ReferentialAction action)
        {
            // NoAction maps to the NoActionDelete label for both delete and update actions. Any
            // value not listed, including ones added to the enum later, falls back to the None
            // label.
            switch (action)
            {
                case ReferentialAction.Cascade:
                    return AT.data.strings.Cascade();
                case ReferentialAction.SetNull:
                    return AT.data.strings.SetNull();
                case ReferentialAction.SetDefault:
                    return AT.data.strings.SetDefault();
                case ReferentialAction.NoAction:
                    return AT.data.strings.NoActionDelete();
                default:
                    return AT.data.strings.None();
            }
        }
    }
}
