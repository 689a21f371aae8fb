using System.Linq;
using DevExpress.XtraGrid.Columns;
using TalnoTo.SchemaModel;

namespace TalnoTo.Modules.TableDesigner
{
    // Members of the designer view that its files call but none declares.
    public partial class TableDesignerView
    {
        /// <summary>Whether the issue is about the cell of this grid column.</summary>
        private bool BelongsToCell(ValidationIssue issue, GridColumn column) => ColumnsForIssue(issue).Contains(column);

        /// <summary>Whether a database-check issue is the one the model reports from the check (the others stay in the note).</summary>
        private static bool IsDatabaseIssueCode(string code) => code == OptionCatalog.UiStrings.DatabaseIssueCode();

        /// <summary>Issues that stop the script: the errors, not the warnings.</summary>
        private static bool IsRefused(ValidationIssue issue) => issue.Severity == IssueSeverity.Error;

        /// <summary>The part of the row mapper that knows its view and the design it reads.</summary>
        private sealed partial class ColumnRowMapper
        {
            public ColumnRowMapper(TableDesignerView owner) { OwnerView = owner; }

            private TableDesignerView OwnerView { get; }

            private TableDesign Design => OwnerView.model.Edited;
        }
    }
}
