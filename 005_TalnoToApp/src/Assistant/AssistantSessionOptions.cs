/*
 * Carries the settings for one assistant session (file paths, config and prompt text, allowed tool
 * names, a resume id, environment variables, limits and timeouts), with defaults for the numeric,
 * timing and deny-list values set in the constructor.
 */
namespace TalnoTo.App.Assistant
{
    using System;
    using System.Collections.Generic;
    
    public sealed class AssistantSessionOptions
    {
        public string ClaudePath { get; set; }
        public string WorkingFolder { get; set; }
        public string TempFolder { get; set; }
        public string McpConfigJson { get; set; }
        public string SystemPrompt { get; set; }
        public IReadOnlyList<string> AllowedTools { get; set; }
        public string ResumeId { get; set; }
        public IDictionary<string, string> Environment { get; set; }
        public int MaxLineChars { get; set; }
        public TimeSpan InterruptGrace { get; set; }
        public TimeSpan StartTimeout { get; set; }
        public TimeSpan HungAfter { get; set; }
        public bool UseDenyList { get; set; }

        /// <summary>
        /// Only the five values below get defaults; every string, list and dictionary property
        /// stays null until the caller sets it.
        /// </summary>
        public AssistantSessionOptions()
        {
            this.MaxLineChars = 4000000;
            this.InterruptGrace = TimeSpan.FromSeconds(3);
            this.StartTimeout = TimeSpan.FromSeconds(45);
            this.HungAfter = TimeSpan.FromSeconds(120);
            this.UseDenyList = true;
        }
    }
}
