using System;
using System.Diagnostics;

namespace TalnoTo.Editor.Scintilla
{
    /// <summary>
    /// The editor's trace: off unless the environment variable RENLEFEN_EDITOR_TRACE is set, then
    /// one line per call to the .NET trace listeners.
    /// </summary>
    internal static class TraceLog
    {
        public static readonly bool Enabled = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("RENLEFEN_EDITOR_TRACE"));

        public static void Write(string message)
        {
            if (Enabled)
            {
                Trace.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " editor " + message);
            }
        }

        /// <summary>A scroll: the first visible line, the 1-based caret line and the line count.</summary>
        public static void WriteScroll(int firstVisibleLine, int caretLine, int lineCount)
        {
            Write("scroll top=" + firstVisibleLine + " caret=" + caretLine + " lines=" + lineCount);
        }
    }
}
