/*
 * Carries one bug report request: its kind and optional exception, the user's note and email, the
 * collected log lines and the environment ReportContext.
 */
using System;
using System.Collections.Generic;

namespace TalnoTo.App.Reporting
{
    /// <summary>Bug report 입력 — 사용자 UI 선택 + 조립된 컨텍스트.</summary>
    public sealed class ReportInput
    {
        public ReportKind Kind { get; set; }
        public Exception Exception { get; set; }
        public string Note { get; set; }
        public string Email { get; set; }
        public IList<string> LogLines { get; set; }
        public ReportContext Context { get; set; }
    }
}
