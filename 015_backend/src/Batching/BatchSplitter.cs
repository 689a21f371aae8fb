/*
 * Cuts a script into execution segments under one of two schemes. Split sends the standard dialect
 * to SplitStandard, where a standalone command word on its own line ends each segment. Every other
 * dialect goes to SplitDelimited. There a segment ends at a semicolon, at a custom delimiter, at a
 * standalone '/' line, or at a delimiter-changing command. Both paths hand their tokens to
 * TryMatchLineCommand and RebaseTokens. SplitDelimited also keeps a SplitState for each statement,
 * which ClassifyHead and TrackBlock update so that delimiters inside block bodies are ignored.
 * Each path returns at least one segment, closed by a tail that runs to limit.
 */
using System;
using System.Collections.Generic;
using TalnoTo.Contracts;
using TalnoTo.Editor;
using TalnoTo.Models;

namespace Batching
{
    /// <summary>
    /// 스크립트를 방언별 규칙(행 명령, 세미콜론, 사용자 지정 구분 기호)에 따라 실행 구간으로 나눈다.
    /// </summary>
    internal static class BatchSplitter
    {
        /// <summary>
        /// Returns true unless the rules' dialect id equals one of five specific ids; those five
        /// dialects take the delimiter-based path.
        /// </summary>
        public static bool IsStandardDialect(TalnoTo.Editor.LexicalRules rules)
        {
            string dialectId = rules.DialectId;
            return dialectId != Localization.DialectIds.G() && dialectId != Localization.DialectIds.g() && dialectId != Localization.DialectIds.H() && dialectId != Localization.DialectIds.h() && dialectId != Localization.DialectIds.I();
        }

        /// <summary>
        /// A null delimiter falls back to the default delimiter id, which SplitDelimited treats as
        /// semicolon mode.
        /// </summary>
        public static List<BatchSegment> Split(string text, int baseOffset, int limit, TalnoTo.Analysis.ScriptToken[] tokens, int tokenCount, LineIndex lines, TalnoTo.Editor.LexicalRules rules, string delimiter) => 
            !IsStandardDialect(rules) ? SplitDelimited(text, baseOffset, limit, tokens, tokenCount, lines, rules, delimiter ?? Localization.DialectIds.f()) : SplitStandard(text, baseOffset, limit, tokens, tokenCount, lines);

