/*
 * Answers per-dialect questions for building completion text: whether the dialect has schemas,
 * which schema unqualified names default to, and whether and how an identifier must be quoted.
 * Quote consults NeedsQuote, so names that are plain, unreserved and already in the case the
 * server folds to come back unchanged. Dialects are compared by plain string equality against the
 * shared identifier constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalnoTo.Modules.QueryExecutor.Autocomplete
{
    /// <summary>Dialect knowledge for proposals: schemas, default schema and identifier quoting.</summary>
    public static class DialectTraits
    {
        /// <summary>
        /// One list serves every dialect and is matched case-insensitively, so "order" and "Order"
        /// both count as reserved.
        /// </summary>
        private static readonly HashSet<string> ReservedWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "ADD","ALL","ALTER","AND","ANY","AS","ASC","BACKUP","BETWEEN","BY","CASE","CAST","CHECK","COLUMN",
            "CONSTRAINT","CREATE","CROSS","CURRENT","DATABASE","DEFAULT","DELETE","DESC","DISTINCT","DROP","ELSE",
            "END","ERRLVL","ESCAPE","EXCEPT","EXEC","EXISTS","EXTERNAL","FETCH","FILE","FILLFACTOR","FOR","FOREIGN",
            "FROM","FULL","FUNCTION","GO","GROUP","GROUPS","HAVING","HOLD","IDENTITY","IN","INDEX","INNER","INSERT",
            "INTERSECT","INTO","IS","JOIN","KEY","KILL","LEFT","LIKE","LIMIT","LOAD","MERGE","NATURAL","NEXT","NOT",
            "NULL","OF","OFF","OFFSET","ON","OPENDATASOURCE","OPENQUERY","OPENROWSET","OPTION","OR","ORDER","OUTER",
            "OVER","PERCENT","PLAN","PRECISION","PRIMARY","PRINT","PROC","PROCEDURE","PUBLIC","RAISERROR","READ",
            "REFERENCES","REPLACE","REVOKE","RIGHT","RULE","SAVE","SCHEMA","SELECT","SESSION_USER","SET","SOME",
            "START","STATISTICS","SYSTEM_USER","TABLE","TEXT","TEXTSIZE","THEN","TIES","TO","TOP","TRAN",
            "TRANSACTION","TRIGGER","TRUNCATE","TSEQUAL","UNION","UNIQUE","UNPIVOT","UNSIGNED","UPDATE","USER",
            "VALUES","VIEW","VIRTUAL","WHEN","WHERE","WITH","WITHIN","WRITE",
        };

        public static bool HasSchemas(string dialect)
        {
            // Only SQL Server, Postgres and Oracle count as having schemas; any other or null
            // dialect gives false.
            return dialect == Contracts.SqlDialectIdentifiers.SqlServer || dialect == Contracts.SqlDialectIdentifiers.Postgres || dialect == Contracts.SqlDialectIdentifiers.Oracle;
        }

        /// <summary>Schema an unqualified name resolves to, for SQL Server and Postgres; null for the other dialects.</summary>
        public static string DefaultSchemaOf(string dialect)
        {
            if (dialect == Contracts.SqlDialectIdentifiers.SqlServer) return Contracts.SqlDialectIdentifiers.SqlServerDefaultSchema;
            if (dialect == Contracts.SqlDialectIdentifiers.Postgres) return Contracts.SqlDialectIdentifiers.PostgresDefaultSchema;
            return null;
        }

        /// <summary>True when the name must travel quoted to stay one identifier and keep its case:
        /// anything a bare identifier cannot hold, a reserved word, or a name the server would fold
        /// (Postgres folds unquoted names to lower case, Oracle to upper case).</summary>
        public static bool NeedsQuote(string dialect, string name)
        {
            if (string.IsNullOrEmpty(name)) return false;
            // A leading digit or symbol forces quoting: "2024_sales" gives true.
            if (!char.IsLetter(name[0]) && name[0] != '_') return true;
            foreach (char c in name)
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '$') return true;
            if (ReservedWords.Contains(name)) return true;
            // The case checks run last: Postgres "OrderId" gives true and "orderid" false; Oracle
            // "orders" gives true and "ORDERS" false.
            if ((dialect == Contracts.SqlDialectIdentifiers.Postgres) && name != name.ToLowerInvariant())
                return true;
            if (dialect == Contracts.SqlDialectIdentifiers.Oracle && name != name.ToUpperInvariant())
                return true;
            return false;
        }

        public static string Quote(string dialect, string name)
        {
            // Null or empty names come back as given, since NeedsQuote is false for them.
            if (!NeedsQuote(dialect, name)) return name;
            if (dialect == Contracts.SqlDialectIdentifiers.SqlServer)
                return "[" + name.Replace("]", "]]") + "]";
            if (dialect == Contracts.SqlDialectIdentifiers.MySql || dialect == Contracts.SqlDialectIdentifiers.MariaDb)
                return "`" + name.Replace("`", "``") + "`";
            // Every other dialect, including Postgres, Oracle and SQLite, uses double quotes with
            // any embedded ones doubled.
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
