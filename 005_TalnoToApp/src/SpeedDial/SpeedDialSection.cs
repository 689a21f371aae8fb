namespace TalnoTo.App.SpeedDial;

/// <summary>Which part of the launcher list a row belongs to.</summary>
public enum SpeedDialSection
{
    /// <summary>Starred saved connections, in Speed Dial order.</summary>
    Favourites,

    /// <summary>Saved connections used recently, ordered by last use.</summary>
    Recent,

    /// <summary>Every other saved connection, in the main saved-connections list order.</summary>
    Others,
}
