using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TalnoTo.App;
using TalnoTo.App.Modules;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.NavigatorModel;
using TalnoTo.Tests.Shared;
using Xunit;

namespace TalnoTo.Modules.Navigator.Tests
{
    /// <summary>
    /// The program started behind its licence check (AppHost.Startup, then the ShellForm), with a
    /// profile of its own and a plugins folder holding the Navigator, the Table Designer and the
    /// SQLite and MySQL providers of the app's build beside the query module's stand-in of the tests; one
    /// project whose connection is a SQLite file made here, the active one.
    /// </summary>
    public sealed class NavigatorApp : IDisposable
    {
        public const string Schema = @"
CREATE TABLE customers (id INTEGER PRIMARY KEY, name TEXT NOT NULL, email TEXT UNIQUE, created TEXT DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE orders (id INTEGER PRIMARY KEY, customer_id INTEGER NOT NULL REFERENCES customers(id) ON DELETE CASCADE,
                     total REAL CHECK (total >= 0), placed TEXT);
CREATE INDEX ix_orders_customer ON orders (customer_id, placed);
CREATE VIEW v_order_totals AS SELECT c.name, SUM(o.total) AS total FROM customers c JOIN orders o ON o.customer_id = c.id GROUP BY c.name;
CREATE TRIGGER trg_orders_placed AFTER INSERT ON orders BEGIN UPDATE orders SET placed = datetime('now') WHERE id = NEW.id; END;
CREATE TABLE scratch (x INTEGER);
INSERT INTO customers (name, email) VALUES ('Ada', 'ada@example.org'), ('Brian', 'brian@example.org');
INSERT INTO orders (customer_id, total) VALUES (1, 12.5), (1, 3), (2, 40);";

        private readonly StartedApp app;

        public NavigatorApp()
        {
            Root = StartedApp.NewTemp("navigator-tests");
            DatabaseFile = Path.Combine(Root, "shop.db");
            // The plug-in's types as the test names them: loaded before the app loads the plug-in.
            app = new StartedApp("navigator", typeof(NavigatorModule), NavigatorModule.ModuleId, new[] { NavigatorModule.ModuleId, NavigatorView.TableDesignerId, "ezsql.provider.sqlite", "ezsql.provider.mysql" }, plugins =>
            {
                Neighbour(plugins, NavigatorView.QueryExecutorId, typeof(QueryExecutorNeighbour));
            });

            UiThread.Run(() =>
            {
                Hub = StartedApp.Hub;
                Project = Hub.Projects.CreateProject("Shop", null, Path.Combine(Root, "project"), false, null);
                ProjectInfo project = Project;
                var connection = new ConnectionInfo { Name = "Shop file", Type = ConnectionType.Sqlite, Database = "shop" };
                Hub.Projects.AddConnection(project, connection, "Data Source=" + DatabaseFile + ";Mode=ReadWriteCreate");
                Hub.Projects.SetActive(project, connection);
                Connection = new ProjectsAdapter(Hub).ActiveConnection;
            });
            Hub.Database.ExecuteAsync(Connection, Schema).GetAwaiter().GetResult();
            UiThread.Run(() =>
            {
                Shell = new ShellForm();
                Shell.Show();
                UiThread.Pump(300);
            });
        }

        /// <summary>The main window, open for every test.</summary>
        public ShellForm Shell { get; private set; }

        /// <summary>Opens a Navigator on the connection as the shell does (through the navigation
        /// service) and waits for its first read to end. On the UI thread.</summary>
        public NavigatorDocument Open(ConnectionRef connection = null)
        {
            var document = (NavigatorDocument)new NavigationService(Hub).OpenDocument(NavigatorModule.ModuleId, new OpenRequest { Connection = connection ?? Connection });
            Assert.NotNull(document);
            WaitFor(() => document.NavigatorView.State != NavigatorState.Loading);
            return document;
        }

        /// <summary>Lets the message loop run until the condition holds (at most 20 s).</summary>
        public static void WaitFor(Func<bool> condition)
        {
            DateTime until = DateTime.UtcNow.AddSeconds(20);
            while (!condition() && DateTime.UtcNow < until) UiThread.Pump(50);
            Assert.True(condition(), "waited 20 s in vain");
        }

        /// <summary>The tree's node of the object named <paramref name="name"/>.</summary>
        public static NavNode Node(NavigatorView view, string name)
        {
            NavNode found = Nodes(view.Model.Root).FirstOrDefault(n => n.Ref != null && n.Name == name);
            Assert.True(found != null, name + " is not in the tree");
            return found;
        }

        private static IEnumerable<NavNode> Nodes(NavNode node)
        {
            yield return node;
            foreach (NavNode child in node.Children)
                foreach (NavNode below in Nodes(child)) yield return below;
        }

        public string Root { get; }
        public string DatabaseFile { get; }
        public HostServiceHub Hub { get; private set; }
        public ConnectionRef Connection { get; private set; }
        public ProjectInfo Project { get; private set; }

        /// <summary>Adds a connection (SQLite unless said) to the project; on the UI thread.</summary>
        public ConnectionRef AddConnection(string name, string connectionString, ConnectionType type = ConnectionType.Sqlite)
        {
            var connection = new ConnectionInfo { Name = name, Type = type, Database = name };
            Hub.Projects.AddConnection(Project, connection, connectionString);
            return new ProjectsAdapter(Hub).Find(connection.Id);
        }

        public void Dispose()
        {
            UiThread.Run(() => { Shell.Close(); UiThread.Pump(200); });
            app.Dispose();
            foreach (string folder in new[] { Root, app.Profile, app.Plugins })
            {
                try { Directory.Delete(folder, true); }
                catch (Exception) { }
            }
        }

        private static void Neighbour(string plugins, string id, Type entry, params string[] more)
        {
            string folder = Path.Combine(plugins, id);
            Directory.CreateDirectory(folder);
            var manifest = new JObject
            {
                ["id"] = id,
                ["name"] = id,
                ["version"] = "1.0.0",
                ["contractVersion"] = "1.39",
                ["entry"] = Path.GetFileName(entry.Assembly.Location),
                ["entryType"] = entry.FullName,
                ["scope"] = "connection",
                ["capabilities"] = new JArray(new[] { "documents" }.Concat(more)),
            };
            File.WriteAllText(Path.Combine(folder, "module.json"), manifest.ToString());
            File.Copy(entry.Assembly.Location, Path.Combine(folder, Path.GetFileName(entry.Assembly.Location)));
        }
    }
}
