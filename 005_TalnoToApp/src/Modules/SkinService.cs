/*
 * Decides whether a SQL script or file write requested through the assistant may run, and exposes
 * the current DevExpress skin. DecideAsync lets reports of blocked commands through, analyses any
 * script with SqlRiskClassifier, and refuses scripts with nothing to run. It then reads the
 * per-environment policy: Direct runs without asking, anything else asks through the assistant's
 * approval card or, without one, the Shell's confirmation dialog. Every answer becomes an
 * ApprovalOutcome carrying the verdict and two texts, and each decision that follows a policy step
 * is logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Models;
using System.Threading;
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
    /// <summary>
    /// Both properties read UserLookAndFeel.Default on each call, so they reflect the skin and
    /// palette in effect at that moment.
    /// </summary>
    public class SkinService : ISkinService
    {
        /// <summary>
        /// The handler is attached to the process-wide default look-and-feel, and it raises Changed
        /// again with this service as sender.
        /// </summary>
        public SkinService() { UserLookAndFeel.Default.StyleChanged += (_, __) => { var h = Changed; if (h != null) h(this, EventArgs.Empty); }; }
        public string SkinName { get { return UserLookAndFeel.Default.SkinName; } }
        public string PaletteName { get { return UserLookAndFeel.Default.ActiveSvgPaletteName; } }
        public event EventHandler Changed;
    }

    /// <summary>승인 판정 결과 — 승인 여부와, 기록(<see cref="Message"/>)·화면(<see cref="Decision"/>)에 쓰는 문장.</summary>
    public sealed class ApprovalOutcome
    {
        /// <summary>승인했으면 true.</summary>
        public bool Approved { get; set; }
        /// <summary>기록·토스트에 쓰는 한 문장.</summary>
        public string Message { get; set; } = string.Empty;
        /// <summary>판정 화면의 분석 결과 줄에 쓰는 한 줄.</summary>
        public string Decision { get; set; } = Assistant.AssistantText.Get("APPROVAL_OUTCOME_0045");
        /// <summary>분석기 판정. 없으면 null입니다.</summary>
        public TalnoTo.Analysis.RiskVerdict Verdict { get; set; }
        /// <summary>화면에 쓸 분석 한 줄을 붙이고 자신을 돌려줍니다.</summary>
        public ApprovalOutcome Because(string decision) { Decision = decision; return this; }
        /// <summary>
        /// Yes leaves Message empty and Decision at its default text; callers chain Because to set
        /// the line shown on screen.
        /// </summary>
        public static ApprovalOutcome Yes(TalnoTo.Analysis.RiskVerdict verdict = null) { return new ApprovalOutcome { Approved = true, Verdict = verdict }; }
        /// <summary>
        /// No carries the message used for logs and toasts; a chained Because replaces the default
        /// Decision.
        /// </summary>
        public static ApprovalOutcome No(string message, TalnoTo.Analysis.RiskVerdict verdict = null) { return new ApprovalOutcome { Approved = false, Message = message, Verdict = verdict }; }
    }

    public class ApprovalService : IApprovalService
    {
        /// <summary>
        /// The hub supplies the policy source, analysis and metadata services, approval broker and
        /// shell used below.
        /// </summary>
        private readonly HostServiceHub _hub;
        /// <summary>승인 정책(처음 쓸 때 만듭니다).</summary>
        private AssistantPolicy _policy;
        public ApprovalService(HostServiceHub hub) { _hub = hub; }

        /// <summary>승인 여부(bool) — <see cref="DecideAsync"/>의 판정을 <see cref="ApprovalOutcome.Approved"/>만으로 돌려줍니다.</summary>
        public async Task<bool> RequestAsync(TalnoTo.Contracts.ApprovalRequest request)
        {
            // Only the Approved flag is returned; the messages and verdict of the outcome are
            // dropped.
            return (await DecideAsync(request).ConfigureAwait(false)).Approved;
        }

        /// <summary>승인 판정(<see cref="ApprovalOutcome"/>) — 연결 환경의 정책(<see cref="AssistantPolicy"/>)이 바로 수행이면 묻지 않고, 아니면 승인 카드 또는 확인 창으로 묻습니다.</summary>
        public async Task<ApprovalOutcome> DecideAsync(TalnoTo.Contracts.ApprovalRequest request)
        {
            // 실행하다 막힌 명령의 보고 — 도우미에게 알리는 것이지 승인이 아닙니다.
            if (request.RequestedBy == OpenedBy.ReportBlocked) return ApprovalOutcome.Yes().Because(AssistantText.Get("APPROVAL_OUTCOME_0046"));
            // Without a connection the request counts as Development, which then drives both the
            // policy lookup and the connection text on the card.
            TalnoTo.Models.EnvironmentType env = request.Connection != null ? request.Connection.Environment : TalnoTo.Models.EnvironmentType.Development;
            // 분석기 판정 — SQL 스크립트의 위험 등급·문장 목록.
            TalnoTo.Analysis.RiskVerdict verdict = null;
            // Only requests with a script are analysed; file writes and others keep verdict null,
            // which makes isQuery false and so selects the change policy.
            if (request.Script != null)
            {
                verdict = BuildVerdict(request);
                // A script with nothing runnable is refused at once, before any policy lookup or
                // prompt, with the verdict attached.
                if (verdict.NothingToRun) return ApprovalOutcome.No(AssistantText.Get("APPROVAL_OUTCOME_0047"), verdict).Because(AssistantText.Get("APPROVAL_OUTCOME_0048"));
            }
            bool isQuery = verdict != null && verdict.IsReadOnly;   // 조회 전용 정책 대상
            // '항상 확인'이면 정책을 조회하지 않고 묻는다.
            StatementPolicy policy;
            // AlwaysAsk skips the policy, so even an environment set to direct execution still
            // prompts.
            if (request.AlwaysAsk) policy = StatementPolicy.Ask;
            else
            {
                try
                {
                    // The policy is created on first use and then reused; if creating or reading
                    // it throws, the catch falls back to Ask, so a failing policy leads to a
                    // prompt rather than direct execution.
                    if (_policy == null) _policy = new AssistantPolicy(_hub);
                    // Read-only scripts use the Select policy of the environment and everything
                    // else the Change policy; a SELECT against Production reads
                    // _policy.Select(Production).
                    policy = isQuery ? _policy.Select(env) : _policy.Change(env);
                }
                catch (Exception) { policy = StatementPolicy.Ask; }
            }
            if (policy == StatementPolicy.Direct) // 묻지 않고 정책을 로그에 남긴 채 수행
            {
                // The log line records query or change, the policy, the environment and the
                // request title.
                AppLog.Info(AssistantText.Get("APPROVAL_OUTCOME_0049"), AssistantText.Get("APPROVAL_OUTCOME_0084") + (isQuery ? AssistantText.Get("APPROVAL_OUTCOME_0050") : AssistantText.Get("APPROVAL_OUTCOME_0051")) + AssistantText.Get("APPROVAL_OUTCOME_0052") + policy.ToString() + AssistantText.Get("APPROVAL_OUTCOME_0053") + env.ToString() + AssistantText.Get("APPROVAL_OUTCOME_0085") + request.Title);
                return ApprovalOutcome.Yes(verdict).Because(AssistantText.Get("APPROVAL_OUTCOME_0054"));
            }
            ApprovalOutcome outcome;
            // HasSurface picks the assistant's approval card; otherwise the Shell dialog asks
            // synchronously.
            if (_hub.ApprovalBroker.HasSurface) // 도우미의 승인 카드
                outcome = await BrokerRequestAsync(request, env, verdict, isQuery).ConfigureAwait(false);
            else
                outcome = BuildFallbackApproval(request, verdict);
            // Both prompt paths already pass the verdict; setting it again makes the returned
            // outcome carry it whichever path built it.
            outcome.Verdict = verdict;
            // Unlike the Direct log line, this one records whether the request was approved and
            // its risk level instead of the environment.
            AppLog.Info(AssistantText.Get("APPROVAL_OUTCOME_0049"), (outcome.Approved ? AssistantText.Get("APPROVAL_OUTCOME_0064") : AssistantText.Get("APPROVAL_OUTCOME_0065")) + AssistantText.Get("APPROVAL_OUTCOME_0066") + (isQuery ? AssistantText.Get("APPROVAL_OUTCOME_0050") : AssistantText.Get("APPROVAL_OUTCOME_0051")) + AssistantText.Get("APPROVAL_OUTCOME_0052") + policy.ToString() + AssistantText.Get("APPROVAL_OUTCOME_0053") + request.Risk.ToString() + AssistantText.Get("APPROVAL_OUTCOME_0085") + request.Title);
            return outcome;
        }

        // 문장 분석 — 대상 SQL을 연결 방언에 맞게 분류한다.
        private TalnoTo.Analysis.RiskVerdict BuildVerdict(TalnoTo.Contracts.ApprovalRequest request)
        {
            // Without a connection or analysis service, a default dialect id looked up by key is
            // used; BrokerRequestAsync repeats the same rule for the card.
            string dialect = request.Connection != null && _hub.Analysis != null
                ? _hub.Analysis.DialectIdOf(request.Connection.Type)
                : AssistantText.Get("APPROVAL_OUTCOME_0070");
            // The classifier gets a routine lookup so calls can be judged by what they invoke; the
            // lookup may be null.
            return TalnoTo.Analysis.SqlRiskClassifier.Classify(request.Script, dialect, RoutineKindFinder(request.Connection));
        }

        // 카탈로그(데이터베이스 트리 캐시) 검색 — 호출명 한 개의 루틴 종류(Procedure·Function)를 찾는다. 못 찾으면 null. 새로 조회하지 않는다.
        private Func<IReadOnlyList<string>, ObjectKind?> RoutineKindFinder(TalnoTo.Contracts.ConnectionRef conn)
        {
            // No connection or metadata service means no lookup, and null is passed to the
            // classifier.
            if (conn == null || _hub.Metadata == null) return null;
            DatabaseSnapshot snapshot;
            // GetLoaded reads the snapshot already loaded; any failure turns the lookup off
            // instead of failing the approval.
            try { snapshot = _hub.Metadata.GetLoaded(conn); }
            catch (Exception) { return null; }
            if (snapshot == null) return null;
            // The delegate captures this snapshot, so a tree reload after this point is not seen
            // by it.
            return delegate(IReadOnlyList<string> segments)
            {
                // The last segment is the routine and the one before it, if any, the schema: for
                // ["dbo","usp_Load"] routine is usp_Load and schema dbo; for ["usp_Load"] schema
                // is null and any schema matches.
                string routine = segments[segments.Count - 1];
                string schema = segments.Count > 1 ? segments[segments.Count - 2] : null;
                // Names and schemas compare case-insensitively, and the first match wins when
                // several routines share a name.
                DbRoutine hit = snapshot.Routines.FirstOrDefault(r => string.Equals(r.Name, routine, StringComparison.OrdinalIgnoreCase)
                    && (schema == null || string.Equals(r.Schema, schema, StringComparison.OrdinalIgnoreCase)));
                // Casting to the nullable kind lets a miss return null, meaning the kind is
                // unknown.
                return hit != null ? (ObjectKind?)hit.RoutineKind : null;
            };
        }

        // 도우미의 승인 카드로 묻고, 카드 상태를 판정으로 바꾼다.
        private async Task<ApprovalOutcome> BrokerRequestAsync(TalnoTo.Contracts.ApprovalRequest request, TalnoTo.Models.EnvironmentType environment, TalnoTo.Analysis.RiskVerdict verdict, bool isSelect)
        {
            // The connection line joins the connection name and environment with texts looked up
            // by key; without a connection a fixed text is used.
            string connectionText = request.Connection == null
                ? AssistantText.Get("APPROVAL_OUTCOME_0086")
                : request.Connection.ConnectionName + AssistantText.Get("APPROVAL_OUTCOME_0087") + environment.ToString() + AssistantText.Get("APPROVAL_OUTCOME_0088");
            // A non-null TargetPath marks a file write: its card has an empty title and
            // BuildDetails as reason, while a script card shows a query or change title and the
            // verdict's reason, or the request title without a verdict.
            bool isFile = request.TargetPath != null;
            ApprovalCardModel card = new ApprovalCardModel
            {
                Title = isFile ? string.Empty : isSelect ? AssistantText.Get("APPROVAL_OUTCOME_0089") : AssistantText.Get("APPROVAL_OUTCOME_0090"),
                ConnectionText = connectionText,
                Environment = environment,
                Reason = isFile ? BuildDetails(request) : verdict != null ? verdict.Reason : request.Title,
                TargetPath = request.TargetPath,
                Content = request.Content,
                Warning = request.Warning,
                Script = request.Script,
                StatementCount = verdict != null ? verdict.Statements.Count : 0,
                Details = request.Details,
                IsSelect = isSelect,
                Risk = request.Risk,
                DialectId = request.Connection != null && _hub.Analysis != null
                    ? _hub.Analysis.DialectIdOf(request.Connection.Type)
                    : AssistantText.Get("APPROVAL_OUTCOME_0070")
            };
            // Waits for the user's answer on the card; when the wait ends without an answer is up
            // to the broker.
            ApprovalState state = await _hub.ApprovalBroker.RequestAsync(card).ConfigureAwait(false);
            switch (state)
            {
                case ApprovalState.Approved:
                    return ApprovalOutcome.Yes(verdict).Because(AssistantText.Get("APPROVAL_OUTCOME_0055"));
                // NoAnswer means the wait ran out; the message includes the broker's timeout as
                // formatted by FormatTimeout.
                case ApprovalState.NoAnswer:
                    return ApprovalOutcome.No(AssistantText.Get("APPROVAL_OUTCOME_0056") + FormatTimeout(_hub.ApprovalBroker.Timeout) + AssistantText.Get("APPROVAL_OUTCOME_0057"), verdict).Because(AssistantText.Get("APPROVAL_OUTCOME_0058"));
                case ApprovalState.Cancelled:
                    return ApprovalOutcome.No(AssistantText.Get("APPROVAL_OUTCOME_0059"), verdict).Because(AssistantText.Get("APPROVAL_OUTCOME_0060"));
                // Every other state is a refusal with the same texts the fallback dialog uses when
                // the user says no.
                default:
                    return ApprovalOutcome.No(AssistantText.Get("APPROVAL_OUTCOME_0061"), verdict).Because(AssistantText.Get("APPROVAL_OUTCOME_0062"));
            }
        }

        // 승인 카드가 없을 때 — Shell의 확인 창으로 묻는다.
        private ApprovalOutcome BuildFallbackApproval(TalnoTo.Contracts.ApprovalRequest request, TalnoTo.Analysis.RiskVerdict verdict)
        {
            // The connection suffix shows the connection and its environment in upper case, such
            // as PRODUCTION, and is empty without a connection.
            string conn = request.Connection != null ? AssistantText.Get("APPROVAL_OUTCOME_0073") + request.Connection.ToString() + AssistantText.Get("APPROVAL_OUTCOME_0074") + request.Connection.Environment.ToString().ToUpperInvariant() + AssistantText.Get("APPROVAL_OUTCOME_0075") : string.Empty;
            // File writes show the details, path and content; otherwise the script, or Details
            // when there is no script, then any analysis reason, then the connection suffix.
            string details = request.TargetPath != null
                ? BuildDetails(request) + AssistantText.Get("APPROVAL_OUTCOME_0076") + request.Content
                : (request.Script ?? request.Details) + (verdict != null ? AssistantText.Get("APPROVAL_OUTCOME_0076") + verdict.Reason : string.Empty) + conn;
            bool approved = false;
            // The dialog is shown through Shell.Invoke, and its answer is passed out through the
            // captured local approved.
            _hub.Shell.Invoke(delegate
            {
                // The third argument is true only for RiskLevel.High.
                approved = _hub.Shell.ConfirmChange(request.Title, details, request.Risk == RiskLevel.High);
            });
            return approved
                ? ApprovalOutcome.Yes(verdict).Because(AssistantText.Get("APPROVAL_OUTCOME_0055"))
                : ApprovalOutcome.No(AssistantText.Get("APPROVAL_OUTCOME_0061"), verdict).Because(AssistantText.Get("APPROVAL_OUTCOME_0062"));
        }

        // 승인 대기 시간을 화면에 보일 말로 — 1분 이상이면 분 단위, 아니면 초 단위.
        private static string FormatTimeout(TimeSpan timeout)
        {
            // Minutes are truncated: 90 seconds gives 1 with the text for one minute, 150 seconds
            // gives 2 with the text for several minutes.
            if (timeout.TotalMinutes >= 1)
                return ((int)timeout.TotalMinutes).ToString() + (timeout.TotalMinutes >= 2 ? AssistantText.Get("APPROVAL_OUTCOME_0079") : AssistantText.Get("APPROVAL_OUTCOME_0080"));
            // Below a minute the seconds are truncated and raised to at least 1, so 0.4 seconds
            // and a zero timeout both show 1.
            return Math.Max(1, (int)timeout.TotalSeconds).ToString() + AssistantText.Get("APPROVAL_OUTCOME_0081");
        }

        // 파일 작성 확인에 쓸 상세 줄 — 상세 + 파일 경로(+ 경고가 있으면 함께).
        internal static string BuildDetails(TalnoTo.Contracts.ApprovalRequest request)
        {
            // Null Details becomes empty, so the text then starts with a newline followed by the
            // path label and path.
            string details = (request.Details ?? string.Empty) + "\n" + AssistantText.Get("APPROVAL_OUTCOME_0082") + request.TargetPath;
            // The warning is added only when it is non-empty.
            if (!string.IsNullOrEmpty(request.Warning)) details = details + AssistantText.Get("APPROVAL_OUTCOME_0083") + request.Warning;
            return details;
        }
    }
}
