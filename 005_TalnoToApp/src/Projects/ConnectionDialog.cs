/*
 * A DevExpress dialog that creates or edits one connection of a project. The constructor builds
 * one editor per connection type, stacks them all in editorPanel, and shows only the one matching
 * typeCombo. The controls below the panel move by the panel's height change. The flags nameEdited
 * and colorChosen stop the automatic name and color suggestions once the user supplies their own,
 * and settingName and settingColor tell the code's own writes apart from user edits. On OK,
 * Save_Click validates the input and fills Connection. It sets PlainConnectionString only for a
 * new connection or when the editor fields changed. The editors must exist before
 * typeCombo.SelectedIndex is first set, because that fires TypeChanged, which reads Current().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using App.Ui;
using DevExpress.XtraEditors;
using TalnoTo.CommonCode;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.App.Projects
{
    /// <summary>Dialog para criar ou editar uma connection de um projeto.</summary>
    public class ConnectionDialog : XtraForm
    {
        private readonly ProjectService projectService;
        private readonly ProjectInfo projectInfo;
        private readonly ConnectionInfo existingConnection;

        /// <summary>
        /// Designer Top of each field below the panel, captured once. UpdatePanelSlot always adds
        /// its delta to these originals, so repeated type switches never accumulate offsets.
        /// </summary>
        private readonly Dictionary<Control, int> baseTops = new Dictionary<Control, int>();

        /// <summary>
        /// One editor per distinct enum value. Current() looks up the editor for the selected combo
        /// index, so every index in the combo must have an entry here.
        /// </summary>
        private readonly Dictionary<ConnectionType, ConnectionEditor> editors = new Dictionary<ConnectionType, ConnectionEditor>();
        private bool uriVisible;
        /// <summary>
        /// Set by any editor edit or by an unreadable stored string. In edit mode it decides
        /// whether Save_Click produces a new connection string or keeps the stored one.
        /// </summary>
        private bool fieldsChanged;
        private bool colorChosen;
        private bool nameEdited;

        /// <summary>Altura original do painel dinâmico e do cliente; base do ajuste.</summary>
        private readonly int basePanelHeight;
        private readonly int baseClientHeight;
        /// <summary>
        /// Raised while UpdateName and ApplyColor write to the controls, so that NameChanged and
        /// ColorChanged do not mistake those writes for user choices.
        /// </summary>
        private bool settingName;
        private bool settingColor;
        private string previousName;
        private string originalConnectionString;
        public ConnectionDialog(ProjectService service, ProjectInfo project, ConnectionInfo existing, ConnectionType newType)
        {
            InitializeComponent();
            // Read before any resizing. These heights are the reference point for every later
            // delta.
            basePanelHeight = editorPanel.Height;
            baseClientHeight = ClientSize.Height;

            var fields = new Control[] { nameLabel, nameEdit, environmentLabel, environmentCombo, colorLabel, colorEdit, defaultCheck, notesLabel, notesButton, uriLabel, uriMemo,
                                         showUriButton, copyUriButton, copyUriMaskedButton, testButton, testResultLabel, errorLabel, okButton, cancelButton };
            foreach (var c in fields)
                baseTops[c] = c.Top;

            projectService = service;
            projectInfo = project;
            existingConnection = existing;

            // Lista do tipo com logo em cada item (posição = valor do enum).
            foreach (ConnectionType t in Enum.GetValues(typeof(ConnectionType)).Cast<ConnectionType>().Distinct())
            {
                // Each image is added just before its item, so Count - 1 is that item's image
                // index. The item value is (int)t, and Type() relies on the combo position
                // equalling that value; Distinct drops aliased enum values that would add
                // duplicate rows.
                typeImages.Images.Add(new System.Drawing.Bitmap(EngineLogos.Get(t, 16)));
                typeCombo.Properties.Items.Add(
                    new DevExpress.XtraEditors.Controls.ImageComboBoxItem(
                        ConnectionTypeNames.Display(t), (int)t, typeImages.Images.Count - 1));
            }

            // Os painéis: um por tipo, no mesmo lugar, só o do tipo escolhido é visível. Editor que
            // não carregou fica no lugar com um aviso; os demais seguem funcionando.
            foreach (ConnectionType t in Enum.GetValues(typeof(ConnectionType)).Cast<ConnectionType>().Distinct())
            {
                editors[t] = CreateEditor(t);
                // Every editor is subscribed, not only the visible one, because the visible editor
                // changes with the type.
                editors[t].FieldsEdited += CurrentEditor_FieldsEdited;
            }
            foreach (var ed in editors.Values)
                if (ed.Parent == null)
                    editorPanel.Controls.Add(ed);     // painel dinâmico

            if (existing == null)                 // nova
            {
                Text = UiStrings.ProjNewConnectionTitle + project.Name;
                // Fires TypeChanged, which shows the panel, suggests a name (nameEdited is still
                // false) and builds the URI.
                typeCombo.SelectedIndex = (int)newType;
                var env = TalnoTo.App.Settings.ProjectManagerSettings.Current.DefaultEnvironment;
                // Fires EnvironmentChanged, which applies the suggested color while colorChosen is
                // false.
                environmentCombo.SelectedIndex = (int)env;
                // The project's first connection is checked as default.
                defaultCheck.Checked = project.Connections.Count == 0;

                notesButton.Enabled = false;              // notas só depois de salvar
                notesButton.ToolTip = UiStrings.ProjNotesAfterSave;

                foreach (var e in Editors()) e.ApplyDefaults();
                ApplyColor(EnvironmentColors.Suggested(env));
            }
            else                                  // edição
            {
                Text = UiStrings.ProjEditConnectionTitle + project.Name;
                // Fires TypeChanged while nameEdited is still false, so a suggested name is
                // written first. The next line then overwrites it with the stored name.
                typeCombo.SelectedIndex = (int)existing.Type;
                typeCombo.Enabled = false;              // tipo não muda na edição
                nameEdit.Text = existing.Name;
                // Forced true even if the stored name is empty, so later field edits never replace
                // the saved name.
                nameEdited = true;
                // Setting the index fires EnvironmentChanged, which briefly applies the suggested
                // color. The stored color below replaces it because colorChosen is set first.
                environmentCombo.SelectedIndex = (int)existing.Environment;
                defaultCheck.Checked = existing.IsDefault;
                colorChosen = true;
                // RoyalBlue is the fallback passed to Parse for the stored color value.
                ApplyColor(EnvironmentColors.Parse(existing.Color, System.Drawing.Color.RoyalBlue));
                previousName = existing.Name;

                if (service.Store.TryGetConnectionString(existing, out string uri))
                {
                    originalConnectionString = uri;
                    Current().LoadConnectionString(uri);
                }
                else
                {
                    testResultLabel.Text = UiStrings.ProjUriUnreadable;
                    // With no readable stored string, Save_Click must build a new one from the
                    // fields, whatever the user touches.
                    fieldsChanged = true;               // assume alteração; o usuário refaz os campos
                }
            }

            // Run again so the layout, the test button and the masked URI reflect the values
            // loaded above.
            UpdatePanelSlot();
            UpdateUri();
        }

        /// <summary>
        /// Conexão montada ao confirmar. <c>null</c> se cancelou.
        /// </summary>
        public ConnectionInfo Connection { get; private set; }

        /// <summary>
        /// URI em texto puro a guardar após o salvamento; <c>null</c> quando não houve alteração
        /// (a URI existente é mantida).
        /// </summary>
        public string PlainConnectionString { get; private set; }

        /// <summary>Nome anterior (em edição), para avisar sobre notas do item.</summary>
        public string PreviousName
        {
            get { return previousName; }
        }

        private ConnectionType Type()
        {
            // The cast assumes combo position equals enum value. An index with no registered
            // editor makes Current() throw KeyNotFoundException.
            return (ConnectionType)typeCombo.SelectedIndex;
        }

        private IEnumerable<ConnectionEditor> Editors()
        {
            return editors.Values;
        }

        private ConnectionEditor Current()
        {
            return editors[Type()];
        }

        /// <summary>Editor do provedor do tipo; sem provedor carregado, o aviso no lugar do painel.</summary>
        private static ConnectionEditor CreateEditor(ConnectionType t)
        {
            // No catalog, or no provider for the type, gives the UnavailableEditor placeholder
            // instead of failing the dialog.
            IDatabaseProvider p = AppHost.ProviderCatalog == null
                ? null
                : AppHost.ProviderCatalog.Find(t);
            return p == null ? new UnavailableEditor(t) : p.CreateConnectionEditor();
        }

        /// <summary>Troca de tipo: ícone, painel, nome sugerido e URI.</summary>
        private void TypeChanged(object sender, EventArgs e)
        {
            // Only the logo is skipped on a cleared selection. The calls after it still go through
            // Current().
            if (typeCombo.SelectedIndex >= 0)
                typeLogo.Image = EngineLogos.Get((ConnectionType)typeCombo.SelectedIndex, 32);
            UpdatePanelSlot();
            UpdateName();
            UpdateUri();
        }

        private void NameChanged(object sender, EventArgs e)
        {
            if (!settingName)
                nameEdited = nameEdit.Text.Trim().Length > 0;   // editou à mão: para de sugerir
        }

        private void EnvironmentChanged(object sender, EventArgs e)
        {
            if (!colorChosen && environmentCombo.SelectedIndex >= 0)     // sugere a cor do ambiente, a menos que já tenha escolhido uma
                ApplyColor(EnvironmentColors.Suggested((EnvironmentType)environmentCombo.SelectedIndex));
        }

        private void ColorChanged(object sender, EventArgs e)
        {
            if (!settingColor)
                colorChosen = true;                         // escolheu uma cor: para de sugerir
        }

        private void CurrentEditor_FieldsEdited(object sender, EventArgs e)
        {
            fieldsChanged = true;
            // The old test result described the previous values, so it is cleared.
            testResultLabel.Text = string.Empty;
            UpdateName();
            UpdateUri();
        }

        /// <summary>Mostra a URI completa ou com a senha mascarada.</summary>
        private void ShowURI_Click(object sender, EventArgs e)
        {
            uriVisible = !uriVisible;
            showUriButton.Text = uriVisible ? UiStrings.ProjHideURI : UiStrings.ProjShowURI;
            UpdateUri();
        }

        /// <summary>Copia a URI completa (com senha) para a área de transferência.</summary>
        private void CopyURI_Click(object sender, EventArgs e)
        {
            // The full string, password included, is copied. The status text then mentions the
            // clear-after time when one is configured.
            SecretClipboard.Copy(Current().BuildConnectionString());
            testResultLabel.Text = ClipboardText(UiStrings.ProjCopiedURI);
        }

        /// <summary>Copia a URI sem senha e avisa que a senha não foi copiada.</summary>
        private void CopyURINotPassword_Click(object sender, EventArgs e)
        {
            SecretClipboard.Copy(ConnectionStringHelper.MaskPassword(Current().BuildConnectionString()));
            testResultLabel.Text = ClipboardText(UiStrings.ProjCopiedURIMasked);
        }

        private async void TestConnection_Click(object sender, EventArgs e)
        {
            // The button is disabled during the await to block overlapping tests. The finally
            // block re-enables it according to whatever editor is current when the test ends, even
            // if the test throws.
            testButton.Enabled = false;
            testResultLabel.Text = UiStrings.ProjTesting;
            try { testResultLabel.Text = await Current().TestConnectionAsync(); }
            finally { testButton.Enabled = Current().SupportsTest; }
        }

        /// <summary>Notas da conexão: o item já precisa estar salvo.</summary>
        private void Notes_Click(object sender, EventArgs e)
        {
            // A new connection has no saved item to attach notes to. The button is also disabled
            // in that mode.
            if (existingConnection == null)
                return;
            ProjectUi.ShowConnectionNotes(this, projectService, projectInfo, existingConnection);
        }

        private void Save_Click(object sender, EventArgs e)
        {
            // Declared with new, so this hides Form.Validate and returns a message instead of a
            // bool.
            string erro = Validate();
            if (erro != null)
            {
                errorLabel.Text = erro;
                return;
            }

            // In edit mode the caller's ConnectionInfo is modified in place and keeps its Id.
            // Cancel leaves it untouched.
            ConnectionInfo result = existingConnection ?? new ConnectionInfo();
            result.Name = nameEdit.Text.Trim();
            result.Type = Type();
            result.Database = Current().DatabaseName;
            result.Environment = (EnvironmentType)environmentCombo.SelectedIndex;
            result.Color = EnvironmentColors.ToHtml(colorEdit.Color);
            result.IsDefault = defaultCheck.Checked;
            Connection = result;
            // Example: editing with no field edits gives null, and the caller keeps the stored
            // string. A new connection, or any field edit, gives a freshly built string.
            PlainConnectionString = existingConnection == null || fieldsChanged ? Current().BuildConnectionString() : null;

            // Setting DialogResult closes the modal dialog. The error path returns earlier and
            // leaves it open.
            DialogResult = DialogResult.OK;
        }

        /// <summary>Mensagem de impedimento, ou <c>null</c> quando tudo confere.</summary>
        private new string Validate()
        {
            // Checks run in order: name, then the editor's own fields, then the project-wide
            // rules. The first message found is returned.
            string name = nameEdit.Text.Trim();
            if (name.Length == 0)
                return UiStrings.ProjNameRequired;

            string fieldError = Current().ValidateFields();
            if (fieldError != null)
                return fieldError;

            // The candidate carries the existing Id when editing and Guid.Empty for a new
            // connection, so ConnectionRules receives the identity of the item being saved.
            var candidate = new ConnectionInfo
            {
                Id = existingConnection != null ? existingConnection.Id : Guid.Empty,
                Name = name,
                Type = Type(),
                Database = Current().DatabaseName
            };
            return ConnectionRules.Validate(projectInfo, candidate);
        }

        /// <summary>Aviso de limpeza, com o tempo atual das configurações.</summary>
        private static string ClipboardText(string text)
        {
            // Example: with 30 seconds the text becomes text + suffix + "30" + the trailing
            // phrase. With 0 or less, the text is returned unchanged.
            int seconds = SecretClipboard.ClearAfterSeconds;
            return seconds > 0 ? text + UiStrings.ProjClipboardCleanSuffix + seconds + UiStrings.ProjClipboardCleanAfter : text;
        }

        private void UpdateName()
        {
            if (nameEdited)
                return;
            // The guard keeps NameChanged from treating this programmatic write as a manual edit.
            settingName = true;
            nameEdit.Text = Current().SuggestedName;
            settingName = false;
        }

        private void ApplyColor(System.Drawing.Color color)
        {
            // The guard keeps ColorChanged from setting colorChosen for a suggested or loaded
            // color.
            settingColor = true;
            colorEdit.Color = color;
            settingColor = false;
        }

        /// <summary>Mostra o painel do tipo e ajusta a altura do formulário à do painel escolhido.</summary>
        private void UpdatePanelSlot()
        {
            ConnectionEditor shown = Current();
            foreach (var e in Editors())
                e.Visible = e == shown;

            // Example: an editor 200 high gives newHeight 204 and delta 204 - 288 = -84. Every
            // recorded field moves up 84, and the client height drops from 744 to 660.
            int newHeight = shown.Height + 4;
            int delta = newHeight - basePanelHeight;

            editorPanel.Height = newHeight;
            foreach (var pair in baseTops)
                pair.Key.Top = pair.Value + delta;

            ClientSize = new System.Drawing.Size(ClientSize.Width, baseClientHeight + delta);

            // The test button follows the visible editor, and its tooltip explains when testing is
            // unavailable.
            testButton.Enabled = shown.SupportsTest;
            testButton.ToolTip = shown.SupportsTest ? UiStrings.ProjTestConnection : UiStrings.ProjTestConnectionUnavailable;
        }

        private void UpdateUri()
        {
            string uri = Current().BuildConnectionString();
            // The memo shows the password masked unless the user toggled it visible. The string is
            // rebuilt from the current editor on every call.
            uriMemo.Text = uriVisible ? uri : ConnectionStringHelper.MaskPassword(uri);
        }

        /// <summary>
        /// Designer layout. The Top values set here become the baseTops originals, and
        /// editorPanel's 288 height and the 744 client height are the bases for resizing. This
        /// method also wires every event handler above, and the constructor replaces the fixed
        /// title.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.typeLabel = new DevExpress.XtraEditors.LabelControl();
            this.typeCombo = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.typeImages = new DevExpress.Utils.ImageCollection(this.components);
            this.typeLogo = new DevExpress.XtraEditors.PictureEdit();
            this.nameLabel = new DevExpress.XtraEditors.LabelControl();
            this.nameEdit = new DevExpress.XtraEditors.TextEdit();
            this.environmentLabel = new DevExpress.XtraEditors.LabelControl();
            this.environmentCombo = new DevExpress.XtraEditors.ComboBoxEdit();
            this.colorLabel = new DevExpress.XtraEditors.LabelControl();
            this.colorEdit = new DevExpress.XtraEditors.ColorPickEdit();
            this.defaultCheck = new DevExpress.XtraEditors.CheckEdit();
            this.editorPanel = new DevExpress.XtraEditors.PanelControl();
            this.uriLabel = new DevExpress.XtraEditors.LabelControl();
            this.uriMemo = new DevExpress.XtraEditors.MemoEdit();
            this.showUriButton = new DevExpress.XtraEditors.SimpleButton();
            this.copyUriButton = new DevExpress.XtraEditors.SimpleButton();
            this.copyUriMaskedButton = new DevExpress.XtraEditors.SimpleButton();
            this.notesLabel = new DevExpress.XtraEditors.LabelControl();
            this.notesButton = new DevExpress.XtraEditors.SimpleButton();
            this.testButton = new DevExpress.XtraEditors.SimpleButton();
            this.testResultLabel = new DevExpress.XtraEditors.LabelControl();
            this.errorLabel = new DevExpress.XtraEditors.LabelControl();
            this.okButton = new DevExpress.XtraEditors.SimpleButton();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();

            ((System.ComponentModel.ISupportInitialize)(this.typeCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nameEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.environmentCombo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.defaultCheck.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editorPanel)).BeginInit();
            this.editorPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uriMemo.Properties)).BeginInit();
            this.SuspendLayout();

            this.typeLabel.Location = new System.Drawing.Point(20, 23);
            this.typeLabel.Name = "typeLabel";
            this.typeLabel.Text = UiStrings.ProjConnType;

            this.typeCombo.Location = new System.Drawing.Point(130, 20);
            this.typeCombo.Name = "typeCombo";
            this.typeCombo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.typeCombo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.typeCombo.Properties.SmallImages = this.typeImages;
            this.typeCombo.Size = new System.Drawing.Size(330, 20);
            this.typeCombo.TabIndex = 0;
            this.typeCombo.SelectedIndexChanged += new System.EventHandler(this.TypeChanged);

            this.typeImages.ImageSize = new System.Drawing.Size(16, 16);

            this.typeLogo.Location = new System.Drawing.Point(468, 8);
            this.typeLogo.Name = "typeLogo";
            this.typeLogo.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.typeLogo.Properties.ReadOnly = true;
            this.typeLogo.Properties.ShowMenu = false;
            this.typeLogo.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom;
            this.typeLogo.Size = new System.Drawing.Size(52, 40);
            this.typeLogo.TabIndex = 20;
            this.typeLogo.TabStop = false;

            this.nameLabel.Location = new System.Drawing.Point(20, 355);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Text = UiStrings.ProjConnAlias;

            this.nameEdit.Location = new System.Drawing.Point(130, 352);
            this.nameEdit.Name = "nameEdit";
            this.nameEdit.Properties.NullValuePrompt = UiStrings.ProjConnAliasHint;
            this.nameEdit.Properties.NullValuePromptShowForEmptyValue = true;
            this.nameEdit.Size = new System.Drawing.Size(390, 20);
            this.nameEdit.TabIndex = 2;
            this.nameEdit.EditValueChanged += new System.EventHandler(this.NameChanged);

            this.environmentLabel.Location = new System.Drawing.Point(20, 387);
            this.environmentLabel.Name = "environmentLabel";
            this.environmentLabel.Text = UiStrings.ProjConnEnvironment;

            this.environmentCombo.Location = new System.Drawing.Point(130, 384);
            this.environmentCombo.Name = "environmentCombo";
            this.environmentCombo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.environmentCombo.Properties.Items.AddRange(new object[] {
            UiStrings.ProjEnvProduction,
            UiStrings.ProjEnvHomologation,
            UiStrings.ProjEnvDevelopment});
            this.environmentCombo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.environmentCombo.Size = new System.Drawing.Size(120, 20);
            this.environmentCombo.TabIndex = 3;
            this.environmentCombo.SelectedIndexChanged += new System.EventHandler(this.EnvironmentChanged);

            this.colorLabel.Location = new System.Drawing.Point(290, 387);
            this.colorLabel.Name = "colorLabel";
            this.colorLabel.Text = UiStrings.ProjConnColor;

            this.colorEdit.EditValue = System.Drawing.Color.Empty;
            this.colorEdit.Location = new System.Drawing.Point(335, 384);
            this.colorEdit.Name = "colorEdit";
            this.colorEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEdit.Size = new System.Drawing.Size(185, 20);
            this.colorEdit.TabIndex = 4;
            this.colorEdit.EditValueChanged += new System.EventHandler(this.ColorChanged);

            this.defaultCheck.Location = new System.Drawing.Point(126, 414);
            this.defaultCheck.Name = "defaultCheck";
            this.defaultCheck.Properties.Caption = UiStrings.ProjConnLoadingDefault;
            this.defaultCheck.Size = new System.Drawing.Size(394, 20);
            this.defaultCheck.TabIndex = 5;

            this.editorPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.editorPanel.Location = new System.Drawing.Point(20, 52);
            this.editorPanel.Name = "editorPanel";
            this.editorPanel.Size = new System.Drawing.Size(500, 288);
            this.editorPanel.TabIndex = 1;

            this.uriLabel.Location = new System.Drawing.Point(20, 526);
            this.uriLabel.Name = "uriLabel";
            this.uriLabel.Text = UiStrings.ProjConnURI;

            this.uriMemo.Location = new System.Drawing.Point(130, 520);
            this.uriMemo.Name = "uriMemo";
            this.uriMemo.Properties.ReadOnly = true;
            this.uriMemo.Size = new System.Drawing.Size(390, 58);
            this.uriMemo.TabIndex = 7;

            this.showUriButton.Location = new System.Drawing.Point(130, 584);
            this.showUriButton.Name = "showUriButton";
            this.showUriButton.Size = new System.Drawing.Size(80, 26);
            this.showUriButton.TabIndex = 8;
            this.showUriButton.Text = UiStrings.ProjShowURI;
            this.showUriButton.Click += new System.EventHandler(this.ShowURI_Click);

            this.copyUriButton.Location = new System.Drawing.Point(216, 584);
            this.copyUriButton.Name = "copyUriButton";
            this.copyUriButton.Size = new System.Drawing.Size(100, 26);
            this.copyUriButton.TabIndex = 9;
            this.copyUriButton.Text = UiStrings.ProjCopyURI;
            this.copyUriButton.Click += new System.EventHandler(this.CopyURI_Click);

            this.copyUriMaskedButton.Location = new System.Drawing.Point(322, 584);
            this.copyUriMaskedButton.Name = "copyUriMaskedButton";
            this.copyUriMaskedButton.Size = new System.Drawing.Size(198, 26);
            this.copyUriMaskedButton.TabIndex = 10;
            this.copyUriMaskedButton.Text = UiStrings.ProjCopyURIMasked;
            this.copyUriMaskedButton.Click += new System.EventHandler(this.CopyURINotPassword_Click);

            this.notesLabel.Location = new System.Drawing.Point(20, 452);
            this.notesLabel.Name = "notesLabel";
            this.notesLabel.Text = UiStrings.ProjNotes;

            this.notesButton.Location = new System.Drawing.Point(130, 446);
            this.notesButton.Name = "notesButton";
            this.notesButton.Size = new System.Drawing.Size(120, 24);
            this.notesButton.TabIndex = 6;
            this.notesButton.Text = UiStrings.ProjNotesOpen;
            this.notesButton.Click += new System.EventHandler(this.Notes_Click);

            this.testButton.Location = new System.Drawing.Point(20, 626);
            this.testButton.Name = "testButton";
            this.testButton.Size = new System.Drawing.Size(130, 28);
            this.testButton.TabIndex = 11;
            this.testButton.Text = UiStrings.ProjTestConnection;
            this.testButton.Click += new System.EventHandler(this.TestConnection_Click);

            this.testResultLabel.Appearance.ForeColor = System.Drawing.Color.DimGray;
            this.testResultLabel.Appearance.Options.UseForeColor = true;
            this.testResultLabel.Appearance.Options.UseTextOptions = true;
            this.testResultLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.testResultLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.testResultLabel.Location = new System.Drawing.Point(160, 630);
            this.testResultLabel.Name = "testResultLabel";
            this.testResultLabel.Size = new System.Drawing.Size(360, 32);
            this.testResultLabel.Text = UiStrings.ProjTestConnectionLabel;

            this.errorLabel.Appearance.ForeColor = System.Drawing.Color.Firebrick;
            this.errorLabel.Appearance.Options.UseForeColor = true;
            this.errorLabel.Location = new System.Drawing.Point(20, 672);
            this.errorLabel.Name = "errorLabel";
            this.errorLabel.Text = UiStrings.ProjTestConnectionLabel;

            this.okButton.Location = new System.Drawing.Point(350, 700);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(80, 28);
            this.okButton.TabIndex = 12;
            this.okButton.Text = UiStrings.ProjBtnOk;
            this.okButton.Click += new System.EventHandler(this.Save_Click);

            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(440, 700);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(80, 28);
            this.cancelButton.TabIndex = 13;
            this.cancelButton.Text = UiStrings.ProjBtnCancel;

            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(544, 744);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.errorLabel);
            this.Controls.Add(this.testResultLabel);
            this.Controls.Add(this.testButton);
            this.Controls.Add(this.notesButton);
            this.Controls.Add(this.notesLabel);
            this.Controls.Add(this.copyUriMaskedButton);
            this.Controls.Add(this.copyUriButton);
            this.Controls.Add(this.showUriButton);
            this.Controls.Add(this.uriMemo);
            this.Controls.Add(this.uriLabel);
            this.Controls.Add(this.editorPanel);
            this.Controls.Add(this.defaultCheck);
            this.Controls.Add(this.colorEdit);
            this.Controls.Add(this.colorLabel);
            this.Controls.Add(this.environmentCombo);
            this.Controls.Add(this.environmentLabel);
            this.Controls.Add(this.nameEdit);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.typeLogo);
            this.Controls.Add(this.typeCombo);
            this.Controls.Add(this.typeLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectionDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New connection";
            ((System.ComponentModel.ISupportInitialize)(this.typeCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nameEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.environmentCombo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.defaultCheck.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editorPanel)).EndInit();
            this.editorPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uriMemo.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing components also releases typeImages, which was created inside that
            // container.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Container owning typeImages. It is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.LabelControl typeLabel;
        private DevExpress.XtraEditors.ImageComboBoxEdit typeCombo;
        private DevExpress.Utils.ImageCollection typeImages;
        private DevExpress.XtraEditors.PictureEdit typeLogo;
        private DevExpress.XtraEditors.LabelControl nameLabel;
        private DevExpress.XtraEditors.TextEdit nameEdit;
        private DevExpress.XtraEditors.LabelControl environmentLabel;
        private DevExpress.XtraEditors.ComboBoxEdit environmentCombo;
        private DevExpress.XtraEditors.LabelControl colorLabel;
        private DevExpress.XtraEditors.ColorPickEdit colorEdit;
        private DevExpress.XtraEditors.CheckEdit defaultCheck;
        private DevExpress.XtraEditors.PanelControl editorPanel;
        private DevExpress.XtraEditors.LabelControl uriLabel;
        private DevExpress.XtraEditors.MemoEdit uriMemo;
        private DevExpress.XtraEditors.SimpleButton showUriButton;
        private DevExpress.XtraEditors.SimpleButton copyUriButton;
        private DevExpress.XtraEditors.SimpleButton copyUriMaskedButton;
        private DevExpress.XtraEditors.LabelControl notesLabel;
        private DevExpress.XtraEditors.SimpleButton notesButton;
        private DevExpress.XtraEditors.SimpleButton testButton;
        private DevExpress.XtraEditors.LabelControl testResultLabel;
        private DevExpress.XtraEditors.LabelControl errorLabel;
        private DevExpress.XtraEditors.SimpleButton okButton;
        private DevExpress.XtraEditors.SimpleButton cancelButton;

    }
}
