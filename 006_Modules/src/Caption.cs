namespace TalnoTo.Modules.Navigator
{
    /// <summary>
    /// The navigator view's texts, control names and grid field names: a grid FieldName is the
    /// property of the row class it shows, a tab name is the one NavDetailTabs lists, a page name
    /// is TabPrefix + its tab name.
    /// </summary>
    internal static class Caption
    {
        // --- tabs: the names NavDetailTabs lists; a page's Name is TabPrefix + its tab name ---
        public static readonly string[] TabPrefix = { "tab" };
        public static readonly string[] Columns = { "Columns" };
        public static readonly string[] Keys = { "Keys" };
        public static readonly string[] Indexes = { "Indexes" };
        public static readonly string[] Checks = { "Checks" };
        public static readonly string[] Triggers = { "Triggers" };
        public static readonly string[] Parameters = { "Arguments" };
        public static readonly string[] Properties = { "General" };
        public static readonly string[] Target = { "Target" };
        public static readonly string[] Source = { "Source" };
        public static readonly string[] ColumnsPageName = { "tabColumns" };
        public static readonly string[] KeysPageName = { "tabKeys" };
        public static readonly string[] IndexesPageName = { "tabIndexes" };
        public static readonly string[] ChecksPageName = { "tabChecks" };
        public static readonly string[] TriggersPageName = { "tabTriggers" };
        public static readonly string[] ParametersPageName = { "tabArguments" };
        public static readonly string[] PropertiesPageName = { "tabGeneral" };
        public static readonly string[] SourcePageName = { "tabSource" };

        // --- grid columns: FieldName = the Detail* property shown ---
        public static readonly string[] NameHeader = { "Name" };
        public static readonly string[] Type = { "Type" };
        public static readonly string[] KindHeader = { "Kind" };
        public static readonly string[] Description = { "Description" };
        public static readonly string[] ColumnsCol2 = { "Null" };
        public static readonly string[] ColumnsCol3 = { "PK" };
        public static readonly string[] ColumnsCol3Field = { "PrimaryKey" };
        public static readonly string[] ColumnsCol4 = { "References" };
        public static readonly string[] ColumnsCol4Field = { "ForeignKey" };
        public static readonly string[] ColumnsCol5 = { "Default" };
        public static readonly string[] ColumnsCol6 = { "Computed" };
        public static readonly string[] KeysCol3 = { "References" };
        public static readonly string[] KeysCol4 = { "On delete" };
        public static readonly string[] KeysCol4Field = { "OnDelete" };
        public static readonly string[] KeysCol5 = { "On update" };
        public static readonly string[] KeysCol5Field = { "OnUpdate" };
        public static readonly string[] IndexesCol1 = { "Unique" };
        public static readonly string[] IndexesCol3 = { "Included" };
        public static readonly string[] IndexesCol4 = { "Filter" };
        public static readonly string[] IndexesCol5 = { "Method" };
        public static readonly string[] ChecksCol1 = { "Expression" };
        public static readonly string[] TriggersCol1 = { "Timing" };
        public static readonly string[] TriggersCol2 = { "Events" };
        public static readonly string[] TriggersCol3 = { "State" };
        public static readonly string[] ParametersCol0 = { "#" };
        public static readonly string[] ParametersCol0Field = { "Position" };
        public static readonly string[] ParametersCol2 = { "Direction" };
        public static readonly string[] PropertiesCol1 = { "Value" };
        public static readonly string[] TreeColumnField = { "DisplayText" };

        // --- control names ---
        public static readonly string[] ViewName = { "NavigatorView" };
        public static readonly string[] SplitName = { "split" };
        public static readonly string[] SplitPanel1Text = { "Objects" };
        public static readonly string[] SplitPanel2Text = { "Details" };
        public static readonly string[] TreePanelName = { "treePanel" };
        public static readonly string[] TreeName = { "tree" };
        public static readonly string[] TreeColumnName = { "nameColumn" };
        public static readonly string[] LoadingPanelName = { "loadingPanel" };
        public static readonly string[] StateGroupName = { "stateGroup" };
        public static readonly string[] StateReadingName = { "stateReading" };
        public static readonly string[] StateMessageName = { "stateMessage" };
        public static readonly string[] StateCancelName = { "stateCancel" };
        public static readonly string[] StateRetryName = { "stateRetry" };
        public static readonly string[] SpinnerName = { "expansionSpinner" };
        public static readonly string[] BannerName = { "banner" };
        public static readonly string[] BannerNoteName = { "bannerNote" };
        public static readonly string[] BannerCancelName = { "bannerCancel" };
        public static readonly string[] FilterPanelName = { "filterPanel" };
        public static readonly string[] FilterBoxName = { "filterBox" };
        public static readonly string[] RefreshName = { "refresh" };
        public static readonly string[] SystemTickName = { "systemTick" };
        public static readonly string[] EmptyDetailName = { "emptyDetail" };
        public static readonly string[] DetailHeaderName = { "detailHeader" };
        public static readonly string[] DetailTitleName = { "detailTitle" };
        public static readonly string[] DetailInfoName = { "detailInfo" };
        public static readonly string[] ExactCountName = { "exactCount" };
        public static readonly string[] OpenName = { "openButton" };
        public static readonly string[] SelectName = { "selectButton" };
        public static readonly string[] DesignName = { "designButton" };
        public static readonly string[] DescriptionsLabelName = { "descriptionsLabel" };
        public static readonly string[] DetailTabsName = { "detailTabs" };
        public static readonly string[] ColumnsGridName = { "columnsGrid" };
        public static readonly string[] ColumnsViewName = { "columnsView" };
        public static readonly string[] ColumnsCol0Name = { "columnsName" };
        public static readonly string[] ColumnsCol1Name = { "columnsType" };
        public static readonly string[] ColumnsCol2Name = { "columnsNull" };
        public static readonly string[] ColumnsCol3Name = { "columnsPrimaryKey" };
        public static readonly string[] ColumnsCol4Name = { "columnsForeignKey" };
        public static readonly string[] ColumnsCol5Name = { "columnsDefault" };
        public static readonly string[] ColumnsCol6Name = { "columnsComputed" };
        public static readonly string[] DescriptionColumnName = { "columnsDescription" };
        public static readonly string[] KeysGridName = { "keysGrid" };
        public static readonly string[] KeysViewName = { "keysView" };
        public static readonly string[] KeysCol0Name = { "keysName" };
        public static readonly string[] KeysCol1Name = { "keysKind" };
        public static readonly string[] KeysCol2Name = { "keysColumns" };
        public static readonly string[] KeysCol3Name = { "keysReferences" };
        public static readonly string[] KeysCol4Name = { "keysOnDelete" };
        public static readonly string[] KeysCol5Name = { "keysOnUpdate" };
        public static readonly string[] IndexesGridName = { "indexesGrid" };
        public static readonly string[] IndexesViewName = { "indexesView" };
        public static readonly string[] IndexesCol0Name = { "indexesName" };
        public static readonly string[] IndexesCol1Name = { "indexesUnique" };
        public static readonly string[] IndexesCol2Name = { "indexesColumns" };
        public static readonly string[] IndexesCol3Name = { "indexesIncluded" };
        public static readonly string[] IndexesCol4Name = { "indexesFilter" };
        public static readonly string[] IndexesCol5Name = { "indexesMethod" };
        public static readonly string[] ChecksGridName = { "checksGrid" };
        public static readonly string[] ChecksViewName = { "checksView" };
        public static readonly string[] ChecksCol0Name = { "checksName" };
        public static readonly string[] ChecksCol1Name = { "checksExpression" };
        public static readonly string[] TriggersGridName = { "triggersGrid" };
        public static readonly string[] TriggersViewName = { "triggersView" };
        public static readonly string[] TriggersCol0Name = { "triggersName" };
        public static readonly string[] TriggersCol1Name = { "triggersTiming" };
        public static readonly string[] TriggersCol2Name = { "triggersEvents" };
        public static readonly string[] TriggersCol3Name = { "triggersState" };
        public static readonly string[] ParametersGridName = { "argumentsGrid" };
        public static readonly string[] ParametersViewName = { "argumentsView" };
        public static readonly string[] ParametersCol0Name = { "argumentsPosition" };
        public static readonly string[] ParametersCol1Name = { "argumentsName" };
        public static readonly string[] ParametersCol2Name = { "argumentsDirection" };
        public static readonly string[] ParametersCol3Name = { "argumentsType" };
        public static readonly string[] ParametersCol4Name = { "argumentsDefault" };
        public static readonly string[] PropertiesGridName = { "generalGrid" };
        public static readonly string[] PropertiesViewName = { "generalView" };
        public static readonly string[] PropertiesCol0Name = { "generalName" };
        public static readonly string[] PropertiesCol1Name = { "generalValue" };
        public static readonly string[] SourcePanelName = { "sourcePanel" };
        public static readonly string[] SourceMemoName = { "sourceMemo" };
        public static readonly string[] TitleFont = { "Tahoma" };

        // --- state panel, banner and status line ---
        public static readonly string[] NotConnected = { "Not connected" };
        public static readonly string[] NoConnection = { "No connection. Pick a connection to browse its objects." };
        public static readonly string[] ReadFailed = { "The objects could not be read: " };
        public static readonly string[] ReadingDatabase = { " - reading the database..." };
        public static readonly string[] ReadingMetadata = { "Reading the database objects..." };
        public static readonly string[] ReadingDefault = { "Reading" };
        public static readonly string[] ReadingSystemObjects = { "Reading the system objects..." };
        public static readonly string[] Reading = { "Refreshing the objects..." };
        public static readonly string[] RefreshingStep = { "Refreshing: " };
        public static readonly string[] StateReadingCaption = { "Please wait" };
        public static readonly string[] StateMessageText = { "" };
        public static readonly string[] Cancel = { "Cancel" };
        public static readonly string[] Retry = { "Retry" };
        public static readonly string[] NoObjects = { "This database has no objects yet." };
        public static readonly string[] NoMatch = { "No object matches \u201C" };
        public static readonly string[] NoMatchClose = { "\u201D." };
        public static readonly string[] Separator = { " - " };
        public static readonly string[] ParenOpen = { " (" };
        public static readonly string[] ParenClose = { ")" };
        public static readonly string[] PercentClose = { "%)" };
        public static readonly string[] Dot = { "." };
        public static readonly string[] CountFormat = { "N0" };

        // --- filter bar ---
        public static readonly string[] RefreshTip = { "Refresh the objects" };
        public static readonly string[] SystemTickCaption = { "System" };
        public static readonly string[] SystemTickTip = { "Show the database's system objects" };

        // --- expansion spinner ---
        public static readonly string[] SpinnerCaption = { "Expanding" };
        public static readonly string[] SpinnerDescription = { "" };
        public static readonly string[] Expanding = { "Expanding " };
        public static readonly string[] SpinnerObjects = { " objects" };
        public static readonly string[] SpinnerSeparator = { ": " };

        // --- menu ---
        public static readonly string[] ShortcutSeparator = { "\t" };
        public static readonly string[] OpenCommand = { "navigator.open" };
        public static readonly string[] SelectCommand = { "navigator.select" };
        public static readonly string[] DesignCommand = { "navigator.design" };
        public static readonly string[] RefreshCommand = { "navigator.refresh" };
        public static readonly string[] DeleteCommand = { "navigator.delete" };
        public static readonly string[] HostName = { "Navigator" };

        // --- detail header ---
        public static readonly string[] NoSelection = { "Select an object to see its details." };
        public static readonly string[] ColumnPrefix = { "Column: " };
        public static readonly string[] OnTable = { "on " };
        public static readonly string[] Table = { "Table" };
        public static readonly string[] View = { "View" };
        public static readonly string[] MaterializedSubtype = { "materialized" };
        public static readonly string[] MaterializedView = { "Materialized view" };
        public static readonly string[] Materialized = { "Materialized view" };
        public static readonly string[] Procedure = { "Procedure" };
        public static readonly string[] Function = { "Function" };
        public static readonly string[] Sequence = { "Sequence" };
        public static readonly string[] Synonym = { "Synonym" };
        public static readonly string[] Trigger = { "Trigger" };
        public static readonly string[] Open = { "Open" };
        public static readonly string[] OpenTip = { "Open the object in a query editor" };
        public static readonly string[] Select = { "Select rows" };
        public static readonly string[] SelectTip = { "Run a query selecting the first rows" };
        public static readonly string[] Design = { "Edit in Table Designer" };
        public static readonly string[] DesignTip = { "Open the table in the Table Designer" };
        public static readonly string[] DescriptionsLabelText = { "Reading descriptions..." };

        // --- exact row count ---
        public static readonly string[] CountExact = { "Count rows" };
        public static readonly string[] StopCounting = { "Stop counting" };
        public static readonly string[] ExactCountTip = { "Count the table's rows exactly" };
        public static readonly string[] CountSelect = { "SELECT COUNT(*) FROM " };
        public static readonly string[] CountStopped = { "The row count was stopped." };
        public static readonly string[] CountFailedPrefix = { "The rows of " };
        public static readonly string[] CountFailedSeparator = { " could not be counted: " };

        // --- reveal and drag ---
        public static readonly string[] NotInNavigator = { " is not in the Navigator." };
        public static readonly string[] DragFormat = { NavigatorView.ObjectNameFormat };
        public static readonly string[] DragFailed = { "The name could not be dragged: " };

        // --- source tab ---
        public static readonly string[] LoadingScript = { "-- Reading the definition of " };
        public static readonly string[] LoadingScriptEnd = { "..." };
        public static readonly string[] NoScript = { "-- No definition is available for " };
        public static readonly string[] ScriptFailed = { "-- The definition of " };
        public static readonly string[] ScriptFailedSeparator = { " could not be read: " };
        public static readonly string[] ScriptCancelled = { "the read was cancelled" };
        public static readonly string[] ScriptTooLong = { "-- The definition of " };
        public static readonly string[] ScriptTooLongSize = { " is too long to show here (" };
        public static readonly string[] ScriptTooLongEnd = { " characters): open it in a query editor." };
        public static readonly string[] WindowsBreak = { "\r\n" };
        public static readonly string[] LineBreak = { "\n" };
        public static readonly string[] EditorFailed = { "Navigator: the source editor could not be created: " };
        public static readonly string[] NoEditor = { "no editor" };
        public static readonly string[] InfoHandle = { " handle=" };
        public static readonly string[] InfoVisible = { " visible=" };
        public static readonly string[] InfoParent = { " parentVisible=" };
        public static readonly string[] InfoLength = { " length=" };
    }
}
