using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using TalnoTo.App.Modules;
using TalnoTo.App.Projects;
using TalnoTo.App.Settings;
using TalnoTo.App.SpeedDial.Weather;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.App.SpeedDial
{
    /// <summary>
    /// The speed dial tab: a clock, a filter, and the rows of <see cref="SpeedDialModel"/> -
    /// favourite projects, recently used connections as cards, and the other projects. A project
    /// row makes that project active; a card makes its connection active, and its refresh button
    /// reloads the connection's objects, with the progress shown on the card.
    /// </summary>
    public class SpeedDialControl : XtraUserControl
    {
        private readonly ProjectService projects;
        private readonly HostServiceHub hub;
        private readonly SpeedDialSettings settings;
        private readonly TextEdit filterEdit;
        private readonly LabelControl clockLabel;
        private readonly LabelControl dateLabel;
        private readonly LabelControl weatherLabel;
        private readonly LabelControl weatherDetails;
        private readonly PictureBox weatherIcon;
        private readonly WeatherService weather;
        private readonly Panel rowsPanel;
        private readonly Timer clock;
        private readonly HashSet<SpeedDialSection> collapsed = new HashSet<SpeedDialSection>();
        private readonly List<ConnectionCardControl> cards = new List<ConnectionCardControl>();
        private Font headerFont;

        public SpeedDialControl(ProjectService projects, HostServiceHub hub)
        {
            this.projects = projects;
            this.hub = hub;
            settings = hub == null ? null : new SpeedDialSettings(hub);

            clockLabel = new LabelControl { Name = "clockLabel", Location = new Point(20, 12), AutoSize = true, Font = new Font(Font.FontFamily, 22f) };
            dateLabel = new LabelControl { Name = "dateLabel", Location = new Point(22, 52), AutoSize = true };
            weatherLabel = new LabelControl { Name = "weatherLabel", Location = new Point(300, 14), AutoSize = true, Visible = false };
            weatherDetails = new LabelControl { Name = "weatherDetails", Location = new Point(520, 14), AutoSize = true, Visible = false };
            weatherIcon = new PictureBox { Name = "weatherIcon", Location = new Point(260, 14), Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.Zoom, Visible = false };
            filterEdit = new TextEdit { Name = "filterEdit", Location = new Point(20, 80), Size = new Size(360, 20) };
            filterEdit.Properties.NullValuePrompt = "Filter projects and connections";
            filterEdit.Properties.NullValuePromptShowForEmptyValue = true;
            filterEdit.TextChanged += (sender, e) => Rebuild();
            rowsPanel = new Panel { Name = "rowsPanel", Location = new Point(20, 110), AutoScroll = true, Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
            rowsPanel.Resize += (sender, e) => LayoutRows();
            clock = new Timer { Interval = 15000 };
            clock.Tick += (sender, e) => TickClock();

            SuspendLayout();
            Controls.Add(clockLabel);
            Controls.Add(dateLabel);
            Controls.Add(weatherLabel);
            Controls.Add(weatherDetails);
            Controls.Add(weatherIcon);
            Controls.Add(filterEdit);
            Controls.Add(rowsPanel);
            Size = new Size(800, 600);
            ResumeLayout(false);
            rowsPanel.Size = new Size(Width - 40, Height - 120);

            if (projects != null)
            {
                projects.Changed += ProjectsChanged;
                projects.ActiveChanged += ProjectsChanged;
            }
            if (hub != null && hub.Metadata != null)
            {
                hub.Metadata.RefreshStarted += MetadataChanged;
                hub.Metadata.RefreshProgress += MetadataChanged;
                hub.Metadata.RefreshCompleted += MetadataChanged;
            }
            TickClock();
            Rebuild();
            clock.Start();
            if (settings != null)
            {
                weather = new WeatherService(new WeatherApiProvider(), settings);
                weather.Updated += (sender, e) => ShowWeather();
                settings.Service.Changed += SettingChanged;
                weather.SetVisible(true);
            }
        }

        private void SettingChanged(object sender, string key) { weather.RebuildDisplay(); weather.Tick(); if (!IsDisposed) { TickClock(); Rebuild(); } }

        /// <summary>The rows on show, after the filter and the collapsed sections.</summary>
        internal List<SpeedDialRow> Rows { get; private set; } = new List<SpeedDialRow>();

        private void TickClock()
        {
            DateTime now = DateTime.Now;
            clockLabel.Text = WeatherService.FormatTime(now, settings != null ? SafeTimeFormat() : null, System.Globalization.CultureInfo.CurrentCulture);
            dateLabel.Text = now.ToLongDateString();
        }

        /// <summary>The weather panel beside the clock: the condition's icon, the place, the temperature with the condition,
        /// today's high and low, and the rest of the forecast in a second column.</summary>
        private void ShowWeather()
        {
            if (IsDisposed)
            {
                return;
            }
            var shown = weather.Display;
            weatherLabel.Visible = weatherDetails.Visible = weatherIcon.Visible = weather.WeatherShown && weather.Latest != null;
            weatherLabel.Text = string.Join(Environment.NewLine, shown.Location, shown.Short, shown.ForecastTemperature);
            weatherDetails.Text = string.Join(Environment.NewLine, shown.Precipitation, shown.SunriseSunset, shown.FeelsLike, shown.Humidity, shown.Wind, shown.Uv);
            weatherIcon.Image = WeatherImages.Get(shown.ConditionImage);
        }

        private string SafeTimeFormat()
        {
            try
            {
                return settings.TimeFormat;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void ProjectsChanged(object sender, EventArgs e)
        {
            if (!IsDisposed)
            {
                Rebuild();
            }
        }

        /// <summary>Lists the rows again from the projects and the recent connections.</summary>
        private void Rebuild()
        {
            if (projects == null)
            {
                return;
            }
            Rows = SpeedDialModel.Rows(projects, filterEdit.Text, collapsed, DateTime.UtcNow);
            bool compact = false;
            try
            {
                compact = settings != null && settings.CompactDensity;
            }
            catch (Exception)
            {
            }
            rowsPanel.SuspendLayout();
            try
            {
                foreach (Control old in rowsPanel.Controls.Cast<Control>().ToList())
                {
                    old.Dispose();
                }
                rowsPanel.Controls.Clear();
                cards.Clear();
                foreach (SpeedDialRow row in Rows)
                {
                    rowsPanel.Controls.Add(CreateRow(row, compact));
                }
            }
            finally
            {
                rowsPanel.ResumeLayout(false);
            }
            LayoutRows();
        }

        private Control CreateRow(SpeedDialRow row, bool compact)
        {
            switch (row.Kind)
            {
                case SpeedDialRowKind.Header:
                    if (headerFont == null)
                    {
                        headerFont = new Font(Font, FontStyle.Bold);
                    }
                    var header = new LabelControl { Text = (row.Collapsed ? "\u25B8 " : "\u25BE ") + row.Text + " (" + row.Count + ")", Font = headerFont, AutoSize = false, Height = 28, Cursor = Cursors.Hand, Tag = row, TextAlign = ContentAlignment.BottomLeft };
                    header.Click += (sender, e) => ToggleSection(row.Section);
                    return header;
                case SpeedDialRowKind.Recent:
                    var card = new ConnectionCardControl { Project = row.Project, Connection = row.Connection, LastUsedText = row.Ago, Compact = compact, Tag = row };
                    card.IsSelected = ReferenceEquals(row.Connection, projects.ActiveConnection);
                    card.Height = card.PreferredCardHeight;
                    card.CardClicked += (sender, e) => projects.SetActive(row.Project, row.Connection);
                    card.RefreshClicked += (sender, e) => RefreshObjects(row.Project, row.Connection);
                    cards.Add(card);
                    return card;
                default:
                    var link = new LinkLabel { Text = row.Text, AutoSize = false, Height = 24, Tag = row, TextAlign = ContentAlignment.MiddleLeft, LinkBehavior = LinkBehavior.HoverUnderline };
                    link.LinkClicked += (sender, e) => projects.SetActive(row.Project, null);
                    return link;
            }
        }

        private void LayoutRows()
        {
            int width = Math.Max(200, rowsPanel.ClientSize.Width - 4);
            int top = rowsPanel.AutoScrollPosition.Y;
            foreach (Control control in rowsPanel.Controls)
            {
                control.SetBounds(0, top, width, control.Height);
                top += control.Height + 6;
            }
        }

        private void ToggleSection(SpeedDialSection section)
        {
            if (!collapsed.Remove(section))
            {
                collapsed.Add(section);
            }
            Rebuild();
        }

        private void RefreshObjects(ProjectInfo project, ConnectionInfo connection)
        {
            ConnectionRef reference = ConnectionRefFactory.Create(projects, project, connection);
            if (reference != null && hub != null && hub.Shell != null)
            {
                hub.Shell.RefreshObjects(reference);
            }
        }

        /// <summary>Shows a refresh's progress on the card of its connection.</summary>
        private void MetadataChanged(object sender, MetadataEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            foreach (ConnectionCardControl card in cards.Where(c => c.Connection != null && c.Connection.Id == e.ConnectionId))
            {
                card.RefreshStep = e.Step;
                card.RefreshPercent = e.Kind == MetadataEventKind.RefreshCompleted ? -1 : Math.Max(0, Math.Min(100, e.Percent));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                clock.Stop();
                clock.Dispose();
                if (weather != null)
                {
                    settings.Service.Changed -= SettingChanged;
                    weather.Dispose();
                }
                if (projects != null)
                {
                    projects.Changed -= ProjectsChanged;
                    projects.ActiveChanged -= ProjectsChanged;
                }
                if (hub != null && hub.Metadata != null)
                {
                    hub.Metadata.RefreshStarted -= MetadataChanged;
                    hub.Metadata.RefreshProgress -= MetadataChanged;
                    hub.Metadata.RefreshCompleted -= MetadataChanged;
                }
                if (headerFont != null)
                {
                    headerFont.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
