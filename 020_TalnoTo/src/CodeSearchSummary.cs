namespace TalnoTo.NavigatorModel;

using System.Collections.Generic;

/// <summary>Summary of a search inside the code: how many objects were checked,
/// how many matched, and how many were skipped or failed.</summary>
public sealed class CodeSearchSummary
{
	/// <summary>
	/// Counts every object passed in, including those never started after a cancellation.
	/// </summary>
	public int Total
	{
		get; 
		set; 
	}
	
	public int Searched
	{
		get; 
		set; 
	}
	
	public int Matched
	{
		get; 
		set; 
	}
	
	public int NotAvailable
	{
		get; 
		set; 
	}
	
	public int TooLarge
	{
		get; 
		set; 
	}
	
	public int TimedOut
	{
		get; 
		set; 
	}
	
	public int Failed
	{
		get; 
		set; 
	}
	
	public bool Cancelled
	{
		get; 
		set; 
	}
	
	/// <summary>The compiled note for the status bar (empty if everything is normal:
	/// all checked and without failures per object).</summary>
	public string Note
	{
		// Parts follow a fixed order: cancellation first, then unavailable, too large, timed out
		// and failed. Each part appears only when its counter is non-zero, so the cancellation
		// part is the one that shows Searched against Total.
		get
		{
			var parts = new List<string>();
			if (Cancelled)
				parts.Add(Strings.StringTable.Text240() + Searched.ToString(Strings.StringTable.Text241()) + Strings.StringTable.Text242() + Total.ToString(Strings.StringTable.Text241()) + Strings.StringTable.Text243());
			if (NotAvailable > 0)
				parts.Add(NotAvailable.ToString(Strings.StringTable.Text241()) + (NotAvailable == 1 ? Strings.StringTable.Text245() : Strings.StringTable.Text244()) + Strings.StringTable.Text246());
			if (TooLarge > 0)
				parts.Add(TooLarge.ToString(Strings.StringTable.Text241()) + Strings.StringTable.Text247());
			if (TimedOut > 0)
				parts.Add(TimedOut.ToString(Strings.StringTable.Text241()) + Strings.StringTable.Text248());
			if (Failed > 0)
				parts.Add(Failed.ToString(Strings.StringTable.Text241()) + Strings.StringTable.Text249());
			return string.Join(Strings.StringTable.Text250(), parts);
		}
	}
}
