namespace TalnoTo.Translations
{
    /// <summary>The pinned help panel's notices.</summary>
    internal static class T
    {
        public static string M0189_StrictCopied { get { return "The syntax was copied to the clipboard."; } }

        public static string M0190_LooseCopied { get { return "The example was copied to the clipboard."; } }

        public static string M0191_CopyFailed { get { return "The text could not be copied to the clipboard."; } }

        public static string M0192_MaxHelpTabsReached(int max) { return "At most " + max + " help tabs can be open. "; }

        public static string M0193_CloseATabFirstNo8212NoNewWindowIsOpened1 { get { return "Close a tab first \u2014 no new window is opened."; } }
    }
}
