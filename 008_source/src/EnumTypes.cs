using System;

namespace TalnoTo.Models
{
    // "Alias = Member" is another caller's name for Member. Where aliases stand before their member,
    // the order is deliberate: Enum.ToString and StringEnumConverter binary-search the values in
    // declaration order, and this order makes them land on the member's own name.

    /// <summary>Every kind of object a database source may expose.</summary>
    public enum ObjectKind
    {
        Database = Catalog, None = Catalog, Catalog = 0,
        Schema,
        Table,
        TableViewSelectStatements = View, View = 3,
        Column,
        Index,
        Constraint,
        StoredProcedure, Procedure = StoredProcedure,
        Function = ScalarFunction, SqlFunction = ScalarFunction, ScalarFunction = 8,
        PackageFunction = TableFunction, TableFunction = 9, TableViewResults = TableFunction,
        Trigger,
        Parameter,
        Sequence,
        Synonym,
        UserType, UserDefinedType = UserType,
        // Kinds callers name that no snapshot holds yet.
        Package, PackageBody, Module, MaterializedView, ForeignTable, Event
    }

    public enum ConnectionType
    {
        SqlServer = MsSql, MsSql = 0, MsSqlServer = MsSql, SQLEXPRESS = MsSql,
        Sqlite = 1, SQLite = Sqlite, SqliteFile = Sqlite, SqlLite = Sqlite,
        MySQL = MySql, Mysql = MySql, MySql = 2,
        MariaDB = MariaDb, MariaDb = 3,
        PostgreSQL = PostgreSql, Postgres = PostgreSql, PostgreSql = 4, Postgresql = PostgreSql, Postgre = PostgreSql, Npgsql = PostgreSql, PgAdoNet = PostgreSql,
        Oracle
    }

    public enum ConstraintType { PrimaryKey, ForeignKey, Unique, Check }
    public enum ReferentialAction { NoAction, Cascade, SetNull, SetDefault, Restrict, Unknown = Restrict }
    public enum ParameterMode { In, Input = In, Out, Output = Out, InputOutput = InOut, InOut = 2, Variadic, ReturnValue = Return, Return = 4, Result = Return, Unknown = Return, Implicit }
    public enum TriggerTiming { Before, After, InsteadOf }
    public enum TypeCategory
    {
        Unknown = Other, Other = 0, NoType = Other,
        Integer, ExactNumeric = Integer, IntegerNumber = Integer, IntInteger = Integer,
        Numeric = Decimal, Decimal = 2, NumericDecimal = Decimal, DecimalNumber = Decimal, Number = Decimal,
        Float, ApproximateNumeric = Float, Floating = Float, FloatNumber = Float, FloatDouble = Float,
        Text, String = Text, StringType = Text, Character = Text, TextClob = Text, StringChar = Text, StringNvarchar = Text,
        Binary, BinaryBlob = Binary,
        DateTime, DateTimeDt = DateTime, DateDt = DateTime,
        Boolean,
        Uuid = Guid, Guid = 8,
        Xml = XmlJson, XmlJson = 9, Document = XmlJson, DataObject = XmlJson
    }
    public enum UserTypeKind { Other, Class = Alias, Alias = 1, Enum, Composite, Domain, DomainType = Domain, TableType = Table, Table = 5, Object, Collection }
}
