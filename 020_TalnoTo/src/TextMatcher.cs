using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace TalnoTo.NavigatorModel
{
    /// <summary>검색 모드 — 그리드 검색 도구막대와 트리 검색 도구막대가 공유.</summary>
    public sealed class SearchOptions
    {
        public bool WholeWord { get; set; }
        public bool MatchCase { get; set; }

        // `*`/`?` 와일드카드; off 이면 리터럴로 취급됨.
        public bool Wildcards { get; set; }

        public bool Regex { get; set; }

        // 정규식 매칭 타임아웃(기본 2초).
        public TimeSpan RegexTimeout { get; set; } = TimeSpan.FromSeconds(2);
    }

    /// <summary>
    /// 검색어로 후보 텍스트를 매칭(트리 검색 / 객체 검색 / 소스 코드 검출의 공용 코어).
    /// 기본은 부분문자열; Wildcards 는 ``*``/``?``; ``Regex`` 가 우선 — 패턴 오류는 null 과 error 로
    /// 알려 호출자가 부분문자열로 폴백할 수 있게 함.
    /// 해석은 생성 시 1회; 줄마다는 정규식 / 부분문자열 매칭만.
    /// </summary>
    public sealed class TextMatcher
    {
        private readonly string value;
        private readonly SearchOptions options;
        private readonly Regex regex;
        private readonly StringComparison comparison;

        private TextMatcher(string value, SearchOptions options, Regex regex)
        {
            this.value = value;
            this.options = options;
            this.regex = regex;
            // This comparison serves only the substring path. The regex path gets case folding
            // from RegexOptions.IgnoreCase instead.
            comparison = options.MatchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
        }

        /// <summary>
        /// 검색어로부터 매처 생성. 패턴이 잘못되면 null 을 반환하고 error 에 메시지를 담음
        /// (호출자는 부분문자열 모드로 폴백).
        /// </summary>
        public static TextMatcher Create(string text, SearchOptions options, bool forNames, out string error)
        {
            error = null;
            options = options ?? new SearchOptions();
            // A blank or whitespace-only term gives an empty matcher, which matches nothing.
            string value = (text ?? string.Empty).Trim();
            if (value.Length == 0)
            {
                return new TextMatcher(string.Empty, options, null);
            }

            bool useRegex = options.Regex;
            // When both options are set, Regex wins over Wildcards.
            bool useWildcards = options.Wildcards && !options.Regex;
            // A plain substring search builds no regex, so it can neither fail nor time out.
            if (!useRegex && !useWildcards && !options.WholeWord)
            {
                return new TextMatcher(value, options, null);
            }

            string pattern;
            if (useRegex)
            {
                pattern = value;
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                foreach (char character in value)
                {
                    if (useWildcards && character == '*')
                    {
                        // Singleline makes `.` match LF, so `*` uses [^\n]* to stay within one
                        // line. `?` becomes `.` and so matches any single character.
                        sb.Append(@"[^\n]*");
                    }
                    else if (useWildcards && character == '?')
                    {
                        sb.Append('.');
                    }
                    else
                    {
                        // Every other character is escaped, so regex metacharacters are taken
                        // literally.
                        sb.Append(Regex.Escape(character.ToString()));
                    }
                }
                pattern = sb.ToString();
                // 이름 검색의 와일드카드 패턴은 전체 일치로 앵커: `ABC*`는 ABC로 시작하는 이름,
                // `*ABC`는 ABC로 끝나는 이름과 일치.
                if (useWildcards && forNames)
                {
                    // The group keeps both anchors around the whole pattern. For example, `ABC*`
                    // becomes ^(?:ABC[^\n]*)$.
                    pattern = "^(?:" + pattern + ")$";
                }
            }

            // 단어단위 앵커는 이름 검색의 와일드카드 패턴에서만 생략 — 이미 전체 일치로 앵커됨.
            // 그 밖의 패턴에는 단어 경계 앵커를 적용.
            if (options.WholeWord && !(useWildcards && forNames))
            {
                // Besides \w, `$` and `#` count as word characters, so `A` does not match inside
                // `A$B`. The group keeps a user alternation such as `a|b` bounded on both sides.
                pattern = @"(?<![\w$#])(?:" + pattern + @")(?![\w$#])";
            }

            // CultureInvariant keeps case-insensitive matching independent of the current culture.
            RegexOptions regexOptions = RegexOptions.Singleline | RegexOptions.CultureInvariant;
            if (!options.MatchCase)
            {
                regexOptions |= RegexOptions.IgnoreCase;
            }
            try
            {
                // An invalid pattern or an out-of-range timeout throws ArgumentException or a
                // subclass of it. A timeout during matching surfaces later from IsMatch or Matches
                // as RegexMatchTimeoutException.
                return new TextMatcher(value, options, new Regex(pattern, regexOptions, options.RegexTimeout));
            }
            catch (ArgumentException exception)
            {
                error = exception.Message;
                return null;
            }
        }

        /// <summary>정리된 검색어 텍스트.</summary>
        public string Text { get { return value; } }

        public bool IsEmpty { get { return value.Length == 0; } }

        // [Pure]
        public bool IsMatch(string value)
        {
            if (IsEmpty || value == null)
            {
                return false;
            }
            return regex != null ? regex.IsMatch(value) : value.IndexOf(this.value, comparison) >= 0;
        }

        /// <summary>하이라이트용 <paramref name="value"/> 내의 매칭 범위(start,length).</summary>
        public IReadOnlyList<MatchSpan> Matches(string value)
        {
            List<MatchSpan> spans = new List<MatchSpan>();
            if (IsEmpty || string.IsNullOrEmpty(value))
            {
                return spans;
            }
            if (regex == null)
            {
                int from = 0;
                while ((from = value.IndexOf(this.value, from, comparison)) >= 0)
                {
                    spans.Add(new MatchSpan(from, this.value.Length));
                    // Skipping past the whole term keeps spans from overlapping: "aa" in "aaa"
                    // yields one span at 0.
                    from += this.value.Length;
                }
            }
            else
            {
                for (Match match = regex.Match(value); match.Success; match = match.NextMatch())
                {
                    // Zero-length matches, such as those from `x*`, give nothing to highlight.
                    // Because of this, a text can pass IsMatch yet return no spans.
                    if (match.Length > 0)
                    {
                        spans.Add(new MatchSpan(match.Index, match.Length));
                    }
                }
            }
            return spans;
        }
    }

    /// <summary>검색 매칭 범위(0-base)[Start, Start+Length).</summary>
    public struct MatchSpan
    {
        public int Start;
        public int Length;

        public MatchSpan(int start, int length)
        {
            Start = start;
            Length = length;
        }
    }
}
