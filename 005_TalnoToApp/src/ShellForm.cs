/*
 * Runs the main window of a modular desktop tool for working with database connections. It is a
 * DevExpress toolbar form whose tabbed view holds module documents and three built-in pages, with
 * a right-hand rail that widens into an assistant chat panel and a status bar for connection,
 * metadata-refresh and document status. Module documents enter through OpenDocumentCore, which
 * records each one in the managed list, and later lookups for activation, captions, commands and
 * session saving all map a tab back to its entry through that list. Keystrokes pass through
 * ProcessCmdKey into a chord resolver built from fixed and module shortcuts. Palette, launcher,
 * title-bar and status-bar entries all end in RunEntryAction or the command runner. Session,
 * license, theme and project events are hooked to form events, and most deferred UI work goes
 * through Post, which does nothing until the window handle exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using App.Strings;
using App.Ui;
using CidToolbox.LicenseClient;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Svg;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Docking2010.Views.Tabbed;
using DevExpress.XtraBars.ToolbarForm;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTab;
using TalnoTo.App.Assistant;
using TalnoTo.App.Modules;
using TalnoTo.App.Projects;
using TalnoTo.App.Reporting;
using TalnoTo.App.ReportSending;
using TalnoTo.App.Settings;
using TalnoTo.App.Shell;
using TalnoTo.App.SpeedDial;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.App
{
	// Main window: toolbar, Claude side panel, docked document tabs.
	public class ShellForm : DevExpress.XtraBars.ToolbarForm.ToolbarForm, IShellHost
	{
		//------------------------------------------------------------------
		// Fields
		//------------------------------------------------------------------
		private bool metadataHooked;
		/// <summary>
		/// Counts finished metadata refreshes, successful or failed; read back through
		/// GetCompletedRefreshCount.
		/// </summary>
		private int refreshesCompleted;
		/// <summary>
		/// Created in SetupUI and null before that, which is why handlers that can run earlier test
		/// it for null.
		/// </summary>
		internal AssistantController assistant;
		/// <summary>
		/// Width of the resize strip, in 96-DPI units, that SyncChrome gives the side panel while
		/// the assistant panel shows.
		/// </summary>
		internal const int ResizeZoneLogicalSize = 10;
		/// <summary>
		/// Holds one request parked while the assistant is checking or starting; a newer request
		/// replaces it.
		/// </summary>
		private AssistantRequest pendingMessage;
		/// <summary>
		/// UTC time the parked request was taken; OnAssistantStateChanged drops the request if
		/// readiness comes more than 30 seconds later.
		/// </summary>
		private DateTime pendingActionUtc;
		/// <summary>
		/// Title of the last approval card that Notice raised, returned by GetApprovalTitle.
		/// </summary>
		private string approvalTitle;
		/// <summary>
		/// The active document's assistant link whose ContextChanged event is currently subscribed,
		/// or null when none is.
		/// </summary>
		private IAssistantLink assistantLink;
		/// <summary>
		/// Guards StartLicenseMonitor against attaching the notice handler twice.
		/// </summary>
		private bool licenseMonitorStarted;

		// Shell-level preset tabs.
		private const string PresetManage = "manage";
		private const string PresetSettings = "settings";
		private const string PresetSpeedDial = "speeddial";

		// Replaces the built-in command palette when set.
		internal Action CommandPaletteOverride;

		// The rail is thin at rest and grows into a wide panel for Claude. Width is measured in
		// DIPs (96/inch) and scaled to the window's actual DPI here.
		private const int collapsedDip = 28;
		/// <summary>
		/// Scaled by CollapsedWidth and ExpandedWidth: at 144 DPI the rail is 42 pixels collapsed
		/// and 540 expanded.
		/// </summary>
		private const int expandedDip = 360;

		/// <summary>
		/// Cached reflection lookup for PageOwner, shared by all instances and looked up again
		/// whenever a page of another type arrives.
		/// </summary>
		private static PropertyInfo viewProperty;
		/// <summary>
		/// The three built-in documents stay assigned after their tabs close, so callers also check
		/// tabbed.Documents.Contains before using them.
		/// </summary>
		private BaseDocument manage;
		private BaseDocument settings;
		private BaseDocument speedDial;
		/// <summary>
		/// Reason passed to CanClose in OnDocumentClosing; SyncDocumentConnections switches it to
		/// ConnectionRemoved only around its own Close call and then resets it to User.
		/// </summary>
		private DocumentCloseReason closeReason;
		/// <summary>
		/// Handed to every ReportDialog that ShowReportDialog opens.
		/// </summary>
		internal IReportTransport ReportTransport;
		/// <summary>
		/// The document that focus was last moved into; OnDocumentActivated skips refocusing when
		/// that same document activates again.
		/// </summary>
		private BaseDocument mdiPage;
		/// <summary>
		/// The latest document to be activated or focused; FocusInto abandons any pending attempt
		/// for a different document.
		/// </summary>
		private BaseDocument settledDocument;
		/// <summary>
		/// When true, OnShellClosing asks no document whether it may close and goes straight to
		/// saving the session.
		/// </summary>
		internal static bool SkipCloseChecks;

		private IContainer components;
		private ToolbarFormManager manager;
		private BarDockControl barDockTop;
		private BarDockControl barDockBottom;
		private BarDockControl barDockLeft;
		private BarDockControl barDockRight;
		private Bar statusBar;
		private BarStaticItem connectionStatusItem;
		private BarStaticItem skinStatusItem;
		private BarButtonItem connectionButton;
		private BarEditItem searchItem;
		private PopupControlContainer launcherPopup;
		private ModuleLauncherControl launcherControl;
		/// <summary>
		/// Runs while a chord prefix is pending; its interval is
		/// ShortcutResolver.ChordTimeoutMilliseconds, and IsChordPending reads its Enabled flag.
		/// </summary>
		private System.Windows.Forms.Timer keyTimeout;
		private PopupControlContainer connectionPopup;
		private ProjectPickerControl projectPicker;
		private RepositoryItemSearchControl searchRepository;
		private BarStaticItem databaseItem;
		private BarStaticItem documentStatusItem;
		private BarStaticItem metadataStatusItem;
		private BarEditItem metadataProgressItem;
		private RepositoryItemProgressBar progressRepository;
		/// <summary>
		/// Delays hiding the finished-refresh message: OnMetadataEvent sets 8 seconds after success
		/// and 20 after failure.
		/// </summary>
		private System.Windows.Forms.Timer progressTimer;
		private DevExpress.XtraEditors.SidePanel sidePanel;
		private AssistantPanel assistantPanel;
		private BarButtonItem settingsButton;
		private BarButtonItem assistantButton;
		private BarButtonItem launcherButton;
		private BarButtonItem helpButton;
		private BarButtonItem reportBugButton;
		private BarButtonItem feedbackButton;
		private BarButtonItem aboutButton;
		private PopupMenu helpMenu;
		private SkinDropDownButtonItem skinDropDown;
		private SkinPaletteDropDownButtonItem paletteDropDown;
		private BarButtonItem speedDialButton;
		private ToolbarFormControl toolbarFormControl;
		private DocumentManager documentManager;
		private TabbedView tabbed;

		// Refreshes in flight, keyed by connection.
		private readonly Dictionary<Guid, MetadataProgressState> runs = new Dictionary<Guid, MetadataProgressState>();
		/// <summary>
		/// The side panel's designed border, captured by the first SyncChrome call; -1 means it has
		/// not been captured yet.
		/// </summary>
		private int savedSidePanelBorder = -1;
		/// <summary>
		/// Turns key presses into chord matches; RefreshShortcuts rebuilds its bindings whenever
		/// key bindings change.
		/// </summary>
		private readonly ShortcutResolver resolver = new ShortcutResolver();
		/// <summary>
		/// Connection colour per tab, filled by RefreshTab and read by HeaderDrawn and
		/// GetTabSnapshots; an entry is removed when its tab closes or loses its connection.
		/// </summary>
		private readonly Dictionary<BaseDocument, Color> tabAccent = new Dictionary<BaseDocument, Color>();
		/// <summary>
		/// Every open module document with its tab, module and stable id; this is the one place
		/// that maps a tab back to its module content.
		/// </summary>
		private readonly List<OpenDocumentEntry> managed = new List<OpenDocumentEntry>();
		/// <summary>
		/// Bar items BuildEntries made for module entries, kept so a later build can dispose them
		/// and RefreshEntries can update their state.
		/// </summary>
		private readonly List<BarItem> entryBarItems = new List<BarItem>();
		/// <summary>
		/// Entries whose tab currently shows a file caption and file icon; RefreshTabIfChanged uses
		/// it to notice a file path appearing or going away.
		/// </summary>
		private readonly HashSet<OpenDocumentEntry> fileTabs = new HashSet<OpenDocumentEntry>();

		/// <summary>
		/// Fixed shell shortcuts, one row each; RefreshShortcuts reads column 0 as the binding id,
		/// which BuiltinAction maps to an action, and column 1 as the chord text.
		/// </summary>
		internal static readonly string[][] DefaultShortcuts = new string[][] {
			new string[] { StringTable.GetString2527(), StringTable.GetString2528(), StringTable.CachedString1060(), StringTable.GetString2529() },
			new string[] { StringTable.GetString2426(), StringTable.GetString2530(), StringTable.GetString2423(), StringTable.GetString2531() },
			new string[] { StringTable.GetString2427(), StringTable.GetString1640(), StringTable.GetString2532(), StringTable.GetString2533() }
		};

		/// <summary>
		/// Order matters here: every later call uses controls that InitializeComponent creates, and
		/// each subscription made below is removed again in OnShellClosed, DetachKeyBindings or the
		/// license and metadata detach handlers.
		/// </summary>
		public ShellForm() {
			InitializeComponent();
			// Runs while the assistant panel is still hidden, so the border it records is the
			// panel's designed one.
			SyncChrome();
			HookMetadata();
			RestorePlacement();
			// The hub learns its shell before the assistant setting is applied and SetupUI binds
			// to hub services.
			AppHost.Hub.Shell = this;
			ApplyAssistantEnabled();
			SetupUI();
			StartLicenseMonitor();
			// OnShellClosed clears this again, but only if it still points at this form.
			Toasts.fallbackForm = this;
			UserLookAndFeel.Default.StyleChanged += ThemeChanged;
			ApplyToolbarIcons();
			ApplyThemeCaptions();
			AppHost.Projects.ActiveChanged += ActiveProjectChanged;
			AppHost.Projects.Changed += ProjectsChanged;
			RefreshConnectionDisplay();
			BuildEntries();
			RefreshShortcuts();
			AppHost.KeyBindings.Changed += KeyBindingsChanged;
			// Key bindings are unsubscribed in their own closed handler, apart from OnShellClosed.
			FormClosed += DetachKeyBindings;
		}

		//------------------------------------------------------------------
		// Toolbar state, as seen from outside
		//------------------------------------------------------------------
		internal List<ToolbarTabSnapshot> GetTabSnapshots() {
			// Describes each tab in display order: preset tabs use their preset id as Kind, module
			// tabs a module kind with module id and assistant flag, anything else a generic kind;
			// TabColor is set only for tabs with a connection colour.
			List<ToolbarTabSnapshot> rows = new List<ToolbarTabSnapshot>();
			foreach(BaseDocument page in tabbed.Documents) {
				ToolbarTabSnapshot row = new ToolbarTabSnapshot{
					Caption = page.Caption,
					IsActive = page == tabbed.ActiveDocument,
					HasIcon = page.ImageOptions.SvgImage != null
				};
				string presetId = PresetIdOf(page);
				OpenDocumentEntry module = ModuleFor(page);
				if(presetId != null)
					row.Kind = presetId;
				else if(module != null) {
					row.Kind = StringTable.GetString2380();
					row.ModuleId = module.Module.Id;
					row.OpenedByAssistant = module.OpenedByAssistant;
				}
				else
					row.Kind = StringTable.CachedString866();
				Color accent;
				if(tabAccent.TryGetValue(page, out accent))
					row.TabColor = new Nullable<Color>(accent);
				rows.Add(row);
			}
			return rows;
		}

		/// <summary>
		/// Each title-bar item by name, falling back to its caption when the item has no name;
		/// GetLauncherBarItemNames does the same for the status bar.
		/// </summary>
		internal List<string> GetTitleItemNames() {
			return toolbarFormControl.TitleItemLinks.Cast<BarItemLink>().Select(link => link.Item.Name ?? link.Item.Caption).ToList();
		}

		internal List<string> GetLauncherBarItemNames() {
			return statusBar.ItemLinks.Cast<BarItemLink>().Select(link => link.Item.Name ?? link.Item.Caption).ToList();
		}

		internal string SkinDropDownCaption {
			get { return skinDropDown.Caption; }
		}

		internal string SkinDropDownHint {
			get { return skinDropDown.Hint; }
		}

		internal string SkinStatusCaption {
			get { return skinStatusItem.Caption; }
		}

		internal BarItem SearchItem {
			get { return searchItem; }
		}

		internal BarItem ConnectionButton {
			get { return connectionButton; }
		}

		internal BarItem SpeedDialButton {
			get { return speedDialButton; }
		}

		internal string ConnectionStatusCaption {
			get { return connectionStatusItem.Caption; }
		}

		internal BarItem SettingsButton {
			get { return settingsButton; }
		}

		internal SettingsControl SettingsControl {
			// Null while the settings document was never opened or holds a control of another
			// type.
			get { return settings != null ? settings.Control as SettingsControl : null; }
		}

		internal ProjectManagerControl ProjectManagerControl {
			get { return manage != null ? manage.Control as ProjectManagerControl : null; }
		}

		internal Control SpeedDialControl {
			get { return speedDial != null ? speedDial.Control : null; }
		}

		internal void ActivateDocumentByKind(string kind) {
			// Maps a kind string to a built-in document; any kind that matches neither of the
			// first two selects the project manager. Nothing happens when that document was never
			// created.
			BaseDocument document = kind == StringTable.GetString2258() ? settings : kind == StringTable.GetString2381() ? speedDial : manage;
			if(document != null)
				tabbed.Controller.Activate(document);
		}

		internal void ActivateModuleById(string moduleId) {
			// Activates the first open document of that module; with several documents of one
			// module the others are never chosen here.
			OpenDocumentEntry entry = managed.FirstOrDefault(item => item.Module.Id == moduleId);
			if(entry != null)
				tabbed.Controller.Activate(entry.Tab);
		}

		internal int GetCompletedRefreshCount() {
			return refreshesCompleted;
		}

		internal string MetadataStatusCaption {
			// Empty while the status item is hidden.
			get { return metadataStatusItem.Visibility != BarItemVisibility.Never ? metadataStatusItem.Caption : string.Empty; }
		}

		internal int MetadataProgressValue {
			// -1 while the progress bar is hidden, otherwise the bar's value between 0 and 100,
			// with a null value read as 0.
			get { return metadataProgressItem.Visibility != BarItemVisibility.Never ? Convert.ToInt32(metadataProgressItem.EditValue ?? 0) : -1; }
		}

		//------------------------------------------------------------------
		// Metadata refresh progress
		//------------------------------------------------------------------
		private void HookMetadata() {
			// Skipped when there is no metadata service; the Disposed hook removes the three
			// handlers again.
			if(metadataHooked || AppHost.Metadata == null)
				return;
			metadataHooked = true;
			AppHost.Metadata.RefreshStarted += OnMetadataEvent;
			AppHost.Metadata.RefreshProgress += OnMetadataEvent;
			AppHost.Metadata.RefreshCompleted += OnMetadataEvent;
			Disposed += UnhookMetadata;
		}

		private void UnhookMetadata(object sender, EventArgs e) {
			if(AppHost.Metadata == null)
				return;
			AppHost.Metadata.RefreshStarted -= OnMetadataEvent;
			AppHost.Metadata.RefreshProgress -= OnMetadataEvent;
			AppHost.Metadata.RefreshCompleted -= OnMetadataEvent;
		}

		internal void RelayMetadataEvent(MetadataEventArgs e) {
			// Feeds an event in as if the metadata service had raised it, through the same handler
			// and the same state.
			OnMetadataEvent(this, e);
		}

		private void OnMetadataEvent(object sender, MetadataEventArgs e) {
			// Events arriving after disposal are ignored so the status items and timer are not
			// touched.
			if(IsDisposed)
				return;
			switch (e.Kind) {
				case MetadataEventKind.RefreshStarted:
					// A new run starts at 0 percent, and stopping the timer cancels any pending
					// hide of an earlier result message.
					runs[e.ConnectionId] = new MetadataProgressState{ConnectionName = e.ConnectionName, Percent = 0, Step = e.Step};
					progressTimer.Stop();
					SyncDataToolsIndicator(null);
					break;
				case MetadataEventKind.RefreshProgress:
					MetadataProgressState record;
					// Progress for a run whose start was missed creates its record on the spot.
					if(!runs.TryGetValue(e.ConnectionId, out record))
						runs[e.ConnectionId] = record = new MetadataProgressState{ConnectionName = e.ConnectionName};
					// Percent is clamped to 0..100: 130 shows as 100 and -5 as 0.
					record.Percent = Math.Max(0, Math.Min(100, e.Percent));
					record.Step = e.Step;
					SyncDataToolsIndicator(null);
					break;
				case MetadataEventKind.RefreshCompleted:
					// The finished run is removed before the indicator refreshes, so while other
					// runs continue the bar keeps showing one of them and this result text is not
					// shown.
					refreshesCompleted++;
					runs.Remove(e.ConnectionId);
					string title = e.ConnectionName ?? string.Empty;
					string hint = e.Success ? StringTable.Text168() + title + StringTable.GetString2383() + e.Message : StringTable.Text168() + title + StringTable.GetString2382() + e.Message;
					SyncDataToolsIndicator(hint);
					progressTimer.Stop();
					// The result message stays 8 seconds after success and 20 after failure, and
					// the hide timer starts only when no other refresh is still running.
					progressTimer.Interval = e.Success ? 8000 : 20000;
					if(runs.Count == 0)
						progressTimer.Start();
					break;
				default:
					break;
			}
		}

		// Keeps the status bar pair in step with whatever each refresh is doing. The active
		// connection's refresh is shown first when several run at once.
		private void SyncDataToolsIndicator(string result) {
			// With runs in flight the caption names one run and counts the rest: with three runs
			// it names one and appends 2 for the others.
			if(runs.Count > 0) {
				ConnectionRef connection = null;
				// If the active connection cannot be resolved, connection stays null and the first
				// run in the dictionary is shown instead.
				try {
					connection = ConnectionRefFactory.Create(AppHost.Projects, AppHost.Projects.ActiveProject, AppHost.Projects.ActiveConnection);
				}
				catch(Exception) {
				}
				KeyValuePair<Guid, MetadataProgressState> first = runs.FirstOrDefault(item => connection != null && item.Key == connection.ConnectionId);
				// FirstOrDefault on the dictionary yields a pair with a null Value when nothing
				// matched, and that null is the test for falling back.
				if(first.Value == null)
					first = runs.First();
				string phase = string.IsNullOrEmpty(first.Value.Step) ? string.Empty : StringTable.Text9() + first.Value.Step;
				metadataStatusItem.Caption = StringTable.GetString2384() + first.Value.ConnectionName + StringTable.Text168() + phase + (runs.Count > 1 ? StringTable.GetString2385() + (runs.Count - 1).ToString() + StringTable.GetString2386() : string.Empty);
				metadataStatusItem.Visibility = BarItemVisibility.Always;
				metadataProgressItem.EditValue = first.Value.Percent;
				metadataProgressItem.Visibility = BarItemVisibility.Always;
				return;
			}
			// With no runs left the bar hides; the caption then shows the result text if one was
			// passed, and hides as well otherwise.
			metadataProgressItem.Visibility = BarItemVisibility.Never;
			if(string.IsNullOrEmpty(result)) {
				metadataStatusItem.Visibility = BarItemVisibility.Never;
				return;
			}
			metadataStatusItem.Caption = result;
			metadataStatusItem.Visibility = BarItemVisibility.Always;
		}

		private void ProgressFinished(object sender, EventArgs e) {
			// Fires once per start; a refresh that began in the meantime keeps the indicator
			// visible.
			progressTimer.Stop();
			if(runs.Count == 0)
				SyncDataToolsIndicator(null);
		}

		//------------------------------------------------------------------
		// Claude side panel
		//------------------------------------------------------------------
		private void ApplyAssistantEnabled() {
			// Applies the stored on/off setting to the assistant service; a failure is logged and
			// the window still opens.
			try {
				if(AppHost.Assistant != null)
					AppHost.Assistant.Apply(AssistantSettings.IsEnabled(AppHost.Hub));
			}
			catch(Exception error) {
				AppLog.Error(StringTable.Text360(), StringTable.GetString2387(), error);
			}
		}

		internal AssistantController AssistantControllerAccess {
			get { return assistant; }
		}

		internal AssistantPanel AssistantPanelAccess {
			get { return assistantPanel; }
		}

		// The side panel keeps its normal border while collapsed and switches to a thin resize
		// strip while the assistant panel shows.
		private void SyncChrome() {
			if(savedSidePanelBorder < 0)
				savedSidePanelBorder = sidePanel.BorderThickness;
			// DeviceDpi is floored at 96. The zone is the 10-unit constant scaled to device pixels
			// and then divided back by the screen DPI: at 144 DPI on both, 10 becomes 15 pixels
			// and then 10 again.
			int screenDpi = Math.Max(96, sidePanel.DeviceDpi);
			int stripResize = (int)Math.Round(LogicalToDeviceUnits(ResizeZoneLogicalSize) * 96d / screenDpi);
			sidePanel.OverlayResizeZoneThickness = stripResize;
			// The border is set only when it differs, so repeated calls from handle creation,
			// Shown and DPI changes do not relayout needlessly.
			int needed = assistantPanel.Visible ? stripResize : savedSidePanelBorder;
			if(sidePanel.BorderThickness != needed) {
				sidePanel.BorderThickness = needed;
				sidePanel.PerformLayout();
				sidePanel.Invalidate(true);
			}
		}

		/// <summary>
		/// SyncChrome runs again once the handle exists, because DeviceDpi and LogicalToDeviceUnits
		/// depend on the monitor the window is on; Shown and DPI changes repeat it for the same
		/// reason.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e) {
			base.OnHandleCreated(e);
			SyncChrome();
		}

		protected override void OnShown(EventArgs e) {
			base.OnShown(e);
			SyncChrome();
			// May show help about the assistant's state at startup, with RefreshAssistant handed
			// in as the callback.
			ClaudeHelp.CheckAtStartup(this, AppHost.Hub, null, RefreshAssistant);
		}

		protected override void OnDpiChanged(DpiChangedEventArgs e) {
			base.OnDpiChanged(e);
			SyncChrome();
		}

		internal int SidePanelBorderThickness {
			get { return sidePanel.GetBorderThickness(); }
		}

		/// <summary>
		/// Toggles only when the current state differs, so asking for the state already in place
		/// does nothing.
		/// </summary>
		internal void SyncAssistantPanelVisibility(bool visible) {
			if(IsAssistantExpanded != visible)
				ToggleAssistant();
		}

		internal DevExpress.XtraEditors.SidePanel SidePanel {
			get { return sidePanel; }
		}

		internal bool IsAssistantExpanded {
			// Expanded means wider than the collapsed width plus 2 pixels of slack: at 96 DPI the
			// rail counts as collapsed up to 30 pixels.
			get { return sidePanel.Width > CollapsedWidth + 2; }
		}

		/// <summary>
		/// Builds the assistant controller and wires the assistant panel to it, to values stored in
		/// the assistant's module settings and to the hub's assistant entry. Every stored value
		/// read here has a fallback and every write swallows failures, so a damaged settings store
		/// does not stop the window from opening.
		/// </summary>
		private void SetupUI() {
			// The last argument is the dispatcher the controller uses for UI work: after disposal
			// the work is dropped, with a handle it is queued with BeginInvoke, and before the
			// handle exists it runs inline on the calling thread.
			assistant = new AssistantController(AppHost.Hub, AppHost.Assistant, null, ContextFor, action => {
				if(IsDisposed)
					return;
				if(IsHandleCreated) {
					try {
						BeginInvoke(action);
					}
					catch(InvalidOperationException) {
					}
				}
				else
					action();
			});
			assistantPanel.Bind(assistant, AppHost.Hub.Editors, SqlDialectId, OpenAssistantSettings);
			assistantPanel.CloseRequested += ToggleAssistant;
			assistantPanel.HowToFixRequested += delegate(object sender, EventArgs e) {
				// Maps the controller state onto the help dialog's state; every state other than
				// not-signed-in and unknown is shown as ready.
				ClaudeState flagged = assistant.State == AssistantState.NotSignedIn ? ClaudeState.NotSignedIn : assistant.State == AssistantState.Unknown ? ClaudeState.Unknown : ClaudeState.Ready;
				ClaudeHelp.Show(this, AppHost.Hub, null, flagged, delegate {
					assistant.Refresh();
				});
			};
			ModuleSettingsService settingsService = AssistantSettings.ServiceFor(AppHost.Hub);
			try {
				int fontSize = settingsService.Get<int>(StringTable.Text354(), null);
				// A stored font size of 0 or less, including a missing one, falls back to 10.
				Theme.SetFontSize(fontSize > 0 ? fontSize : 10);
			}
			catch(Exception) {
			}
			int loadedInput = 0;
			try {
				loadedInput = settingsService.AppStore.Get<int>(StringTable.GetString2388(), 0);
			}
			catch(Exception) {
			}
			// The panel reports new input heights through this writer; 0 means no height was
			// stored.
			assistantPanel.RememberInputHeightWith(delegate(int height) {
				try {
					settingsService.AppStore.Set(StringTable.GetString2388(), height);
				}
				catch(Exception) {
				}
			}, loadedInput);
			assistantPanel.TextSizeChangedByUser += delegate(int fontSize) {
				try {
					settingsService.Set(StringTable.Text354(), fontSize, null);
				}
				catch(Exception) {
				}
			};
			int previewWidth = 0;
			int previewHeight = 0;
			try {
				previewWidth = settingsService.AppStore.Get<int>(StringTable.GetString2389(), 0);
				previewHeight = settingsService.AppStore.Get<int>(StringTable.GetString2390(), 0);
			}
			catch(Exception) {
			}
			assistantPanel.RememberPreviewSizeWith(delegate(Size size) {
				try {
					settingsService.AppStore.Set(StringTable.GetString2389(), size.Width);
					settingsService.AppStore.Set(StringTable.GetString2390(), size.Height);
				}
				catch(Exception) {
				}
			}, previewWidth <= 0 || previewHeight <= 0 ? new Nullable<Size>() : new Nullable<Size>(new Size(previewWidth, previewHeight)));
			assistantPanel.ApprovalNeedsAttention += Notice;
			assistant.StateChanged += OnAssistantStateChanged;
			// A second ActiveChanged handler on the projects service, separate from the
			// constructor's; DetachAssistant removes it.
			AppHost.Projects.ActiveChanged += ActiveConnectionChanged;
			// Actions come from the active document only when its content implements
			// IAssistantActions; a preset tab has no entry and yields null.
			assistantPanel.SetActionsSource(delegate {
				OpenDocumentEntry active = ActiveEntry;
				if(active == null)
					return null;
				return active.Content as IAssistantActions;
			});
			assistantPanel.SetOpenScriptHandler(OpenScriptInQueryModule);
			assistantPanel.SetToastHandler(ShowToast);
			assistantPanel.SetActivitySource(ReadActivity);
			int textSize = 0;
			try {
				textSize = settingsService.AppStore.Get<int>(StringTable.GetString2391(), 0);
			}
			catch(Exception) {
			}
			// Transcript text size is applied only when a positive value was stored.
			if(textSize > 0)
				assistantPanel.Transcript.SetTextSize(textSize);
			assistantPanel.Transcript.SetTextSizeHandler(delegate(int size) {
				try {
					settingsService.AppStore.Set(StringTable.GetString2391(), size);
				}
				catch(Exception) {
				}
			});
			try {
				// Prunes the activity log by its retention setting at startup; a failure only logs
				// a warning.
				AppHost.Hub.ActivityLog.Cleanup(AppHost.Hub.ActivityLog.RetentionMonths(), DateTime.Now);
			}
			catch(Exception error) {
				AppLog.Warn(StringTable.Text360(), StringTable.GetString2392() + error.Message);
			}
			assistantPanel.SetContextSource(BuildChatContext);
			assistantPanel.SetActionHandler(SubmitAction);
			assistantPanel.SetHelpShownReader(delegate {
				try {
					return settingsService.AppStore.Get<bool>(StringTable.GetString2633(), false);
				}
				catch(Exception) {
					return false;
				}
			});
			assistantPanel.SetHelpShownWriter(delegate {
				try {
					settingsService.AppStore.Set(StringTable.GetString2633(), true);
				}
				catch(Exception) {
				}
			});
			AssistantEntry entry = AppHost.Hub.AssistantEntry;
			// Module requests, proposals and show requests all expand the panel first when it is
			// collapsed.
			entry.RequestHandler = ReceiveRequest;
			entry.ProposalHandler = delegate(IModuleDocument document, AssistantRange range, string original, string proposal) {
				if(!IsAssistantExpanded)
					ToggleAssistant();
				assistantPanel.ShowProposal(document, range, original, proposal);
			};
			entry.ShowHandler = delegate {
				if(!IsAssistantExpanded)
					ToggleAssistant();
			};
		}

		// Inbound request from a module. Ask opens a proposal prompt on the spot; every other
		// action is sent when the assistant can take messages, parked while it is still starting,
		// and refused otherwise.
		private bool ReceiveRequest(AssistantRequest request) {
			// Returns false for a missing request or before SetupUI; true means the request was
			// prepared, sent or parked.
			if(assistant == null || request == null)
				return false;
			if(!IsAssistantExpanded)
				ToggleAssistant();
			if(request.Action == AssistantAction.Ask) {
				// Ask sends nothing yet: the panel gets a prompt builder that combines the current
				// context, the request's SQL and whatever the user types.
				assistantPanel.PrepareProposal(request.Document, request.Range, (string text) => AssistantPrompts.Ask(ContextFor(false, assistantPanel.IncludesSchema), request.Sql, text));
				return true;
			}
			AssistantState state = assistant.State;
			if(AssistantStateMachine.AcceptsMessages(state)) {
				return ReceiveCommand(request);
			}
			else if(state == AssistantState.Checking || state == AssistantState.Starting) {
				// Only one request is parked; a second one during startup replaces the first and
				// restarts its 30-second window.
				pendingMessage = request;
				pendingActionUtc = DateTime.UtcNow;
				return true;
			}
			else {
				ShowToast(StringTable.GetString2393() + (string.IsNullOrWhiteSpace(assistant.StateMessage) ? state.ToString() : assistant.StateMessage));
				return false;
			}
		}

		// The parked request has waited for the assistant to start. Send it once the assistant can
		// answer, unless it has gone stale; drop it with a notice when the start failed.
		private void OnAssistantStateChanged(AssistantState state, string message) {
			AssistantRequest queued = pendingMessage;
			if(queued == null)
				return;
			// Once the assistant accepts messages the parked request is cleared; it is sent only
			// if it waited 30 seconds or less, so one parked 40 seconds before readiness is
			// dropped without notice.
			if(AssistantStateMachine.AcceptsMessages(state)) {
				pendingMessage = null;
				if((DateTime.UtcNow - pendingActionUtc).TotalSeconds <= 30d)
					ReceiveCommand(queued);
				return;
			}
			// Still checking or starting: keep waiting.
			if(state == AssistantState.Checking || state == AssistantState.Starting)
				return;
			// Any other state means the start failed; the parked request is dropped with a toast
			// giving the state message, or the state name when there is none.
			pendingMessage = null;
			ShowToast(StringTable.GetString2393() + (string.IsNullOrWhiteSpace(message) ? state.ToString() : message));
		}

		private bool ReceiveCommand(AssistantRequest request) {
			// The context carries no script text here; AssistantPrompts.For builds the prompt from
			// the request and this context.
			AssistantContext context = ContextFor(false, assistantPanel.IncludesSchema);
			string prompt = AssistantPrompts.For(request, context);
			assistantPanel.PrepareProposal(request.Document, request.Range);
			// The last argument is true only for Fix actions.
			assistantPanel.BeginAction(request.Action, request.Range, request.Sql, request.Document == null ? null : request.Document.Title, request.Action == AssistantAction.Fix);
			if(assistant.Send(prompt, false, assistantPanel.IncludesSchema, AssistantPrompts.Label(request), true)) {
				return true;
			}
			else {
				// When Send refuses, the panel's proposal target and action display are cleared
				// again so no half-started action stays on screen.
				assistantPanel.PrepareProposal(null, null);
				assistantPanel.BeginAction(request.Action, null, null, null, false);
				ShowToast(StringTable.GetString2394());
				return false;
			}
		}

		private void OpenScriptInQueryModule(string sql) {
			ConnectionRef connection = new ProjectsAdapter(AppHost.Hub).ActiveConnection;
			// Needs an active connection; the target module is loaded on demand and opened as
			// assistant-opened, with the SQL passed as an argument.
			if(connection == null) {
				ShowToast(StringTable.GetString2395());
				return;
			}
			try {
				OpenDocument(AppHost.ModuleManager.EnsureLoaded(StringTable.GetString2396()), new OpenRequest{Connection = connection, OpenedBy = OpenedBy.Claude, Arguments = new Dictionary<string, object>{{StringTable.GetString2397(), sql}}});
			}
			catch(Exception error) {
				AppLog.Error(StringTable.Text360(), StringTable.GetString2398(), error);
				ShowToast(StringTable.GetString2399());
			}
		}

		private void Notice(ApprovalCardModel card) {
			// Expands the panel, shows a toast about the card, remembers its title, and flashes
			// the window when it is not the active form.
			if(!IsAssistantExpanded)
				ToggleAssistant();
			ShowToast(StringTable.GetString2400() + card.Title + StringTable.GetString2401() + card.ConnectionText + StringTable.Text306());
			approvalTitle = card.Title;
			if(Form.ActiveForm != this && IsHandleCreated)
				WindowFlasher.Flash(Handle);
		}

		// The approval card the assistant is currently waiting on.
		internal string GetApprovalTitle() {
			return approvalTitle;
		}

		private void ActiveConnectionChanged(object sender, EventArgs e) {
			if(assistant != null)
				assistant.OnProjectChanged();
		}

		/// <summary>
		/// Called from OnShellClosed; removes the handler SetupUI added and disposes the
		/// controller.
		/// </summary>
		private void DetachAssistant() {
			if(AppHost.Projects != null)
				AppHost.Projects.ActiveChanged -= ActiveConnectionChanged;
			if(assistant != null)
				assistant.Dispose();
		}

		private string SqlDialectId() {
			// Returns null when there is no active connection, no analysis service, or any lookup
			// throws.
			try {
				ConnectionRef connection = new ProjectsAdapter(AppHost.Hub).ActiveConnection;
				return connection == null || AppHost.Hub.Analysis == null ? null : AppHost.Hub.Analysis.DialectIdOf(connection.Type);
			}
			catch(Exception) {
				return null;
			}
		}

		private void OpenAssistantSettings() {
			// Opens or activates settings, then selects the assistant page on it.
			OpenSettings();
			if(SettingsControl != null)
				SettingsControl.SelectPage(StringTable.StringEntry372());
		}

		private void NewAssistantConversation() {
			if(!IsAssistantExpanded)
				ToggleAssistant();
			if(assistant != null)
				assistant.NewConversation();
		}

		/// <summary>
		/// Engine label for the prompt context; connection types not listed fall back to the enum
		/// name.
		/// </summary>
		private static string EngineOf(ConnectionType type) {
			switch (type) {
				case ConnectionType.SqlServer:
					return StringTable.GetString2402();
				case ConnectionType.Sqlite:
					return StringTable.StringEntry490();
				case ConnectionType.MySql:
					return StringTable.StringEntry493();
				case ConnectionType.Oracle:
					return StringTable.StringEntry502();
				case ConnectionType.PostgreSql:
					return StringTable.StringEntry499();
				case ConnectionType.MariaDb:
					return StringTable.GetString2403();
				default:
					return type.ToString();
			}
		}

		// Activity of the shell itself plus that of the active project's assistant folder.
		private Tuple<List<ActivityLine>, List<string>> ReadActivity() {
			ActivityLog log = AppHost.Hub.ActivityLog;
			ProjectInfo active = AppHost.Projects.ActiveProject;
			// The loaded project is matched by reference to the active ProjectInfo.
			LoadedProject loaded = AppHost.Projects.Projects.FirstOrDefault(item => item.Info == active);
			string folder = loaded == null ? null : Path.Combine(loaded.Folder, StringTable.Text360());
			// Keeps the shell's own source plus any source whose folder is the active project's
			// assistant folder, compared without case; with no loaded project only the shell
			// source remains.
			List<KeyValuePair<string, string>> scopes = log.Sources().Where(pair => pair.Key == StringTable.GetString1733() || folder != null && string.Equals(pair.Value, folder, StringComparison.OrdinalIgnoreCase)).ToList();
			// Returns the lines read together with the names of the scopes they came from.
			return Tuple.Create(log.Read(scopes, DateTime.Now, 2000), scopes.Select(pair => pair.Key).ToList());
		}

		// What the assistant panel shows about the active document and its connection.
		private AssistantContextInfo BuildChatContext() {
			AssistantContextInfo info = new AssistantContextInfo();
			try {
				OpenDocumentEntry active = ActiveEntry;
				// The active document's own connection wins; otherwise the active project
				// connection is used.
				ConnectionRef connection = active != null && active.Content.Connection != null ? active.Content.Connection : new ProjectsAdapter(AppHost.Hub).ActiveConnection;
				if(connection != null) {
					info.HasConnection = true;
					info.ConnectionName = connection.ConnectionName;
					info.ConnectionText = connection.ConnectionName + StringTable.Text123() + ConnectionTypeNames.Badge(connection.Environment) + StringTable.Text124();
					info.IsProduction = connection.Environment == EnvironmentType.Prod;
					info.EnvironmentColor = EnvironmentColors.Suggested(connection.Environment);
				}
				IAssistantContext scripts = active != null ? active.Content as IAssistantContext : null;
				if(scripts != null) {
					info.ScriptTitle = scripts.ScriptTitle;
					info.Selection = scripts.GetSelection();
					info.Statement = scripts.GetStatementAtCaret();
				}
				IAssistantLink link = active != null ? active.Content as IAssistantLink : null;
				info.HasError = link != null && link.HasError;
			}
			catch(Exception error) {
				AppLog.Warn(StringTable.Text360(), StringTable.GetString2404() + error.Message);
			}
			return info;
		}

		private bool SubmitAction(AssistantAction action) {
			// Only a document whose content implements IAssistantLink can take panel actions;
			// otherwise a toast explains and false is returned.
			OpenDocumentEntry active = ActiveEntry;
			IAssistantLink link = active != null ? active.Content as IAssistantLink : null;
			if(link == null) {
				ShowToast(StringTable.GetString2405());
				return false;
			}
			return link.Ask(action);
		}

		internal void RefreshAssistantLinkBinding() {
			// Keeps at most one ContextChanged subscription, on the active document's link and
			// only while the panel is expanded; collapsing the panel unsubscribes it.
			IAssistantLink desired = null;
			if(assistantPanel != null && IsAssistantExpanded) {
				OpenDocumentEntry active = ActiveEntry;
				desired = active != null ? active.Content as IAssistantLink : null;
			}
			// Same link as before: nothing to rewire.
			if(assistantLink == desired)
				return;
			if(assistantLink != null)
				assistantLink.ContextChanged -= OnAssistantLinkContextChanged;
			assistantLink = desired;
			if(assistantLink != null)
				assistantLink.ContextChanged += OnAssistantLinkContextChanged;
		}

		private void OnAssistantLinkContextChanged() {
			// The refresh is scheduled rather than run, and only while the panel is expanded.
			if(assistantPanel != null && IsAssistantExpanded)
				assistantPanel.ScheduleContextRefresh();
		}

		private void RefreshAssistantContext() {
			if(assistantPanel == null)
				return;
			// The binding is refreshed even when collapsed, so a collapsed panel drops its
			// subscription.
			RefreshAssistantLinkBinding();
			if(IsAssistantExpanded)
				assistantPanel.RefreshContext();
		}

		internal AssistantContext ContextFor(bool includeScript, bool includeSchema) {
			AssistantContext context = new AssistantContext{IncludeScript = includeScript, IncludeSchema = includeSchema};
			OpenDocumentEntry active = ActiveEntry;
			ConnectionRef connection = active != null && active.Content.Connection != null ? active.Content.Connection : new ProjectsAdapter(AppHost.Hub).ActiveConnection;
			// Project name comes from the connection, else from the active project, else stays
			// null.
			context.ProjectName = connection != null ? connection.ProjectName : AppHost.Projects.ActiveProject != null ? AppHost.Projects.ActiveProject.Name : null;
			if(connection != null) {
				context.ConnectionName = connection.ConnectionName;
				context.DatabaseName = connection.DatabaseName;
				context.Environment = connection.Environment.ToString();
				context.Engine = EngineOf(connection.Type);
			}
			IAssistantContext scripts = active != null ? active.Content as IAssistantContext : null;
			// Script fields are filled only when asked for and the active content implements
			// IAssistantContext.
			if(includeScript && scripts != null) {
				context.ScriptTitle = scripts.ScriptTitle;
				context.ScriptText = scripts.GetScriptText();
				context.Selection = scripts.GetSelection();
				context.StatementAtCaret = scripts.GetStatementAtCaret();
			}
			return context;
		}

		//------------------------------------------------------------------
		// Tabs as the host sees them
		//------------------------------------------------------------------

		// Every document currently open, the preset tabs included.
		public IReadOnlyList<ShellTabInfo> ListTabs() {
			List<ShellTabInfo> tabs = new List<ShellTabInfo>();
			foreach(BaseDocument page in tabbed.Documents) {
				string presetId = PresetIdOf(page);
				OpenDocumentEntry module = ModuleFor(page);
				tabs.Add(new ShellTabInfo{Id = presetId ?? (module != null ? module.TabId : null), Title = page.Caption, Kind = presetId ?? (module != null ? StringTable.GetString2380() : StringTable.CachedString866()), ModuleId = module != null ? module.Module.Id : null, OpenedByAssistant = module != null && module.OpenedByAssistant, IsActive = page == tabbed.ActiveDocument});
			}
			// Documents that are neither presets nor managed modules have no id and are left out.
			return tabs.Where(item => item.Id != null).ToList();
		}

		// Activates an open document. Returns false when no open tab has that identifier.
		public bool FocusTab(string tabId) {
			if(string.IsNullOrEmpty(tabId))
				return false;
			foreach(BaseDocument page in tabbed.Documents) {
				// Preset ids and module tab ids are matched in one pass; the comparison is
				// ordinal, so case matters.
				string id = PresetIdOf(page) ?? (ModuleFor(page) != null ? ModuleFor(page).TabId : null);
				if(id != null && string.Equals(id, tabId, StringComparison.Ordinal)) {
					tabbed.Controller.Activate(page);
					return true;
				}
			}
			return false;
		}

		//------------------------------------------------------------------
		// License notices
		//------------------------------------------------------------------
		private void StartLicenseMonitor() {
			// Nothing happens when unlicensed or already started; the gate's monitor itself begins
			// only once the form is shown.
			if(licenseMonitorStarted || !LicenseSetup.IsLicensed())
				return;
			licenseMonitorStarted = true;
			LicenseGate.NoticeRaised += Alert;
			Shown += StartLicenseGate;
			FormClosed += DetachLicenseNotices;
		}

		private void Alert(object sender, LicenseNoticeEventArgs notice) {
			// Marked handled first; the values are copied into locals so the queued action does
			// not keep the event args.
			notice.Handled = true;
			string banner = notice.Title;
			string hint = notice.Text;
			LicenseNoticeKind level = notice.Kind;
			Action action = () => ShowLicenseToast(level, banner, hint);
			if(IsDisposed)
				return;
			// Notices may arrive off the UI thread; they are marshalled with BeginInvoke and
			// dropped if the handle is gone.
			if(InvokeRequired) {
				try {
					BeginInvoke(action);
				}
				catch(InvalidOperationException) {
				}
				return;
			}
			action();
		}

		internal void ShowLicenseToast(LicenseNoticeKind kind, string hintTitle, string hintText) {
			// Warnings show as warning toasts; every other kind shows as info.
			if(kind == LicenseNoticeKind.Warning) {
				Toasts.Warning(this, hintText, hintTitle);
				return;
			}
			Toasts.Info(this, hintText, hintTitle);
		}

		private void StartLicenseGate(object sender, EventArgs e) {
			LicenseGate.StartMonitor(this);
		}

		private void DetachLicenseNotices(object sender, FormClosedEventArgs e) {
			LicenseGate.NoticeRaised -= Alert;
		}

		//------------------------------------------------------------------
		// Session
		//------------------------------------------------------------------

		// Places the window on the monitor chosen from the saved session, with a default size
		// inside its working area, then maximizes it (a placement's state is always maximized).
		private void RestorePlacement() {
			WindowPlacement placement = SessionStore.Place(SessionStore.Load(AppHost.SessionFile), SessionStore.CurrentMonitors());
			StartPosition = FormStartPosition.Manual;
			if(placement.Monitor != null) {
				// The window gets a 40-pixel inset on the chosen monitor, capped at 1200 by 720
				// and floored at 400 by 300: a 1920 by 1040 area gives 1200 by 720, a 1024 by 600
				// area gives 944 by 520.
				Rectangle area = placement.Monitor.WorkingArea;
				Bounds = new Rectangle(area.Left + 40, area.Top + 40, Math.Min(1200, Math.Max(400, area.Width - 80)), Math.Min(720, Math.Max(300, area.Height - 80)));
			}
			WindowState = placement.State;
		}

		private string CurrentMonitor() {
			// Name of the screen holding the largest part of the window, saved with the session;
			// null when it cannot be determined.
			try {
				return Screen.FromControl(this).DeviceName;
			}
			catch(Exception) {
				return null;
			}
		}

		private string PresetIdOf(BaseDocument doc) {
			// Identity comparison against the three built-in documents; null for module tabs and
			// unknown documents.
			if(doc == null)
				return null;
			if(doc == manage)
				return StringTable.GetString2406();
			if(doc == settings)
				return StringTable.GetString2258();
			if(doc == speedDial)
				return StringTable.GetString2381();
			return null;
		}

		private BaseDocument DocumentOf(string presetId) {
			// Inverse of PresetIdOf; the document returned may be null or already closed, so
			// callers check it.
			if(presetId == StringTable.GetString2406())
				return manage;
			else if(presetId == StringTable.GetString2258())
				return settings;
			else if(presetId == StringTable.GetString2381())
				return speedDial;
			else
				return null;
		}

		// Writes the current session: every module tab (including those Claude opened), the
		// built-in tabs, which one is active, and the dock layout.
		public void SaveSession() {
			SessionData session = new SessionData{Monitor = CurrentMonitor()};
			foreach(BaseDocument page in tabbed.Documents) {
				string preset = PresetIdOf(page);
				// Built-in tabs are saved by id only, with no state.
				if(preset != null)
					session.Tabs.Add(new SessionTab{Id = preset, Kind = preset});
				else {
					OpenDocumentEntry module = ModuleFor(page);
					if(module != null) {
						IDocumentSession restore = module.Content as IDocumentSession;
						// Content implementing IDocumentSession can opt out with RestoreOnStart
						// false; every other module tab is saved.
						if(restore == null || restore.RestoreOnStart) {
							SessionTab tab = new SessionTab{Id = module.TabId, Kind = StringTable.GetString2380(), ModuleId = module.Module.Id, OpenedByClaude = module.OpenedByAssistant, Arguments = module.Arguments};
							// A connection lookup that throws just leaves the tab without a
							// connection id.
							try {
								if(module.Content.Connection != null)
									tab.ConnectionId = new Nullable<Guid>(module.Content.Connection.ConnectionId);
							}
							catch(Exception) {
							}
							try {
								// State bytes are stored as Base64; null or empty state is not
								// stored, and a failing SaveState is logged while the tab itself
								// is still saved.
								byte[] state = module.Content.SaveState();
								if(state != null && state.Length > 0)
									tab.State = Convert.ToBase64String(state);
							}
							catch(Exception error) {
								AppLog.Error(StringTable.CachedString1008(), StringTable.GetString2407() + module.Module.Id + StringTable.GetString2408(), error);
							}
							session.Tabs.Add(tab);
						}
					}
				}
			}
			if(tabbed.ActiveDocument != null) {
				OpenDocumentEntry activeModule = ModuleFor(tabbed.ActiveDocument);
				// Module tabs are identified by their stable TabId, built-in tabs by their preset
				// id.
				session.ActiveTabId = activeModule != null ? activeModule.TabId : PresetIdOf(tabbed.ActiveDocument);
			}
			try {
				using (MemoryStream stream = new MemoryStream()) {
					// The tabbed view's layout is written to XML in memory and kept as UTF-8 text;
					// a failure here keeps the rest of the session.
					tabbed.SaveLayoutToXml(stream);
					session.LayoutXml = Encoding.UTF8.GetString(stream.ToArray());
				}
			}
			catch(Exception error) {
				AppLog.Error(StringTable.CachedString1008(), StringTable.GetString2409(), error);
			}
			SessionStore.Save(AppHost.SessionFile, session);
		}

		// Loads the saved session in two phases. First every tab is re-opened with the same
		// identifier and its saved state. Only after that does the saved dock layout restore: the
		// tabbed view builds its layout from the current set of documents. Finally the saved
		// document is selected again.
		public void RestoreSession() {
			SessionData session = SessionStore.Load(AppHost.SessionFile);
			if(session == null || session.Tabs.Count == 0)
				return;
			ProjectsAdapter connections = new ProjectsAdapter(AppHost.Hub);
			int opened = 0;
			// Each tab is restored inside its own try, so one broken tab does not stop the rest.
			foreach(SessionTab tab in session.Tabs) {
				try {
					if(tab.Kind == StringTable.GetString2406()) {
						OpenProjectManager();
						opened++;
						continue;
					}
					if(tab.Kind == StringTable.GetString2258()) {
						OpenSettings();
						opened++;
						continue;
					}
					if(tab.Kind == StringTable.GetString2381()) {
						OpenSpeedDial();
						opened++;
						continue;
					}
					ModuleInfo info = AppHost.ModuleManager.EnsureLoaded(tab.ModuleId);
					// Tabs whose module is missing or failed to load are skipped.
					if(info == null || info.State != ModuleState.Loaded)
						continue;
					ConnectionRef connection = null;
					// A tab saved with a connection that no longer exists is skipped; one saved
					// without a connection opens without one, or with the active connection for a
					// connection-scoped module, as OpenDocumentCore decides.
					if(tab.ConnectionId.HasValue) {
						connection = connections.Find(tab.ConnectionId.Value);
						if(connection == null)
							continue;
					}
					// Arguments were saved as strings and come back as strings.
					OpenRequest request = new OpenRequest{Connection = connection, OpenedBy = tab.OpenedByClaude ? OpenedBy.Claude : OpenedBy.User};
					if(tab.Arguments != null) {
						foreach (KeyValuePair<string, string> entry in tab.Arguments)
							request.Arguments[entry.Key] = entry.Value;
					}
					// Passing the saved id keeps it as TabId and skips offering the request to an
					// already open document.
					IModuleDocument document = OpenDocumentCore(info, request, tab.Id);
					if(document == null)
						continue;
					opened++;
					if(!string.IsNullOrEmpty(tab.State)) {
						try {
							document.RestoreState(Convert.FromBase64String(tab.State));
						}
						catch(Exception error) {
							AppLog.Error(StringTable.CachedString1008(), StringTable.GetString2410() + info.Id + StringTable.StringEntry603(), error);
						}
					}
				}
				catch(Exception error) {
					AppLog.Error(StringTable.CachedString1008(), StringTable.GetString2411(), error);
				}
			}
			// Layout restoring is skipped entirely when no tab reopened or no layout was saved.
			if(opened > 0 && !string.IsNullOrEmpty(session.LayoutXml)) {
				try {
					using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(session.LayoutXml))) {
						tabbed.RestoreLayoutFromXml(stream);
					}
				}
				catch(Exception error) {
					AppLog.Error(StringTable.CachedString1008(), StringTable.GetString2412(), error);
				}
			}
			// The saved active id is tried as a preset first, then as a module tab id, and is
			// activated only if that document is still open.
			if(!string.IsNullOrEmpty(session.ActiveTabId)) {
				BaseDocument target = DocumentOf(session.ActiveTabId);
				if(target == null) {
					target = managed.Where(item => item.TabId == session.ActiveTabId).Select(item => item.Tab).FirstOrDefault();
				}
				if(target != null && tabbed.Documents.Contains(target))
					tabbed.Controller.Activate(target);
			}
		}

		private void RestoreOnShown(object sender, EventArgs e) {
			// The session is restored when there is no hub or the general setting allows it, and
			// only when a session file path is set.
			if((AppHost.Hub == null || HostSettings.ServiceFor(AppHost.Hub, StringTable.StringEntry665(), HostSettings.GeneralDefinition(null, null, null, null)).Get<bool>(StringTable.StringEntry654(), null)) && !string.IsNullOrEmpty(AppHost.SessionFile))
				RestoreSession();
			// Speed dial opens at startup when configured, without taking activation away from the
			// tab that was active before.
			if(AppHost.Hub != null && new SpeedDialSettings(AppHost.Hub).OpenAtStartup) {
				if(speedDial == null || !tabbed.Documents.Contains(speedDial)) {
					BaseDocument before = tabbed.ActiveDocument;
					OpenSpeedDial();
					if(before != null && tabbed.Documents.Contains(before))
						tabbed.Controller.Activate(before);
				}
			}
		}

		// Drops the persisted dock layout and rebuilds the window's default arrangement, through
		// whichever reset method the tabbed view's controller offers.
		public void ResetLayout() {
			object controller = tabbed.Controller;
			// Each name is looked up as a public parameterless instance method; a missing one is
			// skipped, and if both exist both run in this order.
			foreach(string method in new string[]{StringTable.GetString2413(), StringTable.GetString2414()}) {
				try {
					MethodInfo reset = controller.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
					if(reset != null)
						reset.Invoke(controller, null);
				}
				catch(Exception error) {
					AppLog.Warn(StringTable.CachedString1055(), StringTable.GetString2415() + method + StringTable.GetString2294() + error.Message);
				}
			}
		}

		//------------------------------------------------------------------
		// Command palette and shortcuts
		//------------------------------------------------------------------

		// Builds every entry the palette can run.
		public List<PaletteItem> BuildPaletteItems() {
			List<PaletteItem> items = new List<PaletteItem>();
			OpenDocumentEntry frame = ActiveEntry;
			// Launcher entries of modules that show in the palette, flattened out of their groups.
			foreach(LauncherEntry launcher in LauncherEntry.Flatten(AppHost.ModuleManager.GetLauncherItems().Where(item => item.Module.Manifest.ShowInPalette))) {
				items.Add(new PaletteItem{Group = StringTable.Text80(), Text = StringTable.GetString2368() + (launcher.GroupText != null ? launcher.GroupText + StringTable.Text164() : string.Empty) + launcher.Text, Detail = launcher.Module.DisplayName, Icon = launcher.Icon, Execute = () => RunEntryAction(launcher.Module, launcher.Action)});
			}
			ProjectService projectService = AppHost.Projects;
			// One item per connection of each available project; choosing it makes that connection
			// active, and the current one gets an extra suffix in its text.
			foreach(LoadedProject project in projectService.Projects.Where(item => item.IsAvailable)) {
				foreach(ConnectionInfo connection in project.Info.Connections) {
					ProjectInfo info = project.Info;
					bool active = projectService.ActiveConnection == connection;
					items.Add(new PaletteItem{Group = StringTable.Text135(), Text = info.Name + StringTable.Text164() + connection.Name + (active ? StringTable.GetString2416() : string.Empty), Detail = ConnectionTypeNames.Short(connection.Type) + StringTable.Text139() + ConnectionTypeNames.Badge(connection.Environment), Icon = SvgIcons.ColorSwatch(EnvironmentColors.Parse(connection.Color, AccentColor)), Execute = () => projectService.SetActive(info, connection)});
				}
			}
			items.Add(new PaletteItem{Group = StringTable.CachedString1049(), Text = StringTable.GetString2417(), Detail = StringTable.GetString1417(), Icon = SvgIcons.EmptyStatus(), Execute = OpenSpeedDial});
			items.Add(new PaletteItem{Group = StringTable.CachedString1049(), Text = StringTable.GetString2418(), Detail = StringTable.GetString1417(), Icon = SvgIcons.SpinnerIcon(), Execute = OpenSettings});
			items.Add(new PaletteItem{Group = StringTable.CachedString1049(), Text = StringTable.GetString2419(), Detail = StringTable.GetString1417(), Icon = SvgIcons.ColorOutline(AccentColor), Execute = OpenProjectManager});
			items.Add(new PaletteItem{Group = StringTable.CachedString1049(), Text = StringTable.GetString2420(), Detail = StringTable.GetString1417(), Icon = SvgIcons.ColorOutline(AccentColor), Execute = delegate {
				ProjectUi.NewProjectWithConnection(this, projectService);
			}});
			// New connection needs an active project; otherwise an info message is shown.
			items.Add(new PaletteItem{Group = StringTable.CachedString1049(), Text = StringTable.GetString2421(), Detail = StringTable.GetString1417(), Icon = SvgIcons.ColorOutline(AccentColor), Execute = delegate {
				if(projectService.ActiveProject != null) {
					ProjectUi.NewConnection(this, projectService, projectService.ActiveProject);
					return;
				}
				ShowMessage(StringTable.GetString2432(), MessageKind.Info);
			}});
			items.Add(new PaletteItem{Group = StringTable.CachedString1049(), Text = StringTable.GetString2422(), Detail = StringTable.GetString1417(), Execute = ResetLayout});
			items.Add(new PaletteItem{Group = StringTable.CachedString1049(), Text = StringTable.GetString2423(), Detail = StringTable.GetString1417(), Execute = ToggleAssistant});
			items.Add(new PaletteItem{Group = StringTable.CachedString1049(), Text = StringTable.GetString2424(), Detail = StringTable.GetString1417(), Execute = () => ShowReportDialog(ReportKind.Bug)});
			items.Add(new PaletteItem{Group = StringTable.CachedString1049(), Text = StringTable.GetString2425(), Detail = StringTable.GetString1417(), Execute = () => ShowReportDialog(ReportKind.Feedback)});
			items.Add(new PaletteItem{Group = StringTable.CachedString1049(), Text = StringTable.CachedString801(), Detail = StringTable.GetString1417(), Execute = ShowAbout});
			// Module commands: module-scoped ones appear only while the active tab belongs to that
			// module, and any whose availability check fails or throws are left out.
			foreach(HostCommand command in AppHost.ModuleManager.GetCommands().Where(item => item.Module.Manifest.ShowInPalette)) {
				if(command.Command.Scope == CommandScope.Module && (frame == null || frame.Module != command.Module))
					continue;
				if(!CommandAvailable(command))
					continue;
				items.Add(new PaletteItem{Group = StringTable.CachedString1049(), Text = command.Command.Text, Detail = command.Module.DisplayName, Shortcut = GetShortcutText(command), Icon = command.Command.Icon ?? command.Module.Icon, Execute = () => AppHost.CommandRunner.Execute(command, CommandFor(command.Module))});
			}
			return items;
		}

		public void OpenCommandPalette() {
			// When an override is set, the built-in palette is never built.
			if(CommandPaletteOverride != null) {
				CommandPaletteOverride();
				return;
			}
			using (CommandPaletteForm form = new CommandPaletteForm(BuildPaletteItems())) {
				// Centred horizontally, 44 pixels below the window top: with a 1200-wide window
				// and a 600-wide palette it sits 300 pixels in.
				form.Location = new Point(Left + Math.Max(0, (Width - form.Width) / 2), Top + 44);
				if(form.ShowDialog(this) != DialogResult.OK || form.Chosen == null)
					return;
				PaletteItem chosen = form.Chosen;
				// The choice runs through Post after the dialog is gone, and an error shows as a
				// message instead of escaping.
				Post(() => {
					try {
						if(chosen.Execute != null)
							chosen.Execute();
					}
					catch(Exception error) {
						AppLog.Error(StringTable.CachedString1055(), string.Concat(StringTable.GetString2630(), chosen.Text, StringTable.GetString2631()), error);
						ShowMessage(string.Concat(StringTable.GetString2632(), (error.InnerException ?? error).Message), MessageKind.Error);
					}
				});
			}
		}

		// The search box in the title bar only opens the palette.
		private void RunBarCommand(object sender, ItemCancelEventArgs e) {
			// Cancelling ShowingEditor keeps the search box from ever taking typed input.
			e.Cancel = true;
			OpenCommandPalette();
		}

		private Action BuiltinAction(string id) {
			// Ids that match neither built-in fall back to the command palette.
			if(id == StringTable.GetString2426())
				return ToggleAssistant;
			else if(id == StringTable.GetString2427())
				return NewAssistantConversation;
			else
				return OpenCommandPalette;
		}

		internal ShortcutResolver ShortcutResolverAccess {
			get { return resolver; }
		}

		// Rebuilds the chord map from the shell's fixed shortcuts and every module's commands.
		private void RefreshShortcuts() {
			List<ShortcutBinding> bindings = new List<ShortcutBinding>();
			foreach(string[] preset in DefaultShortcuts) {
				Keys[] sequence;
				// A fixed chord that fails to parse is skipped without a warning, unlike module
				// chords below.
				if(ShortcutParser.TryParseChord(preset[1], out sequence))
					bindings.Add(new ShortcutBinding{Id = preset[0], Sequence = sequence, Tag = BuiltinAction(preset[0])});
			}
			foreach(HostCommand command in AppHost.ModuleManager.GetCommands()) {
				string trigger = GetShortcutText(command);
				if(string.IsNullOrWhiteSpace(trigger))
					continue;
				Keys[] keys;
				if(!ShortcutParser.TryParseChord(trigger, out keys)) {
					AppLog.Warn(StringTable.CachedString1055(), StringTable.GetString2360() + command.FullId + StringTable.GetString2428() + trigger + StringTable.CachedString1081());
					continue;
				}
				// Global commands get no scope key; the rest are scoped to their module and count
				// as available only when CanRunInActiveTab allows.
				bindings.Add(new ShortcutBinding{Id = command.FullId, Sequence = keys, Tag = command, ScopeKey = command.Command.Scope == CommandScope.Global ? null : command.Module.Id, IsAvailable = () => CanRunInActiveTab(command)});
			}
			// The resolver reports conflicts as warnings, which are logged one by one.
			resolver.SetBindings(bindings);
			foreach(string problem in resolver.Warnings)
				AppLog.Warn(StringTable.CachedString1055(), problem);
		}

		internal static string GetShortcutText(HostCommand command) {
			// A user override from the key-binding store wins over the command's default; without
			// the store the default, or an empty string, is used.
			if(AppHost.KeyBindings != null)
				return AppHost.KeyBindings.Effective(command.FullId, command.Command.Shortcut);
			return command.Command.Shortcut ?? string.Empty;
		}

		// Every command with its default binding, for the settings editor.
		internal static IList<KeyBindingCommand> GetKeyBindingCommands() {
			// Default is the command's own shortcut, ignoring any user override, so the editor can
			// offer a reset.
			return AppHost.ModuleManager.GetCommands().Select(command => new KeyBindingCommand{FullId = command.FullId, ModuleId = command.Module.Id, Global = command.Command.Scope == CommandScope.Global, Default = command.Command.Shortcut ?? string.Empty}).ToList();
		}

		private bool CanRunInActiveTab(HostCommand command) {
			OpenDocumentEntry document = ActiveEntry;
			// Module-scoped commands need their module's document to be the active tab; global
			// ones only need their availability check.
			if(command.Command.Scope == CommandScope.Module && (document == null || document.Module != command.Module))
				return false;
			return CommandAvailable(command);
		}

		// Processed before the children, so chords reach the resolver first.
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
			return HandleKeyPress(keyData) ? true : base.ProcessCmdKey(ref msg, keyData);
		}

		internal bool HandleKeyPress(Keys keys) {
			// Every key goes through the resolver first; a true result swallows the key.
			return ApplyResolution(resolver.Press(keys));
		}

		private bool ApplyResolution(KeyResolution result) {
			switch(result.Outcome) {
				// Pending restarts the timeout so each further key of a chord gets the full
				// window.
				case KeyOutcome.Pending:
					keyTimeout.Stop();
					keyTimeout.Start();
					return true;
				case KeyOutcome.Run:
					keyTimeout.Stop();
					// Module commands do not fire while the assistant panel has focus; returning
					// false lets the key reach the panel's own controls.
					if(IsAssistantPanelFocused() && ScopesToModule(result.Binding))
						return false;
					FireBinding(result.Binding);
					return true;
				case KeyOutcome.OpenPalette:
					keyTimeout.Stop();
					OpenCommandPalette();
					return true;
				case KeyOutcome.Cancelled:
					keyTimeout.Stop();
					return true;
				// Unmatched keys return false and go on to normal handling.
				default:
					return false;
			}
		}

		// A prefix that goes quiet is handed back to the resolver as a timeout.
		private void KeyTimedOut(object sender, EventArgs e) {
			// Stops the timer first so a timeout is handled once; whatever the resolver answers
			// goes through the same outcome handling.
			keyTimeout.Stop();
			ApplyResolution(resolver.Timeout());
		}

		internal void TimeoutChord() {
			// Lets callers force the timeout path without waiting for the timer.
			KeyTimedOut(keyTimeout, EventArgs.Empty);
		}

		internal bool IsChordPending {
			get {
				return keyTimeout.Enabled;
			}
		}

		private static bool ScopesToModule(ShortcutBinding binding) {
			// Only HostCommand tags can be module-scoped; fixed shortcuts carry an Action and
			// never count.
			HostCommand command = binding == null ? null : binding.Tag as HostCommand;
			return command != null && command.Command.Scope == CommandScope.Module;
		}

		// Whether keyboard focus is inside the assistant panel. The walk follows ActiveControl:
		// ContainsFocus alone can miss a textbox nested inside.
		internal bool IsAssistantPanelFocused() {
			if(assistantPanel == null || !assistantPanel.Visible)
				return false;
			if(assistantPanel.ContainsFocus)
				return true;
			Control candidate = this;
			// Follows ActiveControl down nested containers to the innermost focused control, then
			// walks its parents looking for the panel.
			while(candidate is ContainerControl && ((ContainerControl)candidate).ActiveControl != null)
				candidate = ((ContainerControl)candidate).ActiveControl;
			for(Control walk = candidate; walk != null; walk = walk.Parent) {
				if(walk == assistantPanel)
					return true;
			}
			return false;
		}

		private void FireBinding(ShortcutBinding binding) {
			// Fixed shortcuts carry an Action tag, module shortcuts a HostCommand.
			Action runAction = binding.Tag as Action;
			if(runAction != null) {
				runAction();
				return;
			}
			HostCommand command = binding.Tag as HostCommand;
			if(command != null)
				TryRunShortcut(command);
		}

		public bool TryRunShortcut(HostCommand command) {
			// Checked again at run time, so a command whose tab or availability changed meanwhile
			// returns false.
			if(!CanRunInActiveTab(command))
				return false;
			return AppHost.CommandRunner.Execute(command, CommandFor(command.Module));
		}

		private CommandContext CommandFor(ModuleInfo module) {
			OpenDocumentEntry document = ActiveEntry;
			ProjectsAdapter projects = new ProjectsAdapter(AppHost.Hub);
			// The active document's connection wins over the active project connection; services
			// come from the command's own module.
			return new CommandContext{Document = document != null ? document.Content : null, Connection = document != null && document.Content.Connection != null ? document.Content.Connection : projects.ActiveConnection, Services = module.Services};
		}

		private bool CommandAvailable(HostCommand command) {
			try {
				// No availability check means available; a check that throws is logged and counts
				// as unavailable.
				return command.Command.IsAvailable == null || command.Command.IsAvailable(CommandFor(command.Module));
			}
			catch(Exception error) {
				AppLog.Error(StringTable.CachedString1055(), StringTable.GetString2429() + command.FullId + StringTable.StringEntry603(), error);
				return false;
			}
		}

		private int CollapsedWidth {
			// 28 logical units scaled to the form's DPI: 28 pixels at 96 DPI, 42 at 144.
			get { return LogicalToDeviceUnits(collapsedDip); }
		}

		private int ExpandedWidth {
			// 360 pixels at 96 DPI, 540 at 144.
			get { return LogicalToDeviceUnits(expandedDip); }
		}

		private static Color AccentColor {
			get { return SvgIcons.AccentColor; }
		}

		//------------------------------------------------------------------
		// Theming and connection changes.
		//------------------------------------------------------------------
		private void KeyBindingsChanged(object sender, EventArgs e) {
			if(!IsDisposed)
				RefreshShortcuts();
		}

		private void ThemeChanged(object sender, EventArgs e) {
			Configuration configuration = AppHost.Configuration;
			// Stores the new palette and skin in the configuration, then saves it and publishes a
			// skin-changed event to modules.
			configuration.Palette = UserLookAndFeel.Default.ActiveSvgPaletteName;
			configuration.Style = UserLookAndFeel.Default.SkinName;
			ApplyThemeCaptions();
			// Captions are applied now and once more after queued messages run, together with the
			// icon recolouring.
			Post(ApplyThemeCaptions);
			Post(RecolorDocuments);
			AppHost.SaveSettings(configuration);
			AppHost.Hub.Events.Publish(new SkinChangedEvent{SkinName = configuration.Style, PaletteName = configuration.Palette});
		}

		internal void ApplyThemeCaptions() {
			string value = UserLookAndFeel.Default.SkinName;
			string accent = UserLookAndFeel.Default.ActiveSvgPaletteName;
			skinDropDown.Caption = StringTable.StringEntry624();
			skinDropDown.Hint = StringTable.GetString2430() + value;
			// The status caption shows the skin name and, when one is set, the palette name.
			skinStatusItem.Caption = StringTable.GetString2430() + value + (string.IsNullOrEmpty(accent) ? string.Empty : StringTable.Text139() + accent);
		}

		private void ActiveProjectChanged(object sender, EventArgs e) {
			RefreshConnectionDisplay();
			RefreshEntries();
			// Modules hear the new active connection only after the shell's own display and
			// entries are updated.
			AppHost.Hub.Events.Publish(new ActiveConnectionChangedEvent{Connection = new ProjectsAdapter(AppHost.Hub).ActiveConnection});
		}

		private void ProjectsChanged(object sender, EventArgs e) {
			// A project edit can rename, recolour or delete connections, so open documents are
			// resynced and tooltips rebuilt.
			RefreshConnectionDisplay();
			SyncDocumentConnections();
			RefreshTooltips();
		}

		//------------------------------------------------------------------
		// Window chrome: Claude rail
		//------------------------------------------------------------------
		private void AssistantButtonClick(object sender, ItemClickEventArgs e) {
			ToggleAssistant();
		}

		private void SidePanelClick(object sender, EventArgs e) {
			ToggleAssistant();
		}

		private void ToggleAssistant() {
			// Decides from the current width, with the same 2-pixel slack as IsAssistantExpanded.
			bool expand = sidePanel.Width <= CollapsedWidth + 2;
			sidePanel.Width = expand ? ExpandedWidth : CollapsedWidth;
			assistantPanel.Visible = expand;
			// SyncChrome must follow the visibility change, since it picks the border from
			// assistantPanel.Visible.
			SyncChrome();
			if(expand)
				assistantPanel.Activate();
			// Rewires the context subscription for the new state.
			RefreshAssistantLinkBinding();
		}

		private void RenderVertical(object sender, PaintEventArgs e) {
			using (Font font = new Font(StringTable.Text136(), 9f))
			using (SolidBrush mark = new SolidBrush(Color.FromArgb(194, 94, 26))) {
				StringFormat format = new StringFormat();
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Center;
				using (StringFormat alignment = format) {
					GraphicsState state = e.Graphics.Save();
					// The origin moves to the centre of the collapsed rail and the text is rotated
					// 90 degrees so it runs top to bottom; the saved graphics state is restored
					// afterwards.
					e.Graphics.TranslateTransform(CollapsedWidth / 2f, sidePanel.Height / 2f);
					e.Graphics.RotateTransform(90f);
					e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
					e.Graphics.DrawString(StringTable.GetString2431(), font, mark, PointF.Empty, alignment);
					e.Graphics.Restore(state);
				}
			}
		}

		// Tints the tab header with the connection colour: a light wash on inactive tabs and a
		// stripe along the top, thicker on the active one.
		private void HeaderDrawn(object sender, TabHeaderCustomDrawEventArgs e) {
			// Default drawing runs first and the tint goes on top; Handled stops a second default
			// draw.
			e.DefaultDraw();
			BaseDocument owner = PageOwner(e.TabHeaderInfo.Page);
			Color accent;
			if(owner != null && tabAccent.TryGetValue(owner, out accent)) {
				Rectangle border = e.Bounds;
				bool active = owner == tabbed.ActiveDocument;
				if(!active) {
					// Alpha 28 out of 255, roughly an 11 percent wash of the accent.
					using(SolidBrush mix = new SolidBrush(Color.FromArgb(28, accent)))
						e.Graphics.FillRectangle(mix, border);
				}
				// The stripe is 3 pixels high on the active tab and 2 on the others.
				using(SolidBrush bar = new SolidBrush(accent))
					e.Graphics.FillRectangle(bar, border.Left, border.Top, border.Width, active ? 3 : 2);
			}
			e.Handled = true;
		}

		//------------------------------------------------------------------
		// Connection picker
		//------------------------------------------------------------------
		private void ConnectionPopupOpening(object sender, CancelEventArgs e) {
			// The picker is reloaded on every opening, so it shows the current projects and
			// connections.
			projectPicker.Reload(AppHost.Projects);
		}

		private void Picked(object sender, ProjectPickerControl.ConnectionChosenEventArgs e) {
			connectionPopup.HidePopup();
			// A null connection from the picker clears the active connection.
			if(e.Connection == null) {
				AppHost.Projects.ClearActiveConnection(true);
				return;
			}
			AppHost.Projects.SetActive(e.Project, e.Connection);
		}

		private void PickerChoice(object sender, ProjectPickerControl.PickerActionEventArgs e) {
			connectionPopup.HidePopup();
			ProjectService service = AppHost.Projects;
			switch (e.Action) {
				case ProjectPickerControl.PickerAction.NewProject:
					ProjectUi.NewProjectWithConnection(this, service);
					break;
				case ProjectPickerControl.PickerAction.NewConnection:
					ProjectInfo project = service.ActiveProject;
					// New connection needs an active project; otherwise a warning toast is shown.
					if(project == null) {
						Toasts.Warning(this, StringTable.GetString2432(), StringTable.GetString1175());
						break;
					}
					ProjectUi.NewConnection(this, service, project);
					break;
				case ProjectPickerControl.PickerAction.Manage:
					OpenProjectManager();
					break;
				case ProjectPickerControl.PickerAction.RefreshObjects:
					RefreshActiveObjects();
					break;
				default:
					break;
			}
		}

		internal Task RefreshActiveObjects() {
			ProjectService service = AppHost.Projects;
			ConnectionRef reference = ConnectionRefFactory.Create(service, service.ActiveProject, service.ActiveConnection);
			// Without an active connection a warning is shown and an already completed task is
			// returned.
			if(reference == null) {
				Toasts.Warning(this, StringTable.GetString2433(), StringTable.GetString1188());
				return Task.FromResult(0);
			}
			return RefreshObjectsFor(reference);
		}

		internal Task RefreshObjectsFor(ConnectionRef connection) {
			if(connection == null)
				return Task.FromResult(0);
			// Connection types without a provider are refused with a warning, also as a completed
			// task.
			if(!AppHost.ProviderCatalog.Has(connection.Type)) {
				Toasts.Warning(this, ConnectionTypeNames.Display(connection.Type) + StringTable.GetString2434(), StringTable.GetString1188());
				return Task.FromResult(0);
			}
			return PerformRefresh(connection);
		}

		private async Task PerformRefresh(ConnectionRef connection) {
			await AppHost.Metadata.RefreshAsync(connection);
		}

		/// <summary>
		/// async void, so nothing awaits it: errors are caught here, and an unhandled intent that
		/// carries a message shows it as info.
		/// </summary>
		private async void RunIntent(Intent intent) {
			try {
				IntentResult result = await new NavigationService(AppHost.Hub).RequestAsync(intent);
				if(!result.Handled && !string.IsNullOrEmpty(result.Message))
					ShowMessage(result.Message, MessageKind.Info);
			}
			catch(Exception error) {
				AppLog.Error(StringTable.CachedString1055(), StringTable.GetString2634(), error);
				ShowMessage(string.Concat(StringTable.StringEntry604(), (error.InnerException ?? error).Message), MessageKind.Error);
			}
		}

		//------------------------------------------------------------------
		// Toolbar buttons
		//------------------------------------------------------------------
		private void SettingsButtonClick(object sender, ItemClickEventArgs e) {
			OpenSettings();
		}

		private void ReportBugClick(object sender, ItemClickEventArgs e) {
			ShowReportDialog(ReportKind.Bug);
		}

		private void FeedbackClick(object sender, ItemClickEventArgs e) {
			ShowReportDialog(ReportKind.Feedback);
		}

		private void AboutClick(object sender, ItemClickEventArgs e) {
			ShowAbout();
		}

		internal void ShowReportDialog(ReportKind kind) {
			try {
				// The dialog is disposed on return; an exception while showing it is logged and
				// shown as an error message.
				using (ReportDialog dialog = new ReportDialog(kind, null, ReportTransport)) {
					dialog.ShowDialog(this);
				}
			}
			catch(Exception error) {
				AppLog.Error(StringTable.CachedString1055(), StringTable.GetString2435(), error);
				ShowMessage(StringTable.Text52() + error.Message, MessageKind.Error);
			}
		}

		internal BarItem HelpButtonAccess {
			get { return helpButton; }
		}

		internal BarItem ReportBugButtonAccess {
			get { return reportBugButton; }
		}

		internal BarItem FeedbackButtonAccess {
			get { return feedbackButton; }
		}

		private void SpeedDialButtonClick(object sender, ItemClickEventArgs e) {
			OpenSpeedDial();
		}

		private void LauncherPopupOpening(object sender, CancelEventArgs e) {
			// Refilled on every opening, so it reflects the modules loaded now; the popup takes
			// the size the control asks for.
			List<LauncherEntry> entries = LauncherEntry.Flatten(AppHost.ModuleManager.GetLauncherItems());
			launcherPopup.Size = launcherControl.Fill(entries);
		}

		private void LauncherEntryChosen(object sender, LauncherEntry entry) {
			// The popup is hidden before the action runs, so a dialog the action opens is not
			// covered by it.
			launcherPopup.HidePopup();
			RunEntryAction(entry.Module, entry.Action);
		}

		//------------------------------------------------------------------
		// Document lifecycle
		//------------------------------------------------------------------
		private void OnDocumentClosing(object sender, DocumentCancelEventArgs e) {
			// Preset tabs close without asking anyone.
			OpenDocumentEntry document = ModuleFor(e.Document);
			if(document == null)
				return;
			bool outcome = true;
			try {
				// A CanClose that throws is logged and the close goes ahead.
				outcome = document.Content.CanClose(closeReason);
			}
			catch(Exception error) {
				AppLog.Error(StringTable.CachedString1055(), StringTable.GetString2436() + document.Module.Id + StringTable.GetString2437(), error);
			}
			if(!outcome)
				e.Cancel = true;
		}

		private void OnDocumentClosed(object sender, DocumentEventArgs e) {
			// The accent is dropped for every closed document, presets included.
			tabAccent.Remove(e.Document);
			OpenDocumentEntry document = ModuleFor(e.Document);
			if(document == null)
				return;
			managed.Remove(document);
			// Removes the handler stored at open time before the content is disposed.
			document.Content.StatusChanged -= document.StatusHandler;
			try {
				document.Content.Dispose();
			}
			catch(Exception error) {
				AppLog.Error(StringTable.CachedString1055(), StringTable.GetString2438() + document.Module.Id + StringTable.StringEntry603(), error);
			}
			// Status and entry visibility refresh after pending messages run.
			Post(RefreshStatusAndEntries);
		}

		private void OnDocumentActivated(object sender, DocumentEventArgs e) {
			OpenDocumentEntry document = ModuleFor(e.Document);
			if(document != null)
				SafeCall(document, StringTable.GetString2439(), () => document.Content.Activated());
			RefreshAssistantContext();
			UpdateStatus();
			RefreshEntries();
			if(e.Document == null)
				return;
			// settledDocument moves on every activation, so a pending focus attempt for the
			// previous document gives up.
			settledDocument = e.Document;
			// Re-activating the document that already got focus does not move focus again.
			if(e.Document == mdiPage)
				return;
			mdiPage = e.Document;
			Control control = e.Document.Control;
			BaseDocument captureTarget = e.Document;
			// The focus move is queued with Post so it runs after the activation finishes.
			Post(() => FocusInto(control, captureTarget));
		}

		private void FocusDocument(BaseDocument document) {
			// Unlike activation, this always queues a focus move, even for the document already
			// recorded.
			if(document == null)
				return;
			mdiPage = document;
			settledDocument = document;
			Control control = document.Control;
			Post(() => FocusInto(control, document));
		}

		// Moves keyboard focus into the just-shown control, so the user can work without
		// clicking first. A control that is not visible yet is retried a few times; a document
		// that is no longer the settled one is left alone.
		private void FocusInto(Control control, BaseDocument document, int attempt = 0) {
			try {
				// Stops when the control is gone or another document has become the settled one.
				if(control == null || control.IsDisposed || document != settledDocument)
					return;
				if(!control.Visible) {
					// A hidden control is retried every 60 ms up to 12 times, so about 720 ms at
					// most; each retry uses a one-shot timer that disposes itself.
					if(attempt < 12) {
						System.Windows.Forms.Timer retryTimer = new System.Windows.Forms.Timer{Interval = 60};
						retryTimer.Tick += delegate {
							retryTimer.Stop();
							retryTimer.Dispose();
							FocusInto(control, document, attempt + 1);
						};
						retryTimer.Start();
					}
					return;
				}
				// Focus already inside the control is left where it is.
				if(control.ContainsFocus)
					return;
				ContainerControl container = control as ContainerControl;
				Control cached = container == null ? null : container.ActiveControl;
				// First choice is the control that last had focus inside the container.
				if(cached != null && cached.CanFocus && cached.Visible) {
					cached.Focus();
					return;
				}
				// Next the first tab stop, then any selectable control ignoring tab stops, and
				// finally the control itself.
				if(control.SelectNextControl(null, true, true, true, false))
					return;
				if(control.SelectNextControl(null, true, false, true, false))
					return;
				control.Focus();
			}
			catch(Exception error) {
				AppLog.Warn(StringTable.CachedString1055(), StringTable.GetString2440() + error.Message);
			}
		}

		private void OnDocumentDeactivated(object sender, DocumentEventArgs e) {
			// Clearing mdiPage makes the next activation of this document move focus again.
			if(e.Document == mdiPage)
				mdiPage = null;
			OpenDocumentEntry document = ModuleFor(e.Document);
			if(document != null)
				SafeCall(document, StringTable.GetString2441(), () => document.Content.Deactivated());
		}

		internal IEnumerable<IModuleDocument> ModuleDocuments {
			// A snapshot list, so callers can iterate while documents open or close.
			get { return managed.Select(item => item.Content).ToList(); }
		}

		private void OnShellClosing(object sender, FormClosingEventArgs e) {
			// Documents are asked in list order; the first one that refuses cancels the close and
			// is brought to the front. With SkipCloseChecks nothing is asked.
			foreach(OpenDocumentEntry entry in SkipCloseChecks ? new List<OpenDocumentEntry>() : managed.ToList()) {
				bool canClose = true;
				try {
					// A CanClose that throws is logged and counts as agreeing to close.
					canClose = entry.Content.CanClose(DocumentCloseReason.AppClosing);
				}
				catch(Exception error) {
					AppLog.Error(StringTable.CachedString1055(), StringTable.GetString2436() + entry.Module.Id + StringTable.StringEntry603(), error);
				}
				if(!canClose) {
					e.Cancel = true;
					tabbed.Controller.Activate(entry.Tab);
					return;
				}
			}
			// The session is saved only when the close goes ahead and a session file is
			// configured; e.Cancel may also have been set by another handler.
			if(!e.Cancel && !string.IsNullOrEmpty(AppHost.SessionFile))
				SaveSession();
		}

		private void OnShellClosed(object sender, FormClosedEventArgs e) {
			// Undoes the constructor's subscriptions and the toast fallback first.
			UserLookAndFeel.Default.StyleChanged -= ThemeChanged;
			AppHost.Projects.ActiveChanged -= ActiveProjectChanged;
			AppHost.Projects.Changed -= ProjectsChanged;
			if(Toasts.fallbackForm == this)
				Toasts.fallbackForm = null;
			keyTimeout.Stop();
			// Each module content is disposed with failures logged; then the list is cleared, the
			// assistant detached and stopped, and all modules shut down last.
			foreach(OpenDocumentEntry entry in managed.ToList()) {
				try {
					entry.Content.Dispose();
				}
				catch(Exception error) {
					AppLog.Error(StringTable.CachedString1055(), StringTable.GetString2442(), error);
				}
			}
			managed.Clear();
			DetachAssistant();
			if(AppHost.Assistant != null)
				AppHost.Assistant.Stop();
			AppHost.ModuleManager.ShutdownAll();
		}

		private void DetachKeyBindings(object sender, FormClosedEventArgs e) {
			// Skipped when there is no key-binding store.
			if(AppHost.KeyBindings != null)
				AppHost.KeyBindings.Changed -= KeyBindingsChanged;
		}

		//------------------------------------------------------------------
		// IShellHost
		//------------------------------------------------------------------
		public IModuleDocument OpenDocument(ModuleInfo module, OpenRequest request) {
			// Public opens never carry a saved tab id, so they get a fresh id and may be handled
			// by an already open document.
			return OpenDocumentCore(module, request, null);
		}

		// Opens a module document, or reuses one: single-document modules activate their open
		// tab, and an open document on the same connection may take the request itself. A
		// restored tab passes its saved identifier.
		private IModuleDocument OpenDocumentCore(ModuleInfo module, OpenRequest request, string tabId) {
			// A fresh open of a connection-scoped module without a connection takes the active
			// one, and gives up with a message if there is none.
			if(module.Manifest.Scope == ModuleScope.Connection && request.Connection == null && tabId == null)
				request.Connection = new ProjectsAdapter(AppHost.Hub).ActiveConnection;
			if(module.Manifest.Scope == ModuleScope.Connection && request.Connection == null && tabId == null) {
				ShowMessage(StringTable.Text168() + module.DisplayName + StringTable.GetString2443(), MessageKind.Info);
				return null;
			}
			// Single-document modules reuse their open tab whatever connection the request names.
			if(!module.Module.AllowMultipleDocuments) {
				OpenDocumentEntry existing = managed.FirstOrDefault(item => item.Module == module);
				if(existing != null) {
					tabbed.Controller.Activate(existing.Tab);
					FocusDocument(existing.Tab);
					return existing.Content;
				}
			}
			// Reached by restored tabs as well: a saved tab without a connection also takes the
			// active one and is dropped if none exists.
			if(module.Manifest.Scope == ModuleScope.Connection && request.Connection == null)
				request.Connection = new ProjectsAdapter(AppHost.Hub).ActiveConnection;
			if(module.Manifest.Scope == ModuleScope.Connection && request.Connection == null) {
				ShowMessage(StringTable.Text168() + module.DisplayName + StringTable.GetString2444(), MessageKind.Info);
				return null;
			}
			// Fresh opens with a connection first offer the request to open documents of the same
			// module on an equal connection that implement IDocumentRequestHandler; the first that
			// handles it is activated and returned.
			if(tabId == null && request.Connection != null) {
				foreach(OpenDocumentEntry candidate in managed.Where(item => item.Module == module).ToList()) {
					IDocumentRequestHandler handler = candidate.Content as IDocumentRequestHandler;
					if(handler != null && candidate.Content.Connection != null && candidate.Content.Connection.Equals(request.Connection)) {
						bool handled = false;
						try {
							handled = handler.HandleRequest(request);
						}
						catch(Exception error) {
							AppLog.Error(StringTable.CachedString1055(), StringTable.GetString2445() + module.Id + StringTable.StringEntry603(), error);
						}
						if(handled) {
							tabbed.Controller.Activate(candidate.Tab);
							FocusDocument(candidate.Tab);
							return candidate.Content;
						}
					}
				}
			}
			IModuleDocument document;
			try {
				// Creation errors show the innermost exception message and return null; a null
				// document or one without a view returns null silently.
				document = module.Module.CreateDocument(request);
			}
			catch(Exception error) {
				AppLog.Error(StringTable.CachedString1055(), StringTable.GetString2261() + module.Id + StringTable.GetString2446(), error);
				ShowMessage(StringTable.GetString2332() + module.DisplayName + StringTable.GetString2447() + (error.InnerException ?? error).Message, MessageKind.Error);
				return null;
			}
			if(document == null || document.View == null)
				return null;
			document.View.Dock = DockStyle.Fill;
			// A restored tab keeps its saved id; a new one gets a freshly generated GUID string.
			OpenDocumentEntry entry = new OpenDocumentEntry{Module = module, Content = document, OpenedByAssistant = request.OpenedBy == OpenedBy.Claude, TabId = tabId ?? Guid.NewGuid().ToString(StringTable.Text159())};
			if(request.Arguments != null) {
				foreach(KeyValuePair<string, object> argument in request.Arguments) {
					// Null argument values are skipped and the others stored as strings, which is
					// the form SaveSession persists.
					if(argument.Value != null)
						entry.Arguments[argument.Key] = Convert.ToString(argument.Value);
				}
			}
			// The view's name carries the tab id, so a restored tab gets the same control name it
			// had when the layout was saved.
			document.View.Name = StringTable.GetString2448() + entry.TabId;
			entry.Tab = tabbed.AddDocument(document.View, (string)null);
			// Both updates are queued through Post; the handler is kept on the entry so
			// OnDocumentClosed can unsubscribe it.
			entry.StatusHandler = delegate {
				Post(() => {
					UpdateStatus();
					RefreshTabIfChanged(entry);
				});
			};
			document.StatusChanged += entry.StatusHandler;
			// Added to managed before activation, because the activation handler finds the entry
			// through ModuleFor.
			managed.Add(entry);
			RefreshTab(entry);
			tabbed.Controller.Activate(entry.Tab);
			FocusDocument(entry.Tab);
			return document;
		}

		internal IModuleDocument OpenModuleDocument(ModuleInfo module, ConnectionRef connection) {
			ModuleInfo loaded = AppHost.ModuleManager.EnsureLoaded(module.Id);
			// Loads the module on demand; a missing or failed module shows an error with its error
			// text when there is one.
			if(loaded == null || loaded.State != ModuleState.Loaded) {
				ShowMessage(StringTable.GetString2332() + module.DisplayName + StringTable.GetString2449() + (loaded != null && !string.IsNullOrEmpty(loaded.Error) ? StringTable.Text9() + loaded.Error : StringTable.Text306()), MessageKind.Error);
				return null;
			}
			return OpenDocument(loaded, new OpenRequest{Connection = connection, OpenedBy = OpenedBy.User});
		}

		internal void ImportProject() {
			OpenProjectManager();
			// Import runs on the project manager control once it is open; nothing happens if the
			// document holds another control.
			ProjectManagerControl control = manage != null ? manage.Control as ProjectManagerControl : null;
			if(control != null)
				control.ImportProject();
		}

		public void SetDocumentConnection(IModuleDocument document, ConnectionRef connection) {
			// Ignored for documents this shell did not open.
			OpenDocumentEntry entry = managed.FirstOrDefault(item => item.Content == document);
			if(entry == null)
				return;
			SafeCall(entry, StringTable.GetString2450(), () => entry.Content.OnConnectionChanged(connection));
			RefreshTab(entry);
			UpdateStatus();
		}

		public ConnectionRef PickConnection() {
			ProjectsAdapter projects = new ProjectsAdapter(AppHost.Hub);
			using (PickConnectionDialog dialog = new PickConnectionDialog(projects.GetConnections(), projects.ActiveConnection)) {
				// Returns null when the dialog is cancelled.
				return dialog.ShowDialog(this) == DialogResult.OK ? dialog.Selected : null;
			}
		}

		public HostIntentHandler ChooseIntentHandler(string intentText, IList<HostIntentHandler> handlers, out bool remember) {
			// remember stays false unless the user confirms; the remember option is hidden when
			// the setting is off.
			remember = false;
			using (OpenWithDialog dialog = new OpenWithDialog(intentText, handlers)) {
				if(!HostSettings.RememberOpenWith(AppHost.Hub))
					dialog.HideRemember();
				if(dialog.ShowDialog(this) != DialogResult.OK)
					return null;
				remember = dialog.Remember;
				return dialog.Selected;
			}
		}

		public bool ConfirmChange(string title, string details, bool isRisky) {
			// Risky changes get a warning icon with No as the default button; others a question
			// icon with Yes as the default.
			return DevExpress.XtraEditors.XtraMessageBox.Show(this, details + StringTable.GetString2451(), StringTable.GetString2452() + title, MessageBoxButtons.YesNo, isRisky ? MessageBoxIcon.Warning : MessageBoxIcon.Question, isRisky ? MessageBoxDefaultButton.Button2 : MessageBoxDefaultButton.Button1) == DialogResult.Yes;
		}

		public void ShowMessage(string text, MessageKind kind) {
			// Error and warning have their own toast kinds; every other kind shows as info.
			if(kind == MessageKind.Error) {
				Toasts.Error(this, text, StringTable.GetString2453());
				return;
			}
			if(kind == MessageKind.Warning) {
				Toasts.Warning(this, text, StringTable.GetString2454());
				return;
			}
			Toasts.Info(this, text, StringTable.Text74());
		}

		public void ShowToast(string text) {
			Toasts.Info(this, text, StringTable.Text74());
		}

		public void AskToast(string title, string text, Action onYes) {
			Toasts.Ask(this, title, text, onYes);
		}

		public Task RefreshObjects(ConnectionRef connection) {
			return RefreshObjectsFor(connection);
		}

		public void ShowConnectionNotes(ConnectionRef connection) {
			if(connection == null || AppHost.Projects == null)
				return;
			LoadedProject project = AppHost.Projects.Projects.FirstOrDefault(item => item.Info != null && item.Info.Id == connection.ProjectId);
			ConnectionInfo info = project == null ? null : project.Info.Connections.FirstOrDefault(item => item.Id == connection.ConnectionId);
			if(info == null) {
				Toasts.Warning(this, StringTable.GetString2455(), StringTable.GetString2456());
				return;
			}
			ProjectUi.ShowConnectionNotes(this, AppHost.Projects, project.Info, info);
		}

		public string ShortcutOf(string fullCommandId) {
			// Returns an empty string for an unknown command id.
			HostCommand command = AppHost.ModuleManager.GetCommands().FirstOrDefault(item => item.FullId == fullCommandId);
			if(command == null)
				return string.Empty;
			return GetShortcutText(command) ?? string.Empty;
		}

		public void Post(Action action) {
			// Queued on the UI thread; before the handle exists the action is silently dropped.
			if(IsHandleCreated)
				BeginInvoke(action);
		}

		void IShellHost.Invoke(Action action) {
			// Runs synchronously on the UI thread, blocking the caller until the action returns.
			if(InvokeRequired) {
				Invoke(action);
				return;
			}
			action();
		}

		//------------------------------------------------------------------
		// Tabs: captions, icons and tooltips
		//------------------------------------------------------------------
		private OpenDocumentEntry ModuleFor(BaseDocument document) {
			// Linear search by tab; null for preset tabs and documents this shell did not open.
			return managed.FirstOrDefault(item => item.Tab == document);
		}

		private OpenDocumentEntry ActiveEntry {
			// Null with no active document or when a built-in page is active.
			get { return tabbed.ActiveDocument != null ? ModuleFor(tabbed.ActiveDocument) : null; }
		}

		private static void SafeCall(OpenDocumentEntry entry, string what, Action action) {
			// Runs a call into module content, logging any exception with the module id and what
			// was attempted instead of letting it escape.
			try {
				action();
			}
			catch(Exception error) {
				AppLog.Error(StringTable.CachedString1055(), StringTable.GetString2261() + entry.Module.Id + StringTable.Text26() + what + StringTable.StringEntry603(), error);
			}
		}

		private void RefreshTab(OpenDocumentEntry entry) {
			ConnectionRef connection = null;
			// Caption precedence, lowest to highest: module name, the content's title when there
			// is no connection, the project name when there is one, tab text from
			// IDocumentTabText, and the file name from IDocumentFile with its dirty marker.
			string caption = entry.Module.DisplayName;
			IEnumerable<string> details = Enumerable.Empty<string>();
			try {
				connection = entry.Content.Connection;
				caption = connection == null ? entry.Content.Title ?? entry.Module.DisplayName : connection.ProjectName;
				details = (entry.Content.GetTooltipDetails() ?? Enumerable.Empty<string>()).ToList();
			}
			catch(Exception error) {
				AppLog.Error(StringTable.CachedString1055(), StringTable.GetString2261() + entry.Module.Id + StringTable.GetString2457(), error);
			}
			// Documents the assistant opened get an extra first tooltip line and a caption prefix.
			if(entry.OpenedByAssistant)
				details = new string[]{StringTable.GetString2458()}.Concat(details).ToList();
			string filePath = FilePathOf(entry);
			if(filePath != null)
				caption = FileCaption(entry, filePath);
			else {
				string tabText = TabTextOf(entry);
				if(tabText != null)
					caption = tabText;
			}
			entry.Tab.Caption = (entry.OpenedByAssistant ? StringTable.GetString2459() : string.Empty) + caption;
			// Icon is the module's own icon, else the module info icon, else a tinted chevron;
			// file tabs get a banner icon instead.
			entry.Tab.ImageOptions.SvgImage = filePath == null ? entry.Module.Module.Icon ?? entry.Module.Icon ?? SvgIcons.ColorChevron(AccentColor) : SvgIcons.ColorBanner(SvgIcons.AccentColor);
			if(connection != null)
				tabAccent[entry.Tab] = EnvironmentColors.Parse(connection.ColorHtml, AccentColor);
			else
				tabAccent.Remove(entry.Tab);
			List<string> lines = new List<string>{entry.Module.DisplayName + (entry.OpenedByAssistant ? StringTable.GetString2460() : string.Empty)};
			if(connection != null) {
				lines.Add(connection.ProjectName + StringTable.Text164() + connection.ConnectionName + StringTable.GetString1272() + ConnectionTypeNames.Badge(connection.Environment) + StringTable.Text166());
				lines.Add(ConnectionTypeNames.Display(connection.Type) + (string.IsNullOrEmpty(connection.DatabaseName) ? string.Empty : StringTable.Text139() + connection.DatabaseName));
			}
			lines.AddRange(details);
			// A plain tooltip is set first; ApplyTooltip then replaces it with a rich tooltip when
			// the tab has a connection.
			DevExpress.XtraBars.Docking2010.Views.Tabbed.Document tab = entry.Tab as DevExpress.XtraBars.Docking2010.Views.Tabbed.Document;
			if(tab != null) {
				tab.TooltipTitle = lines[0];
				tab.Tooltip = string.Join(System.Environment.NewLine, lines.Skip(1));
			}
			ApplyTooltip(entry, connection, details);
		}

		private static string TabTextOf(OpenDocumentEntry entry) {
			try {
				IDocumentTabText text = entry.Content as IDocumentTabText;
				// Empty text counts as none, and a getter that throws also yields null.
				return text != null && !string.IsNullOrEmpty(text.TabText) ? text.TabText : null;
			}
			catch(Exception) {
				return null;
			}
		}

		private static string FilePathOf(OpenDocumentEntry entry) {
			try {
				IDocumentFile file = entry.Content as IDocumentFile;
				return file != null && !string.IsNullOrEmpty(file.FilePath) ? file.FilePath : null;
			}
			catch(Exception) {
				return null;
			}
		}

		private static string FileCaption(OpenDocumentEntry entry, string filePath) {
			bool dirty = false;
			try {
				dirty = entry.Content.IsDirty;
			}
			catch(Exception) {
			}
			// A dirty document gets a suffix after the file name; if IsDirty throws the file
			// counts as clean.
			return Path.GetFileName(filePath) + (dirty ? StringTable.GetString1330() : string.Empty);
		}

		// Rebuilds the tab only when its caption or file icon would change.
		private void RefreshTabIfChanged(OpenDocumentEntry entry) {
			string prefix = entry.OpenedByAssistant ? StringTable.GetString2459() : string.Empty;
			string tabText = TabTextOf(entry);
			// Tab text wins as in RefreshTab: the tab is rebuilt only if its caption differs from
			// prefix plus text.
			if(tabText != null) {
				if(entry.Tab.Caption != prefix + tabText)
					RefreshTab(entry);
				return;
			}
			string filePath = FilePathOf(entry);
			string expected = filePath == null ? null : prefix + FileCaption(entry, filePath);
			bool hasFileIcon = entry.Tab.ImageOptions.SvgImage != null && fileTabs.Contains(entry);
			// No file now and none before: nothing to update.
			if(filePath == null && !fileTabs.Contains(entry))
				return;
			// Still a file tab with the expected caption and icon: nothing to update.
			if(filePath != null && entry.Tab.Caption == expected && hasFileIcon)
				return;
			RefreshTab(entry);
			// After a rebuild the entry is marked as a file tab, or unmarked when its file went
			// away.
			if(filePath != null) {
				fileTabs.Add(entry);
				return;
			}
			fileTabs.Remove(entry);
		}

		private void ApplyTooltip(OpenDocumentEntry entry, ConnectionRef connection, IEnumerable<string> details) {
			DevExpress.XtraBars.Docking2010.Views.Tabbed.Document tab = entry.Tab as DevExpress.XtraBars.Docking2010.Views.Tabbed.Document;
			if(tab == null)
				return;
			SuperToolTip tip = null;
			// The rich tooltip needs a connection; without one, or if building it fails, SuperTip
			// is cleared and the plain tooltip from RefreshTab stays.
			if(connection != null) {
				try {
					tip = ConnectionTooltipBuilder.Build(AppHost.Projects, connection, entry.Module.DisplayName + (entry.OpenedByAssistant ? StringTable.GetString2460() : string.Empty), null, details);
				}
				catch(Exception error) {
					AppLog.Error(StringTable.CachedString1055(), StringTable.GetString2461(), error);
				}
			}
			tab.SuperTip = tip;
			if(tip != null) {
				// With a rich tooltip the plain text is cleared so only one tooltip shows.
				tab.Tooltip = null;
				tab.TooltipTitle = null;
			}
		}

		private void RefreshTooltips() {
			// Only tabs with a connection are rebuilt, and only their tooltips; captions and icons
			// are untouched.
			foreach(OpenDocumentEntry entry in managed.ToList()) {
				try {
					ConnectionRef connection = entry.Content.Connection;
					if(connection == null)
						continue;
					ApplyTooltip(entry, connection, (entry.Content.GetTooltipDetails() ?? Enumerable.Empty<string>()).ToList());
				}
				catch(Exception error) {
					AppLog.Error(StringTable.CachedString1055(), StringTable.GetString2261() + entry.Module.Id + StringTable.GetString2462(), error);
				}
			}
		}

		// Documents whose connection was deleted are told so and closed; documents whose
		// connection changed are told the new one and get a fresh tab.
		private void SyncDocumentConnections() {
			ProjectsAdapter projects = new ProjectsAdapter(AppHost.Hub);
			foreach(OpenDocumentEntry entry in managed.ToList()) {
				ConnectionRef current = null;
				try {
					current = entry.Content.Connection;
				}
				catch(Exception) {
				}
				if(current == null)
					continue;
				// The connection is looked up again by id in the current projects.
				ConnectionRef updated = projects.Find(current.ConnectionId);
				if(updated == null) {
					SafeCall(entry, StringTable.GetString2463(), () => entry.Content.OnConnectionRemoved());
					// The reason is switched only around this Close so OnDocumentClosing passes
					// ConnectionRemoved to CanClose; finally resets it to User even though the
					// loop continues from inside the try.
					closeReason = DocumentCloseReason.ConnectionRemoved;
					try {
						tabbed.Controller.Close(entry.Tab);
						continue;
					}
					finally {
						closeReason = DocumentCloseReason.User;
					}
				}
				// Only changes to name, project, colour, environment or database count; other
				// fields do not trigger an update.
				if(updated.ConnectionName != current.ConnectionName || updated.ProjectName != current.ProjectName || updated.ColorHtml != current.ColorHtml || updated.Environment != current.Environment || updated.DatabaseName != current.DatabaseName) {
					SafeCall(entry, StringTable.GetString2450(), () => entry.Content.OnConnectionChanged(updated));
					RefreshTab(entry);
				}
			}
		}

		private void UpdateStatus() {
			// Text is empty when a built-in page is active or the content's StatusText throws.
			OpenDocumentEntry document = ActiveEntry;
			string text = string.Empty;
			if(document != null) {
				try {
					text = document.Content.StatusText ?? string.Empty;
				}
				catch(Exception error) {
					AppLog.Error(StringTable.CachedString1055(), StringTable.GetString2261() + document.Module.Id + StringTable.GetString2464(), error);
				}
			}
			documentStatusItem.Caption = text;
		}

		// The tab page exposes its document only through a property that is looked up by name.
		private static BaseDocument PageOwner(IXtraTabPage page) {
			// The lookup is cached and redone when a page of another type comes in; the result is
			// null when the property is missing or its value is not a BaseDocument.
			if(viewProperty == null || viewProperty.DeclaringType != page.GetType())
				viewProperty = page.GetType().GetProperty(StringTable.GetString2465());
			return viewProperty == null ? null : viewProperty.GetValue(page) as BaseDocument;
		}

		//------------------------------------------------------------------
		// Module entries on the title bar and the status bar
		//------------------------------------------------------------------
		private void BuildEntries() {
			// Disposes the previous entry items before both bars are rebuilt from scratch.
			foreach(BarItem item in entryBarItems)
				item.Dispose();
			entryBarItems.Clear();
			toolbarFormControl.TitleItemLinks.Clear();
			// Title bar order: launcher, left module entries, the fixed buttons, then
			// right-aligned module entries in reverse order.
			toolbarFormControl.TitleItemLinks.Add(launcherButton);
			foreach(ShellEntryRef entry in AppHost.ModuleManager.GetShellEntries(ShellLocation.TitleBar, EntryAlignment.Left))
				toolbarFormControl.TitleItemLinks.Add(CreateEntryItem(entry));
			foreach(BarItem item in new BarItem[]{assistantButton, settingsButton, helpButton, speedDialButton, paletteDropDown, skinDropDown, connectionButton, searchItem})
				toolbarFormControl.TitleItemLinks.Add(item);
			foreach(ShellEntryRef entry in Enumerable.Reverse(AppHost.ModuleManager.GetShellEntries(ShellLocation.TitleBar, EntryAlignment.Right)))
				toolbarFormControl.TitleItemLinks.Add(CreateEntryItem(entry));
			// The status bar loses its persisted and current links, then is refilled: connection,
			// database and metadata items first, module entries next, document and skin status
			// last.
			statusBar.LinksPersistInfo.Clear();
			foreach(BarItemLink link in statusBar.ItemLinks.Cast<BarItemLink>().ToList())
				link.Dispose();
			statusBar.ItemLinks.Add(connectionStatusItem);
			statusBar.ItemLinks.Add(databaseItem);
			statusBar.ItemLinks.Add(metadataStatusItem);
			statusBar.ItemLinks.Add(metadataProgressItem);
			foreach(ShellEntryRef entry in AppHost.ModuleManager.GetShellEntries(ShellLocation.StatusBar, EntryAlignment.Left))
				statusBar.ItemLinks.Add(CreateEntryItem(entry));
			foreach(ShellEntryRef entry in AppHost.ModuleManager.GetShellEntries(ShellLocation.StatusBar, EntryAlignment.Right))
				statusBar.ItemLinks.Add(CreateEntryItem(entry));
			statusBar.ItemLinks.Add(documentStatusItem);
			statusBar.ItemLinks.Add(skinStatusItem);
			// Visibility and enabled state are worked out once the new items exist.
			RefreshEntries();
		}

		private BarItem CreateEntryItem(ShellEntryRef entry) {
			BarItem item = CreateBarItem(entry.Module, entry.Entry.Presentation, entry.Entry.Text, entry.Entry.Tooltip, entry.Entry.Icon, entry.Entry.Display, entry.Entry.Action, entry.Entry.Items);
			item.Alignment = entry.Entry.Alignment == EntryAlignment.Right ? BarItemLinkAlignment.Right : BarItemLinkAlignment.Left;
			// The entry is stored in Tag; RefreshEntries recognises module items by it.
			item.Tag = entry;
			entryBarItems.Add(item);
			return item;
		}

		private BarItem CreateBarItem(ModuleInfo module, EntryPresentation presentation, string text, string tooltip, SvgImage icon, EntryDisplayMode display, EntryAction action, IList<EntryItem> items) {
			BarItem item;
			switch (presentation) {
				case EntryPresentation.Menu:
					// Menus build their children recursively.
					BarSubItem menu = new BarSubItem(manager, text);
					if(items != null)
						AddSubItems(module, menu, items);
					item = menu;
					break;
				case EntryPresentation.Label:
					BarStaticItem label = new BarStaticItem();
					label.Caption = text;
					item = label;
					// Labels are added to the manager's items explicitly; the button and menu
					// constructors take the manager instead.
					manager.Items.Add(item);
					break;
				default:
					BarButtonItem button = new BarButtonItem(manager, text);
					if(action != null)
						button.ItemClick += (sender, e) => RunEntryAction(module, action);
					item = button;
					break;
			}
			item.Hint = string.IsNullOrEmpty(tooltip) ? text : tooltip;
			// The icon falls back from the entry to the module's own icon and then to the module
			// info icon.
			SvgImage image = icon ?? module.Module.Icon ?? module.Icon;
			if(image != null)
				item.ImageOptions.SvgImage = image;
			// Text mode shows the caption only; Icon mode shows only the glyph when there is an
			// image; any other mode, or Icon without an image, shows caption plus glyph with an
			// image and caption alone without one.
			item.PaintStyle = display == EntryDisplayMode.Text ? BarItemPaintStyle.Caption : display == EntryDisplayMode.Icon && image != null ? BarItemPaintStyle.Standard : image != null ? BarItemPaintStyle.CaptionGlyph : BarItemPaintStyle.Caption;
			return item;
		}

		private void AddSubItems(ModuleInfo module, BarSubItem menu, IEnumerable<EntryItem> items) {
			// Separators are not added as items; they mark the next real item as starting a group.
			// Several in a row give one break, one before the first item gives none, and one at
			// the end is dropped.
			bool pendingSeparator = false;
			foreach(EntryItem entry in items) {
				if(entry.IsSeparator) {
					pendingSeparator = true;
					continue;
				}
				BarItem item;
				if(entry.Items != null && entry.Items.Count > 0) {
					BarSubItem sub = new BarSubItem(manager, entry.Text);
					AddSubItems(module, sub, entry.Items);
					item = sub;
				}
				else {
					BarButtonItem button = new BarButtonItem(manager, entry.Text);
					if(entry.Action != null)
						button.ItemClick += (sender, e) => RunEntryAction(module, entry.Action);
					item = button;
				}
				item.Hint = string.IsNullOrEmpty(entry.Tooltip) ? entry.Text : entry.Tooltip;
				if(entry.Icon != null)
					item.ImageOptions.SvgImage = entry.Icon;
				BarItemLink link = menu.AddItem(item);
				if(pendingSeparator && menu.ItemLinks.Count > 1)
					link.BeginGroup = true;
				pendingSeparator = false;
			}
		}

		private void RefreshEntries() {
			OpenDocumentEntry active = ActiveEntry;
			foreach(BarItem item in entryBarItems) {
				ShellEntryRef entry = item.Tag as ShellEntryRef;
				if(entry == null)
					continue;
				// Always-visible entries show whatever tab is active; others only while a document
				// of their module is active, and the entry's IsVisible callback can still hide it.
				bool visible = entry.Entry.Visibility == EntryVisibility.Always || active != null && active.Module == entry.Module;
				bool enabled = true;
				try {
					if(visible && entry.Entry.IsVisible != null)
						visible = entry.Entry.IsVisible();
					// IsEnabled is asked even for hidden items.
					if(entry.Entry.IsEnabled != null)
						enabled = entry.Entry.IsEnabled();
					if(entry.Entry.Presentation == EntryPresentation.Label && entry.Entry.GetLabelText != null)
						item.Caption = entry.Entry.GetLabelText() ?? string.Empty;
				}
				catch(Exception error) {
					// A throwing callback is logged and the values worked out so far are applied.
					AppLog.Error(StringTable.CachedString1055(), StringTable.GetString2261() + entry.Module.Id + StringTable.GetString2466() + entry.Entry.Id + StringTable.GetString2467(), error);
				}
				item.Visibility = visible ? BarItemVisibility.Always : BarItemVisibility.Never;
				item.Enabled = enabled;
			}
		}

		private void RunEntryAction(ModuleInfo module, EntryAction action) {
			try {
				// Loads the module on demand; a missing or failed module gives a warning with its
				// error text when there is one.
				ModuleInfo loaded = AppHost.ModuleManager.EnsureLoaded(module.Id);
				if(loaded == null || loaded.State != ModuleState.Loaded) {
					ShowMessage(StringTable.GetString2332() + module.DisplayName + StringTable.GetString2468() + (loaded != null && loaded.Error != null ? StringTable.Text9() + loaded.Error : StringTable.Text306()), MessageKind.Warning);
					return;
				}
				ProjectsAdapter projects = new ProjectsAdapter(AppHost.Hub);
				switch (action.Kind) {
					case EntryActionKind.OpenDocument:
						// Open arguments are copied into a new dictionary, or an empty one is
						// supplied, and the active connection goes with the request.
						OpenDocument(loaded, new OpenRequest{Connection = projects.ActiveConnection, Arguments = action.OpenArguments != null ? new Dictionary<string, object>(action.OpenArguments) : new Dictionary<string, object>()});
						break;
					case EntryActionKind.RunCommand:
						// Commands are addressed as module id, a separator and the command id.
						AppHost.CommandRunner.Execute(module.Id + StringTable.Text306() + action.CommandId, CommandFor(loaded));
						break;
					case EntryActionKind.Intent:
						RunIntent(action.Intent);
						break;
				}
			}
			catch(Exception error) {
				AppLog.Error(StringTable.CachedString1055(), StringTable.GetString2469() + module.Id + StringTable.StringEntry603(), error);
				ShowMessage(StringTable.StringEntry604() + (error.InnerException ?? error).Message, MessageKind.Error);
			}
		}

		//------------------------------------------------------------------
		// Icons and connection display
		//------------------------------------------------------------------
		private void RecolorDocuments() {
			// Built-in tabs that are open, and module tabs without an icon of their own, get icons
			// rebuilt for the current accent colour.
			ApplyToolbarIcons();
			if(manage != null && tabbed.Documents.Contains(manage))
				manage.ImageOptions.SvgImage = SvgIcons.ColorOutline(AccentColor);
			if(settings != null && tabbed.Documents.Contains(settings))
				settings.ImageOptions.SvgImage = SvgIcons.SpinnerIcon();
			if(speedDial != null && tabbed.Documents.Contains(speedDial))
				speedDial.ImageOptions.SvgImage = SvgIcons.EmptyStatus();
			foreach(OpenDocumentEntry entry in managed.ToList()) {
				if(entry.Module.Module.Icon == null && entry.Module.Icon == null)
					entry.Tab.ImageOptions.SvgImage = SvgIcons.ColorChevron(AccentColor);
			}
			RefreshConnectionDisplay();
		}

		private void ApplyToolbarIcons() {
			// Fixed toolbar icons; rerun after theme changes so their colours follow the accent.
			settingsButton.ImageOptions.SvgImage = SvgIcons.SpinnerIcon();
			settingsButton.PaintStyle = BarItemPaintStyle.Standard;
			helpButton.ImageOptions.SvgImage = SvgIcons.AccentStatus();
			helpButton.PaintStyle = BarItemPaintStyle.Standard;
			speedDialButton.ImageOptions.SvgImage = SvgIcons.EmptyStatus();
			speedDialButton.PaintStyle = BarItemPaintStyle.Standard;
			assistantButton.PaintStyle = BarItemPaintStyle.CaptionGlyph;
			connectionButton.PaintStyle = BarItemPaintStyle.CaptionGlyph;
			skinDropDown.PaintStyle = BarItemPaintStyle.CaptionGlyph;
			connectionStatusItem.PaintStyle = BarItemPaintStyle.CaptionGlyph;
			assistantButton.ImageOptions.SvgImage = SvgIcons.ColorSwatch(Color.FromArgb(224, 107, 31));
			launcherButton.ImageOptions.SvgImage = SvgIcons.AccentBadge();
			launcherButton.PaintStyle = BarItemPaintStyle.Standard;
		}

		private void RefreshConnectionDisplay() {
			// Three cases: no project, a project without a connection, or a full connection; the
			// colour falls back to the accent when there is no connection.
			ProjectInfo project = AppHost.Projects.ActiveProject;
			ConnectionInfo connection = AppHost.Projects.ActiveConnection;
			Color color = connection != null ? EnvironmentColors.Parse(connection.Color, AccentColor) : AccentColor;
			if(project == null) {
				connectionButton.Caption = StringTable.GetString2470();
				connectionStatusItem.Caption = StringTable.GetString2471();
			}
			else if(connection == null) {
				connectionButton.Caption = project.Name + StringTable.GetString2472();
				connectionStatusItem.Caption = project.Name + StringTable.GetString2473();
			}
			else {
				connectionButton.Caption = project.Name + StringTable.Text139() + connection.Name + StringTable.GetString1272() + ConnectionTypeNames.Badge(connection.Environment) + StringTable.Text166();
				connectionStatusItem.Caption = project.Name + StringTable.Text164() + connection.Name + StringTable.Text123() + ConnectionTypeNames.Display(connection.Type) + StringTable.Text124();
			}
			connectionButton.ImageOptions.SvgImage = SvgIcons.ColorSwatch(color);
			connectionStatusItem.ImageOptions.SvgImage = SvgIcons.ColorSwatch(color);
			// A full connection gets a detailed tooltip; the other two cases get an empty-state
			// tooltip with their own text.
			SuperToolTip tip = connection != null ? ConnectionTooltipBuilder.Build(AppHost.Projects, ConnectionRefFactory.Create(AppHost.Projects, project, connection), StringTable.GetString2476(), null, null) : ConnectionTooltipBuilder.BuildEmpty(project == null ? StringTable.GetString2475() : StringTable.GetString2474());
			connectionButton.SuperTip = tip;
			connectionStatusItem.SuperTip = tip;
			string database = connection != null ? ConnectionRefFactory.DatabaseOf(AppHost.Projects.Store, connection) : null;
			// The database item is blank when the connection names no database.
			databaseItem.Caption = string.IsNullOrEmpty(database) ? string.Empty : StringTable.GetString2477() + database;
			UpdateStatus();
		}

		//------------------------------------------------------------------
		// Built-in documents
		//------------------------------------------------------------------
		internal string ProjectDocumentCaption {
			get {
				// Null when the project manager tab is not open.
				if(manage == null || !tabbed.Documents.Contains(manage))
					return null;
				return manage.Caption;
			}
		}

		internal void OpenProjectManager() {
			// Reuses the open tab; after a close a fresh control and document are created, and
			// OpenSpeedDial and OpenSettings work the same way.
			if(manage != null && tabbed.Documents.Contains(manage)) {
				tabbed.Controller.Activate(manage);
				FocusDocument(manage);
				return;
			}
			ProjectManagerControl control = new ProjectManagerControl(AppHost.Projects){Dock = DockStyle.Fill, Name = StringTable.GetString2478()};
			manage = tabbed.AddDocument(control, (string)null);
			manage.Caption = StringTable.CachedString817();
			manage.ImageOptions.SvgImage = SvgIcons.ColorOutline(AccentColor);
			FocusDocument(manage);
		}

		internal void OpenSpeedDial() {
			if(speedDial != null && tabbed.Documents.Contains(speedDial)) {
				tabbed.Controller.Activate(speedDial);
				FocusDocument(speedDial);
				return;
			}
			SpeedDialControl control = new SpeedDialControl(AppHost.Projects, AppHost.Hub){Dock = DockStyle.Fill, Name = StringTable.GetString2479()};
			speedDial = tabbed.AddDocument(control, (string)null);
			speedDial.Caption = StringTable.Text170();
			speedDial.ImageOptions.SvgImage = SvgIcons.EmptyStatus();
			FocusDocument(speedDial);
		}

		internal void ShowAbout() {
			using (AboutDialog dialog = new AboutDialog()) {
				dialog.ShowDialog(this);
			}
		}

		internal void OpenSettings() {
			if(settings != null && tabbed.Documents.Contains(settings)) {
				tabbed.Controller.Activate(settings);
				SettingsControl existing = settings.Control as SettingsControl;
				// An open settings tab reloads its values from disk when brought forward.
				if(existing != null)
					existing.RefreshFromDisk();
				FocusDocument(settings);
				return;
			}
			// Saving from the settings page writes the shared configuration.
			SettingsControl control = new SettingsControl(AppHost.Hub, AppHost.Configuration, AppHost.ModuleManager, () => AppHost.SaveSettings(AppHost.Configuration)){Dock = DockStyle.Fill, Name = StringTable.GetString2480()};
			settings = tabbed.AddDocument(control, (string)null);
			settings.Caption = StringTable.StringEntry579();
			settings.ImageOptions.SvgImage = SvgIcons.SpinnerIcon();
			FocusDocument(settings);
		}

		private void RefreshAssistant() {
			// Does nothing before SetupUI has created the controller.
			if(assistant != null)
				assistant.Refresh();
		}

		private void RefreshStatusAndEntries() {
			// Posted after a document closes, so status and entries catch up together.
			UpdateStatus();
			RefreshEntries();
		}

		/// <summary>
		/// Disposes the designer components container, which owns the bar manager, popups, timers,
		/// help menu, document manager and tabbed view.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates and lays out every control and wires its events: document lifecycle and header
		/// drawing on the tabbed view, the popups' opening handlers, both timers, the side panel's
		/// click and paint, and the form's closing, closed and shown handlers. Every other member
		/// assumes it has run.
		/// </summary>
		private void InitializeComponent() {
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ShellForm));
			manager = new ToolbarFormManager(components);
			barDockTop = new BarDockControl();
			barDockBottom = new BarDockControl();
			barDockLeft = new BarDockControl();
			barDockRight = new BarDockControl();
			statusBar = new Bar();
			connectionStatusItem = new BarStaticItem();
			skinStatusItem = new BarStaticItem();
			connectionButton = new BarButtonItem();
			searchItem = new BarEditItem();
			launcherPopup = new PopupControlContainer(components);
			launcherControl = new ModuleLauncherControl();
			keyTimeout = new System.Windows.Forms.Timer(components);
			connectionPopup = new PopupControlContainer(components);
			projectPicker = new ProjectPickerControl();
			searchRepository = new RepositoryItemSearchControl();
			databaseItem = new BarStaticItem();
			documentStatusItem = new BarStaticItem();
			metadataStatusItem = new BarStaticItem();
			metadataProgressItem = new BarEditItem();
			progressRepository = new RepositoryItemProgressBar();
			progressTimer = new System.Windows.Forms.Timer(components);
			sidePanel = new DevExpress.XtraEditors.SidePanel();
			assistantPanel = new AssistantPanel();
			settingsButton = new BarButtonItem();
			assistantButton = new BarButtonItem();
			launcherButton = new BarButtonItem();
			helpButton = new BarButtonItem();
			reportBugButton = new BarButtonItem();
			feedbackButton = new BarButtonItem();
			aboutButton = new BarButtonItem();
			helpMenu = new PopupMenu(components);
			skinDropDown = new SkinDropDownButtonItem();
			paletteDropDown = new SkinPaletteDropDownButtonItem();
			speedDialButton = new BarButtonItem();
			toolbarFormControl = new ToolbarFormControl();
			documentManager = new DocumentManager(components);
			tabbed = new TabbedView(components);
			((ISupportInitialize)manager).BeginInit();
			((ISupportInitialize)toolbarFormControl).BeginInit();
			((ISupportInitialize)documentManager).BeginInit();
			((ISupportInitialize)tabbed).BeginInit();
			((ISupportInitialize)searchRepository).BeginInit();
			((ISupportInitialize)progressRepository).BeginInit();
			((ISupportInitialize)helpMenu).BeginInit();
			((ISupportInitialize)launcherPopup).BeginInit();
			launcherPopup.SuspendLayout();
			((ISupportInitialize)connectionPopup).BeginInit();
			connectionPopup.SuspendLayout();
			sidePanel.SuspendLayout();
			SuspendLayout();
			//
			// manager
			//
			manager.Bars.AddRange(new Bar[]{statusBar});
			manager.DockControls.Add(barDockTop);
			manager.DockControls.Add(barDockBottom);
			manager.DockControls.Add(barDockLeft);
			manager.DockControls.Add(barDockRight);
			manager.Form = this;
			manager.Items.AddRange(new BarItem[]{connectionStatusItem, skinStatusItem, databaseItem, documentStatusItem, metadataStatusItem, metadataProgressItem, searchItem, connectionButton, settingsButton, assistantButton, launcherButton, helpButton, reportBugButton, feedbackButton, aboutButton, skinDropDown, paletteDropDown, speedDialButton});
			manager.MaxItemId = 20;
			manager.RepositoryItems.AddRange(new RepositoryItem[]{searchRepository, progressRepository});
			manager.StatusBar = statusBar;
			//
			// barDockTop
			//
			barDockTop.CausesValidation = false;
			barDockTop.Dock = DockStyle.Top;
			barDockTop.Location = new Point(0, 31);
			barDockTop.Manager = manager;
			barDockTop.Size = new Size(1200, 0);
			//
			// barDockBottom
			//
			barDockBottom.CausesValidation = false;
			barDockBottom.Dock = DockStyle.Bottom;
			barDockBottom.Location = new Point(0, 700);
			barDockBottom.Manager = manager;
			barDockBottom.Size = new Size(1200, 20);
			//
			// barDockLeft
			//
			barDockLeft.CausesValidation = false;
			barDockLeft.Dock = DockStyle.Left;
			barDockLeft.Location = new Point(0, 31);
			barDockLeft.Manager = manager;
			barDockLeft.Size = new Size(0, 669);
			//
			// barDockRight
			//
			barDockRight.CausesValidation = false;
			barDockRight.Dock = DockStyle.Right;
			barDockRight.Location = new Point(1200, 31);
			barDockRight.Manager = manager;
			barDockRight.Size = new Size(0, 669);
			//
			// statusBar
			//
			statusBar.BarName = StringTable.GetString2481();
			statusBar.CanDockStyle = BarCanDockStyle.Bottom;
			statusBar.DockStyle = BarDockStyle.Bottom;
			statusBar.LinksPersistInfo.AddRange(new LinkPersistInfo[]{new LinkPersistInfo(connectionStatusItem), new LinkPersistInfo(databaseItem), new LinkPersistInfo(metadataStatusItem), new LinkPersistInfo(metadataProgressItem), new LinkPersistInfo(documentStatusItem), new LinkPersistInfo(skinStatusItem)});
			statusBar.OptionsBar.AllowQuickCustomization = false;
			statusBar.OptionsBar.DrawDragBorder = false;
			statusBar.OptionsBar.UseWholeRow = true;
			statusBar.Text = StringTable.GetString2481();
			//
			// connectionStatusItem
			//
			connectionStatusItem.Caption = StringTable.GetString2482();
			connectionStatusItem.Id = 0;
			connectionStatusItem.Name = StringTable.GetString2483();
			//
			// databaseItem
			//
			databaseItem.Caption = StringTable.GetString2484();
			databaseItem.Id = 7;
			databaseItem.Name = StringTable.GetString2485();
			//
			// documentStatusItem
			//
			documentStatusItem.Alignment = BarItemLinkAlignment.Right;
			documentStatusItem.Caption = StringTable.GetString2486();
			documentStatusItem.Id = 8;
			documentStatusItem.Name = StringTable.GetString2487();
			//
			// metadataStatusItem
			//
			metadataStatusItem.Caption = StringTable.GetString2488();
			metadataStatusItem.Id = 14;
			metadataStatusItem.Name = StringTable.GetString2489();
			metadataStatusItem.Visibility = BarItemVisibility.Never;
			//
			// metadataProgressItem
			//
			metadataProgressItem.Caption = StringTable.GetString2490();
			metadataProgressItem.Edit = progressRepository;
			metadataProgressItem.EditValue = 0;
			metadataProgressItem.EditWidth = 150;
			metadataProgressItem.Id = 15;
			metadataProgressItem.Name = StringTable.GetString2491();
			metadataProgressItem.Visibility = BarItemVisibility.Never;
			//
			// progressRepository
			//
			progressRepository.Name = StringTable.GetString2492();
			progressRepository.PercentView = true;
			progressRepository.ShowTitle = true;
			progressRepository.Minimum = 0;
			progressRepository.Maximum = 100;
			//
			// progressTimer
			//
			progressTimer.Interval = 8000;
			progressTimer.Tick += ProgressFinished;
			//
			// skinStatusItem
			//
			skinStatusItem.Alignment = BarItemLinkAlignment.Right;
			skinStatusItem.Caption = StringTable.StringEntry624();
			skinStatusItem.Id = 1;
			skinStatusItem.Name = StringTable.GetString2493();
			//
			// connectionButton
			//
			connectionButton.ActAsDropDown = true;
			connectionButton.ButtonStyle = BarButtonStyle.DropDown;
			connectionButton.DropDownControl = connectionPopup;
			connectionButton.Alignment = BarItemLinkAlignment.Right;
			connectionButton.Caption = StringTable.GetString2494();
			connectionButton.Id = 2;
			connectionButton.Name = StringTable.GetString2495();
			//
			// searchItem
			//
			searchItem.Alignment = BarItemLinkAlignment.Right;
			searchItem.Caption = StringTable.CachedString1060();
			searchItem.Edit = searchRepository;
			searchItem.EditWidth = 190;
			searchItem.Hint = StringTable.GetString2496();
			searchItem.Id = 9;
			searchItem.Name = StringTable.GetString2497();
			searchItem.ShowingEditor += RunBarCommand;
			//
			// searchRepository
			//
			searchRepository.AutoHeight = false;
			searchRepository.Name = StringTable.GetString2498();
			searchRepository.NullValuePrompt = StringTable.GetString2499();
			//
			// settingsButton
			//
			settingsButton.Alignment = BarItemLinkAlignment.Right;
			settingsButton.Caption = StringTable.StringEntry579();
			settingsButton.Hint = StringTable.StringEntry579();
			settingsButton.Id = 3;
			settingsButton.Name = StringTable.GetString2500();
			//
			// assistantButton
			//
			assistantButton.Alignment = BarItemLinkAlignment.Right;
			assistantButton.Caption = StringTable.StringEntry372();
			assistantButton.Id = 4;
			assistantButton.Name = StringTable.GetString2501();
			assistantButton.ItemClick += AssistantButtonClick;
			settingsButton.ItemClick += SettingsButtonClick;
			speedDialButton.ItemClick += SpeedDialButtonClick;
			//
			// launcherButton
			//
			launcherButton.Caption = StringTable.CachedString1003();
			launcherButton.Hint = StringTable.CachedString1003();
			launcherButton.ActAsDropDown = true;
			launcherButton.ButtonStyle = BarButtonStyle.DropDown;
			launcherButton.DropDownControl = launcherPopup;
			launcherButton.Alignment = BarItemLinkAlignment.Left;
			launcherButton.Id = 5;
			launcherButton.Name = StringTable.GetString2502();
			//
			// helpButton
			//
			helpButton.ActAsDropDown = true;
			helpButton.Alignment = BarItemLinkAlignment.Right;
			helpButton.ButtonStyle = BarButtonStyle.DropDown;
			helpButton.Caption = StringTable.GetString2503();
			helpButton.DropDownControl = helpMenu;
			helpButton.Hint = StringTable.GetString2504();
			helpButton.Id = 16;
			helpButton.Name = StringTable.GetString2505();
			//
			// reportBugButton
			//
			reportBugButton.Caption = StringTable.CachedString795();
			reportBugButton.Hint = StringTable.GetString2506();
			reportBugButton.Id = 17;
			reportBugButton.ImageOptions.Image = Properties.Resources.ReportDocument16;
			reportBugButton.Name = StringTable.GetString2507();
			reportBugButton.ItemClick += ReportBugClick;
			//
			// feedbackButton
			//
			feedbackButton.Caption = StringTable.CachedString797();
			feedbackButton.Hint = StringTable.GetString2508();
			feedbackButton.Id = 18;
			feedbackButton.Name = StringTable.GetString2509();
			feedbackButton.ItemClick += FeedbackClick;
			//
			// aboutButton
			//
			aboutButton.Caption = StringTable.CachedString801();
			aboutButton.Hint = StringTable.GetString2510();
			aboutButton.Id = 19;
			aboutButton.Name = StringTable.GetString2511();
			aboutButton.ItemClick += AboutClick;
			//
			// helpMenu
			//
			helpMenu.ItemLinks.Add(reportBugButton);
			helpMenu.ItemLinks.Add(feedbackButton);
			helpMenu.ItemLinks.Add(aboutButton, true);
			helpMenu.Manager = manager;
			helpMenu.Name = StringTable.GetString2512();
			//
			// skinDropDown
			//
			skinDropDown.Alignment = BarItemLinkAlignment.Right;
			skinDropDown.Caption = StringTable.StringEntry624();
			skinDropDown.Id = 6;
			skinDropDown.Name = StringTable.GetString2513();
			//
			// paletteDropDown
			//
			paletteDropDown.Alignment = BarItemLinkAlignment.Right;
			paletteDropDown.Caption = StringTable.GetString2514();
			paletteDropDown.Hint = StringTable.GetString2515();
			paletteDropDown.Id = 12;
			paletteDropDown.Name = StringTable.GetString2516();
			//
			// speedDialButton
			//
			speedDialButton.Alignment = BarItemLinkAlignment.Right;
			speedDialButton.Caption = StringTable.Text170();
			speedDialButton.Hint = StringTable.Text170();
			speedDialButton.Id = 13;
			speedDialButton.Name = StringTable.GetString2517();
			//
			// toolbarFormControl
			//
			toolbarFormControl.Manager = manager;
			toolbarFormControl.Name = StringTable.GetString2518();
			toolbarFormControl.Size = new Size(1200, 31);
			toolbarFormControl.TabIndex = 0;
			toolbarFormControl.TabStop = false;
			toolbarFormControl.TitleItemLinks.Add(launcherButton);
			toolbarFormControl.TitleItemLinks.Add(assistantButton);
			toolbarFormControl.TitleItemLinks.Add(settingsButton);
			toolbarFormControl.TitleItemLinks.Add(helpButton);
			toolbarFormControl.TitleItemLinks.Add(speedDialButton);
			toolbarFormControl.TitleItemLinks.Add(paletteDropDown);
			toolbarFormControl.TitleItemLinks.Add(skinDropDown);
			toolbarFormControl.TitleItemLinks.Add(connectionButton);
			toolbarFormControl.TitleItemLinks.Add(searchItem);
			//
			// documentManager
			//
			documentManager.ContainerControl = this;
			documentManager.View = tabbed;
			documentManager.ViewCollection.AddRange(new BaseView[]{tabbed});
			//
			// tabbed
			//
			tabbed.EnableFreeLayoutMode = DefaultBoolean.True;
			tabbed.DocumentGroupProperties.ClosePageButtonShowMode = ClosePageButtonShowMode.InActiveTabPageHeader;
			tabbed.DocumentClosing += OnDocumentClosing;
			tabbed.DocumentClosed += OnDocumentClosed;
			tabbed.DocumentActivated += OnDocumentActivated;
			tabbed.DocumentDeactivated += OnDocumentDeactivated;
			tabbed.CustomDrawTabHeader += HeaderDrawn;
			//
			// launcherPopup
			//
			launcherPopup.Controls.Add(launcherControl);
			launcherPopup.Location = new Point(600, 100);
			launcherPopup.Manager = manager;
			launcherPopup.Name = StringTable.GetString2519();
			launcherPopup.Size = new Size(360, 300);
			launcherPopup.TabIndex = 8;
			launcherPopup.Visible = false;
			launcherPopup.BeforePopup += LauncherPopupOpening;
			//
			// launcherControl
			//
			launcherControl.Dock = DockStyle.Fill;
			launcherControl.Name = StringTable.GetString2520();
			launcherControl.TabIndex = 0;
			launcherControl.EntryChosen += LauncherEntryChosen;
			//
			// keyTimeout
			//
			keyTimeout.Interval = ShortcutResolver.ChordTimeoutMilliseconds;
			keyTimeout.Tick += KeyTimedOut;
			//
			// connectionPopup
			//
			connectionPopup.Controls.Add(projectPicker);
			connectionPopup.Location = new Point(700, 100);
			connectionPopup.Manager = manager;
			connectionPopup.Name = StringTable.GetString2521();
			connectionPopup.Size = new Size(340, 420);
			connectionPopup.TabIndex = 7;
			connectionPopup.Visible = false;
			connectionPopup.BeforePopup += ConnectionPopupOpening;
			//
			// projectPicker
			//
			projectPicker.Dock = DockStyle.Fill;
			projectPicker.Name = StringTable.GetString2522();
			projectPicker.TabIndex = 0;
			projectPicker.ConnectionChosen += Picked;
			projectPicker.ActionChosen += PickerChoice;
			//
			// sidePanel
			//
			sidePanel.Controls.Add(assistantPanel);
			sidePanel.Dock = DockStyle.Right;
			sidePanel.Name = StringTable.GetString2523();
			sidePanel.Size = new Size(28, 600);
			sidePanel.TabIndex = 5;
			//
			// assistantPanel
			//
			assistantPanel.Dock = DockStyle.Fill;
			assistantPanel.Name = StringTable.GetString2524();
			assistantPanel.TabIndex = 0;
			assistantPanel.Visible = false;
			sidePanel.Cursor = Cursors.Hand;
			sidePanel.Click += SidePanelClick;
			sidePanel.Paint += RenderVertical;
			//
			// ShellForm
			//
			AutoScaleDimensions = new SizeF(96f, 96f);
			AutoScaleMode = AutoScaleMode.Dpi;
			ClientSize = new Size(1200, 720);
			StartPosition = FormStartPosition.Manual;
			WindowState = FormWindowState.Maximized;
			Controls.Add(launcherPopup);
			Controls.Add(connectionPopup);
			Controls.Add(sidePanel);
			Controls.Add(barDockLeft);
			Controls.Add(barDockRight);
			Controls.Add(barDockBottom);
			Controls.Add(barDockTop);
			Controls.Add(toolbarFormControl);
			Icon = (System.Drawing.Icon)resources.GetObject(StringTable.GetString2525());
			Name = StringTable.GetString2526();
			Text = StringTable.Text74();
			ToolbarFormControl = toolbarFormControl;
			FormClosing += OnShellClosing;
			FormClosed += OnShellClosed;
			Shown += RestoreOnShown;
			((ISupportInitialize)manager).EndInit();
			((ISupportInitialize)toolbarFormControl).EndInit();
			((ISupportInitialize)documentManager).EndInit();
			((ISupportInitialize)tabbed).EndInit();
			((ISupportInitialize)searchRepository).EndInit();
			((ISupportInitialize)launcherPopup).EndInit();
			launcherPopup.ResumeLayout(false);
			((ISupportInitialize)connectionPopup).EndInit();
			((ISupportInitialize)helpMenu).EndInit();
			connectionPopup.ResumeLayout(false);
			sidePanel.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}

		//------------------------------------------------------------------
		// Nested types
		//------------------------------------------------------------------
		internal sealed class ToolbarTabSnapshot {
			/// <summary>
			/// A preset id, the module kind or the generic kind, as chosen in GetTabSnapshots.
			/// </summary>
			public string Kind;
			public string Caption;
			public string ModuleId;
			public bool IsActive;
			public bool OpenedByAssistant;
			/// <summary>
			/// Set only when the tab has a connection colour.
			/// </summary>
			public Nullable<Color> TabColor;
			/// <summary>
			/// True when the tab has an SVG icon.
			/// </summary>
			public bool HasIcon;
		}

		private sealed class MetadataProgressState {
			/// <summary>
			/// Name shown in the status caption for this run.
			/// </summary>
			public string ConnectionName;
			/// <summary>
			/// Last reported percent, already clamped to 0..100.
			/// </summary>
			public int Percent;
			/// <summary>
			/// Current step text; null or empty leaves the step out of the caption.
			/// </summary>
			public string Step;
		}

		private sealed class OpenDocumentEntry {
			/// <summary>
			/// Tab hosting the document's view; the key that ModuleFor searches by.
			/// </summary>
			public BaseDocument Tab;
			public ModuleInfo Module;
			public IModuleDocument Content;
			/// <summary>
			/// True when opened with OpenedBy.Claude; drives the caption and tooltip markers and is
			/// saved with the session.
			/// </summary>
			public bool OpenedByAssistant;
			/// <summary>
			/// Handler subscribed to StatusChanged, kept so OnDocumentClosed can remove it.
			/// </summary>
			public EventHandler StatusHandler;
			/// <summary>
			/// Stable id that survives session save and restore; it is also part of the view's
			/// control name.
			/// </summary>
			public string TabId;
			/// <summary>
			/// Open arguments as strings, saved with the session and replayed on restore.
			/// </summary>
			public Dictionary<string, string> Arguments = new Dictionary<string, string>();
		}
	}
}
