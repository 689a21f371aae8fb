/*
 * Provides the MySQL flavour of SQL text handling and error recognition. MySqlDialect wraps
 * identifiers in backticks, renders string values as escaped literals, answers keyword lookups
 * against a fixed list drawn from StringTable, and flags statements that change the schema by
 * checking their opening word. The keyword list and schema heads are static arrays built once when
 * the type initializes and shared by every instance. ErrorClassifier sorts exceptions by
 * MySqlConnector error code. The missing-object check looks only at the exception it is given,
 * while the permission check walks the whole InnerException chain.
 */
using System;
using System.Collections.Generic;
using TalnoTo.Contracts;
using TalnoTo.CommonCode;
using TalnoTo.Models;
using Localization;

namespace TalnoTo.Providers.MySql
{
    /// <summary>
    /// MySQL dialect: quoting, literals, keywords and statement classification.
    /// </summary>
    public sealed class MySqlDialect : ISqlDialect
    {
        /// <summary>
        /// The engine value is stored as given. The private setter keeps it fixed for the life of
        /// the instance.
        /// </summary>
        public MySqlDialect(ConnectionType engine) { Engine = engine; }
        public ConnectionType Engine { get; private set; }

        /// <summary>Backtick quoting, with the quote doubled.</summary>
        public string QuoteIdentifier(string name)
        {
            // A null name throws instead of rendering. An empty name yields a pair of backticks
            // with nothing between them.
            if (name == null) throw new ArgumentNullException("name");
            // Doubling keeps an embedded backtick inside the quoted name instead of ending it. For
            // example, a`b becomes `a``b`.
            return "`" + name.Replace("`", "``") + "`";
        }

        /// <summary>
        /// Renders an object reference as a single identifier.
        /// </summary>
        public string QuoteName(ObjectRef reference)
        {
            if (reference == null) throw new ArgumentNullException("reference");
            // Only reference.Name is quoted, so the result carries no qualifier. A null Name
            // throws ArgumentNullException from QuoteIdentifier, with the parameter name "name".
            return QuoteIdentifier(reference.Name);
        }

        /// <summary>
        /// MySQL-native literal: ANSI '' for the quote plus MySQL backslash
        /// escaping. NULL renders as the NULL literal.
        /// </summary>
        public string StringLiteral(string value)
        {
            // A null value becomes the bare NULL keyword rather than '', so SQL NULL and the empty
            // string stay distinct.
            if (value == null) return "NULL";
            // Backslashes are doubled because MySQL treats them as escape characters inside quoted
            // strings by default, and quotes are doubled ANSI-style. For example, it's becomes
            // 'it''s', and C:\x becomes 'C:\\x'.
            return "'" + value.Replace("\\", "\\\\").Replace("'", "''") + "'";
        }

        // ------------------------------------------------------------------
        // Keywords.
        // ------------------------------------------------------------------

