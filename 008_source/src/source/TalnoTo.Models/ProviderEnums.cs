using System;

namespace TalnoTo.Models
{
    [Flags]
    public enum Capability
    {
        None = 0,
        StoredProcedures = 1 << 0,
        ScalarFunctions = 1 << 1,
        TableFunctions = 1 << 2,
        Sequences = 1 << 3,
        Packages = 1 << 4,
        Synonyms = 1 << 5,
        MaterializedViews = 1 << 6,
        CheckConstraints = 1 << 7,
        PartialIndexes = 1 << 8,
        MultipleDatabasesPerConnection = 1 << 9,
        RoutineOverloading = 1 << 10,
        ExecutionPlan = 1 << 11,
        UserTypes = 1 << 12
    }

    [Flags]
    public enum ObjectKinds
    {
        None = 0,
        Catalog = 1,                 // a database (MS SQL, PostgreSQL...)
        Schema = 2,
        Table = 4,
        View = 8,
        StoredProcedure = 16,
        ScalarFunction = 32,
        TableFunction = 64,
        Trigger = 128,
        Sequence = 256,
        Synonym = 512,
        UserType = 1024,
        Routine = StoredProcedure | ScalarFunction | TableFunction,
        Relation = Table | View,
        All = Catalog | Schema | Table | View | Routine | Trigger,

        /// <summary>Sequences, synonyms and user types.</summary>
        Extra = Sequence | Synonym | UserType,

        /// <summary><see cref="All"/> + <see cref="Extra"/>.</summary>
        AllWithExtra = All | Extra
    }
}
