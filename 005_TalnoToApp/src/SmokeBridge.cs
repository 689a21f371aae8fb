/*
 * Opens a module's document tab in the shell directly, without menus; passing a form other than
 * ShellForm gives null.
 */
namespace TalnoTo.App;

using System.Windows.Forms;
using TalnoTo.App.Modules;
using TalnoTo.Contracts;

/// <summary>Backdoor for smoke runs and self-tests: open a module tab without menus.</summary>
public static class SmokeBridge
{
    public static IModuleDocument OpenModuleTab(Form shell, string moduleId)
    {
        ShellForm shellForm = shell as ShellForm;
        if (shellForm == null)
        {
            return null;
        }

        // Requires AppHost.Startup to have run. Gives null when the module cannot be loaded;
        // otherwise the tab opens with the current active connection.
        ModuleInfo moduleInfo = global::App.Ui.AppHost.ModuleManager.EnsureLoaded(moduleId);
        if (moduleInfo == null)
        {
            return null;
        }

        return shellForm.OpenDocument(moduleInfo, new OpenRequest { Connection = new ProjectsAdapter(global::App.Ui.AppHost.Hub).ActiveConnection });
    }
}
