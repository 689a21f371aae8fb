namespace TalnoTo.Modules.TableDesigner
{
    /// <summary>
    /// Create or edit a
    /// <see cref="TalnoTo.SchemaModel.UniqueDesign" />, a named
    /// <c>UNIQUE</c> column set. The editor gives one check box per column.
    /// ORDER is not modelled for an unique, so the dialog has no sorting
    /// control.
    /// </summary>
    public class UniqueDialog
        : DevExpress.XtraEditors.XtraForm
    {
        readonly TableDesignerModel model;
        readonly TalnoTo.SchemaModel.UniqueDesign seed;
        TextBinding.TextEditBinder nameModel;
        TalnoTo.SchemaModel.UniqueDesign result;

        System.ComponentModel.IContainer components = null;
        DevExpress.XtraEditors.LabelControl label1;
        DevExpress.XtraEditors.TextEdit nameText;
        DevExpress.XtraEditors.LabelControl label2;
        DevExpress.XtraEditors.CheckedListBoxControl columnList;
        DevExpress.XtraEditors.LabelControl statusLabel;
        DevExpress.XtraEditors.SimpleButton okButton;
        DevExpress.XtraEditors.SimpleButton cancelButton;

        /// <summary>Designer-only constructor. Do not call.</summary>
        public UniqueDialog()
            : this(null, null)
        {
        }

        /// <summary>
        /// <param name="model">The open design — supplies the column list and
        /// the name suggestion. May be <c>null</c> when only inspecting the
        /// dialog in the designer.</param>
        /// <param name="existing">The unique to edit, or <c>null</c> for a new
        /// one.</param>
        /// </summary>
        public UniqueDialog(TableDesignerModel model, TalnoTo.SchemaModel.UniqueDesign existing)
        {
            InitializeComponent();

            this.model = model;
            this.seed = existing;
            this.Text = existing == null
                ? Strings.Resources.DialogNewUniqueTitle
                : Strings.Resources.DialogEditUniqueTitle;

            // Without a model no columns are listed, no handlers are attached and nameModel stays
            // null. NameText and OK need a model.
            if (model == null)
                return;

            nameModel = new TextBinding.TextEditBinder(nameText);

            // A check box per column. Key = the column Id, display = its name.
            // Pre‑tick the ones already in an existing unique.
            foreach (var c in model.Edited.Columns)
            {
                // Each item's value is the column Guid. RefreshName and OK cast it back to Guid,
                // so it must stay a Guid.
                columnList.Items.Add(c.Id, c.Name,
                    existing != null && existing.ColumnIds.Contains(c.Id)
                        ? System.Windows.Forms.CheckState.Checked
                        : System.Windows.Forms.CheckState.Unchecked,
                    true);
            }

            if (existing != null)
                nameText.EditValue = existing.Name;

            // Handlers are attached only after the pre-ticking, so the initial ticks queue no
            // refreshes. The single explicit RefreshName below builds the first suggestion.
            columnList.ItemCheck += OnColumnItemCheck;
            okButton.Click += OnOkClick;
            RefreshName();
        }

        /// <summary>
        /// Recompute the suggested name from the ticked columns.
        /// </summary>
        void RefreshName()
        {
            if (nameModel == null || model == null)
                return;

            var wanted = new System.Collections.Generic.List<System.Guid>();
            for (int i = 0; i < columnList.ItemCount; i++)
            {
                if (columnList.GetItemChecked(i))
                    wanted.Add((System.Guid)columnList.GetItemValue(i));
            }

            // With nothing ticked the suggestion is cleared. The edited unique's Id is passed
            // along, or null for a new one.
            nameModel.SetEditValue(wanted.Count == 0
                ? null
                : model.SuggestUniqueName(wanted, seed != null ? (System.Guid?)seed.Id : null));
        }

        /// <summary>
        /// The design to add (or, with an existing Id kept, to replace).
        /// </summary>
        public TalnoTo.SchemaModel.UniqueDesign Result
        {
            get { return result; }
            private set { result = value; }
        }

        public string StatusText
        {
            get { return statusLabel.Text; }
        }

        /// <summary>
        /// Tick the columns named in <paramref name="columns" /> and fill the name
        /// box — for driving the dialog from a UI test. The name suggestion is
        /// refreshed afterwards.
        /// </summary>
        public void Fill(string name, System.Collections.Generic.IEnumerable<string> columns)
        {
            // A null name leaves the name box as it is.
            if (name != null)
                nameText.EditValue = name;
            // Every box is set, so columns missing from the list get unticked. Names are matched
            // ignoring case. With any items listed, columns must not be null.
            for (int i = 0; i < columnList.ItemCount; i++)
                columnList.SetItemChecked(i, System.Linq.Enumerable.Contains(columns, columnList.GetItemText(i), System.StringComparer.OrdinalIgnoreCase));
            RefreshName();
        }

        /// <summary>
        /// The name currently in the name box.
        /// </summary>
        public string NameText
        {
            get { return nameModel.ReadText(); }
        }

        /// <summary>
        /// Whether the name suggestion is suppressed.
        /// </summary>
        public bool NameIsTheirs
        {
            get { return nameModel.IsSuppressed(); }
        }

        /// <summary>
        /// Puts the specified text into the name box.
        /// </summary>
        /// <param name = "text">The text.</param>
        public void TypeName(string text)
        {
            nameText.EditValue = text;
        }

        /// <summary>
        /// Press OK; returns whether the dialog accepted the unique.
        /// </summary>
        public bool PressOk()
        {
            OK();
            return DialogResult == System.Windows.Forms.DialogResult.OK;
        }

        void OK()
        {
            var unq = new TalnoTo.SchemaModel.UniqueDesign
            {
                // Keep the identity when editing.
                Id = seed != null ? seed.Id : System.Guid.NewGuid(),
                Name = nameModel.ReadText(),
            };
            // ColumnIds come out in table column order, not in the order the boxes were ticked,
            // because the loop walks the list as it was filled from the model.
            for (int i = 0; i < columnList.ItemCount; i++)
            {
                if (columnList.GetItemChecked(i))
                    unq.ColumnIds.Add((System.Guid)columnList.GetItemValue(i));
            }

            // An empty column set is refused. The status line explains why, Result stays unset and
            // the dialog stays open, so PressOk returns false.
            if (unq.ColumnIds.Count == 0)
            {
                statusLabel.Text = Strings.Resources.UniqueDialogNeedsColumns;
                return;
            }

            // Result is set only on acceptance, before DialogResult, so a caller reading it after
            // OK sees the new design.
            Result = unq;
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name = "disposing">True if managed resources should
        /// be disposed; otherwise false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            label1 = new DevExpress.XtraEditors.LabelControl();
            nameText = new DevExpress.XtraEditors.TextEdit();
            label2 = new DevExpress.XtraEditors.LabelControl();
            columnList = new DevExpress.XtraEditors.CheckedListBoxControl();
            statusLabel = new DevExpress.XtraEditors.LabelControl();
            okButton = new DevExpress.XtraEditors.SimpleButton();
            cancelButton = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(nameText.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(columnList)).BeginInit();
            SuspendLayout();
            // 
            // label1
            // 
            label1.Location = new System.Drawing.Point(16, 18);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(108, 13);
            label1.TabIndex = 0;
            label1.Text = Strings.Resources.LblUniqueName;
            // 
            // nameText
            // 
            nameText.Location = new System.Drawing.Point(150, 15);
            nameText.Name = "nameText";
            nameText.Properties.NullValuePrompt = Strings.Resources.NamePromptGeneratedUnique;
            nameText.Properties.NullValuePromptShowForEmptyValue = true;
            nameText.Size = new System.Drawing.Size(274, 20);
            nameText.TabIndex = 1;
            // 
            // label2
            // 
            label2.Location = new System.Drawing.Point(16, 50);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(305, 13);
            label2.TabIndex = 2;
            label2.Text = Strings.Resources.LblUniqueColumns;
            // 
            // columnList
            // 
            columnList.CheckOnClick = true;
            columnList.Location = new System.Drawing.Point(16, 70);
            columnList.Name = "columnList";
            columnList.Size = new System.Drawing.Size(408, 190);
            columnList.TabIndex = 3;
            // 
            // statusLabel
            // 
            statusLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(57)))), ((int)(((byte)(43)))));
            statusLabel.Appearance.Options.UseForeColor = true;
            statusLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            statusLabel.Location = new System.Drawing.Point(16, 270);
            statusLabel.Name = "statusLabel";
            statusLabel.Size = new System.Drawing.Size(408, 20);
            statusLabel.TabIndex = 4;
            // 
            // okButton
            // 
            okButton.Location = new System.Drawing.Point(254, 300);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(80, 28);
            okButton.TabIndex = 5;
            okButton.Text = Strings.Resources.OkText;
            // 
            // cancelButton
            // 
            cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(344, 300);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(80, 28);
            cancelButton.TabIndex = 6;
            cancelButton.Text = Strings.Resources.CancelText;
            // 
            // UniqueDialog
            // 
            AcceptButton = okButton;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            CancelButton = cancelButton;
            ClientSize = new System.Drawing.Size(442, 344);
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            Controls.Add(statusLabel);
            Controls.Add(columnList);
            Controls.Add(label2);
            Controls.Add(nameText);
            Controls.Add(label1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "UniqueDialog";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = Strings.Resources.DialogNewUniqueTitle;
            ((System.ComponentModel.ISupportInitialize)(nameText.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(columnList)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        void OnColumnItemCheck(object sender_, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e_)
        {
            // Recompute once this check has been applied — the list's
            // checked state is still the old selection at this point.
            BeginInvoke(new System.Action(RefreshName));
        }

        void OnOkClick(object sender_, System.EventArgs e_)
        {
            OK();
        }
    }
}
