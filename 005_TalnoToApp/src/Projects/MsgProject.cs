namespace TalnoTo.App.Projects
{
    /// <summary>Texts of the project export and import.</summary>
    public static class MsgProject
    {
        public const string CopySuffix = " (copy)";

        public const string ExportTitle_1_2 = "Export project: ";

        public const string ImportTitle_1_2 = "Import project: ";

        public const string SetPassphrase = "Choose a passphrase to protect the connection strings in the package.";

        public const string EnterPassphrase = "The package's connection strings are protected. Enter its passphrase.";

        public const string LabelPassphrase = "Passphrase:";

        public const string LabelConfirm = "Confirm:";

        public const string ExportWithoutPassword = "Leave the connection strings out of the package";

        public const string ExportIncludeFiles = "Include the project's files and notes";

        public const string PassphraseTooShort_1 = "The passphrase must be at least ";

        public const string PassphraseTooShort_2 = " characters long.";

        public const string PassphraseMismatch = "The two passphrases are not the same.";
    }
}
