using System;
using System.Windows.Forms;
using App.Strings;
using TalnoTo.Contracts;
using TalnoTo.Modules.QueryExecutor;
using TalnoTo.Modules.QueryExecutor.Snippets;

namespace Completion
{
    internal static class SnippetManagerLauncher
    {
        /// <summary>Opens the snippet manager on one snippet: handed to the query
        /// view when it hosts such windows itself, otherwise shown as a dialog.</summary>
        public static void OpenSnippetManager(IHostServices host, QueryView owner, Snippet snippet)
        {
            try
            {
                var dialog = owner != null ? owner.NewSnippetManager(snippet, owner.IsLocked) : new SnippetManagerDialog(host, null, null, false, snippet);
                if (owner != null && owner.HostWindow() != null) { owner.HostWindow().Invoke(dialog); return; }
                using (dialog) dialog.ShowDialog(owner != null ? owner.FindForm() : Form.ActiveForm);
                SnippetCatalog.Saved();
            }
            catch (Exception x) { try { host.Ui.ShowToast(StringTable.wd() + x.Message); } catch (Exception) { } }
        }
    }
}
