using System;
using System.Windows.Forms;

namespace TalnoTo.CustomControls.Toast
{
    /// <summary>Shows <see cref="ClaudeToast"/>s over a form, on that form's UI thread.</summary>
    public static class ClaudeToaster
    {
        /// <summary>
        /// A notification that closes itself after <paramref name="duration"/> ms (0: stays until closed).
        /// Called off the form's thread it is queued to that thread and null is returned.
        /// </summary>
        public static ClaudeToast Show(Form parent, string title, string text, ToastType type,
            HorizontalPosition horizontal, VerticalPosition vertical, int duration)
        {
            if (parent != null && !parent.IsDisposed && parent.InvokeRequired)
            {
                parent.BeginInvoke(new Action(() => Open(parent, title, text, type, horizontal, vertical, duration, false, false)));
                return null;
            }
            return Open(parent, title, text, type, horizontal, vertical, duration, false, false);
        }

        /// <summary>
        /// A question with a reply and a no button; <see cref="ClaudeToast.Result"/> holds the answer
        /// when <see cref="ClaudeToast.OnClose"/> is raised (<paramref name="defaultResult"/> if none was given).
        /// </summary>
        public static ClaudeToast Question(Form parent, string title, string text, bool defaultResult, ToastType type,
            HorizontalPosition horizontal, VerticalPosition vertical, int duration)
        {
            if (parent != null && !parent.IsDisposed && parent.InvokeRequired)
                return (ClaudeToast)parent.Invoke(new Func<ClaudeToast>(() => Open(parent, title, text, type, horizontal, vertical, duration, true, defaultResult)));
            return Open(parent, title, text, type, horizontal, vertical, duration, true, defaultResult);
        }

        private static ClaudeToast Open(Form parent, string title, string text, ToastType type,
            HorizontalPosition horizontal, VerticalPosition vertical, int duration, bool question, bool defaultResult)
        {
            if (parent == null || parent.IsDisposed) return null;
            var toast = new ClaudeToast
            {
                Title = title,
                Description = text,
                Kind = type,
                PosH = horizontal,
                PosV = vertical,
                Duration = Math.Max(0, duration),
                IsQuestion = question,
                DefaultResult = defaultResult
            };
            toast.ShowToast(parent);
            return toast;
        }
    }
}
