// Stand-in for DevExpress (see README): members 005 (the RenleFen executable) calls that the
// rest of the stand-in lacks - owner-aware message boxes, a form's icon options, the
// application-wide compact and animation settings (remembered; drawing is plain here), and the
// DPI members of a form and a side panel. Mono's WinForms has no Control.DeviceDpi,
// LogicalToDeviceUnits or Form.OnDpiChanged/DpiChangedEventArgs (.NET 4.7): a class that named
// them could not even be loaded there, so the stand-in answers them from the screen's DPI and
// reports no DPI change.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    public static partial class XtraMessageBox
    {
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }

        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
        }
    }

    /// <summary>How the title bar shows a form's icon.</summary>
    public class FormIconOptions
    {
        private readonly Form owner;

        internal FormIconOptions(Form owner)
        {
            this.owner = owner;
        }

        public bool ShowIcon
        {
            get { return owner.ShowIcon; }
            set { owner.ShowIcon = value; }
        }
    }

    public partial class XtraForm
    {
        private FormIconOptions iconOptions;

        public FormIconOptions IconOptions => iconOptions ?? (iconOptions = new FormIconOptions(this));

        /// <summary>The screen's DPI.</summary>
        public new int DeviceDpi => ScreenDpi.Value;

        public new int LogicalToDeviceUnits(int value) => (int)Math.Round(value * DeviceDpi / 96.0);

        /// <summary>A change of the form's DPI (none is reported by the stand-in).</summary>
        protected class DpiChangedEventArgs : EventArgs
        {
            public int DeviceDpiOld { get; set; }

            public int DeviceDpiNew { get; set; }
        }

        protected virtual void OnDpiChanged(DpiChangedEventArgs e)
        {
        }
    }

    public partial class SidePanel
    {
        /// <summary>The screen's DPI.</summary>
        public new int DeviceDpi => ScreenDpi.Value;
    }

    internal static class ScreenDpi
    {
        private static int value;

        /// <summary>The horizontal DPI of the screen, 96 when it cannot be read.</summary>
        public static int Value
        {
            get
            {
                if (value == 0)
                {
                    try
                    {
                        using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                            value = (int)Math.Round(graphics.DpiX);
                    }
                    catch (Exception)
                    {
                        value = 96;
                    }
                    if (value <= 0) value = 96;
                }
                return value;
            }
        }
    }

    public enum AnimationMode { Default, EnableAll, DisableAll }

    public static partial class WindowsFormsSettings
    {
        /// <summary>Condensed view of the controls; remembered only.</summary>
        public static DefaultBoolean CompactUIMode { get; set; } = DefaultBoolean.Default;

        /// <summary>Whether controls animate; remembered only.</summary>
        public static AnimationMode AnimationMode { get; set; } = AnimationMode.Default;
    }
}
