namespace TalnoTo.App.SpeedDial.Weather;

/// <summary>
/// Weather preferences.
/// </summary>
public interface IWeatherSettings
{
    /// <summary>Whether to show weather at all.</summary>
    bool ShowWeather { get; }

    /// <summary>Place name or postcode.</summary>
    string Location { get; }

    /// <summary>WeatherAPI key; never logged or echoed.</summary>
    string WeatherApiKey { get; }

    /// <summary>Display temperatures in °F instead of °C.</summary>
    bool UseFahrenheit { get; }

    /// <summary>Station date/time style for the detail view.</summary>
    string TimeFormat { get; }

    /// <summary>Minutes between refreshes.</summary>
    int WeatherRefreshMinutes { get; }
}
