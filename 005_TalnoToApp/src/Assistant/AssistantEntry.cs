/*
 * Holds three handlers that another component attaches, and forwards requests, proposals and panel
 * display to them only while assistant settings report enabled. With no handler attached or the
 * assistant disabled, Request returns false and the other calls do nothing. The enabled state is
 * read from settings on each access, and RaiseEnabledChanged lets the host notify subscribers when
 * that state changes.
 */
using System;
using App.Strings;

namespace TalnoTo.App.Assistant
{
    /// <summary>
    /// 协助入口的宿主实现：请求转交、方案收件、显示面板 + 开关，
    /// 全部委托给挂载的处理者；任一缺失则对外恒缺省。
    /// </summary>
    public sealed class AssistantEntry : TalnoTo.Contracts.IAssistantEntry
    {
        private readonly TalnoTo.App.Modules.HostServiceHub _hub;
        /// <summary>
        /// Null until attached; each public entry point checks for null before calling.
        /// </summary>
        private System.Func<TalnoTo.Contracts.AssistantRequest, bool> _handler;
        private System.Action<TalnoTo.Contracts.IModuleDocument, TalnoTo.Contracts.AssistantRange, string, string> _proposalHandler;
        private System.Action _showHandler;

        /// <summary>构造（协作者 hub）。</summary>
        public AssistantEntry(TalnoTo.App.Modules.HostServiceHub hub)
        {
            _hub = hub;
        }

        /// <inheritdoc />
        public System.Func<TalnoTo.Contracts.AssistantRequest, bool> RequestHandler
        {
            get { return _handler; }
            set { _handler = value; }
        }

        /// <inheritdoc />
        public System.Action<TalnoTo.Contracts.IModuleDocument, TalnoTo.Contracts.AssistantRange, string, string> ProposalHandler
        {
            get { return _proposalHandler; }
            set { _proposalHandler = value; }
        }

        /// <inheritdoc />
        public System.Action ShowHandler
        {
            get { return _showHandler; }
            set { _showHandler = value; }
        }

        /// <inheritdoc />
        public bool IsEnabled
        {
            get
            {
                // Any exception while reading settings counts as disabled, so a settings failure
                // blocks all three entry points instead of propagating.
                try { return AssistantSettings.IsEnabled(_hub); }
                catch (System.Exception) { return false; }
            }
        }

        /// <inheritdoc />
        public event System.EventHandler EnabledChanged;

        /// <summary>对已挂载的订阅者广播开关变更。</summary>
        internal void RaiseEnabledChanged()
        {
            // Copying the delegate first means the null check and the loop both see the same
            // subscriber list.
            var handler = EnabledChanged;
            if (handler == null)
            {
                return;
            }

            // Each subscriber is called separately, so one that throws is logged and the rest
            // still run.
            foreach (System.EventHandler one in handler.GetInvocationList())
            {
                try { one(this, System.EventArgs.Empty); }
                catch (System.Exception ex) { AppLog.Error(StringTable.Text360(), StringTable.RaiseEnabledChangedLogText(), ex); }
            }
        }

        /// <inheritdoc />
        public bool Request(TalnoTo.Contracts.AssistantRequest request)
        {
            // False covers a null request, a missing handler or a disabled assistant; otherwise
            // the handler's own answer is returned.
            if (request == null || RequestHandler == null || !IsEnabled)
            {
                return false;
            }

            return RequestHandler(request);
        }

        /// <inheritdoc />
        public void ShowProposal(TalnoTo.Contracts.IModuleDocument document, TalnoTo.Contracts.AssistantRange range, string newSql, string note)
        {
            // When disabled or unhandled, the proposal is dropped silently and the caller gets no
            // signal.
            if (ProposalHandler != null && IsEnabled)
            {
                ProposalHandler(document, range, newSql, note);
            }
        }

        /// <inheritdoc />
        public void ShowPanel()
        {
            if (ShowHandler != null && IsEnabled)
            {
                ShowHandler();
            }
        }
    }
}
