using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TalnoTo.Modules.Navigator.Tests
{
    /// <summary>
    /// One STA thread with a message loop for every test that touches WinForms (Mono's WinForms
    /// wants a single UI thread); a test hands its body over and waits for it.
    /// </summary>
    internal static class UiThread
    {
        private static readonly object Gate = new object();
        private static Control marshal;

        public static void Run(Action action)
        {
            Control target = Marshal();
            Exception failure = null;
            target.Invoke(new Action(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            }));
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        /// <summary>Lets the message loop run for a while (Shown, posted actions, timers).</summary>
        public static void Pump(int milliseconds = 300)
        {
            DateTime until = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (DateTime.UtcNow < until)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private static Control Marshal()
        {
            lock (Gate)
            {
                if (marshal != null)
                {
                    return marshal;
                }
                var ready = new ManualResetEvent(false);
                var thread = new Thread(() =>
                {
                    marshal = new Control();
                    marshal.CreateControl();
                    IntPtr handle = marshal.Handle;
                    ready.Set();
                    Application.Run(new ApplicationContext());
                });
                thread.IsBackground = true;
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.WaitOne();
                return marshal;
            }
        }
    }
}
