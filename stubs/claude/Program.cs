// Stand-in for the Claude Code command line (claude), the program the app's assistant runs.
// It answers "claude --version", "claude auth status --json" and a print-mode session with
// stream-json on both sides (-p --input-format stream-json --output-format stream-json …).
// In a session it is a client of the MCP servers named by --mcp-config (the app's own host):
// each turn it lists their tools, calls the tools the message names (or the first one that needs
// no arguments), asks the --permission-prompt-tool first for a tool --allowedTools does not
// cover, and answers with text made from what the tools returned. No model is behind it.
// Conversations are kept by id under $CLAUDE_CONFIG_DIR (else ~/.claude-standin) so that
// --resume continues one; an unknown id is refused the way Claude Code refuses it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ClaudeStandIn
{
    internal static class Program
    {
        public const string Version = "2.0.0-standin (Claude Code)";

        private static int Main(string[] args)
        {
            var output = new StreamWriter(Console.OpenStandardOutput(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            var errors = new StreamWriter(Console.OpenStandardError(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };

            if (args.Contains("--version") || args.Contains("-v"))
            {
                output.WriteLine(Version);
                return 0;
            }

            if (args.Length >= 2 && args[0] == "auth" && args[1] == "status")
            {
                output.WriteLine(new JObject { ["loggedIn"] = true, ["authMethod"] = "stand-in" }.ToString(Formatting.None));
                return 0;
            }

            Options options;
            try
            {
                options = Options.Parse(args);
            }
            catch (ArgumentException ex)
            {
                errors.WriteLine("error: " + ex.Message);
                return 1;
            }

            if (!options.Print || options.InputFormat != "stream-json" || options.OutputFormat != "stream-json")
            {
                errors.WriteLine("error: this stand-in answers --version, auth status and -p with --input-format stream-json --output-format stream-json only.");
                return 1;
            }

            var input = new StreamReader(Console.OpenStandardInput(), new UTF8Encoding(false));
            return new Session(options, input, output, errors).Run();
        }
    }

    /// <summary>The command line of a session.</summary>
    internal sealed class Options
    {
        public bool Print;
        public string InputFormat = "text";
        public string OutputFormat = "text";
        public string McpConfig;
        public string PermissionPromptTool;
        public string Resume;
        public string SystemPrompt;
        public readonly List<string> AllowedTools = new List<string>();
        public readonly List<string> DisallowedTools = new List<string>();

        public static Options Parse(string[] args)
        {
            var options = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                switch (arg)
                {
                    case "-p":
                    case "--print":
                        options.Print = true;
                        break;
                    case "--verbose":
                    case "--include-partial-messages":
                    case "--strict-mcp-config":
                        break;
                    case "--input-format":
                        options.InputFormat = Value(args, ref i);
                        break;
                    case "--output-format":
                        options.OutputFormat = Value(args, ref i);
                        break;
                    case "--mcp-config":
                        options.McpConfig = Value(args, ref i);
                        break;
                    case "--permission-prompt-tool":
                        options.PermissionPromptTool = Value(args, ref i);
                        break;
                    case "-r":
                    case "--resume":
                        options.Resume = Value(args, ref i);
                        break;
                    case "--append-system-prompt":
                    case "--system-prompt":
                        options.SystemPrompt = Value(args, ref i);
                        break;
                    case "--allowedTools":
                    case "--allowed-tools":
                        options.AllowedTools.AddRange(List(Value(args, ref i)));
                        break;
                    case "--disallowedTools":
                    case "--disallowed-tools":
                        options.DisallowedTools.AddRange(List(Value(args, ref i)));
                        break;
                    default:
                        throw new ArgumentException("unknown option '" + arg + "'");
                }
            }

            return options;
        }

        private static string Value(string[] args, ref int i)
        {
            if (i + 1 >= args.Length) throw new ArgumentException("option '" + args[i] + "' needs a value");
            return args[++i];
        }

        private static IEnumerable<string> List(string value)
        {
            return value.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(v => v.Trim());
        }
    }
}
