// Stand-in (not the vendor's code): DevExpress types that the plug-in modules (001, 006, 013,
// 016, 018, 020) name. Only the types are declared here, so that those assemblies compile as far
// as their calls; the members are added (with their behaviour) when each module is brought in.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.Data
{
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
    public partial class SelectionChangedEventArgs : EventArgs { }
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace DevExpress.Export
{
    public partial class ClipboardOptions { }
}

namespace DevExpress.Utils
{
    public enum Trimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }
    public partial class ToolTipController : Component { }
    public partial class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs { }
    public partial class SvgImageCollection : Component { }
}

namespace DevExpress.Utils.Menu
{
    public partial class DXMenuItem { }
    public partial class DXPopupMenu : DXMenuItem { }
}

namespace DevExpress.XtraEditors
{
    public partial class DateEdit : DateTimePicker { }
    public partial class MarqueeProgressBarControl : ProgressBarControl { }
    public partial class CheckedComboBoxEdit : ComboBox { }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum CheckStyles { Standard, Radio }
    public enum ExceptionMode { Default, DisplayError, ThrowException, NoAction, Ignore, CatchException }
    public partial class ChangingEventArgs : CancelEventArgs { }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, Custom }
}

namespace DevExpress.XtraWaitForm
{
    public partial class ProgressPanel : Panel { }
}

namespace DevExpress.XtraTab
{
    public partial class TabPageChangedEventArgs : EventArgs { }
    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Base
{
    public partial class ColumnEventArgs : EventArgs { }
    public partial class GridCell { }
    public partial class InvalidRowExceptionEventArgs : EventArgs { }
    public partial class CustomColumnDataEventArgs : EventArgs { }
    public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);
    public partial class CustomColumnDisplayTextEventArgs : EventArgs { }
    public partial class CellValueChangedEventArgs : EventArgs { }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum GridMenuType { User, Summary, Column, Group, Row }
    public enum GridMultiSelectMode { RowSelect, CellSelect, CheckBoxRowSelect }
    public enum GridEditingMode { Default, Inplace, EditForm, EditFormInplace, EditFormInplaceHideCurrentRow }
    public partial class PopupMenuShowingEventArgs : EventArgs { }
    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);
    public partial class RowIndicatorCustomDrawEventArgs : EventArgs { }
    public delegate void RowIndicatorCustomDrawEventHandler(object sender, RowIndicatorCustomDrawEventArgs e);
    public partial class RowCellStyleEventArgs : EventArgs { }
    public partial class CustomRowCellEditEventArgs : EventArgs { }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public partial class GridHitInfo { }
}

namespace DevExpress.XtraTreeList
{
    public enum HitInfoType { None, Cell, Button, Column, Row, Empty }
    public partial class TreeListHitInfo { }
    public partial class NodeEventArgs : EventArgs { }
    public partial class BeforeExpandEventArgs : EventArgs { }
    public partial class PopupMenuShowingEventArgs : EventArgs { }
    public partial class GetSelectImageEventArgs : EventArgs { }
    public partial class GetCustomNodeCellStyleEventArgs : EventArgs { }
    public partial class VirtualTreeGetChildNodesInfo { }
    public partial class VirtualTreeGetCellValueInfo { }
}
