/*
 * Shows a confirmation for deleting database objects, with the caller's plan rows in a read-only
 * grid. The Delete button opens only when every row is runnable and, if a retype name is given,
 * the typed text matches it exactly. RefreshState recomputes the button, status line and close
 * caption from those checks plus the busy and done flags. A successful RunAsync closes the form
 * with OK. A failed run keeps the form open in the done state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using TalnoTo.Contracts;
using TalnoTo.Models;
using Strings;

namespace TalnoTo.NavigatorModel
{
    /// <summary>
    /// The Delete Object confirmation: the plan shown read-only in a grid, a warning, the engine note,
    /// the optional type-the-name safeguard, a script preview and the Delete button.
    /// Provider-independent: every engine's run and script state plugs in through DeleteObjectInfo.
    /// </summary>
    public class DeleteObjectDialog : XtraForm
    {
        /// <summary>
        /// Supplied by the caller: the rows, notes and the callbacks that the Delete and Script
        /// buttons invoke.
        /// </summary>
        private readonly DeleteObjectInfo info;
        /// <summary>
        /// True while RunAsync is awaited; it holds Delete disabled and shows the busy text on the
        /// status line.
        /// </summary>
        private bool busy;
        /// <summary>
        /// Set after a failed run; keeps Delete disabled from then on and switches the close
        /// button's caption.
        /// </summary>
        private bool done;
        private IContainer components;
        private LabelControl lblConfirm;
        private DevExpress.XtraGrid.GridControl gridPlan;
        private GridView gridView;
        private DevExpress.XtraGrid.Columns.GridColumn colCheck;
        private DevExpress.XtraGrid.Columns.GridColumn colType;
        private DevExpress.XtraGrid.Columns.GridColumn colObject;
        private DevExpress.XtraGrid.Columns.GridColumn colStatus;
        private DevExpress.XtraGrid.Columns.GridColumn colReview;
        private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit reviewEdit;
        private LabelControl lblWarn;
        private LabelControl lblEngine;
        private LabelControl lblType;
        private DevExpress.XtraEditors.TextEdit edtRetype;
        private LabelControl lblStatus;
        private SimpleButton btnScript;
        private SimpleButton btnDelete;
        private SimpleButton btnClose;

        /// <summary>
        /// Starts with an empty plan, no retype name and no callbacks, so the Script button starts
        /// disabled.
        /// </summary>
        public DeleteObjectDialog()
            : this(new DeleteObjectInfo { Rows = new BindingList<DeleteRow>(), EngineNote = string.Empty })
        {
        }

        public DeleteObjectDialog(DeleteObjectInfo info)
        {
            InitializeComponent();
            this.info = info;
            // Binds the caller's list itself, so the gridView.RefreshData call after a run shows
            // any row values changed in place.
            gridPlan.DataSource = info.Rows;
            lblEngine.Text = info.EngineNote ?? string.Empty;
            bool retype = !string.IsNullOrEmpty(info.RetypeName);
            lblType.Visible = edtRetype.Visible = retype;
            if (retype) lblType.Text = StringTable.Text251() + info.RetypeName;
            // drop the type-the-name row entirely when no target name was supplied
            if (!retype) HideRow(lblType, lblStatus);
            edtRetype.TextChanged += RetypeChanged;
            btnDelete.Click += DeleteClicked;
            btnScript.Click += ScriptClicked;
            btnScript.Enabled = info.Rows.Count > 0;          // a script preview needs a plan
            // Evaluates the gates once so the button and status line are right before any input.
            RefreshState();
        }

        /// <summary>Collapse one row: the controls from the next row down shift up by the distance
        /// between the two rows, the form shrinks to match.</summary>
        private void HideRow(Control row, Control next)
        {
            // Example: lblType at 278 and lblStatus at 328 give dy 50. Every control at or below
            // 328 moves up 50, and the client height drops from 396 to 346.
            int dy = next.Top - row.Top;
            foreach (Control c in Controls) if (c.Top >= next.Top) c.Top -= dy;
            ClientSize = new Size(ClientSize.Width, ClientSize.Height - dy);
        }

        // ---- testable seam ----

        public bool DeleteEnabled { get { return btnDelete.Enabled; } }
        public bool RetypeVisible { get { return !string.IsNullOrEmpty(info.RetypeName); } }
        public string StatusText { get { return lblStatus.Text; } }
        public string WarningText { get { return lblWarn.Text; } }
        public string EngineText { get { return lblEngine.Text; } }
        public int RowCount { get { return info.Rows.Count; } }
        public string CloseButtonText { get { return btnClose.Text; } }

        /// <summary>Type a confirmation in, then re-evaluate the gate the same way the
        /// dialog's own TextChanged handler does.</summary>
        public void TypeConnectionName(string text)
        {
            edtRetype.EditValue = text;
            RefreshState();
        }

        /// <summary>Run the delete pipe like a real click would: busy-gate the pane, run the engine,
        /// close on success, stay and report failure otherwise.</summary>
        public Task PressDeleteAsync()
        {
            return DeleteClickedCore();
        }

        public void PressScript()
        {
            ScriptClickedCore();
        }

        // ---- gating + message ----

        private bool GatesOpen(out string reason)
        {
            reason = null;
            // Checked first, so an unrunnable plan reports that reason even when the typed name
            // also mismatches.
            if (!ObjectDeleter.AllRunnable(info.Rows))
            {
                reason = StringTable.Text252();
                return false;
            }
            if (!string.IsNullOrEmpty(info.RetypeName))
            {
                // A null EditValue becomes empty, and outer spaces are ignored. Case and inner
                // characters must match ordinally.
                string typed = (Convert.ToString(edtRetype.EditValue) ?? string.Empty).Trim();
                if (!string.Equals(typed, info.RetypeName, StringComparison.Ordinal))
                {
                    reason = StringTable.Text253();
                    return false;
                }
            }
            return true;
        }

        private void RefreshState()
        {
            string reason;
            bool open = GatesOpen(out reason);
            // Busy and done override the gates, so passing checks cannot re-enable Delete during
            // or after a run.
            btnDelete.Enabled = open && !busy && !done;
            lblStatus.Text = busy ? StringTable.Text254()
                : done ? string.Empty : (reason ?? string.Empty);
            btnClose.Text = done ? StringTable.Text256() : StringTable.Text255();
        }

        private void RetypeChanged(object sender, EventArgs e) { RefreshState(); }

        // ---- the delete run + the script preview ----

        private async Task DeleteClickedCore()
        {
            // Stops double submits, and stops PressDeleteAsync calls while the gates are closed or
            // a run is busy or done.
            if (!btnDelete.Enabled) return;
            busy = true;
            // Close and Script stay disabled during the run, so the form cannot be dismissed or a
            // script opened mid-delete.
            btnClose.Enabled = false;
            btnScript.Enabled = false;
            RefreshState();
            bool ok;
            try
            {
                // A missing RunAsync counts as a failure.
                ok = info.RunAsync != null && await info.RunAsync();
            }
            catch (Exception ex)
            {
                ok = false;
                lblStatus.Text = ex.GetBaseException().Message;
            }
            busy = false;
            btnClose.Enabled = true;
            btnScript.Enabled = true;
            gridView.RefreshData();
            // Only a true result closes the form; false or an exception falls through to the done
            // state.
            if (ok) { DialogResult = DialogResult.OK; Close(); return; }
            done = true;
            RefreshState();
            lblStatus.Text = StringTable.Text442();
        }

        /// <summary>
        /// Declared async void only to await the core from the event, since RunAsync exceptions are
        /// caught inside.
        /// </summary>
        private async void DeleteClicked(object sender, EventArgs e) { await DeleteClickedCore(); }

        private void ScriptClickedCore()
        {
            // The script is built from the rows at click time; without an OpenScript callback the
            // click does nothing.
            if (info.OpenScript != null) info.OpenScript(ObjectDeleter.Script(info.Rows));
        }

        private void ScriptClicked(object sender, EventArgs e) { ScriptClickedCore(); }

        // ---- layout (width 620, margins 16) ----

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Uses fixed pixel positions at 96 DPI. HideRow relies on lblStatus sitting directly below
        /// the retype row, with every later control further down.
        /// </summary>
        private void InitializeComponent()
        {
            lblConfirm = new LabelControl();
            gridPlan = new DevExpress.XtraGrid.GridControl();
            gridView = new GridView();
            colCheck = new DevExpress.XtraGrid.Columns.GridColumn();
            colType = new DevExpress.XtraGrid.Columns.GridColumn();
            colObject = new DevExpress.XtraGrid.Columns.GridColumn();
            colStatus = new DevExpress.XtraGrid.Columns.GridColumn();
            colReview = new DevExpress.XtraGrid.Columns.GridColumn();
            reviewEdit = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
            lblWarn = new LabelControl();
            lblEngine = new LabelControl();
            lblType = new LabelControl();
            edtRetype = new DevExpress.XtraEditors.TextEdit();
            lblStatus = new LabelControl();
            btnScript = new SimpleButton();
            btnDelete = new SimpleButton();
            btnClose = new SimpleButton();

            ((ISupportInitialize)gridPlan).BeginInit();
            ((ISupportInitialize)gridView).BeginInit();
            ((ISupportInitialize)reviewEdit).BeginInit();
            ((ISupportInitialize)edtRetype.Properties).BeginInit();
            SuspendLayout();

            // confirm text - wraps across the whole grid width
            lblConfirm.Appearance.Options.UseTextOptions = true;
            lblConfirm.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            lblConfirm.AutoSizeMode = LabelAutoSizeMode.None;
            lblConfirm.Location = new Point(16, 14);
            lblConfirm.Name = StringTable.Text257();
            lblConfirm.Size = new Size(588, 20);
            lblConfirm.TabIndex = 0;
            lblConfirm.Text = StringTable.Text258();
            // grid plan - the pane's table frame: four plan columns + the review column
            gridPlan.Location = new Point(16, 40);
            gridPlan.MainView = gridView;
            gridPlan.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { reviewEdit });
            gridPlan.Name = StringTable.Text259();
            gridPlan.Size = new Size(588, 150);
            gridPlan.TabIndex = 1;
            gridPlan.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { gridView });

            // read-only view, rows grow with their text, no group panel, no row indicator
            gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { colCheck, colType, colObject, colStatus, colReview });
            gridView.GridControl = gridPlan;
            gridView.Name = StringTable.Text260();
            gridView.OptionsBehavior.Editable = false;
            gridView.OptionsView.RowAutoHeight = true;
            gridView.OptionsView.ShowGroupPanel = false;
            gridView.OptionsView.ShowIndicator = false;
            // grid columns - widths 130/80/100/80/190
            colCheck.Caption = StringTable.Text261();
            colCheck.FieldName = StringTable.Text262();
            colCheck.Name = StringTable.Text263();
            colCheck.Visible = true;
            colCheck.VisibleIndex = 0;
            colCheck.Width = 130;
            colType.Caption = StringTable.Text264();
            colType.FieldName = StringTable.Text265();
            colType.Name = StringTable.Text266();
            colType.Visible = true;
            colType.VisibleIndex = 1;
            colType.Width = 80;
            colObject.Caption = StringTable.Text267();
            colObject.FieldName = StringTable.Text268();
            colObject.Name = StringTable.Text269();
            colObject.Visible = true;
            colObject.VisibleIndex = 2;
            colObject.Width = 100;
            colStatus.Caption = StringTable.Text270();
            colStatus.FieldName = StringTable.Text270();
            colStatus.Name = StringTable.Text271();
            colStatus.Visible = true;
            colStatus.VisibleIndex = 3;
            colStatus.Width = 80;
            colReview.Caption = StringTable.Text272();
            colReview.ColumnEdit = reviewEdit;
            colReview.FieldName = StringTable.Text272();
            colReview.Name = StringTable.Text273();
            colReview.Visible = true;
            colReview.VisibleIndex = 4;
            colReview.Width = 190;
            reviewEdit.Name = StringTable.Text274();
            reviewEdit.WordWrap = true;                 // wrap the review text inside its cell
            reviewEdit.ReadOnly = true;                 // display-only

            // warning text - red, bold
            lblWarn.Appearance.Font = new Font(StringTable.Text275(), 9F, FontStyle.Bold);
            lblWarn.Appearance.ForeColor = Color.FromArgb(0xC0, 0x39, 0x2B);
            lblWarn.Appearance.Options.UseFont = true;
            lblWarn.Appearance.Options.UseForeColor = true;
            lblWarn.Appearance.Options.UseTextOptions = true;
            lblWarn.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            lblWarn.AutoSizeMode = LabelAutoSizeMode.None;
            lblWarn.Location = new Point(16, 198);
            lblWarn.Name = StringTable.Text276();
            lblWarn.Size = new Size(588, 36);
            lblWarn.TabIndex = 2;
            lblWarn.Text = StringTable.Text277();

            // engine note
            lblEngine.Appearance.Options.UseTextOptions = true;
            lblEngine.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            lblEngine.AutoSizeMode = LabelAutoSizeMode.None;
            lblEngine.Location = new Point(16, 238);
            lblEngine.Name = StringTable.Text278();
            lblEngine.Size = new Size(588, 34);
            lblEngine.TabIndex = 3;

            // the type-the-name safeguard - warning copy, bold, then the input
            lblType.Appearance.Font = new Font(StringTable.Text275(), 9F, FontStyle.Bold);
            lblType.Appearance.ForeColor = Color.FromArgb(0xC0, 0x39, 0x2B);
            lblType.Appearance.Options.UseFont = true;
            lblType.Appearance.Options.UseForeColor = true;
            lblType.Appearance.Options.UseTextOptions = true;
            lblType.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            lblType.AutoSizeMode = LabelAutoSizeMode.None;
            lblType.Location = new Point(16, 278);
            lblType.Name = StringTable.Text279();
            lblType.Size = new Size(588, 20);
            lblType.TabIndex = 4;
            lblType.Visible = false;
            edtRetype.Location = new Point(16, 302);
            edtRetype.Name = StringTable.Text280();
            edtRetype.Properties.NullValuePrompt = StringTable.Text281();
            edtRetype.Properties.NullValuePromptShowForEmptyValue = true;
            edtRetype.Size = new Size(588, 20);
            edtRetype.TabIndex = 5;
            edtRetype.Visible = false;

            // status/gate line - red copy
            lblStatus.Appearance.ForeColor = Color.FromArgb(0xC0, 0x39, 0x2B);
            lblStatus.Appearance.Options.UseForeColor = true;
            lblStatus.AutoSizeMode = LabelAutoSizeMode.None;
            lblStatus.Location = new Point(16, 328);
            lblStatus.Name = StringTable.Text282();
            lblStatus.Size = new Size(588, 18);
            lblStatus.TabIndex = 6;

            // footer buttons - Script on the left, Delete then Cancel on the right
            btnScript.Location = new Point(16, 354);
            btnScript.Name = StringTable.Text283();
            btnScript.Size = new Size(90, 28);
            btnScript.TabIndex = 7;
            btnScript.Text = StringTable.Text284();
            btnScript.ToolTip = StringTable.Text285();
            btnDelete.Location = new Point(424, 354);
            btnDelete.Name = StringTable.Text286();
            btnDelete.Size = new Size(90, 28);
            btnDelete.TabIndex = 8;
            btnDelete.Text = StringTable.Text287();
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Location = new Point(514, 354);
            btnClose.Name = StringTable.Text288();
            btnClose.Size = new Size(90, 28);
            btnClose.TabIndex = 9;
            btnClose.Text = StringTable.Text255();

            // the form (the Esc key closes like Cancel)
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = btnClose;
            ClientSize = new Size(620, 396);
            Controls.Add(btnClose);
            Controls.Add(btnDelete);
            Controls.Add(btnScript);
            Controls.Add(lblStatus);
            Controls.Add(edtRetype);
            Controls.Add(lblType);
            Controls.Add(lblEngine);
            Controls.Add(lblWarn);
            Controls.Add(gridPlan);
            Controls.Add(lblConfirm);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = StringTable.Text289();
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = StringTable.Text290();
            ((ISupportInitialize)gridPlan).EndInit();
            ((ISupportInitialize)gridView).EndInit();
            ((ISupportInitialize)reviewEdit).EndInit();
            ((ISupportInitialize)edtRetype.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
