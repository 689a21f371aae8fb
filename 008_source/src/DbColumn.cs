/*
 * These are the object classes a DatabaseSnapshot is built from. Each reports a fixed ObjectKind
 * through Kind, except DbRoutine, whose kind is set once in its constructor. Children point to
 * their owner through name strings such as ParentName, TableName or RoutineName rather than object
 * references, so renaming an owner means updating those strings too. Collections are get-only
 * lists created at construction, so they are never null and are filled in place.
 */
using System;
using System.Collections.Generic;

namespace TalnoTo.Models
{
    public class DbColumn : DbObject
    {
        public override ObjectKind Kind { get { return ObjectKind.Column; } }
        public string ParentName { get; set; }
        /// <summary>
        /// Defaults to Table, so a column loaded for a view reports Table unless ParentKind is set.
        /// </summary>
        public ObjectKind ParentKind { get; set; } = ObjectKind.Table;
        public int Ordinal { get; set; }
        public string NativeType { get; set; }
        public TypeCategory TypeCategory { get; set; }
        /// <summary>
        /// Length, Precision and Scale are nullable, so "not given" stays distinct from zero.
        /// </summary>
        public int? Length { get; set; }
        public int? Precision { get; set; }
        public int? Scale { get; set; }
        /// <summary>
        /// Starts as true, so a loader that never sets it leaves the column nullable.
        /// </summary>
        public bool IsNullable { get; set; } = true;
        public bool IsIdentity { get; set; }
        public bool IsComputed { get; set; }
        public bool IsPrimaryKey { get; set; }
        public string DefaultValue { get; set; }
    }

    public class DbIndex : DbObject
    {
        public override ObjectKind Kind { get { return ObjectKind.Index; } }
        public string TableName { get; set; }
        public bool IsUnique { get; set; }
        public bool IsPrimaryKey { get; set; }
        public List<string> Columns { get; } = new List<string>();
        public List<string> IncludedColumns { get; } = new List<string>();
        public string Filter { get; set; }
    }

    public class DbConstraint : DbObject
    {
        public override ObjectKind Kind { get { return ObjectKind.Constraint; } }
        public ConstraintType Type { get; set; }
        public string TableName { get; set; }
        public List<string> Columns { get; } = new List<string>();
        public string ReferencedSchema { get; set; }
        public string ReferencedTable { get; set; }
        public List<string> ReferencedColumns { get; } = new List<string>();
        /// <summary>
        /// An unset OnDelete or OnUpdate reads as NoAction, the zero value of ReferentialAction.
        /// </summary>
        public ReferentialAction OnDelete { get; set; }
        public ReferentialAction OnUpdate { get; set; }
        public string Expression { get; set; }
    }

    public class DbParameter : DbObject
    {
        public override ObjectKind Kind { get { return ObjectKind.Parameter; } }
        public string RoutineName { get; set; }
        public int Position { get; set; }
        /// <summary>
        /// An unset Direction reads as In, the zero value of ParameterMode.
        /// </summary>
        public ParameterMode Direction { get; set; }
        public string NativeType { get; set; }
        public TypeCategory TypeCategory { get; set; }
        public int? Length { get; set; }
        public int? Precision { get; set; }
        public int? Scale { get; set; }
        public string DefaultValue { get; set; }
    }

    public class DbTrigger : DbObject
    {
        public override ObjectKind Kind { get { return ObjectKind.Trigger; } }
        public string ParentName { get; set; }
        public ObjectKind ParentKind { get; set; } = ObjectKind.Table;
        /// <summary>
        /// An unset Timing reads as Before, the zero value of TriggerTiming. Events holds event
        /// names as plain strings.
        /// </summary>
        public TriggerTiming Timing { get; set; }
        public List<string> Events { get; } = new List<string>();
        public bool IsDisabled { get; set; }
        public string Definition { get; set; }
    }

    public class DbSequence : DbObject
    {
        public override ObjectKind Kind { get { return ObjectKind.Sequence; } }
        public string DataType { get; set; }
        /// <summary>
        /// Start, increment, limits and cache size are strings, so they must be parsed before being
        /// compared or ordered; as text, "10" sorts before "9".
        /// </summary>
        public string StartValue { get; set; }
        public string Increment { get; set; }
        public string MinValue { get; set; }
        public string MaxValue { get; set; }
        public bool IsCycle { get; set; }
        public string CacheSize { get; set; }
        public bool IsOwnedByColumn { get; set; }
    }

    public class DbSynonym : DbObject
    {
        public override ObjectKind Kind { get { return ObjectKind.Synonym; } }
        public string TargetCatalog { get; set; }
        public string TargetSchema { get; set; }
        public string TargetName { get; set; }
        public string TargetServer { get; set; }
        public bool IsPublic { get; set; }
    }

    public class DbUserType : DbObject
    {
        public override ObjectKind Kind { get { return ObjectKind.UserType; } }
        public UserTypeKind TypeKind { get; set; }
        public string BaseType { get; set; }
        /// <summary>
        /// Starts as true, like DbColumn.IsNullable.
        /// </summary>
        public bool IsNullable { get; set; } = true;
        public List<string> Members { get; } = new List<string>();
    }

    public class DbTable : DbObject
    {
        public override ObjectKind Kind { get { return ObjectKind.Table; } }
        public List<DbColumn> Columns { get; } = new List<DbColumn>();
        public List<DbIndex> Indexes { get; } = new List<DbIndex>();
        public List<DbConstraint> Constraints { get; } = new List<DbConstraint>();
        /// <summary>
        /// These are the table's own triggers. DatabaseSnapshot keeps a separate top-level Triggers
        /// list, and Objects and Find read only that one.
        /// </summary>
        public List<DbTrigger> Triggers { get; } = new List<DbTrigger>();
        public long? RowCountEstimate { get; set; }
    }

    public class DbView : DbObject
    {
        public override ObjectKind Kind { get { return ObjectKind.View; } }
        public string Definition { get; set; }
        public List<DbColumn> Columns { get; } = new List<DbColumn>();
        public List<DbTrigger> Triggers { get; } = new List<DbTrigger>();
        public List<DbIndex> Indexes { get; } = new List<DbIndex>();
    }

    public class DbRoutine : DbObject
    {
        /// <summary>
        /// The private setter fixes this value in the constructor, which lets
        /// DatabaseSnapshot.Objects and Find rely on it being one of the three routine kinds.
        /// </summary>
        public ObjectKind RoutineKind { get; private set; }
        public override ObjectKind Kind { get { return RoutineKind; } }
        public string Definition { get; set; }
        public List<DbParameter> Parameters { get; } = new List<DbParameter>();
        public List<DbColumn> ResultColumns { get; } = new List<DbColumn>();

        /// <summary>
        /// Throws ArgumentException for any other kind, for example new
        /// DbRoutine(ObjectKind.Table). Aliases such as ObjectKind.Procedure or ObjectKind.Function
        /// pass because they share a routine kind's value.
        /// </summary>
        public DbRoutine(ObjectKind routineKind)
        {
            if (routineKind != ObjectKind.StoredProcedure && routineKind != ObjectKind.ScalarFunction && routineKind != ObjectKind.TableFunction)
                throw new ArgumentException("A routine is a stored procedure, a scalar function or a table function.", "routineKind");
            RoutineKind = routineKind;
        }
    }
}
