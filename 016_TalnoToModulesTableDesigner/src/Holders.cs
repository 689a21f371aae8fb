using TalnoTo.Contracts;

namespace TalnoTo.Modules.TableDesigner
{
    // Plain static classes whose members return literals. The option keys are the ones TalnoTo.SchemaModel reads.

    /// <summary>The column option keys and values the column grid reads and writes.</summary>
    internal static class ColumnOptions
    {
        public const string Unsigned = "unsigned";
        public const string IdentityGeneration = "identity_mode";
        public const string IdentityGenerationAlways = "ALWAYS";
        public const string Persisted = "computed_stored";
    }

    /// <summary>The intent the designer handles: a table opened from the object explorer.</summary>
    internal static class Intents
    {
        public const string InvokeIntent = Intent.OpenObject;
    }
}

namespace TalnoTo.Modules.TableDesigner.Strings
{
    /// <summary>The unique-key dialog's texts.</summary>
    internal static class Resources
    {
        public const string DialogNewUniqueTitle = "Add Unique Key";
        public const string DialogEditUniqueTitle = "Edit Unique Key";
        public const string UniqueDialogNeedsColumns = "Tick at least one column.";
        public const string LblUniqueName = "Name:";
        public const string NamePromptGeneratedUnique = "(name made by the database)";
        public const string LblUniqueColumns = "Columns:";
        public const string OkText = "OK";
        public const string CancelText = "Cancel";
    }
}
