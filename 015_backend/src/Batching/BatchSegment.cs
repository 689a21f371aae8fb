using System.Collections.Generic;
using TalnoTo.Analysis;
using TalnoTo.Contracts;
using TalnoTo.Editor;
using TalnoTo.Models;

namespace Batching
{
    /// <summary>
    /// 배치 분리기가 만든 구간 하나 — 범위, 성격, 구분 기호, 토큰, 진단.
    /// </summary>
    internal sealed class BatchSegment
    {
        /// <summary>
        /// 이 구간의 얕은 복사본을 만든다.
        /// </summary>
        /// <returns>복사본.</returns>
        public BatchSegment Clone()
        {
            BatchSegment copy = new BatchSegment();
            copy.Start = Start;
            copy.End = End;
            copy.EndWithinLimit = EndWithinLimit;
            copy.Kind = Kind;
            copy.RepeatCount = RepeatCount;
            copy.IsEmpty = IsEmpty;
            copy.CommandName = CommandName;
            copy.IsTerminated = IsTerminated;
            copy.PreviousDelimiter = PreviousDelimiter;
            copy.Delimiter = Delimiter;
            copy.Tokens = Tokens;
            copy.Diagnostics = Diagnostics;
            copy.Origin = Origin;
            copy.Output = Output;
            copy.Window = Window;
            return copy;
        }
        public int Start;
        public int End;
        public int EndWithinLimit;
        public int RepeatCount = 1;
        public ScriptBatchKind Kind;
        public bool IsEmpty;
        public string CommandName;
        public bool IsTerminated;
        /// <summary>
        /// 직전 구간의 구분 기호.
        /// </summary>
        public string PreviousDelimiter = Localization.DialectIds.f();
        /// <summary>
        /// 이 구간의 구분 기호.
        /// </summary>
        public string Delimiter = Localization.DialectIds.f();
        /// <summary>
        /// 구간 안의 토큰(오프셋은 구간 시작 기준).
        /// </summary>
        public ScriptToken[] Tokens = new ScriptToken[0];
        /// <summary>
        /// 구간에 붙은 진단.
        /// </summary>
        public List<ScriptDiagnostic> Diagnostics;
        public ParseState Origin;
        public RangeWindow Window;
        public ScriptBatch2 Output;
    }
}
