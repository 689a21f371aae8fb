using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using App.Strings;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>The result grid's "Copy as INSERT/UPDATE/new-table script": asks for the table and the
    /// per-column choices (ScriptOptionsDialog), then shows the script (ScriptDialog) to copy or open.</summary>
    public partial class QueryView
    {
        private void OnGenerateScript(object sender, ScriptKind kind)
        {
            var grid = (ResultGrid)sender;
            if (grid.Table == null) return;
            List<int> rows = grid.SelectedDataRows();
            if (rows.Count == 0) rows = Enumerable.Range(0, grid.Table.Rows.Count).ToList();
            ConnectionType type = Connection == null ? ConnectionType.SQLite : Connection.Type;
            ISqlDialect dialect = services.Database.GetDialect(type);
            DatabaseSnapshot snapshot = null;
            try { snapshot = Connection == null ? null : services.Metadata.GetLoaded(Connection); } catch (Exception) { }
            string scriptText;
            if (kind == ScriptKind.NewTable)
            {
                string source = BaseTable(grid);
                IList<ScriptColumnInfo> infos = ScriptTarget.ColumnInfos(snapshot, source == null ? null : ScriptTarget.ParseName(source), grid.Table);
                using (var dialog = new ScriptDialog("Create Table Script", grid.LastNewTableName ?? ScriptOptions.DefaultTable, true, null,
                    name => NewTableScript.Build(type, dialect, name, grid.Table, rows, infos, null, null)))
                {
                    dialog.ShowDialog(FindForm());
                    grid.LastNewTableName = dialog.TableName;
                    scriptText = dialog.OpenRequestedText;
                }
            }
            else
            {
                bool update = kind == ScriptKind.Update;
                Guid connectionId = Connection == null ? Guid.Empty : Connection.ConnectionId;
                Func<string, ScriptTableContext> contextFor = name =>
                {
                    List<string> parts = ScriptTarget.ParseName(name);
                    List<ScriptColumnInfo> infos = ScriptTarget.ColumnInfos(snapshot, parts, grid.Table);
                    Dictionary<string, string> remembered = ScriptChoices.Recall(connectionId, name, update);
                    return new ScriptTableContext
                    {
                        Rows = update ? ScriptChoices.UpdateRows(infos, remembered) : ScriptChoices.InsertRows(infos, remembered),
                        KeyKnown = ScriptTarget.PrimaryKey(snapshot, parts).Count > 0
                    };
                };
                string table;
                IList<ScriptOptionRow> choices;
                using (var options = new ScriptOptionsDialog(update, type, grid.LastScriptTable ?? BaseTable(grid), contextFor))
                {
                    if (options.ShowDialog(FindForm()) != DialogResult.OK) return;
                    table = options.TableName;
                    choices = options.Rows;
                }
                ScriptChoices.Remember(connectionId, table, update, choices);
                grid.LastScriptTable = table;
                string note = null;
                Func<string, string> build = name =>
                {
                    string target = NewTableScript.NormalizeName(type, dialect, name);
                    if (!update)
                        return ScriptGenerator.BuildInsert(type, dialect, target, grid.Table, rows, ScriptChoices.InsertModes(choices), ScriptChoices.InsertSpecifics(choices));
                    return ScriptGenerator.BuildUpdate(type, dialect, target, grid.Table, rows, ScriptChoices.UpdateModes(choices), out note);
                };
                build(table);
                using (var dialog = new ScriptDialog(update ? "Update Script" : "Insert Script", table, false, note, build))
                {
                    dialog.ShowDialog(FindForm());
                    scriptText = dialog.OpenRequestedText;
                }
            }
            if (!string.IsNullOrEmpty(scriptText))
            {
                var request = new OpenRequest { Connection = Connection };
                request.Arguments[StringTable.Text321()] = scriptText;
                services.Navigation.OpenDocument(QueryExecutorModule.ModuleId, request);
            }
        }

        /// <summary>The single table the grid's query reads, as "schema.table" or "table"; null if none.</summary>
        private string BaseTable(ResultGrid grid)
        {
            if (string.IsNullOrWhiteSpace(grid.SourceSql)) return null;
            try
            {
                IReadOnlyList<string> parts = ScriptTarget.SingleTable(services.Analysis.Create(DialectId, grid.SourceSql));
                return parts == null ? null : string.Join(".", parts);
            }
            catch (Exception) { return null; }
        }
    }
}
