/*
 * Loads the native SQLite library at most once per process and then initializes the SQLitePCL
 * bundle. EnsureNativeLoaded guards the work with a lock and a flag. It probes three candidate
 * paths built from the assembly's folder and loads the first file that exists and loads
 * successfully. It then calls Batteries_V2.Init.
 */
#nullable enable
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace App.Interop
{
	internal static class SqliteRuntime
	{
		/// <summary>
		/// Win32 LoadLibraryW returns a null handle on failure, and SetLastError keeps the error
		/// code available to the caller.
		/// </summary>
		[DllImport("kernel32", CharSet = CharSet.Unicode, EntryPoint = "LoadLibraryW", SetLastError = true)]
		private static extern nint LoadLibrary(string assemblyPath);

		internal static void EnsureNativeLoaded()
		{
			lock (SqliteRuntime.s_Lock)
			{
				if (!SqliteRuntime.s_Loaded)
				{
					string folder = Path.GetDirectoryName(typeof(SqliteRuntime).Assembly.Location);
					// Chooses one of two table strings by process bitness; the result only feeds
					// the first candidate path.
					string runtime = Environment.Is64BitProcess ? StringTable.StringResources.GetString167() : StringTable.StringResources.GetString166();
					string[] candidates = new string[]
					{
						Path.Combine(new string[]
						{
							folder,
							StringTable.StringResources.GetString168(),
							runtime,
							StringTable.StringResources.GetString169(),
							StringTable.StringResources.GetString170()
						}),
						Path.Combine(folder, Environment.Is64BitProcess ? StringTable.StringResources.GetString172() : StringTable.StringResources.GetString171(), StringTable.StringResources.GetString170()),
						Path.Combine(folder, StringTable.StringResources.GetString170())
					};
					// Candidates are tried in array order and the loop stops at the first
					// successful load; if none loads, Init still runs.
					foreach (string candidate in candidates)
					{
						if (File.Exists(candidate) && SqliteRuntime.LoadLibrary(candidate) != IntPtr.Zero)
						{
							break;
						}
					}
					// Runs after the probe so that any module found is already in the process. If
					// Init throws, s_Loaded stays false and the next call repeats the whole
					// sequence.
					SQLitePCL.Batteries_V2.Init();
					SqliteRuntime.s_Loaded = true;
				}
			}
		}

		private static readonly object s_Lock = new object();

		private static bool s_Loaded;
	}
}
