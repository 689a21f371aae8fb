namespace TalnoTo.Analysis
{
    /// <summary>The codes of the semantic diagnostics (names the loaded catalog does not know).</summary>
    public static class AnalyzerDiagnosticCodes
    {
        public const string UnknownRelation = "SEM001";
        public const string UnknownColumn = "SEM002";
        public const string AmbiguousColumn = "SEM003";
        public const string UnknownRoutine = "SEM004";
        public const string UnknownProcedure = "SEM005";
    }
}
