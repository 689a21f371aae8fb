/*
 * Checks whether the assistant's external tool can be found and prompts the user when it cannot.
 * Reminder on/off is a boolean setting read and written through AssistantSettings, and the
 * configured tool path is read the same way. Show opens a ClaudeStatusDialog whose check callback
 * runs ClaudeLocator.Check against that path. CheckAtStartup runs the same check on a background
 * task and, only when the tool is not installed, posts a toast on the UI thread whose action opens
 * that dialog. Settings read failures fall back to the reminder being on and to no configured
 * path.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using TalnoTo.App.Modules;
using App.Strings;
using App.Ui;

namespace TalnoTo.App.Assistant
{
    public static class ClaudeHelp
    {
        private const string RemindKey = "remindClaudeMissing";

        /// <summary>
        /// Falls back to true both when the setting has no value (the Get default) and when reading
        /// throws, so a broken settings store leaves the reminder on.
        /// </summary>
        public static bool ReminderOn(HostServiceHub hub)
        {
            try
            {
                return AssistantSettings.ServiceFor(hub).AppStore.Get<bool>(StringTable.uV(), true);
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// Failures are logged as a warning and not rethrown, so the dialog's checkbox callback
        /// never fails because of the settings store.
        /// </summary>
        public static void SetReminder(HostServiceHub hub, bool on)
        {
            try
            {
                AssistantSettings.ServiceFor(hub).AppStore.Set(StringTable.uV(), on);
            }
            catch (Exception e)
            {
                AppLog.Warn(StringTable.Text360(), StringTable.uv() + e.Message);
            }
        }

        /// <summary>
        /// A null locator is replaced with a default one. The configured path is read once, before
        /// the dialog opens, so every check the dialog runs uses that same value.
        /// </summary>
        public static void Show(IWin32Window owner, HostServiceHub hub, ClaudeLocator locator, ClaudeState variant, Action afterFound)
        {
            var resolver = locator ?? new ClaudeLocator();
            var chosen = Configured(hub);
            using (var dialog = new ClaudeStatusDialog(
                variant,
                () => resolver.Check(chosen),
                ReminderOn(hub),
                on => SetReminder(hub, on)))
            {
                dialog.ShowDialog(owner);
                // afterFound runs only after the modal dialog has closed and only if the dialog
                // then reports ready.
                if (dialog.IsReady() && afterFound != null)
                {
                    afterFound();
                }
            }
        }

        /// <summary>
        /// Null is both the no-setting result and the error result; passed to Locate, it makes
        /// Locate search for the tool instead of testing one file.
        /// </summary>
        private static string Configured(HostServiceHub hub)
        {
            try
            {
                return AssistantSettings.ServiceFor(hub).Get<string>(StringTable.Text344(), null);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Silently returns without a form, without a hub, with the assistant disabled or with the
        /// reminder off. The check runs inside Task.Run because it may start two processes that can
        /// each wait up to ClaudeLocator.TimeoutMilliseconds.
        /// </summary>
        public static void CheckAtStartup(Form shell, HostServiceHub hub, ClaudeLocator locator, Action afterFound)
        {
            try
            {
                if (shell == null || hub == null || !AssistantSettings.IsEnabled(hub) || !ReminderOn(hub))
                {
                    return;
                }

                var resolver = locator ?? new ClaudeLocator();
                var chosen = Configured(hub);

                Task.Run(() =>
                {
                    ClaudeStatus status;
                    try
                    {
                        status = resolver.Check(chosen);
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    // Only NotInstalled leads to a prompt; Ready, NotSignedIn, Unknown and a null
                    // status all stay silent.
                    if (status == null || status.State != ClaudeState.NotInstalled)
                    {
                        return;
                    }

                    try
                    {
                        // The form may have closed while the check ran, and BeginInvoke needs a
                        // live handle. The catch below covers the handle being destroyed between
                        // this test and the call.
                        if (shell.IsDisposed || !shell.IsHandleCreated)
                        {
                            return;
                        }

                        // BeginInvoke moves the toast onto the UI thread. Accepting it opens the
                        // NotInstalled dialog with the same resolver and callback.
                        shell.BeginInvoke(new Action(() => Toasts.Ask(
                            shell,
                            StringTable.Vb(),
                            StringTable.GetString2596(),
                            () => Show(shell, hub, resolver, ClaudeState.NotInstalled, afterFound))));
                    }
                    catch (InvalidOperationException)
                    {
                    }
                });
            }
            catch (Exception e)
            {
                // Only exceptions thrown before the task starts reach this handler; failures
                // inside the task end it quietly.
                AppLog.Warn(StringTable.Text360(), StringTable.uW() + e.Message);
            }
        }
    }
}
