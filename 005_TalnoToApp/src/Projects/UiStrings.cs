namespace TalnoTo.App.Projects
{
    /// <summary>Texts of the connection dialog.</summary>
    public static class UiStrings
    {
        public const string ProjNewConnectionTitle = "New connection - ";
        public const string ProjEditConnectionTitle = "Edit connection - ";

        public const string ProjConnType = "Database:";
        public const string ProjConnAlias = "Name:";
        public const string ProjConnAliasHint = "A name for this connection";
        public const string ProjConnEnvironment = "Environment:";
        public const string ProjConnColor = "Color:";
        public const string ProjConnLoadingDefault = "Select this connection when the project is opened";
        public const string ProjConnURI = "Connection string:";
        public const string ProjNotes = "Notes:";
        public const string ProjNotesOpen = "Open notes...";
        public const string ProjNotesAfterSave = "Notes can be added once the connection is saved.";

        public const string ProjEnvProduction = "Production";
        public const string ProjEnvHomologation = "QA";
        public const string ProjEnvDevelopment = "Development";

        public const string ProjShowURI = "Show";
        public const string ProjHideURI = "Hide";
        public const string ProjCopyURI = "Copy";
        public const string ProjCopyURIMasked = "Copy without the password";
        public const string ProjCopiedURI = "Connection string copied.";
        public const string ProjCopiedURIMasked = "Connection string copied; the password was left out.";
        public const string ProjClipboardCleanSuffix = " The clipboard is cleared after ";
        public const string ProjClipboardCleanAfter = " seconds.";

        public const string ProjTestConnection = "Test connection";
        public const string ProjTestConnectionUnavailable = "Testing is not available for this database type.";
        public const string ProjTestConnectionLabel = "";
        public const string ProjTesting = "Testing...";
        public const string ProjUriUnreadable = "The saved connection string could not be read. Fill in the fields again.";
        public const string ProjNameRequired = "Enter a name for the connection.";

        public const string ProjBtnOk = "OK";
        public const string ProjBtnCancel = "Cancel";
    }
}
