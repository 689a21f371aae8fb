/*
 * Turns stored SQL formatting preferences into formatter options. FormatSettings starts from
 * built-in defaults, and Load overlays each value read through SettingReader's tolerant readers.
 * ToFormatOptions then merges the result with the editor's tab settings into a SqlFormatOptions,
 * and Save writes the same keys back. SettingReader.LoadFormatOptions chains Load and
 * ToFormatOptions for callers that only need the options. The same StringTable key calls recur in
 * Load, Save, ReadGenerated and DefaultSettings, so a key changed in one place has to change in
 * all of them. SampleQueries and DefaultSettings are fixed tables built once, when each type is
 * first used.
 */
using System;
using System.Collections.Generic;
using App.Strings;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace Completion
{
    /// <summary>
    /// Mutable set of formatting choices. The string fields hold choice values that ToFormatOptions
    /// compares by plain equality, so a stored string matching none of the expected values falls
    /// through to that method's default branch.
    /// </summary>
    internal sealed class FormatSettings
    {
        /// <summary>
        /// Same value as the first entry of SettingReader.KeywordCaseOptions.
        /// </summary>
        public string KeywordCase = StringTable.LoadString383();
        /// <summary>
        /// Same value as the first entry of SettingReader.CommaOptions.
        /// </summary>
        public string Commas = StringTable.GetString1593();
        public bool BreakPerClause = true;
        /// <summary>
        /// Same value as the first entry of SettingReader.IndentOptions.
        /// </summary>
        public string IndentStyle = StringTable.GetString1594();
        public bool JoinOnOwnLine = true;
        public bool CompactLists;
        public bool KeepBlankLines = true;
        /// <summary>
        /// Starts at 5 items and 100 characters; Load and ToFormatOptions both raise these to at
        /// least 1 and 10.
        /// </summary>
        public int CompactMaxItems = SettingReader.DefaultMaxItems;
        public int CompactMaxChars = SettingReader.DefaultMaxChars;
        /// <summary>
        /// Not copied into SqlFormatOptions; SettingReader.ReadGenerated reads the same key on its
        /// own, also defaulting to true.
        /// </summary>
        public bool Generated = true;

        /// <summary>
        /// Builds a fresh instance and replaces each field only when the store yields a usable
        /// value, so a null settings service returns the plain defaults.
        /// </summary>
        public static FormatSettings Load(TalnoTo.Contracts.ISettingsService settings)
        {
            FormatSettings result = new FormatSettings();
            // Each read passes the current field value as its fallback, so a missing, empty or
            // unparseable key, or a Get that throws, keeps the default.
            result.KeywordCase = SettingReader.ReadString(settings, StringTable.GetString1583(), result.KeywordCase);
            result.Commas = SettingReader.ReadString(settings, StringTable.GetString1584(), result.Commas);
            result.BreakPerClause = SettingReader.ReadBool(settings, StringTable.GetString1586(), result.BreakPerClause);
            result.IndentStyle = SettingReader.ReadString(settings, StringTable.GetString1585(), result.IndentStyle);
            result.JoinOnOwnLine = SettingReader.ReadBool(settings, StringTable.GetString1587(), result.JoinOnOwnLine);
            result.KeepBlankLines = SettingReader.ReadBool(settings, StringTable.GetString1588(), result.KeepBlankLines);
            result.CompactLists = SettingReader.ReadBool(settings, StringTable.GetString1589(), result.CompactLists);
            // Clamped on load: a stored "0" becomes 1, a stored "4" for the character limit
            // becomes 10, and a stored "abc" falls back to 5.
            result.CompactMaxItems = Math.Max(1, SettingReader.ReadInt(settings, StringTable.GetString1590(), result.CompactMaxItems));
            result.CompactMaxChars = Math.Max(10, SettingReader.ReadInt(settings, StringTable.GetString1591(), result.CompactMaxChars));
            result.Generated = SettingReader.ReadBool(settings, StringTable.GetString1592(), result.Generated);
            return result;
        }

        /// <summary>
        /// Writes every field under the keys Load reads. Load gets each one back as a string and
        /// parses the bool and int entries, so a value that no longer parses reverts to its default
        /// on the next Load.
        /// </summary>
        public void Save(TalnoTo.Contracts.ISettingsService settings)
        {
            settings.Set(StringTable.GetString1583(), KeywordCase);
            settings.Set(StringTable.GetString1584(), Commas);
            settings.Set(StringTable.GetString1586(), BreakPerClause);
            settings.Set(StringTable.GetString1585(), this.IndentStyle);
            settings.Set(StringTable.GetString1587(), JoinOnOwnLine);
            settings.Set(StringTable.GetString1588(), KeepBlankLines);
            settings.Set(StringTable.GetString1589(), this.CompactLists);
            settings.Set(StringTable.GetString1590(), CompactMaxItems);
            settings.Set(StringTable.GetString1591(), CompactMaxChars);
            settings.Set(StringTable.GetString1592(), this.Generated);
        }

        /// <summary>
        /// Editor values are applied first and the indent choice afterwards, so an explicit indent
        /// style overrides the editor's tab settings.
        /// </summary>
        public TalnoTo.Modules.QueryExecutor.Formatting.SqlFormatOptions ToFormatOptions(TalnoTo.Contracts.EditorOptions editor, string newLine)
        {
            // A null newLine falls back to the StringTable value rather than leaving NewLine null.
            TalnoTo.Modules.QueryExecutor.Formatting.SqlFormatOptions options = new TalnoTo.Modules.QueryExecutor.Formatting.SqlFormatOptions { NewLine = newLine ?? StringTable.GetString775() };
            // With no editor, UseTabs and TabWidth keep SqlFormatOptions' own initial values
            // unless the indent style sets them.
            if (editor != null)
            {
                options.UseTabs = editor.UseTabs;
                // An editor tab width of 0 or less becomes 1.
                options.TabWidth = Math.Max(1, editor.TabWidth);
            }
            // Maps by exact string match: the LoadString385 value gives Upper, the
            // KeywordLowerCase value gives Lower, and anything else gives Preserve.
            options.Case = KeywordCase == StringTable.LoadString385() ? TalnoTo.Modules.QueryExecutor.Formatting.FormatCase.Upper : (KeywordCase == StringTable.KeywordLowerCase() ? TalnoTo.Modules.QueryExecutor.Formatting.FormatCase.Lower : TalnoTo.Modules.QueryExecutor.Formatting.FormatCase.Preserve);
            // Only the CommaStartOfLine value turns on leading commas; every other value means
            // trailing commas.
            options.LeadingCommas = Commas == StringTable.CommaStartOfLine();
            options.BreakPerClause = BreakPerClause;
            options.KeepBlankLines = KeepBlankLines;
            options.JoinOnOwnLine = JoinOnOwnLine;
            options.CompactLists = this.CompactLists;
            // Clamped again because the fields are public and can be changed after Load.
            options.CompactMaxItems = Math.Max(1, CompactMaxItems);
            options.CompactMaxChars = Math.Max(10, CompactMaxChars);
            // Tabs only sets UseTabs and keeps the editor's TabWidth. The two space styles force
            // spaces with widths 2 and 4, and any other style leaves the earlier values alone.
            if (this.IndentStyle == StringTable.IndentTabs()) options.UseTabs = true;
            else if (this.IndentStyle == StringTable.IndentTwoSpaces()) { options.UseTabs = false; options.TabWidth = 2; }
            else if (this.IndentStyle == StringTable.IndentFourSpaces()) { options.UseTabs = false; options.TabWidth = 4; }
            return options;
        }
    }
}

