using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using App.Ui;
using TalnoTo.App;
using TalnoTo.App.Reporting;
using TalnoTo.App.ReportSending;
using TalnoTo.App.Settings;
using TalnoTo.App.SpeedDial;
using TalnoTo.App.SpeedDial.Weather;
using TalnoTo.Tests.Shared;
using Xunit;

namespace RenleFen.Tests
{
    /// <summary>
    /// The two outside services, each pointed by its setting at its stand-in on this machine: a
    /// report sent from the report dialog reaches the relay (stubs/report-relay), which stores it
    /// and gives the reference the dialog shows; the speed dial's weather panel shows the forecast
    /// of the weather stand-in (stubs/weather) for the place set.
    /// </summary>
    public class ReportAndWeatherTests : IClassFixture<StartedApp>
    {
        [Fact]
        public void A_bug_report_from_the_dialog_reaches_the_relay_and_the_dialog_shows_its_reference()
        {
            string store = StartedApp.NewTemp("renlefen-reports");
            using (StandIn relay = StandIn.Start("report-relay", "--store", store))
            {
                OutsideServices.ReportEndpoint = relay.Url + "/api/report";
                UiThread.Run(() =>
                {
                    using (var dialog = new ReportDialog(ReportKind.Bug, null, null))
                    {
                        Control(dialog, "noteEdit").Text = "The grid froze after sorting twice.";
                        Task<ReportSendResult> sending = dialog.SendAsync();
                        UiThread.Wait(sending);

                        ReportSendResult result = sending.Result;
                        Assert.True(result.Ok, result.Error);
                        string stored = Path.Combine(store, result.ReferenceId + ".json");
                        Assert.True(File.Exists(stored), result.ReferenceId);
                        Assert.Contains("The grid froze after sorting twice.", File.ReadAllText(stored));
                        Assert.StartsWith("B-" + dialog.BuildReport().Signature.Substring(0, 8), result.ReferenceId);
                        Assert.Contains(result.ReferenceId, Control(dialog, "statusLabel").Text);
                    }
                });
            }
        }

        [Fact]
        public void A_report_the_relay_does_not_take_leaves_the_dialog_saying_why_and_ready_to_send_again()
        {
            using (StandIn relay = StandIn.Start("report-relay", "--store", StartedApp.NewTemp("renlefen-reports")))
            {
                OutsideServices.ReportEndpoint = relay.Url + "/api/reports";
                UiThread.Run(() =>
                {
                    using (var dialog = new ReportDialog(ReportKind.Feedback, null, null))
                    {
                        Task<ReportSendResult> sending = dialog.SendAsync();
                        UiThread.Wait(sending);

                        Assert.False(sending.Result.Ok);
                        Assert.Equal("The report was not sent: The report server answered with HTTP 404; the report was not taken.", Control(dialog, "statusLabel").Text);
                        Assert.True(Control(dialog, "sendButton").Enabled);
                    }
                });
            }
        }

        [Fact]
        public void The_speed_dial_shows_the_forecast_of_the_place_set()
        {
            using (StandIn weather = StandIn.Start("weather"))
            {
                OutsideServices.WeatherEndpoint = weather.Url + "/v1/forecast.json";
                UiThread.Run(() =>
                {
                    var settings = new SpeedDialSettings(AppHost.Hub);
                    settings.Service.Set(HostSettings.SpeedDial.WeatherApiKey, "test-key");
                    settings.Service.Set(HostSettings.SpeedDial.Location, "Lisbon");
                    try
                    {
                        using (var dial = new SpeedDialControl(AppHost.Projects, AppHost.Hub))
                        {
                            Control label = Control(dial, "weatherLabel");
                            UiThread.Until(() => label.Visible, "the weather panel");
                            Assert.StartsWith("Lisbon", label.Text);
                            Assert.Matches(@"-?\d", label.Text.Split('\n').Last());
                            Assert.Contains("Humidity", Control(dial, "weatherDetails").Text);
                            Assert.NotNull(((System.Windows.Forms.PictureBox)Control(dial, "weatherIcon")).Image);
                        }
                    }
                    finally
                    {
                        settings.Service.Reset(HostSettings.SpeedDial.WeatherApiKey);
                        settings.Service.Reset(HostSettings.SpeedDial.Location);
                    }

                    // A closed speed dial is let go: the settings keep no handler of it.
                    WeakReference closed = null;
                    var other = new System.Threading.Thread(() => { using (var dial = new SpeedDialControl(AppHost.Projects, AppHost.Hub)) closed = new WeakReference(dial); });
                    other.Start();
                    other.Join();
                    for (int round = 0; round < 2; round++)
                    {
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                    Assert.False(closed.IsAlive);
                });
            }
        }

        [Fact]
        public void A_place_the_weather_service_cannot_find_leaves_no_forecast_and_says_the_fetch_failed()
        {
            using (StandIn weather = StandIn.Start("weather"))
            {
                OutsideServices.WeatherEndpoint = weather.Url + "/v1/forecast.json";
                UiThread.Run(() =>
                {
                    var settings = new Settings { Location = "?!", WeatherApiKey = "test-key" };
                    using (var service = new WeatherService(new WeatherApiProvider(), settings, useTimer: false))
                    {
                        UiThread.Wait(service.FetchAsync());
                        Assert.True(service.LastFetchFailed);
                        Assert.Null(service.Latest);

                        settings.Location = "-33.92,18.42";
                        UiThread.Wait(service.FetchAsync());
                        Assert.False(service.LastFetchFailed);
                        Assert.Equal("-33.92,18.42", service.Latest.location.Name);
                    }
                });
            }
        }

        private static Control Control(Control parent, string name) => parent.Controls.Find(name, true).Single();

        private sealed class Settings : IWeatherSettings
        {
            public bool ShowWeather => true;
            public string Location { get; set; }
            public string WeatherApiKey { get; set; }
            public bool UseFahrenheit => false;
            public string TimeFormat => null;
            public int WeatherRefreshMinutes => 30;
        }

        /// <summary>A stand-in server of stubs/ (its build beside the tests' configuration) run under
        /// Mono on a free 127.0.0.1 port; ended when the test is done.</summary>
        private sealed class StandIn : IDisposable
        {
            private readonly Process process;

            private StandIn(Process process, string url)
            {
                this.process = process;
                Url = url;
            }

            public string Url { get; }

            public static StandIn Start(string name, params string[] arguments)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                var start = new ProcessStartInfo("mono", "\"" + Exe(name) + "\" --port " + port + string.Concat(arguments.Select(a => " \"" + a + "\"")))
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                };
                Process process = Process.Start(start);
                var standIn = new StandIn(process, "http://127.0.0.1:" + port);
                Task<string> first = process.StandardOutput.ReadLineAsync();
                if (!first.Wait(TimeSpan.FromSeconds(30)) || first.Result == null || !first.Result.StartsWith("listening on"))
                {
                    standIn.Dispose();
                    throw new InvalidOperationException(name + " did not start");
                }
                process.StandardOutput.ReadToEndAsync(); // its log of what it was asked
                return standIn;
            }

            private static string Exe(string name)
            {
                string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
                for (var folder = new DirectoryInfo(bin); folder != null; folder = folder.Parent)
                {
                    string exe = Path.Combine(folder.FullName, "stubs", name, "bin", Path.GetFileName(bin), name + ".exe");
                    if (File.Exists(exe)) return exe;
                }
                throw new FileNotFoundException("stubs/" + name + " was not built for " + bin);
            }

            public void Dispose()
            {
                if (!process.HasExited) process.Kill();
                process.WaitForExit(5000);
                process.Dispose();
            }
        }
    }
}
