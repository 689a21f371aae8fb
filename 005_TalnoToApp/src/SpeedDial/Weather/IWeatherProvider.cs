using System.Threading;
using System.Threading.Tasks;

namespace TalnoTo.App.SpeedDial.Weather;

/// <summary>
/// Fetches forecasts. A missing key or an unreachable service surfaces as a
/// non-Ok status on the response.
/// </summary>
public interface IWeatherProvider
{
    /// <summary>
    /// Requests current conditions and the rest of today's forecast for
    /// <paramref name="location"/>. Call it off the UI thread.
    /// </summary>
    Task<WeatherApiResponse> GetForecastAsync(
        string location,
        string? apiKey,
        CancellationToken cancellation);
}
