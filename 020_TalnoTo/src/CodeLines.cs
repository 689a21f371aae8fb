/*
 * Scans an object definition line by line and reports where a TextMatcher hits. Find returns each
 * matching line with its text and the spans inside that line. Ranges returns each span shifted to
 * an offset into the whole definition, for editor highlighting. Both use the same splitting loop:
 * LF ends a line, one CR before it is dropped, empty lines are never reported, and text after the
 * last LF is still scanned. LineCount counts lines on the same LF basis.
 */
using System.Collections.Generic;

namespace TalnoTo.NavigatorModel
{
    /// <summary>본문 일치 줄 — 줄번호, 원본 텍스트, 일치 범위(줄 내 오프셋).</summary>
    public sealed class CodeLineHit
    {
        public int Line { get; set; }
        public string Text { get; set; }
        public IReadOnlyList<MatchSpan> Spans { get; set; }
    }

    /// <summary>줄 번호 매김된 본문의 일치 영역 — <c>Start</c> 는 텍스트 시작으로부터의 오프셋.</summary>
    public struct CodeRange
    {
        public int Line;
        public int Start;
        public int Length;

        public CodeRange(int line, int start, int length)
        {
            Line = line;
            Start = start;
            Length = length;
        }
    }

    /// <summary>
    /// 객체 본문(소스·DDL)에서 검색어와 일치하는 줄 검출. LF 로 분리(줄 끝 CR 제거), 줄 번호는 1부터.
    /// </summary>
    public static class CodeLines
    {
        /// <summary>
        /// 일치하는 본문 줄(<c>max</c> > 0 일 때 상한).
        /// </summary>
        public static List<CodeLineHit> Find(string definition, TextMatcher matcher, int max = 0)
        {
            List<CodeLineHit> hits = new List<CodeLineHit>();
            // A null or empty definition, a null matcher or an empty search term all yield an
            // empty list rather than an exception.
            if (string.IsNullOrEmpty(definition) || matcher == null || matcher.IsEmpty)
            {
                return hits;
            }

            int line = 1;
            int lineStart = 0;
            for (int index = 0; index <= definition.Length; index++)
            {
                if (index == definition.Length || definition[index] == '\n')
                {
                    int end = index;
                    // Only the single CR right before the LF is removed, so CRLF text gives the
                    // same line texts and spans as LF text; a lone CR is not a line break.
                    if (end > lineStart && definition[end - 1] == '\r')
                    {
                        end--;
                    }
                    string text = definition.Substring(lineStart, end - lineStart);
                    // Empty lines are skipped even when a regex could match empty text. A line can
                    // still be a hit with an empty Spans list if its regex matches only
                    // zero-length, because Matches drops those.
                    if (text.Length > 0 && matcher.IsMatch(text))
                    {
                        hits.Add(new CodeLineHit { Line = line, Text = text, Spans = matcher.Matches(text) });
                        // Here max counts lines, not spans.
                        if (max > 0 && hits.Count >= max)
                        {
                            break;
                        }
                    }
                    line++;
                    // The next line starts just past the LF, so lineStart is an offset into the
                    // original string including any removed CR.
                    lineStart = index + 1;
                }
            }
            return hits;
        }

        /// <summary>
        /// 일치 문자 범위(줄 번호 + 본문 오프셋) — 편집기 하이라이트용(<c>max</c> > 0 일 때 상한).
        /// </summary>
        public static List<CodeRange> Ranges(string definition, TextMatcher matcher, int max = 0)
        {
            List<CodeRange> ranges = new List<CodeRange>();
            if (string.IsNullOrEmpty(definition) || matcher == null || matcher.IsEmpty)
            {
                return ranges;
            }

            int line = 1;
            int lineStart = 0;
            for (int index = 0; index <= definition.Length; index++)
            {
                if (index == definition.Length || definition[index] == '\n')
                {
                    int end = index;
                    if (end > lineStart && definition[end - 1] == '\r')
                    {
                        end--;
                    }
                    // Skips empty lines the same way Find does, so both report the same set of
                    // lines.
                    if (end > lineStart)
                    {
                        string text = definition.Substring(lineStart, end - lineStart);
                        if (matcher.IsMatch(text))
                        {
                            foreach (MatchSpan span in matcher.Matches(text))
                            {
                                ranges.Add(new CodeRange(line, lineStart + span.Start, span.Length));
                                // Here max counts individual spans and can stop partway through a
                                // line, unlike Find's per-line cap.
                                if (max > 0 && ranges.Count >= max)
                                {
                                    return ranges;
                                }
                            }
                        }
                    }
                    line++;
                    lineStart = index + 1;
                }
            }
            return ranges;
        }

        /// <summary>
        /// 본문의 줄 수(빈 문자열 = 0).
        /// </summary>
        public static int LineCount(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            // Non-empty text has at least one line plus one per LF, so "a\n" gives 2, matching
            // Find's numbering of the empty segment after a trailing LF.
            int count = 1;
            foreach (char character in text)
            {
                if (character == '\n')
                {
                    count++;
                }
            }
            return count;
        }
    }
}
