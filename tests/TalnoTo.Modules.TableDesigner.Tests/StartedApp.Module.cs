using TalnoTo.App.Modules;
using TalnoTo.Modules.TableDesigner;

namespace TalnoTo.Tests.Shared
{
    /// <summary>The app as these tests start it: every plug-in of the build, with the table designer under test.</summary>
    public sealed partial class StartedApp
    {
        public StartedApp() : this("designer", typeof(TableDesignerModule), TableDesignerModule.ModuleId) { }

        /// <summary>The table designer as the app loaded it, with its real host services.</summary>
        public static ModuleInfo Designer => Module;
    }
}
