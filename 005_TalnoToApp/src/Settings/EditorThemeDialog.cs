/*
 * A theme picker that previews editor themes on a read-only sample editor and never saves anything
 * itself. The constructor fills the theme list first, which applies the initial theme to the
 * preview. It then fills the engine list, and setting the engine value raises
 * EngineCombo_EditValueChanged, which loads that engine's sample. After that, each user pick in
 * either combo only recolors or reloads the preview. Importing a file adds a theme through the
 * service and refills the list so that the new theme is selected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using TalnoTo.Editor;
using TalnoTo.Editor.Scintilla;
using App.Strings;
using App.Ui;

namespace TalnoTo.App.Settings;

// A preview dialog over a read-only sample editor:
//   • The ENGINE combo loads that engine's sample into the preview.
//   • The THEME combo recolors the preview with the chosen theme.
// The caller reads the chosen theme back through Choice.
public class EditorThemeDialog : XtraForm
{
    /// <summary>
    /// Supplies the full theme list for the combo and for Resolve, and performs imports.
    /// </summary>
    private readonly ScintillaEditorService editorService;
    private bool suppressThemeChange;   // guards the theme combo's programmatic refill from re-applying the theme

    private System.ComponentModel.IContainer components;
    private Panel topPanel;
    private SimpleButton importButton;
    private ComboBoxEdit engineCombo;
    private LabelControl engineLabel;
    private ComboBoxEdit themeCombo;
    private LabelControl themeLabel;
    private Panel bottomPanel;
    private SimpleButton cancelButton;
    private SimpleButton okButton;
    private ScintillaEditor sampleEditor;
    private OpenFileDialog openFileDialog;

    public EditorThemeDialog(ScintillaEditorService service, string currentChoice)
    {
        // Must run first, because it creates the controls and wires the EditValueChanged handlers
        // that later steps rely on.
        InitializeComponent();
        editorService = service;
        sampleEditor.ReadOnly = true; // a visual sample, never an editing surface
        LoadThemes(currentChoice);
        foreach (var engine in EditorSamples.Engines) engineCombo.Properties.Items.Add(engine);
        // Assigning EditValue raises EngineCombo_EditValueChanged, so the first sample loads here
        // with the theme already applied.
        engineCombo.EditValue = EditorSamples.Engines[0];
    }

    // The currently selected choice ("(default)" or the exact theme Name).
    public string Choice => Convert.ToString(themeCombo.EditValue);
    // The engine whose sample is currently shown.
    public EditorSamples.Engine SelectedEngine => engineCombo.EditValue as EditorSamples.Engine;
    // The previewing editor.
    public ScintillaEditor SampleEditor => sampleEditor;
    // How many themes the list offers.
    public int ThemeCount => themeCombo.Properties.Items.Count;
    // Selects a theme choice by name.
    public void SelectTheme(string choice) => themeCombo.EditValue = choice;
    // Switches the previewed engine.
    public void SelectEngine(EditorSamples.Engine engine) => engineCombo.EditValue = engine;

    private void LoadThemes(string choice)
    {
        // Clearing and refilling the combo changes EditValue, and without the flag each change
        // would re-resolve the theme.
        suppressThemeChange = true;
        try
        {
            themeCombo.Properties.Items.Clear();
            foreach (var themeChoice in ThemeSelector.Choices(editorService.AllThemes)) themeCombo.Properties.Items.Add(themeChoice);
            var found = false;
            foreach (var item in themeCombo.Properties.Items)
            {
                // The match ignores case, and choice takes the item's own spelling so EditValue
                // equals a list entry, e.g. "monokai" becomes "Monokai". There is no break, so a
                // later match overrides an earlier one.
                if (string.Equals(item.ToString(), choice, StringComparison.OrdinalIgnoreCase)) { choice = item.ToString(); found = true; }
            }
            themeCombo.EditValue = found ? choice : StringTable.StringEntry553(); // stale names fall back to (default) here
        }
        finally
        {
            suppressThemeChange = false;
        }
        // Called once, explicitly, because the refill above suppressed the handler.
        ApplyTheme();
    }

    // Resolve + apply the chosen theme to the previewing editor ONLY - no save, no live swap.
    private void ApplyTheme()
    {
        // The current choice, the dark-mode flag and the full theme list together decide the
        // theme, which is set only as this editor's override.
        sampleEditor.ThemeOverride = ThemeSelector.Resolve(Choice, ThemeDetector.IsDarkTheme(), editorService.AllThemes);
    }

    // Load the selected engine's canonical sample into the preview and keep it read-only afterwards.
    private void LoadSample()
    {
        var engine = SelectedEngine;
        if (engine == null) return;
        sampleEditor.ReadOnly = false;      // unlocked only to replace the text
        // The dialect comes from the engine, and the text is read from that engine's script.
        sampleEditor.DialectId = engine.DialectId;
        sampleEditor.Text = EditorSamples.Load(engine.Script);
        sampleEditor.ReadOnly = true;
    }

    // Changes made while the list is being refilled are skipped; only real picks apply a theme.
    private void ThemeCombo_EditValueChanged(object sender, EventArgs e)
    {
        if (!suppressThemeChange) ApplyTheme();
    }

    // Choosing another engine only reloads its sample; the selected theme stays applied.
    private void EngineCombo_EditValueChanged(object sender, EventArgs e)
    {
        LoadSample();
    }

    // A user-picked .xshd routes through the service's import; the dialog
    // then selects the imported theme in place.
    private void ImportButton_Click(object sender, EventArgs e)
    {
        // A cancelled file dialog leaves the list and preview untouched.
        if (openFileDialog.ShowDialog(this) != DialogResult.OK) return;
        var result = editorService.ImportXshd(openFileDialog.FileName);
        // A null theme means nothing was imported, and the service's Error text is what the user
        // sees.
        if (result.Theme == null)
        {
            // "Nothing added" is reported as information, not as a failure.
            Toasts.Info(this, result.Error, StringTable.StringEntry554());
            return;
        }
        // The word-count part appears only when WordsAdded is positive, so an import adding 0
        // words shows just the theme name and the closing text.
        var message = StringTable.StringEntry555() + result.Theme.Name + StringTable.StringEntry556()
            + (result.WordsAdded > 0 ? StringTable.StringEntry557() + result.WordsAdded.ToString() + StringTable.StringEntry558() : string.Empty)
            + StringTable.Text306();
        Toasts.Info(this, message, StringTable.StringEntry554());
        LoadThemes(result.Theme.Name);                                   // selects it + applies the preview
    }

    protected override void Dispose(bool disposing)
    {
        // components is released only on an explicit dispose, and only if it was ever created.
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        topPanel = new Panel();
        importButton = new SimpleButton();
        engineCombo = new ComboBoxEdit();
        engineLabel = new LabelControl();
        themeCombo = new ComboBoxEdit();
        themeLabel = new LabelControl();
        bottomPanel = new Panel();
        cancelButton = new SimpleButton();
        okButton = new SimpleButton();
        sampleEditor = new ScintillaEditor();
        openFileDialog = new OpenFileDialog();
        topPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)engineCombo.Properties).BeginInit();
        ((System.ComponentModel.ISupportInitialize)themeCombo.Properties).BeginInit();
        bottomPanel.SuspendLayout();
        SuspendLayout();
        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        //
        // topPanel
        //
        topPanel.Controls.Add(importButton);
        topPanel.Controls.Add(engineCombo);
        topPanel.Controls.Add(engineLabel);
        topPanel.Controls.Add(themeCombo);
        topPanel.Controls.Add(themeLabel);
        topPanel.Dock = DockStyle.Top;
        topPanel.Location = new Point(0, 0);
        topPanel.Name = StringTable.StringEntry559();
        topPanel.Size = new Size(1227, 44);
        topPanel.TabIndex = 3;
        //
        // importButton
        //
        importButton.Location = new Point(630, 9);
        importButton.Name = StringTable.StringEntry560();
        importButton.Size = new Size(160, 24);
        importButton.TabIndex = 2;
        importButton.Text = StringTable.StringEntry561();
        importButton.Click += ImportButton_Click;
        //
        // engineCombo
        //
        engineCombo.Location = new Point(428, 11);
        engineCombo.Name = StringTable.StringEntry562();
        engineCombo.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
        engineCombo.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
        engineCombo.Size = new Size(180, 20);
        engineCombo.TabIndex = 1;
        engineCombo.EditValueChanged += EngineCombo_EditValueChanged;
        //
        // engineLabel
        //
        engineLabel.Location = new Point(336, 15);
        engineLabel.Name = StringTable.StringEntry563();
        engineLabel.Size = new Size(89, 13);
        engineLabel.TabIndex = 2;
        engineLabel.Text = StringTable.StringEntry564();
        //
        // themeCombo
        //
        themeCombo.Location = new Point(56, 11);
        themeCombo.Name = StringTable.StringEntry565();
        themeCombo.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
        themeCombo.Properties.DropDownRows = 20;
        themeCombo.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
        themeCombo.Size = new Size(260, 20);
        themeCombo.TabIndex = 0;
        themeCombo.EditValueChanged += ThemeCombo_EditValueChanged;
        //
        // themeLabel
        //
        themeLabel.Location = new Point(12, 15);
        themeLabel.Name = StringTable.StringEntry566();
        themeLabel.Size = new Size(32, 13);
        themeLabel.TabIndex = 4;
        themeLabel.Text = StringTable.StringEntry567();
        //
        // bottomPanel
        //
        bottomPanel.Controls.Add(cancelButton);
        bottomPanel.Controls.Add(okButton);
        bottomPanel.Dock = DockStyle.Bottom;
        bottomPanel.Location = new Point(0, 831);
        bottomPanel.Name = StringTable.StringEntry568();
        bottomPanel.Size = new Size(1227, 46);
        bottomPanel.TabIndex = 2;
        //
        // cancelButton
        //
        cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.Location = new Point(1133, 10);
        cancelButton.Name = StringTable.StringEntry569();
        cancelButton.Size = new Size(80, 26);
        cancelButton.TabIndex = 1;
        cancelButton.Text = StringTable.StringEntry570();
        //
        // okButton
        //
        okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        okButton.DialogResult = DialogResult.OK;
        okButton.Location = new Point(1043, 10);
        okButton.Name = StringTable.StringEntry571();
        okButton.Size = new Size(80, 26);
        okButton.TabIndex = 0;
        okButton.Text = StringTable.StringEntry572();
        //
        // sampleEditor
        //
        sampleEditor.CaretPosition = 0;
        sampleEditor.DialectId = StringTable.StringEntry488();
        sampleEditor.Dock = DockStyle.Fill;
        sampleEditor.FirstVisibleLine = 0;
        sampleEditor.Location = new Point(0, 44);
        sampleEditor.Name = StringTable.StringEntry573();
        sampleEditor.ReadOnly = false;
        sampleEditor.Size = new Size(1227, 787);
        sampleEditor.TabIndex = 1;
        sampleEditor.ThemeOverride = null;
        //
        // openFileDialog
        //
        openFileDialog.Filter = StringTable.StringEntry574();
        openFileDialog.Title = StringTable.StringEntry575();
        //
        // EditorThemeDialog
        //
        AcceptButton = okButton;
        CancelButton = cancelButton;
        ClientSize = new Size(1227, 877);
        Controls.Add(sampleEditor);
        Controls.Add(bottomPanel);
        Controls.Add(topPanel);
        IconOptions.ShowIcon = false;
        MaximizeBox = false;
        MinimizeBox = false;
        MinimumSize = new Size(700, 400);
        Name = StringTable.StringEntry576();
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = StringTable.StringEntry577();
        topPanel.ResumeLayout(false);
        topPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)engineCombo.Properties).EndInit();
        ((System.ComponentModel.ISupportInitialize)themeCombo.Properties).EndInit();
        bottomPanel.ResumeLayout(false);
        ResumeLayout(false);
    }
}
