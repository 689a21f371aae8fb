using System;
using System.Collections.Generic;
using System.Text;

namespace TalnoTo.App.Assistant
{
    /// <summary>One piece of one chat message: model prose, or a fenced code block pulled out
    /// of it.</summary>
    public sealed class ChatBlock
    {
        public bool IsCode { get; set; }
        public string Language { get; set; }
        public string Text { get; set; }
    }

    /// <summary>Cuts one chat message's text into runs of prose and fenced code blocks.</summary>
    public static class ChatBlocks
    {
        /// <summary>
        /// Null or empty text gives an empty list. A fence left unclosed still ends the message as
        /// a code block.
        /// </summary>
        public static List<ChatBlock> Split(string text)
        {
            var blocks = new List<ChatBlock>();
            if (string.IsNullOrEmpty(text)) return blocks;

            var buffer = new StringBuilder();
            var isCode = false;
            var language = string.Empty;

            // Reads the fence off the line rather than the text, so prose that happens to
            // contain three backticks is not mistaken for one.
            foreach (var line in text.Replace("\r\n", "\n").Split('\n'))
            {
                string trimmed = line.TrimStart();
                if (trimmed.StartsWith("```", StringComparison.Ordinal))
                {
                    // Flush before toggling so the run before the fence keeps the mode it was read
                    // in.
                    Flush(blocks, buffer, isCode, language);
                    // Only the opening fence sets the language; any text after a closing fence is
                    // dropped.
                    if (!isCode)
                        language = trimmed.Substring(3).Trim();
                    isCode = !isCode;
                    continue;
                }

                buffer.Append(line).Append('\n');
            }
            Flush(blocks, buffer, isCode, language);
            return blocks;
        }

        private static void Flush(List<ChatBlock> blocks, StringBuilder buffer, bool code, string language)
        {
            // Only surrounding newlines are cut here, so code keeps the indentation of its first
            // line; prose is trimmed fully below.
            var text = buffer.ToString().Trim('\n');
            buffer.Clear();
            // Whitespace-only runs, such as the one between two adjacent fences, yield no block.
            if (text.Trim().Length == 0) return;

            blocks.Add(new ChatBlock
            {
                IsCode = code,
                Language = code ? language : string.Empty,
                Text = code ? text : text.Trim(),
            });
        }
    }
}
