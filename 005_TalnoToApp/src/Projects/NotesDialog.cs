using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using TalnoTo.Models;

namespace TalnoTo.App.Projects
{
    /// <summary>
    /// The notes of a project or of one of its connections: a list with the selected note's text
    /// below it, and buttons to add, edit and delete notes (edited in a <see cref="NoteForm"/>).
    /// </summary>
    public class NotesDialog : XtraForm
    {
        private readonly NotesEditSession session;
        private readonly ListBoxControl notesList;
        private readonly MemoEdit preview;
        private readonly SimpleButton addButton;
        private readonly SimpleButton editButton;
        private readonly SimpleButton deleteButton;
        private readonly SimpleButton closeButton;
        private List<Note> notes = new List<Note>();

        /// <param name="store">Where the notes are read and written.</param>
        /// <param name="folder">The notes folder shown.</param>
        /// <param name="projectNotes">True for a project's own notes, false for a connection's.</param>
        /// <param name="caption">The project (and connection) the notes belong to.</param>
        public NotesDialog(NoteStore store, string folder, bool projectNotes, string caption)
        {
            session = new NotesEditSession(store, folder);
            Text = (projectNotes ? "Project notes - " : "Connection notes - ") + caption;

            notesList = new ListBoxControl { Name = "notesList", Location = new Point(12, 12), Size = new Size(456, 170), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right, IntegralHeight = false };
            notesList.SelectedIndexChanged += (sender, e) => ShowSelected();
            notesList.DoubleClick += (sender, e) => EditSelected();
            preview = new MemoEdit { Name = "preview", Location = new Point(12, 190), Size = new Size(456, 160), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, Properties = { ReadOnly = true } };
            addButton = new SimpleButton { Name = "addButton", Text = "Add...", Location = new Point(480, 12), Size = new Size(90, 26), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            addButton.Click += (sender, e) => AddNote();
            editButton = new SimpleButton { Name = "editButton", Text = "Edit...", Location = new Point(480, 44), Size = new Size(90, 26), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            editButton.Click += (sender, e) => EditSelected();
            deleteButton = new SimpleButton { Name = "deleteButton", Text = "Delete", Location = new Point(480, 76), Size = new Size(90, 26), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            deleteButton.Click += (sender, e) => DeleteSelected();
            closeButton = new SimpleButton { Name = "closeButton", Text = "Close", Location = new Point(480, 324), Size = new Size(90, 26), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, DialogResult = DialogResult.Cancel };

            SuspendLayout();
            Controls.AddRange(new Control[] { notesList, preview, addButton, editButton, deleteButton, closeButton });
            AutoScaleDimensions = new SizeF(96f, 96f);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(582, 362);
            MinimumSize = new Size(480, 320);
            CancelButton = closeButton;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "NotesDialog";
            ResumeLayout(false);

            Reload(null);
        }

        private Note SelectedNote => notesList.SelectedIndex >= 0 && notesList.SelectedIndex < notes.Count ? notes[notesList.SelectedIndex] : null;

        private void AddNote()
        {
            using (var form = new NoteForm(null))
            {
                if (form.ShowDialog(this) != DialogResult.OK) return;
                Reload(session.Add(form.NoteTitle, form.Type, form.NoteText).Id);
            }
        }

        private void EditSelected()
        {
            Note note = SelectedNote;
            if (note == null) return;
            using (var form = new NoteForm(note))
            {
                if (form.ShowDialog(this) != DialogResult.OK) return;
                Reload(session.Update(note, form.NoteTitle, form.Type, form.NoteText).Id);
            }
        }

        private void DeleteSelected()
        {
            Note note = SelectedNote;
            if (note == null) return;
            if (XtraMessageBox.Show(this, "Delete the note '" + note.Title + "'?", "Delete note", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            session.Delete(note);
            Reload(null);
        }

        private void Reload(string selectId)
        {
            notes = session.List();
            notesList.BeginUpdate();
            try
            {
                notesList.Items.Clear();
                foreach (Note note in notes)
                {
                    notesList.Items.Add("[" + NotesEditSession.TypeCaption(note.Type) + "] " + note.Title);
                }
            }
            finally
            {
                notesList.EndUpdate();
            }
            int index = selectId == null ? -1 : notes.FindIndex(n => n.Id == selectId);
            notesList.SelectedIndex = index >= 0 ? index : notes.Count > 0 ? 0 : -1;
            ShowSelected();
        }

        private void ShowSelected()
        {
            Note note = SelectedNote;
            preview.Text = note == null ? string.Empty : note.Text;
            editButton.Enabled = deleteButton.Enabled = note != null;
        }
    }
}
