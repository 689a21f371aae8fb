using System;
using System.Windows.Forms;

namespace TalnoTo.App.Projects
{
    /// <summary>
    /// Copying a secret puts it on the clipboard and, after the configured
    /// delay, clears it again. Only clears if the clipboard still holds OUR copy,
    /// so it never wipes anything the user copied afterwards.
    /// </summary>
    public static class SecretClipboard
    {
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, where the clipboard calls below must
        /// run.
        /// </summary>
        private static readonly Timer _timer;
        private static string _lastValue;

        /// <summary>0 = never auto-clear.</summary>
        public static int ClearAfterSeconds
        {
            get
            {
                var s = TalnoTo.App.Settings.ProjectManagerSettings.Current;
                return s.ClearClipboard ? s.ClipboardSeconds : 0;
            }
        }

        static SecretClipboard()
        {
            // This interval is only a placeholder; Copy sets the real one before every Start.
            _timer = new Timer { Interval = 30_000 };
            _timer.Tick += delegate
            {
                _timer.Stop();
                try
                {
                    // Comparing with our own copy keeps anything the user copied since then.
                    if (_lastValue != null && Clipboard.ContainsText() && Clipboard.GetText() == _lastValue)
                    {
                        Clipboard.Clear();
                    }
                }
                catch (Exception)
                {
                    // Clipboard locked by another process - nothing to do.
                }
                // Reset even if clearing failed, so no later tick acts on an old secret.
                _lastValue = null;
            };
        }

        public static void Copy(string text)
        {
            Clipboard.SetText(text);
            _lastValue = text;
            // Each copy restarts the countdown; a pending clear for an earlier secret is dropped.
            _timer.Stop();
            var seconds = ClearAfterSeconds;
            if (seconds <= 0)
            {
                _lastValue = null;
                return;
            }
            // Seconds to milliseconds, e.g. 20 becomes 20000; only positive values get here.
            _timer.Interval = seconds * 1000;
            _timer.Start();
        }
    }
}
