using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.Tests.Shared;
using Xunit;

namespace TalnoTo.Modules.QueryExecutor.Tests
{
    /// <summary>The query tab's editing help: completion, snippets by Tab, the parameter tip, hover and the pinned keyword help.</summary>
    public partial class QueryWindowTests
    {
        /// <summary>A SQLite file with customers and orders (a foreign key to customers), and its connection.</summary>
        private static ConnectionRef Shop(string name) => new SampleDatabase(name,
            "CREATE TABLE customers (id INTEGER PRIMARY KEY, name TEXT NOT NULL);"
            + "CREATE TABLE orders (id INTEGER PRIMARY KEY, customer_id INTEGER NOT NULL REFERENCES customers(id), total REAL);").Connection;

        /// <summary>Opens a query tab on the connection, shown on a form as the shell docks it, and hands it to the body.</summary>
        private static void InTab(ConnectionRef connection, Action<QueryView> body)
        {
            UiThread.Run(() =>
            {
                QueryDocument document = Open(connection);
                var form = Show(document);
                try { body(document.QueryView); }
                finally
                {
                    form.Close();
                    document.Dispose();
                }
            });
        }

        private static void Type(QueryView view, string text)
        {
            foreach (char c in text)
            {
                view.Editor.Insert(view.Editor.CaretPosition, c.ToString());
                view.Editor.CaretPosition++;
                UiThread.Pump(30);
            }
        }

        [Fact]
        public void Completion_TheNewTabLoadsTheCatalogFiltersAsYouTypeAndPutsTheChosenItemFirstNextTime()
        {
            ConnectionRef connection = Shop("complete-open");
            InTab(connection, view =>
            {
                UiThread.Until(() => StartedApp.Query.Services.Metadata.IsLoaded(connection), "the catalog the tab loads");
                view.Editor.Text = "SELECT * FROM ";
                view.Editor.CaretPosition = view.Editor.TextLength;
                view.TriggerAutocomplete();
                Assert.Equal(new[] { "customers", "orders" }, view.PopupItems.Take(2));

                Type(view, "or");
                UiThread.Pump(100);
                Assert.Equal(new[] { "orders" }, view.PopupItems);
                Press(view, Keys.Enter);
                Assert.StartsWith("SELECT * FROM orders", view.Editor.Text);

                view.Editor.Text = "SELECT * FROM ";
                view.Editor.CaretPosition = view.Editor.TextLength;
                view.TriggerAutocomplete();
                Assert.Equal("orders", view.PopupItems.First());
                Type(view, " ");
                UiThread.Pump(100);
                Assert.Empty(view.PopupItems);
            });
            Assert.Equal("Query: Autocomplete", Module.GetCommands().Single(c => c.Id == "autocomplete").Text);
        }

        [Fact]
        public void Completion_JoinCarriesTheForeignKeysOnAndTheAliasesOfTheStatementListTheirColumns()
        {
            ConnectionRef connection = Shop("complete-join");
            InTab(connection, view =>
            {
                UiThread.Until(() => StartedApp.Query.Services.Metadata.IsLoaded(connection), "the catalog the tab loads");
                view.Editor.Text = "SELECT * FROM customers c JOIN ";
                view.Editor.CaretPosition = view.Editor.TextLength;
                view.TriggerAutocomplete();
                Assert.Equal("orders", view.PopupItems.First());
                Assert.True(view.ChoosePopupItem("orders"));
                Assert.Equal("SELECT * FROM customers c JOIN orders ord ON ord.customer_id = c.id", view.Editor.Text);

                Type(view, " WHERE c.");
                view.TriggerAutocomplete();
                Assert.Equal(new[] { "id", "name" }, view.PopupItems);

                view.Editor.Text = "SELECT  FROM customers c JOIN orders ord ON ord.customer_id = c.id";
                view.Editor.CaretPosition = "SELECT ".Length;
                view.TriggerAutocomplete();
                Assert.Subset(new HashSet<string>(view.PopupItems), new HashSet<string> { "name", "customer_id", "total" });
            });
        }

        [Fact]
        public void Snippets_TabExpandsAShortcutInAFreshTab()
        {
            Environment.SetEnvironmentVariable("RENLEFEN_SNIPPET_ROOT", StartedApp.NewTemp("qe-tab-snippets"));
            Snippets.SnippetCatalog.Reset();
            InTab(Shop("tab-snippet"), view =>
            {
                view.Editor.Text = "sel";
                view.Editor.CaretPosition = 3;
                Press(view, Keys.Tab);
                Assert.Equal("SELECT *\nFROM \nLIMIT 100;", view.Editor.Text.Replace("\r\n", "\n"));
                Assert.Equal("SELECT *\nFROM ".Length, view.Editor.CaretPosition - (view.Editor.Text.Contains("\r\n") ? 1 : 0));
            });
        }

