namespace TalnoTo.App.SpeedDial.Weather;

/// <summary>
/// Coarse part of the day, used to choose between the day and night variants
/// of a channel's artwork.
/// </summary>
public enum TimeOfDay
{
    /// <summary>The service did not say.</summary>
    Unknown,

    /// <summary>Pre-sunrise through morning.</summary>
    Dawn,

    /// <summary>Morning through daylight.</summary>
    Day,

    /// <summary>Evening, around sunset.</summary>
    Sunset,

    /// <summary>After dark through to pre-dawn.</summary>
    Night,
}
