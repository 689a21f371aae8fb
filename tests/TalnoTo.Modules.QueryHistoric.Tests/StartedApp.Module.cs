using TalnoTo.App.Modules;
using TalnoTo.Modules.QueryHistoric;

namespace TalnoTo.Tests.Shared
{
    /// <summary>The app as these tests start it: every plug-in of the build, with the History module under test.</summary>
    public sealed partial class StartedApp
    {
        public StartedApp() : this("history", typeof(QueryHistoricModule), QueryHistoricModule.ModuleId) { }

        /// <summary>The History module as the app loaded it, with its real host services.</summary>
        public static ModuleInfo History => Module;
    }
}
