namespace TalnoTo.SchemaModel
{
    /// <summary>The codes of the risks a change carries; a statement's RiskCode is one of them.</summary>
    public static class RiskCodes
    {
        public const string DataLoss = "DATA_LOSS";
        public const string DataWillFailCast = "DATA_WILL_FAIL_CAST";
        public const string DataMayTruncate = "DATA_MAY_TRUNCATE";
        public const string NullabilityTightened = "NULLABILITY_TIGHTENED";
        public const string ColumnRebuildNeeded = "COLUMN_REBUILD_NEEDED";
        public const string PrimaryKeyMayFail = "PRIMARY_KEY_MAY_FAIL";
        public const string UniqueViolation = "UNIQUE_VIOLATION";
        public const string SchemaRebuildRequired = "SCHEMA_REBUILD_REQUIRED";
        public const string Rebuild = "TABLE_REBUILD";

        /// <summary>On a foreign key of another table that is dropped and created again afterwards.</summary>
        public const string IncomingForeignKeyRecreated = "INCOMING_FK_RECREATED";

        /// <summary>On a foreign key of another table that is dropped and not created again.</summary>
        public const string IncomingForeignKeyDropped = "INCOMING_FK_DROPPED";

        public const string TriggerUnaudited = "TRIGGER_UNAUDITED";
        public const string ViewInvalidated = "VIEW_INVALIDATED";
        public const string PhysicalSettingLost = "PHYSICAL_SETTING_LOST";
    }

    /// <summary>The risk codes the Oracle generator marks its statements with.</summary>
    internal static class ChangeRiskCodes
    {
        public const string IncomingForeignKeyRecreated = RiskCodes.IncomingForeignKeyRecreated;
        public const string IncomingForeignKeyDropped = RiskCodes.IncomingForeignKeyDropped;
        public const string DropsColumn = "DROPS_COLUMN";
        public const string DropsAndRecreatesColumn = "DROPS_AND_RECREATES_COLUMN";
        public const string NotNullWithoutDefault = "NOT_NULL_WITHOUT_DEFAULT";
    }

    public static partial class RiskList
    {
        internal const string DropsStillNeededParent = ChangeRiskCodes.IncomingForeignKeyRecreated;
        internal const string DropsForeignKeyOnlyParent = ChangeRiskCodes.IncomingForeignKeyDropped;
        internal const string DropsColumnCollideWithConstraints = ChangeRiskCodes.DropsColumn;
        internal const string DropsAndRecreatesColumn = ChangeRiskCodes.DropsAndRecreatesColumn;
        internal const string ColumnNotNullWithoutDefault = ChangeRiskCodes.NotNullWithoutDefault;
    }
}
