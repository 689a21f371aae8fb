/*
 * Builds the settings screen as a tabbed DevExpress control and writes the user's edits back to
 * the shared Configuration through the saveConfiguration callback. The constructor must run in a
 * fixed order. It reloads the settings stores, then fills the module and intent lists, then the
 * license box. It then builds the general, speed-dial and project-manager pages and binds the
 * assistant section. Last, it adds one tab for each loaded module that has settings fields. Every
 * page's field builder is registered in builders under its module id, so RefreshFromDisk can
 * re-read them all. Pending restart notices from the settings stores are shown in a banner above
 * the tabs, and store notices and license status events keep that banner and the license box
 * current.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.Strings;
using App.Ui;
using CidToolbox.LicenseClient;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout;
using DevExpress.XtraTab;
using TalnoTo.App.Modules;
using TalnoTo.App.Shell;
using TalnoTo.CommonCode;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.App.Settings
{
    public class SettingsControl : UserControl
    {
        private readonly Configuration configuration;
        private readonly ModuleManager moduleManager;
        private readonly Action saveConfiguration;
        private readonly HostServiceHub serviceHub;
        /// <summary>
        /// Keyed by module id, with the general page under StringEntry665; a second build for the
        /// same id replaces the earlier builder, so RefreshFromDisk only reaches the newest one.
        /// </summary>
        private readonly Dictionary<string, SettingsFieldBuilder> builders = new Dictionary<string, SettingsFieldBuilder>();
        /// <summary>
        /// Filled by AddModuleKeyboard and keyed case-insensitively, so "App.X" and "app.x" share
        /// one slot.
        /// </summary>
        private readonly Dictionary<string, KeyboardSection> keyboardSections = new Dictionary<string, KeyboardSection>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Set while modulesList is rebuilt, so that adding items with a check state does not reach
        /// OnModuleItemCheck and rewrite DisabledModules.
        /// </summary>
        private bool loadingModules;
        public const string SpeedDialId = "app.speeddial";
        public const string ProjectManagerId = "app.projectmanager";
        /// <summary>
        /// Assigned in InitializeHostPages before BuildGeneralSettings runs, because the general
        /// definition captures this delegate.
        /// </summary>
        private Action resetLayout;
        private ModuleSettingsService generalSettings;
        private EditorThemeDialog themeDialog;
        /// <summary>
        /// When set, ShowThemeDialog calls this instead of showing the dialog modally, and its
        /// result is taken as the user's answer.
        /// </summary>
        internal Func<EditorThemeDialog, DialogResult> themeDialogFactory;
        /// <summary>
        /// Kept so the same delegate instance can later be removed from LicenseGate.StatusChanged;
        /// it stays null when no license is set up.
        /// </summary>
        private EventHandler licenseStatusChanged;

        public SettingsControl()
        {
            InitializeComponent();
        }

        public SettingsControl(HostServiceHub hub, Configuration config, ModuleManager modules, Action? saveConfig) : this()
        {
            serviceHub = hub;
            configuration = config;
            moduleManager = modules;
            saveConfiguration = saveConfig;
            // Stores are reloaded before any page is built, so the fields start from the values on
            // disk and not from values cached earlier.
            serviceHub.SettingsStores.ReloadAll();
            LoadModules();
            InitializeLicense();
            InitializeHostPages();
            assistantSettingsSection.Bind(serviceHub, AppHost.Assistant, null);
            AddModulePages();
            UpdateRestartNotice();
            // Subscribed after the first UpdateRestartNotice, so the banner is already current
            // when later notices arrive.
            serviceHub.SettingsStores.Notice += OnSettingsNotice;
        }

        private void LoadModules()
        {
            // The try/finally clears the flag even if listing modules throws, otherwise every
            // later check change would be ignored.
            loadingModules = true;
            try
            {
                modulesList.Items.Clear();
                foreach (ModuleInfo module in moduleManager.Modules)
                {
                    var text = module.DisplayName;
                    if (module.State == ModuleState.Incompatible || module.State == ModuleState.Failed)
                    {
                        // Only failed or incompatible modules get this suffix: the state in lower
                        // case, then the error text if there is one.
                        text += StringTable.Text359() + module.State.ToString().ToLowerInvariant() + (string.IsNullOrEmpty(module.Error) ? string.Empty : StringTable.Text9() + module.Error) + StringTable.Text124();
                    }
                    // Incompatible and failed modules are shown checked but disabled, so the user
                    // cannot toggle them; only Disabled ones start unchecked.
                    var item = new CheckedListBoxItem(module, text, module.State == ModuleState.Disabled ? CheckState.Unchecked : CheckState.Checked);
                    item.Enabled = module.State != ModuleState.Incompatible && module.State != ModuleState.Failed;
                    modulesList.Items.Add(item);
                }
                LoadIntentChoices();
            }
            finally
            {
                loadingModules = false;
            }
        }

        /// <summary>
        /// Each entry has the form aliases then module id, joined by '|'. For "open|o|app.x", the
        /// last '|' gives the module id "app.x" and the aliases "open" and "o". Empty aliases are
        /// dropped, so "|app.x" gets an empty alias text. Entries with no '|' are skipped.
        /// </summary>
        private void LoadIntentChoices()
        {
            intentList.Items.Clear();
            foreach (var choice in configuration.IntentChoices)
            {
                var separator = choice.LastIndexOf('|');
                if (separator < 0)
                {
                    continue;
                }

                var moduleId = choice.Substring(separator + 1);
                var module = moduleManager.Find(moduleId);
                var aliases = choice.Substring(0, separator).Split('|');
                var alias = string.Join(StringTable.CachedString802(), aliases.Where(t => !string.IsNullOrEmpty(t)));
                var item = new IntentChoiceItem();
                item.SetChoice(choice);
                // Falls back to the raw module id when no module with that id is known, so choices
                // for removed modules still show up and can be deleted.
                item.SetLabel(alias + StringTable.CachedString803() + (module != null ? module.DisplayName : moduleId));
                intentList.Items.Add(item);
            }

            // The rebuilt list has no selection, so Remove starts disabled until
            // OnIntentSelectionChanged enables it.
            removeIntentButton.Enabled = false;
            clearIntentsButton.Enabled = intentList.Items.Count > 0;
        }

        private void OnModuleItemCheck(object? sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
        {
            if (loadingModules)
            {
                return;
            }

            var item = modulesList.Items[e.Index];
            var module = (ModuleInfo)item.Value;
            // Every case-insensitive match is removed first and the id is then re-added only when
            // unchecked, so this handler never leaves duplicates; checking a module simply drops
            // it from the list.
            configuration.DisabledModules.RemoveAll(t => string.Equals(t, module.Id, StringComparison.OrdinalIgnoreCase));
            if (e.State == CheckState.Unchecked)
            {
                configuration.DisabledModules.Add(module.Id);
            }

            // Each single toggle is saved at once; this control does not batch changes.
            saveConfiguration();
        }

        private void OnIntentSelectionChanged(object? sender, EventArgs e)
        {
            removeIntentButton.Enabled = intentList.SelectedItem != null;
        }

        private void OnRemoveIntentClick(object? sender, EventArgs e)
        {
            if (!(intentList.SelectedItem is IntentChoiceItem item))
            {
                return;
            }

            // Removes by the stored raw string, which matches the configuration entry exactly, and
            // then rebuilds the list from configuration.
            configuration.IntentChoices.Remove(item.GetChoice());
            saveConfiguration();
            LoadIntentChoices();
        }

        private void OnClearIntentsClick(object? sender, EventArgs e)
        {
            configuration.IntentChoices.Clear();
            saveConfiguration();
            LoadIntentChoices();
        }

        public IReadOnlyDictionary<string, SettingsFieldBuilder> Builders => builders;

        public IReadOnlyList<string> TabTitles => tabs.TabPages.Select(t => t.Text).ToList();

        public Control? FindFieldControl(string prefix, string ownerId, string key)
        {
            // Searches all nested controls by the name SettingsFieldBuilder generates, and returns
            // null when no field with that name exists.
            return Controls.Find(SettingsFieldBuilder.ControlName(prefix, ownerId, key), true).FirstOrDefault();
        }

        public XtraTabPage? FindPage(string title)
        {
            // Titles are compared exactly and case-sensitively, and the first matching page wins.
            return tabs.TabPages.FirstOrDefault(t => t.Text == title);
        }

        public void SelectPage(string title)
        {
            var page = FindPage(title);
            if (page != null)
            {
                tabs.SelectedTabPage = page;
            }
        }

        /// <summary>
        /// Reloads the stores, then lets each registered builder re-read its values, then redraws
        /// the restart banner.
        /// </summary>
        public void RefreshFromDisk()
        {
            serviceHub.SettingsStores.ReloadAll();
            foreach (var builder in builders.Values)
            {
                builder.RefreshFromStore();
            }

            UpdateRestartNotice();
        }

        private void UpdateRestartNotice()
        {
            var notices = serviceHub.SettingsStores.PendingNotices.ToArray();
            restartNotice.Text = string.Join(StringTable.CachedString804(), notices);
            // The banner is hidden whenever the stores report no pending notices.
            restartNotice.Visible = notices.Length != 0;
        }

        private void InitializeHostPages()
        {
            ShellForm? shellForm = null;
            // The host form is looked up only when a callback actually runs, because during
            // construction the control has no parent yet. A null result is not cached, so later
            // calls try again.
            Func<ShellForm?> shell = () => shellForm ?? (shellForm = FindForm() as ShellForm);
            resetLayout = () =>
            {
                ShellForm? host = shell();
                host?.ResetLayout();
            };

            // Must follow the resetLayout assignment above, since the general definition captures
            // it.
            BuildGeneralSettings();
            InitializeShellKeyboard();
            AddHostSettingsPage(speedDialPage, StringTable.CachedString805(), HostSettings.SpeedDialDefinition(), speedDialHint);
            AddHostSettingsPage(projectManagerPage, StringTable.CachedString729(), HostSettings.ProjectManagerDefinition(() =>
            {
                ShellForm? host = shell();
                host?.OpenProjectManager();
            }), projectManagerHint);
        }

        internal AssistantSettingsSection GetAssistantSettings()
        {
            return assistantSettingsSection;
        }

        private void InitializeShellKeyboard()
        {
            if (AppHost.KeyBindings == null)
            {
                // Without a key-binding service the whole shell keyboard group is hidden rather
                // than shown empty.
                keyboardGroup.Visible = false;
                return;
            }

            keyboardSection.Intro = StringTable.CachedString806();
            // Shell rows come from the fixed set, and the extra-commands source is always an empty
            // list.
            keyboardSection.Bind(AppHost.KeyBindings, KeyboardRows.ShellFixed, () => new List<KeyBindingCommand>());
        }

        /// <summary>
        /// Adds a keyboard section to a module's page only when key bindings and the module manager
        /// exist, the module owns at least one command, and the page holds a LayoutControl.
        /// Otherwise it returns without a section.
        /// </summary>
        private void AddModuleKeyboard(XtraTabPage page, ModuleInfo module)
        {
            if (AppHost.KeyBindings == null || AppHost.ModuleManager == null)
            {
                return;
            }

            var moduleId = module.Id;
            var displayName = module.DisplayName;
            if (!AppHost.ModuleManager.GetCommands().Any(t => string.Equals(t.Module.Id, moduleId, StringComparison.OrdinalIgnoreCase)))
            {
                return;
            }

            var layout = page.Controls.OfType<LayoutControl>().FirstOrDefault();
            if (layout == null)
            {
                return;
            }

            var section = new KeyboardSection
            {
                Name = StringTable.CachedString807() + moduleId.Replace('.', '_'),
            };
            section.Intro = StringTable.CachedString808() + displayName + StringTable.CachedString809();
            // Rows are produced by a delegate, so the module's commands and bindings are read when
            // the section asks for them, not fixed here.
            section.Bind(AppHost.KeyBindings, () => KeyboardRows.ForModule(AppHost.ModuleManager.GetCommands(), moduleId, displayName, AppHost.KeyBindings), () => ShellForm.GetKeyBindingCommands());
            layout.BeginUpdate();
            try
            {
                var group = layout.Root.AddGroup(StringTable.CachedString810());
                var item = group.AddItem(string.Empty, section);
                item.TextVisible = false;
                item.SizeConstraintsType = SizeConstraintsType.Custom;
                item.MinSize = new Size(300, 350);
                // With DevExpress size constraints a zero width means no limit, so the width can
                // grow while the height is pinned at 350.
                item.MaxSize = new Size(0, 350);
                var space = layout.Root.Items.OfType<EmptySpaceItem>().FirstOrDefault();
                // Moves the existing empty space item below the new group, so the filler stays
                // last in the layout.
                space?.Move(group, DevExpress.XtraLayout.Utils.InsertType.Bottom);
            }
            finally
            {
                layout.EndUpdate();
            }

            // A later section for the same module id replaces this entry.
            KeyboardSections[moduleId] = section;
        }

        public Dictionary<string, KeyboardSection> KeyboardSections => keyboardSections;

        public KeyboardSection GeneralKeyboard => keyboardSection;

        private void BuildGeneralSettings()
        {
            // The definition receives callbacks to reset the layout, show a toast, open the theme
            // dialog and read the current theme choice.
            var definition = HostSettings.GeneralDefinition(resetLayout, message => Toasts.Info(FindForm(), message, StringTable.StringEntry579()), OpenEditorThemeDialog, () => GetEditorThemeChoice());
            ModuleSettingsService service = new ModuleSettingsService(serviceHub, StringTable.StringEntry665(), () => definition);
            generalSettings = service;
            service.AppStore.ToString();

            var builder = new SettingsFieldBuilder(StringTable.StringEntry665(), service, () => null);
            // Old children are removed and disposed because this method runs again after a theme
            // change. The list is copied first because the collection cannot change while it is
            // being enumerated.
            foreach (Control child in generalLayout.Controls.Cast<Control>().ToList())
            {
                generalLayout.Controls.Remove(child);
                child.Dispose();
            }

            generalLayout.Controls.Add(builder.Build(definition));
            builders[StringTable.StringEntry665()] = builder;
        }

        private string GetEditorThemeChoice()
        {
            // generalSettings is null until the first build. The stored value is used only when it
            // is not blank; otherwise StringEntry553 is the default.
            var stored = generalSettings != null ? generalSettings.Get<string>(StringTable.CachedString769()) : null;
            return !string.IsNullOrWhiteSpace(stored) ? stored : StringTable.StringEntry553();
        }

        public EditorThemeDialog? ThemeDialog
        {
            get => themeDialog;
            private set => themeDialog = value;
        }

        /// <summary>
        /// Does nothing when no editor service exists. ThemeDialog is non-null only while the
        /// dialog is open. On OK the choice is stored, applied to the editors only if it differs
        /// from the current one, and the general page is rebuilt to show it.
        /// </summary>
        private void OpenEditorThemeDialog()
        {
            if (serviceHub.Editors == null)
            {
                return;
            }

            using EditorThemeDialog dialog = new EditorThemeDialog(serviceHub.Editors, GetEditorThemeChoice());
            ThemeDialog = dialog;
            DialogResult result = ShowThemeDialog(dialog);
            ThemeDialog = null;
            if (result != DialogResult.OK)
            {
                return;
            }

            generalSettings.Set(StringTable.CachedString769(), dialog.Choice);
            if (serviceHub.Editors.ThemeChoice != dialog.Choice)
            {
                serviceHub.Editors.SetThemeChoice(dialog.Choice);
            }

            BuildGeneralSettings();
        }

        private DialogResult ShowThemeDialog(EditorThemeDialog dialog)
        {
            if (themeDialogFactory != null)
            {
                return themeDialogFactory(dialog);
            }

            return dialog.ShowDialog(FindForm());
        }

        private void AddHostSettingsPage(XtraTabPage page, string moduleId, SettingsDefinition definition, LabelControl hint)
        {
            var service = new ModuleSettingsService(serviceHub, moduleId, () => definition);
            service.AppStore.ToString();

            // The hint shows only for an empty definition, and in that case no builder is
            // registered for this id.
            hint.Visible = definition.Fields.Count == 0;

            if (definition.Fields.Count == 0)
            {
                return;
            }

            AddSettingsFields(page, moduleId, definition, service, () => null);
        }

        private void OnAboutClick(object? sender, EventArgs e)
        {
            using AboutDialog dialog = new AboutDialog();
            dialog.ShowDialog(FindForm());
        }

        private void AddSettingsFields(XtraTabPage page, string moduleId, SettingsDefinition definition, ModuleSettingsService service, Func<ConnectionRef?> resolver)
        {
            var builder = new SettingsFieldBuilder(moduleId, service, resolver);
            page.Controls.Add(builder.Build(definition));
            builders[moduleId] = builder;
        }

        private void AddModulePages()
        {
            // Disabled, incompatible and failed modules get no tab. EnsureLoaded may load a module
            // here, and modules that do not reach Loaded, or that have no settings fields, are
            // skipped too.
            foreach (var info in moduleManager.Modules.Where(t => t.State != ModuleState.Disabled && t.State != ModuleState.Incompatible && t.State != ModuleState.Failed))
            {
                var loaded = moduleManager.EnsureLoaded(info.Id);
                if (loaded == null || loaded.State != ModuleState.Loaded || loaded.Settings == null || loaded.Settings.Fields.Count == 0)
                {
                    continue;
                }

                var page = new XtraTabPage
                {
                    Text = loaded.DisplayName,
                    Name = StringTable.CachedString811() + loaded.Id,
                };
                var service = new ModuleSettingsService(serviceHub, loaded);
                var projects = loaded.Services != null ? loaded.Services.Projects : null;
                // Reads ActiveConnection each time it is called, so fields follow the project that
                // is active then, not the one active while the page was built.
                ConnectionRef? resolver() => projects?.ActiveConnection;
                AddSettingsFields(page, loaded.Id, loaded.Settings, service, resolver);
                // Runs after AddSettingsFields because the keyboard section is placed into the
                // LayoutControl that the builder just put on the page.
                AddModuleKeyboard(page, loaded);
                tabs.TabPages.Add(page);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraTab.XtraTabControl tabs;
        private DevExpress.XtraTab.XtraTabPage generalPage;
        private DevExpress.XtraEditors.PanelControl generalLayout;
        private DevExpress.XtraEditors.SimpleButton aboutButton;
        private DevExpress.XtraTab.XtraTabPage speedDialPage;
        private DevExpress.XtraEditors.LabelControl speedDialHint;
        private DevExpress.XtraTab.XtraTabPage projectManagerPage;
        private DevExpress.XtraTab.XtraTabPage assistantTab;
        private AssistantSettingsSection assistantSettingsSection;
        private DevExpress.XtraEditors.LabelControl projectManagerHint;
        private DevExpress.XtraEditors.LabelControl restartNotice;
        private DevExpress.XtraEditors.GroupControl licenseGroup;
        private DevExpress.XtraEditors.LabelControl licenseInfoLabel;
        private DevExpress.XtraEditors.LabelControl licenseStatusLabel;
        private DevExpress.XtraEditors.SimpleButton manageLicenseButton;
        private DevExpress.XtraEditors.GroupControl intentsGroup;
        private DevExpress.XtraEditors.ListBoxControl intentList;
        private DevExpress.XtraEditors.SimpleButton removeIntentButton;
        private DevExpress.XtraEditors.SimpleButton clearIntentsButton;
        private DevExpress.XtraEditors.LabelControl intentListLabel;
        private DevExpress.XtraEditors.GroupControl modulesGroup;
        private DevExpress.XtraEditors.CheckedListBoxControl modulesList;
        private DevExpress.XtraEditors.LabelControl modulesHint;
        private DevExpress.XtraEditors.GroupControl keyboardGroup;
        private KeyboardSection keyboardSection;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            tabs = new DevExpress.XtraTab.XtraTabControl();
            generalPage = new DevExpress.XtraTab.XtraTabPage();
            generalLayout = new DevExpress.XtraEditors.PanelControl();
            aboutButton = new DevExpress.XtraEditors.SimpleButton();
            speedDialPage = new DevExpress.XtraTab.XtraTabPage();
            speedDialHint = new DevExpress.XtraEditors.LabelControl();
            assistantTab = new DevExpress.XtraTab.XtraTabPage();
            assistantSettingsSection = new AssistantSettingsSection();
            projectManagerPage = new DevExpress.XtraTab.XtraTabPage();
            projectManagerHint = new DevExpress.XtraEditors.LabelControl();
            restartNotice = new DevExpress.XtraEditors.LabelControl();
            licenseGroup = new DevExpress.XtraEditors.GroupControl();
            licenseInfoLabel = new DevExpress.XtraEditors.LabelControl();
            licenseStatusLabel = new DevExpress.XtraEditors.LabelControl();
            manageLicenseButton = new DevExpress.XtraEditors.SimpleButton();
            intentsGroup = new DevExpress.XtraEditors.GroupControl();
            intentList = new DevExpress.XtraEditors.ListBoxControl();
            removeIntentButton = new DevExpress.XtraEditors.SimpleButton();
            clearIntentsButton = new DevExpress.XtraEditors.SimpleButton();
            intentListLabel = new DevExpress.XtraEditors.LabelControl();
            modulesGroup = new DevExpress.XtraEditors.GroupControl();
            modulesList = new DevExpress.XtraEditors.CheckedListBoxControl();
            modulesHint = new DevExpress.XtraEditors.LabelControl();
            keyboardGroup = new DevExpress.XtraEditors.GroupControl();
            keyboardSection = new KeyboardSection();
            ((System.ComponentModel.ISupportInitialize)(tabs)).BeginInit();
            tabs.SuspendLayout();
            generalPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(generalLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(licenseGroup)).BeginInit();
            licenseGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(intentsGroup)).BeginInit();
            intentsGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(intentList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(modulesGroup)).BeginInit();
            modulesGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(modulesList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(keyboardGroup)).BeginInit();
            keyboardGroup.SuspendLayout();
            SuspendLayout();
            // 
            // tabs
            // 
            tabs.Dock = System.Windows.Forms.DockStyle.Fill;
            tabs.Location = new System.Drawing.Point(0, 0);
            tabs.Name = StringTable.CachedString812();
            tabs.SelectedTabPage = generalPage;
            tabs.Size = new System.Drawing.Size(900, 640);
            tabs.TabIndex = 0;
            tabs.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] { generalPage, speedDialPage, projectManagerPage, assistantTab });
            // 
            // speedDialPage
            // 
            speedDialPage.Controls.Add(speedDialHint);
            speedDialPage.Name = StringTable.CachedString813();
            speedDialPage.Size = new System.Drawing.Size(898, 609);
            speedDialPage.Text = StringTable.Text170();
            // 
            // speedDialHint
            // 
            speedDialHint.Location = new System.Drawing.Point(16, 16);
            speedDialHint.Name = StringTable.CachedString814();
            speedDialHint.Text = StringTable.CachedString815();
            // 
            // assistantTab
            // 
            assistantTab.Controls.Add(assistantSettingsSection);
            assistantTab.Name = StringTable.CachedString818();
            assistantTab.Size = new System.Drawing.Size(898, 609);
            assistantTab.Text = StringTable.StringEntry372();
            // 
            // assistantSettingsSection
            // 
            assistantSettingsSection.Dock = System.Windows.Forms.DockStyle.Fill;
            assistantSettingsSection.Location = new System.Drawing.Point(0, 0);
            assistantSettingsSection.Name = StringTable.CachedString819();
            assistantSettingsSection.Size = new System.Drawing.Size(898, 609);
            assistantSettingsSection.TabIndex = 0;
            // 
            // projectManagerPage
            // 
            projectManagerPage.Controls.Add(projectManagerHint);
            projectManagerPage.Name = StringTable.CachedString816();
            projectManagerPage.Size = new System.Drawing.Size(898, 609);
            projectManagerPage.Text = StringTable.CachedString817();
            // 
            // projectManagerHint
            // 
            projectManagerHint.Location = new System.Drawing.Point(16, 16);
            projectManagerHint.Name = StringTable.CachedString820();
            projectManagerHint.Text = StringTable.CachedString815();
            // 
            // restartNotice
            // 
            restartNotice.Appearance.ForeColor = System.Drawing.Color.FromArgb(204, 51, 51);
            restartNotice.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            restartNotice.Dock = System.Windows.Forms.DockStyle.Top;
            restartNotice.Name = StringTable.CachedString821();
            restartNotice.Padding = new System.Windows.Forms.Padding(8, 6, 8, 6);
            restartNotice.Size = new System.Drawing.Size(900, 30);
            restartNotice.TabIndex = 1;
            restartNotice.Visible = false;
            // 
            // generalPage
            // 
            generalPage.AutoScroll = true;
            generalPage.Controls.Add(generalLayout);
            generalPage.Controls.Add(aboutButton);
            generalPage.Controls.Add(licenseGroup);
            generalPage.Controls.Add(keyboardGroup);
            generalPage.Controls.Add(intentsGroup);
            generalPage.Controls.Add(modulesGroup);
            generalPage.Name = StringTable.CachedString822();
            generalPage.Size = new System.Drawing.Size(898, 609);
            generalPage.Text = StringTable.CachedString823();
            // 
            // generalLayout
            // 
            generalLayout.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            generalLayout.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            generalLayout.Location = new System.Drawing.Point(12, 12);
            generalLayout.Name = StringTable.CachedString824();
            generalLayout.Size = new System.Drawing.Size(870, 300);
            generalLayout.TabIndex = 3;
            // 
            // aboutButton
            // 
            aboutButton.Location = new System.Drawing.Point(12, 1212);
            aboutButton.Name = StringTable.CachedString825();
            aboutButton.Size = new System.Drawing.Size(170, 28);
            aboutButton.TabIndex = 4;
            aboutButton.Text = StringTable.CachedString826();
            aboutButton.Click += OnAboutClick;
            // 
            // modulesGroup
            // 
            modulesGroup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            modulesGroup.Controls.Add(modulesList);
            modulesGroup.Controls.Add(modulesHint);
            modulesGroup.Location = new System.Drawing.Point(12, 428);
            modulesGroup.Name = StringTable.CachedString827();
            modulesGroup.Size = new System.Drawing.Size(870, 180);
            modulesGroup.TabIndex = 0;
            modulesGroup.Text = StringTable.Text80();
            // 
            // modulesList
            // 
            modulesList.Dock = System.Windows.Forms.DockStyle.Fill;
            modulesList.Name = StringTable.CachedString828();
            modulesList.TabIndex = 0;
            modulesList.ItemCheck += OnModuleItemCheck;
            // 
            // modulesHint
            // 
            modulesHint.Dock = System.Windows.Forms.DockStyle.Bottom;
            modulesHint.Name = StringTable.CachedString829();
            modulesHint.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            modulesHint.TabIndex = 1;
            modulesHint.Text = StringTable.CachedString830();
            // 
            // keyboardGroup
            // 
            keyboardGroup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            keyboardGroup.Controls.Add(keyboardSection);
            keyboardGroup.Location = new System.Drawing.Point(12, 832);
            keyboardGroup.Name = StringTable.CachedString831();
            keyboardGroup.Size = new System.Drawing.Size(870, 366);
            keyboardGroup.TabIndex = 5;
            keyboardGroup.Text = StringTable.CachedString832();
            // 
            // keyboardSection
            // 
            keyboardSection.Dock = System.Windows.Forms.DockStyle.Fill;
            keyboardSection.Location = new System.Drawing.Point(2, 23);
            keyboardSection.Name = StringTable.CachedString833();
            keyboardSection.Size = new System.Drawing.Size(866, 341);
            keyboardSection.TabIndex = 0;
            // 
            // licenseGroup
            // 
            licenseGroup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            licenseGroup.Controls.Add(licenseInfoLabel);
            licenseGroup.Controls.Add(licenseStatusLabel);
            licenseGroup.Controls.Add(manageLicenseButton);
            licenseGroup.Location = new System.Drawing.Point(12, 324);
            licenseGroup.Name = StringTable.CachedString834();
            licenseGroup.Size = new System.Drawing.Size(870, 92);
            licenseGroup.TabIndex = 6;
            licenseGroup.Text = StringTable.CachedString835();
            // 
            // licenseInfoLabel
            // 
            licenseInfoLabel.Location = new System.Drawing.Point(12, 33);
            licenseInfoLabel.Name = StringTable.CachedString836();
            licenseInfoLabel.Text = StringTable.CachedString837();
            // 
            // licenseStatusLabel
            // 
            licenseStatusLabel.Appearance.Font = new System.Drawing.Font(StringTable.Text136(), 9F, System.Drawing.FontStyle.Bold);
            licenseStatusLabel.Appearance.Options.UseFont = true;
            licenseStatusLabel.Location = new System.Drawing.Point(12, 60);
            licenseStatusLabel.Name = StringTable.CachedString838();
            licenseStatusLabel.Text = StringTable.CachedString839();
            // 
            // manageLicenseButton
            // 
            manageLicenseButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            manageLicenseButton.Location = new System.Drawing.Point(738, 54);
            manageLicenseButton.Name = StringTable.CachedString840();
            manageLicenseButton.Size = new System.Drawing.Size(120, 26);
            manageLicenseButton.TabIndex = 0;
            manageLicenseButton.Text = StringTable.CachedString841();
            manageLicenseButton.Click += new EventHandler(OnManageLicenseClick);
            // 
            // intentsGroup
            // 
            intentsGroup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            intentsGroup.Controls.Add(intentList);
            intentsGroup.Controls.Add(removeIntentButton);
            intentsGroup.Controls.Add(clearIntentsButton);
            intentsGroup.Controls.Add(intentListLabel);
            intentsGroup.Location = new System.Drawing.Point(12, 620);
            intentsGroup.Name = StringTable.CachedString842();
            intentsGroup.Size = new System.Drawing.Size(870, 200);
            intentsGroup.TabIndex = 2;
            intentsGroup.Text = StringTable.CachedString843();
            // 
            // intentList
            // 
            intentList.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            intentList.Location = new System.Drawing.Point(12, 55);
            intentList.Name = StringTable.CachedString844();
            intentList.Size = new System.Drawing.Size(740, 132);
            intentList.TabIndex = 0;
            intentList.SelectedIndexChanged += new EventHandler(OnIntentSelectionChanged);
            // 
            // removeIntentButton
            // 
            removeIntentButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            removeIntentButton.Location = new System.Drawing.Point(762, 55);
            removeIntentButton.Name = StringTable.CachedString845();
            removeIntentButton.Size = new System.Drawing.Size(96, 24);
            removeIntentButton.TabIndex = 1;
            removeIntentButton.Text = StringTable.CachedString846();
            removeIntentButton.Click += new EventHandler(OnRemoveIntentClick);
            // 
            // clearIntentsButton
            // 
            clearIntentsButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            clearIntentsButton.Location = new System.Drawing.Point(762, 85);
            clearIntentsButton.Name = StringTable.CachedString847();
            clearIntentsButton.Size = new System.Drawing.Size(96, 24);
            clearIntentsButton.TabIndex = 2;
            clearIntentsButton.Text = StringTable.CachedString848();
            clearIntentsButton.Click += new EventHandler(OnClearIntentsClick);
            // 
            // intentListLabel
            // 
            intentListLabel.Location = new System.Drawing.Point(12, 33);
            intentListLabel.Name = StringTable.CachedString849();
            intentListLabel.Text = StringTable.CachedString850();
            // 
            // SettingsControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            Controls.Add(tabs);
            Controls.Add(restartNotice);
            Name = StringTable.CachedString851();
            Size = new System.Drawing.Size(900, 640);
            ((System.ComponentModel.ISupportInitialize)(tabs)).EndInit();
            tabs.ResumeLayout(false);
            generalPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(generalLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(licenseGroup)).EndInit();
            licenseGroup.ResumeLayout(false);
            licenseGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(intentsGroup)).EndInit();
            intentsGroup.ResumeLayout(false);
            intentsGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(intentList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(modulesGroup)).EndInit();
            modulesGroup.ResumeLayout(false);
            modulesGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(modulesList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(keyboardGroup)).EndInit();
            keyboardGroup.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion

        private void InitializeLicense()
        {
            RefreshLicenseStatus();
            // The status label is always filled, but the event subscription and its removal on
            // dispose happen only when a license is set up.
            if (!LicenseSetup.IsLicensed())
            {
                return;
            }

            licenseStatusChanged = OnLicenseStatusChanged;
            LicenseGate.StatusChanged += licenseStatusChanged;
            Disposed += OnDisposedUnsubscribe;
        }

        internal void RefreshLicenseStatus()
        {
            // Without a license the label gets fixed text and the manage button is disabled.
            if (!LicenseSetup.IsLicensed())
            {
                licenseStatusLabel.Text = StringTable.CachedString852();
                manageLicenseButton.Enabled = false;
                return;
            }

            licenseStatusLabel.Text = LicenseGate.StatusText;
            manageLicenseButton.Enabled = true;
        }

        private void OnManageLicenseClick(object? sender, EventArgs e)
        {
            if (!LicenseSetup.IsLicensed())
            {
                return;
            }

            LicenseGate.ShowManageDialog(FindForm());
            // The status is re-read after the dialog closes, because the dialog may have changed
            // it.
            RefreshLicenseStatus();
        }

        /// <summary>
        /// Overrides the label and button directly; the next RefreshLicenseStatus overwrites both.
        /// </summary>
        internal void SetLicenseStatus(string label, bool canManage)
        {
            licenseStatusLabel.Text = label;
            manageLicenseButton.Enabled = canManage;
        }

        internal string GetLicenseStatusText()
        {
            return licenseStatusLabel.Text;
        }

        internal bool IsLicenseManageEnabled()
        {
            return manageLicenseButton.Enabled;
        }

        internal GroupControl GetLicenseGroup()
        {
            return licenseGroup;
        }

        private void OnSettingsNotice(object? sender, string message)
        {
            // Store notices can still arrive after the control is disposed; this guard drops them
            // instead of touching disposed labels.
            if (IsDisposed)
            {
                return;
            }

            UpdateRestartNotice();
        }

        private void OnLicenseStatusChanged(object? sender, EventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }

            // StatusChanged may be raised off the UI thread, so the refresh is posted to the
            // control's thread. BeginInvoke throws InvalidOperationException when no window handle
            // is available, and that update is skipped.
            if (InvokeRequired)
            {
                try
                {
                    BeginInvoke(new Action(RefreshLicenseStatus));
                }
                catch (InvalidOperationException)
                {
                }
            }
            else
            {
                RefreshLicenseStatus();
            }
        }

        private void OnDisposedUnsubscribe(object? sender, EventArgs e)
        {
            // Removes the same delegate instance that InitializeLicense added; when no license was
            // set up nothing was added, and the field is null.
            if (licenseStatusChanged != null)
            {
                LicenseGate.StatusChanged -= licenseStatusChanged;
            }
        }

        /// <summary>
        /// Pairs the raw configuration string, used for removal, with its display label; ToString
        /// returns the label, so the list box shows it.
        /// </summary>
        private class IntentChoiceItem
        {
            private string choice;
            private string label;

            public string GetChoice()
            {
                return choice;
            }

            public void SetChoice(string value)
            {
                choice = value;
            }

            public string GetLabel()
            {
                return label;
            }

            public void SetLabel(string value)
            {
                label = value;
            }

            public override string ToString()
            {
                return GetLabel();
            }
        }
    }
}
