/*
 * Defines flag enums for provider features and for groups of object kinds. Members are combined
 * with bitwise OR and tested with AND, and each named alias shares its member's bit.
 */
using System;

namespace TalnoTo.Models
{
    /// <summary>
    /// Backed by long because the bits from 1L &lt;&lt; 32 up to EditData at 1L &lt;&lt; 34 do not
    /// fit in an int. The 1L literals keep those shifts out of 32-bit arithmetic.
    /// </summary>
    [Flags]
    public enum Capability : long
    {
        None = 0,
        StoredProcedures = 1 << 0,
        ScalarFunctions = 1 << 1,
        TableFunctions = 1 << 2,
        Sequences = 1 << 3, XE = Sequences,
        Packages = 1 << 4,
        Synonyms = 1 << 5,
        MaterializedViews = 1 << 6,
        CheckConstraints = 1 << 7,
        PartialIndexes = 1 << 8,
        MultipleDatabasesPerConnection = 1 << 9,
        RoutineOverloading = 1 << 10,
        ExecutionPlan = 1 << 11, Plan = ExecutionPlan, Explain = ExecutionPlan, EstimatedPlan = ExecutionPlan,
        UserTypes = 1 << 12, DdlObjectTypes = UserTypes,
        /// <summary>
        /// A composite of the three routine bits, 7; ProviderCapabilities.Has(Routines) is true
        /// only when all three are set.
        /// </summary>
        Routines = StoredProcedures | ScalarFunctions | TableFunctions,

        // What the providers say they do besides the object kinds above.
        Completion = 1L << 13, Intellisense = Completion,
        Coloring = 1L << 14,
        Messages = 1L << 15,
        ErrorPositioning = 1L << 16, ErrorLine = ErrorPositioning,
        Spooling = 1L << 17,
        Guard = 1L << 18,
        Script = 1L << 19,
        Describe = 1L << 20,
        Columns = 1L << 21,
        Objects = 1L << 22,
        Close = 1L << 23,
        Cancel = 1L << 24,
        TextGeneration = 1L << 25,
        Validation = 1L << 26,
        StatementAnalysis = 1L << 27,
        ResultStreaming = 1L << 28,
        Transactions = 1L << 29,
        Locks = 1L << 30,
        Partitions = 1L << 31,
        Triggers = 1L << 32,
        Inheritance = 1L << 33,
        EditData = 1L << 34
    }

    /// <summary>
    /// Backed by int, with Catalog through UserType each taking one bit from 1 to 1024. Plural
    /// names and similar aliases share the same bit.
    /// </summary>
    [Flags]
    public enum ObjectKinds
    {
        None = 0,
        Catalog = 1,                 // a database (MS SQL, PostgreSQL...)
        Schema = 2,
        Table = 4, Tables = Table,
        View = 8, Views = View,
        StoredProcedure = 16, Procedure = StoredProcedure, Procedures = StoredProcedure,
        ScalarFunction = 32, Function = ScalarFunction, Functions = ScalarFunction, ScalarFunctions = ScalarFunction,
        TableFunction = 64, TableFunctions = TableFunction, Package = TableFunction,
        Trigger = 128,
        Sequence = 256, Sequences = Sequence,
        Synonym = 512, Synonyms = Synonym,
        UserType = 1024, UserTypes = UserType,
        Routine = StoredProcedure | ScalarFunction | TableFunction, Routines = Routine,
        Relation = Table | View,
        /// <summary>
        /// All is 255 and leaves out sequences, synonyms and user types; Extra is 1792 and
        /// AllWithExtra is 2047.
        /// </summary>
        All = Catalog | Schema | Table | View | Routine | Trigger,

        /// <summary>Sequences, synonyms and user types.</summary>
        Extra = Sequence | Synonym | UserType,

        /// <summary><see cref="All"/> + <see cref="Extra"/>.</summary>
        AllWithExtra = All | Extra
    }
}
