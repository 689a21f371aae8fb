/*
 * Builds SQL script text for each ConnectionType from catalog objects: SELECT, INSERT, UPDATE and
 * DELETE templates, DROP, trigger enable and disable, procedure and function calls, ALTER scripts
 * and CREATE DATABASE. The class never quotes names itself. Object names go through the caller's
 * quoteName, given an ObjectRef built from the object. Bare names (columns, triggers, public
 * synonyms) go through quoteIdentifier. Drop wraps DropStatement, which passes triggers to
 * DropTrigger. Most unsupported cases return a SQL comment instead of a statement; DropStatement
 * returns null instead. The class keeps no state, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace TalnoTo.Models
{
    /// <summary>
    /// SQL text generated from catalog facts, per engine. Callers pass the name-quoting
    /// and identifier-quoting functions, so quoting rules stay with the provider that knows them.
    /// </summary>
    public static class SqlTemplates
    {
        /// <summary>
        /// Chooses the row-limit syntax for each engine. A rows value of zero or less means no
        /// limit. With rows = 100, MsSql gives "SELECT TOP (100) * FROM x;", Oracle gives "SELECT *
        /// FROM x FETCH FIRST 100 ROWS ONLY;", and every other engine gives "SELECT * FROM x LIMIT
        /// 100;".
        /// </summary>
        public static string SelectTop(ConnectionType type, string quotedName, int rows)
        {
            var sb = new StringBuilder();
            switch (type)
            {
                case ConnectionType.MsSql:
                    sb.Append("SELECT ").Append(rows > 0 ? "TOP (" + rows + ") " : string.Empty).Append("* FROM ").Append(quotedName);
                    break;
                case ConnectionType.Oracle:
                    sb.Append("SELECT * FROM ").Append(quotedName).Append(rows > 0 ? " FETCH FIRST " + rows + " ROWS ONLY" : string.Empty);
                    break;
                default:
                    sb.Append("SELECT * FROM ").Append(quotedName).Append(rows > 0 ? " LIMIT " + rows : string.Empty);
                    break;
            }
            // Every branch leaves the terminator off, so it is added once here.
            return sb.Append(';').ToString();
        }

        /// <summary>
        /// The DROP statement preceded by a comment that says what it removes.
        /// </summary>
        public static string Drop(ConnectionType type, DbObject target, Func<ObjectRef, string> quoteName, Func<string, string> quoteIdentifier)
        {
            var statement = DropStatement(type, target, quoteName, quoteIdentifier);
            // A null statement means the kind has no template. The result is then only a comment
            // line, such as "-- No DROP template for Index ix_a.", so running it changes nothing.
            if (statement == null) return "-- No DROP template for " + target.Kind + " " + target.Name + ".";

            // Describe adds the kind and the name with its schema, as in "the table dbo.Orders",
            // to the warning line.
            return "-- Review before you run it: this removes " + Describe(target) + " from the database." + Environment.NewLine
                 + statement + ";";
        }

        /// <summary>
        /// The DROP statement by itself, without comment or terminator; null for a kind
        /// that has no template.
        /// </summary>
        public static string DropStatement(ConnectionType type, DbObject target, Func<ObjectRef, string> quoteName, Func<string, string> quoteIdentifier)
        {
            // quoteName gets the whole reference (catalog, schema, kind, name and signature) and
            // decides how much of it to print.
            var name = quoteName(target.ToRef());
            switch (target.Kind)
            {
                case ObjectKind.Table:
                    return "DROP TABLE " + name;

                case ObjectKind.View:
                    // A view counts as materialized only when its "subtype" property equals
                    // "materialized", ignoring case.
                    return (IsMaterialized(target) ? "DROP MATERIALIZED VIEW " : "DROP VIEW ") + name;

                case ObjectKind.StoredProcedure:
                    // Only PostgreSQL appends the argument types, for example "DROP PROCEDURE
                    // p(integer, text)". Other engines use the name alone.
                    return "DROP PROCEDURE " + (type == ConnectionType.PostgreSql ? name + ArgumentTypes(target as DbRoutine) : name);

                case ObjectKind.ScalarFunction:
                case ObjectKind.TableFunction:
                    return "DROP FUNCTION " + (type == ConnectionType.PostgreSql ? name + ArgumentTypes(target as DbRoutine) : name);

                case ObjectKind.Sequence:
                    return "DROP SEQUENCE " + name;

                case ObjectKind.Synonym:
                    // Only on Oracle does a public synonym get DROP PUBLIC SYNONYM with its bare
                    // quoted name and no schema. Elsewhere it falls through to DROP SYNONYM with
                    // the full name.
                    return IsPublicSynonym(target) && type == ConnectionType.Oracle ? "DROP PUBLIC SYNONYM " + quoteIdentifier(target.Name) : "DROP SYNONYM " + name;

                case ObjectKind.UserType:
                    var userType = target as DbUserType;
                    // DROP DOMAIN is used only when the object is a DbUserType whose TypeKind is
                    // Domain. Any other user type, or a target that is not a DbUserType, gets DROP
                    // TYPE.
                    return (userType != null && userType.TypeKind == UserTypeKind.Domain ? "DROP DOMAIN " : "DROP TYPE ") + name;

                case ObjectKind.Trigger:
                    // The cast gives null when the object is not a DbTrigger, and DropTrigger
                    // handles that case.
                    return DropTrigger(type, target as DbTrigger, name, quoteName, quoteIdentifier);

                default:
                    return null;
            }
        }

        /// <summary>The word used for an object's kind.</summary>
        public static string KindWord(DbObject target)
        {
            // Joins the two function kinds under "function" and uses short words for procedures
            // and types. Every other kind is its enum name in lower case, so Sequence gives
            // "sequence".
            switch (target.Kind)
            {
                case ObjectKind.StoredProcedure: return "procedure";
                case ObjectKind.ScalarFunction:
                case ObjectKind.TableFunction:   return "function";
                case ObjectKind.UserType:        return "type";
                default:                         return target.Kind.ToString().ToLowerInvariant();
            }
        }

        /// <summary>
        /// Whether the engine rolls back a DDL statement that fails.
        /// </summary>
        public static bool DropIsTransactional(ConnectionType type)
        {
            // True only for MsSql, PostgreSql and Sqlite. Every other connection type returns
            // false.
            switch (type)
            {
                case ConnectionType.MsSql:
                case ConnectionType.PostgreSql:
                case ConnectionType.Sqlite:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A trigger with an empty ParentName counts as database-level. On MsSql such a trigger is
        /// dropped by its bare name with ON DATABASE. On PostgreSQL it is dropped as an event
        /// trigger. A PostgreSQL table trigger is dropped by its bare name ON its parent, whose
        /// reference is built from the trigger's catalog, schema, ParentKind and ParentName.
        /// </summary>
        private static string DropTrigger(ConnectionType type, DbTrigger trigger, string name, Func<ObjectRef, string> quoteName, Func<string, string> quoteIdentifier)
        {
            // Without a DbTrigger there is no parent information, so the plain form with the full
            // quoted name is the only choice.
            if (trigger == null) return "DROP TRIGGER " + name;
            var databaseLevel = string.IsNullOrEmpty(trigger.ParentName);

            switch (type)
            {
                case ConnectionType.MsSql:
                    return databaseLevel ? "DROP TRIGGER " + quoteIdentifier(trigger.Name) + " ON DATABASE" : "DROP TRIGGER " + name;

                case ConnectionType.PostgreSql:
                    return databaseLevel
                        ? "DROP EVENT TRIGGER " + quoteIdentifier(trigger.Name)
                        : "DROP TRIGGER " + quoteIdentifier(trigger.Name) + " ON " + quoteName(new ObjectRef { Catalog = trigger.Catalog, Schema = trigger.Schema, Kind = trigger.ParentKind, Name = trigger.ParentName });

                default:
                    return "DROP TRIGGER " + name;
            }
        }

        private static bool IsMaterialized(DbObject target)
        {
            string subtype;
            // Properties compares keys ignoring case, so "Subtype" also matches. The value is
            // compared ignoring case too.
            return target.Properties.TryGetValue("subtype", out subtype) && string.Equals(subtype, "materialized", StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsPublicSynonym(DbObject target)
        {
            var synonym = target as DbSynonym;
            // Only a DbSynonym can be public; any other object returns false.
            return synonym != null && synonym.IsPublic;
        }

        /// <summary>PostgreSQL drops routines by signature, so spell the argument types out.</summary>
        private static string ArgumentTypes(DbRoutine routine)
        {
            // A target that is not a DbRoutine gets empty parentheses. Otherwise the Return and
            // Out parameters are dropped and the rest are joined by Position, using NativeType.
            // For example, in integer at position 1, out at position 2 and in text at position 3
            // give "(integer, text)".
            if (routine == null) return "()";
            return "(" + string.Join(", ", routine.Parameters.Where(p => p.Direction != ParameterMode.Return && p.Direction != ParameterMode.Out).OrderBy(p => p.Position).Select(p => p.NativeType)) + ")";
        }

        /// <summary>Describes the object in words: its kind and its (schema-qualified) name.</summary>
        private static string Describe(DbObject target)
        {
            // Uses the same kind words as KindWord, each with "the" in front. The catalog is never
            // shown, and the schema is left out when it is empty.
            var kind = target.Kind == ObjectKind.StoredProcedure ? "the procedure"
                     : target.Kind == ObjectKind.ScalarFunction || target.Kind == ObjectKind.TableFunction ? "the function"
                     : target.Kind == ObjectKind.UserType ? "the type"
                     : "the " + target.Kind.ToString().ToLowerInvariant();
            return kind + " " + (string.IsNullOrEmpty(target.Schema) ? target.Name : target.Schema + "." + target.Name);
        }

        /// <summary>
        /// Whether the engine can switch a trigger on and off without touching its body.
        /// </summary>
        public static bool CanToggleTrigger(ConnectionType type)
        {
            // Returns true for the same three engines that SetTriggerEnabled has statements for.
            switch (type)
            {
                case ConnectionType.MsSql:
                case ConnectionType.PostgreSql:
                case ConnectionType.Oracle:
                    return true;
            }
            return false;
        }

        public static string SetTriggerEnabled(ConnectionType type, DbTrigger trigger, bool enable, Func<ObjectRef, string> quoteName, Func<string, string> quoteIdentifier)
        {
            var toggle = enable ? "ENABLE" : "DISABLE";
            var name = quoteName(trigger.ToRef());
            var databaseLevel = string.IsNullOrEmpty(trigger.ParentName);
            // The parent reference is built only for table-level triggers. Database-level triggers
            // have no parent, so parent stays null and is not used.
            var parent = databaseLevel ? null : quoteName(new ObjectRef { Catalog = trigger.Catalog, Schema = trigger.Schema, Kind = trigger.ParentKind, Name = trigger.ParentName });

            switch (type)
            {
                case ConnectionType.MsSql:
                    // On MsSql, a table trigger gives "ENABLE TRIGGER t ON parent;" and a database
                    // trigger gives "DISABLE TRIGGER t ON DATABASE;".
                    return toggle + " TRIGGER " + (databaseLevel ? quoteIdentifier(trigger.Name) + " ON DATABASE" : name + " ON " + parent) + ";";

                case ConnectionType.PostgreSql:
                    // PostgreSQL switches event triggers with ALTER EVENT TRIGGER and table
                    // triggers through ALTER TABLE on the parent, naming the trigger without a
                    // schema.
                    return databaseLevel
                        ? "ALTER EVENT TRIGGER " + quoteIdentifier(trigger.Name) + " " + toggle + ";"
                        : "ALTER TABLE " + parent + " " + toggle + " TRIGGER " + quoteIdentifier(trigger.Name) + ";";

                case ConnectionType.Oracle:
                    return "ALTER TRIGGER " + name + " " + toggle + ";";
            }

            // Every other engine gets two comment lines that point to drop and re-create instead.
            // The verb is lower-cased here, as in "cannot disable a trigger".
            return "-- " + type + " cannot " + toggle.ToLowerInvariant() + " a trigger: drop it (Script as DROP) and create it again when you want it back." + Environment.NewLine
                 + "-- The CREATE script is in the trigger's Script tab.";
        }

        /// <summary>
        /// A script that calls a stored procedure, with a placeholder for every
        /// parameter's value.
        /// </summary>
        public static string ExecuteProcedure(ConnectionType type, DbRoutine routine, Func<ObjectRef, string> quoteName)
        {
            var name = quoteName(routine.ToRef());
            // Only the Return parameter is left out. Out parameters stay, because the call must
            // still supply something to receive them.
            var parameters = routine.Parameters.Where(p => p.Direction != ParameterMode.Return).OrderBy(p => p.Position).ToList();

            switch (type)
            {
                // Uses named arguments, one per line, with OUTPUT on Out and InOut parameters. For
                // example, in @id int and out @total money give "@id = <id: int>" and "@total =
                // <total: money> OUTPUT".
                case ConnectionType.MsSql:
                    // With no parameters the call fits on a single line, with no name-value list.
                    if (parameters.Count == 0) return "EXEC " + name + ";";
                    return "EXEC " + name + Environment.NewLine
                         + "    " + string.Join("," + Environment.NewLine + "    ",
                               parameters.Select(p => SqlServerName(p) + " = " + Placeholder(p) + (p.Direction == ParameterMode.Out || p.Direction == ParameterMode.InOut ? " OUTPUT" : string.Empty)))
                         + ";";

                // Wraps the call in an anonymous BEGIN/END block with => named notation, since
                // that is how a procedure is called from a plain script.
                case ConnectionType.Oracle:
                    if (parameters.Count == 0) return "BEGIN" + Environment.NewLine + "    " + name + ";" + Environment.NewLine + "END;";
                    return "BEGIN" + Environment.NewLine
                         + "    " + name + "(" + string.Join(", ", parameters.Select(p => PlainName(p) + " => " + Placeholder(p))) + ");" + Environment.NewLine
                         + "END;";

                case ConnectionType.Sqlite:
                    return "-- SQLite has no stored procedures.";

                default:
                    // Every other engine gets CALL with positional placeholders in Position order.
                    return "CALL " + name + "(" + string.Join(", ", parameters.Select(Placeholder)) + ");";
            }
        }

        /// <summary>A script that calls a function and shows what it returns.</summary>
        public static string CallFunction(ConnectionType type, DbRoutine routine, Func<ObjectRef, string> quoteName)
        {
            var name = quoteName(routine.ToRef());
            // On PostgreSQL, Out parameters are not passed when a function is called, so they are
            // left out of the argument list. On other engines only the Return parameter is
            // removed.
            var parameters = routine.Parameters.Where(p => p.Direction != ParameterMode.Return && !(type == ConnectionType.PostgreSql && p.Direction == ParameterMode.Out)).OrderBy(p => p.Position).ToList();
            var arguments = string.Join(", ", parameters.Select(Placeholder));
            var isTableFunction = routine.RoutineKind == ObjectKind.TableFunction;

            switch (type)
            {
                case ConnectionType.Sqlite:
                    return "-- SQLite has no user-defined functions in the database.";

                case ConnectionType.Oracle:
                    // Oracle reads a scalar result from dual and unwraps a table function with
                    // TABLE().
                    return isTableFunction ? "SELECT * FROM TABLE(" + name + "(" + arguments + "));" : "SELECT " + name + "(" + arguments + ") AS result FROM dual;";

                // The MsSql text is the same as the default text.
                case ConnectionType.MsSql:
                    return isTableFunction ? "SELECT * FROM " + name + "(" + arguments + ");" : "SELECT " + name + "(" + arguments + ") AS result;";

                default:
                    return isTableFunction ? "SELECT * FROM " + name + "(" + arguments + ");" : "SELECT " + name + "(" + arguments + ") AS result;";
            }
        }

        private static string Placeholder(DbParameter p) => "<" + PlainName(p) + (string.IsNullOrEmpty(p.NativeType) ? string.Empty : ": " + p.NativeType) + ">";

        /// <summary>
        /// Removes any leading '@' and ':' marks. A parameter with no name is called by its
        /// Position, so position 2 gives "value2".
        /// </summary>
        private static string PlainName(DbParameter p) => string.IsNullOrEmpty(p.Name) ? "value" + p.Position : p.Name.TrimStart('@', ':');

        /// <summary>
        /// Always adds exactly one '@', even when the catalog name had none.
        /// </summary>
        private static string SqlServerName(DbParameter p) => "@" + PlainName(p);

        /// <summary>
        /// An INSERT for a table: every column that is neither identity nor computed, each
        /// with a placeholder for its value.
        /// </summary>
        public static string InsertTemplate(DbTable table, Func<ObjectRef, string> quoteName, Func<string, string> quoteIdentifier)
        {
            // Identity and computed columns are left out because the database fills them. The rest
            // are listed by Ordinal, and the column list and VALUES list stay in the same order.
            var columns = table.Columns.Where(c => !c.IsIdentity && !c.IsComputed).OrderBy(c => c.Ordinal).ToList();
            var name = quoteName(table.ToRef());

            // When no column is left, the result is two comment lines that suggest DEFAULT VALUES
            // instead of an empty column list.
            if (columns.Count == 0) return "-- Every column of " + name + " is generated by the database (identity or computed): there is nothing to insert." + Environment.NewLine
                                         + "-- Try: INSERT INTO " + name + " DEFAULT VALUES;";

            var sb = new StringBuilder();
            sb.Append("INSERT INTO ").Append(name).AppendLine();
            sb.Append("    (").Append(string.Join(", ", columns.Select(c => quoteIdentifier(c.Name)))).AppendLine(")");
            sb.Append("VALUES").AppendLine();
            sb.Append("    (").Append(string.Join(", ", columns.Select(ValuePlaceholder))).Append(");");
            return sb.ToString();
        }

        /// <summary>
        /// An UPDATE for a table: the writable columns to set, the primary key in the
        /// WHERE condition. If there is no key, the condition is a placeholder so a
        /// careless run cannot change every row.
        /// </summary>
        public static string UpdateTemplate(DbTable table, Func<ObjectRef, string> quoteName, Func<string, string> quoteIdentifier)
        {
            var name = quoteName(table.ToRef());
            // Key columns are read from IsPrimaryKey alone, so an identity key still appears in
            // WHERE even though it is left out of SET.
            var keys = table.Columns.Where(c => c.IsPrimaryKey).OrderBy(c => c.Ordinal).ToList();
            // Key columns are never in SET, so the WHERE condition still finds the row the script
            // is meant to change.
            var setColumns = table.Columns.Where(c => !c.IsPrimaryKey && !c.IsIdentity && !c.IsComputed).OrderBy(c => c.Ordinal).ToList();

            var sb = new StringBuilder();
            // These warnings go first, so they sit above the statement they describe.
            if (keys.Count == 0) sb.AppendLine("-- " + name + " has no primary key: write the WHERE condition yourself, or every row is changed.");
            if (setColumns.Count == 0) sb.AppendLine("-- Every column is part of the key or generated by the database: there is nothing to set.");

            sb.Append("UPDATE ").Append(name).AppendLine();
            sb.Append("SET ");
            // For example, columns Id (the key) and Name give "SET Name = <Name: nvarchar>" with
            // the name quoted. With nothing to set, a literal placeholder keeps the statement
            // incomplete on purpose.
            sb.Append(setColumns.Count == 0 ? "<column> = <value>" : string.Join("," + Environment.NewLine + "    ", setColumns.Select(c => quoteIdentifier(c.Name) + " = " + ValuePlaceholder(c))));
            sb.AppendLine();
            sb.Append("WHERE ");
            // Each part of a multi-column key gets its own line, joined by AND.
            sb.Append(keys.Count == 0 ? "<condition>" : string.Join(Environment.NewLine + "  AND ", keys.Select(c => quoteIdentifier(c.Name) + " = " + ValuePlaceholder(c))));
            sb.Append(';');
            return sb.ToString();
        }

        /// <summary>
        /// Puts a note above a MySQL/MariaDB view definition, since those engines do not
        /// keep the view's formatting or comments.
        /// </summary>
        public static string WithViewNote(ConnectionType type, ObjectKind kind, string definition)
        {
            // The definition comes back unchanged for anything that is not a view, for any other
            // engine, and for blank text.
            if (kind != ObjectKind.View
                || (type != ConnectionType.MySql && type != ConnectionType.MariaDb)
                || string.IsNullOrWhiteSpace(definition)) return definition;
            return "-- Note: MariaDB/MySQL does not keep formatting or comments in views." + Environment.NewLine + definition;
        }

        /// <summary>
        /// A SELECT naming every column in catalog order, one per line so a wide table
        /// stays readable; <c>SELECT *</c> when no columns are known.
        /// </summary>
        public static string SelectColumns(DbObject source, Func<ObjectRef, string> quoteName, Func<string, string> quoteIdentifier)
        {
            // Only tables and views give a column list. Any other object gets an empty list and so
            // falls back to SELECT *.
            var columns = (source as DbTable != null ? ((DbTable)source).Columns :
                        source as DbView  != null ? ((DbView)source).Columns : Enumerable.Empty<DbColumn>())
                          .OrderBy(c => c.Ordinal).ToList();
            var name = quoteName(source.ToRef());

            if (columns.Count == 0) return "SELECT *" + Environment.NewLine
                                         + "FROM " + name + ";";
            return "SELECT " + string.Join("," + Environment.NewLine + "    ", columns.Select(c => quoteIdentifier(c.Name))) + Environment.NewLine
                 + "FROM " + name + ";";
        }

        /// <summary>
        /// A DELETE for a table, keyed on its primary key. Without a key the condition is
        /// a placeholder, so a careless run cannot empty the table.
        /// </summary>
        public static string DeleteTemplate(DbTable table, Func<ObjectRef, string> quoteName, Func<string, string> quoteIdentifier)
        {
            var name = quoteName(table.ToRef());
            // Uses the same key rule as UpdateTemplate: the IsPrimaryKey columns, in Ordinal
            // order.
            var keys = table.Columns.Where(c => c.IsPrimaryKey).OrderBy(c => c.Ordinal).ToList();

            var sb = new StringBuilder();
            if (keys.Count == 0) sb.AppendLine("-- " + name + " has no primary key: write the WHERE condition yourself, or every row is deleted.");
            sb.Append("DELETE FROM ").Append(name).AppendLine();
            sb.Append("WHERE ");
            // When there is no key, "<condition>" is left in WHERE. Running the script unedited
            // then fails instead of deleting every row.
            sb.Append(keys.Count == 0 ? "<condition>" : string.Join(Environment.NewLine + "  AND ", keys.Select(c => quoteIdentifier(c.Name) + " = " + ValuePlaceholder(c))));
            sb.Append(';');
            return sb.ToString();
        }

        /// <summary>
        /// Whether "Script as / ALTER" is meaningful: routines and views on SQL Server,
        /// PostgreSQL and Oracle, views only on MySQL and MariaDB, nothing elsewhere.
        /// </summary>
        public static bool CanAlter(ConnectionType type, ObjectKind kind)
        {
            // Procedures, scalar functions and table functions all count as routines. MySQL and
            // MariaDB allow views only, and every other type returns false.
            var routine = kind == ObjectKind.StoredProcedure || kind == ObjectKind.ScalarFunction || kind == ObjectKind.TableFunction;
            switch (type)
            {
                case ConnectionType.MsSql:      return routine || kind == ObjectKind.View;
                case ConnectionType.PostgreSql: return routine || kind == ObjectKind.View;
                case ConnectionType.Oracle:     return routine || kind == ObjectKind.View;
                case ConnectionType.MySql:
                case ConnectionType.MariaDb:    return kind == ObjectKind.View;
            }
            return false;
        }

        /// <summary>
        /// Turns a stored CREATE definition into a script that replaces the object: ALTER
        /// on SQL Server, ALTER with the definition's clauses on MySQL/MariaDB, and
        /// CREATE OR REPLACE elsewhere.
        /// </summary>
        public static string AlterFromDefinition(ConnectionType type, string definition)
        {
            if (string.IsNullOrWhiteSpace(definition)) return definition;

            // Finds the first CREATE word, any OR ALTER or OR REPLACE after it, and any run of
            // modifiers: ALGORITHM=, DEFINER=, SQL SECURITY, EDITIONABLE or NONEDITIONABLE, and
            // FORCE. Matching ignores case. The match ends before the object's kind word.
            var head = Regex.Match(definition, @"\bCREATE\s+(OR\s+(?:ALTER|REPLACE)\s+)?(?:(?:ALGORITHM\s*=\s*\w+|DEFINER\s*=\s*\S+|SQL\s+SECURITY\s+\w+|(?:NON)?EDITIONABLE|FORCE)\s+)*", RegexOptions.IgnoreCase);
            if (!head.Success) return "-- The definition does not start with CREATE: check it before running." + Environment.NewLine + definition;

            // Text before the match, such as leading comments, is kept as it is.
            var comments = definition.Substring(0, head.Index);
            var rest = definition.Substring(head.Index + head.Length);   // the object's kind, its name and its body
            var clauses = head.Value;                                    // OR REPLACE, ALGORITHM and the rest

            string verb;
            switch (type)
            {
                // SQL Server replaces the whole head, including OR ALTER, with ALTER and keeps
                // nothing from it.
                case ConnectionType.MsSql: verb = "ALTER "; break;
                case ConnectionType.MySql:
                // Only CREATE and an optional OR REPLACE become ALTER, so modifiers stay. For
                // example, "CREATE ALGORITHM=MERGE VIEW v AS ..." becomes "ALTER ALGORITHM=MERGE
                // VIEW v AS ...".
                case ConnectionType.MariaDb: verb = Regex.Replace(clauses, @"^\s*CREATE\s+(OR\s+REPLACE\s+)?", "ALTER ", RegexOptions.IgnoreCase); break;
                // A head that already has OR REPLACE is kept as it is. Otherwise OR REPLACE is put
                // after CREATE, so "CREATE FUNCTION f ..." becomes "CREATE OR REPLACE FUNCTION f
                // ...", and modifiers such as EDITIONABLE stay after it.
                default: verb = Regex.IsMatch(clauses, @"OR\s+REPLACE", RegexOptions.IgnoreCase) ? clauses : Regex.Replace(clauses, @"^\s*CREATE\s+", "CREATE OR REPLACE ", RegexOptions.IgnoreCase); break;
            }
            return comments + verb + rest;
        }

        /// <summary>
        /// Uses the column name as stored, with nothing removed. Gives "&lt;Name: nvarchar&gt;", or
        /// "&lt;Name&gt;" when the type is unknown.
        /// </summary>
        private static string ValuePlaceholder(DbColumn c) => "<" + c.Name + (string.IsNullOrEmpty(c.NativeType) ? string.Empty : ": " + c.NativeType) + ">";

        /// <summary>
        /// A CREATE DATABASE script for the engine: a database on SQL Server, PostgreSQL,
        /// MySQL and MariaDB, a user (schema) on Oracle, and a hint for SQLite, where a
        /// database is a file.
        /// </summary>
        public static string CreateDatabase(ConnectionType type, Func<string, string> quoteIdentifier)
        {
            // The new name is a fixed placeholder, passed through quoteIdentifier so it follows
            // the engine's quoting.
            var newDb = quoteIdentifier("NewDatabase");
            switch (type)
            {
                case ConnectionType.MsSql:
                    return "CREATE DATABASE " + newDb + ";"
                         + Environment.NewLine + "-- Optional: COLLATE Latin1_General_100_CI_AS";
                case ConnectionType.PostgreSql:
                    return "CREATE DATABASE " + newDb + Environment.NewLine
                         + "    ENCODING 'UTF8';";
                case ConnectionType.MySql:
                case ConnectionType.MariaDb:
                    return "CREATE DATABASE " + newDb + Environment.NewLine
                         + "    CHARACTER SET utf8mb4;";
                case ConnectionType.Oracle:
                    // On Oracle the script creates a user with a password placeholder and a quota,
                    // then grants the privileges it needs to log in and create objects.
                    return "-- In Oracle the unit you work in is a user (a schema). Run it as a user with CREATE USER." + Environment.NewLine
                         + "CREATE USER " + quoteIdentifier("NEWSCHEMA") + " IDENTIFIED BY <password>" + Environment.NewLine
                         + "    QUOTA UNLIMITED ON USERS;" + Environment.NewLine
                         + "GRANT CREATE SESSION, CREATE TABLE, CREATE VIEW, CREATE SEQUENCE, CREATE PROCEDURE TO " + quoteIdentifier("NEWSCHEMA") + ";";
                default:
                    // SQLite, and any type not matched above, gets only this hint comment.
                    return "-- A SQLite database is a file: create it by adding a connection to a file that does not exist yet (Project Manager, New connection > SQLite).";
            }
        }
    }
}
