// Stand-in for CidToolbox.LicenseClient.LicenseGate, the client of the vendor's licence server.
// No licence server can be had, so this gate always refuses: Passes is false and says so.
// There is no way to make it pass.
using System;
using System.Windows.Forms;

namespace CidToolbox.LicenseClient
{
    public static class LicenseGate
    {
        private static LicenseGateOptions options;

        /// <summary>Raised when the licence status changes (after each check).</summary>
        public static event EventHandler StatusChanged;

        /// <summary>Raised with notices for the user; a handler that shows one sets Handled.</summary>
        public static event EventHandler<LicenseNoticeEventArgs> NoticeRaised;

        public static string StatusText => "Not licensed: " + ProductName + " has no licence (the licence client here is a stand-in that always refuses).";

        private static string ProductName => string.IsNullOrEmpty(options?.ProductName) ? "This program" : options.ProductName;

        public static void Configure(LicenseGateOptions gateOptions)
        {
            options = gateOptions;
        }

        /// <summary>
        /// Always false. The refusal goes to the error output, and to a message box when a user
        /// sits at the session (never under Mono, so a start without a user cannot hang).
        /// </summary>
        public static bool Passes(string[] args)
        {
            Console.Error.WriteLine(StatusText);
            if (Environment.UserInteractive)
                MessageBox.Show(StatusText, ProductName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            StatusChanged?.Invoke(null, EventArgs.Empty);
            return false;
        }

        /// <summary>Reports the refusal once as a warning notice.</summary>
        public static void StartMonitor(Form owner)
        {
            NoticeRaised?.Invoke(owner, new LicenseNoticeEventArgs { Title = "Licence", Text = StatusText, Kind = LicenseNoticeKind.Warning });
        }

        public static void ShowManageDialog(IWin32Window owner)
        {
            MessageBox.Show(owner, StatusText, ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
