// A string holder: the designer's texts,
// control names, grid field names (the properties of ColumnRow, ItemRow and CheckRow), the option
// keys and risk codes that TalnoTo.SchemaModel reads, and the settings key of the check delay.
// Each text is written from its use.
internal static class OptionCatalog
{
    internal static class UiStrings
    {
        public static string AddIndex() { return "Add Index"; }
        public static string AddKeyColumn() { return "Tick at least one column."; }
        public static string AppliedPrefix() { return "Applied "; }
        public static string AppliedTo() { return " to "; }
        public static string ApplyCancelled() { return "Apply was cancelled."; }
        public static string AtLeastPrefix() { return "about "; }
        public static string AutoIncrementOption() { return "autoincrement"; }
        public static string ay() { return "scriptDelayMs"; }
        public static string BQ() { return "hintLabel"; }
        public static string Bq() { return "Segoe UI"; }
        public static string bq() { return "Name:"; }
        public static string bs() { return "outerSplit"; }
        public static string bT() { return "Panel1"; }
        public static string bt() { return "Panel2"; }
        public static string BW() { return "previewButton"; }
        public static string Bx() { return "Cancel"; }
        public static string ByteKeyword() { return "BYTE"; }
        public static string ByteSuffix() { return " BYTE"; }
        public static string CancelledPrefix() { return "Apply was cancelled after "; }
        public static string CancelledRolledBack() { return "Apply was cancelled; nothing was changed."; }
        public static string CancelledSuffix() { return " statements had run."; }
        public static string CC() { return "Retry"; }
        public static string Cc() { return "Choose a table to open, or start a new one."; }
        public static string CD() { return "(no connection)"; }
        public static string Cd() { return "Start value and increment, as start,increment"; }
        public static string CE() { return "Start value of the numbering"; }
        public static string Ce() { return "The table name"; }
        public static string CF() { return "The table name. "; }
        public static string Cf() { return "The column name"; }
        public static string CG() { return "Stored on disk rather than computed when read"; }
        public static string Cg() { return "A description of the column"; }
        public static string CH() { return "Move the selected column up (Alt+Up)"; }
        public static string Ch() { return "Move the selected column down (Alt+Down)"; }
        public static string ChangedTabSuffix() { return " *"; }
        public static string CharacterTypeName() { return "VARCHAR2"; }
        public static string CharKeyword() { return "CHAR"; }
        public static string CharSuffix() { return " CHAR"; }
        public static string CheckTimedOut() { return "The check took too long and was stopped."; }
        public static string Cl() { return "Foreign Keys"; }
        public static string cL() { return "Reload"; }
        public static string CM() { return "Indexes"; }
        public static string Cm() { return "Uniques and Checks"; }
        public static string Cm_Dlg_Button_Cancel() { return "Cancel"; }
        public static string cO() { return "..."; }
        public static string ColumnBaseName() { return "column"; }
        public static string ColumnSeparator() { return ", "; }
        public static string ColumnSingular() { return " column"; }
        public static string ColumnsPlural() { return " columns"; }
        public static string Comma() { return ","; }
        public static string CountFormat() { return "N0"; }
        public static string CountTimedOut() { return "Counting the rows took too long."; }
        public static string Cy() { return "Open in Query Executor"; }
        public static string cY() { return "loadingPanel"; }
        public static string cy() { return "stateLabel"; }
        public static string cZ() { return "retryButton"; }
        public static string cz() { return "Retry"; }
        public static string DA() { return "cancelButton"; }
        public static string Da() { return "Stop reading the table"; }
        public static string dA() { return "SeedIncrement"; }
        public static string da() { return "identityColumn"; }
        public static string DatabaseIssueCode() { return "DATABASE"; }
        public static string DB() { return "readyPanel"; }
        public static string Db() { return "headerPanel"; }
        public static string dB() { return "Always"; }
        public static string db() { return "generationColumn"; }
        public static string DboSchema() { return "dbo"; }
        public static string DC() { return "schemaLabel"; }
        public static string Dc() { return "Schema:"; }
        public static string dC() { return "Generated always: values cannot be given by hand"; }
        public static string dc() { return "Unsigned"; }
        public static string DD() { return "schemaCombo"; }
        public static string Dd() { return "The schema the table belongs to"; }
        public static string dD() { return "unsignedColumn"; }
        public static string dd() { return "Only zero and positive numbers"; }
        public static string DE() { return "nameLabel"; }
        public static string De() { return "nameEdit"; }
        public static string dE() { return "Default"; }
        public static string de() { return "primaryKeyColumn"; }
        public static string DetailClose() { return ")"; }
        public static string DetailOpen() { return " ("; }
        public static string DF() { return "refreshButton"; }
        public static string Df() { return "Refresh"; }
        public static string dF() { return "The value a new row gets when none is given"; }
        public static string df() { return "Computed"; }
        public static string DG() { return "Read the table again from the database, keeping your edits"; }
        public static string Dg() { return "innerSplit"; }
        public static string dG() { return "autoIncrementColumn"; }
        public static string dg() { return "An expression that computes the value"; }
        public static string DH() { return "columnNotePanel"; }
        public static string Dh() { return "addColumnButton"; }
        public static string dH() { return "Stored"; }
        public static string dh() { return "Persisted"; }
        public static string DI() { return "Add Column"; }
        public static string Di() { return "Add a column (Ctrl+Insert)"; }
        public static string dI() { return "generatedKindColumn"; }
        public static string di() { return "Stored on disk rather than computed when read"; }
        public static string DJ() { return "deleteColumnButton"; }
        public static string Dj() { return "Delete"; }
        public static string dJ() { return "Description"; }
        public static string dj() { return "descriptionColumn"; }
        public static string DK() { return "Delete the selected column (Ctrl+Delete)"; }
        public static string Dk() { return "columnNoteLabel"; }
        public static string dK() { return "typeEditor"; }
        public static string dk() { return "textEditor"; }
        public static string DL() { return ""; }
        public static string Dl() { return "moveUpButton"; }
        public static string dL() { return "checkEditor"; }
        public static string dl() { return "detailTabs"; }
        public static string Dlg_Common_Dash() { return "-"; }
        public static string Dlg_Common_Label_Name() { return "Name:"; }
        public static string Dlg_Common_Label_Name_Name() { return "lblName"; }
        public static string Dlg_Common_OK() { return "OK"; }
        public static string DM() { return "Move Up"; }
        public static string Dm() { return "moveDownButton"; }
        public static string dM() { return "generalTab"; }
        public static string dm() { return "columnsTab"; }
        public static string DN() { return "Move Down"; }
        public static string Dn() { return "undoDeleteButton"; }
        public static string dN() { return "indexesTab"; }
        public static string dn() { return "checksTab"; }
        public static string DO() { return "Undo Delete"; }
        public static string Do() { return "Bring back the last deleted column"; }
        public static string dO() { return "Description"; }
        public static string Dot() { return "."; }
        public static string DP() { return "columnsGrid"; }
        public static string Dp() { return "columnsView"; }
        public static string dP() { return "Table description:"; }
        public static string @do() { return "captionLabel"; }
        public static string dp() { return "descriptionEdit"; }
        public static string DQ() { return "Name"; }
        public static string Dq() { return "nameColumn"; }
        public static string dQ() { return "A description of the table"; }
        public static string dq() { return "descriptionStatusLabel"; }
        public static string DR() { return "Type"; }
        public static string Dr() { return "TypeName"; }
        public static string dR() { return "indexesGrid"; }
        public static string dr() { return "foreignKeysView"; }
        public static string DS() { return "typeColumn"; }
        public static string Ds() { return "Size"; }
        public static string dS() { return "indexNameColumn"; }
        public static string ds() { return "Columns"; }
        public static string DT() { return "collationColumn"; }
        public static string Dt() { return "Length, precision and scale, or the values of an enum"; }
        public static string dT() { return "indexColumnsColumn"; }
        public static string dt() { return "References"; }
        public static string DU() { return "Null"; }
        public static string Du() { return "Nullable"; }
        public static string dU() { return "Reference"; }
        public static string du() { return "indexUniqueColumn"; }
        public static string DV() { return "lengthColumn"; }
        public static string Dv() { return "Whether the column may hold no value"; }
        public static string dV() { return "On Delete"; }
        public static string dv() { return "OnDelete"; }
        public static string DW() { return "PK"; }
        public static string Dw() { return "PrimaryKey"; }
        public static string dW() { return "indexTypeColumn"; }
        public static string dw() { return "On Update"; }
        public static string DX() { return "scaleColumn"; }
        public static string Dx() { return "Part of the primary key"; }
        public static string dX() { return "OnUpdate"; }
        public static string dx() { return "indexNoteColumn"; }
        public static string DY() { return "Identity"; }
        public static string Dy() { return "nullableColumn"; }
        public static string dY() { return "Options"; }
        public static string dy() { return "indexActionColumn"; }
        public static string DZ() { return "The database numbers the rows itself"; }
        public static string Dz() { return "Seed, increment"; }
        public static string dZ() { return "The item's further options"; }
        public static string dz() { return "indexesPanel"; }
        public static string EA() { return "addIndexButton"; }
        public static string Ea() { return "Add"; }
        public static string eA() { return "Add"; }
        public static string ea() { return "Add a check"; }
        public static string EB() { return "Add a foreign key"; }
        public static string Eb() { return "deleteIndexButton"; }
        public static string eB() { return "deleteTriggerButton"; }
        public static string eb() { return "Delete the selected check"; }
        public static string EC() { return "Edit"; }
        public static string Ec() { return "Edit the selected foreign key"; }
        public static string eC() { return "lowerSplit"; }
        public static string ec() { return "footerPanel"; }
        public static string ED() { return "editIndexButton"; }
        public static string Ed() { return "Delete the selected foreign key"; }
        public static string eD() { return "footerLabel"; }
        public static string ed() { return "Script"; }
        public static string EditIndex() { return "Edit Index"; }
        public static string EE() { return "checksGrid"; }
        public static string Ee() { return "checksView"; }
        public static string eE() { return "notesPanel"; }
        public static string ee() { return "notesLabel"; }
        public static string EF() { return "checkNameColumn"; }
        public static string Ef() { return "Unique"; }
        public static string eF() { return ""; }
        public static string ef() { return "optionCheck"; }
        public static string EG() { return "checkExpressionColumn"; }
        public static string Eg() { return "Columns"; }
        public static string eG() { return "I understand the risks listed above"; }
        public static string eg() { return "exportButton"; }
        public static string EH() { return "checkNoteColumn"; }
        public static string Eh() { return "Included"; }
        public static string eH() { return "Read the table again from the database"; }
        public static string eh() { return "importButton"; }
        public static string EI() { return "checkOrderColumn"; }
        public static string Ei() { return "Filter"; }
        public static string eI() { return "Open the script in a query editor"; }
        public static string ei() { return "Apply..."; }
        public static string EJ() { return "checkStatusColumn"; }
        public static string Ej() { return "checkActionColumn"; }
        public static string eJ() { return "Apply the changes to the database"; }
        public static string ej() { return "closeButton"; }
        public static string EK() { return "The index's further options"; }
        public static string Ek() { return "checksPanel"; }
        public static string eK() { return "Stop"; }
        public static string ek() { return "Stop applying"; }
        public static string EL() { return "addCheckButton"; }
        public static string El() { return "Add an index"; }
        public static string eL() { return "TableDesignerView"; }
        public static string el() { return "• "; }
        public static string EM() { return "deleteCheckButton"; }
        public static string Em() { return "Edit the selected index"; }
        public static string eM() { return "Applying statement "; }
        public static string em() { return " of "; }
        public static string EmptyEnumValues() { return "'a','b'"; }
        public static string EmptyStatus() { return ""; }
        public static string EN() { return "editCheckButton"; }
        public static string En() { return "Delete the selected index"; }
        public static string eN() { return ": "; }
        public static string EngineNote() { return "On this database:"; }
        public static string EnumValuesMissing() { return "List the values, each in single quotes, separated by commas."; }
        public static string EnumValuesOption() { return "list_members"; }
        public static string EnumValuesUnquoted() { return "Each value goes in single quotes, for example 'a','b'."; }
        public static string EO() { return "foreignKeysGrid"; }
        public static string Eo() { return "foreignKeysView2"; }
        public static string EP() { return "foreignKeyNameColumn"; }
        public static string Ep() { return "foreignKeyTargetColumn"; }
        public static string EQ() { return "foreignKeyActionColumn"; }
        public static string Eq() { return "The key's further options"; }
        public static string ER() { return "foreignKeysPanel"; }
        public static string Er() { return "addForeignKeyButton"; }
        public static string ES() { return "Add"; }
        public static string Es() { return "Add a unique key"; }
        public static string EstimateSuffix() { return " rows (estimate)"; }
        public static string ET() { return "deleteForeignKeyButton"; }
        public static string Et() { return "Edit the selected unique key"; }
        public static string EU() { return "editForeignKeyButton"; }
        public static string Eu() { return "Delete the selected unique key"; }
        public static string EV() { return "triggersGrid"; }
        public static string Ev() { return "checksView2"; }
        public static string EW() { return "triggerNameColumn"; }
        public static string Ew() { return "Expression"; }
        public static string EX() { return "Expression"; }
        public static string Ex() { return "triggerEventColumn"; }
        public static string ExistingValuesRisk() { return "NULLABILITY_TIGHTENED"; }
        public static string EY() { return "triggerNoteColumn"; }
        public static string Ey() { return "The check's further options"; }
        public static string EZ() { return "triggersPanel"; }
        public static string Ez() { return "addTriggerButton"; }
        public static string FailedApplied() { return " statements had run before."; }
        public static string FailedRolledBack() { return " Nothing was changed."; }
        public static string FixIssuesFirst() { return "Fix the marked problems first."; }
        public static string FixIssuesScript() { return "Fix the marked problems to see the script."; }
        public static string GeneratedAlways() { return "ALWAYS"; }
        public static string GeneratedByDefault() { return "BY DEFAULT"; }
        public static string Help() { return "What these options do"; }
        public static string IdentityGenerationOption() { return "identity_mode"; }
        public static string IncrementZero() { return "The increment cannot be 0."; }
        public static string KeptPrefix() { return " Kept from your edits: "; }
        public static string LengthInvalid() { return "Type a length above 0."; }
        public static string LengthOrMaxInvalid() { return "Type a length above 0, or MAX."; }
        public static string LengthWithUnitInvalid() { return "Type a length above 0, optionally followed by CHAR or BYTE."; }
        public static string LoadingEllipsis() { return "Loading..."; }
        public static string LogAfterColumns() { return " columns, "; }
        public static string LogAfterConstraints() { return " constraints; designed as "; }
        public static string LogAfterDesignIndexes() { return " indexes, "; }
        public static string LogAfterForeignKeys() { return " foreign keys and "; }
        public static string LogAfterIndexes() { return " indexes and "; }
        public static string LogAfterUniques() { return " unique keys, "; }
        public static string LogEnd() { return " checks."; }
        public static string LogReadPrefix() { return "Table designer read "; }
        public static string MariaDbName() { return "MariaDB"; }
        public static string Max() { return "MAX"; }
        public static string ModifiedMarker() { return " *"; }
        public static string MoreViolations() { return " and more."; }
        public static string MySqlName() { return "MySQL"; }
        public static string NarrowingFoundBy() { return "found by trying the definition in parts"; }
        public static string NeedNameAndColumns() { return "Give the table a name and at least one column."; }
        public static string NewTable() { return "New table"; }
        public static string NewTableTitle() { return "New table"; }
        public static string NewTableTitlePrefix() { return "New table "; }
        public static string NoChangesScript() { return "No changes."; }
        public static string NoChangesYet() { return "no changes"; }
        public static string NoCommentsReason() { return "SQLite keeps no descriptions for tables and columns."; }
        public static string NoDesignerInfo() { return "The table designer has no table information for "; }
        public static string NoDesignerInfoEnd() { return " connections."; }
        public static string NoSuchColumn() { return "There is no such column."; }
        public static string NotAvailableHere() { return "Not available on this database."; }
        public static string NotCreatedYet() { return " · not created yet"; }
        public static string NotFoundSuffix() { return " was not found."; }
        public static string NothingToApply() { return "There is nothing to apply."; }
        public static string NotIdentityColumn() { return "The column is not an identity column."; }
        public static string NotInDatabaseSuffix() { return " is not in the database any more."; }
        public static string NotReadyScript() { return "No table is open."; }
        public static string NowExistsSuffix() { return " now exists; it was read back from the database."; }
        public static string NullCheckOverLimit() { return "Not counted: the table has over "; }
        public static string NullCountTimedOut() { return "Counting the empty values took too long."; }
        public static string NullRowSingular() { return " row holds no value"; }
        public static string NullRowsPlural() { return " rows hold no value"; }
        public static string OptionalLengthInvalid() { return "Type a length above 0, or leave it empty."; }
        public static string OtherCharacterTypeName() { return "CHAR"; }
        public static string OtherEngineName() { return "this database"; }
        public static string OverLimitSuffix() { return " rows or more"; }
        public static string ParentTablePrefix() { return " → "; }
        public static string PendingChangeSingular() { return " pending change"; }
        public static string PendingChangesPlural() { return " pending changes"; }
        public static string PerCharacterOption() { return "char_semantics"; }
        public static string PersistedOption() { return "computed_stored"; }
        public static string PostgreSqlName() { return "PostgreSQL"; }
        public static string PrecisionInvalid() { return "Type a precision above 0."; }
        public static string PrecisionScaleInvalid() { return "Type a precision above 0, then optionally a comma and a scale."; }
        public static string PrefixNote() { return " A prefix length indexes only the first characters of a text column."; }
        public static string PrefixNumber() { return "The prefix length must be a whole number above 0 for "; }
        public static string PublicSchema() { return "public"; }
        public static string Quote() { return "'"; }
        public static string ReloadMatches() { return "Read back from the database; it matches the design."; }
        public static string ReloadMerged() { return "Read back from the database; your edits are kept."; }
        public static string RereadFailed() { return "The table could not be read again: "; }
        public static string RiskKeySeparator() { return "|"; }
        public static string RowCountPrefix() { return ""; }
        public static string RowIdPrefix() { return " row "; }
        public static string RowRiskCode1() { return "DATA_LOSS"; }
        public static string RowRiskCode2() { return "DATA_WILL_FAIL_CAST"; }
        public static string RowRiskCode3() { return "DATA_MAY_TRUNCATE"; }
        public static string RowRiskCode4() { return "DROPS_COLUMN"; }
        public static string RowRiskCode5() { return "NOT_NULL_WITHOUT_DEFAULT"; }
        public static string RowSingular() { return " row"; }
        public static string RowsPlural() { return " rows"; }
        public static string ScaleInvalid() { return "Type a scale of 0 or more."; }
        public static string ScaleNegative() { return "The scale cannot be negative."; }
        public static string SchemaSeparator() { return "."; }
        public static string ScriptFailed() { return "The script could not be made: "; }
        public static string SeedIncrementInvalid() { return "Type the start value, then optionally a comma and the increment."; }
        public static string Separator() { return " "; }
        public static string SqliteName() { return "SQLite"; }
        public static string SqlServerName() { return "SQL Server"; }
        public static string StartOnlyInvalid() { return "Type a start value of 1 or more."; }
        public static string StatementSeparator() { return ";\n"; }
        public static string StatementSingular() { return " statement"; }
        public static string StatementsPlural() { return " statements"; }
        public static string StatusSeparator() { return " · "; }
        public static string TableAlreadyExistsPrefix() { return "A table named "; }
        public static string TableAlreadyExistsSuffix() { return " already exists."; }
        public static string TableChangedSuffix() { return " was changed in the database meanwhile. Reload it first."; }
        public static string TableDesignerTitle() { return "Table Designer"; }
        public static string TableMissingSuffix() { return " is not in the database any more."; }
        public static string TableNamed() { return "Table "; }
        public static string TakenPrefix() { return " Taken from the database: "; }
        public static string TakesNoSize() { return " takes no size."; }
        public static string Td_AddTable_Dlg_Label_Status_Name() { return "lblStatus"; }
        public static string Td_Def_Button_OK_Name() { return "btnOk"; }
        public static string Td_Fk_CatalogueMissing() { return "The table "; }
        public static string Td_Fk_ChooseReferenced() { return "Choose the referenced table."; }
        public static string Td_Fk_Combo_OnDelete_Name() { return "cboOnDelete"; }
        public static string Td_Fk_Combo_OnUpdate_Name() { return "cboOnUpdate"; }
        public static string Td_Fk_Combo_RefTable_Name() { return "cboReferencedTable"; }
        public static string Td_Fk_CountMismatch_Mid() { return " referenced, "; }
        public static string Td_Fk_CountMismatch_Post() { return " here."; }
        public static string Td_Fk_CountMismatch_Pre() { return "Tick as many columns here as referenced columns: "; }
        public static string Td_Fk_Dlg_Name() { return "ForeignKeyDialog"; }
        public static string Td_Fk_Dlg_Text() { return "Foreign Key"; }
        public static string Td_Fk_Ellipsis() { return "..."; }
        public static string Td_Fk_Label_MyColumns() { return "Columns of this table:"; }
        public static string Td_Fk_Label_MyColumns_Name() { return "lblMyColumns"; }
        public static string Td_Fk_Label_OnDelete() { return "On delete:"; }
        public static string Td_Fk_Label_OnDelete_Name() { return "lblOnDelete"; }
        public static string Td_Fk_Label_OnUpdate() { return "On update:"; }
        public static string Td_Fk_Label_OnUpdate_Name() { return "lblOnUpdate"; }
        public static string Td_Fk_Label_Pairs_Name() { return "lblPairs"; }
        public static string Td_Fk_Label_RefColumns() { return "Referenced columns:"; }
        public static string Td_Fk_Label_RefColumns_Name() { return "lblRefColumns"; }
        public static string Td_Fk_Label_RefTable() { return "Referenced table:"; }
        public static string Td_Fk_Label_RefTable_Name() { return "lblRefTable"; }
        public static string Td_Fk_List_MyColumns_Name() { return "lstMyColumns"; }
        public static string Td_Fk_List_RefColumns_Name() { return "lstReferencedColumns"; }
        public static string Td_Fk_LoadingColumns() { return "Reading the columns of "; }
        public static string Td_Fk_MorePairsSuffix() { return ", ..."; }
        public static string Td_Fk_NamePrompt() { return "(name made by the database)"; }
        public static string Td_Fk_NoColumnChecked() { return "Tick at least one column of this table."; }
        public static string Td_Fk_NotFound() { return " was not found."; }
        public static string Td_Fk_PairSep() { return ", "; }
        public static string Td_Fk_Preview_Arrow() { return " → "; }
        public static string Td_Fk_Preview_Empty() { return "Tick the columns to pair."; }
        public static string Td_Fk_Preview_Unset() { return "(table)"; }
        public static string Td_Fk_TablesLoadFailed() { return "The tables could not be listed: "; }
        public static string Td_Fk_TargetLoadFirst() { return "Wait until the referenced table is read."; }
        public static string Td_Fk_Title_Create() { return "Add Foreign Key"; }
        public static string Td_Fk_Title_Edit() { return "Edit Foreign Key"; }
        public static string Td_FkAction_Cascade() { return "Cascade"; }
        public static string Td_FkAction_NoAction() { return "No action"; }
        public static string Td_FkAction_Restrict() { return "Restrict"; }
        public static string Td_FkAction_SetDefault() { return "Set default"; }
        public static string Td_FkAction_SetNull() { return "Set null"; }
        public static string Td_Sub_Cancel_Name() { return "btnCancel"; }
        public static string Td_Sub_Name_Name() { return "txtName"; }
        public static string TheTable() { return "the table"; }
        public static string TheType() { return "The type "; }
        public static string TimedOutApplied() { return " statements had run."; }
        public static string TimedOutPrefix() { return "Apply took too long and was stopped; "; }
        public static string TimedOutRolledBack() { return "nothing was changed."; }
        public static string TriedOn() { return " ran on "; }
        public static string TriedPrefix() { return "Dry run: "; }
        public static string TriedSuffix() { return " and were rolled back."; }
        public static string u() { return "Reading the table..."; }
        public static string UnsignedOption() { return "unsigned"; }
        public static string ValidationTurnedOff() { return "Checking on the database is turned off in the settings."; }
        public static string ViolationsPrefix() { return "Existing rows break the new rules: "; }
        public static string ViolationsSeparator() { return "; "; }
        public static string ZeroFillOption() { return "zerofill"; }
    }
}
