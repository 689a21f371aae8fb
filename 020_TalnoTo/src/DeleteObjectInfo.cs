namespace TalnoTo.NavigatorModel;

using System;
using System.ComponentModel;
using System.Threading.Tasks;

/// <summary>Data for deleting an object: dependent rows, a note, the name to retype
/// and the callbacks of the dialog.</summary>
public sealed class DeleteObjectInfo
{
	/// <summary>
	/// As a BindingList, it raises change notifications that a bound grid can use to update itself.
	/// </summary>
	public BindingList<DeleteRow> Rows
	{
		get; 
		set; 
	}
	
	public string EngineNote
	{
		get; 
		set; 
	}
	
	/// <summary>Name that must be typed again to confirm the deletion.</summary>
	public string RetypeName
	{
		get; 
		set; 
	}
	
	public Action<string> OpenScript
	{
		get; 
		set; 
	}
	
	public Func<Task<bool>> RunAsync
	{
		get; 
		set; 
	}
}
