/*
 * Supplies the Oracle rules behind ISqlDialect: quoting for identifiers, qualified names and
 * string literals, a case-insensitive reserved-word lookup, a refused-statement list, the batch
 * separator, the plan prefix and a schema-change test. QuoteName builds on QuoteIdentifier, so
 * both share its validation. The static arrays at the bottom feed these members. The keyword set
 * is built once from the keyword array, and the refused and schema-change lists reuse accessors
 * that also appear in that array.
 */
namespace TalnoTo.Providers.Oracle
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TalnoTo.Contracts;
    using TalnoTo.Models;

    /// <summary>Oracle SQL dialect.</summary>
    public sealed class OracleDialect : ISqlDialect
    {
        #region Identifier and literal quoting

        /// <summary>Quotes an identifier for Oracle SQL.</summary>
        /// <param name="name">Raw identifier text.</param>
        /// <returns>The quoted identifier.</returns>
        public string QuoteIdentifier(string name)
        {
            // A null name fails here with the same parameter name that the later argument errors
            // use.
            if (name == null) throw new ArgumentNullException(Messages.A());
            // A name holding the double-quote character is refused rather than escaped, and the
            // exception text includes the offending name.
            if (name.IndexOf('\"') >= 0) throw new ArgumentException(Messages.a() + name + Messages.B(), Messages.A());
            // Embedded NUL characters are refused as well; only text that passes both checks
            // reaches the wrapping step.
            if (name.IndexOf('\0') >= 0) throw new ArgumentException(Messages.b(), Messages.A());
            // Wraps the unchanged name between two copies of the same delimiter string, keeping
            // case and spacing as given.
            return Messages.C() + name + Messages.C();
        }

        /// <summary>Quotes an object reference, prefixed by its schema when one is set.</summary>
        public string QuoteName(ObjectRef reference)
        {
            // Both parts pass through QuoteIdentifier, so a null Name, or a Schema containing a
            // quote character, throws from there.
            if (reference == null) throw new ArgumentNullException(Messages.c());
            var objectName = this.QuoteIdentifier(reference.Name);
            // A null or empty schema yields the bare quoted name; otherwise the parts are joined
            // by a separator, e.g. Schema HR and Name EMP give QuoteIdentifier(HR), the separator,
            // then QuoteIdentifier(EMP).
            return string.IsNullOrEmpty(reference.Schema) ? objectName : this.QuoteIdentifier(reference.Schema) + Messages.D() + objectName;
        }

        /// <summary>Quotes a string as an Oracle string literal.</summary>
        /// <param name="value">The text.</param>
        /// <returns>The literal.</returns>
        public string StringLiteral(string value)
        {
            // Null maps to a fixed text with no wrapping; otherwise every occurrence of the
            // delimiter inside the value is replaced by its escaped form before wrapping, so
            // embedded delimiters cannot end the literal early.
            return value == null ? Messages.e() : Messages.d() + value.Replace(Messages.d(), Messages.E()) + Messages.d();
        }

        #endregion

        #region Keywords and statements

        /// <summary>The Oracle reserved-word list.</summary>
        public IReadOnlyCollection<string> Keywords
        {
            get { return KeywordList; }
        }

        /// <summary>Whether a word is a reserved keyword.</summary>
        public bool IsKeyword(string word)
        {
            // Null or empty words are never keywords; otherwise the lookup ignores case, so any
            // casing of an entry matches.
            return string.IsNullOrEmpty(word) == false && keywordSet.Contains(word);
        }

        /// <summary>Statements that are refused on this connection.</summary>
        public IReadOnlyList<string> ForbiddenStatements
        {
            // Returns the shared static array itself, so every call sees the same single entry.
            get { return UntrustedSchemaSwitch; }
        }

        /// <summary>The batch separator.</summary>
        public string BatchSeparator
        {
            get { return Messages.F(); }
        }

        /// <summary>Plan syntax.</summary>
        public PlanSyntax Plan
        {
            // Builds a new PlanSyntax on each call, so a caller changing Prefix does not affect
            // later calls.
            get { return new PlanSyntax { Prefix = Messages.f() }; }
        }

        /// <summary>Whether the statement is an Oracle schema-changing statement.</summary>
        public bool IsSchemaChange(string sql)
        {
            // Delegates the prefix test to SqlText.StartsWithAny with the three forms in
            // SchemaChangeForms.
            return TalnoTo.CommonCode.SqlText.StartsWithAny(sql, SchemaChangeForms);
        }

        #endregion

        private static readonly string[] KeywordList = new[]
        {
            Messages.G(), Messages.g(), Messages.H(), Messages.h(), Messages.I(), Messages.i(), Messages.J(), Messages.j(), Messages.K(), Messages.k(), Messages.L(), Messages.l(), Messages.M(), Messages.m(), Messages.N(), Messages.n(), Messages.O(), Messages.o(), Messages.P(), Messages.p(), Messages.Q(), Messages.q(), Messages.R(), Messages.r(), Messages.S(), Messages.s(), Messages.T(), Messages.t(), Messages.U(), Messages.u(), Messages.V(), Messages.v(), Messages.W(), Messages.w(), Messages.X(), Messages.x(), Messages.Y(), Messages.y(), Messages.Z(), Messages.z(),
            Messages.aA(), Messages.aa(), Messages.aB(), Messages.ab(), Messages.aC(), Messages.ac(), Messages.aD(), Messages.ad(), Messages.aE(), Messages.ae(), Messages.aF(), Messages.af(), Messages.aG(), Messages.ag(), Messages.aH(), Messages.ah(), Messages.aI(), Messages.ai(), Messages.aJ(), Messages.aj(), Messages.aK(), Messages.ak(), Messages.aL(), Messages.e(), Messages.al(), Messages.aM(), Messages.am(), Messages.aN(), Messages.an(), Messages.aO(), Messages.ao(), Messages.aP(), Messages.ap(), Messages.aQ(), Messages.aq(), Messages.aR(), Messages.ar(), Messages.aS(), Messages.@as(), Messages.aT(), Messages.at(), Messages.aU(), Messages.au(), Messages.aV(), Messages.av(), Messages.aW(), Messages.aw(), Messages.aX(), Messages.ax(), Messages.aY(), Messages.ay(), Messages.aZ(), Messages.az(),
            Messages.BA(), Messages.Ba(), Messages.BB(), Messages.Bb(), Messages.BC(), Messages.Bc(), Messages.BD(), Messages.Bd(), Messages.BE(), Messages.Be(), Messages.BF(), Messages.Bf(), Messages.BG(), Messages.Bg(), Messages.BH(), Messages.Bh(), Messages.BI()
        };

        /// <summary>
        /// Static initializers run in textual order, so KeywordList must stay above this line; if
        /// it were moved below, it would still be null here and the HashSet constructor would throw
        /// during type initialization.
        /// </summary>
        private static readonly HashSet<string> keywordSet = new HashSet<string>(KeywordList, StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The single refused statement comes from the same accessor as one keyword-list entry.
        /// </summary>
        private static readonly string[] UntrustedSchemaSwitch = new[] { Messages.P() };

        private static readonly string[] SchemaChangeForms = new[] { Messages.p(), Messages.h(), Messages.t() };
    }
}
