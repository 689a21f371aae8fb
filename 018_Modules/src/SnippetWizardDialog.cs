/*
 * Runs a step-by-step dialog that fills in a snippet's placeholders. An editor on the left shows
 * the expanded text, and the right side shows one panel per step kind: pick an object, tick
 * columns, type text or pick a choice. The SnippetWizardModel holds all wizard state. Input
 * handlers write the user's entry into the model, then call RefreshPreview and Nav to redraw the
 * preview, buttons, hint and chip strip from it. Refresh rebuilds the step view whenever the
 * current step changes, raising the updating flag so that control events fired by its own writes
 * are ignored. When Next is pressed on the final step, the model's Final value is stored in Result
 * and the dialog closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Strings;
using Completion;
using DevExpress.XtraEditors;
using TalnoTo.Contracts;
using TalnoTo.Modules.QueryExecutor.Snippets;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryExecutor
{
	/// <summary>Wizard for one snippet: one step per placeholder, back/next, preview. On Finish it produces the
	/// <see cref="SnippetExpansion"/> for the snippet.</summary>
	public class SnippetWizardDialog : XtraForm
	{
		/// <summary>
		/// Cap on rows put into the virtual object list. Further matches are only counted, and that
		/// count is shown in the description as hidden.
		/// </summary>
		const int MaxListedObjects = 2000;
		readonly IHostServices services;
		readonly SnippetWizardModel model;
		readonly string dialectId;
		readonly string title;
		IEditor previewEditor;
		/// <summary>
		/// Raised while code writes into controls. Handlers check it so that programmatic Text,
		/// Checked or selection changes are not fed back into the model.
		/// </summary>
		bool updating = false;
		/// <summary>
		/// Matches dropped by the MaxListedObjects cap in the last FilterObjects run. For example,
		/// 2500 matches give 2000 listed rows and 500 hidden.
		/// </summary>
		int hiddenCount;
		/// <summary>
		/// Last text pushed into the preview editor, compared so the editor is only rewritten when
		/// the model's preview text actually changes.
		/// </summary>
		string previewText;
		WizardStep currentStep;
		/// <summary>
		/// True while the current columns step reuses the previous selection. ColumnChecking then
		/// reverts every user check change.
		/// </summary>
		bool columnsLocked = false;
		/// <summary>
		/// Full object list for the current object step. listedObjects is the filtered, capped and
		/// reordered subset that the virtual list shows by index.
		/// </summary>
		IReadOnlyList<SnippetObject> candidates = new List<SnippetObject>();
		List<SnippetObject> listedObjects = new List<SnippetObject>();
		/// <summary>
		/// Texts of the preview fields in the Current state, rebuilt on every RefreshPreview.
		/// </summary>
		List<string> messages = new List<string>();
		/// <summary>
		/// Number of Pending preview spans, recomputed on every RefreshPreview.
		/// </summary>
		int savedIndex = 0;
		System.ComponentModel.IContainer components;
		DevExpress.XtraEditors.PanelControl footerPanel;
		DevExpress.XtraEditors.LabelControl hintLabel;
		DevExpress.XtraEditors.SimpleButton backButton;
		DevExpress.XtraEditors.SimpleButton nextButton;
		DevExpress.XtraEditors.SimpleButton cancelButton;
		System.Windows.Forms.SplitContainer splitContainer;
		DevExpress.XtraEditors.PanelControl previewHost;
		DevExpress.XtraEditors.LabelControl previewHeader;
		DevExpress.XtraEditors.PanelControl stepPanel;
		DevExpress.XtraEditors.PanelControl stepBody;
		DevExpress.XtraEditors.PanelControl objectPanel;
		System.Windows.Forms.ListView objectList;
		System.Windows.Forms.ColumnHeader objectNameColumn;
		System.Windows.Forms.ColumnHeader objectKindColumn;
		DevExpress.XtraEditors.TextEdit objectSearchEdit;
		DevExpress.XtraEditors.PanelControl columnsPanel;
		System.Windows.Forms.ListView columnList;
		System.Windows.Forms.ColumnHeader columnNameColumn;
		System.Windows.Forms.ColumnHeader columnTypeColumn;
		DevExpress.XtraEditors.CheckEdit selectAllCheck;
		DevExpress.XtraEditors.TextEdit columnSearchEdit;
		DevExpress.XtraEditors.LabelControl previousHintLabel;
		DevExpress.XtraEditors.CheckEdit usePreviousCheck;
		DevExpress.XtraEditors.PanelControl textPanel;
		DevExpress.XtraEditors.TextEdit valueEdit;
		DevExpress.XtraEditors.PanelControl choicePanel;
		System.Windows.Forms.ListView choiceList;
		System.Windows.Forms.ColumnHeader choiceColumn;
		DevExpress.XtraEditors.LabelControl descriptionLabel;
		DevExpress.XtraEditors.LabelControl titleLabel;
		WizardChipStrip chipStrip;
		/// <summary>
		/// Debounce for the object search box. Each keystroke restarts the 150 ms interval, so
		/// FilterObjects runs once typing pauses.
		/// </summary>
		System.Windows.Forms.Timer filterTimer;
		/// <summary>
		/// InitializeComponent must come first, because the later calls use the controls it
		/// creates. A null dialectId falls back to a string table value. The title appends the
		/// shortcut only when the snippet has one. The final Refresh renders the model's current
		/// step before the dialog is shown.
		/// </summary>
		public SnippetWizardDialog(IHostServices services, Snippet snippet, SnippetWizardModel model, string dialectId)
		{
			InitializeComponent();
			this.services = services;
			this.model = model;
			this.dialectId = dialectId ?? StringTable.GetString740();
			this.title = StringTable.GetString1737() + snippet.Name + (string.IsNullOrEmpty(snippet.Shortcut) ? string.Empty : StringTable.Text243() + snippet.Shortcut + StringTable.Text244());
			Text = this.title;
			CreatePreviewEditor();
			BindEvents();
			AdaptToScreen();
			ApplyTheme();
			Refresh();
		}
		/// <summary>
		/// Set only by Go when the model reports Finished, so it stays null when the dialog is
		/// cancelled or closed any other way.
		/// </summary>
		public SnippetExpansion Result { get; private set; }
		internal SnippetWizardModel GetModel()
		{
			return this.model;
		}
		void CreatePreviewEditor()
		{
			// Without editor services the preview stays null, and RefreshPreview returns early on
			// every call.
			if (this.services == null || this.services.Editors == null) return;
			this.previewEditor = this.services.Editors.CreateEditor(this.dialectId);
			this.previewEditor.Options.ShowLineNumbers = false;
			this.previewEditor.Options.ShowFoldMargin = false;
			this.previewEditor.Options.ShowBookmarkMargin = false;
			this.previewEditor.Options.HighlightCurrentLine = false;
			this.previewEditor.Options.AutoClosePairs = false;
			this.previewEditor.Options.BraceMatching = false;
			this.previewEditor.Options.NotifyChanged();
			this.previewEditor.Control.Dock = DockStyle.Fill;
			this.previewEditor.ReadOnly = true;
			// Gives the preview a lexer mask that marks «…» regions using FindPlaceholderSpans.
			this.previewEditor.SetLexerMask(SnippetWizardDialog.FindPlaceholderSpans);
			this.previewHost.Controls.Add(this.previewEditor.Control);
		}
		/// <summary>
		/// Scans for «…» pairs left to right and returns one span per pair, covering both
		/// delimiters. For "a «x» b", open is 2 and close is 4, giving span (2, 3). Scanning
		/// resumes after each », and stops at the first « that has no later ». Because the search
		/// looks for the next » and not for nesting, "«a«b»" yields a single span of length 5.
		/// </summary>
		internal static IReadOnlyList<ClassSpan> FindPlaceholderSpans(string text)
		{
			List<ClassSpan> spans = new List<ClassSpan>();
			int position = 0;
			while (position < text.Length)
			{
				int open = text.IndexOf('«', position);
				if (open < 0) break;
				int close = text.IndexOf('»', open + 1);
				if (close < 0) break;
				spans.Add(new ClassSpan(open, close - open + 1, StringTable.Text278()));
				position = close + 1;
			}
			return spans;
		}
		void BindEvents()
		{
			this.nextButton.Click += this.NextClicked;
			// Back re-renders only when the model accepts the move.
			this.backButton.Click += delegate { if (this.model.Back()) Refresh(); };
			// The designer also gives this button DialogResult.Cancel and makes it the form's
			// CancelButton, so Escape ends the same way.
			this.cancelButton.Click += delegate { DialogResult = DialogResult.Cancel; Close(); };
			this.chipStrip.ChipClicked += this.ChipClicked;
			this.filterTimer.Tick += this.FilterTimerTick;
			this.objectSearchEdit.EditValueChanged += this.ObjectSearchChanged;
			this.objectSearchEdit.KeyDown += this.NavigateObjects;
			this.objectList.RetrieveVirtualItem += this.RetrieveObjectItem;
			this.objectList.SelectedIndexChanged += this.ObjectSelectionChanged;
			// Double-click advances only when the model already allows Next. The single click
			// before it has already chosen the row through the selection handler.
			this.objectList.DoubleClick += delegate { if (this.model.CanNext) Go(); };
			this.columnSearchEdit.EditValueChanged += this.ColumnSearchChanged;
			this.columnList.ItemChecked += this.ColumnChanged;
			this.columnList.ItemCheck += this.ColumnChecking;
			// Only these two lists are owner-drawn. The column list keeps native drawing so its
			// checkboxes still render. DrawItem does nothing because in Details view
			// DrawListSubItem paints every cell, including the first.
			foreach (ListView list in new ListView[] { this.objectList, this.choiceList })
			{
				list.DrawColumnHeader += delegate (object sender, DrawListViewColumnHeaderEventArgs args) { args.DrawDefault = true; };
				list.DrawItem += delegate { };
				list.DrawSubItem += this.DrawListSubItem;
			}
			this.selectAllCheck.EditValueChanging += this.SelectAllChanging;
			// Ignores the Checked writes that ShowColumnsStep makes while it fills the panel.
			this.usePreviousCheck.CheckedChanged += delegate { if (!this.updating) UsePreviousChanged(); };
			this.valueEdit.EditValueChanged += this.ValueChanged;
			this.choiceList.SelectedIndexChanged += this.ChoiceChanged;
			// Initial focus waits for Shown, because Refresh only focuses once the form is
			// visible.
			this.Shown += delegate { FocusCurrentStep(); };
			this.FormClosing += this.DialogClosing;
		}
		/// <summary>
		/// Paints one cell with theme colours. A selected row uses the full highlight when the list
		/// has focus, and a half blend of window and highlight colour when it does not. Selected
		/// text is white or black depending on how dark the background is. Unselected text is
		/// normal in the first column and muted in the others.
		/// </summary>
		void DrawListSubItem(object sender, DrawListViewSubItemEventArgs e)
		{
			ListView list = (ListView)sender;
			bool selected = e.Item != null && e.Item.Selected;
			Color back = selected ? (list.Focused ? ThemeColors.GetHighlightColor() : Blend(ThemeColors.GetWindowColor(), ThemeColors.GetHighlightColor(), 0.5f)) : ThemeColors.GetWindowColor();
			// Weighted luminance, 0.299 R + 0.587 G + 0.114 B. For a background of (0, 120, 215)
			// this is about 95, which is below 140, so the text is white. For the half blend of
			// white with that colour, (127, 187, 235), it is about 174, so the text is black.
			Color fore = selected ? ((back.R * 0.299 + back.G * 0.587 + back.B * 0.114) < 140 ? Color.White : Color.Black) : (e.ColumnIndex == 0 ? ThemeColors.GetWindowTextColor() : ThemeColors.GetMutedTextColor());
			using (SolidBrush brush = new SolidBrush(back)) { e.Graphics.FillRectangle(brush, e.Bounds); }
			// Gives 4 pixels of horizontal padding inside the cell.
			Rectangle textBounds = Rectangle.Inflate(e.Bounds, -4, 0);
			TextRenderer.DrawText(e.Graphics, e.SubItem.Text, list.Font, textBounds, fore, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter);
		}
		/// <summary>
		/// Linear interpolation of each RGB channel. Amount 0 returns from, and 1 returns to. The
		/// result is always opaque, because the three-argument FromArgb ignores the inputs' alpha.
		/// </summary>
		static Color Blend(Color from, Color to, float amount)
		{
			return Color.FromArgb((int)(from.R + (to.R - from.R) * amount), (int)(from.G + (to.G - from.G) * amount), (int)(from.B + (to.B - from.B) * amount));
		}
		/// <summary>
		/// The lists get theme window colours and single borders here. The other labels only get
		/// muted text colours.
		/// </summary>
		void ApplyTheme()
		{
			foreach (ListView list in new ListView[] { this.objectList, this.columnList, this.choiceList })
			{
				list.BackColor = ThemeColors.GetWindowColor();
				list.ForeColor = ThemeColors.GetWindowTextColor();
				list.BorderStyle = BorderStyle.FixedSingle;
			}
			this.hintLabel.Appearance.ForeColor = ThemeColors.GetMutedTextColor();
			this.descriptionLabel.Appearance.ForeColor = ThemeColors.GetMutedTextColor();
			this.previousHintLabel.Appearance.ForeColor = ThemeColors.GetMutedTextColor();
			this.previewHeader.Appearance.BackColor = ThemeColors.GetControlShadeColor();
			this.previewHeader.Appearance.ForeColor = ThemeColors.GetMutedTextColor();
			this.previewHeader.Appearance.Options.UseBackColor = true;
			this.previewHeader.Appearance.Options.UseForeColor = true;
			this.chipStrip.BackColor = ThemeColors.GetControlColor();
		}
		/// <summary>
		/// Places the size file beside the snippet catalog folder, in its parent directory. Returns
		/// null when that folder has no parent, which disables both loading and saving the size.
		/// </summary>
		static string GetSizeFilePath()
		{
			DirectoryInfo parent = Directory.GetParent(SnippetCatalog.Folder());
			return parent == null ? null : Path.Combine(parent.FullName, StringTable.GetString1738());
		}
		/// <summary>
		/// Restores the client size from a "width,height" file, clamped to the primary screen's
		/// working area and to the form's minimum. With a file of "3000,200", an area of 1920x1040
		/// and a minimum of 780x480, the result is 1920 wide and max(440, 200) = 440 high. A
		/// missing, malformed or unreadable file silently keeps the designer size.
		/// </summary>
		void AdaptToScreen()
		{
			try
			{
				string path = SnippetWizardDialog.GetSizeFilePath();
				if (path == null || !File.Exists(path)) return;
				string[] parts = File.ReadAllText(path).Trim().Split(new char[] { ',' });
				int width, height;
				if (parts.Length == 2 && int.TryParse(parts[0], out width) && int.TryParse(parts[1], out height))
				{
					Rectangle area = Screen.PrimaryScreen.WorkingArea;
					ClientSize = new Size(Math.Max(MinimumSize.Width, Math.Min(width, area.Width)), Math.Max(MinimumSize.Height - 40, Math.Min(height, area.Height)));
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Saves only in the Normal window state, so a maximized size is never stored.
		/// AdaptToScreen splits on a comma, so the separator written here must match that for the
		/// size to be read back. Write failures are swallowed.
		/// </summary>
		void SaveSize()
		{
			try
			{
				string path = SnippetWizardDialog.GetSizeFilePath();
				if (path == null || this.WindowState != FormWindowState.Normal) return;
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, ClientSize.Width.ToString() + StringTable.LoadString663() + ClientSize.Height.ToString());
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Display text for an object kind, used in the list's second column and in search
		/// matching. Unlisted kinds fall back to the enum member name.
		/// </summary>
		static string KindText(ObjectKind kind)
		{
			switch (kind)
			{
				case ObjectKind.Function: return StringTable.Text167();
				case ObjectKind.Procedure: return StringTable.LoadString608();
				case ObjectKind.TableViewResults: return StringTable.LoadString609();
				case ObjectKind.TableViewSelectStatements: return StringTable.LoadString610();
				case ObjectKind.UserType: return StringTable.LoadString611();
				default: return kind.ToString();
			}
		}
		/// <summary>
		/// Rebuilds the step view from model.Current. A null current step hides all four panels and
		/// clears the labels. Control writes happen with updating raised, so their change events
		/// are ignored. Only after the flag is lowered is the object selection pushed to the model,
		/// followed by the preview, buttons and focus.
		/// </summary>
		void Refresh()
		{
			WizardStep step = this.model.Current;
			this.currentStep = step;
			this.updating = true;
			try
			{
				RenderChips();
				this.objectPanel.Visible = step != null && step.Kind == WizardStepKind.Object;
				this.columnsPanel.Visible = step != null && step.Kind == WizardStepKind.Columns;
				this.textPanel.Visible = step != null && step.Kind == WizardStepKind.Text;
				this.choicePanel.Visible = step != null && step.Kind == WizardStepKind.Choice;
				if (step == null) { this.titleLabel.Text = string.Empty; this.descriptionLabel.Text = string.Empty; }
				else if (step.Kind == WizardStepKind.Object) ShowObjectStep(step);
				else if (step.Kind == WizardStepKind.Columns) ShowColumnsStep(step);
				else if (step.Kind == WizardStepKind.Text)
				{
					this.titleLabel.Text = StringTable.GetString1739() + step.Name;
					this.descriptionLabel.Text = StringTable.GetString1740() + step.Name + StringTable.GetString1741();
					// Written under updating, so ValueChanged does not echo the stored text back
					// into the model.
					this.valueEdit.Text = this.model.TextOf(step);
				}
				else
				{
					this.titleLabel.Text = StringTable.GetString1742() + step.Name;
					this.descriptionLabel.Text = StringTable.GetString1743() + step.Name;
					this.choiceList.Items.Clear();
					foreach (var option in step.Options)
						this.choiceList.Items.Add(new ListViewItem(option));
					// Reselects the stored choice when it is among the options. Otherwise no row
					// is selected, and ChoiceChanged will not set a value until the user picks
					// one.
					int index = step.Options.IndexOf(this.model.TextOf(step));
					if (index >= 0)
					{
						this.choiceList.Items[index].Selected = true;
						this.choiceList.Items[index].Focused = true;
					}
				}
			}
			finally
			{
				this.updating = false;
			}
			// FilterObjects skips ChooseCurrentObject while updating is raised, so the selected
			// row reaches the model here instead.
			if (step != null && step.Kind == WizardStepKind.Object) ChooseCurrentObject();
			RefreshPreview();
			Nav();
			// Before the form is shown, the Shown handler does the focusing.
			if (IsHandleCreated && Visible) FocusCurrentStep();
		}
		/// <summary>
		/// A step counts as done only when the model marks it done and it is not the current step.
		/// Only done chips are clickable, and they get an extra prefix before their text.
		/// </summary>
		void RenderChips()
		{
			var chips = new List<WizardChip>();
			WizardStep current = this.model.Current;
			foreach (WizardStep step in this.model.Steps)
			{
				bool done = this.model.IsDone(step) && step != current;
				chips.Add(new WizardChip {
					Text = (done ? StringTable.GetString1744() : string.Empty) + this.model.ChipText(step),
					State = step == current ? ChipState.Current : (done ? ChipState.Done : ChipState.Pending),
					Clickable = done
				});
			}
			this.chipStrip.SetChips(chips);
		}
		/// <summary>
		/// Clearing the search box under updating keeps ObjectSearchChanged from starting the
		/// timer. The list is then filtered directly with no terms.
		/// </summary>
		void ShowObjectStep(WizardStep step)
		{
			this.titleLabel.Text = SnippetWizardModel.KindsText(step.ObjectKind);
			this.descriptionLabel.Text = StringTable.GetString1745() + SnippetWizardModel.KindDescription(step.ObjectKind) + StringTable.Text243() + step.Name + StringTable.Text244();
			this.candidates = this.model.Candidates(step);
			this.objectSearchEdit.Text = string.Empty;
			this.FilterObjects();
		}
		/// <summary>
		/// Keeps the candidates whose display text plus kind text contains every space-separated
		/// term, ignoring case. Only the first MaxListedObjects matches are listed. The selection
		/// is then restored, and the model gets a default object if it had none.
		/// </summary>
		void FilterObjects()
		{
			WizardStep step = this.currentStep;
			if (step == null || step.Kind != WizardStepKind.Object) return;
			// Reading Handle forces the native list to exist, so that the virtual size and the
			// selection set below apply even before the dialog has been shown.
			if (!this.objectList.IsHandleCreated) { IntPtr handle = this.objectList.Handle; }
			string[] terms = (this.objectSearchEdit.Text ?? string.Empty).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			var matches = new List<SnippetObject>();
			int matchCount = 0;
			foreach (SnippetObject candidate in this.candidates)
			{
				if (terms.Length > 0)
				{
					string searchText = candidate.ToString() + StringTable.Text311() + KindText(candidate.Kind);
					bool matchesAll = true;
					foreach (string term in terms)
					{
						if (searchText.IndexOf(term, StringComparison.OrdinalIgnoreCase) < 0) { matchesAll = false; break; }
					}
					if (!matchesAll) continue;
				}
				matchCount++;
				// matchCount keeps counting past the cap, so hiddenCount reflects all matches.
				if (matches.Count < MaxListedObjects) matches.Add(candidate);
			}
			if (terms.Length > 0)
			{
				string prefix = terms[0];
				// OrderBy is stable, so rows whose name or display text starts with the first term
				// move to the front while keeping their relative order. Only the capped list is
				// reordered, so a prefix match beyond the cap stays hidden.
				matches = matches.OrderBy(delegate (SnippetObject item)
				{
					return item.Name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) || item.ToString().StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? 0 : 1;
				}).ToList();
			}
			this.hiddenCount = matchCount - matches.Count;
			this.listedObjects = matches;
			bool wasUpdating = this.updating;
			this.updating = true;
			try
			{
				// Setting the size to 0 first makes the list request every row again, even when
				// the new count equals the old one.
				this.objectList.VirtualListSize = 0;
				this.objectList.VirtualListSize = this.listedObjects.Count;
				SnippetObject selected = this.model.ObjectOf(step.Name);
				// The model's chosen object is found again by kind plus case-insensitive display
				// text. If it is filtered out, the first row is selected instead.
				int index = selected == null ? -1 : this.listedObjects.FindIndex(delegate (SnippetObject item) { return item.Kind == selected.Kind && string.Equals(item.ToString(), selected.ToString(), StringComparison.OrdinalIgnoreCase); });
				if (index < 0 && this.listedObjects.Count > 0) index = 0;
				this.objectList.SelectedIndices.Clear();
				if (index >= 0)
				{
					this.objectList.SelectedIndices.Add(index);
					this.objectList.EnsureVisible(index);
				}
			}
			finally
			{
				this.updating = wasUpdating;
			}
			// When the model has no object for this step yet, the first listed row becomes its
			// default choice.
			if (this.listedObjects.Count > 0 && this.model.ObjectOf(step.Name) == null) this.model.Choose(step.Name, this.listedObjects[0]);
			this.descriptionLabel.Text = StringTable.GetString1745() + SnippetWizardModel.KindDescription(step.ObjectKind) + StringTable.Text243() + step.Name + StringTable.Text244()
				+ (this.hiddenCount > 0 ? StringTable.LoadString689() + this.hiddenCount.ToString() + StringTable.GetString1746() : string.Empty)
				+ (this.candidates.Count == 0 ? StringTable.GetString1747() : string.Empty);
			// Only pushes the selection when not nested inside Refresh, which does this itself
			// once its updating scope ends.
			if (!this.updating) ChooseCurrentObject();
		}
		/// <summary>
		/// Copies the selected row into the model and refreshes the preview and buttons. Selection
		/// events raised during programmatic updates, and indices outside listedObjects, are
		/// ignored.
		/// </summary>
		void ChooseCurrentObject()
		{
			if (this.updating || this.currentStep == null || this.currentStep.Kind != WizardStepKind.Object) return;
			if (this.objectList.SelectedIndices.Count == 0) return;
			int index = this.objectList.SelectedIndices[0];
			if (index < 0 || index >= this.listedObjects.Count) return;
			this.model.Choose(this.currentStep.Name, this.listedObjects[index]);
			this.RefreshPreview();
			this.Nav();
		}
		void ShowColumnsStep(WizardStep step)
		{
			SnippetObject owner = this.model.ObjectOf(step.Name);
			// The step counts as a parameter step when its first column is flagged IsParameter.
			// That choice switches the title and description wording.
			bool parameters = this.model.ColumnsOf(step).Count > 0 && this.model.ColumnsOf(step)[0].IsParameter;
			// For repeated steps, the title shows the position as Ordinal + 1 of Cycles. Ordinal 1
			// with Cycles 3 gives "2" and "3".
			this.titleLabel.Text = (parameters ? StringTable.LoadString643() : StringTable.LoadString642()) + (owner == null ? step.Name : owner.ToString()) + (step.Cycles > 1 ? StringTable.GetString1748() + (step.Ordinal + 1).ToString() + StringTable.LoadString617() + step.Cycles.ToString() : string.Empty);
			this.descriptionLabel.Text = StringTable.GetString1749() + (parameters ? StringTable.GetString1478() : StringTable.GetString1750()) + StringTable.GetString1751();
			bool hasPrevious = this.model.HasUsePrevious(step);
			this.usePreviousCheck.Visible = hasPrevious;
			this.previousHintLabel.Visible = hasPrevious;
			if (hasPrevious)
			{
				// Set while updating is raised, so the CheckedChanged handler does not write back
				// to the model.
				this.usePreviousCheck.Checked = this.model.UsePrevious(step);
				this.previousHintLabel.Text = StringTable.GetString824() + this.model.PreviousSummary(step) + StringTable.GetString1752();
			}
			this.columnSearchEdit.Text = string.Empty;
			this.ApplyUsePreviousState();
			this.RenderColumns();
		}
		/// <summary>
		/// While locked, the search box and select-all are disabled and the list text turns muted.
		/// The list itself stays enabled, and ColumnChecking rejects check changes instead.
		/// </summary>
		void ApplyUsePreviousState()
		{
			bool locked = this.currentStep != null && this.model.UsePrevious(this.currentStep);
			this.columnsLocked = locked;
			this.columnSearchEdit.Enabled = this.selectAllCheck.Enabled = !locked;
			this.columnList.ForeColor = locked ? ThemeColors.GetMutedTextColor() : ThemeColors.GetWindowTextColor();
		}
		/// <summary>
		/// Rebuilds the column rows from the model, showing only names that contain every search
		/// term, ignoring case. Each row's Checked state comes from the model's selection, and Tag
		/// holds the column name that ColumnChanged and SetColumnChecked match on. Checked is
		/// written under updating, so ColumnChanged does not fire back into the model.
		/// </summary>
		void RenderColumns()
		{
			WizardStep step = this.currentStep;
			if (step == null || step.Kind != WizardStepKind.Columns) return;
			string[] terms = (this.columnSearchEdit.Text ?? string.Empty).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			var selection = this.model.Selection(step);
			bool wasUpdating = this.updating;
			this.updating = true;
			try
			{
				this.columnList.BeginUpdate();
				this.columnList.Items.Clear();
				foreach (SnippetChild column in this.model.ColumnsOf(step))
				{
					if (terms.Length == 0 || terms.All(delegate (string term) { return column.Name.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0; }))
					{
						var item = new ListViewItem(column.Name) { Checked = selection.Contains(column.Name), Tag = column.Name };
						item.SubItems.Add(column.TypeText ?? string.Empty);
						this.columnList.Items.Add(item);
					}
				}
				this.columnList.EndUpdate();
				this.UpdateSelectAllCaption();
			}
			finally
			{
				this.updating = wasUpdating;
			}
		}
		/// <summary>
		/// The counts come from the model's full column list, not the filtered rows. With 5
		/// columns, 0 selected shows Unchecked, 5 shows Checked, and 2 shows Indeterminate. The
		/// caption shows selected and total.
		/// </summary>
		void UpdateSelectAllCaption()
		{
			if (this.currentStep == null || this.currentStep.Kind != WizardStepKind.Columns) return;
			int total = this.model.ColumnsOf(this.currentStep).Count;
			int selected = this.model.Selection(this.currentStep).Count;
			bool wasUpdating = this.updating;
			this.updating = true;
			try
			{
				this.selectAllCheck.CheckState = selected == 0 ? CheckState.Unchecked : selected == total ? CheckState.Checked : CheckState.Indeterminate;
				((DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit)this.selectAllCheck.Properties).Caption = StringTable.GetString1753() + selected.ToString() + StringTable.LoadString617() + total.ToString() + StringTable.Text244();
			}
			finally
			{
				this.updating = wasUpdating;
			}
		}
		/// <summary>
		/// Adds or removes the toggled column name in the model's selection, hands the set back
		/// through SetSelection, then refreshes the caption, preview and buttons.
		/// </summary>
		void ColumnChanged(object sender, ItemCheckedEventArgs e)
		{
			if (this.updating || this.currentStep == null || this.currentStep.Kind != WizardStepKind.Columns) return;
			HashSet<string> selection = this.model.Selection(this.currentStep);
			string name = (string)e.Item.Tag;
			if (e.Item.Checked) selection.Add(name); else selection.Remove(name);
			this.model.SetSelection(this.currentStep, selection);
			this.UpdateSelectAllCaption();
			this.RefreshPreview();
			this.Nav();
		}
		/// <summary>
		/// Selects every column unless all are already selected, in which case it clears them. With
		/// 3 of 5 selected, all 5 become selected; with 5 of 5, none remain. The whole column set
		/// is affected, not just the rows the filter shows.
		/// </summary>
		void ToggleAllColumns()
		{
			if (this.currentStep == null || this.currentStep.Kind != WizardStepKind.Columns || !this.selectAllCheck.Enabled) return;
			bool selectAll = !(this.model.Selection(this.currentStep).Count == this.model.ColumnsOf(this.currentStep).Count);
			this.model.SelectAll(this.currentStep, selectAll);
			this.RenderColumns();
			this.RefreshPreview();
			this.Nav();
		}
		/// <summary>
		/// Turning reuse on or off changes both the lock state and the selection the model reports,
		/// so the list is rebuilt afterwards.
		/// </summary>
		void UsePreviousChanged()
		{
			if (this.currentStep == null) return;
			this.model.SetUsePrevious(this.currentStep, this.usePreviousCheck.Checked);
			this.ApplyUsePreviousState();
			this.RenderColumns();
			this.RefreshPreview();
			this.Nav();
		}
		/// <summary>
		/// Advances the model one step. When that finishes the wizard, the model's Final expansion
		/// becomes Result and the dialog closes with OK. Otherwise the next step is rendered.
		/// </summary>
		void Go()
		{
			if (!this.model.CanNext) return;
			this.model.Next();
			if (this.model.Finished)
			{
				this.Result = this.model.Final();
				this.DialogResult = DialogResult.OK;
				this.Close();
				return;
			}
			this.Refresh();
		}
		void RefreshPreview()
		{
			if (this.previewEditor == null) return;
			// Pending spans and explicit placeholders, given as start and length pairs, share one
			// span class. Spans in the Current state become editor fields instead, and the caret
			// is moved to the first of them.
			WizardPreview preview = this.model.Preview();
			if (preview.Text != this.previewText)
			{
				this.previewEditor.Text = preview.Text;
				this.previewText = preview.Text;
			}
			var spans = new List<ClassSpan>();
			foreach (WizardSpan span in preview.Spans)
				if (span.State == WizardPartState.Pending && span.Length > 0) spans.Add(new ClassSpan(span.Start, span.Length, StringTable.GetString1754()));
			foreach (int[] placeholder in preview.Placeholders)
				spans.Add(new ClassSpan(placeholder[0], placeholder[1], StringTable.GetString1754()));
			this.previewEditor.SetSemanticSpans(spans);
			var fields = new List<EditorFieldRange>();
			foreach (WizardSpan span in preview.Spans)
				if (span.State == WizardPartState.Current && span.Length > 0) fields.Add(new EditorFieldRange(span.Start, span.Length, EditorFieldKind.Value));
			this.previewEditor.SetSnippetFields(fields);
			if (fields.Count > 0)
			{
				try
				{
					// Caret placement is best effort, and a failure here leaves the preview
					// otherwise updated.
					this.previewEditor.Select(fields[0].Start, 0);
					this.previewEditor.ScrollToCaret();
				}
				catch (Exception)
				{
				}
			}
			this.SetMessages(fields.Select(delegate (EditorFieldRange field) { return preview.Text.Substring(field.Start, field.Length); }).ToList());
			this.SetSavedIndex(preview.Spans.Count(delegate (WizardSpan part) { return part.State == WizardPartState.Pending; }));
		}
		/// <summary>
		/// Called after every model change, because button state, the Next caption, the hint and
		/// the chips' done states all depend on it.
		/// </summary>
		void Nav()
		{
			this.backButton.Enabled = this.model.CanBack;
			this.nextButton.Enabled = this.model.CanNext;
			this.nextButton.Text = this.model.IsLast ? StringTable.GetString1756() : StringTable.GetString1755();
			WizardStep step = this.currentStep;
			string badge = this.model.IsLast ? StringTable.GetString1758() : StringTable.GetString1757();
			if (step == null) this.hintLabel.Text = string.Empty;
			else if (step.Kind == WizardStepKind.Object) this.hintLabel.Text = badge + StringTable.GetString1759() + (this.model.IsLast ? StringTable.GetString1756() : StringTable.GetString1760());
			else if (step.Kind == WizardStepKind.Columns) this.hintLabel.Text = StringTable.GetString1761() + badge + StringTable.GetString1762();
			else this.hintLabel.Text = badge + StringTable.GetString1762();
			this.RenderChips();
		}
		void FocusCurrentStep()
		{
			WizardStep step = this.currentStep;
			if (step == null) return;
			if (step.Kind == WizardStepKind.Object) this.objectSearchEdit.Focus();
			else if (step.Kind == WizardStepKind.Columns)
			{
				if (this.usePreviousCheck.Visible && this.usePreviousCheck.Checked) this.usePreviousCheck.Focus(); else this.columnList.Focus();
			}
			else if (step.Kind == WizardStepKind.Text) { this.valueEdit.Focus(); this.valueEdit.SelectAll(); }
			else this.choiceList.Focus();
		}
		/// <summary>
		/// Lets the search box move the list selection. Down and Up move by 1, and Page Down and
		/// Page Up move by 9, clamped to the list. With no selection, the start is -1, so Down goes
		/// to 0 and Up clamps to 0. With 5 rows and row 3 selected, Page Down gives min(4, 12) = 4.
		/// The key is suppressed so the search box does not also act on it. The selection change
		/// reaches the model through ObjectSelectionChanged.
		/// </summary>
		void NavigateObjects(object sender, KeyEventArgs e)
		{
			int delta = e.KeyCode == Keys.Down ? 1 : e.KeyCode == Keys.Up ? -1 : e.KeyCode == Keys.Next ? 9 : e.KeyCode == Keys.Prior ? -9 : 0;
			if (delta == 0 || this.listedObjects.Count == 0) return;
			int index = this.objectList.SelectedIndices.Count == 0 ? -1 : this.objectList.SelectedIndices[0];
			index = Math.Max(0, Math.Min(this.listedObjects.Count - 1, index + delta));
			this.objectList.SelectedIndices.Clear();
			this.objectList.SelectedIndices.Add(index);
			this.objectList.EnsureVisible(index);
			e.Handled = true;
			e.SuppressKeyPress = true;
		}
		/// <summary>
		/// Ctrl+A toggles all columns while the columns panel is visible and not locked. When the
		/// column search box has focus, the key is left to normal handling.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == (Keys.A | Keys.Control) && this.columnsPanel.Visible && this.selectAllCheck.Enabled && !this.columnSearchEdit.ContainsFocus)
			{
				this.ToggleAllColumns();
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}
		internal List<string> GetMessages()
		{
			return this.messages;
		}
		void SetMessages(List<string> value)
		{
			this.messages = value;
		}
		internal int GetSavedIndex()
		{
			return this.savedIndex;
		}
		void SetSavedIndex(int value)
		{
			this.savedIndex = value;
		}
		internal string GetPreviewText()
		{
			return this.previewText ?? string.Empty;
		}
		internal IEditor GetEditor()
		{
			return this.previewEditor;
		}
		internal string GetTitleText()
		{
			return this.titleLabel.Text;
		}
		internal string GetDescriptionText()
		{
			return this.descriptionLabel.Text;
		}
		internal string GetHintText()
		{
			return this.hintLabel.Text;
		}
		internal bool IsNextEnabled()
		{
			return this.nextButton.Enabled;
		}
		internal bool IsBackEnabled()
		{
			return this.backButton.Enabled;
		}
		internal string GetNextButtonText()
		{
			return this.nextButton.Text;
		}
		internal List<string> GetChipTexts()
		{
			return this.chipStrip.Chips.Select(delegate (WizardChip chip) { return chip.Text; }).ToList();
		}
		internal List<string> GetChipStates()
		{
			// Each chip state's name, plus a suffix when the chip is clickable.
			return this.chipStrip.Chips.Select(delegate (WizardChip chip) { return chip.State.ToString() + (chip.Clickable ? StringTable.GetString1190() : string.Empty); }).ToList();
		}
		internal string GetActivePanelLabel()
		{
			return this.objectPanel.Visible ? StringTable.GetString1766() : this.columnsPanel.Visible ? StringTable.GetString1750() : this.textPanel.Visible ? StringTable.GetString1765() : this.choicePanel.Visible ? StringTable.GetString1764() : StringTable.GetString1763();
		}
		internal List<string> GetObjectNames()
		{
			return this.listedObjects.Select(delegate (SnippetObject item) { return item.ToString(); }).ToList();
		}
		internal int GetHiddenCount()
		{
			return this.hiddenCount;
		}
		internal int GetSelectedObjectIndex()
		{
			return this.objectList.SelectedIndices.Count == 0 ? -1 : this.objectList.SelectedIndices[0];
		}
		/// <summary>
		/// Filters immediately and stops any pending debounce tick, so the list reflects the text
		/// as soon as this call returns.
		/// </summary>
		internal void SetSearchText(string text)
		{
			this.objectSearchEdit.Text = text;
			this.filterTimer.Stop();
			this.FilterObjects();
		}
		/// <summary>
		/// Changing the selection raises ObjectSelectionChanged, which chooses the row in the
		/// model.
		/// </summary>
		internal void SelectObjectRow(int index)
		{
			this.objectList.SelectedIndices.Clear();
			this.objectList.SelectedIndices.Add(index);
		}
		internal void ChooseObjectRow(int index)
		{
			this.SelectObjectRow(index);
			// Behaves like a double-click: the row is selected, and the wizard advances only if
			// the model allows Next.
			if (this.model.CanNext) this.Go();
		}
		internal List<string> GetColumnNames()
		{
			return this.columnList.Items.Cast<ListViewItem>().Select(delegate (ListViewItem item) { return item.Text + StringTable.LoadString708() + (item.Checked ? StringTable.GetString934() : StringTable.Text247()) + StringTable.LoadString708() + item.SubItems[1].Text; }).ToList();
		}
		/// <summary>
		/// Goes through ItemChecked, so the model is updated as a user click would. Rows hidden by
		/// the column filter cannot be reached this way.
		/// </summary>
		internal void SetColumnChecked(string name, bool isChecked)
		{
			foreach (ListViewItem item in this.columnList.Items)
				if ((string)item.Tag == name) item.Checked = isChecked;
		}
		internal void SetColumnSearchText(string text)
		{
			this.columnSearchEdit.Text = text;
		}
		internal void ToggleSelectAllColumns()
		{
			this.ToggleAllColumns();
		}
		internal CheckState GetSelectAllState()
		{
			return this.selectAllCheck.CheckState;
		}
		internal string GetSelectAllCaption()
		{
			return ((DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit)this.selectAllCheck.Properties).Caption;
		}
		internal bool IsUsePreviousVisible()
		{
			return this.usePreviousCheck.Visible;
		}
		internal bool IsUsePreviousChecked()
		{
			return this.usePreviousCheck.Checked;
		}
		internal string GetPreviousHintText()
		{
			return this.previousHintLabel.Text;
		}
		internal bool IsColumnListEnabled()
		{
			return !this.columnsLocked;
		}
		internal void SetUsePrevious(bool value)
		{
			this.usePreviousCheck.Checked = value;
		}
		internal void SetTextValue(string text)
		{
			this.valueEdit.Text = text;
		}
		internal List<string> GetChoiceItems()
		{
			return this.choiceList.Items.Cast<ListViewItem>().Select(delegate (ListViewItem item) { return item.Text; }).ToList();
		}
		internal void SelectChoice(int index)
		{
			this.choiceList.Items[index].Selected = true;
		}
		/// <summary>
		/// Respects the buttons' enabled state as Nav set it. ClickCancel below has no such guard.
		/// </summary>
		internal void ClickNext()
		{
			if (this.nextButton.Enabled) this.nextButton.PerformClick();
		}
		internal void ClickBack()
		{
			if (this.backButton.Enabled) this.backButton.PerformClick();
		}
		internal void ClickCancel()
		{
			this.cancelButton.PerformClick();
		}
		/// <summary>
		/// Raises the strip's event, which reaches ChipClicked and is subject to the same model
		/// check.
		/// </summary>
		internal void ChooseChip(int index)
		{
			this.chipStrip.RaiseChipClicked(index);
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}
		/// <summary>
		/// The four step panels all fill stepBody, and Refresh shows only one at a time. The
		/// preview and step area share a splitter whose sides have minimum widths of 260 and 380.
		/// The footer is docked below the splitter and holds the hint and the buttons. Next is the
		/// AcceptButton, so Enter advances through the same Go path. KeyPreview lets ProcessCmdKey
		/// see Ctrl+A before the child controls.
		/// </summary>
		void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.footerPanel = new DevExpress.XtraEditors.PanelControl();
			this.hintLabel = new DevExpress.XtraEditors.LabelControl();
			this.backButton = new DevExpress.XtraEditors.SimpleButton();
			this.nextButton = new DevExpress.XtraEditors.SimpleButton();
			this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.previewHost = new DevExpress.XtraEditors.PanelControl();
			this.previewHeader = new DevExpress.XtraEditors.LabelControl();
			this.stepPanel = new DevExpress.XtraEditors.PanelControl();
			this.stepBody = new DevExpress.XtraEditors.PanelControl();
			this.objectPanel = new DevExpress.XtraEditors.PanelControl();
			this.objectList = new System.Windows.Forms.ListView();
			this.objectNameColumn = new System.Windows.Forms.ColumnHeader();
			this.objectKindColumn = new System.Windows.Forms.ColumnHeader();
			this.objectSearchEdit = new DevExpress.XtraEditors.TextEdit();
			this.columnsPanel = new DevExpress.XtraEditors.PanelControl();
			this.columnList = new System.Windows.Forms.ListView();
			this.columnNameColumn = new System.Windows.Forms.ColumnHeader();
			this.columnTypeColumn = new System.Windows.Forms.ColumnHeader();
			this.selectAllCheck = new DevExpress.XtraEditors.CheckEdit();
			this.columnSearchEdit = new DevExpress.XtraEditors.TextEdit();
			this.previousHintLabel = new DevExpress.XtraEditors.LabelControl();
			this.usePreviousCheck = new DevExpress.XtraEditors.CheckEdit();
			this.textPanel = new DevExpress.XtraEditors.PanelControl();
			this.valueEdit = new DevExpress.XtraEditors.TextEdit();
			this.choicePanel = new DevExpress.XtraEditors.PanelControl();
			this.choiceList = new System.Windows.Forms.ListView();
			this.choiceColumn = new System.Windows.Forms.ColumnHeader();
			this.descriptionLabel = new DevExpress.XtraEditors.LabelControl();
			this.titleLabel = new DevExpress.XtraEditors.LabelControl();
			this.chipStrip = new TalnoTo.Modules.QueryExecutor.WizardChipStrip();
			this.filterTimer = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.footerPanel)).BeginInit();
			this.footerPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.previewHost)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stepPanel)).BeginInit();
			this.stepPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.stepBody)).BeginInit();
			this.stepBody.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.objectPanel)).BeginInit();
			this.objectPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.objectSearchEdit.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.columnsPanel)).BeginInit();
			this.columnsPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.selectAllCheck.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.columnSearchEdit.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.usePreviousCheck.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textPanel)).BeginInit();
			this.textPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.valueEdit.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.choicePanel)).BeginInit();
			this.choicePanel.SuspendLayout();
			this.SuspendLayout();
			this.footerPanel.Controls.Add(this.hintLabel);
			this.footerPanel.Controls.Add(this.backButton);
			this.footerPanel.Controls.Add(this.nextButton);
			this.footerPanel.Controls.Add(this.cancelButton);
			this.footerPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.footerPanel.Location = new System.Drawing.Point(0, 556);
			this.footerPanel.Name = StringTable.GetString1767();
			this.footerPanel.Size = new System.Drawing.Size(1000, 44);
			this.hintLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.hintLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.hintLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.hintLabel.Location = new System.Drawing.Point(12, 4);
			this.hintLabel.Name = StringTable.GetString1597();
			this.hintLabel.Size = new System.Drawing.Size(560, 36);
			this.hintLabel.Text = StringTable.GetString904();
			this.backButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.backButton.Location = new System.Drawing.Point(692, 9);
			this.backButton.Name = StringTable.GetString1768();
			this.backButton.Size = new System.Drawing.Size(92, 26);
			this.backButton.Text = StringTable.GetString1769();
			this.nextButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.nextButton.Location = new System.Drawing.Point(790, 9);
			this.nextButton.Name = StringTable.GetString1770();
			this.nextButton.Size = new System.Drawing.Size(92, 26);
			this.nextButton.Text = StringTable.GetString1755();
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(894, 9);
			this.cancelButton.Name = StringTable.Text187();
			this.cancelButton.Size = new System.Drawing.Size(92, 26);
			this.cancelButton.Text = StringTable.Text188();
			this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer.Location = new System.Drawing.Point(0, 0);
			this.splitContainer.Name = StringTable.GetString1771();
			this.splitContainer.Panel1.Controls.Add(this.previewHost);
			this.splitContainer.Panel1.Controls.Add(this.previewHeader);
			this.splitContainer.Panel1MinSize = 260;
			this.splitContainer.Panel2.Controls.Add(this.stepPanel);
			this.splitContainer.Panel2MinSize = 380;
			this.splitContainer.Size = new System.Drawing.Size(1000, 556);
			this.splitContainer.SplitterDistance = 430;
			this.splitContainer.TabIndex = 0;
			this.previewHeader.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.previewHeader.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.previewHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.previewHeader.Location = new System.Drawing.Point(0, 0);
			this.previewHeader.Name = StringTable.GetString1772();
			this.previewHeader.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
			this.previewHeader.Size = new System.Drawing.Size(430, 26);
			this.previewHeader.Text = StringTable.GetString1773();
			this.previewHost.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.previewHost.Dock = System.Windows.Forms.DockStyle.Fill;
			this.previewHost.Location = new System.Drawing.Point(0, 26);
			this.previewHost.Name = StringTable.GetString1244();
			this.previewHost.Size = new System.Drawing.Size(430, 530);
			this.stepPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.stepPanel.Controls.Add(this.stepBody);
			this.stepPanel.Controls.Add(this.descriptionLabel);
			this.stepPanel.Controls.Add(this.titleLabel);
			this.stepPanel.Controls.Add(this.chipStrip);
			this.stepPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.stepPanel.Location = new System.Drawing.Point(0, 0);
			this.stepPanel.Name = StringTable.GetString1208();
			this.stepPanel.Padding = new System.Windows.Forms.Padding(12, 10, 12, 8);
			this.stepPanel.Size = new System.Drawing.Size(566, 556);
			this.chipStrip.Dock = System.Windows.Forms.DockStyle.Top;
			this.chipStrip.Location = new System.Drawing.Point(12, 10);
			this.chipStrip.Name = StringTable.GetString1774();
			this.chipStrip.Size = new System.Drawing.Size(542, 30);
			this.chipStrip.TabIndex = 0;
			this.chipStrip.TabStop = false;
			this.titleLabel.Appearance.Font = new System.Drawing.Font(StringTable.GetString1775(), 11F, System.Drawing.FontStyle.Bold);
			this.titleLabel.Appearance.Options.UseFont = true;
			this.titleLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.titleLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.titleLabel.Location = new System.Drawing.Point(12, 40);
			this.titleLabel.Name = StringTable.GetString1776();
			this.titleLabel.Size = new System.Drawing.Size(542, 26);
			this.titleLabel.Text = StringTable.GetString904();
			this.descriptionLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.descriptionLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.descriptionLabel.Location = new System.Drawing.Point(12, 66);
			this.descriptionLabel.Name = StringTable.GetString1777();
			this.descriptionLabel.Size = new System.Drawing.Size(542, 22);
			this.descriptionLabel.Text = StringTable.GetString904();
			this.stepBody.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.stepBody.Controls.Add(this.objectPanel);
			this.stepBody.Controls.Add(this.columnsPanel);
			this.stepBody.Controls.Add(this.textPanel);
			this.stepBody.Controls.Add(this.choicePanel);
			this.stepBody.Dock = System.Windows.Forms.DockStyle.Fill;
			this.stepBody.Location = new System.Drawing.Point(12, 88);
			this.stepBody.Name = StringTable.GetString1778();
			this.stepBody.Size = new System.Drawing.Size(542, 460);
			this.objectPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.objectPanel.Controls.Add(this.objectList);
			this.objectPanel.Controls.Add(this.objectSearchEdit);
			this.objectPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.objectPanel.Location = new System.Drawing.Point(0, 0);
			this.objectPanel.Name = StringTable.GetString1779();
			this.objectPanel.Size = new System.Drawing.Size(542, 460);
			this.objectSearchEdit.Dock = System.Windows.Forms.DockStyle.Top;
			this.objectSearchEdit.Location = new System.Drawing.Point(0, 0);
			this.objectSearchEdit.Name = StringTable.GetString1780();
			this.objectSearchEdit.Properties.NullValuePrompt = StringTable.GetString1781();
			this.objectSearchEdit.Properties.NullValuePromptShowForEmptyValue = true;
			this.objectSearchEdit.Size = new System.Drawing.Size(542, 20);
			this.objectSearchEdit.TabIndex = 0;
			this.objectList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.objectNameColumn,
            this.objectKindColumn});
			this.objectList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.objectList.FullRowSelect = true;
			this.objectList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.objectList.HideSelection = false;
			this.objectList.Location = new System.Drawing.Point(0, 20);
			this.objectList.MultiSelect = false;
			this.objectList.OwnerDraw = true;
			this.objectList.Name = StringTable.GetString1782();
			this.objectList.Size = new System.Drawing.Size(542, 440);
			this.objectList.TabIndex = 1;
			this.objectList.UseCompatibleStateImageBehavior = false;
			this.objectList.View = System.Windows.Forms.View.Details;
			this.objectList.VirtualMode = true;
			this.objectNameColumn.Text = StringTable.GetString1251();
			this.objectNameColumn.Width = 400;
			this.objectKindColumn.Text = StringTable.GetString1783();
			this.objectKindColumn.Width = 110;
			this.columnsPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.columnsPanel.Controls.Add(this.columnList);
			this.columnsPanel.Controls.Add(this.selectAllCheck);
			this.columnsPanel.Controls.Add(this.columnSearchEdit);
			this.columnsPanel.Controls.Add(this.previousHintLabel);
			this.columnsPanel.Controls.Add(this.usePreviousCheck);
			this.columnsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.columnsPanel.Location = new System.Drawing.Point(0, 0);
			this.columnsPanel.Name = StringTable.GetString1784();
			this.columnsPanel.Size = new System.Drawing.Size(542, 460);
			this.columnsPanel.Visible = false;
			this.usePreviousCheck.Dock = System.Windows.Forms.DockStyle.Top;
			this.usePreviousCheck.Location = new System.Drawing.Point(0, 0);
			this.usePreviousCheck.Name = StringTable.GetString1785();
			((DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit)this.usePreviousCheck.Properties).Caption = StringTable.GetString1786();
			this.usePreviousCheck.Size = new System.Drawing.Size(542, 22);
			this.usePreviousCheck.TabIndex = 0;
			this.usePreviousCheck.Visible = false;
			this.previousHintLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
			this.previousHintLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.previousHintLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.previousHintLabel.Location = new System.Drawing.Point(0, 22);
			this.previousHintLabel.Name = StringTable.GetString1787();
			this.previousHintLabel.Padding = new System.Windows.Forms.Padding(20, 0, 0, 6);
			this.previousHintLabel.Size = new System.Drawing.Size(542, 24);
			this.previousHintLabel.Text = StringTable.GetString904();
			this.previousHintLabel.Visible = false;
			this.columnSearchEdit.Dock = System.Windows.Forms.DockStyle.Top;
			this.columnSearchEdit.Location = new System.Drawing.Point(0, 46);
			this.columnSearchEdit.Name = StringTable.GetString1788();
			this.columnSearchEdit.Properties.NullValuePrompt = StringTable.GetString1781();
			this.columnSearchEdit.Properties.NullValuePromptShowForEmptyValue = true;
			this.columnSearchEdit.Size = new System.Drawing.Size(542, 20);
			this.columnSearchEdit.TabIndex = 1;
			this.selectAllCheck.Dock = System.Windows.Forms.DockStyle.Top;
			this.selectAllCheck.Location = new System.Drawing.Point(0, 66);
			this.selectAllCheck.Name = StringTable.GetString1789();
			this.selectAllCheck.Properties.AllowGrayed = true;
			((DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit)this.selectAllCheck.Properties).Caption = StringTable.GetString1790();
			this.selectAllCheck.Size = new System.Drawing.Size(542, 24);
			this.selectAllCheck.TabIndex = 2;
			this.columnList.CheckBoxes = true;
			this.columnList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnNameColumn,
            this.columnTypeColumn});
			this.columnList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.columnList.FullRowSelect = true;
			this.columnList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.columnList.HideSelection = false;
			this.columnList.Location = new System.Drawing.Point(0, 90);
			this.columnList.MultiSelect = false;
			this.columnList.Name = StringTable.GetString1791();
			this.columnList.Size = new System.Drawing.Size(542, 370);
			this.columnList.TabIndex = 3;
			this.columnList.UseCompatibleStateImageBehavior = false;
			this.columnList.View = System.Windows.Forms.View.Details;
			this.columnNameColumn.Text = StringTable.GetString1251();
			this.columnNameColumn.Width = 330;
			this.columnTypeColumn.Text = StringTable.GetString1792();
			this.columnTypeColumn.Width = 180;
			this.textPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.textPanel.Controls.Add(this.valueEdit);
			this.textPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textPanel.Location = new System.Drawing.Point(0, 0);
			this.textPanel.Name = StringTable.GetString1793();
			this.textPanel.Size = new System.Drawing.Size(542, 460);
			this.textPanel.Visible = false;
			this.valueEdit.Dock = System.Windows.Forms.DockStyle.Top;
			this.valueEdit.Location = new System.Drawing.Point(0, 0);
			this.valueEdit.Name = StringTable.GetString1794();
			this.valueEdit.Size = new System.Drawing.Size(542, 20);
			this.valueEdit.TabIndex = 0;
			this.choicePanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.choicePanel.Controls.Add(this.choiceList);
			this.choicePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.choicePanel.Location = new System.Drawing.Point(0, 0);
			this.choicePanel.Name = StringTable.GetString1795();
			this.choicePanel.Size = new System.Drawing.Size(542, 460);
			this.choicePanel.Visible = false;
			this.choiceList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.choiceColumn});
			this.choiceList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.choiceList.FullRowSelect = true;
			this.choiceList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.choiceList.HideSelection = false;
			this.choiceList.Location = new System.Drawing.Point(0, 0);
			this.choiceList.MultiSelect = false;
			this.choiceList.OwnerDraw = true;
			this.choiceList.Name = StringTable.GetString1796();
			this.choiceList.Size = new System.Drawing.Size(542, 460);
			this.choiceList.TabIndex = 0;
			this.choiceList.UseCompatibleStateImageBehavior = false;
			this.choiceList.View = System.Windows.Forms.View.Details;
			this.choiceColumn.Text = StringTable.GetString1797();
			this.choiceColumn.Width = 500;
			this.filterTimer.Interval = 150;
			this.AcceptButton = this.nextButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(1000, 600);
			this.Controls.Add(this.splitContainer);
			this.Controls.Add(this.footerPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.KeyPreview = true;
			this.MaximizeBox = true;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(780, 480);
			this.Name = StringTable.GetString1798();
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = StringTable.GetString1799();
			((System.ComponentModel.ISupportInitialize)(this.footerPanel)).EndInit();
			this.footerPanel.ResumeLayout(false);
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
			this.splitContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.previewHost)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stepPanel)).EndInit();
			this.stepPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.stepBody)).EndInit();
			this.stepBody.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.objectPanel)).EndInit();
			this.objectPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.objectSearchEdit.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.columnsPanel)).EndInit();
			this.columnsPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.selectAllCheck.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.columnSearchEdit.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.usePreviousCheck.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textPanel)).EndInit();
			this.textPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.valueEdit.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.choicePanel)).EndInit();
			this.choicePanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		void NextClicked(object sender, EventArgs e)
		{
			this.Go();
		}
		/// <summary>
		/// A jump happens only when the index is valid and the model's GoTo accepts the step, after
		/// which the whole view is rebuilt.
		/// </summary>
		void ChipClicked(object sender, int index)
		{
			IReadOnlyList<WizardStep> steps = this.model.Steps;
			if (index >= 0 && index < steps.Count && this.model.GoTo(steps[index])) this.Refresh();
		}
		/// <summary>
		/// Stops the timer so each pause in typing produces a single filter pass.
		/// </summary>
		void FilterTimerTick(object sender, EventArgs e)
		{
			this.filterTimer.Stop();
			this.FilterObjects();
		}
		void ObjectSearchChanged(object sender, EventArgs e)
		{
			// Restarting the timer on each edit postpones filtering until no change has arrived
			// for the timer interval.
			if (!this.updating)
			{
				this.filterTimer.Stop();
				this.filterTimer.Start();
			}
		}
		/// <summary>
		/// Builds each virtual row on demand from listedObjects. VirtualListSize keeps the
		/// requested index within that list.
		/// </summary>
		void RetrieveObjectItem(object sender, RetrieveVirtualItemEventArgs e)
		{
			SnippetObject listed = this.listedObjects[e.ItemIndex];
			ListViewItem item = new ListViewItem(listed.ToString());
			item.SubItems.Add(KindText(listed.Kind));
			e.Item = item;
		}
		void ObjectSelectionChanged(object sender, EventArgs e)
		{
			this.ChooseCurrentObject();
		}
		void ColumnSearchChanged(object sender, EventArgs e)
		{
			if (!this.updating) this.RenderColumns();
		}
		/// <summary>
		/// Reverts user check changes while the columns are locked. Changes made while updating is
		/// raised pass through, so RenderColumns can still set Checked from the model.
		/// </summary>
		void ColumnChecking(object sender, ItemCheckEventArgs e)
		{
			if (!this.updating && this.columnsLocked) e.NewValue = e.CurrentValue;
		}
		/// <summary>
		/// Cancels the control's own state change and toggles through the model instead.
		/// UpdateSelectAllCaption then sets the check state from the real counts.
		/// </summary>
		void SelectAllChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
		{
			if (this.updating) return;
			e.Cancel = true;
			this.ToggleAllColumns();
		}
		void ValueChanged(object sender, EventArgs e)
		{
			// Only user edits on a text step are stored. The write made by Refresh happens under
			// updating and is skipped.
			if (this.updating || this.currentStep == null || this.currentStep.Kind != WizardStepKind.Text) return;
			this.model.SetText(this.currentStep, this.valueEdit.Text);
			this.RefreshPreview();
			this.Nav();
		}
		void ChoiceChanged(object sender, EventArgs e)
		{
			// Ignores the deselection that occurs between two selections, when no item is
			// selected, so the stored choice is never cleared this way.
			if (this.updating || this.currentStep == null || this.currentStep.Kind != WizardStepKind.Choice || this.choiceList.SelectedItems.Count == 0) return;
			this.model.SetText(this.currentStep, this.choiceList.SelectedItems[0].Text);
			this.RefreshPreview();
			this.Nav();
		}
		/// <summary>
		/// Runs on every close, whether by OK, cancel or the window's close box, so the last
		/// normal-state size is kept for the next time the dialog opens.
		/// </summary>
		void DialogClosing(object sender, FormClosingEventArgs e)
		{
			this.SaveSize();
		}
	}
}
