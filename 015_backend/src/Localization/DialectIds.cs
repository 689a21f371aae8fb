using TalnoTo.Analysis;

namespace Localization
{
    /// <summary>
    /// The analysis assembly's words and texts: dialect ids (those of <see cref="TalnoTo.Analysis.DialectIds"/>),
    /// the keywords the batch splitter and the result planner look for, trace settings and
    /// diagnostic and risk texts.
    /// </summary>
    internal static class DialectIds
    {
        // Pair.ToString
        public static string A() => "({0}, {1})";

        // FileTrace: the folder variable, the default folder under the application data, the file,
        // the time stamp, the separator, the switches and the value that turns them on.
        public static string a() => "RENLEFEN_ANALYSIS_TRACE_DIR";
        public static string B() => "RenleFen/Logs";
        public static string b() => "analysis-trace.log";
        public static string C() => "yyyy-MM-dd HH:mm:ss.fff";
        public static string c() => " ";
        public static string D() => "RENLEFEN_ANALYSIS_TRACE";
        public static string d() => "1";
        public static string E() => "RENLEFEN_ANALYSIS_TRACE_VERBOSE";

        // The default statement delimiter.
        public static string f() => ";";

        // Dialects whose scripts split at delimiters rather than at GO lines.
        public static string G() => TalnoTo.Analysis.DialectIds.SQLite;
        public static string g() => TalnoTo.Analysis.DialectIds.MySql;
        public static string H() => TalnoTo.Analysis.DialectIds.MariaDb;
        public static string h() => TalnoTo.Analysis.DialectIds.PostgreSql;
        public static string I() => TalnoTo.Analysis.DialectIds.Oracle;

        // The SQL Server batch separator and its "GO 0" diagnostic.
        public static string i() => "GO";
        public static string J() => "SYN001";
        public static string j() => "GO 0 repeats the batch zero times, so the batch above it never runs.";

        // MySQL / MariaDB delimiter command.
        public static string K() => "DELIMITER";
        public static string k() => "DELIMITER ";

        // Heads of statements whose body holds semicolons (PL/SQL blocks, trigger and routine bodies).
        public static string L() => "DECLARE";
        public static string l() => "BEGIN";
        public static string M() => "CREATE";
        public static string m() => "TEMP";
        public static string N() => "TEMPORARY";
        public static string n() => "TRIGGER";
        public static string O() => "OR";
        public static string o() => "REPLACE";
        public static string P() => "FUNCTION";
        public static string p() => "PROCEDURE";
        public static string Q() => "ATOMIC";
        public static string q() => "CASE";
        public static string R() => "END";
        public static string r() => "PACKAGE";
        public static string S() => "TYPE";
        public static string s() => "LIBRARY";
        public static string T() => "JAVA";
        public static string t() => "EDITIONABLE";
        public static string U() => "NONEDITIONABLE";
        public static string u() => "AND";
        public static string V() => "COMPILE";

        // The dialect whose batches return their result sets statement by statement.
        public static string v() => TalnoTo.Analysis.DialectIds.SqlServer;

        // Result-set name directive: "-- name: ...".
        public static string W() => "--";
        public static string w() => "name:";

        // Result planner keywords.
        public static string X() => "EXEC";
        public static string x() => "TOP";
        public static string Y() => "DISTINCT";
        public static string y() => "ALL";
        public static string Z() => "'";
        public static string z() => "''";
        public static string aA() => "INTO";
        public static string bQ() => "SELECT";
        public static string bZ() => "VALUES";
        public static string cc() => "SHOW";
        public static string Ei() => "(";
        public static string EJ() => ")";

        // Client-only statements.
        public static string aa() => "CLI001";
        public static string aB() => "The database does not run ";
        public static string ab() => "; it is a command of the client tool.";
        public static string aC() => "this statement";
        public static string ac() => "GO";
        public static string aD() => "DELIMITER";
        public static string ad() => "EXECUTE";
        public static string aE() => "IMMEDIATE";

        // RiskVerdict.Reason
        public static string RiskRunNothing() => "Nothing to run.";
        public static string RiskReadOnlyOne() => "One read-only statement.";
        public static string RiskReadOnlyMany() => " statements, all read-only.";
        public static string RiskStmts() => " statements, ";
        public static string RiskCountAlso1() => "1 of them";
        public static string RiskCountAlsoNone() => "none of them";
        public static string RiskCountAlso1Many() => " of them";
        public static string RiskReadOnly() => " read-only; the first change: ";
    }
}
