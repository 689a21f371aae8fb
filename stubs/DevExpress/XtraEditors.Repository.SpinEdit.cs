// Stand-in for DevExpress (not the vendor's library): the spin editor's null-input switch that the
// SQL Server connection editor sets. It is kept as set; an empty spin editor reads as 0.
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Repository
{
    public partial class RepositoryItemSpinEdit
    {
        public DefaultBoolean AllowNullInput { get; set; } = DefaultBoolean.Default;
    }
}
