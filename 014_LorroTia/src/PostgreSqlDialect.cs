/*
 * Supplies PostgreSQL-specific SQL text rules through ISqlDialect. Identifiers and string literals
 * are quoted by doubling any embedded quote character, and keyword lookup uses a case-insensitive
 * set built once from the upper-case list. It also provides the EXPLAIN prefix used to request
 * plans and a check for statements that begin with CREATE, ALTER or DROP. The static tables are
 * built when the type loads and are shared by every instance, and instance members keep no state
 * of their own. SystemObjectsQuery lists columns of pg_catalog and information_schema relations,
 * ordered by schema, relation and column position.
 */
using System;
using System.Collections.Generic;
using TalnoTo.CommonCode;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.Providers.PostgreSql
{
    /// <summary>
    /// PostgreSQL SQL text facts for formatting/highlighting and identifier output.
    /// </summary>
    public sealed class PostgreSqlDialect : ISqlDialect
    {
        // PostgreSQL keywords, upper case.
        private static readonly string[] KeywordList = new string[]
        {
            "ABORT", "ACTION", "ADD", "ADMIN", "AFTER", "ALL", "ALTER", "ALWAYS",
            "ANALYZE", "AND", "ANY", "ARRAY", "AS", "ASC", "ASENSITIVE", "ATOMIC",
            "ATTACH", "AUTHORIZATION", "BACKWARD", "BEFORE", "BEGIN", "BETWEEN",
            "BIGINT", "BINARY", "BOOLEAN", "BOTH", "BY", "CALL", "CASCADE", "CASE",
            "CAST", "CHECK", "CLOSE", "COLLATION", "COLUMN", "COMMENT", "COMMIT",
            "COMMITTED", "CONCURRENTLY", "CONFIGURATION", "CONFLICT", "CONNECTION",
            "CONSTRAINT", "CONSTRAINTS", "CREATE", "CSV", "CURRENT", "CURRENT_CATALOG",
            "CURRENT_DATE", "CURRENT_ROLE", "CURRENT_SCHEMA", "CURRENT_TIME",
            "CURRENT_TIMESTAMP", "CURRENT_USER", "CURSOR", "CYCLE", "DATA",
            "DATABASE", "DEALLOCATE", "DEC", "DECIMAL", "DECLARE", "DEFAULT",
            "DEFERRABLE", "DEFERRED", "DEFINER", "DELETE", "DELIMITER", "DESC",
            "DETACH", "DIRECTION", "DISCARD", "DISTINCT", "DO", "DOUBLE", "DROP",
            "EACH", "ELSE", "ENCODING", "END", "ESCAPE", "EXCEPT", "EXCLUSIVE",
            "EXECUTE", "EXISTS", "EXPLAIN", "EXPRESSION", "EXTENSION", "EXTERNAL",
            "FALSE", "FETCH", "FILTER", "FIRST", "FOLLOWING", "FOR", "FOREIGN",
            "FORWARD", "FREEZE", "FROM", "FULL", "FUNCTION", "FUNCTIONS", "GENERATED",
            "GLOBAL", "GRANT", "GREATEST", "GROUP", "GROUPING", "HANDLER", "HAVING",
            "HEADER", "HOLD", "IDENTITY", "IF", "IMMEDIATE", "IMMUTABLE", "IMPLICIT",
            "INCLUDE", "INCLUDING", "INCREMENT", "INDEX", "INHERIT", "INHERITS",
            "INITIALLY", "INLINE", "INNER", "INSENSITIVE", "INSERT", "INSTEAD",
            "INT", "INTEGER", "INTERSECT", "INTERVAL", "INTO", "INVOKER", "IS",
            "ISOLATION", "JOIN", "JSON", "JSONB", "KEY", "LANGUAGE", "LARGE", "LAST",
            "LATERAL", "LEADING", "LEAST", "LEFT", "LEVEL", "LIKE", "LIMIT", "LISTEN",
            "LOCAL", "LOCALTIME", "LOCALTIMESTAMP", "LOCATION", "LOCK", "LOGGED",
            "MAPPING", "MATCH", "MATERIALIZED", "MAXVALUE", "METHOD", "MINVALUE",
            "MODE", "MOVE", "NAME", "NATIONAL", "NATURAL", "NCHAR", "NCLOB", "NEW",
            "NEXT", "NO", "NONE", "NOT", "NOTHING", "NOTIFY", "NOTNULL", "NULL",
            "NULLIF", "NULLS", "NUMERIC", "OF", "OFF", "OFFSET", "OIDS", "ON", "ONLY",
            "OPERATOR", "OPTION", "OR", "ORDER", "ORDINALITY", "OUT", "OUTER", "OVER",
            "OVERLAPS", "OVERLAY", "OWNED", "OWNER", "PARTITION", "PASSING", "PATH",
            "PLACING", "PLAN", "POLICY", "POSITION", "PRECEDING", "PRECISION",
            "PREPARE", "PREPARED", "PRESERVE", "PRIMARY", "PRIOR", "PROCEDURE", "PUBLIC",
            "QUOTE", "RANGE", "READ", "RECURSIVE", "REFERENCES", "REFRESH", "REINDEX",
            "RELEASE", "RENAME", "REPEATABLE", "REPLACE", "REPLICA", "RESET", "RESTART",
            "RESTRICT", "RETURN", "RETURNING", "RETURNS", "REVOKE", "RIGHT", "ROLE",
            "ROLLBACK", "ROLLUP", "ROW", "ROWS", "RULE", "SAVEPOINT", "SCHEMA", "SCROLL",
            "SEARCH", "SECOND", "SECURITY", "SELECT", "SEQUENCE", "SEQUENCES",
            "SERIALIZABLE", "SESSION", "SESSION_USER", "SET", "SETOF", "SHARE", "SHOW",
            "SIMILAR", "SKIP", "SOME", "SQL", "STABLE", "START", "STATEMENT", "STATISTICS",
            "STDIN", "STDOUT", "STORAGE", "STRICT", "SUBSTRING", "SYMMETRIC", "SYSID",
            "SYSTEM", "TABLE", "TABLES", "TABLESAMPLE", "TEMP", "TEMPLATE", "TEMPORARY",
            "TEXT", "THEN", "TIES", "TIME", "TIMESTAMP", "TO", "TRAILING", "TRANSACTION",
            "TRANSFORM", "TREAT", "TRIGGER", "TRUE", "TRUNCATE", "TRUSTED", "TRY", "TYPE",
            "UNBOUNDED", "UNCOMMITTED", "UNION", "UNIQUE", "UNKNOWN", "UNLISTEN",
            "UNLOGGED", "UNTIL", "UPDATE", "USER", "USING", "VACUUM", "VALID", "VALIDATE",
            "VALIDATOR", "VALUE", "VALUES", "VARCHAR", "VARIADIC", "VARYING", "VERBOSE",
            "VERSION", "VIEW", "VIEWS", "VOLATILE", "WHEN", "WHERE", "WHITESPACE",
            "WINDOW", "WITH", "WITHOUT", "WORK", "WRAPPER", "WRITE", "XML"
        };

        // Case-insensitive keyword membership set (derived from KeywordList).
        private static readonly HashSet<string> KeywordSet = new HashSet<string>(KeywordList, StringComparer.OrdinalIgnoreCase);

        // Leading verbs of statements that change the schema.
        private static readonly string[] SchemaChangeStatements = new string[]
        {
            "CREATE", "ALTER", "DROP"
        };

        // The server's own catalog (pg_catalog, information_schema): schema, relation, T/V, column, type, ordinal.
        internal const string SystemObjectsQuery = "SELECT n.nspname, c.relname, CASE WHEN c.relkind IN ('v', 'm') THEN 'V' ELSE 'T' END, "
            + "a.attname, format_type(a.atttypid, a.atttypmod), a.attnum FROM pg_class c "
            + "JOIN pg_namespace n ON n.oid = c.relnamespace "
            + "JOIN pg_attribute a ON a.attrelid = c.oid AND a.attnum > 0 AND NOT a.attisdropped "
            + "WHERE n.nspname IN ('pg_catalog', 'information_schema') AND c.relkind IN ('r', 'v', 'm', 'p', 'f') "
            + "ORDER BY n.nspname, c.relname, a.attnum";

        /// <summary>
        /// Wraps a single name part in double quotes, so case and special characters are preserved.
        /// </summary>
        public string QuoteIdentifier(string name)
        {
            // Null is rejected here rather than being turned into an empty quoted name.
            if (name == null) throw new ArgumentNullException("name");
            // Embedded quotes are doubled: the name a"b becomes "a""b".
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Produces a schema-qualified name when a schema is present, quoting each part separately.
        /// </summary>
        public string QuoteName(ObjectRef reference)
        {
            if (reference == null) throw new ArgumentNullException("reference");
            // The name is quoted first, so a null Name throws from QuoteIdentifier even when
            // Schema is set.
            string name = QuoteIdentifier(reference.Name);
            // An empty or null schema yields the bare quoted name, for example "Orders".
            if (!string.IsNullOrEmpty(reference.Schema))
            {
                // Each part is quoted on its own so the dot stays a separator: schema public and
                // name Orders give "public"."Orders".
                return QuoteIdentifier(reference.Schema) + "." + name;
            }
            return name;
        }

        /// <summary>
        /// Builds a single-quoted SQL literal for splicing into statement text.
        /// </summary>
        public string StringLiteral(string value)
        {
            // Null becomes the unquoted NULL keyword rather than the text 'NULL'.
            if (value == null) return "NULL";
            // Single quotes are doubled: O'Brien becomes 'O''Brien'.
            return "'" + value.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Exposes the declared array, in its listed alphabetical order, through a read-only
        /// interface.
        /// </summary>
        public IReadOnlyCollection<string> Keywords { get { return KeywordList; } }

        /// <summary>
        /// Case-insensitive membership test: "select" and "Select" both match SELECT.
        /// </summary>
        public bool IsKeyword(string word)
        {
            // Null or empty words answer false without consulting the set.
            if (string.IsNullOrEmpty(word)) return false;
            return KeywordSet.Contains(word);
        }

        // No forbidden statements: PostgreSQL has no USE <database>.
        public IReadOnlyList<string> ForbiddenStatements { get { return new string[0]; } }

        // No batch separator.
        public string BatchSeparator { get { return null; } }

        /// <summary>
        /// A new PlanSyntax is built on each read. Because the prefix includes ANALYZE, the
        /// statement is executed in order to collect timings and buffer counts, and FORMAT JSON
        /// returns the plan as JSON text.
        /// </summary>
        public PlanSyntax Plan { get { return new PlanSyntax { Prefix = "EXPLAIN (ANALYZE, BUFFERS, VERBOSE, TIMING ON, SUMMARY ON, SETTINGS, FORMAT JSON) " }; } }

        /// <summary>
        /// Treats text that starts with CREATE, ALTER or DROP as a schema change. How leading
        /// whitespace and case are handled depends on SqlText.StartsWithAny.
        /// </summary>
        public bool IsSchemaChange(string sql)
        {
            return SqlText.StartsWithAny(sql, SchemaChangeStatements);
        }
    }
}
