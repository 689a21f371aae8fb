namespace TalnoTo.SchemaModel
{
    /// <summary>What one difference between two table designs is. The column kinds run from
    /// ColumnAdded to ColumnOptionsChanged (SchemaDiff.ForColumn relies on that).</summary>
    public enum ChangeKind
    {
        TableRenamed,
        TableDescriptionChanged,
        ColumnAdded,
        ColumnDropped,
        ColumnRenamed,
        ColumnTypeChanged,
        ColumnNullabilityChanged,
        ColumnDefaultChanged,
        ColumnIdentityChanged,
        ColumnComputedChanged,
        ColumnDescriptionChanged,
        ColumnOptionsChanged,
        ColumnsReordered,
        PrimaryKeyAdded,
        PrimaryKeyDropped,
        PrimaryKeyChanged,
        UniqueAdded,
        UniqueDropped,
        UniqueChanged,
        ForeignKeyAdded,
        ForeignKeyDropped,
        ForeignKeyChanged,
        CheckAdded,
        CheckDropped,
        CheckChanged,
        IndexAdded,
        IndexDropped,
        IndexChanged
    }

    /// <summary>What a generated statement does.</summary>
    public enum StatementKind
    {
        CreateTable,
        CreateIndex,
        DropIndex,
        AddColumn,
        DropColumn,
        AlterColumn,
        RenameColumn,
        AddConstraint,
        DropConstraint,
        RenameConstraint,
        ReplaceConstraint,
        RenameIndex,
        ReplaceIndex,
        AddDefault,
        SetDefault,
        DropDefault,
        Description,
        RenameTable,
        MoveTable,
        RebuildStep,
        RecreateRawObject,
        Pragma,
        IntegrityCheck
    }

    /// <summary>Which sizing a native type takes. Members that callers name differently are
    /// equal-valued aliases.</summary>
    public enum TypeParameters
    {
        None,
        Length,
        LengthOrMax,
        LengthOptional,
        LengthOrBytes = LengthOptional,
        ValueList,
        Enum = ValueList,
        PrecisionOptional,
        PrecisionOnly = PrecisionOptional,
        PrecisionScale,
        PrecisionAndScale = PrecisionScale,
        FractionalSeconds,
        ScaleOnly = FractionalSeconds
    }

    public enum IssueSeverity
    {
        Error,
        Warning
    }

    /// <summary>One finding about a table design.</summary>
    public sealed class ValidationIssue
    {
        public IssueSeverity Severity { get; set; }
        public string Code { get; set; }
        public string Message { get; set; }

        /// <summary>The column or item the finding is about; null for the table.</summary>
        public System.Guid? ItemId { get; set; }

        public override string ToString()
        {
            return Severity + " " + Code + ": " + Message;
        }
    }
}
