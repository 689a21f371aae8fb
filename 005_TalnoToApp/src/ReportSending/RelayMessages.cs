namespace TalnoTo.App.ReportSending
{
    /// <summary>Texts, header values and field names of the report relay's exchange.</summary>
    internal static class RelayMessages
    {
        public const string UserAgent = "RenleFen-Reports/1.0";

        public const string JsonContentType = "application/json";

        public const string ResponseAcceptedField = "accepted";

        public const string ResponseReferenceIdField = "referenceId";

        public const string TooManyRequests = "Too many reports were sent in a short time. Please try again later.";

        public const string HttpError = "The report server answered with HTTP ";

        public const string ServerRejection = "; the report was not taken.";

        public const string ConnectionTimedOutPrefix = "The report server did not answer within ";

        public const string ConnectionTimedOutSuffix = " seconds.";

        public const string CouldNotReach = "The report server could not be reached. Check the internet connection.";

        public const string CouldNotSend = "The report could not be sent.";

        public const string ResponseRejected = "The report server did not accept the report.";

        public const string ResponseUnrecognized = "The report server's answer was not understood.";
    }
}
