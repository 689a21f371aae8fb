using System;

namespace TalnoTo.Models
{
    /// <summary>Every kind of object a database source may expose.</summary>
    public enum ObjectKind
    {
        Catalog,
        Schema,
        Table,
        View,
        Column,
        Index,
        Constraint,
        StoredProcedure,
        ScalarFunction,
        TableFunction,
        Trigger,
        Parameter,
        Sequence,
        Synonym,
        UserType
    }

    public enum ConnectionType
    {
        MsSql,
        Sqlite,
        MySql,
        MariaDb,
        PostgreSql,
        Oracle
    }

    public enum ConstraintType { PrimaryKey, ForeignKey, Unique, Check }
    public enum ReferentialAction { NoAction, Cascade, SetNull, SetDefault, Restrict }
    public enum ParameterMode { In, Out, InOut, Variadic, Return }
    public enum TriggerTiming { Before, After, InsteadOf }
    public enum TypeCategory { Other, Integer, Decimal, Float, Text, Binary, DateTime, Boolean, Guid, XmlJson }
    public enum UserTypeKind { Other, Alias, Enum, Composite, Domain, Table, Object, Collection }
}
