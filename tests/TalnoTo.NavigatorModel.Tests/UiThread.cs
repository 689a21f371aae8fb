using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TalnoTo.NavigatorModel.Tests
{
    /// <summary>One STA thread with a message loop for the tests that touch WinForms.</summary>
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
                try { action(); }
                catch (Exception ex) { failure = ex; }
            }));
            if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
        }

        /// <summary>Pumps the message loop until the task ends (a dialog's await resumes on it).</summary>
        public static void Wait(Task task)
        {
            DateTime until = DateTime.UtcNow.AddSeconds(30);
            while (!task.IsCompleted && DateTime.UtcNow < until)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            Assert.True(task.IsCompleted, "the task did not end");
            task.GetAwaiter().GetResult();
        }

        private static Control Marshal()
        {
            lock (Gate)
            {
                if (marshal != null) return marshal;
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
