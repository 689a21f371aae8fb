/*
 * Finds an executable and reports its state by running it. Locate tests a configured path only;
 * without one it searches the directories listed in an environment variable for two file names,
 * then tries one fixed location under another environment variable. Check runs the found file once
 * to get a version from its first output line, then once more and parses that output as JSON for a
 * boolean sign-in flag, mapping the results onto ClaudeStatus states. Environment lookup, file
 * testing and process running are passed in, so they can be replaced.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using App.Strings;

namespace TalnoTo.App.Assistant
{
    public sealed class ClaudeLocator
    {
        /// <summary>
        /// Applies to each of the two runs in Check, so one Check can block for about twice this
        /// long, plus kill time.
        /// </summary>
        public const int TimeoutMilliseconds = 5000;

        private readonly Func<string, string> environment;
        private readonly Func<string, bool> fileExists;
        private readonly IProcessRunner runner;

        public ClaudeLocator()
            : this(Environment.GetEnvironmentVariable, File.Exists, new ProcessRunner())
        {
        }

        /// <summary>
        /// No argument is checked for null; all three are called without a guard.
        /// </summary>
        public ClaudeLocator(Func<string, string> environment, Func<string, bool> fileExists, IProcessRunner runner)
        {
            this.environment = environment;
            this.fileExists = fileExists;
            this.runner = runner;
        }

        public string Locate(string chosenPath)
        {
            // A configured path replaces the search entirely: if that file is missing the result
            // is null even when a copy exists on the search path. Whitespace and then double
            // quotes are trimmed, so `  "C:\tools\app.exe" ` becomes C:\tools\app.exe.
            if (!string.IsNullOrWhiteSpace(chosenPath))
            {
                var candidate = chosenPath.Trim().Trim('"');
                return fileExists(candidate) ? candidate : null;
            }

            // An unset variable becomes an empty string and so no directories; empty entries such
            // as the gap in "a;;b" are dropped.
            var directories = (environment(StringTable.un()) ?? string.Empty).Split(new[] { Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var directory in directories)
            {
                // Both names are tried in each directory before moving on, so directory order
                // takes precedence over name order.
                foreach (var fileName in new[] { StringTable.uO(), StringTable.uo() })
                {
                    string candidate;
                    try
                    {
                        // If Path.Combine throws for a malformed directory entry, that entry is
                        // skipped and the search continues.
                        candidate = Path.Combine(directory.Trim().Trim('"'), fileName);
                    }
                    catch (ArgumentException)
                    {
                        continue;
                    }

                    if (fileExists(candidate))
                    {
                        return candidate;
                    }
                }
            }

            var appData = environment(StringTable.uP());
            if (!string.IsNullOrEmpty(appData))
            {
                // The fallback location tries only the first of the two file names.
                var fallback = Path.Combine(appData, StringTable.up(), StringTable.uQ(), StringTable.uO());
                if (fileExists(fallback))
                {
                    return fallback;
                }
            }

            return null;
        }

        public ClaudeStatus Check(string chosenPath)
        {
            var path = Locate(chosenPath);
            if (path == null)
            {
                return new ClaudeStatus
                {
                    State = ClaudeState.NotInstalled,
                    Message = string.IsNullOrWhiteSpace(chosenPath)
                        ? StringTable.uR()
                        : StringTable.uq()
                };
            }

            var versionOutcome = runner.Run(path, StringTable.ur(), TimeoutMilliseconds);
            // A failed start, a timeout, a non-zero exit or blank output leaves version null, and
            // then the second command is never run.
            var version = versionOutcome.CouldNotStart || versionOutcome.TimedOut || versionOutcome.ExitCode != 0
                ? null
                : FirstLine(versionOutcome.StandardOutput);

            if (version == null)
            {
                return new ClaudeStatus
                {
                    State = ClaudeState.Unknown,
                    Path = path,
                    Message = StringTable.uS()
                };
            }

            var statusOutcome = runner.Run(path, StringTable.us(), TimeoutMilliseconds);
            // The status command's exit code is ignored; only its output decides, and a failed
            // start or timeout gives null.
            var signedIn = !statusOutcome.CouldNotStart && !statusOutcome.TimedOut
                ? ParseLoginFlag(statusOutcome.StandardOutput)
                : null;

            if (signedIn == true)
            {
                return new ClaudeStatus
                {
                    State = ClaudeState.Ready,
                    Path = path,
                    Version = version,
                    Message = StringTable.uT()
                };
            }

            if (signedIn == false)
            {
                return new ClaudeStatus
                {
                    State = ClaudeState.NotSignedIn,
                    Path = path,
                    Version = version,
                    Message = StringTable.ut()
                };
            }

            // Reached when the flag is null: output that is not JSON, lacks the key or holds a
            // non-boolean value.
            return new ClaudeStatus
            {
                State = ClaudeState.Unknown,
                Path = path,
                Version = version,
                Message = StringTable.uU()
            };
        }

        /// <summary>
        /// Returns a value only when the key holds a JSON boolean; "true" as a string or 1 gives
        /// null. Text that is not a JSON object makes JObject.Parse throw, which also gives null.
        /// </summary>
        internal static bool? ParseLoginFlag(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }

            try
            {
                var value = JObject.Parse(json)[StringTable.uu()];
                return value != null && value.Type == JTokenType.Boolean ? (bool?)value : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the first non-empty line, trimmed: "\r\n  2.1.0 (x)\nmore" gives "2.1.0 (x)".
        /// </summary>
        private static string FirstLine(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            var line = value.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (line.Length > 0)
            {
                return line[0].Trim();
            }

            return null;
        }
    }
}
