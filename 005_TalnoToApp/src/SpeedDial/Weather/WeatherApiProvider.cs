using System;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TalnoTo.App.Settings;

namespace TalnoTo.App.SpeedDial.Weather
{
    /// <summary>
    /// Asks WeatherAPI.com's forecast.json for the current conditions and today's forecast of a
    /// place (key, place, one day). The address is <see cref="OutsideServices.WeatherEndpoint"/>.
    /// Any failure (no answer, not found, a bad key) is a null forecast.
    /// </summary>
    public sealed class WeatherApiProvider : IWeatherProvider
    {
        public const string DefaultEndpoint = "https://api.weatherapi.com/v1/forecast.json";
        public const int TimeoutSeconds = 10;

        private readonly string endpoint;

        public WeatherApiProvider() : this(OutsideServices.WeatherEndpoint) { }

        public WeatherApiProvider(string endpoint)
        {
            this.endpoint = endpoint;
        }

        public async Task<WeatherApiResponse> GetForecastAsync(string location, string? apiKey, CancellationToken cancellation)
        {
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls12;
            string url = endpoint + "?key=" + Uri.EscapeDataString(apiKey ?? string.Empty)
                + "&q=" + Uri.EscapeDataString(location ?? string.Empty)
                + "&days=1&aqi=no&alerts=no";
            using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(TimeoutSeconds) })
            using (HttpResponseMessage response = await client.GetAsync(url, cancellation).ConfigureAwait(false))
            {
                if (!response.IsSuccessStatusCode) return null;
                string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return JsonConvert.DeserializeObject<WeatherApiResponse>(body);
            }
        }
    }
}
