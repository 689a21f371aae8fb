using TalnoTo.Editor;

namespace TalnoTo.Analysis
{
    /// <summary>
    /// 어휘 토큰 하나 — 시작 오프셋, 길이, 종류, 분류 번호.
    /// </summary>
    public struct ScriptToken
    {
        /// <summary>
        /// 토큰 시작 오프셋.
        /// </summary>
        public int Start;
        /// <summary>
        /// 토큰 말단 오프셋.
        /// </summary>
        public int End => this.Start + this.Length;
        /// <summary>
        /// UTF-16 코드 유닛 단위 길이.
        /// </summary>
        public int Length;
        /// <summary>
        /// 토큰 종류.
        /// </summary>
        public LexTokenKind Kind;
        /// <summary>
        /// A byte, so values range from 0 to 255. End above is exclusive: Start 4 with Length 3
        /// gives End 7, the first offset after the token.
        /// </summary>
        public byte ClassId;
        /// <summary>
        /// 주석 토큰(한 줄 주석 또는 블록 주석)인지 여부.
        /// </summary>
        public bool IsComment => this.Kind == LexTokenKind.LineComment || this.Kind == LexTokenKind.BlockComment;
        /// <summary>
        /// 디버깅 출력용.
        /// </summary>
        public override string ToString() => this.Kind.ToString() + Resources.Keywords.e() + Start.ToString() + Resources.Keywords.F() + Length.ToString();
    }
}
