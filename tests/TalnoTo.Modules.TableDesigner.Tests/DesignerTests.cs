using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using TalnoTo.App;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.Modules.TableDesigner;
using TalnoTo.Tests.Shared;
using Xunit;

namespace TalnoTo.Modules.TableDesigner.Tests
{
    /// <summary>A SQLite file with two tables, reached through a project connection of the started app.</summary>
    public sealed class SampleFile
    {
        public const string Schema = @"
CREATE TABLE parent (
    id INTEGER PRIMARY KEY,
    code TEXT NOT NULL,
    amount NUMERIC(10,2)
);
CREATE TABLE child (
    id INTEGER PRIMARY KEY,
    parent_id INTEGER REFERENCES parent(id),
    note TEXT
);
INSERT INTO parent (id, code, amount) VALUES (1, 'a', 2.5), (2, 'b', NULL);";

        public SampleFile()
        {
            Path = System.IO.Path.Combine(StartedApp.NewTemp("designer-db"), "sample.db");
            Connection = StartedApp.Connect(Path);
            File.WriteAllBytes(Path, new byte[0]);
            UiThread.Wait(StartedApp.Designer.Services.Database.ExecuteAsync(Connection, Schema));
        }

        public string Path { get; }

        public ConnectionRef Connection { get; }