        /// <summary>
        /// The reserved keyword list. Lookups are ordinal case-insensitive.
        /// </summary>
        private static readonly string[] KeywordListArray = new string[]
        {
            StringTable.Text11(), StringTable.Text12(), StringTable.Text13(), StringTable.Text14(), StringTable.Text15(), StringTable.Text16(), StringTable.Text17(), StringTable.Text18(),
            StringTable.Text19(), StringTable.Text20(), StringTable.Text21(), StringTable.Text22(), StringTable.Text23(), StringTable.Text24(), StringTable.Text25(), StringTable.Text26(),
            StringTable.Text27(), StringTable.Text28(), StringTable.Text29(), StringTable.Text30(), StringTable.Text31(), StringTable.Text32(), StringTable.Text33(), StringTable.Text34(),
            StringTable.Text35(), StringTable.Text36(), StringTable.Text37(), StringTable.Text38(), StringTable.Text39(), StringTable.Text40(), StringTable.Text41(), StringTable.Text42(),
            StringTable.Text43(), StringTable.Text44(), StringTable.Text45(), StringTable.Text46(), StringTable.Text47(), StringTable.Text48(), StringTable.Text49(), StringTable.Text50(),
            StringTable.Text51(), StringTable.Text52(), StringTable.Text53(), StringTable.Text54(), StringTable.Text55(), StringTable.Text56(), StringTable.Text57(), StringTable.Text58(),
            StringTable.Text59(), StringTable.Text60(), StringTable.Text61(), StringTable.Text62(), StringTable.Text63(), StringTable.Text64(), StringTable.Text65(), StringTable.Text66(),
            StringTable.Text67(), StringTable.Text68(), StringTable.Text69(), StringTable.Text70(), StringTable.Text71(), StringTable.Text72(), StringTable.Text73(), StringTable.Text74(),
            StringTable.Text75(), StringTable.Text76(), StringTable.Text77(), StringTable.Text78(), StringTable.Text79(), StringTable.Text80(), StringTable.Text81(), StringTable.Text82(),
            StringTable.Text83(), StringTable.Text84(), StringTable.Text85(), StringTable.Text86(), StringTable.Text87(), StringTable.Text88(), StringTable.Text89(), StringTable.Text90(),
            StringTable.Text91(), StringTable.Text92(), StringTable.Text93(), StringTable.Text94(), StringTable.Text95(), StringTable.Text96(), StringTable.Text97(), StringTable.Text98(),
            StringTable.Text99(), StringTable.Text100(), StringTable.Text101(), StringTable.Text102(), StringTable.Text103(), StringTable.Text104(), StringTable.Text105(), StringTable.Text106(),
            StringTable.Text107(), StringTable.Text108(), StringTable.Text109(), StringTable.Text110(), StringTable.Text111(), StringTable.Text112(), StringTable.Text113(), StringTable.Text114(),
            StringTable.Text115(), StringTable.Text116(), StringTable.Text117(), StringTable.Text118(), StringTable.Text119(), StringTable.Text120(), StringTable.Text121(), StringTable.Text122(),
            StringTable.Text123(), StringTable.Text124(), StringTable.Text125(), StringTable.Text126(), StringTable.Text127(), StringTable.Text128(), StringTable.Text129(), StringTable.Text130(),
            StringTable.Text131(), StringTable.Text132(), StringTable.Text133(), StringTable.Text134(), StringTable.Text135(), StringTable.Text136(), StringTable.Text137(), StringTable.Text138(),
            StringTable.Text139(), StringTable.Text8(), StringTable.Text140(), StringTable.Text141(), StringTable.Text142(), StringTable.Text143(), StringTable.Text144(), StringTable.Text145(),
            StringTable.Text146(), StringTable.Text147(), StringTable.Text148(), StringTable.Text149(), StringTable.Text150(), StringTable.Text151(), StringTable.Text152(), StringTable.Text153(),
            StringTable.Text154(), StringTable.Text155(), StringTable.Text156(), StringTable.Text157(), StringTable.Text158(), StringTable.Text159(), StringTable.Text160(), StringTable.Text161(),
            StringTable.Text162(), StringTable.Text163(), StringTable.Text164(), StringTable.Text165(), StringTable.Text166(), StringTable.Text167(), StringTable.Text168(), StringTable.Text169(),
            StringTable.Text170(), StringTable.Text171(), StringTable.Text172(), StringTable.Text173(), StringTable.Text174(), StringTable.Text175(), StringTable.Text176(), StringTable.Text177(),
            StringTable.Text178(), StringTable.Text179(), StringTable.Text180(), StringTable.Text181(), StringTable.Text182(), StringTable.Text183(), StringTable.Text184(), StringTable.Text185(),
            StringTable.Text186(), StringTable.Text187(), StringTable.Text188(), StringTable.Text189(), StringTable.Text190(), StringTable.Text191(), StringTable.Text192(), StringTable.Text193(),
            StringTable.Text194(), StringTable.Text195(), StringTable.Text196(), StringTable.Text197(), StringTable.Text198(), StringTable.Text199(), StringTable.Text200(), StringTable.Text201(),
            StringTable.Text202(), StringTable.Text203(), StringTable.Text204(), StringTable.Text205(), StringTable.Text206(), StringTable.Text207(), StringTable.Text208(), StringTable.Text209(),
            StringTable.Text210(), StringTable.Text211(), StringTable.Text9(), StringTable.Text212(), StringTable.Text213(), StringTable.Text214(), StringTable.Text215(), StringTable.Text216(),
            StringTable.Text217(), StringTable.Text218(), StringTable.Text219(), StringTable.Text220(), StringTable.Text221(), StringTable.Text222(), StringTable.Text223(), StringTable.Text224(),
            StringTable.Text225(), StringTable.Text226(), StringTable.Text227(), StringTable.Text228(), StringTable.Text229()
        };

