using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalnoTo.App.Assistant
{
    /// <summary>
    /// One conversation with Claude Code: the <c>claude</c> program run in print mode with
    /// stream-json on both sides (<c>claude -p --input-format stream-json --output-format
    /// stream-json …</c>), pointed at the app's MCP host by a config file and asking the host's
    /// <c>approval_prompt</c> tool before it uses a tool. Each user turn is one JSON line on its
    /// input; every output line becomes one or more <see cref="AssistantEvent"/>s.
    /// <para>
    /// Events and state changes are raised on the session's reader threads. A session whose
    /// program ended (or was stopped) starts it again on the next turn, resuming the same
    /// conversation. A resume that Claude Code refuses starts a fresh conversation, says so by
    /// <see cref="ResumeLost"/> and sends the turn again.
    /// </para>
    /// </summary>
    public sealed class AssistantSession : IDisposable
    {
        /// <summary>Claude Code's own tools the assistant must not use: it works through the app's tools only.</summary>
        private static readonly string[] DeniedTools =
        {
            "Bash", "BashOutput", "KillShell", "Edit", "MultiEdit", "Write", "NotebookEdit", "Read", "Glob", "Grep",
            "WebFetch", "WebSearch", "Task", "TodoWrite", "SlashCommand",
        };

        private static readonly object LiveGate = new object();
        private static readonly List<Process> Live = new List<Process>();

        private readonly AssistantSessionOptions options;
        private readonly object gate = new object();
        private Process process;
        private StreamWriter input;
        private string configFile;
        private string resumeId;
        private string launchedWithResume;
        private int generation;
        private bool disposed;

        // The turn that went out and has no result yet, and whether anything came back since.
        private bool turnInFlight;
        private bool lineSinceTurn;
        private bool anyLine;
        private bool hungRaised;
        private bool stoppedByUs;
        private DateTime lastActivity;
        private Timer watchdog;
        private Timer interruptTimer;
        private StringBuilder errorTail = new StringBuilder();

        // Turns written to a program that has not answered yet: sent again when its resume fails.
        private readonly List<string> unanswered = new List<string>();

        public AssistantSession(AssistantSessionOptions options)
        {
            this.options = options ?? throw new ArgumentNullException(nameof(options));
            resumeId = string.IsNullOrEmpty(options.ResumeId) ? null : options.ResumeId;
        }

        /// <summary>Every message of the conversation, on a reader thread.</summary>
        public event Action<AssistantEvent> EventReceived;

        /// <summary>The session's state and a line for the user, on the thread that changed it.</summary>
        public event Action<AssistantState, string> StateChanged;

        /// <summary>The stored conversation could not be resumed; a fresh one has started.</summary>
        public event Action ResumeLost;

        public AssistantState State { get; private set; } = AssistantState.Off;

        /// <summary>The id of the conversation, once Claude Code has named it.</summary>
        public string SessionId
        {
            get { lock (gate) return resumeId; }
        }

        /// <summary>Stops every Claude Code program a session started; for the end of the app.</summary>
        public static void KillAll()
        {
            Process[] running;
            lock (LiveGate)
            {
                running = Live.ToArray();
                Live.Clear();
            }

            foreach (Process item in running) Kill(item);
        }

        /// <summary>Starts the program; the session waits for its first turn (Idle).</summary>
        public void Start()
        {
            lock (gate)
            {
                if (disposed || process != null) return;
            }

            Launch();
        }

        /// <summary>Sends one user turn. False when the session is gone or the program could not take it.</summary>
        public bool Send(string text)
        {
            bool running;
            lock (gate)
            {
                if (disposed) return false;
                running = process != null;
            }

            if (!running && !Launch()) return false;

            lock (gate)
            {
                if (disposed || input == null) return false;
                try
                {
                    WriteLine(UserLine(text));
                }
                catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    return false;
                }

                if (!anyLine) unanswered.Add(text);
                turnInFlight = true;
                lineSinceTurn = false;
                hungRaised = false;
                lastActivity = DateTime.UtcNow;
            }

            SetState(AssistantState.Running, null);
            return true;
        }

        /// <summary>
        /// Asks Claude Code to stop the turn it is on. When it has not ended the turn within the
        /// grace time, the program is stopped; the next turn starts it again.
        /// </summary>
        public void Interrupt()
        {
            int current;
            lock (gate)
            {
                if (disposed || process == null || !turnInFlight) return;
                current = generation;
                try
                {
                    WriteLine(new JObject
                    {
                        ["type"] = "control_request",
                        ["request_id"] = Guid.NewGuid().ToString("N"),
                        ["request"] = new JObject { ["subtype"] = "interrupt" },
                    }.ToString(Formatting.None));
                }
                catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                }

                DisposeTimer(ref interruptTimer);
                interruptTimer = new Timer(_ => InterruptExpired(current), null, options.InterruptGrace, Timeout.InfiniteTimeSpan);
            }

            SetState(AssistantState.Stopping, "Stopping…");
        }

        /// <summary>Stops the program and starts it again on the same conversation.</summary>
        public void Restart()
        {
            Process old;
            lock (gate)
            {
                if (disposed) return;
                old = DetachProcess();
            }

            if (old != null) Kill(old);
            Launch();
        }

        public void Dispose()
        {
            Process old;
            lock (gate)
            {
                if (disposed) return;
                disposed = true;
                old = DetachProcess();
            }

            if (old != null) Kill(old);
        }

        // --- the program ---

        private bool Launch()
        {
            SetState(AssistantState.Starting, null);
            Process started = null;
            int current;
            try
            {
                string config;
                lock (gate)
                {
                    if (disposed) return false;
                    Directory.CreateDirectory(options.TempFolder);
                    config = Path.Combine(options.TempFolder, "mcp-" + Guid.NewGuid().ToString("N") + ".json");
                    File.WriteAllText(config, options.McpConfigJson ?? "{}", new UTF8Encoding(false));
                    configFile = config;
                    launchedWithResume = resumeId;
                }

                if (!string.IsNullOrEmpty(options.WorkingFolder)) Directory.CreateDirectory(options.WorkingFolder);
                started = new Process { StartInfo = StartInfo(config, launchedWithResume) };
                started.Start();

                lock (gate)
                {
                    if (disposed)
                    {
                        Kill(started);
                        return false;
                    }

                    process = started;
                    input = new StreamWriter(started.StandardInput.BaseStream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
                    current = ++generation;
                    anyLine = false;
                    stoppedByUs = false;
                    errorTail = new StringBuilder();
                    DisposeTimer(ref watchdog);
                    watchdog = new Timer(_ => Watch(current), null, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1));
                }

                lock (LiveGate) Live.Add(started);
                StartThread(() => ReadOutput(started, current), "claude output");
                StartThread(() => ReadErrors(started, current), "claude errors");
            }
            catch (Exception ex)
            {
                if (started != null) Kill(started);
                lock (gate) DeleteConfig();
                AppLog.Warn("Assistant", "Claude Code could not be started: " + ex.Message);
                SetState(AssistantState.Error, "Claude Code could not be started: " + ex.Message);
                return false;
            }

            SetState(AssistantState.Idle, null);
            return true;
        }

        private ProcessStartInfo StartInfo(string config, string resume)
        {
            var arguments = new List<string>
            {
                "-p", "--input-format", "stream-json", "--output-format", "stream-json", "--verbose",
                "--include-partial-messages",
                "--mcp-config", config, "--strict-mcp-config",
                "--permission-prompt-tool", StepLabels.ToolPrefix + ApprovalPromptSource.ToolName,
            };
            if (!string.IsNullOrWhiteSpace(options.SystemPrompt)) arguments.AddRange(new[] { "--append-system-prompt", options.SystemPrompt });
            if (options.AllowedTools != null && options.AllowedTools.Count > 0) arguments.AddRange(new[] { "--allowedTools", string.Join(",", options.AllowedTools) });
            if (options.UseDenyList) arguments.AddRange(new[] { "--disallowedTools", string.Join(",", DeniedTools) });
            if (!string.IsNullOrEmpty(resume)) arguments.AddRange(new[] { "--resume", resume });

            string file = options.ClaudePath;
            string extension = Path.GetExtension(file) ?? string.Empty;
            bool throughShell = extension.Equals(".cmd", StringComparison.OrdinalIgnoreCase) || extension.Equals(".bat", StringComparison.OrdinalIgnoreCase);
            string line = string.Join(" ", arguments.Select(a => Quote(throughShell ? a.Replace("\r", " ").Replace("\n", " ") : a)));
            if (throughShell)
            {
                line = "/d /s /c \"" + Quote(file) + " " + line + "\"";
                file = Environment.GetEnvironmentVariable("ComSpec") ?? "cmd.exe";
            }

            var info = new ProcessStartInfo(file, line)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
                StandardErrorEncoding = Encoding.UTF8,
            };
            if (!string.IsNullOrEmpty(options.WorkingFolder)) info.WorkingDirectory = options.WorkingFolder;
            if (options.Environment != null)
            {
                foreach (KeyValuePair<string, string> pair in options.Environment)
                {
                    if (pair.Value == null) info.EnvironmentVariables.Remove(pair.Key);
                    else info.EnvironmentVariables[pair.Key] = pair.Value;
                }
            }

            return info;
        }

        /// <summary>One argument as the command line needs it: quoted when it holds a blank or a
        /// quote, with the backslashes before a quote doubled.</summary>
        internal static string Quote(string argument)
        {
            if (string.IsNullOrEmpty(argument)) return "\"\"";
            if (argument.IndexOfAny(new[] { ' ', '\t', '\n', '\r', '"' }) < 0) return argument;

            var quoted = new StringBuilder("\"");
            int slashes = 0;
            foreach (char c in argument)
            {
                if (c == '\\')
                {
                    slashes++;
                    continue;
                }

                quoted.Append('\\', c == '"' ? slashes * 2 + 1 : slashes);
                slashes = 0;
                quoted.Append(c);
            }

            quoted.Append('\\', slashes * 2);
            return quoted.Append('"').ToString();
        }

        private static string UserLine(string text)
        {
            return new JObject
            {
                ["type"] = "user",
                ["message"] = new JObject
                {
                    ["role"] = "user",
                    ["content"] = new JArray(new JObject { ["type"] = "text", ["text"] = text ?? string.Empty }),
                },
            }.ToString(Formatting.None);
        }

        private void WriteLine(string line)
        {
            input.WriteLine(line);
        }

        // --- reading ---

        private void ReadOutput(Process source, int current)
        {
            try
            {
                var reader = new StreamReader(source.StandardOutput.BaseStream, new UTF8Encoding(false));
                var line = new StringBuilder();
                bool tooLong = false;
                var buffer = new char[8192];
                int count;
                while ((count = reader.Read(buffer, 0, buffer.Length)) > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        char c = buffer[i];
                        if (c == '\n')
                        {
                            EndLine(line, tooLong, current);
                            line.Clear();
                            tooLong = false;
                        }
                        else if (!tooLong)
                        {
                            if (line.Length >= options.MaxLineChars)
                            {
                                tooLong = true;
                                line.Clear();
                            }
                            else
                            {
                                line.Append(c);
                            }
                        }
                    }
                }

                if (line.Length > 0 || tooLong) EndLine(line, tooLong, current);
            }
            catch (Exception ex)
            {
                AppLog.Warn("Assistant", "Reading Claude Code's output failed: " + ex.Message);
            }

            int exitCode = -1;
            try
            {
                source.WaitForExit();
                exitCode = source.ExitCode;
            }
            catch (Exception)
            {
            }

            Exited(source, current, exitCode);
        }

        private void ReadErrors(Process source, int current)
        {
            try
            {
                string line;
                while ((line = source.StandardError.ReadLine()) != null)
                {
                    lock (gate)
                    {
                        if (current != generation) continue;
                        errorTail.AppendLine(line);
                        if (errorTail.Length > 4000) errorTail.Remove(0, errorTail.Length - 4000);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void EndLine(StringBuilder line, bool tooLong, int current)
        {
            string text = line.ToString().TrimEnd('\r');
            if (!tooLong && text.Trim().Length == 0) return;

            lock (gate)
            {
                if (disposed || current != generation) return;
                anyLine = true;
                lineSinceTurn = true;
                lastActivity = DateTime.UtcNow;
            }

            if (tooLong)
            {
                Raise(new AssistantEvent { Kind = AssistantEventKind.LineTooLong });
                return;
            }

            foreach (AssistantEvent item in AssistantEvent.Read(text))
            {
                bool turnEnded = false;
                lock (gate)
                {
                    if (disposed || current != generation) return;
                    if (!string.IsNullOrEmpty(item.SessionId) && (item.Kind == AssistantEventKind.Init || item.Kind == AssistantEventKind.TurnResult))
                    {
                        resumeId = item.SessionId;
                        unanswered.Clear();
                    }

                    if (item.Kind == AssistantEventKind.TurnResult)
                    {
                        turnInFlight = false;
                        turnEnded = true;
                        DisposeTimer(ref interruptTimer);
                    }
                }

                Raise(item);
                if (turnEnded) SetState(AssistantState.Idle, null);
            }
        }

        private void Exited(Process source, int current, int exitCode)
        {
            lock (LiveGate) Live.Remove(source);
            bool resumeLost, hung, byUs;
            string errors;
            string[] again;
            lock (gate)
            {
                if (current != generation) return;
                bool wasTurn = turnInFlight;
                byUs = stoppedByUs;
                resumeLost = !disposed && !byUs && !anyLine && exitCode != 0 && launchedWithResume != null;
                hung = !disposed && !byUs && !resumeLost && wasTurn && !lineSinceTurn && !hungRaised;
                errors = errorTail.ToString().Trim();
                again = unanswered.ToArray();
                DetachProcess();
                if (disposed) return;
                if (resumeLost)
                {
                    resumeId = null;
                    turnInFlight = false;
                }
            }

            try
            {
                source.Dispose();
            }
            catch (Exception)
            {
            }

            if (resumeLost)
            {
                AppLog.Warn("Assistant", "Claude Code could not resume conversation " + launchedWithResume + ": " + errors);
                ResumeLost?.Invoke();
                if (Launch())
                {
                    foreach (string text in again)
                    {
                        if (!Send(text)) break;
                    }
                }

                return;
            }

            if (hung) Raise(new AssistantEvent { Kind = AssistantEventKind.Hung });
            if (byUs || exitCode == 0)
            {
                SetState(AssistantState.Ended, byUs ? "Claude Code was stopped." : "Claude Code ended the conversation.");
                return;
            }

            string last = errors.Split('\n').Select(l => l.Trim()).LastOrDefault(l => l.Length > 0);
            SetState(AssistantState.Error, "Claude Code stopped (exit code " + exitCode + ")" + (last == null ? "." : ": " + last));
        }

        // --- watching the turn ---

        private void Watch(int current)
        {
            Process stuck = null;
            lock (gate)
            {
                if (disposed || current != generation || process == null || !turnInFlight || hungRaised) return;
                TimeSpan allowed = anyLine ? options.HungAfter : options.StartTimeout;
                if (DateTime.UtcNow - lastActivity < allowed) return;
                hungRaised = true;
                stuck = process;
            }

            Raise(new AssistantEvent { Kind = AssistantEventKind.Hung });
            Kill(stuck);
        }

        private void InterruptExpired(int current)
        {
            Process stuck;
            lock (gate)
            {
                if (disposed || current != generation || process == null || !turnInFlight) return;
                stoppedByUs = true;
                stuck = process;
            }

            Kill(stuck);
        }

        // --- helpers ---

        /// <summary>Forgets the running program (its late output is ignored); returns it. Under the lock.</summary>
        private Process DetachProcess()
        {
            Process old = process;
            process = null;
            generation++;
            turnInFlight = false;
            DisposeTimer(ref watchdog);
            DisposeTimer(ref interruptTimer);
            if (input != null)
            {
                try
                {
                    input.Dispose();
                }
                catch (Exception)
                {
                }

                input = null;
            }

            DeleteConfig();
            return old;
        }

        private void DeleteConfig()
        {
            if (configFile == null) return;
            try
            {
                File.Delete(configFile);
            }
            catch (Exception)
            {
            }

            configFile = null;
        }

        private static void DisposeTimer(ref Timer timer)
        {
            if (timer == null) return;
            timer.Dispose();
            timer = null;
        }

        private static void StartThread(ThreadStart work, string name)
        {
            new Thread(work) { IsBackground = true, Name = name }.Start();
        }

        private static void Kill(Process target)
        {
            lock (LiveGate) Live.Remove(target);
            try
            {
                if (!target.HasExited) target.Kill();
            }
            catch (Exception)
            {
            }
        }

        private void Raise(AssistantEvent item)
        {
            try
            {
                EventReceived?.Invoke(item);
            }
            catch (Exception ex)
            {
                AppLog.Error("Assistant", "An assistant event handler failed", ex);
            }
        }

        private void SetState(AssistantState state, string message)
        {
            lock (gate)
            {
                if (disposed) return;
                State = state;
            }

            try
            {
                StateChanged?.Invoke(state, message);
            }
            catch (Exception ex)
            {
                AppLog.Error("Assistant", "An assistant state handler failed", ex);
            }
        }
    }
}
