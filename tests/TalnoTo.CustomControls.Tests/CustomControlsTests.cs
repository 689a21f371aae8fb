using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TalnoTo.CustomControls;
using TalnoTo.CustomControls.Toast;
using Xunit;

namespace TalnoTo.CustomControls.Tests
{
    public class CustomControlsTests
    {
        [Fact]
        public void QuestionToast_ReturnsTheButtonPressed()
        {
            using (var owner = new Form { StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(0, 0, 800, 600) })
            {
                owner.Show();
                Application.DoEvents();

                Assert.True(Answer(owner, reply: true));
                Assert.False(Answer(owner, reply: false));
            }
        }

        [Fact]
        public void WaitTextBox_RaisesTextWaitEndedOnceTypingPauses()
        {
            using (var form = new Form())
            {
                var box = new WaitTextBox { WaitTime = 0.2f };
                form.Controls.Add(box);
                form.Show();
                var ended = new List<string>();
                box.TextWaitEnded += (text, length) => ended.Add(text);

                var watch = Stopwatch.StartNew();
                box.InnerEdit.Text = "sel";
                box.InnerEdit.Text = "select";
                Assert.Empty(ended);

                Pump(() => ended.Count > 0, 5000);
                Assert.True(watch.ElapsedMilliseconds >= 200, "raised before the wait time: " + watch.ElapsedMilliseconds + " ms");
                Pump(() => false, 400);
                Assert.Equal(new[] { "select" }, ended);
            }
        }

        // Clicks one of the question's buttons (laid out by ClaudeToast.CalculateSize: 24 px squares
        // 12 px from the top, the reply button 16 px from the right edge, the no button 6 px left of it)
        // with a default answer opposite to the one expected, and returns Result once the toast closes.
        private static bool Answer(Form owner, bool reply)
        {
            ClaudeToast toast = ClaudeToaster.Question(owner, "Run the script?", "It changes 3 rows.", !reply,
                ToastType.Info, HorizontalPosition.Right, VerticalPosition.Bottom, 10000);
            bool? answer = null;
            toast.OnClose += delegate { answer = toast.Result; };
            Application.DoEvents();

            int x = reply ? toast.Width - 16 - 12 : toast.Width - 16 - 24 - 6 - 12;
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(toast, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, 24, 0) });

            Pump(() => answer.HasValue, 5000);
            Assert.True(toast.IsDisposed || !toast.Visible);
            return answer.Value;
        }

        private static void Pump(System.Func<bool> done, int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