        /// <summary>The column names of a table, as the database has them now.</summary>
        public List<string> Columns(string table)
        {
            var task = StartedApp.Designer.Services.Database.QueryAsync(Connection, "SELECT name FROM pragma_table_info('" + table + "')");
            UiThread.Wait(task);
            return task.Result.Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToString(r[0])).ToList();
        }
    }

    /// <summary>
    /// The table designer as the program runs it: the shell opens its document on a SQLite
    /// connection, the provider reads the table, the grids show it, SchemaModel writes the script,
    /// the database checks it in a rolled-back transaction, and apply runs it.
    /// </summary>
    public class DesignerTests : IClassFixture<StartedApp>
    {
        public DesignerTests(StartedApp app) { }

        private static void InShell(Action<ShellForm> body)
        {
            UiThread.Run(() =>
            {
                var shell = new ShellForm();
                shell.Show();
                try { body(shell); }
                finally { shell.Close(); UiThread.Pump(100); }
            });
        }

        private static TableDesignerDocument Open(ShellForm shell, SampleFile file, string table)
        {
            var request = new OpenRequest { Connection = file.Connection };
            if (table != null) request.Arguments[OpenRequest.TargetArgument] = new ObjectRef(ObjectKind.Table, null, table);
            else request.Arguments["newTable"] = "true";
            var document = (TableDesignerDocument)shell.OpenDocument(StartedApp.Designer, request);
            UiThread.Until(() => document.ActiveModel != null && document.ActiveModel.State != DesignerState.Picker && document.ActiveModel.State != DesignerState.Loading,
                () => "the design: " + (document.ActiveModel == null ? "no tab" : document.ActiveModel.State + " " + document.ActiveModel.StateMessage));
            return document;
        }

        private static void Check(TableDesignerModel model)
        {
            UiThread.Wait(model.CheckAsync(CancellationToken.None));
        }

        [Fact]
        public void OpenTable_ReadsTheColumnsAndKeysIntoTheGrid()
        {
            var file = new SampleFile();
            InShell(shell =>
            {
                var document = Open(shell, file, "child");
                var model = document.ActiveModel;
                Assert.Equal(DesignerState.Ready, model.State);
                Assert.Equal(new[] { "id", "parent_id", "note" }, model.Edited.Columns.Select(c => c.Name).ToArray());
                Assert.Single(model.Edited.ForeignKeys);
                UiThread.Until(() => document.ActiveView.GridRowCount == 3, "the column rows");
                Assert.Equal(1, document.ActiveView.ForeignKeyRowCount);
                // A key column's Nullable cell is locked; another column's is open.
                Assert.Equal((false, true), (document.ActiveView.ColumnCellEnabled(0, "Nullable"), document.ActiveView.ColumnCellEnabled(2, "Nullable")));
                Assert.Equal("Foreign Keys (1)", document.ActiveView.ForeignKeysTabText);
                Assert.Equal("child", document.ActiveTab.Title);
                Assert.False(model.Script.HasStatements);
            });
        }

        [Fact]
        public void AddColumn_ScriptIsChecked_AppliedForReal_AndADryRunChangesNothing()
        {
            var file = new SampleFile();
            InShell(shell =>
            {
                var document = Open(shell, file, "parent");
                var model = document.ActiveModel;
                var column = model.AddColumn(null);
                Assert.Contains("ALTER TABLE", model.Script.Text);
                Assert.Contains(column.Name, model.Script.Text);
                Assert.Equal("parent *", document.ActiveTab.Title);

                Check(model);
                Assert.Equal(ValidityState.Valid, model.Validity);

                var dry = model.ApplyAsync(null, CancellationToken.None, true);
                UiThread.Wait(dry);
                Assert.Equal(ApplyKind.TriedAndUndone, dry.Result.Kind);
                Assert.DoesNotContain(column.Name, file.Columns("parent"));

                var real = model.ApplyAsync(null, CancellationToken.None, false);
                UiThread.Wait(real);
                Assert.True(real.Result.Kind == ApplyKind.Applied, real.Result.Message);
                Assert.Contains(column.Name, file.Columns("parent"));
            });
        }

        [Fact]
        public void NewTable_FromTheNewTableArgument_IsCreated()
        {
            var file = new SampleFile();
            InShell(shell =>
            {
                var document = Open(shell, file, null);
                var model = document.ActiveModel;
                Assert.True(model.IsNew);
                Assert.Equal("Give the table a name and at least one column.", model.Script.Empty);
                model.SetTableName("made");
                model.AddColumn(null);
                Assert.Contains("CREATE TABLE", model.Script.Text);
                Check(model);
                Assert.Equal(ValidityState.Valid, model.Validity);
                var apply = model.ApplyAsync(null, CancellationToken.None, false);
                UiThread.Wait(apply);
                Assert.True(apply.Result.Kind == ApplyKind.Applied, apply.Result.Message);
                Assert.Equal(new[] { "column1" }, file.Columns("made").ToArray());
            });
        }

        [Fact]
        public void ForeignKey_TickedInItsDialog_IsAppliedToTheFile()
        {
            var file = new SampleFile();
            InShell(shell =>
            {
                var document = Open(shell, file, "child");
                string refused = null;
                document.ActiveView.ForeignKeyDialogHook = shown =>
                {
                    var dialog = (ForeignKeyDialog)shown;
                    UiThread.Until(() => dialog.TablesLoaded, "the tables");
                    dialog.Fill("fk_child_id", new[] { "id" }, "parent", new[] { "id" }, ReferentialAction.NoAction, ReferentialAction.NoAction);
                    UiThread.Until(() => dialog.TargetLoaded, "the referenced table");
                    if (!dialog.PressOk()) { refused = dialog.StatusText; dialog.Close(); }
                };
                Assert.True(document.ActiveView.EditForeignKey(null) != null, refused);

                Check(document.ActiveModel);
                var apply = document.ActiveModel.ApplyAsync(null, CancellationToken.None, false);
                UiThread.Wait(apply);
                Assert.True(apply.Result.Kind == ApplyKind.Applied, apply.Result.Message);
                var keys = StartedApp.Designer.Services.Database.QueryAsync(file.Connection, "SELECT \"from\" || '>' || \"table\" || '.' || \"to\" FROM pragma_foreign_key_list('child')");
                UiThread.Wait(keys);
                Assert.Contains("id>parent.id", keys.Result.Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToString(r[0])));
            });
        }

        [Fact]
        public void Check_OfABrokenDefinition_IsInvalidAndApplyIsRefused()
        {
            var file = new SampleFile();
            InShell(shell =>
            {
                var document = Open(shell, file, "parent");
                var model = document.ActiveModel;
                var check = model.AddCheck();
                model.SetCheckExpression(check.Id, "no_such_column > 0");   // the database refuses an unknown column
                Check(model);
                Assert.Equal(ValidityState.Invalid, model.Validity);
                Assert.False(document.ActiveView.ApplyAllowed);
            });
        }

        [Fact]
        public void CloseTab_AnsweringNoToSaving_ClosesItWithoutApplying()
        {
            var file = new SampleFile();
            InShell(shell =>
            {
                var document = Open(shell, file, "parent");
                var tab = document.ActiveTab;
                var column = document.ActiveModel.AddColumn(null);
                document.CloseQuestionHook = question => System.Windows.Forms.DialogResult.No;
                Assert.True(document.CloseTab(tab));
                Assert.DoesNotContain(tab, document.Tabs);
                Assert.DoesNotContain(column.Name, file.Columns("parent"));
            });
        }
    }
}
