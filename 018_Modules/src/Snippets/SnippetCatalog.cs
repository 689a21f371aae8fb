/*
 * Keeps one shared SnippetService for the current snippet folder and rebuilds it when the folder
 * path or the folder's last-write time changes. Folder works out the location, and Service
 * compares it with the stored path and stamp under a single lock, seeding and loading a new store
 * when either differs. Calling Saved after writing to the folder records the new stamp, so the
 * next Service call keeps the cached service; Reset forces a rebuild.
 */
using System;
using System.IO;
using App.Strings;

namespace TalnoTo.Modules.QueryExecutor.Snippets
{
public static class SnippetCatalog
{
	private static readonly object gate = new object();
	
	private static SnippetService service;
	
	private static string loadedFolder;
	
	private static DateTime loadedStamp;
	
	public static string Folder()
	{
		string root = Environment.GetEnvironmentVariable(StringTable.GetString779());
		// A set variable has whitespace and surrounding double quotes trimmed, %NAME% references
		// expanded and is made absolute; an unset or blank one falls back to the roaming
		// application-data folder.
		root = string.IsNullOrWhiteSpace(root) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.GetString780()) : Path.GetFullPath(Environment.ExpandEnvironmentVariables(root.Trim().Trim(new char[]{'"'})));
		return Path.Combine(root, StringTable.LoadString535());
	}
	
	public static string OldFolder()
	{
		return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.WM(), StringTable.LoadString535());
	}
	
	private static DateTime FolderStamp(string path)
	{
		try
		{
			// A missing folder or a failed read gives DateTime.MinValue, so an absent folder
			// compares equal on every call and causes no repeated reloads.
			return Directory.Exists(path) ? Directory.GetLastWriteTimeUtc(path) : DateTime.MinValue;
		}
		catch (Exception)
		{
			return DateTime.MinValue;
		}
	}
	
	public static SnippetService Service()
	{
		lock (gate)
		{
			string folder = Folder();
			if (service == null || !string.Equals(folder, loadedFolder, StringComparison.OrdinalIgnoreCase) || FolderStamp(folder) != loadedStamp)
			{
				SnippetStore store = new SnippetStore(folder);
				try
				{
					// Seeding errors are swallowed so the store still loads.
					SnippetStarter.SeedIfNew(store);
				}
				catch (Exception)
				{
				}
				store.Load();
				service = new SnippetService(store);
				loadedFolder = folder;
				// The stamp is taken after seeding and loading, so their own writes do not count
				// as a change next time.
				loadedStamp = FolderStamp(folder);
			}
			return service;
		}
	}
	
	public static void Saved()
	{
		lock (gate)
		{
			loadedStamp = FolderStamp(loadedFolder ?? Folder());
		}
	}
	
	public static void Reset()
	{
		lock (gate)
		{
			// Only the service is cleared; the null alone makes the next Service call rebuild.
			service = null;
		}
	}
}
}
