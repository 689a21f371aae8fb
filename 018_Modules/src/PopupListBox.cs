using System;
using System.Windows.Forms;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// A ListBox that answers WM_MOUSEACTIVATE with MA_NOACTIVATE, so clicking a row never
    /// moves focus off the editor. WM_LBUTTONDOWN and WM_LBUTTONDBLCLK are swallowed and
    /// raised as RowDown / RowDouble with the row index under the cursor.
    /// </summary>
    public sealed class PopupListBox : ListBox
    {
        private const int WmMouseActivate = 0x0021;
        private const int WmLButtonDown = 0x0201;
        private const int WmLButtonDblClk = 0x0203;
        private const int MaNoActivate = 3;
        private System.Action<int> rowDown;
        private System.Action<int> rowDouble;
        public event System.Action<int> RowDown
        {
            add { rowDown = (System.Action<int>)System.Delegate.Combine(rowDown, value); }
            remove { rowDown = (System.Action<int>)System.Delegate.Remove(rowDown, value); }
        }

        public event System.Action<int> RowDouble
        {
            add { rowDouble = (System.Action<int>)System.Delegate.Combine(rowDouble, value); }
            remove { rowDouble = (System.Action<int>)System.Delegate.Remove(rowDouble, value); }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WmMouseActivate) { m.Result = (IntPtr)MaNoActivate; return; }
            if (m.Msg == WmLButtonDown || m.Msg == WmLButtonDblClk)
            {
                long l = (System.Int64)m.LParam;
                int i = IndexFromPoint((short)(l & 0xFFFF), (short)((l >> 16) & 0xFFFF));
                if (i >= 0)
                {
                    System.Action<int> handler = m.Msg == WmLButtonDown ? rowDown : rowDouble;
                    if (handler != null) handler(i);
                }

                return;
            }

            base.WndProc(ref m);
        }
    }
}
