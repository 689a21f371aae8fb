/*
 * Holds one note, with its title, type, text and creation and modification times.
 */
using Newtonsoft.Json;
using System;

namespace TalnoTo.Models
{
    public class Note
    {
        /// <summary>
        /// Sets the strings to empty so they are never null. Created and Modified keep their
        /// default DateTime values.
        /// </summary>
        public Note()
        {
            Id = string.Empty;
            Title = string.Empty;
            Text = string.Empty;
        }

        public string Id { get; set; }
        public string Title { get; set; }
        public NoteType Type { get; set; }
        public string Text { get; set; }
        public DateTime Created { get; set; }
        public DateTime Modified { get; set; }
    }
}
