namespace TalnoTo.App.SpeedDial.Weather;

/// <summary>
/// The closed set of conditions the cartoon channels can draw.
/// </summary>
public enum WeatherCondition
{
    /// <summary>The condition could not be determined.</summary>
    Unknown,

    /// <summary>
    /// A defaulted value stays Unknown, the zero member; only these can be drawn.
    /// </summary>
    Sunny,
    PartlyCloudy,
    Cloudy,
    Overcast,
    Mist,
    Rain,
    HeavyRain,
    Snow,
    Sleet,
    Thunder,
}
