/*
 * Plain mutable data for one Speed Dial row; its text fields start empty rather than null.
 */
namespace TalnoTo.App.SpeedDial;

using System;
using TalnoTo.Models;

/// <summary>One logical row on the Speed Dial screen.</summary>
public sealed class SpeedDialRow
{
    public string Text = string.Empty;

    public string Detail = string.Empty;

    public string Ago = string.Empty;

    public SpeedDialSection Section;

    public int Count;

    public bool Collapsed;

    public ProjectInfo Project;

    public ConnectionInfo Connection;

    public DateTime UsedUtc;

    public SpeedDialRowKind Kind;

    /// <summary>
    /// For example, Kind K, Text "a" and Detail "b" give "K: a — b"; an empty Detail drops the dash
    /// part, and Detail must not be null.
    /// </summary>
    public override string ToString() => $"{Kind}: {Text}{(Detail.Length > 0 ? " — " + Detail : string.Empty)}";
}
