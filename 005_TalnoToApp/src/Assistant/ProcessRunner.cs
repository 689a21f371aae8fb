/*
 * Runs a program hidden and returns either its exit code with captured standard output, or a flag
 * saying it could not start or timed out. Files with either of two extensions are launched through
 * a command interpreter named by an environment variable, with a fixed fallback, and the file and
 * its arguments are wrapped in table strings. Input is closed at once, output is collected line by
 * line, and error output is read and discarded. On timeout the process is stopped by an external
 * command and then by Process.Kill.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using App.Strings;

namespace TalnoTo.App.Assistant
{
    public sealed class ProcessRunner : IProcessRunner
    {
        public ProcessOutcome Run(string fileName, string arguments, int timeoutMilliseconds)
        {
            var launchFile = fileName;
            var launchArguments = arguments;

            // GetExtension gives an empty string for a name without an extension and null for a
            // null name; the ?? covers the latter.
            var extension = Path.GetExtension(fileName) ?? string.Empty;
            if (extension.Equals(StringTable.GetString2590(), StringComparison.OrdinalIgnoreCase)
                || extension.Equals(StringTable.GetString2591(), StringComparison.OrdinalIgnoreCase))
            {
                launchFile = Environment.GetEnvironmentVariable(StringTable.GetString2592()) ?? StringTable.GetString2593();
                // The command line is the table strings joined around fileName and arguments
                // exactly as given.
                launchArguments = StringTable.GetString2594() + fileName + StringTable.GetString2595() + arguments + StringTable.Text168();
            }

            // Redirecting streams requires UseShellExecute false. Output is decoded as UTF-8;
            // error output keeps the default encoding.
            var startInfo = new ProcessStartInfo(launchFile, launchArguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8
            };

            Process process;
            try
            {
                // Any exception from Process.Start, such as a missing file, is reported as
                // CouldNotStart instead of being thrown.
                process = Process.Start(startInfo);
            }
            catch (Exception)
            {
                return new ProcessOutcome { CouldNotStart = true };
            }

            using (process)
            {
                try
                {
                    // Closing input gives the child an immediate end of input, so it cannot sit
                    // waiting for keyboard input until the timeout.
                    process.StandardInput.Close();
                }
                catch (Exception)
                {
                }

                var standardOutput = new StringBuilder();
                process.OutputDataReceived += (sender, args) =>
                {
                    if (args.Data != null)
                    {
                        // Handlers run on pool threads, hence the lock; a null Data marks the end
                        // of the stream and is not appended.
                        lock (standardOutput) { standardOutput.AppendLine(args.Data); }
                    }
                };
                // Error output must still be drained, since a full, unread pipe can block the
                // child; each line is dropped.
                process.ErrorDataReceived += (sender, args) => { };

                process.BeginOutputReadLine();
                process.BeginErrorReadLine();

                // A timeout returns no output at all, even lines already received.
                if (!process.WaitForExit(timeoutMilliseconds))
                {
                    Kill(process);
                    return new ProcessOutcome { TimedOut = true };
                }

                // After the timed wait succeeds, this untimed wait lets the asynchronous readers
                // finish, so the builder holds every output line.
                process.WaitForExit();

                lock (standardOutput)
                {
                    return new ProcessOutcome
                    {
                        ExitCode = process.ExitCode,
                        StandardOutput = standardOutput.ToString()
                    };
                }
            }
        }

        /// <summary>
        /// First starts an external command with the process id inserted and waits up to 3 seconds
        /// for it, then calls Process.Kill if the process still runs; each step swallows its own
        /// errors, so this never throws.
        /// </summary>
        private static void Kill(Process process)
        {
            try
            {
                var startInfo = new ProcessStartInfo(StringTable.UT(), StringTable.Ut() + process.Id + StringTable.UU())
                {
                    UseShellExecute = false,
                    CreateNoWindow = true
                };

                using (var taskKill = Process.Start(startInfo))
                {
                    if (taskKill != null)
                    {
                        taskKill.WaitForExit(3000);
                    }
                }
            }
            catch (Exception)
            {
            }

            try
            {
                if (!process.HasExited)
                {
                    process.Kill();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