        /// <summary>
        /// 주어진 텍스트 위치의 문자가 토큰 길이만큼 지정한 값과 같은지 비교하고(대소문자 무시), 문자열로는 만들지 않는다.
        /// </summary>
        /// <param name="text">분석 대상 텍스트.</param>
        /// <param name="start">비교 시작 위치.</param>
        /// <param name="length">비교 길이.</param>
        /// <param name="word">비교할 단어.</param>
        /// <returns>지정한 값과 같은지 여부.</returns>
        internal static bool MatchesWordAt(string text, int start, int length, string word) => length == word.Length && string.Compare(text, start, word, 0, length, System.StringComparison.OrdinalIgnoreCase) == 0;
        /// <summary>
        /// 시작·길이만으로 토큰을 나타내므로 토큰 단위로 분석할 때의 대문자 비교용으로 토큰 문자열을 만든다.
        /// </summary>
        /// <param name="text">분석 대상 텍스트.</param>
        /// <param name="start">토큰 시작 위치.</param>
        /// <param name="length">토큰 길이.</param>
        /// <returns>대문자 토큰 문자열.</returns>
        private static string UpperWord(string text, int start, int length) => text.Substring(start, length).ToUpperInvariant();
        /// <summary>
        /// 토큰 목록의 한 범위를 복사하며 오프셋을 구간 시작 기준으로 옮긴다.
        /// </summary>
        /// <param name="tokens">토큰 목록.</param>
        /// <param name="from">범위 첫 토큰 인덱스.</param>
        /// <param name="to">범위 끝 토큰 인덱스(제외).</param>
        /// <param name="segmentStart">구간 시작 위치.</param>
        /// <param name="baseOffset">토큰 오프셋의 기준 위치.</param>
        /// <returns>오프셋을 조정한 뒤의 토큰 목록.</returns>
        private static TalnoTo.Analysis.ScriptToken[] RebaseTokens(
            TalnoTo.Analysis.ScriptToken[] tokens, 
            int from, 
            int to, 
            int segmentStart, 
            int baseOffset)
        {
            // An inverted range (to < from) gives an empty array instead of a negative-size
            // allocation.
            int count = System.Math.Max(0, to - from);
            TalnoTo.Analysis.ScriptToken[] array = new TalnoTo.Analysis.ScriptToken[count];
            // Token Start values are relative to baseOffset and the result must be relative to
            // segmentStart. Example: baseOffset 100, segmentStart 130, token Start 40 (absolute
            // 140) becomes 40 + (100 - 130) = 10.
            int shift = baseOffset - segmentStart;
            for (int i = 0; i < count; i++)
            {
                TalnoTo.Analysis.ScriptToken scriptToken = tokens[from + i];
                // ScriptToken is a struct, so this changes only the local copy and the caller's
                // array is left untouched.
                scriptToken.Start += shift;
                array[i] = scriptToken;
            }
            return array;
        }
        /// <summary>
        /// 주어진 범위가 전부 주석 토큰만일 때 true 를 돌려준다.
        /// </summary>
        /// <param name="tokens">토큰.</param>
        /// <param name="tokenStart">범위 첫 토큰 인덱스.</param>
        /// <param name="tokenStop">범위 끝 토큰 인덱스(제외).</param>
        /// <returns>주석만일 때 true.</returns>
        private static bool AllComments(TalnoTo.Analysis.ScriptToken[] tokens, int tokenStart, int tokenStop)
        {
            // An empty range returns true, so a segment with no tokens counts as empty.
            for (int i = tokenStart; i < tokenStop; i++)
            {
                if (!tokens[i].IsComment)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 주어진 토큰 위치에서 행 명령(단독 줄의 기호·단어)이 성립하는지 판정한다.
        /// </summary>
        /// <remarks>
        /// 명령은 줄의 첫 토큰이어야 하고 앞에는 공백만, 뒤에는 주석과 (허용할 때) 반복 횟수 하나만 올 수 있다.
        /// </remarks>
        /// <param name="text">분석 대상 텍스트.</param>
        /// <param name="baseOffset">토큰 오프셋의 기준 위치.</param>
        /// <param name="tokens">토큰.</param>
        /// <param name="tokenCount">토큰 수.</param>
        /// <param name="index">명령 토큰의 인덱스.</param>
        /// <param name="lines">줄 위치 목록.</param>
        /// <param name="allowCount">뒤에 반복 횟수를 허용하는지 여부.</param>
        /// <param name="lineStart">명령 줄의 시작 위치.</param>
        /// <param name="nextStart">명령 줄 다음의 텍스트 위치.</param>
        /// <param name="nextToken">명령 줄 다음의 첫 토큰 인덱스.</param>
        /// <param name="count">반복 횟수(없으면 1).</param>
        /// <returns>행 명령이 성립하는지 여부.</returns>
        private static bool TryMatchLineCommand(
            string text, 
            int baseOffset, 
            TalnoTo.Analysis.ScriptToken[] tokens, 
            int tokenCount, 
            int index, 
            LineIndex lines, 
            bool allowCount, 
            out int lineStart, 
            out int nextStart, 
            out int nextToken, 
            out int count)
        {
            // Every out value is assigned up front, so each early false return still leaves them
            // defined, at -1.
            lineStart = (nextStart = (nextToken = (count = -1)));
            int position = baseOffset + tokens[index].Start;
            int line = lines.LineOf(position);
            lineStart = lines.LineStart(line);
            int lineEnd = lines.LineEnd(line);
            // The command must be the first token on its line, so it fails if the previous token
            // ends after the line start, for instance a block comment that runs onto this line.
            if (index > 0 && baseOffset + tokens[index - 1].End > lineStart)
            {
                return false;
            }
            // Only space, tab and carriage return may come before the command on its line.
            for (int i = lineStart; i < position; i++)
            {
                char ch = text[i];
                if (ch != ' ' && ch != '\t' && ch != '\r')
                {
                    return false;
                }
            }
            int current = index + 1;
            bool hasCount = false;
            count = 1;
            // Tokens are examined while they start on the command's line; lineEnd can grow below,
            // which pulls in more tokens.
            while (current < tokenCount && baseOffset + tokens[current].Start <= lineEnd)
            {
                TalnoTo.Analysis.ScriptToken scriptToken = tokens[current];
                if (scriptToken.IsComment)
                {
                    int commentEnd = baseOffset + scriptToken.End;
                    // If a trailing comment runs past the line, the command is taken to end on the
                    // line holding the comment's last character, and tokens there must also
                    // qualify.
                    if (commentEnd > lineEnd)
                    {
                        lineEnd = lines.LineEnd(lines.LineOf(commentEnd - 1));
                    }
                    current++;
                }
                else
                {
                    // The only non-comment token allowed is one repeat count, and only when
                    // allowCount is set: a Number token made of ASCII digits alone. A second
                    // number or any other token rejects the command.
                    if (!allowCount || hasCount || scriptToken.Kind != TalnoTo.Editor.LexTokenKind.Number || !IsAllDigits(text, baseOffset + scriptToken.Start, scriptToken.Length))
                    {
                        return false;
                    }
                    int value;
                    // TryParse fails on int overflow, for example "99999999999", and then the line
                    // is not a command at all.
                    if (!int.TryParse(text.Substring(baseOffset + scriptToken.Start, scriptToken.Length),
                        out value))
                    {
                        return false;
                    }
                    count = value;
                    hasCount = true;
                    current++;
                }
            }
            // nextStart skips the line's newline; on the last line it is clamped to the text
            // length.
            nextStart = ((lineEnd < text.Length) ? (lineEnd + 1) : text.Length);
            nextToken = current;
            return true;
        }

        /// <summary>
        /// Digit check: only '0' to '9' count, and zero length returns false.
        /// </summary>
        private static bool IsAllDigits(string text, int start, int length)
        {
            for (int i = 0; i < length; i++)
            {
                char ch = text[start + i];
                if (ch < '0' || ch > '9')
                {
                    return false;
                }
            }
            return length > 0;
        }

        /// <summary>
        /// Standard mode: scans tokens for the command word and closes a segment before each
        /// qualifying command line, with the text after the last one becoming the tail.
        /// </summary>
        private static List<BatchSegment> SplitStandard(string text, int baseOffset, int limit, TalnoTo.Analysis.ScriptToken[] tokens, int tokenCount, LineIndex lines)
        {
            List<BatchSegment> list = new List<BatchSegment>();
            int segmentStart = baseOffset;
            int firstToken = 0;
            int index = 0;
            while (index < tokenCount)
            {
                TalnoTo.Analysis.ScriptToken scriptToken = tokens[index];
                int commandStart;
                int nextStart;
                int nextToken;
                int count;
                // The word is matched case-insensitively. commandStart >= segmentStart rejects a
                // command whose line starts before the current segment, that is, inside text
                // already given to the previous segment.
                if (scriptToken.Kind == TalnoTo.Editor.LexTokenKind.Word && MatchesWordAt(text, baseOffset + scriptToken.Start, scriptToken.Length, Localization.DialectIds.i())
                    && TryMatchLineCommand(text, baseOffset, tokens, tokenCount, index, lines, true, out commandStart, out nextStart, out nextToken, out count) && commandStart >= segmentStart)
                {
                    BatchSegment segment = new BatchSegment();
                    segment.Start = segmentStart;
                    // End stops before the command line. EndWithinLimit takes in the whole command
                    // line up to nextStart, clamped to limit.
                    segment.End = commandStart;
                    segment.EndWithinLimit = System.Math.Min(nextStart, limit);
                    segment.Kind = ScriptBatchKind.GoSeparated;
                    segment.RepeatCount = count;
                    // Terminated only when the entire command line, including its newline, lies
                    // within limit.
                    segment.IsTerminated = nextStart <= limit;
                    // The segment's tokens run from firstToken up to, but not including, the
                    // command token.
                    segment.Tokens = RebaseTokens(tokens, firstToken, index, segmentStart, baseOffset);
                    segment.IsEmpty = AllComments(segment.Tokens, 0, segment.Tokens.Length);
                    // A repeat count of 0 adds a warning. Its offsets are relative to the segment,
                    // and its length is at least 1.
                    if (count == 0)
                    {
                        segment.Diagnostics = new List<ScriptDiagnostic>
                        {
                            new ScriptDiagnostic
                            {
                                Code = Localization.DialectIds.J(),
                                Severity = ScriptSeverity.Warning,
                                Message = Localization.DialectIds.j(),
                                Start = commandStart - segmentStart,
                                Length = System.Math.Max(1, nextStart - commandStart)
                            }
                        };
                    }
                    list.Add(segment);
                    // The next segment starts after the command line, and its tokens resume after
                    // the command's trailing comments and count.
                    segmentStart = segment.EndWithinLimit;
                    firstToken = nextToken;
                    index = nextToken;
                }
                else
                {
                    index++;
                }
            }
            // A tail is added for text left after the last command, or for the whole range when no
            // command matched, so the result always has at least one segment. If the last command
            // line ends exactly at limit, no tail is added.
            if (segmentStart < limit || list.Count == 0)
            {
                BatchSegment tail = new BatchSegment();
                tail.Start = segmentStart;
                tail.End = limit;
                tail.EndWithinLimit = limit;
                tail.Kind = ScriptBatchKind.GoSeparated;
                tail.IsTerminated = false;
                tail.Tokens = RebaseTokens(tokens, firstToken, tokenCount, segmentStart, baseOffset);
                tail.IsEmpty = AllComments(tail.Tokens, 0, tail.Tokens.Length);
                list.Add(tail);
            }
            return list;
        }
        private static List<BatchSegment> SplitDelimited(
            string text,
            int baseOffset,
            int limit,
            TalnoTo.Analysis.ScriptToken[] tokens,
            int tokenCount,
            LineIndex lines,
            TalnoTo.Editor.LexicalRules rules,
            string delimiter)
        {
            // Delimiter mode: the current delimiter can change partway through the script, and
            // every segment records both the delimiter that was in force before it and the one
            // that ends it.
            List<BatchSegment> list = new List<BatchSegment>();
            string dialectId = rules.DialectId;
            // Only in this dialect does a lone '/' on its own line end a segment.
            bool slashCommand = dialectId == Localization.DialectIds.I();
            // In these two dialects the command word K(), when it is the first non-comment token
            // of a statement, sets a new delimiter.
            bool delimiterCommand = dialectId == Localization.DialectIds.g() || dialectId == Localization.DialectIds.H();
            int segmentStart = baseOffset;
            int firstToken = 0;
            // Holds the current statement's leading words and block-nesting flags. It is replaced
            // after every segment, so classification starts over for each statement.
            SplitState state = new SplitState();
            string previousDelimiter = delimiter;
            int index = 0;
            while (index < tokenCount)
            {
                TalnoTo.Analysis.ScriptToken scriptToken = tokens[index];
                int position = baseOffset + scriptToken.Start;
                // Comments are skipped without being counted, so a comment before the delimiter
                // command still leaves it first in the statement.
                if (scriptToken.IsComment)
                {
                    index++;
                }
                else
                {
                    if (delimiterCommand && state.TokenCount == 0 && scriptToken.Kind == TalnoTo.Editor.LexTokenKind.Word && MatchesWordAt(text, position, scriptToken.Length, Localization.DialectIds.K()))
                    {
                        int line = lines.LineOf(position);
                        int lineEnd = lines.LineEnd(line);
                        // The rest of the command's line is trimmed, and its first space- or
                        // tab-separated word becomes the new delimiter.
                        string rest = text.Substring(position + scriptToken.Length, lineEnd - (position + scriptToken.Length)).Trim();
                        int space = rest.IndexOfAny(new char[]
                        {
                            ' ',
                            '\t'
                        });
                        string newDelimiter = (space >= 0) ? rest.Substring(0, space) : rest;
                        // An empty result, or one containing a backslash, is not a delimiter
                        // command; the token then falls through to ordinary handling.
                        if (newDelimiter.Length > 0 && newDelimiter.IndexOf('\\') < 0)
                        {
                            int next = (lineEnd < text.Length) ? (lineEnd + 1) : text.Length;
                            int k;
                            // Skips every token that starts before the next line, so the command's
                            // arguments never become segment tokens.
                            for (k = index + 1; k < tokenCount && baseOffset + tokens[k].Start < next; k++)
                            {
                            }
                            // The command becomes its own segment with no tokens and IsEmpty set.
                            // Its PreviousDelimiter keeps the old value, and later segments use
                            // the new one.
                            BatchSegment command = new BatchSegment();
                            command.Start = segmentStart;
                            command.End = next;
                            command.EndWithinLimit = System.Math.Min(next, limit);
                            command.Kind = ScriptBatchKind.DelimiterCommand;
                            command.CommandName = Localization.DialectIds.k() + newDelimiter;
                            command.IsEmpty = true;
                            command.IsTerminated = (next <= limit);
                            command.PreviousDelimiter = previousDelimiter;
                            command.Delimiter = newDelimiter;
                            list.Add(command);
                            delimiter = newDelimiter;
                            previousDelimiter = newDelimiter;
                            segmentStart = command.EndWithinLimit;
                            firstToken = k;
                            index = k;
                            state = new SplitState();
                            continue;
                        }
                    }
                    // Records the first six non-comment tokens. Words are stored uppercased; other
                    // tokens get an empty placeholder so positions match token order. The head is
                    // reclassified after each word is added.
                    if (state.TokenCount < 6 && scriptToken.Kind == TalnoTo.Editor.LexTokenKind.Word)
                    {
                        state.words.Add(UpperWord(text, position, scriptToken.Length));
                        ClassifyHead(state, dialectId);
                    }
                    else if (state.TokenCount < 6)
                    {
                        state.words.Add(string.Empty);
                    }
                    int delimiterAt = -1;
                    int delimiterLength = 0;
                    int delimiterToken = -1;
                    bool atLineCommand = false;
                    int resumeToken = index + 1;
                    int commandStart;
                    int commandNext;
                    int commandNextToken;
                    int commandCount;
                    // The '/' must be a one-character Operator token on its own line, with no
                    // repeat count allowed.
                    if (slashCommand && scriptToken.Kind == TalnoTo.Editor.LexTokenKind.Operator && scriptToken.Length == 1 && text[position] == '/' && TryMatchLineCommand(text, baseOffset, tokens, tokenCount, index, lines, false, out commandStart, out commandNext, out commandNextToken, out commandCount) && commandStart >= segmentStart)
                    {
                        atLineCommand = true;
                        delimiterAt = commandStart;
                        delimiterLength = commandNext - commandStart;
                        resumeToken = commandNextToken;
                    }
                    // The delimiter search is suppressed for a line command, for a skipped
                    // statement, and inside the body of a block-opening statement until TrackBlock
                    // sets ClosesBatch.
                    if (!atLineCommand && !state.IsSkipped && (!state.OpensBlock || !state.InBlockBody || state.ClosesBatch))
                    {
                        // Default delimiter: only a Punctuation token whose first character is ';'
                        // ends the segment.
                        if (delimiter == Localization.DialectIds.f())
                        {
                            if (scriptToken.Kind == TalnoTo.Editor.LexTokenKind.Punctuation && text[position] == ';')
                            {
                                delimiterAt = position;
                                delimiterLength = 1;
                            }
                        }
                        else if (scriptToken.Kind != TalnoTo.Editor.LexTokenKind.QuotedIdentifier && scriptToken.Kind != TalnoTo.Editor.LexTokenKind.StringLiteral && scriptToken.Kind != TalnoTo.Editor.LexTokenKind.Number)
                        {
                            int scan = position;
                            // scan + delimiter.Length <= limit keeps every match inside limit.
                            // Example: for delimiter "$$" and token "END$$" at 50 with length 5,
                            // the match is found at 53.
                            while (scan < position + scriptToken.Length && scan + delimiter.Length <= limit)
                            {
                                if (string.CompareOrdinal(text, scan, delimiter, 0, delimiter.Length) == 0)
                                {
                                    delimiterAt = scan;
                                    delimiterLength = delimiter.Length;
                                    delimiterToken = index;
                                    break;
                                }
                                scan++;
                            }
                        }
                    }
                    if (delimiterAt >= 0)
                    {
                        BatchSegment segment;
                        if (atLineCommand)
                        {
                            // Slash case: End is where the '/' line starts and EndWithinLimit is
                            // after it. The tokens leave out the '/' token, and scanning resumes
                            // after the line's trailing comments.
                            int segmentEnd = System.Math.Min(delimiterAt + delimiterLength, limit);
                            BatchSegment slashSegment = new BatchSegment();
                            slashSegment.Start = segmentStart;
                            slashSegment.End = delimiterAt;
                            slashSegment.EndWithinLimit = segmentEnd;
                            slashSegment.IsTerminated = (delimiterAt + delimiterLength <= limit);
                            slashSegment.Tokens = RebaseTokens(tokens, firstToken, index, segmentStart, baseOffset);
                            segment = slashSegment;
                            firstToken = resumeToken;
                            index = resumeToken;
                        }
                        else if (delimiter == Localization.DialectIds.f())
                        {
                            // Semicolon case: End stops before the ';', but the token list
                            // includes it (index + 1), and the next segment starts right after it.
                            int segmentEnd = delimiterAt + delimiterLength;
                            BatchSegment semicolonSegment = new BatchSegment();
                            semicolonSegment.Start = segmentStart;
                            semicolonSegment.End = delimiterAt;
                            semicolonSegment.EndWithinLimit = System.Math.Min(segmentEnd, limit);
                            semicolonSegment.IsTerminated = (segmentEnd <= limit);
                            semicolonSegment.Tokens = RebaseTokens(tokens, firstToken, index + 1, segmentStart, baseOffset);
                            segment = semicolonSegment;
                            firstToken = index + 1;
                            index++;
                        }
                        else
                        {
                            // Custom case: tokens before the delimiter's token are kept, rebased,
                            // and the part of that token before the match is added as a shortened
                            // token.
                            int segmentEnd = delimiterAt + delimiterLength;
                            List<TalnoTo.Analysis.ScriptToken> kept = new List<TalnoTo.Analysis.ScriptToken>();
                            for (int l = firstToken; l < delimiterToken; l++)
                            {
                                TalnoTo.Analysis.ScriptToken item = tokens[l];
                                item.Start += baseOffset - segmentStart;
                                kept.Add(item);
                            }
                            if (delimiterAt > position)
                            {
                                TalnoTo.Analysis.ScriptToken head = scriptToken;
                                head.Length = delimiterAt - position;
                                head.Start = position - segmentStart;
                                kept.Add(head);
                            }
                            BatchSegment customSegment = new BatchSegment();
                            customSegment.Start = segmentStart;
                            customSegment.End = delimiterAt;
                            customSegment.EndWithinLimit = segmentEnd;
                            // Because the scan required the match to end at or before limit,
                            // segmentEnd never exceeds limit, so no clamping or limit check is
                            // needed here.
                            customSegment.IsTerminated = true;
                            customSegment.Tokens = kept.ToArray();
                            segment = customSegment;

                            // Skips tokens that end at or before the delimiter's end. Example:
                            // token "x$$y" at 50 with delimiter "$$" at 51 gives segmentEnd 53;
                            // the token ends at 54, so resume stays on it.
                            int resume = index;
                            while (resume < tokenCount && baseOffset + tokens[resume].End <= segmentEnd)
                            {
                                resume++;
                            }
                            // A token that straddles segmentEnd is trimmed in the caller's array
                            // to its part after the delimiter; in the example above it becomes "y"
                            // at 53 with length 1.
                            if (resume < tokenCount && baseOffset + tokens[resume].Start < segmentEnd)
                            {
                                TalnoTo.Analysis.ScriptToken rest = tokens[resume];
                                int end = baseOffset + rest.End;
                                rest.Start = segmentEnd - baseOffset;
                                rest.Length = end - segmentEnd;
                                tokens[resume] = rest;
                            }
                            firstToken = resume;
                            index = resume;
                        }
                        segment.Kind = ScriptBatchKind.Delimited;
                        // A segment is empty when it is all comments or, in semicolon mode, only
                        // comments and semicolons, as in a lone ";".
                        segment.IsEmpty = (AllComments(segment.Tokens, 0, segment.Tokens.Length) || (delimiter == Localization.DialectIds.f() && OnlySemicolons(text, baseOffset, segment.Tokens, segmentStart)));
                        segment.PreviousDelimiter = previousDelimiter;
                        segment.Delimiter = delimiter;
                        list.Add(segment);
                        segmentStart = segment.EndWithinLimit;
                        state = new SplitState();
                        previousDelimiter = delimiter;
                    }
                    else
                    {
                        // No delimiter here: the token is counted and, once the statement has
                        // opened a block, passed to TrackBlock. That runs after this token's
                        // delimiter check, so a closing word affects only the tokens after it.
                        state.TokenCount++;
                        if (state.OpensBlock)
                        {
                            TrackBlock(state, text, position, scriptToken, dialectId);
                        }
                        index++;
                    }
                }
            }
            // Same tail rule as standard mode; the tail carries the delimiter in force at the end
            // of the scan.
            if (segmentStart < limit || list.Count == 0)
            {
                BatchSegment tail = new BatchSegment();
                tail.Start = segmentStart;
                tail.End = limit;
                tail.EndWithinLimit = limit;
                tail.Kind = ScriptBatchKind.Delimited;
                tail.IsTerminated = false;
                tail.PreviousDelimiter = previousDelimiter;
                tail.Delimiter = delimiter;
                tail.Tokens = RebaseTokens(tokens, firstToken, tokenCount, segmentStart, baseOffset);
                tail.IsEmpty = AllComments(tail.Tokens, 0, tail.Tokens.Length);
                list.Add(tail);
            }
            return list;
        }

        /// <summary>
        /// 구간의 토큰이 주석과 세미콜론뿐인지 판정한다.
        /// </summary>
        /// <param name="text">분석 대상 텍스트.</param>
        /// <param name="baseOffset">토큰 오프셋의 기준 위치.</param>
        /// <param name="tokens">구간 시작 기준 오프셋을 가진 토큰.</param>
        /// <param name="segmentStart">구간 시작 위치.</param>
        private static bool OnlySemicolons(
            string text,
            int baseOffset,
            TalnoTo.Analysis.ScriptToken[] tokens,
            int segmentStart)
        {
            // Tokens hold offsets relative to segmentStart, so segmentStart + Start is the
            // absolute text position. An empty array returns true.
            foreach (TalnoTo.Analysis.ScriptToken scriptToken in tokens)
            {
                if (!scriptToken.IsComment)
                {
                    if (scriptToken.Kind != TalnoTo.Editor.LexTokenKind.Punctuation || text[segmentStart + scriptToken.Start] != ';')
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Classifies the statement from its leading words. Once IsSkipped or OpensBlock is set it
        /// stays set until the state is replaced; nothing here clears it. For dialect I(), L() or
        /// l() first, or M() followed by any modifier words and then a block-object word, turns off
        /// the delimiter search for the whole statement.
        /// </summary>
        private static void ClassifyHead(SplitState state, string dialectId)
        {
            List<string> words = state.words;
            if (dialectId == Localization.DialectIds.I())
            {
                if (words[0] == Localization.DialectIds.L() || words[0] == Localization.DialectIds.l())
                {
                    state.IsSkipped = true;
                    return;
                }
                if (words[0] == Localization.DialectIds.M())
                {
                    int position = 1;
                    while (position < words.Count && ModifierWords.Contains(words[position]))
                    {
                        position++;
                    }
                    if (position < words.Count && BlockObjectWords.Contains(words[position]))
                    {
                        state.IsSkipped = true;
                    }
                }
                return;
            }
            // For dialect G(), M(), then an optional m() or N(), then n() marks the statement as
            // opening a block.
            if (dialectId == Localization.DialectIds.G())
            {
                if (words[0] == Localization.DialectIds.M())
                {
                    int position = 1;
                    if (position < words.Count && (words[position] == Localization.DialectIds.m() || words[position] == Localization.DialectIds.N()))
                    {
                        position++;
                    }
                    if (position < words.Count && words[position] == Localization.DialectIds.n())
                    {
                        state.OpensBlock = true;
                    }
                }
                return;
            }
            // For dialect h(), M(), then an optional O() o() pair, then P() or p() marks the
            // statement as opening a block.
            if (dialectId == Localization.DialectIds.h() && words[0] == Localization.DialectIds.M())
            {
                int position = 1;
                if (position + 1 < words.Count && words[position] == Localization.DialectIds.O() && words[position + 1] == Localization.DialectIds.o())
                {
                    position += 2;
                }
                if (position < words.Count && (words[position] == Localization.DialectIds.P() || words[position] == Localization.DialectIds.p()))
                {
                    state.OpensBlock = true;
                }
            }
        }
        /// <summary>
        /// Only Word tokens matter. Before the body starts, l() (dialect G()) or Q() (dialect h())
        /// enters it. Inside the body, q() adds a nesting level, and R() either removes one or, at
        /// depth 0, sets ClosesBatch so the delimiter search resumes with the next token.
        /// </summary>
        private static void TrackBlock(SplitState state, string text, int position, TalnoTo.Analysis.ScriptToken token, string dialectId)
        {
            if (token.Kind != TalnoTo.Editor.LexTokenKind.Word)
            {
                return;
            }
            if (!state.InBlockBody)
            {
                if (MatchesWordAt(text, position, token.Length, Localization.DialectIds.l()) && dialectId == Localization.DialectIds.G())
                {
                    state.InBlockBody = true;
                    return;
                }
                if (MatchesWordAt(text, position, token.Length, Localization.DialectIds.Q()) && dialectId == Localization.DialectIds.h() && state.words.Count > 0)
                {
                    state.InBlockBody = true;
                }
                return;
            }
            if (MatchesWordAt(text, position, token.Length, Localization.DialectIds.q()))
            {
                state.BlockDepth++;
                return;
            }
            if (MatchesWordAt(text, position, token.Length, Localization.DialectIds.R()))
            {
                if (state.BlockDepth > 0)
                {
                    state.BlockDepth--;
                    return;
                }
                state.ClosesBatch = true;
            }
        }

        /// <summary>
        /// Block-object words that can follow M() and modifiers in dialect I(); they are used only
        /// by ClassifyHead.
        /// </summary>
        private static readonly HashSet<string> BlockObjectWords = new HashSet<string>(new string[]
        {
            Localization.DialectIds.p(),
            Localization.DialectIds.P(),
            Localization.DialectIds.r(),
            Localization.DialectIds.n(),
            Localization.DialectIds.S(),
            Localization.DialectIds.s(),
            Localization.DialectIds.T()
        });
        /// <summary>
        /// Modifier words that ClassifyHead skips between M() and the block-object word in dialect
        /// I().
        /// </summary>
        private static readonly HashSet<string> ModifierWords = new HashSet<string>(new string[]
        {
            Localization.DialectIds.O(),
            Localization.DialectIds.o(),
            Localization.DialectIds.t(),
            Localization.DialectIds.U(),
            Localization.DialectIds.u(),
            Localization.DialectIds.V()
        });

        /// <summary>
        /// Per-statement scan state. TokenCount counts non-comment tokens that did not end a
        /// segment, and it caps the head words at six.
        /// </summary>
        private sealed class SplitState
        {
            public int TokenCount;
            public bool IsSkipped;
            public bool OpensBlock;
            public bool InBlockBody;
            public bool ClosesBatch;
            public int BlockDepth;
            public readonly List<string> words = new List<string>(6);
        }
    }
}
