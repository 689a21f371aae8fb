/*
 * Loads a native library once per process by probing a fixed list of candidate paths under this
 * assembly's directory, building some path parts from the process bitness. It stops at the first
 * candidate that exists and loads. A lock and a flag make repeated or concurrent calls return at
 * once after the first.
 */
using System;
using System.Runtime.InteropServices;
using Strings;

namespace SqlSchemaInspector
{
    static class ProviderBootstrap
    {
        static readonly object SyncRoot = new object();
        static bool loaded;
        [DllImport("kernel32", EntryPoint = "LoadLibraryW", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern IntPtr LoadLibrary(string path);
        internal static void EnsureNativeLibraryLoaded()
        {
            lock (SyncRoot)
            {
                if (loaded)
                    return;
                string baseDirectory = System.IO.Path.GetDirectoryName(typeof(ProviderBootstrap).Assembly.Location);
                // The bitness check picks one of two string-table entries, which are then spliced
                // into the directory and file names below.
                string architecture = Environment.Is64BitProcess ? StringTable.CachedString265() : StringTable.CachedString264();
                // Order matters because earlier candidates win. A missing file, or a LoadLibrary
                // call that returns a zero handle, just moves on to the next candidate.
                foreach (string candidate in new[]
                {
                    System.IO.Path.Combine(baseDirectory, StringTable.CachedString266(), StringTable.CachedString267() + architecture, StringTable.CachedString268(), StringTable.CachedString269()),
                    System.IO.Path.Combine(baseDirectory, StringTable.CachedString266(), StringTable.CachedString270(), StringTable.CachedString268(), StringTable.CachedString271() + architecture + StringTable.CachedString272()),
                    System.IO.Path.Combine(baseDirectory, architecture, StringTable.CachedString271() + architecture + StringTable.CachedString272()),
                    System.IO.Path.Combine(baseDirectory, StringTable.CachedString271() + architecture + StringTable.CachedString272()),
                    System.IO.Path.Combine(baseDirectory, StringTable.CachedString269())
                })
                    if (System.IO.File.Exists(candidate) && LoadLibrary(candidate) != IntPtr.Zero) break;
                // The flag is set whether or not any candidate loaded, so later calls never probe
                // again.
                loaded = true;
            }
        }
    }
}