namespace Completion
{
    /// <summary>
    /// Global and per-connection SQL formatting preference values.
    /// </summary>
    internal static class SettingReader
    {
        public const string SectionName = "Formatting";

        public const string FormatKeywordCase = "formatKeywordCase";
        public const string FormatCommas = "formatCommas";
        public const string FormatBreakPerClause = "formatBreakPerClause";
        public const string FormatKeepBlankLines = "formatKeepBlankLines";
        public const string FormatGenerated = "formatGenerated";
        public const string FormatIndent = "formatIndent";
        public const string FormatJoinOnOwnLine = "formatJoinOnOwnLine";
        public const string FormatCompact = "formatCompact";
        public const string FormatCompactItems = "formatCompactItems";
        public const string FormatCompactChars = "formatCompactChars";

        public const string UpperCaseLabel = "UPPER CASE";
        public const string LowerCaseLabel = "lower case";
        public const string AsTypedLabel = "As typed";

        public const string EndOfLineLabel = "At the end of the line";
        public const string StartOfLineLabel = "At the start of the line";

        public const string SameAsEditorLabel = "Same as the editor";
        public const string TabsLabel = "Tabs";
        public const string TwoSpacesLabel = "2 spaces";
        public const string FourSpacesLabel = "4 spaces";

        /// <summary>
        /// Starting values for FormatSettings.CompactMaxItems and CompactMaxChars when nothing
        /// usable is stored.
        /// </summary>
        public const int DefaultMaxItems = 5;
        public const int DefaultMaxChars = 100;

        /// <summary>
        /// Each list's first entry equals the matching FormatSettings field default.
        /// </summary>
        public static readonly List<string> KeywordCaseOptions = new List<string> { StringTable.LoadString383(), StringTable.LoadString385(), StringTable.KeywordLowerCase() };
        public static readonly List<string> CommaOptions = new List<string> { StringTable.GetString1593(), StringTable.CommaStartOfLine() };
        public static readonly List<string> IndentOptions = new List<string> { StringTable.GetString1594(), StringTable.IndentTabs(), StringTable.IndentTwoSpaces(), StringTable.IndentFourSpaces() };

