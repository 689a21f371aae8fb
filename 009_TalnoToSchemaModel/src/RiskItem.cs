using System;

namespace TalnoTo.SchemaModel;
public sealed class RiskItem
{
    /// <summary>Machine code of the risk.</summary>
    public string Code { get; set; } = "";

    /// <summary>What to tell the user about the risk.</summary>
    public string Message { get; set; } = "";

    /// <summary>Which column or key is being talked about, or null for table-level
    /// risks.</summary>
    public Guid? ItemId { get; set; }

    /// <summary>True for advisories that don't demand explicit acknowledgement.</summary>
    public bool IsWarning { get; set; }

    /// <summary>The risk has to be acknowledged before the script runs.</summary>
    public bool NeedsUnderstanding => !IsWarning;

    public override string ToString()
    {
        return Code + " — " + Message;
    }
}
