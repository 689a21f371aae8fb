namespace TalnoTo.Resources
{
    /// <summary>
    /// The module's and the apply dialog's fixed texts; each text is written from where it is shown.
    /// </summary>
    internal static class UiText
    {
        public const string TableDesignerName = "Table Designer";
        public const string Actions = "Actions";
        public const string Open = "Open";
        public const string Design = "Design";
        public const string AddColumn = "Add Column";
        public const string AddColumnTableDescription = "Add a column to the table";
        public const string DeleteColumn = "Delete Column";
        public const string DeleteColumnDescription = "Delete the selected column";
        public const string UndoDeleteAddColumn = "Undo Delete";
        public const string UndoDeleteDescription = "Bring back the last deleted column";
        public const string MoveUp = "Move Up";
        public const string MoveSelectedColumnUpDescription = "Move the selected column up";
        public const string MoveDown = "Move Down";
        public const string MoveSelectedColumnDownDescription = "Move the selected column down";
        public const string ApplyChanges = "Apply Changes";
        public const string ApplyTableChangesOrReviewTheirEffectDescription = "Apply the table changes, or review their effect first";
        public const string OpenInQueryExecutor = "Open in Query Executor";
        public const string OpenInQueryExecutorDescription = "Open the change script in a query editor";

        // ---- the apply dialog ----
        public const string ApplyDialogTitle = "Apply Changes";
        public const string ApplyDialogIntro = "This script will run against the database:";
        public const string Apply = "Apply";
        public const string DryRun = "Dry Run";
        public const string Cancel = "Cancel";
        public const string DryRunOption = "Dry run: run the script in a transaction and roll it back";
        public const string DryRunPanelsNotShown = "A dry run changes nothing; the table stays as it is.";
        public const string NotCheckedAcknowledgement = "I understand this script was not checked against the database";
        public const string TickNotCheckedGate = "Tick the box above to apply an unchecked script.";
        public const string TypeToConfirmDropPrefix = "Type the name to confirm the drop: ";
        public const string RetypePrompt = "Type the name here";
        public const string RetypeToEnableApply = "Type the name exactly to enable Apply.";
        public const string ScriptFontFamily = "Consolas";
        public const string EmphasisFontFamily = "Segoe UI";
    }
}
