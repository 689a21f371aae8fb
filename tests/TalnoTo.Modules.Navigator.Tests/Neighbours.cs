using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TalnoTo.Contracts;

namespace TalnoTo.Modules.Navigator.Tests
{
    /// <summary>
    /// The query module the Navigator hands scripts to, as a plug-in of the tests (the test assembly
    /// copied into plugins/&lt;id&gt;/ with a module.json naming the type): it keeps the open
    /// requests it was given and shows a document for each.
    /// </summary>
    public static class Handed
    {
        public static readonly List<OpenRequest> ToQueryExecutor = new List<OpenRequest>();

        public static void Clear()
        {
            ToQueryExecutor.Clear();
        }
    }

    /// <summary>Stands for ezsql.queryexecutor: a document per request, showing the script it was given.</summary>
    public sealed class QueryExecutorNeighbour : ModuleBase
    {
        public override string Id => NavigatorView.QueryExecutorId;

        public override string Name => "Query Executor";

        public override bool AllowMultipleDocuments => true;

        public override IModuleDocument CreateDocument(OpenRequest request)
        {
            Handed.ToQueryExecutor.Add(request);
            object script;
            request.Arguments.TryGetValue("script", out script);
            return new NeighbourDocument("Query " + Handed.ToQueryExecutor.Count, Convert.ToString(script), request.Connection);
        }
    }

    public sealed class NeighbourDocument : IModuleDocument
    {
        private readonly TextBox box = new TextBox { Multiline = true };
        private readonly string title;

        public NeighbourDocument(string title, string text, ConnectionRef connection)
        {
            this.title = title;
            box.Text = text;
            Connection = connection;
        }

        public string Title => title;
        public Control View => box;
        public ConnectionRef Connection { get; private set; }
        public bool IsDirty => false;
        public string StatusText => string.Empty;
        public event EventHandler StatusChanged { add { } remove { } }
        public bool CanClose(DocumentCloseReason reason) => true;
        public void Activated() { }
        public void Deactivated() { }
        public void OnConnectionChanged(ConnectionRef connection) { Connection = connection; }
        public void OnConnectionRemoved() { Connection = null; }
        public IEnumerable<string> GetTooltipDetails() => null;
        public byte[] SaveState() => null;
        public void RestoreState(byte[] state) { }
        public void Dispose() => box.Dispose();
    }
}