        [Fact]
        public void ParameterTip_OpenParenthesisAndCommaShowTheRoutinesParameters_MariaDb()
        {
            var project = StartedApp.Projects.CreateProject("maria project", string.Empty, StartedApp.NewTemp("qe-project"), false, null);
            var info = new ConnectionInfo { Name = "maria", Type = ConnectionType.MariaDb, Database = "renlefen_test" };
            StartedApp.Projects.AddConnection(project, info, "Server=127.0.0.1;Port=3306;User ID=renlefen;Password=renlefen;Database=renlefen_test");
            StartedApp.Projects.SetActive(project, info);
            ConnectionRef connection = StartedApp.Query.Services.Projects.ActiveConnection;
            StartedApp.Query.Services.Database.ExecuteAsync(connection, "CREATE OR REPLACE FUNCTION qe_discount(price DECIMAL(10,2), pct INT) RETURNS DECIMAL(10,2) DETERMINISTIC RETURN price * (100 - pct) / 100").Wait(20000);
            InTab(connection, view =>
            {
                UiThread.Until(() => StartedApp.Query.Services.Metadata.IsLoaded(connection), "the catalog the tab loads");
                view.Editor.Text = "SELECT qe_discount";
                view.Editor.CaretPosition = view.Editor.TextLength;
                Type(view, "(");
                Assert.Equal("qe_discount([price decimal(10,2)], pct int(11))", view.ParameterTipText);
                Type(view, "1,");
                Assert.Equal("qe_discount(price decimal(10,2), [pct int(11)])", view.ParameterTipText);
                Type(view, "2)");
                Assert.Null(view.ParameterTipText);
            });
        }

        [Fact]
        public void Hover_TheSwitchAndTheDelaySetTheEditorsDwell()
        {
            InTab(Shop("hover"), view =>
            {
                Settings.Set("hoverDelayMs", 800);
                Assert.Equal(800, view.Editor.MouseDwellMilliseconds);
                Settings.Set("hoverInfo", false);
                Assert.Equal(0, view.Editor.MouseDwellMilliseconds);
                Settings.Set("hoverInfo", true);
                Settings.Set("hoverDelayMs", 20000);
                Assert.Equal(3000, view.Editor.MouseDwellMilliseconds);
                Settings.Reset("hoverDelayMs");
            });
        }

        [Fact]
        public void Hover_TheMouseRestingOnATableShowsItsCard()
        {
            ConnectionRef connection = Shop("hover-card");
            InTab(connection, view =>
            {
                UiThread.Until(() => StartedApp.Query.Services.Metadata.IsLoaded(connection), "the catalog the tab loads");
                view.Editor.Text = "SELECT name FROM customers";
                // The mouse comes to rest on the table name, as the editor's text view receives it.
                RichTextBox text = view.Editor.Control.Controls[0].Controls.OfType<RichTextBox>().Single();
                System.Drawing.Point at = text.GetPositionFromCharIndex("SELECT name FROM cust".Length);
                typeof(Control).GetMethod("OnMouseMove", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(text, new object[] { new MouseEventArgs(MouseButtons.None, 0, at.X + 2, at.Y + 4, 0) });
                UiThread.Until(() => view.HoverText != null, "the hover card");
                Assert.Equal("table customers — 2 columns.", view.HoverText);
            });
        }

        [Fact]
        public void KeywordHelp_F1PinsEachKeywordIntoATabAndANewTabRemembersThem()
        {
            Settings.Reset("pinnedHelpRemember");
            ConnectionRef connection = Shop("pinned");
            InTab(connection, view =>
            {
                view.Editor.Text = "SELECT name FROM customers LIMIT 2;";
                view.Editor.CaretPosition = 2;
                view.ToggleHelpPanel();
                Assert.Equal(new[] { "SELECT" }, view.HelpTabs);
                Assert.Contains("Reads rows from tables or views.", view.HelpText);

                view.ToggleHelpPanel();
                Assert.Null(view.HelpText);
                view.Editor.CaretPosition = "SELECT name FROM customers LI".Length;
                view.ToggleHelpPanel();
                Assert.Equal(new[] { "SELECT", "LIMIT" }, view.HelpTabs);
                Assert.Contains("LIMIT n [OFFSET m]", view.HelpText);
            });
            InTab(connection, view =>
            {
                view.Editor.Text = "customers";
                view.ToggleHelpPanel();
                Assert.Equal(new[] { "SELECT", "LIMIT" }, view.HelpTabs);
                Assert.Contains("LIMIT n [OFFSET m]", view.HelpText);
            });
            Settings.Reset("pinnedHelpRemember");
        }

        [Fact]
        public void KeywordHelp_EveryTabOfAFullPinnedStripKeepsItsCloseXWithinTheStrip()
        {
            UiThread.Run(() =>
            {
                using (var strip = new PinnedHelpTabStrip { Width = 300 })
                {
                    strip.SetTabs(new[] { "SELECT", "INSERT", "UPDATE", "DELETE", "MERGE", "CREATE", "ALTER", "DROP", "WITH", "JOIN" }, 0);
                    Assert.All(strip.CloseBounds, close => Assert.InRange(close.Right, 1, strip.Width));
                }
            });
        }

        [Fact]
        public void Icons_EveryIconOfTheCompletionListIsAnSvgDocument()
        {
            Type loader = typeof(QueryView).Assembly.GetType("Completion.IconLoader", true);
            var sources = (Dictionary<string, string>)loader.GetField("SvgSources", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Assert.Equal(36, sources.Count);
            foreach (var pair in sources)
                Assert.Equal("{http://www.w3.org/2000/svg}svg", XDocument.Parse(pair.Value).Root.Name.ToString());
        }
    }
}
