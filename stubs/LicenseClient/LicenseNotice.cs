// Stand-in for CidToolbox.LicenseClient's licence notices (LicenseNoticeEventArgs, LicenseNoticeKind).
using System;

namespace CidToolbox.LicenseClient
{
    public enum LicenseNoticeKind
    {
        Info,
        Warning
    }

    public class LicenseNoticeEventArgs : EventArgs
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public LicenseNoticeKind Kind { get; set; }

        /// <summary>Set by a handler that showed the notice.</summary>
        public bool Handled { get; set; }
    }
}
