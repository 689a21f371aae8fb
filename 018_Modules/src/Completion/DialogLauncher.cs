using System;
using System.Windows.Forms;
using App.Strings;
using TalnoTo.Contracts;
using TalnoTo.Modules.QueryExecutor;

namespace Completion
{
    /// <summary>Ouvre un éditeur du Store en dialogue modal sur la fenêtre active ; un échec d'ouverture est signalé par un toast.</summary>
    internal static class DialogLauncher
    {
        /// <summary>Seam de test — reçoit le formulaire au lieu de l'afficher.</summary>
        internal static Action<Form> ShowOverride;

        public static void ShowAliasMapDialog(IHostServices host)
        {
            Open(host, () => new AliasMapDialog(host, host.Projects == null ? null : host.Projects.ActiveConnection), StringTable.Text152());
        }

        public static void ShowVirtualKeysDialog(IHostServices host)
        {
            Open(host, () => new VirtualKeysDialog(host, host.Projects == null ? null : host.Projects.ActiveConnection), StringTable.Text153());
        }

        private static void Open(IHostServices host, Func<Form> build, string what)
        {
            try
            {
                Form dialog = build();
                // With an override set, the form is handed over and never shown or disposed here,
                // so the receiver owns it.
                if (ShowOverride != null) { ShowOverride(dialog); return; }
                using (dialog) { dialog.ShowDialog(Form.ActiveForm); }
            }
            catch (Exception ex)
            {
                // Errors from building the dialog land here too; a failing toast is swallowed so
                // nothing escapes the launcher.
                try { host.Ui.ShowToast(StringTable.Text154() + what + StringTable.Text155() + ex.Message); }
                catch (Exception) { /* l'échec du toast est ignoré */ }
            }
        }
    }
}
