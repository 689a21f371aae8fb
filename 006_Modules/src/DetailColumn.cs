/*
 * Plain data holders for detail rows: columns, keys, indexes, constraints with an expression,
 * triggers, parameters and name/value properties. Each class has only settable auto-properties,
 * with no logic, defaults or validation, so the code that fills them decides every value. Most
 * fields are strings, and values such as column lists come in as single pieces of text.
 */
using System;

namespace TalnoTo.Modules.Navigator
{
    public sealed class DetailColumn
    {
        public string Name { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Null is a string, unlike the bool PrimaryKey and Computed, so it carries text instead of
        /// a true/false flag.
        /// </summary>
        public string Null { get; set; }
        public bool PrimaryKey { get; set; }
        public string ForeignKey { get; set; }
        public string Default { get; set; }
        public bool Computed { get; set; }
        public string Description { get; set; }
    }

    public sealed class DetailKey
    {
        public string Name { get; set; }
        public string Kind { get; set; }
        /// <summary>
        /// Columns and References are single strings, so a multi-column key is kept as one piece of
        /// text.
        /// </summary>
        public string Columns { get; set; }
        public string References { get; set; }
        public string OnDelete { get; set; }
        public string OnUpdate { get; set; }
    }

    public sealed class DetailIndex
    {
        public string Name { get; set; }
        public bool Unique { get; set; }
        public string Columns { get; set; }
        public string Included { get; set; }
        public string Filter { get; set; }
        public string Method { get; set; }
    }

    public sealed class DetailConstraint
    {
        public string Name { get; set; }
        public string Expression { get; set; }
    }

    public sealed class DetailTrigger
    {
        public string Name { get; set; }
        public string Timing { get; set; }
        public string Events { get; set; }
        public string State { get; set; }
    }

    public sealed class DetailParameter
    {
        /// <summary>
        /// Position is the only int property in this file.
        /// </summary>
        public int Position { get; set; }
        public string Name { get; set; }
        public string Direction { get; set; }
        public string Type { get; set; }
        public string Default { get; set; }
    }

    public sealed class DetailProperty
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
