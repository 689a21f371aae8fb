using System;
using DevExpress.XtraTab;
using TalnoTo.Models;

namespace TalnoTo.Modules.TableDesigner {

    /// <summary>
    /// One open table-designer document (tab): its sub-model, its view and tab page,
    /// plus the per-table state. The "new table" flag is derived from the model while it
    /// is loaded, and from the explicit NewNumber while it is not.
    /// </summary>
    public sealed class TableDesignerTab {
        // ---- composition ----
        public TableDesignerModel Model {get;set;}
        public TableDesignerView View {get;set;}
        public XtraTabPage Page {get;set;}

        // ---- per-table state ----
        public ObjectRef Requested {get;set;}     // table the designer was asked for
        public int NewNumber {get;set;}           // new-table sequence: 0 = an existing table
        public bool WasNew {get;set;}             // this tab was ever a new table

        /// <summary>The loaded existing table as an ObjectRef; otherwise the requested one.</summary>
        public ObjectRef Table {
            get {
                if (Model != null && Model.State == DesignerState.Ready && 
                    !Model.IsNew && Model.Original != null) {
                    // A new ObjectRef on every read, with an empty schema turned into null.
                    return new ObjectRef(ObjectKind.Table, 
                        string.IsNullOrEmpty(Model.Original.Schema) ? null : Model.Original.Schema,
                        Model.Original.Name);
                }
                // While loading, for a new table, or without a model this falls back to Requested,
                // which may be null.
                return Requested;
            }
        }

        public bool Matches(ObjectRef other) {
            ObjectRef self = Table;
            if (self == null || other == null) return false;
            if (!string.Equals(self.Name, other.Name, StringComparison.OrdinalIgnoreCase)) return false;
            // A missing schema on either side acts as a wildcard, so "Orders" matches
            // "dbo.Orders"; two different non-empty schemas never match. Names compare
            // case-insensitively.
            return string.IsNullOrEmpty(self.Schema) || string.IsNullOrEmpty(other.Schema)
                || string.Equals(self.Schema, other.Schema, StringComparison.OrdinalIgnoreCase);
        }

        // ---- state ----

        public bool IsDirty {
            get { return Model != null && Model.IsDirty; }
        }

        /// <summary>A table not yet created (a loaded new table, or a numbered new table not yet ready).</summary>
        public bool IsNewTable {
            get {
                if (Model != null) {
                    if (Model.State == DesignerState.Ready && Model.IsNew) return true;
                    // Model.IsNew is only trusted once Ready, so while loading, a positive
                    // NewNumber alone keeps the tab counted as new.
                    if (NewNumber > 0 && Model.State != DesignerState.Ready) return true;
                }
                // Without a model the tab is never new, whatever NewNumber holds.
                return false;
            }
        }

        // ---- presentation ----

        /// <summary>Tab title text without the modified marker.</summary>
        public string BaseTitle {
            get {
                if (IsNewTable) {
                    // NewNumber 3 gives the prefix plus "3"; a new table numbered 0 gets the plain
                    // title.
                    return NewNumber > 0
                        ? OptionCatalog.UiStrings.NewTableTitlePrefix() + NewNumber
                        : OptionCatalog.UiStrings.NewTableTitle();
                }
                ObjectRef t = Table;
                return t == null ? OptionCatalog.UiStrings.TableDesignerTitle()
                    : (string.IsNullOrEmpty(t.Schema) ? t.Name : t.Schema + OptionCatalog.UiStrings.SchemaSeparator() + t.Name);
            }
        }

        /// <summary>Tab title text, with the modified marker appended for new or modified tables.</summary>
        public string Title {
            get {
                // New tables always get the marker, even before any edit.
                return (IsNewTable || IsDirty) ? BaseTitle + OptionCatalog.UiStrings.ModifiedMarker() : BaseTitle;
            }
        }

        /// <summary>Title is shown emphasised for both modified and new tables.</summary>
        public bool TitleIsEmphasised {
            get { return IsNewTable || IsDirty; }
        }
    }
}
