using TalnoTo.App.Modules;
using TalnoTo.Modules.QueryExecutor;

namespace TalnoTo.Tests.Shared
{
    /// <summary>The app as these tests start it: every plug-in of the build, with the query executor under test.</summary>
    public sealed partial class StartedApp
    {
        public StartedApp() : this("qe", typeof(QueryExecutorModule), QueryExecutorModule.ModuleId) { }

        /// <summary>The query executor as the app loaded it, with its real host services.</summary>
        public static ModuleInfo Query => Module;
    }
}