        /// <summary>
        /// Reads every setting and converts it in one step; each call builds a new FormatSettings,
        /// so later setting changes show up on the next call.
        /// </summary>
        public static TalnoTo.Modules.QueryExecutor.Formatting.SqlFormatOptions LoadFormatOptions(
            TalnoTo.Contracts.ISettingsService settings, TalnoTo.Contracts.EditorOptions editor, string newLine)
        {
            return FormatSettings.Load(settings).ToFormatOptions(editor, newLine);
        }

        /// <summary>
        /// Defaults to true when the key is missing, empty, unparseable or unreadable, matching the
        /// FormatSettings.Generated default.
        /// </summary>
        public static bool ReadGenerated(TalnoTo.Contracts.ISettingsService settings)
        {
            return ReadBool(settings, StringTable.GetString1592(), true);
        }

        /// <summary>Returns a string value from the settings service, with fallback.</summary>
        internal static string ReadString(TalnoTo.Contracts.ISettingsService settings, string key, string fallback)
        {
            // Any exception from Get, a null service, or a null or empty value all return the
            // fallback, so callers never see a failure from the store.
            try { string value = settings == null ? null : settings.Get<string>(key); return string.IsNullOrEmpty(value) ? fallback : value; }
            catch (Exception) { return fallback; }
        }
        internal static bool ReadBool(TalnoTo.Contracts.ISettingsService settings, string key, bool fallback)
        {
            // Passing null as the inner fallback makes an absent value reach TryParse as null,
            // which fails and yields this method's fallback. "True" or "false" parse in any letter
            // case, while "yes" or "1" fall back.
            bool value; return bool.TryParse(ReadString(settings, key, null), out value) ? value : fallback;
        }
        internal static int ReadInt(TalnoTo.Contracts.ISettingsService settings, string key, int fallback)
        {
            // Same pattern as ReadBool: "12" gives 12, while "12.5", an empty value or an
            // out-of-range number gives the fallback.
            int value; return int.TryParse(ReadString(settings, key, null), out value) ? value : fallback;
        }
    }
}

namespace Completion
{
    /// <summary>
    /// Fixed read-only table of six named example queries, each tagged with a dialect.
    /// </summary>
    internal static class SampleQueries
    {
        public sealed class SampleQuery
        {
            public string Name { get; set; }
            public string Dialect { get; set; }
            public string Sql { get; set; }

            /// <summary>
            /// Returns only the name, so anything that shows the object through ToString lists it
            /// by name; a null Name gives null.
            /// </summary>
            public override string ToString()
            {
                return this.Name;
            }
        }

        public static readonly IReadOnlyList<SampleQuery> Samples = new List<SampleQuery>
        {
            new SampleQuery
            {
                Name = StringTable.SampleName1(),
                Dialect = StringTable.GetString740(),
                Sql = StringTable.SampleDescription1()
            },
            new SampleQuery
            {
                Name = StringTable.SampleName2(),
                Dialect = StringTable.SampleDialect2(),
                Sql = StringTable.SampleDescription2()
            },
            new SampleQuery
            {
                Name = StringTable.SampleName3(),
                Dialect = StringTable.SampleDialect3(),
                Sql = StringTable.SampleDescription3()
            },
            new SampleQuery
            {
                Name = StringTable.SampleName4(),
                Dialect = StringTable.SampleDialect4(),
                Sql = StringTable.SampleDescription4()
            },
            new SampleQuery
            {
                Name = StringTable.SampleName5(),
                Dialect = StringTable.SampleDialect5(),
                Sql = StringTable.SampleDescription5()
            },
            new SampleQuery
            {
                Name = StringTable.SampleName6(),
                Dialect = StringTable.SampleDialect6(),
                Sql = StringTable.SampleDescription6()
            }
        };
    }
}

namespace Completion
{
    internal static class DefaultSettings
    {
        /// <summary>
        /// Maps each formatting key to its default string. Two StringTable calls returning the same
        /// key would make the initializer throw an ArgumentException when the type is first used.
        /// </summary>
        public static readonly Dictionary<string, string> Defaults = new Dictionary<string, string>
        {
            { StringTable.GetString1583(), StringTable.KeywordCaseDefault() },
            { StringTable.GetString1584(), StringTable.CommasDefault() },
            { StringTable.GetString1586(), StringTable.BreakPerClauseDefault() },
            { StringTable.GetString1585(), StringTable.IndentDefault() },
            { StringTable.GetString1587(), StringTable.JoinOnOwnLineDefault() },
            { StringTable.GetString1588(), StringTable.KeepBlankLinesDefault() },
            { StringTable.GetString1589(), StringTable.CompactListsDefault() },
            { StringTable.GetString1590(), StringTable.CompactMaxItemsDefault() },
            { StringTable.GetString1591(), StringTable.CompactMaxCharsDefault() },
            { StringTable.GetString1592(), StringTable.GeneratedDefault() }
        };
    }
}
