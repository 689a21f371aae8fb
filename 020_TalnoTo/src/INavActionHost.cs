using System;
using System.Windows.Forms;
using TalnoTo.Contracts;

namespace TalnoTo.NavigatorModel
{
    /// <summary>
    /// The surface a <see cref="NavActionRunner"/> works for (the navigator tree, the search
    /// list): its connection and host services, the dialog owner, and the hooks the runner calls
    /// back.
    /// </summary>
    public interface INavActionHost
    {
        /// <summary>The active connection; null means nothing runs.</summary>
        ConnectionRef Connection { get; }

        IHostServices Services { get; }

        /// <summary>The owner of the delete dialog.</summary>
        IWin32Window Owner { get; }

        /// <summary>The row count of Select top.</summary>
        int SelectTopRows { get; }

        /// <summary>The surface's name, at the start of a failure toast and log line.</summary>
        string Name { get; }

        /// <summary>Reloads the objects after one was created or deleted.</summary>
        void RefreshObjects();

        /// <summary>Runs <paramref name="action"/> on the surface's UI thread.</summary>
        void RunOnUi(Action action);

        /// <summary>Told the text Copy name put on the clipboard.</summary>
        void Copied(string text);

        /// <summary>Shows the delete dialog instead of ShowDialog when set (tests).</summary>
        Func<DeleteObjectDialog, DialogResult> DeleteDialogHook { get; }
    }
}
