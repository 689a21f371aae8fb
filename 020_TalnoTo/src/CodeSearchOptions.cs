namespace TalnoTo.NavigatorModel;

/// <summary>Options of the search inside the code (see CodeSearcher).</summary>
public sealed class CodeSearchOptions
{
	/// <summary>
	/// CodeSearcher clamps this to 1..16, so zero or a negative value still reads one definition at
	/// a time.
	/// </summary>
	public int Parallel
	{
		get; 
		set; 
	} = 4;
	
	/// <summary>Upper limit of the definition length (characters); longer definitions are skipped
	/// and counted as too large.</summary>
	public int MaxDefinitionChars
	{
		get; 
		set; 
	} = 1048576;
	
	/// <summary>Maximum number of matching lines collected per object.</summary>
	public int MaxLinesPerObject
	{
		get; 
		set; 
	} = 500;
}