        /// <summary>
        /// Static field initializers run in text order, so this field must stay below
        /// KeywordListArray or it would be built from null. Any duplicate entries in the array
        /// collapse into one member of the set.
        /// </summary>
        private static readonly HashSet<string> KeywordSet =
            new HashSet<string>(KeywordListArray, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Returns the array itself, so callers see the list's own order and spelling rather than
        /// the set's.
        /// </summary>
        public IReadOnlyCollection<string> Keywords { get { return KeywordListArray; } }

        public bool IsKeyword(string word)
        {
            // Null and empty input short-circuit to false before the lookup. Any other word
            // matches regardless of case, so "Abc" and "ABC" give the same answer.
            return !string.IsNullOrEmpty(word) && KeywordSet.Contains(word);
        }

        // ------------------------------------------------------------------
        // Forbidden / read-only.
        // ------------------------------------------------------------------
        public IReadOnlyList<string> ForbiddenStatements
        {
            // A fresh array is built on each read, so changes a caller makes to one result cannot
            // affect the next.
            get { return new[] { "LOAD" }; }
        }

        /// <summary>null = plain statements, never GO-batched.</summary>
        public string BatchSeparator { get { return null; } }

        /// <summary>MySQL has no TSQL SHOWPLAN toggle; uses EXPLAIN as a prefix.</summary>
        public PlanSyntax Plan
        {
            // Each read builds a new PlanSyntax with only Prefix set, and its other members keep
            // their defaults.
            get { return new PlanSyntax { Prefix = "EXPLAIN" }; }
        }

        /// <summary>Statement heads that change the schema.</summary>
        private static readonly string[] SchemaHeadArray =
            { StringTable.Text40(), StringTable.Text14(), StringTable.Text66(), StringTable.Text162() };

        /// <summary>
        /// Reports whether the statement opens with one of the schema-changing heads.
        /// </summary>
        public bool IsSchemaChange(string sql)
        {
            // Each of the four heads also appears in KeywordListArray. How the text is matched,
            // such as case or leading whitespace, is decided by SqlText.StartsWithAny.
            return SqlText.StartsWithAny(sql, SchemaHeadArray);
        }
    }
}
namespace Errors
{
    /// <summary>MySqlConnector exception classification.</summary>
    internal static class ErrorClassifier
    {
        /// <summary>True when the exception is a MySQL error saying that the
        /// referenced object does not exist or is of the wrong kind.</summary>
        public static bool IsMissingObjectError(Exception exception)
        {
            // The as cast gives null both for a non-MySQL exception and for a null argument, and
            // either case returns false. Only this outermost exception is examined, so a
            // MySqlException wrapped inside another exception is not recognised here.
            MySqlConnector.MySqlException mysqlException = exception as MySqlConnector.MySqlException;
            if (mysqlException == null) return false;
            // The error code is cast to int so that the cases can use the server's numeric error
            // numbers directly.
            switch ((int)mysqlException.ErrorCode)
            {
                case 1146: // table doesn't exist
                case 1305: // function or procedure doesn't exist
                case 1347: // 'x' is not of type 'y'
                case 1360: // trigger doesn't exist
                    // The four codes share this single true result, and any other code falls
                    // through to false.
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>Walks the InnerException chain: ADO.NET wraps adapter
        /// failures in thin exceptions.</summary>
        public static bool IsPermissionError(Exception exception)
        {
            // The walk starts with the exception itself, so an unwrapped MySqlException is matched
            // too. A null argument skips the loop and returns false.
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                MySqlConnector.MySqlException mysqlException = current as MySqlConnector.MySqlException;
                // Links that are not MySqlException are skipped rather than ending the walk. The
                // first link whose code is in PermissionErrorCodes decides the result, found by a
                // linear search of the five codes.
                if (mysqlException != null && Array.IndexOf(PermissionErrorCodes, (int)mysqlException.ErrorCode) >= 0)
                    return true;
            }
            // Reached only when no link in the chain carries a listed access-denied code.
            return false;
        }

        // Access-denied error codes.
        private static readonly int[] PermissionErrorCodes = { 1044, 1142, 1143, 1227, 1419 };
    }
}
