using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TalnoTo.Tests.Shared
{
    /// <summary>
    /// One STA thread with a message loop for every test that touches WinForms (Mono's WinForms
    /// wants a single UI thread); a test hands its body over and waits for it. Linked into each
    /// test project that needs it (tests/Shared).
    /// </summary>
    internal static class UiThread
    {
        private static readonly object Gate = new object();
        private static Control marshal;
        private static Thread thread;

        public static void Run(Action action)
        {
            Control target = Marshal();
            Exception failure = null;
            target.Invoke(new Action(() =>
            {
                try { action(); }
                catch (Exception ex) { failure = ex; }
            }));
            if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
        }

        /// <summary>Pumps the message loop until <paramref name="done"/> holds (posted actions, metadata events, code search).</summary>
        public static void Until(Func<bool> done, string what, int seconds = 30) => Until(done, () => what, seconds);

        public static void Until(Func<bool> done, Func<string> what, int seconds = 30)
        {
            DateTime until = DateTime.UtcNow.AddSeconds(seconds);
            while (!done() && DateTime.UtcNow < until)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(done(), "timed out waiting for " + what());
        }

        /// <summary>Pumps the message loop until the task ends (a dialog's await resumes on it), then rethrows its failure.</summary>
        public static void Wait(Task task)
        {
            Until(() => task.IsCompleted, "the task");
            task.GetAwaiter().GetResult();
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

        /// <summary>Every control below <paramref name="control"/>, depth first.</summary>
        public static System.Collections.Generic.IEnumerable<Control> Descendants(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

        /// <summary>Closes and disposes every open form, on the UI thread.</summary>
        public static void CloseForms()
        {
            if (marshal == null) return;
            Run(() =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    form.Close();
                    form.Dispose();
                }
            });
        }

        /// <summary>
        /// Ends what <see cref="Marshal"/> started, before the runner unloads the test domain: the open
        /// forms are closed and disposed, then the message loop is ended and the thread joined.
        /// </summary>
        public static void Stop()
        {
            lock (Gate)
            {
                if (marshal == null) return;
                CloseForms();
                marshal.Invoke(new Action(() =>
                {
                    marshal.Dispose();
                    Application.ExitThread();
                }));
                thread.Join(10000);
                marshal = null;
            }
        }

        private static Control Marshal()
        {
            lock (Gate)
            {
                if (marshal != null) return marshal;
                var ready = new ManualResetEvent(false);
                thread = new Thread(() =>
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
                AppDomain.CurrentDomain.DomainUnload += delegate { Stop(); };
                AppDomain.CurrentDomain.ProcessExit += delegate { Stop(); };
                return marshal;
            }
        }
    }
}
