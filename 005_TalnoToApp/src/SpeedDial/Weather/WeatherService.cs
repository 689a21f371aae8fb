/*
 * Drives the weather card: while the view is visible, a 15-second timer calls Tick, which
 * refreshes the clock-dependent display and starts a forecast fetch when one is due. A fetch
 * stores the response with its time, rebuilds Display through WeatherRules.Describe and raises
 * Updated. Latest hides responses older than MaxAge. Tick and IsDue do nothing while the service
 * is hidden, so SetVisible(true) starts the cycle.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using App.Strings;

namespace TalnoTo.App.SpeedDial.Weather
{
    /// <summary>
    /// Owns the latest forecast, the refresh timer and the fetch. The view reads from here.
    /// </summary>
    public sealed class WeatherService : IDisposable
    {
        /// <summary>
        /// Age limit measured from the last successful fetch: data fetched at 10:00 is still served
        /// at exactly 11:00 and hidden from 11:00:01.
        /// </summary>
        public static readonly TimeSpan MaxAge = TimeSpan.FromMinutes(60);
        public const int TickSeconds = 15;

        private readonly IWeatherProvider provider;
        private readonly IWeatherSettings settings;
        /// <summary>
        /// Injected clock; every age check, refresh check and displayed time reads it instead of
        /// DateTime.Now directly.
        /// </summary>
        private readonly Func<DateTime> now;
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread's message loop, so ticks do not run
        /// alongside other UI code. It stays null when useTimer is false, and the caller must then
        /// call Tick itself.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer;

        private bool visible, fetching;
        private DateTime? lastFetchedAt;
        /// <summary>
        /// Set on every attempt, including failed ones, so a failure waits a full refresh interval
        /// before the next try unless the key or location changes.
        /// </summary>
        private DateTime? lastAttemptAt;
        private string lastAttemptKey;
        private WeatherApiResponse latest;
        private WeatherRules.Display display = new WeatherRules.Display();

        private bool disposed;
        /// <summary>How many times the provider was actually called.</summary>
        public int FetchCount { get; private set; }
        public bool LastFetchFailed { get; private set; }

        public WeatherService(IWeatherProvider provider, IWeatherSettings settings, Func<DateTime> now = null, bool useTimer = true)
        {
            this.provider = provider;
            this.settings = settings;
            this.now = now ?? (() => DateTime.Now);

            if (useTimer)
            {
                timer = new System.Windows.Forms.Timer { Interval = TickSeconds * 1000 };
                timer.Tick += delegate { Tick(); };
            }
        }

        public event EventHandler Updated;

        public bool Visible { get { return visible; } }
        public bool IsFetching { get { return fetching; } }

        public WeatherApiResponse Latest
        {
            get
            {
                // Stale or missing data reads as null, which makes Describe produce an empty card.
                return latest != null && lastFetchedAt.HasValue && now() - lastFetchedAt.Value <= MaxAge
                    ? latest
                    : null;
            }
        }

        public WeatherRules.Display Display { get { return display; } }

        /// <summary>Weather is shown when it is switched on and an API key is set; it is ready
        /// to fetch once a location is set as well.</summary>
        public bool WeatherShown { get { return settings.ShowWeather && !string.IsNullOrWhiteSpace(settings.WeatherApiKey); } }
        /// <summary>
        /// Being ready also requires a non-blank location, so IsDue and FetchAsync stay idle until
        /// one is set.
        /// </summary>
        public bool WeatherReady { get { return WeatherShown && !string.IsNullOrWhiteSpace(settings.Location); } }

        public DateTime Now { get { return now(); } }

        public string TimeText { get { return FormatTime(now(), settings.TimeFormat, System.Globalization.CultureInfo.CurrentCulture); } }
        public string DateText { get { return now().ToString(StringTable.Text248(), System.Globalization.CultureInfo.CurrentCulture); } }

        /// <summary>Time of day rendered in the chosen format, or else the culture's short time.</summary>
        public static string FormatTime(DateTime time, string format, System.Globalization.CultureInfo culture)
        {
            // The format setting is compared with two fixed values; any other value, null
            // included, falls back to the culture's short time pattern.
            if (format == StringTable.Text274()) return time.ToString(StringTable.Text250(), System.Globalization.CultureInfo.InvariantCulture);
            if (format == StringTable.Text275()) return time.ToString(StringTable.Text249(), System.Globalization.CultureInfo.InvariantCulture);
            return time.ToString(culture.DateTimeFormat.ShortTimePattern, culture);
        }

        public void SetVisible(bool visible)
        {
            // Repeated calls with the same value do nothing, so the timer is never restarted and
            // no extra tick is fired.
            if (disposed || visible == this.visible) return;
            this.visible = visible;
            if (timer != null)
            {
                if (visible) timer.Start();
                else timer.Stop();
            }
            if (visible) Tick(); // open the panel and the weather line fills immediately
        }

        public void Tick()
        {
            if (disposed || !visible) return;
            TickClock();
            // The fetch is started without awaiting it; it catches provider failures itself, and
            // the fetching flag keeps later ticks from starting a second one.
            if (IsDue()) FetchAsync();
        }

        public bool IsDue()
        {
            if (!visible || fetching || !WeatherReady) return false;
            // a changed key or location retriggers at once
            if (!lastAttemptAt.HasValue || AttemptKey() != lastAttemptKey) return true;
            // Example: with a 30-minute refresh and the last attempt at 10:00, the fetch is due
            // from 10:30; a setting of 0 makes it due on every 15-second tick.
            return now() - lastAttemptAt.Value >= TimeSpan.FromMinutes(settings.WeatherRefreshMinutes);
        }

        /// <summary>
        /// Both parts are trimmed, so edits that only add or remove surrounding whitespace do not
        /// count as a change and do not trigger a refetch.
        /// </summary>
        private string AttemptKey() { return (settings.WeatherApiKey ?? string.Empty).Trim() + StringTable.Text276() + (settings.Location ?? string.Empty).Trim(); }

        public async Task FetchAsync()
        {
            if (disposed || fetching || !WeatherReady) return;
            // These fields are set before the await, so a tick that arrives while the provider
            // call is running sees a fetch in progress and an attempt already recorded.
            fetching = true;
            FetchCount++;
            lastAttemptAt = now();
            lastAttemptKey = AttemptKey();
            WeatherApiResponse fresh = null;
            // Any exception from the provider becomes a null result and is handled below the same
            // way as an empty reply.
            try { fresh = await provider.GetForecastAsync(settings.Location.Trim(), settings.WeatherApiKey.Trim(), CancellationToken.None); }
            catch (Exception) { fresh = null; }
            finally { fetching = false; }
            // The service may have been disposed during the await; the result is then dropped and
            // no event is raised.
            if (disposed) return;

            LastFetchFailed = fresh == null;
            if (fresh != null)
            {
                latest = fresh;
                lastFetchedAt = now();
            }
            else
            {
                // A failed fetch clears the previous data, so the card empties instead of keeping
                // older lines.
                latest = null;
                lastFetchedAt = null;
            }
            RebuildDisplay();
            RaiseUpdated();
        }

        /// <summary>Recomputes the shown lines - call after any settings change.</summary>
        public void RebuildDisplay()
        {
            // Reads through Latest, so data past MaxAge produces an empty Display; the current
            // Display is passed as previous.
            display = WeatherRules.Describe(Latest, settings.UseFahrenheit, now(), display);
        }

        private void TickClock()
        {
            // Rebuilding on each tick keeps the time-of-day image current, and Updated is raised
            // even without data so the view can redraw the clock text.
            if (latest != null) RebuildDisplay();
            RaiseUpdated();
        }

        private void RaiseUpdated()
        {
            // Copies the handler to a local first, so a subscriber removed between the check and
            // the call does not cause a null call.
            var handler = Updated;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            // The flag is set first, so a fetch still awaiting its result returns without touching
            // the display or raising Updated.
            disposed = true;
            if (timer != null) { timer.Stop(); timer.Dispose(); }
        }

    }
}
