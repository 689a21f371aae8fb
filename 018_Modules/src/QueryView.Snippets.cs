using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.Modules.QueryExecutor.Autocomplete;
using TalnoTo.Modules.QueryExecutor.Snippets;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>A snippet inserted into the editor: one that asks for the wizard is filled in by it; one with fields
    /// starts a <see cref="SnippetSession"/>: its fields are marked, Tab and Shift+Tab move between them, typing in
    /// a field fills its other places, and Esc (or Tab after the last field) ends them at the snippet's cursor.</summary>
    public partial class QueryView
    {
        private SnippetSession snippetSession;
        private bool snippetEditing;

        /// <summary>The snippet whose fields are active; null when there is none.</summary>
        public SnippetSession SnippetSession
        {
            get { return snippetSession; }
        }

        /// <summary>Expands the snippet in place of the range (through the wizard when the snippet asks for it).</summary>
        private void StartSnippet(Snippet snippet, int start, int length)
        {
            string dialect = string.IsNullOrEmpty(DialectId) ? new SnippetExpansionInput().Dialect : DialectId;
            string script = snippet.ScriptFor(dialect);
            if (script == null) return;
            EndSnippetSession();
            SnippetTemplate template = SnippetTemplate.Parse(script);
            SnippetExpansionInput input = SnippetInputs.Create(snippet, Connection, dialect, editor.Text, start, HasSelection ? editor.SelectedText : string.Empty, SnippetAliases());
            if (snippet.UseWizard)
            {
                var model = new SnippetWizardModel(template, input, SnippetObjects());
                if (model.Count > 0)
                {
                    using (var wizard = new SnippetWizardDialog(services, snippet, model, dialect))
                    {
                        if (wizard.ShowDialog(FindForm()) != DialogResult.OK || wizard.Result == null) return;
                        ReplaceForSnippet(start, length, wizard.Result.Text);
                        editor.CaretPosition = start + (wizard.Result.CursorOffset >= 0 ? wizard.Result.CursorOffset : wizard.Result.Text.Length);
                    }
                    return;
                }
            }
            var session = new SnippetSession(template, input, start);
            ReplaceForSnippet(start, length, session.Text);
            if (!session.HasFields)
            {
                editor.CaretPosition = session.FinalOffset;
                return;
            }
            snippetSession = session;
            ShowSnippetField();
        }

        private void ReplaceForSnippet(int start, int length, string text)
        {
            snippetEditing = true;
            editor.BeginUndoGroup();
            try { editor.Replace(start, length, text); }
            finally
            {
                editor.EndUndoGroup();
                snippetEditing = false;
            }
        }

        /// <summary>The connection's alias map, for the aliases a snippet gives its objects.</summary>
        private AliasMap SnippetAliases()
        {
            ConnectionRef connection = Connection;
            if (connection == null) return null;
            try { return AliasMap.Load(StoreFiles.Aliases(services.Notes.GetModuleFolder(connection.ProjectId), connection.ConnectionId)); }
            catch (Exception) { return null; }
        }

        /// <summary>The loaded objects of the connection the wizard offers (loading starts when they are not).</summary>
        private ISnippetObjectSource SnippetObjects()
        {
            ConnectionRef connection = Connection;
            DatabaseSnapshot snapshot = null;
            if (connection != null)
            {
                try
                {
                    snapshot = services.Metadata.GetLoaded(connection);
                    if (snapshot == null) services.Metadata.EnsureLoadedAsync(connection, new MetadataScope { Kind = MetadataScopeKind.Full });
                }
                catch (Exception) { }
            }
            return new SnapshotObjectSource(snapshot);
        }

        /// <summary>Tab, Shift+Tab and Esc while snippet fields are active; true when the key was taken.</summary>
        private bool OnSnippetKey(EditorKeyEventArgs e)
        {
            if (snippetSession == null) return false;
            if (e.KeyData == Keys.Tab || e.KeyData == (Keys.Tab | Keys.Shift))
            {
                snippetSession.Move(e.Shift ? -1 : 1);
                if (snippetSession.Finished)
                {
                    int final = snippetSession.FinalOffset;
                    EndSnippetSession();
                    editor.CaretPosition = final;
                }
                else
                {
                    ShowSnippetField();
                }
                e.Handled = true;
                return true;
            }
            if (e.KeyData == Keys.Escape)
            {
                EndSnippetSession();
                e.Handled = true;
                return true;
            }
            return false;
        }

        /// <summary>Marks the fields and selects the active one.</summary>
        private void ShowSnippetField()
        {
            EditorSelection field = snippetSession.ActiveSelection();
            editor.SetSnippetFields(snippetSession.Highlights());
            editor.Select(field.Start, field.End - field.Start);
        }

        /// <summary>Keeps the fields in step with typing in the active one; an edit elsewhere ends them.</summary>
        private void OnSnippetTextChanged(EditorTextChangedEventArgs e)
        {
            if (snippetSession == null || snippetEditing || e == null) return;
            if (!snippetSession.TextChanged(e.Position, e.DeletedLength, e.InsertedLength))
            {
                EndSnippetSession();
                return;
            }
            if (snippetSession.Active != null && snippetSession.Active.Mirrors.Count > 0)
                Post(SyncSnippetMirrors);
        }

        /// <summary>Writes the active field's text into its other places.</summary>
        private void SyncSnippetMirrors()
        {
            SnippetSession current = snippetSession;
            if (current == null || current.Active == null) return;
            int caret = editor.CaretPosition - current.Active.Start;
            List<SnippetTextChange> changes = current.SyncMirrors((start, length) => editor.GetText(start, length));
            snippetEditing = true;
            try
            {
                foreach (SnippetTextChange change in changes) editor.Replace(change.Start, change.Length, change.Text);
            }
            finally
            {
                snippetEditing = false;
            }
            editor.SetSnippetFields(current.Highlights());
            editor.CaretPosition = current.Active.Start + Math.Max(0, Math.Min(caret, current.Active.Length));
        }

        private void EndSnippetSession()
        {
            if (snippetSession == null) return;
            snippetSession = null;
            editor.SetSnippetFields(null);
        }
    }
}
