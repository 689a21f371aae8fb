using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalnoTo.App.Assistant;

/// <summary>
/// One message of a Claude Code stream-json session, read off one line of its output: the
/// session's start, a piece of text while a reply forms, a full reply, a tool call and its
/// result, the end of a turn, or an answer to one of our control requests.
/// </summary>
public sealed class AssistantEvent
{
    public AssistantEventKind Kind { get; set; }

    /// <summary>Init and TurnResult: the id of the conversation, for a later --resume.</summary>
    public string SessionId { get; set; }

    /// <summary>TextDelta and AssistantMessage: the text; TurnResult: the final result text;
    /// ToolResult: the tool's answer; Garbage: the start of the line.</summary>
    public string Text { get; set; }

    /// <summary>ToolUse and ToolResult: the id that pairs a call with its result.</summary>
    public string ToolUseId { get; set; }

    /// <summary>ToolUse: the tool's name as Claude Code calls it (mcp__server__tool).</summary>
    public string ToolName { get; set; }

    /// <summary>ToolUse: the call's arguments.</summary>
    public JObject ToolInput { get; set; }

    /// <summary>ToolResult: the tool failed; TurnResult: the turn ended with an error.</summary>
    public bool IsError { get; set; }

    /// <summary>TurnResult and Init: the subtype of the message ("success", "error_max_turns" …).</summary>
    public string Subtype { get; set; }

    /// <summary>The events one output line holds; an assistant message yields its text and each
    /// of its tool calls, in order.</summary>
    public static IList<AssistantEvent> Read(string line)
    {
        var events = new List<AssistantEvent>();
        JObject message = null;
        try
        {
            message = JToken.Parse(line) as JObject;
        }
        catch (JsonException)
        {
        }

        if (message == null)
        {
            events.Add(new AssistantEvent { Kind = AssistantEventKind.Garbage, Text = Shorten(line) });
            return events;
        }

        string type = (string)message["type"];
        switch (type)
        {
            case "system":
                events.Add((string)message["subtype"] == "init"
                    ? new AssistantEvent { Kind = AssistantEventKind.Init, SessionId = (string)message["session_id"], Subtype = "init" }
                    : new AssistantEvent { Kind = AssistantEventKind.Ignored, Subtype = (string)message["subtype"] });
                break;
            case "stream_event":
                JObject streamed = message["event"] as JObject;
                JObject delta = streamed == null ? null : streamed["delta"] as JObject;
                events.Add(streamed != null && (string)streamed["type"] == "content_block_delta"
                           && delta != null && (string)delta["type"] == "text_delta"
                    ? new AssistantEvent { Kind = AssistantEventKind.TextDelta, Text = (string)delta["text"] ?? string.Empty }
                    : new AssistantEvent { Kind = AssistantEventKind.Ignored });
                break;
            case "assistant":
                ReadAssistant(message, events);
                break;
            case "user":
                ReadToolResults(message, events);
                break;
            case "result":
                events.Add(new AssistantEvent
                {
                    Kind = AssistantEventKind.TurnResult,
                    Subtype = (string)message["subtype"],
                    IsError = message["is_error"] != null && message["is_error"].Type == JTokenType.Boolean && (bool)message["is_error"],
                    Text = message["result"] == null ? null : message["result"].Type == JTokenType.String ? (string)message["result"] : message["result"].ToString(Formatting.None),
                    SessionId = (string)message["session_id"],
                });
                break;
            case "control_response":
                events.Add(new AssistantEvent { Kind = AssistantEventKind.ControlResponse });
                break;
            default:
                events.Add(new AssistantEvent { Kind = AssistantEventKind.Ignored });
                break;
        }

        return events;
    }

    private static void ReadAssistant(JObject message, List<AssistantEvent> events)
    {
        var text = new StringBuilder();
        foreach (JObject block in Blocks(message))
        {
            switch ((string)block["type"])
            {
                case "text":
                    text.Append((string)block["text"]);
                    break;
                case "tool_use":
                    FlushText(text, events);
                    events.Add(new AssistantEvent
                    {
                        Kind = AssistantEventKind.ToolUse,
                        ToolUseId = (string)block["id"],
                        ToolName = (string)block["name"],
                        ToolInput = block["input"] as JObject ?? new JObject(),
                    });
                    break;
            }
        }

        FlushText(text, events);
        if (events.Count == 0) events.Add(new AssistantEvent { Kind = AssistantEventKind.Ignored });
    }

    private static void FlushText(StringBuilder text, List<AssistantEvent> events)
    {
        if (text.Length == 0) return;
        events.Add(new AssistantEvent { Kind = AssistantEventKind.AssistantMessage, Text = text.ToString() });
        text.Clear();
    }

    private static void ReadToolResults(JObject message, List<AssistantEvent> events)
    {
        foreach (JObject block in Blocks(message))
        {
            if ((string)block["type"] != "tool_result") continue;
            JToken content = block["content"];
            events.Add(new AssistantEvent
            {
                Kind = AssistantEventKind.ToolResult,
                ToolUseId = (string)block["tool_use_id"],
                IsError = block["is_error"] != null && block["is_error"].Type == JTokenType.Boolean && (bool)block["is_error"],
                Text = content == null ? null : content.Type == JTokenType.String ? (string)content : ContentText(content),
            });
        }

        if (events.Count == 0) events.Add(new AssistantEvent { Kind = AssistantEventKind.Ignored });
    }

    private static IEnumerable<JObject> Blocks(JObject message)
    {
        JObject inner = message["message"] as JObject;
        JArray content = inner == null ? null : inner["content"] as JArray;
        if (content == null) yield break;
        foreach (JToken block in content)
        {
            if (block is JObject item) yield return item;
        }
    }

    private static string ContentText(JToken content)
    {
        if (!(content is JArray parts)) return content.ToString(Formatting.None);
        var text = new StringBuilder();
        foreach (JToken part in parts)
        {
            if (part is JObject item && (string)item["type"] == "text") text.Append((string)item["text"]);
        }
        return text.ToString();
    }

    private static string Shorten(string line)
    {
        line = line ?? string.Empty;
        return line.Length <= 200 ? line : line.Substring(0, 200);
    }
}
