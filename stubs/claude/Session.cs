// Stand-in for a Claude Code print-mode session with stream-json input and output. One JSON line
// in per user turn; out come the lines Claude Code writes: system/init, the assistant's tool_use
// messages, the user's tool_result messages, stream_event text deltas, the assistant's text and a
// result. The "reply" is made from what the MCP tools returned; no model is behind it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ClaudeStandIn
{
    internal sealed class Session
    {
        private const int MaxShown = 4000;

        private readonly Options options;
        private readonly TextReader input;
        private readonly TextWriter output;
        private readonly TextWriter errors;
        private readonly List<McpClient> servers;
        private readonly string store;
        private string sessionId;
        private bool initSent;
        private int turns;
        private int toolUses;

        public Session(Options options, TextReader input, TextWriter output, TextWriter errors)
        {
            this.options = options;
            this.input = input;
            this.output = output;
            this.errors = errors;
            servers = McpClient.FromConfig(options.McpConfig);
            // Claude Code keeps its conversations under CLAUDE_CONFIG_DIR (~/.claude); the stand-in
            // keeps its own under that variable, or ~/.claude-standin, by working folder.
            string home = Environment.GetEnvironmentVariable("CLAUDE_CONFIG_DIR");
            if (string.IsNullOrEmpty(home)) home = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".claude-standin");
            store = Path.Combine(home, "projects", Sanitize(Directory.GetCurrentDirectory()));
        }

        public int Run()
        {
            if (options.Resume != null)
            {
                if (!File.Exists(SessionFile(options.Resume)))
                {
                    errors.WriteLine("No conversation found with session ID: " + options.Resume);
                    return 1;
                }

                sessionId = options.Resume;
            }
            else
            {
                sessionId = Guid.NewGuid().ToString();
            }

            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                JObject message;
                try
                {
                    message = JObject.Parse(line);
                }
                catch (JsonException ex)
                {
                    errors.WriteLine("error: input is not JSON: " + ex.Message);
                    continue;
                }

                switch ((string)message["type"])
                {
                    case "user":
                        Turn(UserText(message));
                        break;
                    case "control_request":
                        Write(new JObject
                        {
                            ["type"] = "control_response",
                            ["response"] = new JObject { ["subtype"] = "success", ["request_id"] = message["request_id"] },
                        });
                        break;
                }
            }

            foreach (McpClient server in servers) server.Dispose();
            return 0;
        }

        private void Turn(string text)
        {
            var watch = Stopwatch.StartNew();
            turns++;
            if (!initSent)
            {
                Write(new JObject
                {
                    ["type"] = "system",
                    ["subtype"] = "init",
                    ["session_id"] = sessionId,
                    ["cwd"] = Directory.GetCurrentDirectory(),
                    ["model"] = "stand-in",
                    ["permissionMode"] = "default",
                    ["mcp_servers"] = new JArray(servers.Select(s => new JObject { ["name"] = s.Name, ["status"] = "connected" })),
                });
                initSent = true;
            }

            string answer;
            try
            {
                var results = new List<Tuple<string, ToolAnswer>>();
                foreach (Planned call in Plan(text))
                {
                    string id = "toolu_standin_" + (++toolUses).ToString("D4");
                    Write(Assistant(new JObject { ["type"] = "tool_use", ["id"] = id, ["name"] = call.FullName, ["input"] = call.Arguments }));
                    ToolAnswer result = Use(call, id);
                    Write(new JObject
                    {
                        ["type"] = "user",
                        ["message"] = new JObject
                        {
                            ["role"] = "user",
                            ["content"] = new JArray(new JObject
                            {
                                ["type"] = "tool_result",
                                ["tool_use_id"] = id,
                                ["content"] = new JArray(new JObject { ["type"] = "text", ["text"] = result.Text }),
                                ["is_error"] = result.IsError,
                            }),
                        },
                        ["session_id"] = sessionId,
                    });
                    results.Add(Tuple.Create(call.FullName, result));
                }

                answer = Compose(results);
            }
            catch (Exception ex)
            {
                Write(Result("error_during_execution", true, "The stand-in could not reach the app's tools: " + ex.Message, watch));
                return;
            }

            for (int start = 0; start < answer.Length; start += 64)
            {
                Write(new JObject
                {
                    ["type"] = "stream_event",
                    ["event"] = new JObject
                    {
                        ["type"] = "content_block_delta",
                        ["index"] = 0,
                        ["delta"] = new JObject { ["type"] = "text_delta", ["text"] = answer.Substring(start, Math.Min(64, answer.Length - start)) },
                    },
                    ["session_id"] = sessionId,
                });
            }

            Write(Assistant(new JObject { ["type"] = "text", ["text"] = answer }));
            Remember(text, answer);
            Write(Result("success", false, answer, watch));
        }

        /// <summary>The tools the message names, in the order it names them, each with the JSON
        /// object written right after its name as arguments; when it names none, the first allowed
        /// tool that needs no arguments.</summary>
        private List<Planned> Plan(string text)
        {
            var found = new List<Tuple<int, Planned>>();
            var candidates = new List<Planned>();
            foreach (McpClient server in servers)
            {
                foreach (JObject tool in server.ListTools().OfType<JObject>())
                {
                    var planned = new Planned
                    {
                        Server = server,
                        Name = (string)tool["name"],
                        FullName = "mcp__" + server.Name + "__" + (string)tool["name"],
                        Required = (tool["inputSchema"]?["required"] as JArray)?.Count ?? 0,
                    };
                    if (planned.FullName == options.PermissionPromptTool) continue;
                    candidates.Add(planned);
                    int at = IndexOfName(text, planned.FullName);
                    int length = planned.FullName.Length;
                    if (at < 0)
                    {
                        at = IndexOfName(text, planned.Name);
                        length = planned.Name.Length;
                    }

                    if (at < 0) continue;
                    planned.Arguments = ArgumentsAfter(text, at + length);
                    found.Add(Tuple.Create(at, planned));
                }
            }

            if (found.Count > 0) return found.OrderBy(f => f.Item1).Select(f => f.Item2).ToList();
            Planned first = candidates.FirstOrDefault(c => c.Required == 0 && Allowed(c.FullName));
            return first == null ? new List<Planned>() : new List<Planned> { first };
        }

        /// <summary>Calls the tool, asking the permission prompt tool first when --allowedTools does not cover it.</summary>
        private ToolAnswer Use(Planned call, string id)
        {
            if (options.DisallowedTools.Contains(call.FullName))
                return new ToolAnswer { IsError = true, Text = "The tool " + call.FullName + " is not allowed in this session." };

            JObject arguments = call.Arguments;
            if (!Allowed(call.FullName))
            {
                Planned prompt = PromptTool();
                if (prompt == null)
                    return new ToolAnswer { IsError = true, Text = "Claude requested permissions to use " + call.FullName + ", but you haven't granted it yet." };

                ToolAnswer asked = prompt.Server.CallTool(prompt.Name, new JObject
                {
                    ["tool_name"] = call.FullName,
                    ["input"] = arguments,
                    ["tool_use_id"] = id,
                });
                JObject decision = null;
                try
                {
                    decision = JObject.Parse(asked.Text ?? string.Empty);
                }
                catch (JsonException)
                {
                }

                if (asked.IsError || decision == null || (string)decision["behavior"] != "allow")
                {
                    string reason = decision == null ? asked.Text : (string)decision["message"];
                    return new ToolAnswer { IsError = true, Text = string.IsNullOrEmpty(reason) ? "Permission to use " + call.FullName + " was denied." : reason };
                }

                arguments = decision["updatedInput"] as JObject ?? arguments;
            }

            return call.Server.CallTool(call.Name, arguments);
        }

        private Planned PromptTool()
        {
            string name = options.PermissionPromptTool;
            if (string.IsNullOrEmpty(name)) return null;
            McpClient server = servers.FirstOrDefault(s => name.StartsWith("mcp__" + s.Name + "__", StringComparison.Ordinal));
            return server == null ? null : new Planned { Server = server, Name = name.Substring(("mcp__" + server.Name + "__").Length), FullName = name };
        }

        private bool Allowed(string fullName)
        {
            return options.AllowedTools.Any(a => a == fullName || fullName.StartsWith(a + "__", StringComparison.Ordinal));
        }

        private static string Compose(List<Tuple<string, ToolAnswer>> results)
        {
            if (results.Count == 0) return "I found no tool of the application to answer this with.";
            var text = new StringBuilder("Here is what the application's tools returned.");
            foreach (Tuple<string, ToolAnswer> result in results)
            {
                string shown = result.Item2.Text ?? string.Empty;
                if (shown.Length > MaxShown) shown = shown.Substring(0, MaxShown) + "…";
                text.Append("\n\n").Append(result.Item1).Append(result.Item2.IsError ? " failed:" : " returned:")
                    .Append("\n```json\n").Append(shown.Trim()).Append("\n```");
            }

            return text.ToString();
        }

        private static int IndexOfName(string text, string name)
        {
            for (int at = text.IndexOf(name, StringComparison.OrdinalIgnoreCase); at >= 0; at = text.IndexOf(name, at + 1, StringComparison.OrdinalIgnoreCase))
            {
                bool startOk = at == 0 || !IsNamePart(text[at - 1]);
                bool endOk = at + name.Length >= text.Length || !IsNamePart(text[at + name.Length]);
                if (startOk && endOk) return at;
            }

            return -1;
        }

        private static bool IsNamePart(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '-';
        }

        /// <summary>The JSON object that follows a tool's name (after blanks or a colon); empty when there is none.</summary>
        private static JObject ArgumentsAfter(string text, int from)
        {
            int i = from;
            while (i < text.Length && (char.IsWhiteSpace(text[i]) || text[i] == ':')) i++;
            if (i >= text.Length || text[i] != '{') return new JObject();
            int depth = 0;
            bool quoted = false;
            for (int j = i; j < text.Length; j++)
            {
                char c = text[j];
                if (quoted)
                {
                    if (c == '\\') j++;
                    else if (c == '"') quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == '{') depth++;
                else if (c == '}' && --depth == 0)
                {
                    try
                    {
                        return JObject.Parse(text.Substring(i, j - i + 1));
                    }
                    catch (JsonException)
                    {
                        return new JObject();
                    }
                }
            }

            return new JObject();
        }

        private static string UserText(JObject message)
        {
            JToken content = message["message"]?["content"];
            if (content == null) return string.Empty;
            if (content.Type == JTokenType.String) return (string)content;
            return string.Join("\n", content.OfType<JObject>().Where(b => (string)b["type"] == "text").Select(b => (string)b["text"]));
        }

        private JObject Assistant(JObject block)
        {
            return new JObject
            {
                ["type"] = "assistant",
                ["message"] = new JObject
                {
                    ["id"] = "msg_standin_" + Guid.NewGuid().ToString("N"),
                    ["type"] = "message",
                    ["role"] = "assistant",
                    ["model"] = "stand-in",
                    ["content"] = new JArray(block),
                },
                ["session_id"] = sessionId,
            };
        }

        private JObject Result(string subtype, bool isError, string text, Stopwatch watch)
        {
            return new JObject
            {
                ["type"] = "result",
                ["subtype"] = subtype,
                ["is_error"] = isError,
                ["duration_ms"] = watch.ElapsedMilliseconds,
                ["num_turns"] = turns,
                ["result"] = text,
                ["session_id"] = sessionId,
            };
        }

        private void Write(JObject line)
        {
            output.WriteLine(line.ToString(Formatting.None));
        }

        private void Remember(string question, string answer)
        {
            try
            {
                Directory.CreateDirectory(store);
                File.AppendAllText(SessionFile(sessionId),
                    new JObject { ["user"] = question, ["assistant"] = answer }.ToString(Formatting.None) + "\n", new UTF8Encoding(false));
            }
            catch (Exception ex)
            {
                errors.WriteLine("warning: the conversation could not be kept: " + ex.Message);
            }
        }

        private string SessionFile(string id)
        {
            return Path.Combine(store, Sanitize(id) + ".jsonl");
        }

        private static string Sanitize(string value)
        {
            var text = new StringBuilder();
            foreach (char c in value ?? string.Empty) text.Append(char.IsLetterOrDigit(c) || c == '-' ? c : '-');
            return text.ToString();
        }

        private sealed class Planned
        {
            public McpClient Server;
            public string Name;
            public string FullName;
            public int Required;
            public JObject Arguments = new JObject();
        }
    }
}
