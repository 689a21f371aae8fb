/*
 * Shows a ready-made query-history summary as a statistics tab with a title, a totals strip, a bar
 * chart by day and five read-only ranking grids. ShowSummary projects the summary's collections
 * into row lists kept in fields and binds them to the grids. The test accessors and the Activate
 * methods read those same lists, so they see exactly what is on screen. Buttons, chart bars and
 * row double-clicks only raise events carrying a key, an id or a name, and the panel takes no
 * further action itself. Until ShowSummary is called, the lists are empty and the labels show
 * placeholder text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using TalnoTo.History;

namespace TalnoTo.Modules.QueryHistoric
{
    /// <summary>
    /// Onglet Statistiques des requetes : un en-tete (bouton Retour et titre rappelant le filtre),
    /// un bandeau de synthese (total / erreurs, bouton Erreurs), une barre par jour et cinq
    /// classements (par connexion / environnement / executeur, les plus longues requetes, les plus
    /// rejouees). Toutes les actions (boutons, barres, double-clic d'une ligne) passent par des
    /// evenements : le panel ne connait ni le coordinateur ni la vue.
    /// </summary>
    public class SummaryPanel : XtraUserControl
    {
        public event Action BackClicked;
        public event Action ShowFailedClicked;
        /// <summary>
        /// Raised again from the chart's own DaySelected through chart_DaySelected.
        /// </summary>
        public event Action<DateTime> DaySelected;       // jour designe sur le graphique

        // Lignes des tableaux activables (double-clic sur une ligne) : restreint la vue sur une
        // connexion, un environnement, un executeur, une execution ou une requete.
        public event Action<string> ConnectionChosen;     // nom de connexion
        public event Action<string> RunByChosen;          // executeur
        public event Action<string> EnvironmentChosen;    // environnement
        /// <summary>
        /// Carries SlowRow.Id, copied from the summary's Slowest entries.
        /// </summary>
        public event Action<string> ExecutionChosen;      // identifiant d'une execution
        /// <summary>
        /// Carries RerunRow.Name rather than its Hash, so handlers only receive the displayed
        /// label.
        /// </summary>
        public event Action<string> QueryChosen;          // intitule de la requete designee

        // Lignes affichees par chaque classement.
        private List<GroupRow> connectionRows = new List<GroupRow>();
        private List<GroupRow> environmentRows = new List<GroupRow>();
        private List<GroupRow> runByRows = new List<GroupRow>();
        private List<SlowRow> slowestRows = new List<SlowRow>();
        /// <summary>
        /// Each ShowSummary call replaces these lists with new instances and rebinds the grids to
        /// them, instead of clearing them in place.
        /// </summary>
        private List<RerunRow> rerunRows = new List<RerunRow>();

        /// <summary>
        /// Owned container for designer components, released in Dispose when non-null.
        /// </summary>
        private IContainer components;
        private PanelControl panelHeader;
        private SimpleButton buttonBack;
        private LabelControl labelTitle;
        private PanelControl panelTotals;
        private LabelControl labelTotal;
        private LabelControl labelFailed;
        private SimpleButton buttonShowFailed;
        private LabelControl labelChartHint;
        /// <summary>
        /// Its DaySelected event is wired to chart_DaySelected in InitializeComponent.
        /// </summary>
        private SummaryBars chart;
        private TableLayoutPanel tableGrids;
        private GridControl gridConnections;
        private GridView viewConnections;
        private GridColumn colConnectionName;
        private GridColumn colConnectionRuns;
        private GridColumn colConnectionFailed;
        private GridControl gridEnvironments;
        private GridView viewEnvironments;
        private GridColumn colEnvironmentName;
        private GridColumn colEnvironmentRuns;
        private GridColumn colEnvironmentFailed;
        private GridControl gridRunBy;
        private GridView viewRunBy;
        private GridColumn colRunByName;
        private GridColumn colRunByRuns;
        private GridColumn colRunByFailed;
        private GridControl gridSlowest;
        private GridView viewSlowest;
        private GridColumn colSlowestName;
        private GridColumn colSlowestConnection;
        private GridColumn colSlowestMs;
        private GridColumn colSlowestStart;
        private GridControl gridRerun;
        private GridView viewRerun;
        private GridColumn colRerunName;
        private GridColumn colRerunRuns;
        private GridColumn colRerunTotalMs;
        private GridColumn colRerunLast;

        public SummaryPanel()
        {
            // Every other member dereferences the controls created here, so this must run first.
            InitializeComponent();
        }

        /// <summary>
        /// s must be non-null; filterNote may be null or empty.
        /// </summary>
        public void ShowSummary(HistorySummary s, string filterNote)
        {
            // With an empty note the title is Texts.Summarized alone; with a note, the separator
            // and the note are appended.
            labelTitle.Text = Texts.Summarized + (string.IsNullOrEmpty(filterNote) ? string.Empty : Texts.SemiColSeparator + filterNote);
            // The singular suffix is used only when Total is exactly 1, so a total of 0 takes the
            // plural form.
            labelTotal.Text = s.Total.ToString(Texts.IntegerFormat) + (s.Total == 1 ? Texts.SummaryTotalLabelSingular : Texts.SummaryTotalLabel);
            labelFailed.Text = s.Failed.ToString(Texts.IntegerFormat) + Texts.SummaryFailedLabelPrefix + s.FailedPercent.ToString(Texts.PercentFormat) + Texts.PercentSign;
            // With Failed at 0 the button cannot be clicked, although ClickShowFailed still raises
            // the event.
            buttonShowFailed.Enabled = s.Failed > 0;
            chart.SetDays(s.PerDay);

            // The three groupings share one projection: Key is kept for filtering while Name is
            // what the grid shows.
            connectionRows = s.ByConnection.Select(i => new GroupRow { Key = i.Key, Name = i.Name, Runs = i.Runs, Failed = i.Failed }).ToList();
            environmentRows = s.ByEnvironment.Select(i => new GroupRow { Key = i.Key, Name = i.Name, Runs = i.Runs, Failed = i.Failed }).ToList();
            runByRows = s.ByRunBy.Select(i => new GroupRow { Key = i.Key, Name = i.Name, Runs = i.Runs, Failed = i.Failed }).ToList();
            // StartUtc is treated as UTC whatever its stored Kind, then converted to local time;
            // for example, 10:00 becomes 12:00 on a UTC+2 machine.
            slowestRows = s.Slowest.Select(i => new SlowRow
            {
                Id = i.Id,
                Name = TalnoTo.History.HistoryText.NameOf(i),
                Connection = i.ConnectionName,
                Ms = i.DurationMs,
                Start = DateTime.SpecifyKind(i.StartUtc, DateTimeKind.Utc).ToLocalTime()
            }).ToList();
            rerunRows = s.MostRerun.Select(i => new RerunRow
            {
                Hash = i.SqlHash,
                Name = i.Name,
                Runs = i.Runs,
                TotalMs = i.TotalMs,
                Last = DateTime.SpecifyKind(i.LastStartUtc, DateTimeKind.Utc).ToLocalTime()
            }).ToList();

            // The grids are bound only after all five lists are built.
            gridConnections.DataSource = connectionRows;
            gridEnvironments.DataSource = environmentRows;
            gridRunBy.DataSource = runByRows;
            gridSlowest.DataSource = slowestRows;
            gridRerun.DataSource = rerunRows;
        }

        // ---- accesseurs destines aux tests ------------------------------------------------

        public string TotalText { get { return labelTotal.Text; } }
        public string FailedText { get { return labelFailed.Text; } }
        public string TitleText { get { return labelTitle.Text; } }
        public bool ShowFailedEnabled { get { return buttonShowFailed.Enabled; } }

        /// <summary>
        /// Delegates to the chart, which holds the days passed to SetDays.
        /// </summary>
        public IReadOnlyList<DayCount> Days { get { return chart.Days; } }
        public IReadOnlyList<GroupRow> ConnectionRows { get { return connectionRows; } }
        public IReadOnlyList<GroupRow> EnvironmentRows { get { return environmentRows; } }
        /// <summary>
        /// Returns the caption set in InitializeComponent; ShowSummary never changes it.
        /// </summary>
        public string EnvironmentCaption { get { return viewEnvironments.ViewCaption; } }
        public IReadOnlyList<GroupRow> RunByRows { get { return runByRows; } }
        public IReadOnlyList<SlowRow> SlowestRows { get { return slowestRows; } }
        public IReadOnlyList<RerunRow> RerunRows { get { return rerunRows; } }

        /// <summary>Simule le clic sur la barre du jour designe.</summary>
        public void ClickBar(int index)
        {
            // Any DaySelected that results reaches subscribers through chart_DaySelected.
            chart.ClickBar(index);
        }

        /// <summary>Simule le clic sur le bouton Retour.</summary>
        public void ClickBack()
        {
            // Calls the handler directly, so it works whatever the button's state.
            buttonBack_Click(this, EventArgs.Empty);
        }

        /// <summary>Simule le clic sur le bouton Erreurs.</summary>
        public void ClickShowFailed()
        {
            // Bypasses buttonShowFailed.Enabled, so the event fires even when Failed is 0.
            buttonShowFailed_Click(this, EventArgs.Empty);
        }

        /// <summary>Simule l'activation (double-clic) de la ligne designee du classement connexions.</summary>
        public void ActivateConnection(int index)
        {
            // An index outside the list is ignored; for example, index 3 with three rows raises
            // nothing.
            if (index >= 0 && index < connectionRows.Count) Activate(ConnectionChosen, connectionRows[index].Key);
        }

        /// <summary>Simule l'activation (double-clic) de la ligne designee du classement executeurs.</summary>
        public void ActivateRunBy(int index)
        {
            if (index >= 0 && index < runByRows.Count) Activate(RunByChosen, runByRows[index].Key);
        }

        /// <summary>Simule l'activation (double-clic) de la ligne designee du classement environnements.</summary>
        public void ActivateEnvironment(int index)
        {
            if (index >= 0 && index < environmentRows.Count) Activate(EnvironmentChosen, environmentRows[index].Key);
        }

        /// <summary>Simule l'activation (double-clic) de la ligne designee du classement par duree.</summary>
        public void ActivateSlowest(int index)
        {
            // Passes the execution Id, not the displayed name.
            if (index >= 0 && index < slowestRows.Count) Activate(ExecutionChosen, slowestRows[index].Id);
        }

        /// <summary>Simule l'activation (double-clic) de la ligne designee du classement par repetition.</summary>
        public void ActivateRerun(int index)
        {
            if (index >= 0 && index < rerunRows.Count) Activate(QueryChosen, rerunRows[index].Name);
        }

        /// <summary>
        /// Shared by the double-click handlers and the test methods, so both paths raise the same
        /// event with the same value.
        /// </summary>
        private static void Activate(Action<string> chosen, string filter)
        {
            // With no subscribers, nothing happens.
            if (chosen != null) chosen(filter);
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            if (BackClicked != null) BackClicked();
        }

        private void buttonShowFailed_Click(object sender, EventArgs e)
        {
            if (ShowFailedClicked != null) ShowFailedClicked();
        }

        private void chart_DaySelected(DateTime day)
        {
            if (DaySelected != null) DaySelected(day);
        }

        // Double-clic : n'agit que si le pointeur se trouve sur une ligne de donnees,
        // jamais sur l'en-tete ou le vide.

        private static bool OverRow(GridView view)
        {
            // Reads the pointer position when the handler runs and converts it from screen to grid
            // client coordinates. Clicks on the caption, the column headers or the empty area give
            // InRow false.
            return view.CalcHitInfo(view.GridControl.PointToClient(Cursor.Position)).InRow;
        }

        private void viewConnections_DoubleClick(object sender, EventArgs e)
        {
            // Both conditions must hold: the pointer is over a data row, and the focused row, set
            // by the first click, is a GroupRow.
            if (OverRow(viewConnections) && viewConnections.GetFocusedRow() is GroupRow g) Activate(ConnectionChosen, g.Key);
        }

        private void viewEnvironments_DoubleClick(object sender, EventArgs e)
        {
            if (OverRow(viewEnvironments) && viewEnvironments.GetFocusedRow() is GroupRow g) Activate(EnvironmentChosen, g.Key);
        }

        private void viewRunBy_DoubleClick(object sender, EventArgs e)
        {
            if (OverRow(viewRunBy) && viewRunBy.GetFocusedRow() is GroupRow g) Activate(RunByChosen, g.Key);
        }

        private void viewSlowest_DoubleClick(object sender, EventArgs e)
        {
            // Raises ExecutionChosen with the row's Id.
            if (OverRow(viewSlowest) && viewSlowest.GetFocusedRow() is SlowRow r) Activate(ExecutionChosen, r.Id);
        }

        private void viewRerun_DoubleClick(object sender, EventArgs e)
        {
            // Raises QueryChosen with the row's Name.
            if (OverRow(viewRerun) && viewRerun.GetFocusedRow() is RerunRow r) Activate(QueryChosen, r.Name);
        }

        protected override void Dispose(bool disposing)
        {
            // Components are released only on the explicit Dispose path, not during finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout between BeginInit/SuspendLayout and EndInit/ResumeLayout. Controls are
        /// added in reverse visual order: the Fill table goes first and the header last, so the
        /// header docks at the very top. The six-column table holds three grids spanning two
        /// columns each in the first row and two grids spanning three columns each in the second.
        /// Grid columns bind by FieldName to the row properties.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            panelHeader = new PanelControl();
            buttonBack = new SimpleButton();
            labelTitle = new LabelControl();
            panelTotals = new PanelControl();
            labelTotal = new LabelControl();
            labelFailed = new LabelControl();
            buttonShowFailed = new SimpleButton();
            labelChartHint = new LabelControl();
            chart = new SummaryBars();
            tableGrids = new TableLayoutPanel();
            gridConnections = new GridControl();
            viewConnections = new GridView();
            colConnectionName = new GridColumn();
            colConnectionRuns = new GridColumn();
            colConnectionFailed = new GridColumn();
            gridEnvironments = new GridControl();
            viewEnvironments = new GridView();
            colEnvironmentName = new GridColumn();
            colEnvironmentRuns = new GridColumn();
            colEnvironmentFailed = new GridColumn();
            gridRunBy = new GridControl();
            viewRunBy = new GridView();
            colRunByName = new GridColumn();
            colRunByRuns = new GridColumn();
            colRunByFailed = new GridColumn();
            gridSlowest = new GridControl();
            viewSlowest = new GridView();
            colSlowestName = new GridColumn();
            colSlowestConnection = new GridColumn();
            colSlowestMs = new GridColumn();
            colSlowestStart = new GridColumn();
            gridRerun = new GridControl();
            viewRerun = new GridView();
            colRerunName = new GridColumn();
            colRerunRuns = new GridColumn();
            colRerunTotalMs = new GridColumn();
            colRerunLast = new GridColumn();
            ((ISupportInitialize)panelHeader).BeginInit();
            ((ISupportInitialize)panelTotals).BeginInit();
            ((ISupportInitialize)gridConnections).BeginInit();
            ((ISupportInitialize)viewConnections).BeginInit();
            ((ISupportInitialize)gridEnvironments).BeginInit();
            ((ISupportInitialize)viewEnvironments).BeginInit();
            ((ISupportInitialize)gridRunBy).BeginInit();
            ((ISupportInitialize)viewRunBy).BeginInit();
            ((ISupportInitialize)gridSlowest).BeginInit();
            ((ISupportInitialize)viewSlowest).BeginInit();
            ((ISupportInitialize)gridRerun).BeginInit();
            ((ISupportInitialize)viewRerun).BeginInit();
            panelHeader.SuspendLayout();
            panelTotals.SuspendLayout();
            tableGrids.SuspendLayout();
            SuspendLayout();

            // buttonBack
            buttonBack.Location = new Point(8, 8);
            buttonBack.Name = nameof(buttonBack);
            buttonBack.Size = new Size(150, 24);
            buttonBack.TabIndex = 0;
            buttonBack.Text = Texts.SummaryBackButton;
            buttonBack.ToolTip = Texts.SummaryBackButtonToolTip;
            buttonBack.Click += buttonBack_Click;

            // labelTitle
            labelTitle.Appearance.Font = new Font(Texts.SummaryFontName, 10.5f, FontStyle.Bold);
            labelTitle.Appearance.Options.UseFont = true;
            labelTitle.Location = new Point(172, 11);
            labelTitle.Name = nameof(labelTitle);
            labelTitle.Size = new Size(60, 19);
            labelTitle.TabIndex = 1;
            labelTitle.Text = Texts.Summarized;

            // panelHeader
            panelHeader.BorderStyle = BorderStyles.NoBorder;
            panelHeader.Dock = DockStyle.Top;
            panelHeader.Location = new Point(0, 0);
            panelHeader.Name = nameof(panelHeader);
            panelHeader.Size = new Size(900, 40);
            panelHeader.TabIndex = 0;
            panelHeader.Controls.Add(buttonBack);
            panelHeader.Controls.Add(labelTitle);

            // labelTotal
            labelTotal.Appearance.Font = new Font(Texts.SummaryFontName, 14f, FontStyle.Bold);
            labelTotal.Appearance.Options.UseFont = true;
            labelTotal.Location = new Point(12, 8);
            labelTotal.Name = nameof(labelTotal);
            labelTotal.Size = new Size(120, 25);
            labelTotal.TabIndex = 0;
            labelTotal.Text = Texts.SummaryTotalPlaceholder;

            // labelFailed
            labelFailed.Appearance.Font = new Font(Texts.SummaryFontName, 14f, FontStyle.Bold);
            labelFailed.Appearance.Options.UseFont = true;
            labelFailed.Location = new Point(260, 8);
            labelFailed.Name = nameof(labelFailed);
            labelFailed.Size = new Size(120, 25);
            labelFailed.TabIndex = 1;
            labelFailed.Text = Texts.SummaryFailedPlaceholder;

            // buttonShowFailed
            buttonShowFailed.Location = new Point(560, 9);
            buttonShowFailed.Name = nameof(buttonShowFailed);
            buttonShowFailed.Size = new Size(150, 24);
            buttonShowFailed.TabIndex = 2;
            buttonShowFailed.Text = Texts.SummaryShowFailedButton;
            buttonShowFailed.ToolTip = Texts.SummaryShowFailedToolTip;
            buttonShowFailed.Click += buttonShowFailed_Click;

            // panelTotals
            panelTotals.BorderStyle = BorderStyles.NoBorder;
            panelTotals.Dock = DockStyle.Top;
            panelTotals.Location = new Point(0, 40);
            panelTotals.Name = nameof(panelTotals);
            panelTotals.Size = new Size(900, 42);
            panelTotals.TabIndex = 1;
            panelTotals.Controls.Add(labelTotal);
            panelTotals.Controls.Add(labelFailed);
            panelTotals.Controls.Add(buttonShowFailed);

            // chart
            chart.Dock = DockStyle.Top;
            chart.Location = new Point(0, 102);
            chart.Name = nameof(chart);
            chart.Size = new Size(900, 150);
            chart.TabIndex = 3;
            chart.DaySelected += chart_DaySelected;

            // labelChartHint
            labelChartHint.Dock = DockStyle.Top;
            labelChartHint.Appearance.Options.UseTextOptions = true;
            labelChartHint.Padding = new Padding(12, 2, 0, 2);
            labelChartHint.Location = new Point(0, 82);
            labelChartHint.Name = nameof(labelChartHint);
            labelChartHint.Size = new Size(900, 20);
            labelChartHint.TabIndex = 2;
            labelChartHint.Text = Texts.SummaryChartHint;

            // tableGrids
            tableGrids.ColumnCount = 6;
            tableGrids.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66f));
            tableGrids.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66f));
            tableGrids.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66f));
            tableGrids.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66f));
            tableGrids.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66f));
            tableGrids.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.66f));
            tableGrids.RowCount = 2;
            tableGrids.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            tableGrids.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            tableGrids.Dock = DockStyle.Fill;
            tableGrids.Location = new Point(0, 252);
            tableGrids.Name = nameof(tableGrids);
            tableGrids.Padding = new Padding(6, 4, 6, 6);
            tableGrids.Size = new Size(900, 300);
            tableGrids.TabIndex = 4;
            tableGrids.Controls.Add(gridConnections, 0, 0);
            tableGrids.SetColumnSpan(gridConnections, 2);
            tableGrids.Controls.Add(gridEnvironments, 2, 0);
            tableGrids.SetColumnSpan(gridEnvironments, 2);
            tableGrids.Controls.Add(gridRunBy, 4, 0);
            tableGrids.SetColumnSpan(gridRunBy, 2);
            tableGrids.Controls.Add(gridSlowest, 0, 1);
            tableGrids.SetColumnSpan(gridSlowest, 3);
            tableGrids.Controls.Add(gridRerun, 3, 1);
            tableGrids.SetColumnSpan(gridRerun, 3);

            // gridConnections
            gridConnections.Dock = DockStyle.Fill;
            gridConnections.Margin = new Padding(3);
            gridConnections.MainView = viewConnections;
            gridConnections.Name = nameof(gridConnections);
            gridConnections.TabIndex = 0;
            gridConnections.ViewCollection.AddRange(new BaseView[] { viewConnections });

            // viewConnections
            viewConnections.GridControl = gridConnections;
            viewConnections.Name = nameof(viewConnections);
            viewConnections.OptionsBehavior.Editable = false;
            viewConnections.OptionsView.ColumnAutoWidth = true;
            viewConnections.OptionsView.ShowGroupPanel = false;
            viewConnections.OptionsView.ShowIndicator = false;
            viewConnections.OptionsView.ShowViewCaption = true;
            viewConnections.ViewCaption = Texts.SummaryByConnectionCaption;
            viewConnections.Appearance.ViewCaption.Font = new Font(Texts.SummaryFontName, 9f, FontStyle.Bold);
            viewConnections.Appearance.ViewCaption.Options.UseFont = true;
            viewConnections.DoubleClick += viewConnections_DoubleClick;
            viewConnections.Columns.AddRange(new GridColumn[] { colConnectionName, colConnectionRuns, colConnectionFailed });

            colConnectionName.Caption = Texts.ConnectionColumn;
            colConnectionName.FieldName = Texts.NameField;
            colConnectionName.Name = nameof(colConnectionName);
            colConnectionName.Visible = true;
            colConnectionName.VisibleIndex = 0;
            colConnectionName.Width = 140;

            colConnectionRuns.Caption = Texts.RunsColumn;
            colConnectionRuns.FieldName = Texts.RunsColumn;
            colConnectionRuns.Name = nameof(colConnectionRuns);
            colConnectionRuns.Visible = true;
            colConnectionRuns.VisibleIndex = 1;
            colConnectionRuns.Width = 50;
            colConnectionRuns.DisplayFormat.FormatType = FormatType.Numeric;
            colConnectionRuns.DisplayFormat.FormatString = Texts.IntegerFormat;

            colConnectionFailed.Caption = Texts.FailedColumn;
            colConnectionFailed.FieldName = Texts.FailedColumn;
            colConnectionFailed.Name = nameof(colConnectionFailed);
            colConnectionFailed.Visible = true;
            colConnectionFailed.VisibleIndex = 2;
            colConnectionFailed.Width = 50;
            colConnectionFailed.DisplayFormat.FormatType = FormatType.Numeric;
            colConnectionFailed.DisplayFormat.FormatString = Texts.IntegerFormat;

            // gridEnvironments
            gridEnvironments.Dock = DockStyle.Fill;
            gridEnvironments.Margin = new Padding(3);
            gridEnvironments.MainView = viewEnvironments;
            gridEnvironments.Name = nameof(gridEnvironments);
            gridEnvironments.TabIndex = 1;
            gridEnvironments.ViewCollection.AddRange(new BaseView[] { viewEnvironments });

            // viewEnvironments
            viewEnvironments.GridControl = gridEnvironments;
            viewEnvironments.Name = nameof(viewEnvironments);
            viewEnvironments.OptionsBehavior.Editable = false;
            viewEnvironments.OptionsView.ColumnAutoWidth = true;
            viewEnvironments.OptionsView.ShowGroupPanel = false;
            viewEnvironments.OptionsView.ShowIndicator = false;
            viewEnvironments.OptionsView.ShowViewCaption = true;
            viewEnvironments.ViewCaption = Texts.SummaryByEnvironmentCaption;
            viewEnvironments.Appearance.ViewCaption.Font = new Font(Texts.SummaryFontName, 9f, FontStyle.Bold);
            viewEnvironments.Appearance.ViewCaption.Options.UseFont = true;
            viewEnvironments.DoubleClick += viewEnvironments_DoubleClick;
            viewEnvironments.Columns.AddRange(new GridColumn[] { colEnvironmentName, colEnvironmentRuns, colEnvironmentFailed });

            colEnvironmentName.Caption = Texts.EnvironmentColumn;
            colEnvironmentName.FieldName = Texts.NameField;
            colEnvironmentName.Name = nameof(colEnvironmentName);
            colEnvironmentName.Visible = true;
            colEnvironmentName.VisibleIndex = 0;
            colEnvironmentName.Width = 140;

            colEnvironmentRuns.Caption = Texts.RunsColumn;
            colEnvironmentRuns.FieldName = Texts.RunsColumn;
            colEnvironmentRuns.Name = nameof(colEnvironmentRuns);
            colEnvironmentRuns.Visible = true;
            colEnvironmentRuns.VisibleIndex = 1;
            colEnvironmentRuns.Width = 50;
            colEnvironmentRuns.DisplayFormat.FormatType = FormatType.Numeric;
            colEnvironmentRuns.DisplayFormat.FormatString = Texts.IntegerFormat;

            colEnvironmentFailed.Caption = Texts.FailedColumn;
            colEnvironmentFailed.FieldName = Texts.FailedColumn;
            colEnvironmentFailed.Name = nameof(colEnvironmentFailed);
            colEnvironmentFailed.Visible = true;
            colEnvironmentFailed.VisibleIndex = 2;
            colEnvironmentFailed.Width = 50;
            colEnvironmentFailed.DisplayFormat.FormatType = FormatType.Numeric;
            colEnvironmentFailed.DisplayFormat.FormatString = Texts.IntegerFormat;

            // gridRunBy
            gridRunBy.Dock = DockStyle.Fill;
            gridRunBy.Margin = new Padding(3);
            gridRunBy.MainView = viewRunBy;
            gridRunBy.Name = nameof(gridRunBy);
            gridRunBy.TabIndex = 2;
            gridRunBy.ViewCollection.AddRange(new BaseView[] { viewRunBy });

            // viewRunBy
            viewRunBy.GridControl = gridRunBy;
            viewRunBy.Name = nameof(viewRunBy);
            viewRunBy.OptionsBehavior.Editable = false;
            viewRunBy.OptionsView.ColumnAutoWidth = true;
            viewRunBy.OptionsView.ShowGroupPanel = false;
            viewRunBy.OptionsView.ShowIndicator = false;
            viewRunBy.OptionsView.ShowViewCaption = true;
            viewRunBy.ViewCaption = Texts.SummaryByRunByCaption;
            viewRunBy.Appearance.ViewCaption.Font = new Font(Texts.SummaryFontName, 9f, FontStyle.Bold);
            viewRunBy.Appearance.ViewCaption.Options.UseFont = true;
            viewRunBy.DoubleClick += viewRunBy_DoubleClick;
            viewRunBy.Columns.AddRange(new GridColumn[] { colRunByName, colRunByRuns, colRunByFailed });

            colRunByName.Caption = Texts.RunByColumn;
            colRunByName.FieldName = Texts.NameField;
            colRunByName.Name = nameof(colRunByName);
            colRunByName.Visible = true;
            colRunByName.VisibleIndex = 0;
            colRunByName.Width = 140;

            colRunByRuns.Caption = Texts.RunsColumn;
            colRunByRuns.FieldName = Texts.RunsColumn;
            colRunByRuns.Name = nameof(colRunByRuns);
            colRunByRuns.Visible = true;
            colRunByRuns.VisibleIndex = 1;
            colRunByRuns.Width = 50;
            colRunByRuns.DisplayFormat.FormatType = FormatType.Numeric;
            colRunByRuns.DisplayFormat.FormatString = Texts.IntegerFormat;

            colRunByFailed.Caption = Texts.FailedColumn;
            colRunByFailed.FieldName = Texts.FailedColumn;
            colRunByFailed.Name = nameof(colRunByFailed);
            colRunByFailed.Visible = true;
            colRunByFailed.VisibleIndex = 2;
            colRunByFailed.Width = 50;
            colRunByFailed.DisplayFormat.FormatType = FormatType.Numeric;
            colRunByFailed.DisplayFormat.FormatString = Texts.IntegerFormat;

            // gridSlowest
            gridSlowest.Dock = DockStyle.Fill;
            gridSlowest.Margin = new Padding(3);
            gridSlowest.MainView = viewSlowest;
            gridSlowest.Name = nameof(gridSlowest);
            gridSlowest.TabIndex = 3;
            gridSlowest.ViewCollection.AddRange(new BaseView[] { viewSlowest });

            // viewSlowest
            viewSlowest.GridControl = gridSlowest;
            viewSlowest.Name = nameof(viewSlowest);
            viewSlowest.OptionsBehavior.Editable = false;
            viewSlowest.OptionsView.ColumnAutoWidth = true;
            viewSlowest.OptionsView.ShowGroupPanel = false;
            viewSlowest.OptionsView.ShowIndicator = false;
            viewSlowest.OptionsView.ShowViewCaption = true;
            viewSlowest.ViewCaption = Texts.SummarySlowestCaption;
            viewSlowest.Appearance.ViewCaption.Font = new Font(Texts.SummaryFontName, 9f, FontStyle.Bold);
            viewSlowest.Appearance.ViewCaption.Options.UseFont = true;
            viewSlowest.DoubleClick += viewSlowest_DoubleClick;
            viewSlowest.Columns.AddRange(new GridColumn[] { colSlowestName, colSlowestConnection, colSlowestMs, colSlowestStart });

            colSlowestName.Caption = Texts.QueryColumn;
            colSlowestName.FieldName = Texts.NameField;
            colSlowestName.Name = nameof(colSlowestName);
            colSlowestName.Visible = true;
            colSlowestName.VisibleIndex = 0;
            colSlowestName.Width = 200;

            colSlowestConnection.Caption = Texts.ConnectionColumn;
            colSlowestConnection.FieldName = Texts.ConnectionColumn;
            colSlowestConnection.Name = nameof(colSlowestConnection);
            colSlowestConnection.Visible = true;
            colSlowestConnection.VisibleIndex = 1;
            colSlowestConnection.Width = 110;

            colSlowestMs.Caption = Texts.DurationColumn;
            colSlowestMs.FieldName = Texts.MsField;
            colSlowestMs.Name = nameof(colSlowestMs);
            colSlowestMs.Visible = true;
            colSlowestMs.VisibleIndex = 2;
            colSlowestMs.Width = 70;
            colSlowestMs.DisplayFormat.FormatType = FormatType.Numeric;
            colSlowestMs.DisplayFormat.FormatString = Texts.IntegerFormat;

            colSlowestStart.Caption = Texts.StartColumn;
            colSlowestStart.FieldName = Texts.StartField;
            colSlowestStart.Name = nameof(colSlowestStart);
            colSlowestStart.Visible = true;
            colSlowestStart.VisibleIndex = 3;
            colSlowestStart.Width = 120;
            colSlowestStart.DisplayFormat.FormatType = FormatType.DateTime;
            colSlowestStart.DisplayFormat.FormatString = Texts.DateTimeFormat;

            // gridRerun
            gridRerun.Dock = DockStyle.Fill;
            gridRerun.Margin = new Padding(3);
            gridRerun.MainView = viewRerun;
            gridRerun.Name = nameof(gridRerun);
            gridRerun.TabIndex = 4;
            gridRerun.ViewCollection.AddRange(new BaseView[] { viewRerun });

            // viewRerun
            viewRerun.GridControl = gridRerun;
            viewRerun.Name = nameof(viewRerun);
            viewRerun.OptionsBehavior.Editable = false;
            viewRerun.OptionsView.ColumnAutoWidth = true;
            viewRerun.OptionsView.ShowGroupPanel = false;
            viewRerun.OptionsView.ShowIndicator = false;
            viewRerun.OptionsView.ShowViewCaption = true;
            viewRerun.ViewCaption = Texts.SummaryRerunCaption;
            viewRerun.Appearance.ViewCaption.Font = new Font(Texts.SummaryFontName, 9f, FontStyle.Bold);
            viewRerun.Appearance.ViewCaption.Options.UseFont = true;
            viewRerun.DoubleClick += viewRerun_DoubleClick;
            viewRerun.Columns.AddRange(new GridColumn[] { colRerunName, colRerunRuns, colRerunTotalMs, colRerunLast });

            colRerunName.Caption = Texts.QueryColumn;
            colRerunName.FieldName = Texts.NameField;
            colRerunName.Name = nameof(colRerunName);
            colRerunName.Visible = true;
            colRerunName.VisibleIndex = 0;
            colRerunName.Width = 200;

            colRerunRuns.Caption = Texts.RunsColumn;
            colRerunRuns.FieldName = Texts.RunsColumn;
            colRerunRuns.Name = nameof(colRerunRuns);
            colRerunRuns.Visible = true;
            colRerunRuns.VisibleIndex = 1;
            colRerunRuns.Width = 50;
            colRerunRuns.DisplayFormat.FormatType = FormatType.Numeric;
            colRerunRuns.DisplayFormat.FormatString = Texts.IntegerFormat;

            colRerunTotalMs.Caption = Texts.TotalDurationColumn;
            colRerunTotalMs.FieldName = Texts.TotalMsField;
            colRerunTotalMs.Name = nameof(colRerunTotalMs);
            colRerunTotalMs.Visible = true;
            colRerunTotalMs.VisibleIndex = 2;
            colRerunTotalMs.Width = 80;
            colRerunTotalMs.DisplayFormat.FormatType = FormatType.Numeric;
            colRerunTotalMs.DisplayFormat.FormatString = Texts.IntegerFormat;

            colRerunLast.Caption = Texts.LastRunColumn;
            colRerunLast.FieldName = Texts.LastField;
            colRerunLast.Name = nameof(colRerunLast);
            colRerunLast.Visible = true;
            colRerunLast.VisibleIndex = 3;
            colRerunLast.Width = 120;
            colRerunLast.DisplayFormat.FormatType = FormatType.DateTime;
            colRerunLast.DisplayFormat.FormatString = Texts.DateTimeFormat;

            // SummaryPanel
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableGrids);
            Controls.Add(chart);
            Controls.Add(labelChartHint);
            Controls.Add(panelTotals);
            Controls.Add(panelHeader);
            Name = nameof(SummaryPanel);
            Size = new Size(900, 552);
            ((ISupportInitialize)panelHeader).EndInit();
            ((ISupportInitialize)panelTotals).EndInit();
            ((ISupportInitialize)gridConnections).EndInit();
            ((ISupportInitialize)viewConnections).EndInit();
            ((ISupportInitialize)gridEnvironments).EndInit();
            ((ISupportInitialize)viewEnvironments).EndInit();
            ((ISupportInitialize)gridRunBy).EndInit();
            ((ISupportInitialize)viewRunBy).EndInit();
            ((ISupportInitialize)gridSlowest).EndInit();
            ((ISupportInitialize)viewSlowest).EndInit();
            ((ISupportInitialize)gridRerun).EndInit();
            ((ISupportInitialize)viewRerun).EndInit();
            panelHeader.ResumeLayout(false);
            panelTotals.ResumeLayout(false);
            tableGrids.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
