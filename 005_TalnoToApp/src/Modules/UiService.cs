/*
 * Gives a module UI access without a reference to the host: each member forwards to the shell
 * taken from the hub at the time of the call. The module id is used only to qualify command ids
 * when a shortcut is looked up.
 */
using System;
using TalnoTo.Models;
using System.Threading.Tasks;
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
    /// <summary>UI 서비스 — 모듈별 진입(<see cref="HostServiceHub.Shell"/>)을 Shell에 위임해, 모듈이 Host를 모르고 UI 작업을 하게 합니다.</summary>
    public class UiService : IUiService
    {
        private readonly HostServiceHub _hub;
        private readonly string _moduleId;

        public UiService(HostServiceHub hub, string moduleId) { _hub = hub; _moduleId = moduleId; }

        /// <summary>
        /// Post and Invoke pass straight through, so their threading and ordering are those of the
        /// shell.
        /// </summary>
        public void Post(Action action) => _hub.Shell.Post(action);
        public void Invoke(Action action) => _hub.Shell.Invoke(action);
        public void ShowMessage(string text, MessageKind kind = MessageKind.Info) => _hub.Shell.ShowMessage(text, kind);
        public void ShowToast(string text) => _hub.Shell.ShowToast(text);
        public void AskToast(string title, string text, Action onYes) => _hub.Shell.AskToast(title, text, onYes);
        /// <summary>
        /// The shell's task is returned unchanged, so callers can await the refresh of that
        /// connection's objects.
        /// </summary>
        public Task RefreshObjectsAsync(ConnectionRef connection) => _hub.Shell.RefreshObjects(connection);
        /// <summary>
        /// Command ids get the module id as prefix: module "sql" and command "run" look up
        /// "sql.run", so two modules can reuse the same local id.
        /// </summary>
        public string ShortcutOf(string commandId) => _hub.Shell.ShortcutOf(_moduleId + "." + commandId);
        /// <summary>접속 한 줄의 사용자 메모를 보여 줍니다.</summary>
        public void ShowConnectionNotes(ConnectionRef connection) => _hub.Shell.ShowConnectionNotes(connection);
    }

}
