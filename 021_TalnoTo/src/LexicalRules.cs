/*
 * Maps a dialect id to a fixed set of lexing switches for comment styles, quoting, string prefixes
 * and parameter spellings. For is the only way to build one. It lowercases the id, picks a
 * matching case, and otherwise falls back to a generic rule set. Any switch a case does not set
 * stays false.
 */
using System;

namespace TalnoTo.Editor
{
    /// <summary>
    /// Per-dialect quirks that the keyword data can't express:
    ///  - which comment starters exist,
    ///  - whether -- needs a following space,
    ///  - whether double quotes delimit strings, and
    ///  - which bracket and backtick quoting pairs apply.
    /// </summary>
    public sealed class LexicalRules
    {
        /// <summary>
        /// Always lowercase as stored, because For lowercases the id, or uses "plsql" when the id
        /// is null or empty.
        /// </summary>
        public string DialectId { get; private set; }

        public bool HashComment           { get; private set; }   // # ...       (MySQL, MariaDB)
        public bool DashDashNeedsSpace    { get; private set; }   // -- s ...    (MySQL)
        public bool NestedBlockComments   { get; private set; }   // /* /* */ */
        public bool DoubleQuoteIsString   { get; private set; }   // "..." = string (MySQL)
        public bool BracketIdentifiers    { get; private set; }   // [name]
        public bool BacktickIdentifiers   { get; private set; }   // `name`
        public bool BackslashEscapes      { get; private set; }   // \' inside ''  (MySQL)
        public bool DollarQuotes          { get; private set; }   // $$...$$       (PostgreSQL)
        public bool EscapeStrings         { get; private set; }   // E'...'        (PostgreSQL)
        public bool QQuotes               { get; private set; }   // q'<...>'      (Oracle)
        /// <summary>
        /// Each letter in this string may open a prefixed literal. For example, "nN" lets both N'x'
        /// and n'x' start a string. Every branch of For sets it, so it is never null on a returned
        /// instance.
        /// </summary>
        public string StringPrefixes      { get; private set; }   // which letters open a quoted string

        // Parameter/variable spellings.
        public bool AtVariables           { get; private set; }   // @name
        public bool ColonVariables        { get; private set; }   // :name
        public bool AmpersandVariables    { get; private set; }   // &name, &&x
        public bool QuestionParameters    { get; private set; }   // ?
        public bool TempNames             { get; private set; }   // #temp, ##g

        /// <summary>
        /// The private constructor and private setters mean instances can only come from For. Once
        /// built, the rules cannot change.
        /// </summary>
        private LexicalRules() { }

        public static LexicalRules For(string dialectId)
        {
            // Null becomes the empty string and input is lowercased before matching, so "TSQL" and
            // "tsql" pick the same case. Null or empty input reaches the generic fallback.
            switch ((dialectId ?? string.Empty).ToLowerInvariant())
            {
                // T-SQL accepts both [name] and `name` quoting. It also turns on @, : and ?
                // parameters and # temp names, but none of the comment or escape extras.
                case KeywordRegistry.TSql:
                    // T-SQL
                    return new LexicalRules
                    {
                        DialectId = (dialectId ?? string.Empty).ToLowerInvariant(),
                        BracketIdentifiers = true, BacktickIdentifiers = true,
                        StringPrefixes = "nN", AtVariables = true, ColonVariables = true,
                        QuestionParameters = true, TempNames = true,
                    };

                // MySQL and MariaDB share one rule set: # comments, -- only when followed by a
                // space, double-quoted strings and backslash escapes inside quotes.
                case "mysql": case KeywordsFile.MariadbDialect:
                    return new LexicalRules
                    {
                        DialectId = (dialectId ?? string.Empty).ToLowerInvariant(),
                        HashComment = true, DashDashNeedsSpace = true, DoubleQuoteIsString = true,
                        BacktickIdentifiers = true, BackslashEscapes = true, StringPrefixes = "bBeEnNuUxX",
                        AtVariables = true, QuestionParameters = true,
                    };

                // PostgreSQL turns on nesting of block comments, $$ quoting and E'...' strings. It
                // has no variable prefixes, so @, :, & and ? are not read as parameters.
                case KeywordsFile.PostgresDialect:
                    return new LexicalRules
                    {
                        DialectId = (dialectId ?? string.Empty).ToLowerInvariant(),
                        NestedBlockComments = true, DollarQuotes = true, EscapeStrings = true,
                        StringPrefixes = "bBeEnNuUxX",
                    };

                // Oracle enables q'<...>' quoting and both :name and &name substitution variables.
                case "oracle":
                    return new LexicalRules
                    {
                        DialectId = (dialectId ?? string.Empty).ToLowerInvariant(),
                        QQuotes = true, StringPrefixes = "nN",
                        ColonVariables = true, AmpersandVariables = true,
                    };
            }

            // Anything else: generic rules.
            return new LexicalRules
            {
                DialectId = string.IsNullOrEmpty(dialectId) ? "plsql" : dialectId.ToLowerInvariant(),
                NestedBlockComments = true, BracketIdentifiers = true, StringPrefixes = "nN",
                AtVariables = true, TempNames = true,
            };
        }
    }
}
