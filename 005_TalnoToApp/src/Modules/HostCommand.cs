/*
 * Pairs a module command or tool with the ModuleInfo it came from, under a full id or name; both
 * classes are plain property holders with no behavior.
 */
using TalnoTo.Contracts;
using TalnoTo.CommonCode;
using TalnoTo.CustomControls;

namespace TalnoTo.App.Modules {
    /// <summary>模块命令及其来源模块。</summary>
    public class HostCommand {
        public string FullId { get; set; }
        public ModuleInfo Module { get; set; }
        public ModuleCommand Command { get; set; }
    }

    /// <summary>模块工具及其来源模块。</summary>
    public class HostTool {
        public string FullName { get; set; }
        public ModuleInfo Module { get; set; }
        public ToolDescriptor Tool { get; set; }
    }
}
