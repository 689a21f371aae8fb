namespace App.Resources
{
    // The Search module's texts: control names and captions, grid field names, setting keys,
    // the session-state keys, messages and shortcuts. No file of the first commit declares this
    // table, so it is a plain class whose members return their texts (DESIGN §5).
    internal static class StringTable
    {
        public static string Text1() { return "Nav+"; }
        public static string Text17() { return "Escape"; }
        public static string Text18() { return "ezsql.search.open"; }
        public static string Text21() { return "Enter"; }
        public static string Text22() { return "ezsql.search.details"; }
        public static string Text26() { return "ezsql.search.design"; }
        public static string Text29() { return "Ctrl+Shift+C"; }
        public static string Text30() { return "ezsql.search.copyName"; }
        public static string Text33() { return "Ctrl+Shift+T"; }
        public static string Text34() { return "ezsql.search.locate"; }
        public static string Text37() { return "Ctrl+Shift+V"; }
        public static string Text46() { return "waitMs"; }
        public static string Text49() { return "includeSystemObjects"; }
        public static string Text52() { return "maxResults"; }
        public static string Text54() { return "codeProcedures"; }
        public static string Text57() { return "codeFunctions"; }
        public static string Text59() { return "codeViews"; }
        public static string Text61() { return "codeTriggers"; }
        public static string Text63() { return "parallelReads"; }
        public static string Text65() { return "maxDefinitionKb"; }
        public static string Text67() { return "cacheMb"; }
        public static string Text69() { return "regexSeconds"; }
        public static string Text71() { return "How long the search box waits after the last keystroke before it searches."; }
        public static string Text72() { return "Lists system tables and views too; their definitions are read the first time they are needed."; }
        public static string Text73() { return "The most objects one search lists; a search that finds more says where it stopped."; }
        public static string Text74() { return "Search the code of stored procedures."; }
        public static string Text75() { return "Search the code of functions."; }
        public static string Text76() { return "Search the definitions of views."; }
        public static string Text77() { return "Search the code of triggers."; }
        public static string Text78() { return "How many object definitions a code search reads at the same time."; }
        public static string Text79() { return "A definition longer than this is searched only up to this size."; }
        public static string Text80() { return "Memory kept for definitions already read, so that a repeated code search does not read them again."; }
        public static string Text81() { return "How long a regular expression may run on one text before the search gives up on it."; }
        public static string Text87() { return "#"; }
        public static string Text91() { return " (system)"; }
        public static string Text92() { return "max"; }
        public static string Text93() { return ","; }
        public static string Text94() { return "Formula"; }
        public static string Text95() { return "\u25ba"; }
        public static string Text96() { return "No"; }
        public static string Text97() { return "Yes"; }
        public static string Text98() { return "implicit"; }
        public static string Text99() { return "return"; }
        public static string Text100() { return "out"; }
        public static string Text101() { return "in"; }
        public static string Text102() { return "Search object names, columns, parameters and code"; }
        public static string Text103() { return "No connection"; }
        public static string Text104() { return " \u00b7 "; }
        public static string Text105() { return " \u00b7 loading the catalog\u2026"; }
        public static string Text106() { return "N0"; }
        public static string Text107() { return " matches"; }
        public static string Text108() { return " match"; }
        public static string Text109() { return "Reloading the catalog; the results may be out of date."; }
        public static string Text110() { return "Reading the database catalog\u2026"; }
        public static string Text111() { return "Reading the system object definitions\u2026"; }
        public static string Text112() { return "No connection. Choose a connection to search its objects."; }
        public static string Text113() { return "The catalog could not be read: "; }
        public static string Text114() { return "(all schemas)"; }
        public static string Text115() { return "Searched in "; }
        public static string Text116() { return " ms"; }
        public static string Text117() { return "Showing the first "; }
        public static string Text118() { return " objects; choose a type or schema to see the rest."; }
        public static string Text119() { return "Listing "; }
        public static string Text120() { return "+"; }
        public static string Text121() { return " objects"; }
        public static string Text122() { return "No objects of this type and schema."; }
        public static string Text123() { return "Tick at least one of Names, Columns, Parameters or Code."; }
        public static string Text124() { return "Invalid pattern: "; }
        public static string Text125() { return "Press Enter or Search to search the code too."; }
        public static string Text126() { return "Stopped at "; }
        public static string Text127() { return " results; refine the search to see the rest."; }
        public static string Text128() { return "names"; }
        public static string Text129() { return "columns"; }
        public static string Text130() { return "parameters"; }
        public static string Text131() { return "code"; }
        public static string Text132() { return "No matches."; }
        public static string Text133() { return "No matches in "; }
        public static string Text134() { return ", "; }
        public static string Text135() { return "."; }
        public static string Text136() { return "No procedures, functions, views or triggers to search (see the code search settings)."; }
        public static string Text137() { return "% of "; }
        public static string Text138() { return " definitions"; }
        public static string Text139() { return "The code search failed; see the log."; }
        public static string Text140() { return "Code search failed: "; }
        public static string Text141() { return "Stopped at "; }
        public static string Text142() { return " results"; }
        public static string Text143() { return "lblBanner"; }
        public static string Text144() { return "btnBannerCancel"; }
        public static string Text145() { return "Cancel"; }
        public static string Text146() { return "pnlBanner"; }
        public static string Text147() { return "ppLoading"; }
        public static string Text148() { return "Loading the catalog"; }
        public static string Text149() { return "lblState"; }
        public static string Text150() { return "btnCancel"; }
        public static string Text151() { return "btnRetry"; }
        public static string Text152() { return "Retry"; }
        public static string Text153() { return "pnlState"; }
        public static string Text154() { return "pnlStateHost"; }
        public static string Text155() { return "txtSearch"; }
        public static string Text156() { return "btnSearch"; }
        public static string Text157() { return "Search"; }
        public static string Text158() { return "lblElapsed"; }
        public static string Text159() { return ""; }
        public static string Text160() { return "flSearch"; }
        public static string Text161() { return "lblHint"; }
        public static string Text162() { return "Search in:"; }
        public static string Text163() { return "chkName"; }
        public static string Text164() { return "Names"; }
        public static string Text165() { return "chkColumn"; }
        public static string Text166() { return "Columns"; }
        public static string Text167() { return "chkParameter"; }
        public static string Text168() { return "Parameters"; }
        public static string Text169() { return "chkCode"; }
        public static string Text170() { return "Code"; }
        public static string Text171() { return "pbCode"; }
        public static string Text172() { return "lblCodeProgress"; }
        public static string Text173() { return "flMatch"; }
        public static string Text174() { return "lblMatch"; }
        public static string Text175() { return "Match:"; }
        public static string Text176() { return "chkWholeWord"; }
        public static string Text177() { return "Whole word"; }
        public static string Text178() { return "chkMatchCase"; }
        public static string Text179() { return "Match case"; }
        public static string Text180() { return "chkWildcards"; }
        public static string Text181() { return "Wildcards"; }
        public static string Text182() { return "chkRegex"; }
        public static string Text183() { return "Regular expression"; }
        public static string Text184() { return "lblType"; }
        public static string Text185() { return "Type:"; }
        public static string Text186() { return "cbKind"; }
        public static string Text187() { return "lblSchema"; }
        public static string Text188() { return "Schema:"; }
        public static string Text189() { return "cbSchema"; }
        public static string Text190() { return "chkSystem"; }
        public static string Text191() { return "System objects"; }
        public static string Text192() { return "flFoot"; }
        public static string Text193() { return "lblError"; }
        public static string Text194() { return "lblSummary"; }
        public static string Text195() { return "Segoe UI"; }
        public static string Text196() { return "No search yet."; }
        public static string Text197() { return "flScope"; }
        public static string Text198() { return "tlControls"; }
        public static string Text199() { return "pnlControls"; }
        public static string Text200() { return " "; }
        public static string Text201() { return "KindIcon"; }
        public static string Text202() { return "gcIcon"; }
        public static string Text203() { return "Object"; }
        public static string Text204() { return "Display"; }
        public static string Text205() { return "gcName"; }
        public static string Text206() { return "Type"; }
        public static string Text207() { return "KindText"; }
        public static string Text208() { return "gcSchema"; }
        public static string Text209() { return "Found in"; }
        public static string Text210() { return "MatchedIn"; }
        public static string Text211() { return "gcType"; }
        public static string Text212() { return "Match"; }
        public static string Text213() { return "MatchText"; }
        public static string Text214() { return "gcMatch"; }
        public static string Text215() { return "repoIcon"; }
        public static string Text216() { return "rvResults"; }
        public static string Text217() { return "results"; }
        public static string Text218() { return "lblNote"; }
        public static string Text219() { return "lblDetailName"; }
        public static string Text220() { return "lblDetailInfo"; }
        public static string Text221() { return "Select a result to see its details."; }
        public static string Text222() { return "dtHead"; }
        public static string Text223() { return "Marker"; }
        public static string Text224() { return "gcColMark"; }
        public static string Text225() { return "Name"; }
        public static string Text226() { return "gcColName"; }
        public static string Text227() { return "Datatype"; }
        public static string Text228() { return "gcColType"; }
        public static string Text229() { return "Nullable"; }
        public static string Text230() { return "gcColNull"; }
        public static string Text231() { return "PKey"; }
        public static string Text232() { return "gcColPk"; }
        public static string Text233() { return "FKey"; }
        public static string Text234() { return "gcColFk"; }
        public static string Text235() { return "Length"; }
        public static string Text236() { return "gcColDefault"; }
        public static string Text237() { return "Computed"; }
        public static string Text238() { return "gcColAi"; }
        public static string Text239() { return "gcColComment"; }
        public static string Text240() { return "Default"; }
        public static string Text241() { return "gcColMatch"; }
        public static string Text242() { return "rvColumns"; }
        public static string Text243() { return "dtColumns"; }
        public static string Text244() { return "gcParamMark"; }
        public static string Text245() { return "Position"; }
        public static string Text246() { return "gcParamDir"; }
        public static string Text247() { return "gcParamName"; }
        public static string Text248() { return "gcParamType"; }
        public static string Text249() { return "Direction"; }
        public static string Text250() { return "gcParamDefault"; }
        public static string Text251() { return "gcParamMatch"; }
        public static string Text252() { return "rvParameters"; }
        public static string Text253() { return "dtParameters"; }
        public static string Text254() { return "tpColumns"; }
        public static string Text255() { return "Columns"; }
        public static string Text256() { return "tpParameters"; }
        public static string Text257() { return "Parameters"; }
        public static string Text258() { return "pnlScriptAction"; }
        public static string Text259() { return "btnFormat"; }
        public static string Text260() { return "Format"; }
        public static string Text261() { return "Lay the script out for reading; the object itself is not changed."; }
        public static string Text262() { return "lblScriptHits"; }
        public static string Text263() { return "scriptView"; }
        public static string Text264() { return "Consolas"; }
        public static string Text265() { return "pcScript"; }
        public static string Text266() { return "tpScript"; }
        public static string Text267() { return "Script"; }
        public static string Text268() { return "bottomTabs"; }
        public static string Text269() { return "scResults"; }
        public static string Text270() { return "Results"; }
        public static string Text271() { return "Details"; }
        public static string Text272() { return "SearchView"; }
        public static string Text273() { return " \u2014 found in "; }
        public static string Text274() { return "\r\n"; }
        public static string Text275() { return "\n"; }
        public static string Text276() { return "The SQL editor could not be created: "; }
        public static string Text277() { return "-- Reading the definition of "; }
        public static string Text278() { return "\u2026"; }
        public static string Text279() { return "-- The definition of "; }
        public static string Text280() { return " could not be read: "; }
        public static string Text281() { return "-- No definition for "; }
        public static string Text282() { return "."; }
        public static string Text283() { return ": the database keeps no CREATE text for a table."; }
        public static string Text284() { return "Match "; }
        public static string Text285() { return " of "; }
        public static string Text286() { return " (F3 / Shift+F3)"; }
        public static string Text287() { return " hits"; }
        public static string Text288() { return " hit"; }
        public static string Text289() { return " in the script; F3 goes to the next"; }
        public static string Text290() { return "The regular expression took too long on this script."; }
        public static string Text291() { return "Highlighting the matches failed: "; }
        public static string Text292() { return "tsql"; }
        public static string Text293() { return "Could not format: "; }
        public static string Text294() { return "Formatting failed: "; }
        public static string Text295() { return "The script could not be formatted safely; it is shown as it is."; }
        public static string Text296() { return "Parts of the script were left as they were."; }
        public static string Text297() { return "Original"; }
        public static string Text298() { return "layout.split"; }
        public static string Text299() { return "\t"; }
        public static string Text300() { return "version=1"; }
        public static string Text301() { return "text="; }
        public static string Text302() { return "in="; }
        public static string Text303() { return "match="; }
        public static string Text304() { return "w"; }
        public static string Text305() { return "c"; }
        public static string Text306() { return "*"; }
        public static string Text307() { return "r"; }
        public static string Text308() { return "kind="; }
        public static string Text309() { return "schema="; }
        public static string Text310() { return "version"; }
        public static string Text311() { return "text"; }
        public static string Text312() { return "match"; }
        public static string Text313() { return "kind"; }
        public static string Text314() { return "schema"; }
        public static string Text315() { return "1"; }
        public static string Text316() { return "The saved search could not be restored: "; }
        public static string Text317() { return "\\"; }
        public static string Text318() { return "\\\\"; }
        public static string Text319() { return "\\n"; }
        public static string Text320() { return "\r"; }
        public static string Text321() { return "\\r"; }
        public static string Text322() { return "\t"; }
        public static string Text323() { return "\\t"; }
        public static string Text324() { return "All objects"; }
        public static string Text325() { return "Tables"; }
        public static string Text326() { return "Views"; }
        public static string Text327() { return "Procedures"; }
        public static string Text328() { return "Functions"; }
        public static string Text329() { return "Triggers"; }
        public static string Text330() { return "Sequences"; }
        public static string Text331() { return "Synonyms"; }
        public static string Text332() { return "Types"; }
        public static string Text335() { return "The definition could not be read."; }
        public static string Text336() { return "Reading the catalog"; }
        public static string Text337() { return " ("; }
        public static string Text338() { return "%)"; }
        public static string Text339() { return "Reloading the catalog: "; }
        public static string Text340() { return "computed_expression"; }
    }
}
