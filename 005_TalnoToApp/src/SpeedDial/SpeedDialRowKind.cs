namespace TalnoTo.App.SpeedDial;

/// <summary>What a rendered launcher row represents.</summary>
public enum SpeedDialRowKind
{
    /// <summary>A non-selectable section heading (Favourites, Recent, Others).</summary>
    Header,

    /// <summary>A pinned working project; selecting it makes it active.</summary>
    Project,

    /// <summary>A saved connection; selecting it opens it.</summary>
    Recent,
}
