using System.Collections.Generic;
using TalnoTo.Models;

namespace TalnoTo.App.Projects
{
    /// <summary>
    /// The notes of one folder (a project's or a connection's) being looked at and edited: the
    /// rules a note must meet, the names of the note types, and the changes written through the
    /// note store.
    /// </summary>
    public sealed class NotesEditSession
    {
        /// <summary>Longest title a note may have (the note form's title box holds as many).</summary>
        public const int MaxTitleLength = 120;

        /// <summary>Caption of each note type, in the order of <see cref="NoteType"/> and of the note form's type list.</summary>
        private static readonly string[] TypeCaptions = { "Command", "Command Step", "SQL Script", "Other" };

        private readonly NoteStore store;

        public NotesEditSession(NoteStore store, string folder)
        {
            this.store = store;
            Folder = folder;
        }

        public string Folder { get; }

        /// <summary>The reason a note cannot be saved, or null when it can.</summary>
        public static string Validate(string title, string text)
        {
            string trimmed = (title ?? string.Empty).Trim();
            if (trimmed.Length == 0)
            {
                return "Enter a title for the note.";
            }
            if (trimmed.Length > MaxTitleLength)
            {
                return "The title is longer than " + MaxTitleLength + " characters.";
            }
            return null;
        }

        public static string TypeCaption(NoteType type)
        {
            int index = (int)type;
            return index >= 0 && index < TypeCaptions.Length ? TypeCaptions[index] : type.ToString();
        }

        public List<Note> List()
        {
            return store.List(Folder);
        }

        public Note Add(string title, NoteType type, string text)
        {
            return store.Save(Folder, new Note { Title = title.Trim(), Type = type, Text = text ?? string.Empty });
        }

        public Note Update(Note note, string title, NoteType type, string text)
        {
            return store.Save(Folder, new Note { Id = note.Id, Created = note.Created, Title = title.Trim(), Type = type, Text = text ?? string.Empty });
        }

        public bool Delete(Note note)
        {
            return store.Delete(Folder, note.Id);
        }
    }
}
