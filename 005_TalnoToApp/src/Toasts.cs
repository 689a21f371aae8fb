namespace TalnoTo.App;

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TalnoTo.CustomControls.Toast;

/// <summary>Short, non-intrusive notifications: small toasts in the bottom-right corner.</summary>
public static class Toasts
{
    /// <summary>Recent toasts, newest last.</summary>
    public sealed class Record
    {
        public ToastType Type { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        /// <summary>A question toast awaiting the user's answer (Yes button).</summary>
        public bool IsQuestion { get; set; }
        /// <summary>
        /// Callback passed to Ask; it stays null for ordinary toasts.
        /// </summary>
        public Action Yes { get; set; }
    }

    /// <summary>
    /// Guarded by lock(records). Each add is followed by at most one removal of the oldest entry,
    /// so the count never exceeds MaxRecords.
    /// </summary>
    internal static readonly List<Record> records = new List<Record>();
    private const int MaxRecords = 100;

    /// <summary>While set, toasts are only recorded, not shown.</summary>
    internal static bool isSuppressed;

    /// <summary>Toast owner form used when the given control has no form.</summary>
    internal static Form fallbackForm;

    /// <summary>
    /// Display time grows with severity: 3 s for success, 4 s info, 6 s warning, 8 s error.
    /// </summary>
    public static void Success(Control owner, string text, string title = "Done")
    {
        Show(owner, ToastType.Success, title, text, 3000);
    }

    public static void Info(Control owner, string text, string title = "RenleFen")
    {
        Show(owner, ToastType.Info, title, text, 4000);
    }
    public static void Warning(Control owner, string text, string title = "Attention")
    {
        Show(owner, ToastType.Warning, title, text, 6000);
    }

    public static void Error(Control owner, string text, string title = "Something went wrong")
    {
        Show(owner, ToastType.Error, title, text, 8000);
    }

    /// <summary>
    /// A question toast: tapping Yes runs <paramref name="onYes"/>; the question is always recorded.
    /// </summary>
    public static void Ask(Control owner, string title, string text, Action onYes)
    {
        lock (records)
        {
            records.Add(new Record { Type = ToastType.Info, Title = title, Text = text, IsQuestion = true, Yes = onYes });
            if (records.Count > MaxRecords)
            {
                records.RemoveAt(0);
            }
        }

        // Recording comes first, so suppressed or unshowable questions still reach the history.
        if (isSuppressed)
        {
            return;
        }

        var form = owner != null ? owner.FindForm() : null;
        if (form == null)
        {
            form = fallbackForm;
        }

        // A disposed form or one without a handle cannot host a toast, so the message is only
        // recorded.
        if (form == null || form.IsDisposed || !form.IsHandleCreated)
        {
            return;
        }

        try
        {
            // Questions stay up for 10 s, longer than any plain toast.
            var toast = ClaudeToaster.Question(form, title, text, false, ToastType.Info, HorizontalPosition.Right,
                VerticalPosition.Bottom, 10000);
            if (toast != null && onYes != null)
            {
                // onYes runs only if the toast closes with Result true. When no toast appears, it
                // never runs here.
                toast.OnClose += delegate { if (toast.Result) { onYes(); } };
            }
        }
        catch (Exception ex)
        {
            // Display errors are logged and never propagated to the caller.
            AppLog.Warn("toast", "Question toast could not be shown: " + ex.Message);
        }
    }
    /// <summary>
    /// Shows a toast near the bottom-right of the owner form. Every message is also recorded in <see cref="records"/>.
    /// </summary>
    public static void Show(Control owner, ToastType type, string title, string text, int durationMilliseconds)
    {
        lock (records)
        {
            records.Add(new Record { Type = type, Title = title, Text = text });
            if (records.Count > MaxRecords)
            {
                records.RemoveAt(0);
            }
        }

        if (isSuppressed)
        {
            return;
        }

        var form = owner != null ? owner.FindForm() : null;
        if (form == null)
        {
            form = fallbackForm;
        }

        // Same guard as in Ask: the message stays recorded even when nothing is shown.
        if (form == null || form.IsDisposed || !form.IsHandleCreated)
        {
            return;
        }

        try
        {
            ClaudeToaster.Show(form, title, text, type, HorizontalPosition.Right, VerticalPosition.Bottom, durationMilliseconds);
        }
        catch (Exception ex)
        {
            AppLog.Warn("toast", "Claude toast could not be shown: " + ex.Message);
        }
    }
}
