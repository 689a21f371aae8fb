/*
 * Builds a DevExpress LayoutControl of settings editors from a SettingsDefinition and ties each
 * editor to ModuleSettingsService, so values are loaded into the editors and saved back as soon as
 * the user changes them. Build groups the fields, creates one FieldView per field through AddField
 * and CreateEditor, and then calls RefreshFromStore to fill the editors. Each FieldView holds a
 * load delegate, which writes the stored value into the editor, and a value-source delegate, which
 * reads the editor. Change events go through ApplyEditor, which validates and then saves. The
 * shared updating flag stops loads from being saved straight back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.Ui;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using TalnoTo.App.Modules;
using TalnoTo.App.Projects;
using TalnoTo.Contracts;

namespace TalnoTo.App.Settings;

/// <summary>
/// מייצר LayoutControl אחד מהגדרת שדות, ויודע לכתוב ולהחיל את הערכים מיד.
/// </summary>
public sealed class SettingsFieldBuilder
{
    /// <summary>
    /// Owner identifier, used in every generated control name and in log messages.
    /// </summary>
    private readonly string ownerId;

    /// <summary>
    /// Store that every load, validate, save, reset and saved-value check goes through.
    /// </summary>
    private readonly ModuleSettingsService settings;

    /// <summary>
    /// ההקשר להגדרות שעל-פי חיבור.
    /// </summary>
    private readonly Func<ConnectionRef> context;
    
    /// <summary>
    /// Every FieldView created so far, in the order AddField added them, action buttons included.
    /// </summary>
    public IReadOnlyList<FieldView> Views => this.fieldViews;

    private readonly List<FieldView> fieldViews = new ();

    /// <summary>
    /// Set while load delegates run, so that the change events raised by filling an editor do not
    /// call Set again with the same value.
    /// </summary>
    private bool updating;

    public SettingsFieldBuilder(string ownerId, ModuleSettingsService settings, Func<ConnectionRef> context)
    {
        this.ownerId = ownerId;
        this.settings = settings;
        // A null context becomes a delegate that returns null, so per-connection fields are then
        // treated as having no connection.
        this.context = context ?? (() => (ConnectionRef)null!);
    }
   
    /// <summary>שם שליטה דטרמינסטי.</summary>
    public static String ControlName(string prefix, string ownerId, string key) => prefix + "_" + ownerId.Replace('.', '_') + "_" + key;

    /// <summary>בונה LayoutControl אחד מההגדרת ומחיל ערכים שמורים.</summary>
    public LayoutControl Build(SettingsDefinition definition)
    {
        var layout = new LayoutControl
        {
            Dock = DockStyle.Fill,
            AutoScroll = true,
            Name = "SFB_" + ownerId.Replace('.', '_')
        };

        // Layout changes are batched between BeginUpdate and EndUpdate; the finally block makes
        // sure EndUpdate runs even if a field fails to build.
        layout.BeginUpdate();
        try
        {
            layout.Root.GroupBordersVisible = false;

            // Fields with a null or empty Group all go into one group with a fixed default
            // caption, and groups appear in the order their first field appears.
            foreach (var groupFields in definition.Fields.GroupBy(field => string.IsNullOrEmpty(field.Group) ? "כללי" : field.Group!))
            {
                var layoutGroup = layout.Root.AddGroup(groupFields.Key);

                foreach (var field in groupFields)
                {
                    this.AddField(layout, layoutGroup, field);
                }
            }

            // Trailing empty space pushes the groups to the top when the layout is taller than its
            // content.
            layout.Root.AddItem(new EmptySpaceItem());
        }
        finally
        {
            layout.EndUpdate();
        }

        // Stored values are loaded only after all editors exist, and this happens under the
        // updating flag.
        this.RefreshFromStore();

        return layout;
    }

    /// <summary>
    /// Reloads every editor that has a usable connection from the store, and then recomputes the
    /// enabled state of every reset button.
    /// </summary>
    public void RefreshFromStore()
    {
        this.updating = true;
        try
        {
            // Fields that need a connection but have none are skipped, because there is nothing to
            // load for them.
            foreach (var view in this.fieldViews.Where(view => !view.NeedsConnection))
            {
                Publish(view);
            }
        }
        finally
        {
            this.updating = false;
        }

        // This runs after updating has been cleared, and it covers all views; UpdateResetButton
        // itself skips action buttons and disabled editors.
        foreach (var view in this.fieldViews)
        {
            UpdateResetButton(view);
        }
    }

    /// <summary>
    /// Runs one view's load delegate, so that one field that fails to load cannot stop the
    /// remaining fields from loading.
    /// </summary>
    private static void Publish(FieldView view)
    {
        try
        {
            view.GetLoadAction().Invoke();
        }
        catch (Exception ex)
        {
            // The failure is only logged; the editor keeps whatever it held before, and no message
            // is shown in the form.
            AppLog.Warn(
                "SFB",
                "שדה '" + view.Field.Key + "' לא הפך תצוגת שמירה ומודל — ייוסר מהשינויים: " + ex.Message);
        }
    }

    private void AddField(LayoutControl layout, LayoutControlGroup group, SettingField field)
    {
        // The connection is read once, here, only to decide whether the field starts disabled;
        // loads and saves resolve it again through ResolveConnection.
        var connection = field.Scope == SettingScope.FilePerConnection ? this.context() : null;
        var needsConnection = field.Scope == SettingScope.FilePerConnection && connection == null;

        var titleText = string.IsNullOrEmpty(field.Label) ? field.Key : field.Label;

        // Action fields become a plain button with no reset button and a load delegate that does
        // nothing, so RefreshFromStore and UpdateResetButton pass over them harmlessly.
        if (field.Type == SettingFieldType.Action)
        {
            var button = new SimpleButton
            {
                Text = titleText,
                Name = ControlName("SFB_Action", this.ownerId, field.Key),
                Enabled = !needsConnection
            };

            var messageLabelAction = this.CreateMessageLabel(field);
            var viewAction = new FieldView
            {
                Field = field,
                Editor = button,
                MessageLabel = messageLabelAction
            };
            viewAction.SetLoadAction(() => { });

            // Clicks go to RunAction, which invokes the field's Click delegate and shows any
            // failure under the button.
            button.Click += (object? sender, EventArgs e) => this.RunAction(viewAction);

            var itemAction = group.AddItem(string.Empty, button);
            itemAction.TextVisible = false;
            this.AttachHelpButton(group, itemAction, field, titleText);
            AddMessageRow(group, itemAction, viewAction);

            this.fieldViews.Add(viewAction);
            return;
        }

        // Every field type other than Action goes through this path: editor, reset button,
        // optional help button and a hidden message row.
        var view = new FieldView { Field = field, NeedsConnection = needsConnection };

        var editor = this.CreateEditor(field, view);
        editor.Name = ControlName("SFB_Editor", this.ownerId, field.Key);
        view.Editor = editor;
        view.MessageLabel = this.CreateMessageLabel(field);

        view.ResetButton = new SimpleButton
        {
            Text = "איפוס",
            Name = ControlName("SFB_Reset", this.ownerId, field.Key),
            Width = 26
        };
        view.ResetButton.ToolTip = "אפס לברירת המחדל";
        view.ResetButton.Click += (object? sender, EventArgs e) => this.ResetField(view);

        // For Boolean fields the CheckEdit shows the label as its own caption, so the layout
        // item's text is hidden to avoid showing the label twice.
        var item = group.AddItem(field.Type == SettingFieldType.Boolean ? string.Empty : titleText, editor);
        if (field.Type == SettingFieldType.Boolean)
        {
            item.TextVisible = false;
        }

        // Multi-line list fields put their caption above the grid and get a custom height range of
        // 150 to 220 pixels.
        if (field.Type == SettingFieldType.TextArea)
        {
            item.TextLocation = DevExpress.Utils.Locations.Top;
            item.SizeConstraintsType = SizeConstraintsType.Custom;
            item.MinSize = new Size(100, 150);
            item.MaxSize = new Size(0, 220);
        }

        var reset = group.AddItem();
        reset.Control = view.ResetButton;
        reset.TextVisible = false;
        reset.SizeConstraintsType = SizeConstraintsType.Custom;
        reset.MinSize = reset.MaxSize = new Size(30, 24);
        // The reset button sits to the left of the editor; AttachHelpButton then places the help
        // button to the left of the reset button.
        reset.Move(item, InsertType.Left);
        this.AttachHelpButton(group, reset, field, titleText);

        // The message row is anchored below the editor item, so validation and save errors appear
        // directly under the field.
        AddMessageRow(group, item, view);

        // With no connection available, both the editor and the reset button stay disabled, and
        // the editor's Tag holds an explanatory text.
        if (needsConnection)
        {
            editor.Enabled = false;
            view.ResetButton.Enabled = false;
            editor.Tag = "הגדרה זו שמורה לכל חיבור — פתחו דיאלוג זה מתוך חיבור או בכרטיסיית העורך.";
        }

        this.fieldViews.Add(view);
    }

    /// <summary>
    /// Adds a help button to the left of the given item, but only when SettingHelp.Compose returns
    /// non-blank text for the field.
    /// </summary>
    private void AttachHelpButton(
        LayoutControlGroup group,
        LayoutControlItem item,
        SettingField field,
        string label)
    {
        var help = SettingHelp.Compose(field);
        if (string.IsNullOrWhiteSpace(help))
        {
            return;
        }

        var helpButton = new SettingHelpButton(label, help)
        {
            Name = ControlName("SFB_Help", this.ownerId, field.Key)
        };

        var helpItem = group.AddItem();
        helpItem.Control = helpButton;
        helpItem.TextVisible = false;
        helpItem.SizeConstraintsType = SizeConstraintsType.Custom;
        // Setting MinSize and MaxSize to the same value fixes the help button at 28 by 24.
        helpItem.MinSize = helpItem.MaxSize = new Size(28, 24);

        helpItem.Move(item, InsertType.Left);
    }

    private LabelControl CreateMessageLabel(SettingField field)
    {
        var label = new LabelControl
        {
            Name = ControlName("SFB_Message", this.ownerId, field.Key),
            AutoSizeMode = LabelAutoSizeMode.Vertical,
            Text = string.Empty
        };
        // The base red is passed to ColorPalette.EnsureContrast against the control background
        // with a ratio of 4.5, so the shown colour may differ from it.
        label.Appearance.ForeColor = ColorPalette.EnsureContrast(Color.FromArgb(204, 51, 51), ColorPalette.ControlBackground, 4.5);

        return label;
    }

    /// <summary>
    /// Creates the field's message row, initially hidden, and stores it on the view so that
    /// ShowMessage can show or hide it.
    /// </summary>
    private static void AddMessageRow(LayoutControlGroup group, LayoutControlItem anchor, FieldView view)
    {
        var item = group.AddItem();
        item.Control = view.MessageLabel;
        item.TextVisible = false;
        item.Move(anchor, InsertType.Bottom);
        item.Visibility = LayoutVisibility.Never;
        view.MessageItem = item;
    }

    /// <summary>
    /// Invokes the context again on every call, so loads and saves use the current connection
    /// rather than the one seen at build time.
    /// </summary>
    private ConnectionRef? ResolveConnection(SettingField field) => field.Scope == SettingScope.FilePerConnection ? this.context() : null;

    /// <summary>
    /// Creates the editor for one field type and sets the view's load and value-source delegates;
    /// every editor's EditValueChanged event goes to ApplyEditor.
    /// </summary>
    private Control CreateEditor(SettingField field, FieldView view)
    {
        switch (field.Type)
        {
            case SettingFieldType.Integer:
                var spin = new SpinEdit();
                // The field counts as integral when Default is null, int, long or short; a default
                // of any other type puts the SpinEdit into decimal mode.
                var integer = field.Default is null || field.Default is int || field.Default is long || field.Default is short;
                var isLong = field.Default is long;
                spin.Properties.IsFloatValue = !integer;
                // Decimal-mode bounds are half of decimal's range; integral mode uses the int
                // range, or the long range when Default is a long.
                spin.Properties.MinValue = integer ? (isLong ? long.MinValue : int.MinValue) : decimal.MinValue / 2;
                spin.Properties.MaxValue = integer ? (isLong ? long.MaxValue : int.MaxValue) : decimal.MaxValue / 2;
                view.SetLoadAction(() => spin.Value = this.settings.Get<decimal>(field.Key, this.ResolveConnection(field)));
                // Integral values are truncated toward zero before the cast, so 3.7 is saved as 3
                // and -3.7 as -3, boxed as long or int to match Default.
                view.SetValueSource(() => integer ? (isLong ? (object)(long)Math.Truncate(spin.Value) : (object)(int)Math.Truncate(spin.Value)) : spin.Value);
                spin.EditValueChanged += (object? sender, EventArgs e) => this.ApplyEditor(view);
                return spin;

            case SettingFieldType.Boolean:
                var check = new CheckEdit();
                check.Properties.Caption = string.IsNullOrEmpty(field.Label) ? field.Key : field.Label;
                view.SetLoadAction(() => check.Checked = this.settings.Get<bool>(field.Key, this.ResolveConnection(field)));
                view.SetValueSource(() => check.Checked);
                check.EditValueChanged += (object? sender, EventArgs e) => this.ApplyEditor(view);
                return check;

            case SettingFieldType.Choice:
                var combo = new ComboBoxEdit();
                combo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
                // Choices is used without a null check, so a Choice field must supply a list;
                // typing is disabled, so only listed items can be picked.
                combo.Properties.Items.AddRange(field.Choices!.ToArray());
                view.SetLoadAction(() => combo.EditValue = this.settings.Get<string>(field.Key, this.ResolveConnection(field)));
                view.SetValueSource(() => combo.EditValue as string);
                combo.EditValueChanged += (object? sender, EventArgs e) => this.ApplyEditor(view);
                return combo;

            case SettingFieldType.Color:
                var color = new ColorPickEdit();
                view.SetLoadAction(() =>
                {
                    var value = this.settings.Get<string>(field.Key, this.ResolveConnection(field));
                    // A null or empty stored string gives Color.Empty; any other string is parsed
                    // by ColorTranslator.FromHtml.
                    color.Color = string.IsNullOrEmpty(value) ? Color.Empty : ColorTranslator.FromHtml(value);
                });
                // Saved as "#RRGGBB" with alpha dropped; for example R 255, G 0, B 128 gives
                // "#FF0080", and an empty colour is saved as null.
                view.SetValueSource(() => color.Color.IsEmpty ? null : "#" + color.Color.R.ToString("X2") + color.Color.G.ToString("X2") + color.Color.B.ToString("X2"));
                color.EditValueChanged += (object? sender, EventArgs e) => this.ApplyEditor(view);
                return color;

            case SettingFieldType.Secret:
                var secret = new ButtonEdit();
                secret.Properties.UseSystemPasswordChar = true;
                secret.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;

                var revealButton = new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph)
                {
                    Caption = "הצג",
                    Width = 46,
                    ToolTip = "הצג/הסתר את התוכן שבתיבה"
                };
                var copyButton = new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph)
                {
                    Caption = "העתק",
                    Width = 46,
                    ToolTip = "העתק אל הלוח — הלוח יוזל מעצמו כעבור דקה"
                };

                // The default buttons are removed, so the editor shows only the reveal and copy
                // buttons.
                secret.Properties.Buttons.Clear();
                secret.Properties.Buttons.Add(revealButton);
                secret.Properties.Buttons.Add(copyButton);
                secret.Properties.ButtonClick += (object? sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e) =>
                {
                    if (e.Button == revealButton)
                    {
                        // The reveal button switches the password mask on and off and sets its
                        // caption to match the new state.
                        secret.Properties.UseSystemPasswordChar = !secret.Properties.UseSystemPasswordChar;
                        revealButton.Caption = secret.Properties.UseSystemPasswordChar ? "הצג" : "הסתר";
                        return;
                    }

                    // Copy does nothing while the box is empty, and any exception thrown by
                    // SecretClipboard.Copy is ignored.
                    if (e.Button == copyButton && !string.IsNullOrEmpty(secret.Text))
                    {
                        try
                        {
                            SecretClipboard.Copy(secret.Text);
                        }
                        catch (Exception)
                        {
                        }
                    }
                };

                view.SetLoadAction(() => secret.EditValue = this.settings.Get<string>(field.Key, this.ResolveConnection(field)));
                view.SetValueSource(() => secret.Text);
                secret.EditValueChanged += (object? sender, EventArgs e) => this.ApplyEditor(view);
                return secret;

            case SettingFieldType.Path:
                var path = new ButtonEdit();
                path.Properties.ButtonClick += (object? sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e) =>
                {
                    // PathIsFolder chooses between a folder dialog and a file dialog; both start
                    // at the current text and change it only when the user presses OK.
                    if (field.PathIsFolder)
                    {
                        using var folderDialog = new FolderBrowserDialog
                        {
                            SelectedPath = path.Text
                        };

                        if (folderDialog.ShowDialog(path.FindForm()) == DialogResult.OK)
                        {
                            path.Text = folderDialog.SelectedPath;
                        }

                        return;
                    }

                    using var fileDialog = new OpenFileDialog { FileName = path.Text };
                    if (fileDialog.ShowDialog(path.FindForm()) == DialogResult.OK)
                    {
                        path.Text = fileDialog.FileName;
                    }
                };
                view.SetLoadAction(() => path.EditValue = this.settings.Get<string>(field.Key, this.ResolveConnection(field)));
                view.SetValueSource(() => path.Text);
                path.EditValueChanged += (object? sender, EventArgs e) => this.ApplyEditor(view);
                return path;

            case SettingFieldType.Font:
                var fontEdit = new ButtonEdit();
                // The text cannot be typed into, so the value only changes through the font
                // dialog, in the string form FontSetting produces.
                fontEdit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
                fontEdit.Properties.ButtonClick += (object? sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e) =>
                {
                    // If the current text does not parse, current stays null and the dialog opens
                    // with Control.DefaultFont.
                    FontSetting.TryParse(fontEdit.Text, out var current);

                    using var dialog = new FontDialog
                    {
                        Font = current is null ? Control.DefaultFont : new Font(current.Family, current.Size),
                        FontMustExist = true
                    };

                    if (dialog.ShowDialog(fontEdit.FindForm()) == DialogResult.OK)
                    {
                        // Setting EditValue raises EditValueChanged, so the chosen font is
                        // validated and saved at once.
                        fontEdit.EditValue = new FontSetting(dialog.Font.FontFamily.Name, dialog.Font.SizeInPoints).ToString();
                    }
                };
                view.SetLoadAction(() => fontEdit.EditValue = this.settings.Get<string>(field.Key, this.ResolveConnection(field)));
                view.SetValueSource(() => fontEdit.Text);
                fontEdit.EditValueChanged += (object? sender, EventArgs e) => this.ApplyEditor(view);
                return fontEdit;

            case SettingFieldType.TextArea:
                return this.CreateTextArea(field, view);

            // Field types not handled above get a single-line TextEdit whose Text is saved as a
            // string.
            default:
                var text = new TextEdit();
                view.SetLoadAction(() => text.EditValue = this.settings.Get<string>(field.Key, this.ResolveConnection(field)));
                view.SetValueSource(() => text.Text);
                text.EditValueChanged += (object? sender, EventArgs e) => this.ApplyEditor(view);
                return text;
        }
    }

    /// <summary>
    /// Shows a string list as an editable grid backed by a DataTable, with add and remove buttons;
    /// the value moves to and from the store as a List of string arrays.
    /// </summary>
    private Control CreateTextArea(SettingField field, FieldView view)
    {
        // There is always at least one column; with no ListColumns, the single column is captioned
        // with the label, or the key when the label is empty.
        var columnCount = Math.Max(1, field.ListColumns.Count);

        var table = new DataTable();
        for (int i = 0; i < columnCount; i++)
        {
            // Table columns are named C0, C1 and so on, and the grid columns below bind to the
            // same names.
            var column = table.Columns.Add("C" + i, typeof(string));
            column.Caption = field.ListColumns.Count > i
                ? field.ListColumns[i]
                : (string.IsNullOrEmpty(field.Label) ? field.Key : field.Label);
        }

        var grid = new GridControl
        {
            Name = ControlName("SFB_List", this.ownerId, field.Key),
            Dock = DockStyle.Fill,
            DataSource = table
        };

        var gridView = new GridView(grid);
        grid.MainView = gridView;
        grid.ViewCollection.Add(gridView);
        gridView.OptionsView.ShowGroupPanel = false;
        gridView.OptionsView.ColumnAutoWidth = true;
        gridView.OptionsBehavior.Editable = !field.ListReadOnly;

        for (int i = 0; i < columnCount; i++)
        {
            var column = gridView.Columns.AddField("C" + i);
            column.Caption = table.Columns[i].Caption;
            column.Visible = true;
            column.VisibleIndex = i;
        }

        // Clearing and refilling the table raises RowChanged, which AfterDataChange ignores as
        // long as the load runs under the updating flag.
        view.SetLoadAction(() =>
        {
            table.Clear();
            var rows = this.settings.Get<List<string[]>>(field.Key, this.ResolveConnection(field));

            if (rows is not null)
            {
                foreach (var sourceRow in rows)
                {
                    var dataRow = table.NewRow();
                    for (int i = 0; i < columnCount; i++)
                    {
                        // Source rows are padded or cut to columnCount; for example with two
                        // columns, ["a"] becomes ["a", ""], a null row becomes two empty cells,
                        // and null cells become empty strings.
                        dataRow[i] = sourceRow != null && i < sourceRow.Length ? (sourceRow[i] ?? string.Empty) : string.Empty;
                    }

                    table.Rows.Add(dataRow);
                }
            }

            // AcceptChanges marks the loaded rows as unchanged, so later deletions remove them
            // instead of leaving them pending.
            table.AcceptChanges();
        });

        view.SetValueSource(() => ReadRows(table, columnCount));

        // Edits and deletions made in the grid save the whole list through AfterDataChange.
        table.RowChanged += (object? sender, DataRowChangeEventArgs e) => this.AfterDataChange(view, table, columnCount);
        table.RowDeleted += (object? sender, DataRowChangeEventArgs e) => this.AfterDataChange(view, table, columnCount);

        var addButton = new SimpleButton
        {
            Name = ControlName("SFB_AddRow", this.ownerId, field.Key),
            Text = "שורה חדשה",
            Width = 70,
            Dock = DockStyle.Left,
            Visible = !field.ListReadOnly
        };

        var removeButton = new SimpleButton
        {
            Name = ControlName("SFB_RemoveRow", this.ownerId, field.Key),
            Text = "מחק שורה",
            Width = 70,
            Dock = DockStyle.Left,
            Visible = !field.ListReadOnly
        };

        addButton.Click += (object? sender, EventArgs e) =>
        {
            gridView.CloseEditor();
            // Adds a row of empty strings; ReadRows leaves all-empty rows out, so the stored list
            // does not change until something is typed into the new row.
            table.Rows.Add([.. new object[columnCount].Select(_ => (object)string.Empty)]);
            gridView.FocusedRowHandle = gridView.RowCount - 1;
        };

        removeButton.Click += (object? sender, EventArgs e) =>
        {
            gridView.CloseEditor();
            var focused = gridView.GetFocusedDataRow();
            if (focused is not null)
            {
                // Only the focused row is deleted; if no row is focused, the table is still
                // accepted and the value saved again.
                focused.Delete();
            }

            // AcceptChanges makes the deletion final, and the explicit AfterDataChange call then
            // saves the list without the removed row.
            table.AcceptChanges();
            this.AfterDataChange(view, table, columnCount);
        };

        var buttonBar = new PanelControl { BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder, Dock = DockStyle.Bottom, Height = 28 };
        buttonBar.Controls.Add(removeButton);
        buttonBar.Controls.Add(addButton);

        // The grid fills the container and the button bar is docked along its bottom edge, beneath
        // the grid.
        var container = new PanelControl { BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder, Height = 170 };
        container.Controls.Add(grid);
        container.Controls.Add(buttonBar);

        return container;
    }

    /// <summary>
    /// Builds the saved value from the table, leaving out rows marked Deleted and rows whose cells
    /// are all empty; each cell is converted with the invariant culture, and null becomes an empty
    /// string.
    /// </summary>
    private static List<string[]> ReadRows(DataTable table, int columnCount)
    {
        var rows = new List<string[]>();
        foreach (DataRow row in table.Rows)
        {
            if (row.RowState is DataRowState.Deleted)
            {
                continue;
            }

            var values = Enumerable.Range(0, columnCount)
                .Select(i => Convert.ToString(row[i], System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty)
                .ToArray();

            if (!values.Any(value => value.Length > 0))
            {
                continue;
            }

            rows.Add(values);
        }

        return rows;
    }

    /// <summary>
    /// Entry point for table change events; while a load is running it does nothing, otherwise it
    /// saves through ApplyEditor.
    /// </summary>
    private void AfterDataChange(FieldView view, DataTable table, int columnCount)
    {
        if (this.updating)
        {
            return;
        }

        this.ApplyEditor(view);
    }

    /// <summary>
    /// Reads the editor, validates the value with the store, and saves it only when Validate
    /// returns no error.
    /// </summary>
    private void ApplyEditor(FieldView view)
    {
        if (this.updating)
        {
            return;
        }

        var value = view.GetValueSource().Invoke();
        var error = this.settings.Validate(view.Field.Key, value);

        // A null error clears and hides the message row, so a valid value removes any earlier
        // error.
        ShowMessage(view, error);
        if (error is not null)
        {
            // After a validation error the reset button is still recomputed; the non-empty message
            // keeps it enabled so the user can go back to the default.
            this.UpdateResetButton(view);
            return;
        }

        try
        {
            this.settings.Set(view.Field.Key, value, this.ResolveConnection(view.Field));
        }
        catch (Exception ex)
        {
            // A failure thrown by Set is shown under the field, using the inner exception's
            // message when there is one.
            ShowMessage(view, "לא ניתן לשמור: " + (ex.InnerException ?? ex).Message);
        }

        this.UpdateResetButton(view);
    }

    /// <summary>
    /// Resets the stored value, then reloads the editor from the store; if the reset throws, the
    /// editor is left as it is and the error is shown.
    /// </summary>
    private void ResetField(FieldView view)
    {
        try
        {
            this.settings.Reset(view.Field.Key, this.ResolveConnection(view.Field));
        }
        catch (Exception ex)
        {
            ShowMessage(view, "איפוס לא בוצע: " + (ex.InnerException ?? ex).Message);
            return;
        }

        // The reload runs under the updating flag, so the change events it raises do not save the
        // restored value as a new saved value.
        this.updating = true;
        try
        {
            view.GetLoadAction().Invoke();
        }
        finally
        {
            this.updating = false;
        }

        ShowMessage(view, null);
        this.UpdateResetButton(view);
    }

    /// <summary>
    /// The reset button is enabled while the store holds a saved value for this field or while an
    /// error message is shown.
    /// </summary>
    private void UpdateResetButton(FieldView view)
    {
        // Action fields have no reset button, and disabled editors keep their reset button
        // disabled.
        if (view.ResetButton is null || !view.Editor.Enabled)
        {
            return;
        }

        try
        {
            view.ResetButton.Enabled =
                this.settings.HasSavedValue(view.Field.Key, this.ResolveConnection(view.Field)) ||
                !string.IsNullOrEmpty(view.MessageLabel.Text);
        }
        catch (Exception)
        {
            // If HasSavedValue throws, the reset button is disabled.
            view.ResetButton.Enabled = false;
        }
    }

    /// <summary>
    /// Writes the text into the message label and shows the message row only while the text is
    /// non-empty; null clears it.
    /// </summary>
    private static void ShowMessage(FieldView view, string? message)
    {
        view.MessageLabel.Text = message ?? string.Empty;
        if (view.MessageItem is not null)
        {
            view.MessageItem.Visibility = string.IsNullOrEmpty(message) ? LayoutVisibility.Never : LayoutVisibility.Always;
        }
    }

    /// <summary>
    /// Clears any earlier message, then runs the field's Click delegate; a failure is logged with
    /// the owner and key and shown under the button.
    /// </summary>
    private void RunAction(FieldView view)
    {
        ShowMessage(view, null);

        if (view.Field.Click is null)
        {
            return;
        }

        try
        {
            view.Field.Click();
        }
        catch (Exception ex)
        {
            AppLog.Error("SFB", "הכפתור '" + view.Field.Key + "' בדיאלוג '" + this.ownerId + "' נכשל", ex);
            ShowMessage(view, "הפעולה נכשלה: " + (ex.InnerException ?? ex).Message);
        }
    }

    /// <summary>
    /// Links one field to its editor, reset button, message row, and the load and value-source
    /// delegates that CreateEditor sets.
    /// </summary>
    public sealed class FieldView
    {
        public SettingField Field { get; set; } = null!;

        public Control Editor { get; set; } = null!;

        public SimpleButton? ResetButton { get; set; }

        public LabelControl MessageLabel { get; set; } = null!;

        public LayoutControlItem? MessageItem { get; set; }

        /// <summary>
        /// True when the field is stored per connection but no connection was available at build
        /// time; such views are skipped by RefreshFromStore.
        /// </summary>
        public bool NeedsConnection { get; internal set; }

        /// <summary>
        /// Load delegate that writes the stored value into the editor; action fields get one that
        /// does nothing.
        /// </summary>
        private Action refreshEditor = null!;

        /// <summary>
        /// Value-source delegate that reads the editor's current value in the form passed to
        /// Validate and Set.
        /// </summary>
        private Func<object?> readEditor = null!;

        internal Action GetLoadAction() => this.refreshEditor;

        internal void SetLoadAction(Action action) => this.refreshEditor = action;

        internal Func<object?> GetValueSource() => this.readEditor;

        internal void SetValueSource(Func<object?> source) => this.readEditor = source;
    }
}
