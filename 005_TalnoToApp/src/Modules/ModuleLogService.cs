/*
 * Wraps the application log for one module: every Info, Warn and Error call goes to AppLog under
 * one fixed source string built in the constructor, so entries from different modules can be told
 * apart.
 */
using System;
using TalnoTo.Models;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.XtraBars;
using System.IO.Compression;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using TalnoTo.App.Assistant;
using TalnoTo.App.Settings;
using DevExpress.XtraLayout;
using CidToolbox.LicenseClient;
using TalnoTo.Contracts;
using TalnoTo.Editor;
using TalnoTo.Editor.Scintilla;
using TalnoTo.Mcp.Server;
using TalnoTo.Mcp.Tools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TalnoTo.App.Modules
{
    /// <summary>로그 서비스 — 호출한 모듈의 frmLog 로그에서 구분할 수 있게, 모든 Append의 출처(source)를 모듈 id로 고정합니다.</summary>
    public class ModuleLogService : ILogService
    {
        private readonly string _source;
        /// <summary>
        /// For moduleId "grid" the source becomes "module.grid"; a null moduleId gives "module."
        /// because string concatenation treats null as empty.
        /// </summary>
        public ModuleLogService(string moduleId) { _source = "module." + moduleId; }
        public void Info(string message) => AppLog.Info(_source, message);
        public void Warn(string message) => AppLog.Warn(_source, message);
        /// <summary>
        /// The exception defaults to null, so callers can log an error with only a message.
        /// </summary>
        public void Error(string message, Exception exception = null) => AppLog.Error(_source, message, exception);
    }

}
