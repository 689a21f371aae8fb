// Stand-in for DevExpress.XtraEditors (not the vendor's code): opening a combo box editor's
// drop-down list from code.
namespace DevExpress.XtraEditors
{
    public partial class ComboBoxEdit
    {
        /// <summary>Drops the item list down.</summary>
        public void ShowPopup() => DroppedDown = true;
    }
}
