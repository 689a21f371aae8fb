using TalnoTo.App.Modules;
using TalnoTo.Modules.Search;

namespace TalnoTo.Tests.Shared
{
    /// <summary>The app as these tests start it: every plug-in of the build, with the Search module under test.</summary>
    public sealed partial class StartedApp
    {
        public StartedApp() : this("search", typeof(SearchModule), SearchModule.ModuleId) { }

        /// <summary>The Search module as the app loaded it, with its real host services.</summary>
        public static ModuleInfo Search => Module;
    }
}
