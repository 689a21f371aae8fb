using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using App.Ui;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Docking2010.Views.Tabbed;
using Newtonsoft.Json.Linq;
using TalnoTo.App;
using TalnoTo.App.Modules;
using TalnoTo.App.Projects;
using TalnoTo.App.Settings;
using TalnoTo.App.Workspace;
using TalnoTo.CommonCode;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.Tests.Shared;
using Xunit;

namespace RenleFen.Tests
{
    public class ShellTests : IClassFixture<StartedApp>
    {
        private readonly StartedApp app;

        public ShellTests(StartedApp app)
        {
            this.app = app;
        }

        private static ShellForm Open()
        {
            ShellForm.SkipCloseChecks = false;
            var shell = new ShellForm();
            shell.Show();
            UiThread.Pump(500);
            return shell;
        }

        private static void Close(ShellForm shell)
        {
            shell.Close();
            UiThread.Pump(200);
        }

        private static TabbedView Tabbed(ShellForm shell)
        {
            return (TabbedView)typeof(ShellForm).GetField("tabbed", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(shell);
        }

        private static List<string> TabIds(ShellForm shell) => shell.ListTabs().Select(t => t.Id).ToList();

        private static void CloseTab(ShellForm shell, string id)
        {
            TabbedView tabbed = Tabbed(shell);
            ShellTabInfo tab = shell.ListTabs().Single(t => t.Id == id);
            BaseDocument document = tabbed.Documents.Single(d => d.Caption == tab.Title);
            tabbed.Controller.Close(document);
            UiThread.Pump(100);
        }

        [Fact]
        public void Startup_LoadsEveryPluginOfTheBuildAndTheShellOpens()
        {
            UiThread.Run(() =>
            {
                ShellForm shell = Open();
                try
                {
                    Assert.True(shell.Visible);
                    foreach (string id in app.Built.Concat(new[] { SampleModule.ModuleId }))
                    {
                        JObject manifest = JObject.Parse(File.ReadAllText(Path.Combine(app.Plugins, id, "module.json")));
                        bool provider = manifest["capabilities"].Values<string>().Contains(ModuleManifest.DatabaseProvider);
                        ModuleInfo info = provider ? AppHost.ProviderCatalog.Plugins.Single(p => p.Id == id) : AppHost.ModuleManager.EnsureLoaded(id);
                        Assert.True(info.State == ModuleState.Loaded, id + ": " + info.State + " " + info.Error);
                        if (provider)
                            Assert.All(info.Providers, p => Assert.True(AppHost.ProviderCatalog.Has(p.Type), id + " claims " + p.Type));
                    }
                }
                finally
                {
                    Close(shell);
                }
            });
        }

        [Fact]
        public void BuiltInTabs_OpenOnceEachAndClose()
        {
            UiThread.Run(() =>
            {
                ShellForm shell = Open();
                try
                {
                    foreach (string id in TabIds(shell).ToList())
                        CloseTab(shell, id);

                    shell.OpenProjectManager();
                    shell.OpenSpeedDial();
                    shell.OpenSettings();
                    shell.OpenProjectManager();
                    UiThread.Pump(200);

                    Assert.Equal(new[] { "manage", "settings", "speeddial" }, TabIds(shell).OrderBy(i => i));
                    Assert.Equal("manage", shell.ListTabs().Single(t => t.IsActive).Id);
                    Assert.NotNull(shell.ProjectManagerControl);
                    Assert.NotNull(shell.SettingsControl);

                    foreach (string id in new[] { "manage", "speeddial", "settings" })
                        CloseTab(shell, id);
                    Assert.Empty(shell.ListTabs());

                    shell.OpenSpeedDial();
                    UiThread.Pump(100);
                    Assert.Equal(new[] { "speeddial" }, TabIds(shell));
                }
                finally
                {
                    Close(shell);
                }
            });
        }

        [Fact]
        public void Session_IsSavedAtClosingAndRestoredAtTheNextStart()
        {
            UiThread.Run(() =>
            {
                ShellForm shell = Open();
                string documentTab;
                try
                {
                    foreach (string id in TabIds(shell).ToList())
                        CloseTab(shell, id);
                    shell.OpenSettings();
                    IModuleDocument document = shell.OpenDocument(AppHost.ModuleManager.EnsureLoaded(SampleModule.ModuleId), new OpenRequest());
                    document.RestoreState(System.Text.Encoding.UTF8.GetBytes("kept across starts"));
                    shell.OpenProjectManager();
                    UiThread.Pump(200);
                    documentTab = shell.ListTabs().Single(t => t.ModuleId == SampleModule.ModuleId).Id;
                }
                finally
                {
                    Close(shell);
                }

                shell = Open();
                try
                {
                    IReadOnlyList<ShellTabInfo> tabs = shell.ListTabs();
                    Assert.Contains(tabs, t => t.Id == "settings");
                    Assert.Contains(tabs, t => t.Id == documentTab && t.ModuleId == SampleModule.ModuleId);
                    Assert.Equal("manage", tabs.Single(t => t.IsActive).Id);
                    Assert.Equal("Sample: kept across starts", shell.ModuleDocuments.Single().Title);
                }
                finally
                {
                    Close(shell);
                }
            });
        }

        [Fact]
        public void ModuleCommands_AreFoundByTheSameFullIdEverywhere()
        {
            UiThread.Run(() =>
            {
                ShellForm shell = Open();
                try
                {
                    ModuleInfo sample = AppHost.ModuleManager.EnsureLoaded(SampleModule.ModuleId);
                    HostCommand command = AppHost.ModuleManager.GetCommands().Single(c => c.Module == sample);

                    Assert.Equal(SampleModule.Shortcut, sample.Services.Ui.ShortcutOf(SampleModule.CommandId));
                    Assert.Equal("hi", sample.Services.Settings.Get<string>(SampleModule.GreetingKey));
                    Assert.True(AppHost.CommandRunner.Execute(command.FullId, new CommandContext { Services = sample.Services }));
                    Assert.Equal("ran", sample.Services.Settings.Get<string>(SampleModule.GreetingKey));
                }
                finally
                {
                    Close(shell);
                }
            });
        }

        [Fact]
        public void EditorThemeButton_OpensTheDialogOnEachEnginesSample()
        {
            UiThread.Run(() =>
            {
                ShellForm shell = Open();
                try
                {
                    shell.OpenSettings();
                    UiThread.Pump(200);
                    var samples = new List<string>();
                    shell.SettingsControl.themeDialogFactory = dialog =>
                    {
                        foreach (EditorSamples.Engine engine in EditorSamples.Engines)
                        {
                            dialog.SelectEngine(engine);
                            samples.Add(dialog.SampleEditor.Text);
                        }
                        return System.Windows.Forms.DialogResult.Cancel;
                    };
                    Descendants(shell.SettingsControl).OfType<DevExpress.XtraEditors.SimpleButton>().Single(b => b.Text.StartsWith("Editor theme")).PerformClick();
                    Assert.Equal(6, samples.Distinct().Count(t => t.StartsWith("--")));
                }
                finally
                {
                    Close(shell);
                }
            });
        }

        [Fact]
        public void Settings_ListTheRememberedOpenWithChoices()
        {
            UiThread.Run(() =>
            {
                AppHost.Configuration.IntentChoices.Add("db.object.open|table|design|ezsql.tabledesigner");
                ShellForm shell = Open();
                try
                {
                    shell.OpenSettings();
                    var list = (DevExpress.XtraEditors.ListBoxControl)shell.SettingsControl.Controls.Find("intentList", true).Single();
                    Assert.Equal("db.object.open/table/design → Table Designer", list.Items.Cast<object>().Single().ToString());
                }
                finally
                {
                    AppHost.Configuration.IntentChoices.Clear();
                    Close(shell);
                }
            });
        }

        [Fact]
        public void OpenWith_KeepsTheRememberChoiceOnceTheDialogIsHidden()
        {
            UiThread.Run(() =>
            {
                using (var dialog = new OpenWithDialog("table", new HostIntentHandler[0]))
                {
                    dialog.Controls.OfType<DevExpress.XtraEditors.CheckEdit>().Single().Checked = true;
                    Assert.True(dialog.Remember);
                }
            });
        }

        [Fact]
        public void StepSection_NotYetOnScreen_IsAsTallAsItsLines()
        {
            UiThread.Run(() =>
            {
                using (var section = new CollapsibleSection())
                {
                    ToggleLabel line = section.AddItem("app.listProjects");
                    Assert.True(section.Height > line.Height, section.Height.ToString());
                }
            });
        }

        [Fact]
        public void Import_OfAProjectAlreadyThere_TakesTheRememberedChoiceWithoutAsking()
        {
            UiThread.Run(() =>
            {
                string root = StartedApp.NewTemp("renlefen-import");
                ProjectInfo project = AppHost.Projects.CreateProject("Harbour", null, Path.Combine(root, "harbour"), false, null);
                string package = Path.Combine(root, "harbour.cidproj");
                ProjectPackage.Export(AppHost.Projects, project, package, null, false);
                AppHost.Projects.AddConnection(project, new ConnectionInfo { Name = "added after the export", Type = ConnectionType.Sqlite, Database = "x" }, "Data Source=x.db");
                ModuleSettingsService manager = HostSettings.ServiceFor(AppHost.Hub, "app.projectmanager", HostSettings.ProjectManagerDefinition());
                manager.Set(HostSettings.ProjectManager.ImportExisting, HostSettings.ProjectManager.ImportReplace);
                var asked = new List<string>();
                var answering = new System.Windows.Forms.Timer { Interval = 100 };
                answering.Tick += (sender, e) =>
                {
                    foreach (System.Windows.Forms.Form form in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.Modal).ToList())
                    {
                        var open = Descendants(form).OfType<System.Windows.Forms.Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Open");
                        if (open != null) open.PerformClick();
                        else { asked.Add(form.Text); form.Close(); }
                    }
                };
                ShellForm shell = Open();
                try
                {
                    shell.OpenProjectManager();
                    var dialog = (System.Windows.Forms.OpenFileDialog)typeof(ProjectManagerControl).GetField("openFileDialog", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(shell.ProjectManagerControl);
                    dialog.FileName = package;
                    answering.Start();
                    shell.ProjectManagerControl.ImportProject();

                    Assert.Empty(asked);
                    Assert.Empty(AppHost.Projects.Projects.Single(p => p.Info.Id == project.Id).Info.Connections);
                }
                finally
                {
                    answering.Dispose();
                    manager.Reset(HostSettings.ProjectManager.ImportExisting);
                    Close(shell);
                }
            });
        }

        private static IEnumerable<System.Windows.Forms.Control> Descendants(System.Windows.Forms.Control parent) =>
            parent.Controls.Cast<System.Windows.Forms.Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

        [Fact]
        public void HostSettings_TakeEffectWhenTheyChange()
        {
            UiThread.Run(() =>
            {
                ModuleSettingsService general = HostSettings.ServiceFor(AppHost.Hub, StartWithModule.TabGeneral, HostSettings.GeneralDefinition());
                var speedDial = new SpeedDialSettings(AppHost.Hub);
                try
                {
                    general.Set(HostSettings.General.ConnectionTimeout, 42);
                    general.Set(HostSettings.General.CommandTimeout, 0);
                    speedDial.Service.Set(HostSettings.SpeedDial.RecentsCap, 12);

                    Assert.Equal(42, AppTimeouts.Connection);
                    Assert.Equal(0, AppTimeouts.Command);
                    Assert.Equal(12, AppHost.Projects.RecentsCap);
                }
                finally
                {
                    general.Reset(HostSettings.General.ConnectionTimeout);
                    general.Reset(HostSettings.General.CommandTimeout);
                    speedDial.Service.Reset(HostSettings.SpeedDial.RecentsCap);
                }
                Assert.Equal(15, AppTimeouts.Connection);
                Assert.Equal(HostSettings.SpeedDial.DefaultRecents, AppHost.Projects.RecentsCap);
            });
        }
    }
}
