/*
 * Plans the names of result tabs for a new query run, finds UPDATE and DELETE statements that have
 * no top-level WHERE before they run, and writes result tables to Excel workbooks or delimited
 * text files. ResultNaming makes names unique by adding a full-width counter in parentheses.
 * PlanNewTabs uses that to name new tabs, and ResultExporter uses SheetName for worksheet names.
 * DangerousStatements walks each batch's parse tree from IScriptAnalysis, checks each UPDATE or
 * DELETE span as raw text with HasTopLevelWhere, and Message turns what it finds into a
 * confirmation prompt. ExportOptions carries the format, separator, header and column-width
 * choices that ExportFile, ExportFolder and WriteText all read.
 */
namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// タブの付随情報。タブ名と「ロック」状態（複数 SELECT で増えた結果タブを手で
    /// 消せないようにする）を持つ。
    /// </summary>
    public sealed class TabInfo
    {
        /// <summary>タブ名（見出し）</summary>
        public string Name { get; set; }
        /// <summary>閉じるボタンを消す。解除は右クリックメニューから</summary>
        public bool Locked { get; set; }
    }

    /// <summary>
    /// タブ名の採番のような純粋な計算。
    /// </summary>
    public static class ResultNaming
    {
        /// <summary>
        /// 既存の名前と重ならない名前を返す。
        /// </summary>
        public static string Unique(string name, System.Collections.Generic.IEnumerable<string> taken)
        {
            // The comparison ignores case, so a name that differs only in ASCII case counts as
            // taken. A null list means no name is taken.
            var set = new System.Collections.Generic.HashSet<string>(
                taken ?? System.Linq.Enumerable.Empty<string>(), System.StringComparer.OrdinalIgnoreCase);
            if (!set.Contains(name))
                return name;
            // The counter starts at 2, so the first clash on "結果1" gives "結果1（2）". The loop has no
            // upper bound and stops at the first free candidate.
            for (int i = 2; ; i++)
            {
                // The parentheses are full-width, and the invariant culture keeps the digits
                // ASCII.
                string candidate = name + "（" + i.ToString(System.Globalization.CultureInfo.InvariantCulture) + "）";
                if (!set.Contains(candidate))
                    return candidate;
            }
        }

        /// <summary>
        /// 指示語の指定が無い結果の名前（「結果1」「結果2」…）。
        /// </summary>
        public static string NameFor(string directiveName, int index)
        {
            // A null, empty or whitespace-only directive name counts as missing. Then index 0
            // gives "結果1" and index 2 gives "結果3", because the shown number is one-based.
            return !string.IsNullOrWhiteSpace(directiveName)
                ? directiveName
                : "結果" + (index + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 新しい実行に伴うタブの付け替えを計画する。
        /// </summary>
        /// <remarks>
        /// <para>
        /// ロック中のタブは残す。残したものの名前を予約してから、新しい結果タブの名前を決める。
        /// </para>
        /// <para>
        /// ロックされていないタブは作り直して構わない。呼び出し側は返らなかった名前の
        /// タブを撤去し、返った名前で作る。
        /// </para>
        /// </remarks>
        /// <param name="existing">いまあるタブ（表示順）</param>
        /// <param name="directiveNames">複数指定の結果が指示語 &lt;&lt;結果名 "名前"&gt;&gt; で名付けた名前（表示順）</param>
        /// <param name="kept">残すとした既存のタブ（表示順・戻り値）</param>
        /// <returns>作り直す分の、新しい結果タブの名前（表示順）</returns>
        public static System.Collections.Generic.List<string> PlanNewTabs(
            System.Collections.Generic.IEnumerable<TabInfo> existing,
            System.Collections.Generic.IList<string> directiveNames,
            out System.Collections.Generic.List<TabInfo> kept)
        {
            // The out list is created before the loop, so the caller always gets a list, even when
            // no tab is locked.
            kept = new System.Collections.Generic.List<TabInfo>();
            var taken = new System.Collections.Generic.List<string>();

            // Only locked tabs are kept, in display order. Unlocked tabs are not returned, and the
            // caller removes them.
            foreach (var tab in existing)
            {
                if (tab.Locked)
                {
                    kept.Add(tab);
                    // Locked names are reserved before any new name is chosen, so new names make
                    // way for them. With a locked "結果1" and two unnamed results, the new names are
                    // "結果1（2）" and "結果2".
                    taken.Add(tab.Name);
                }
            }

            var names = new System.Collections.Generic.List<string>();
            // A null directive list gives no new tabs. Each entry, even a null one, gives exactly
            // one tab.
            for (int i = 0; i < (directiveNames == null ? 0 : directiveNames.Count); i++)
            {
                string name = Unique(NameFor(directiveNames[i], i), taken);
                // Each chosen name is added to the reserved set, so two results with the same
                // directive name "売上" become "売上" and "売上（2）".
                taken.Add(name);
                names.Add(name);
            }
            return names;
        }

        /// <summary>
        /// タブ名を、そのまま Excel のシート名にできる形にする。
        /// </summary>
        /// <remarks>
        /// 禁則は \ / ? * [ ] :。31 文字を超えてはいけない。同じシート名が二つできないように
        /// もする。
        /// </remarks>
        public static string SheetName(string name, System.Collections.Generic.IEnumerable<string> taken)
        {
            var sb = new System.Text.StringBuilder();
            string s = name ?? string.Empty;
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                // Each forbidden character becomes a single underscore, so the length does not
                // change. For example, "a/b" becomes "a_b".
                sb.Append("\\/?*[]:".IndexOf(ch) >= 0 ? '_' : ch);
            }
            // Spaces and apostrophes are stripped from both ends only after the replacement. A
            // name that ends up empty falls back to "Sheet".
            string baseName = sb.ToString().Trim().Trim('\'');
            if (baseName.Length == 0)
                baseName = "Sheet";
            // Truncation keeps the first 31 characters before the uniqueness check, so two long
            // names that share those characters will clash and need a suffix.
            if (baseName.Length > 31)
                baseName = baseName.Substring(0, 31);

            // As in Unique, names that differ only in case clash here.
            var set = new System.Collections.Generic.HashSet<string>(
                taken ?? System.Linq.Enumerable.Empty<string>(), System.StringComparer.OrdinalIgnoreCase);
            if (!set.Contains(baseName))
                return baseName;
            for (int i = 2; ; i++)
            {
                string suffix = "（" + i.ToString(System.Globalization.CultureInfo.InvariantCulture) + "）";
                // The base is shortened so that base plus suffix still fits in 31 characters. A
                // 31-character base with "（2）" (3 characters) is cut to 28 characters and then
                // gets the suffix.
                string candidate = (baseName.Length + suffix.Length > 31
                    ? baseName.Substring(0, 31 - suffix.Length) : baseName) + suffix;
                if (!set.Contains(candidate))
                    return candidate;
            }
        }
    }

    /// <summary>
    /// UPDATE/DELETE で WHERE の無い（または恒真の）文。
    /// </summary>
    public sealed class DangerousStatement
    {
        /// <summary>UPDATE または DELETE</summary>
        public string Kind { get; set; }
        /// <summary>文の行（0 始まり）</summary>
        public int Line { get; set; }
        /// <summary>文の位置 start（テキスト先頭からの文字数）</summary>
        public int Start { get; set; }
    }

    /// <summary>
    /// 実行前に、危険な文（WHERE の無い UPDATE / DELETE）を見つける。
    /// </summary>
    /// <remarks>
    /// バッチごとのパースツリーを走査する。文字列・コメント・引用符付き識別子の中は読まない。
    /// </remarks>
    public static class DangerousStatements
    {
        /// <summary>テキスト中の WHERE の無い UPDATE / DELETE を、行順で返す。</summary>
        public static System.Collections.Generic.List<DangerousStatement> Find(TalnoTo.Contracts.IScriptAnalysis analysis)
        {
            // The results come from every batch of the script, and each Start is an offset into
            // the whole text.
            var found = new System.Collections.Generic.List<DangerousStatement>();
            string s = analysis.Text;
            foreach (var batch in analysis.Batches)
            {
                // Empty batches and separator batches hold no statements to check. A batch whose
                // tree is null is skipped as well.
                if (batch.IsEmpty || batch.Kind == TalnoTo.Contracts.ScriptBatchKind.Separator)
                    continue;
                var tree = analysis.GetTree(batch.Index);
                if (tree != null)
                    Walk(tree, s, found);
            }
            // The list is sorted by start offset across all batches, which is the same as line
            // order.
            return System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(found, x => x.Start));
        }

        // 定義の中は読まない。
        private static void Walk(TalnoTo.Contracts.ScriptNode node, string s,
            System.Collections.Generic.List<DangerousStatement> found)
        {
            // A definition node is skipped together with its whole subtree, so an UPDATE or DELETE
            // inside a definition is never reported.
            if (node.IsDefinition)
                return;

            if (node.Kind == TalnoTo.Contracts.ScriptNodeKind.Update
                || node.Kind == TalnoTo.Contracts.ScriptNodeKind.Delete)
            {
                // End is clamped to the text length, and nodes of zero length are ignored. The
                // WHERE test reads the statement's raw text rather than its child nodes, so any
                // WHERE word outside parentheses in the span counts.
                if (node.End > node.Start && !HasTopLevelWhere(s, node.Start, System.Math.Min(node.End, s.Length)))
                {
                    // The line is the number of newlines before Start, so it is zero-based. A
                    // statement on the first line gets 0.
                    int line = 0;
                    for (int i = 0; i < node.Start && i < s.Length; i++)
                        if (s[i] == '\n') line++;
                    found.Add(new DangerousStatement
                    {
                        Kind = node.Kind == TalnoTo.Contracts.ScriptNodeKind.Update ? "UPDATE" : "DELETE",
                        Line = line,
                        Start = node.Start,
                    });
                }
            }

            // Children are walked even after a node is reported, so each nested UPDATE or DELETE
            // node is checked and reported on its own.
            foreach (var child in node.Children)
                Walk(child, s, found);
        }

        // [start, end) の中で小文字大文字を区別しない WHERE が、括弧の外にあるか。
        // 文字列・コメント・識別子を読まない（WHERE のつく列名や boat_where という名前に釣られない）。
        public static bool HasTopLevelWhere(string text, int start, int end)
        {
            // depth counts open parentheses, so the WHERE in "DELETE FROM t WHERE id IN (SELECT id
            // FROM u WHERE x=1)" counts, but the one in "UPDATE t SET a=(SELECT b FROM u WHERE …)"
            // alone does not.
            int depth = 0;
            int i = start;
            while (i < end)
            {
                char c = text[i];
                if (c == '\'')
                {
                    // Single-quoted, double-quoted and backquoted text is skipped as a whole, so a
                    // WHERE inside it is never seen.
                    i = SkipQuoted(text, i, '\'', end);
                }
                else if (c == '"')
                {
                    i = SkipQuoted(text, i, '"', end);
                }
                else if (c == '`')
                {
                    i = SkipQuoted(text, i, '`', end);
                }
                else if (c == '[')
                {
                    // A bracketed identifier is skipped up to the first ']'. If there is none
                    // before end, the scan stops and the result is false.
                    int e = text.IndexOf(']', i + 1);
                    i = (e < 0 || e >= end) ? end : e + 1;
                }
                else if (c == '-' && i + 1 < end && text[i + 1] == '-')
                {
                    // A line comment is skipped up to and including its newline. Without a
                    // newline, the rest of the span is skipped.
                    int e = text.IndexOf('\n', i);
                    i = (e < 0 || e >= end) ? end : e + 1;
                }
                else if (c == '/' && i + 1 < end && text[i + 1] == '*')
                {
                    int e = text.IndexOf("*/", i + 2, System.StringComparison.Ordinal);
                    i = (e < 0 || e >= end) ? end : e + 2;
                }
                else if (c == '(')
                {
                    depth++;
                    i++;
                }
                else if (c == ')')
                {
                    // depth never goes below zero, so a stray ')' cannot make a later top-level
                    // WHERE look nested.
                    depth = System.Math.Max(0, depth - 1);
                    i++;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    int ws = i;
                    // A word can also contain digits, '_', '#', '$' and '@'. So "where#1" is read
                    // as one seven-character word and does not match, and only a word of exactly
                    // five letters can match.
                    while (i < end && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '#' || text[i] == '$' || text[i] == '@'))
                        i++;
                    // @where や x.where は変数名・列名なので数えない。
                    if (depth == 0 && i - ws == 5
                        && string.Compare(text, ws, "where", 0, 5, System.StringComparison.OrdinalIgnoreCase) == 0
                        && (ws == 0 || (text[ws - 1] != '@' && text[ws - 1] != '.')))
                        return true;
                }
                else
                {
                    i++;
                }
            }
            // The span ended without a top-level WHERE, so the statement is reported as dangerous.
            return false;
        }

        private static int SkipQuoted(string text, int start, char q, int end)
        {
            // Scanning starts after the opening quote. A doubled quote is read as an escaped
            // quote, so 'it''s' is one string. An unclosed quote runs to end.
            int i = start + 1;
            while (i < end)
            {
                if (text[i] == q)
                {
                    if (i + 1 < end && text[i + 1] == q) { i += 2; continue; }
                    return i + 1;
                }
                i++;
            }
            return end;
        }

        public static string Message(System.Collections.Generic.IList<DangerousStatement> statements, int baseLine)
        {
            var lines = System.Linq.Enumerable.Select(statements,
                x => (x.Line + baseLine + 1).ToString()); // UI 行は 1 始まり
            string where = string.Join("、", lines);
            return "WHERE の無い UPDATE / DELETE が " + statements.Count + (statements.Count == 1 ? " 件" : " 件")
                + "あります（" + (statements.Count == 1 ? "行 " : "行 ") + where + "）。\n実行しますか？";
        }
    }

    /// <summary>
    /// 結果のファイル保存で使うファイル名を（初期値として）作る。
    /// </summary>
    public static class ExportResultFileName
    {
        /// <summary>
        /// ドキュメント名と、複数あるときは結果名をつないで、ファイル名に使える形にする。
        /// </summary>
        public static string Suggest(string documentTitle, string tabName)
        {
            // The tab name is added only when it is not blank, and a null title becomes "Query".
            // So title "月次" with tab "結果2" gives "月次_結果2".
            string baseName = (!string.IsNullOrWhiteSpace(tabName))
                ? (documentTitle ?? "Query") + "_" + tabName
                : (documentTitle ?? "Query");
            // Characters that are not allowed in file names are replaced, and an empty result
            // becomes "Query".
            return ResultExporter.SafeFileName(baseName);
        }
    }

    /// <summary>
    /// 結果のファイル保存のオプション。
    /// </summary>
    public sealed class ExportOptions
    {
        public ExportFormat Format { get; set; }

        /// <summary>一行目に列名を出すか</summary>
        public bool WriteHeaders { get; set; } = true;

        /// <summary>
        /// Excel: ヘッダの強調
        /// </summary>
        public ExcelStyle Style { get; set; } = ExcelStyle.Simple;

        /// <summary>
        /// Excel: 列幅
        /// </summary>
        public WidthMode Width { get; set; }

        /// <summary>
        /// テキスト系の出力の区切り
        /// パイプ = "|" 
        /// CSV = ","
        /// ユーザーが指定したもの
        /// </summary>
        public string Separator { get; set; } = string.Empty;

        /// <summary>
        /// 効かせる区切り文字
        /// </summary>
        public string EffectiveSeparator
        {
            get
            {
                // A non-empty separator set by the user wins. Otherwise Pipe uses "|" and every
                // other format uses ",".
                if (!string.IsNullOrEmpty(Separator))
                    return Separator;
                return Format == ExportFormat.Pipe ? "|" : ",";
            }
        }

        /// <summary>
        /// Both Pipe and Csv give ".csv", and every other format gives ".xlsx". ExportFolder adds
        /// this to each file name it builds.
        /// </summary>
        public string Extension
        {
            get
            {
                switch (Format)
                {
                    case ExportFormat.Pipe:
                        return ".csv";
                    case ExportFormat.Csv:
                        return ".csv";
                    default:
                        return ".xlsx";
                }
            }
        }

        /// <summary>
        /// "CSV" must match the whole text, ignoring case. Text that starts with "パイプ" or "テキスト"
        /// gives Pipe, so the label "テキスト（パイプ）" from FormatName reads back as Pipe. Anything else,
        /// including null, gives Excel.
        /// </summary>
        public static ExportFormat ParseFormat(string text)
        {
            if (string.Equals(text, "CSV", System.StringComparison.OrdinalIgnoreCase))
                return ExportFormat.Csv;
            if (text != null && (text.StartsWith("パイプ", System.StringComparison.OrdinalIgnoreCase)
                || text.StartsWith("テキスト", System.StringComparison.OrdinalIgnoreCase)))
                return ExportFormat.Pipe;
            return ExportFormat.Excel;
        }

        public static string FormatName(ExportFormat format)
        {
            switch (format)
            {
                case ExportFormat.Pipe: return "テキスト（パイプ）";
                case ExportFormat.Csv: return "CSV";
                default: return "Excel";
            }
        }

        /// <summary>
        /// Matching ignores case. A null or unknown value gives ByHeaders.
        /// </summary>
        public static WidthMode ParseWidth(string text)
        {
            switch ((text ?? string.Empty).ToLowerInvariant())
            {
                case "top10": return WidthMode.ByFirst10Rows;
                case "top100": return WidthMode.ByFirst100Rows;
                case "all": return WidthMode.ByAllRows;
                case "none": return WidthMode.None;
                default: return WidthMode.ByHeaders;
            }
        }
    }

    /// <summary>
    /// Excel の 1 シートに入れる表。<see cref="Name"/> がシート名になる。
    /// </summary>
    public sealed class ExportTable
    {
        /// <summary>
        /// ExportFile uses this as the sheet name, and ExportFolder adds it after the base file
        /// name.
        /// </summary>
        public string Name { get; set; }
        public System.Data.DataTable Table { get; set; }
    }

    /// <summary>
    /// Thrown with a message for the user when the tables cannot be written: none given, too many
    /// rows for Excel, or more than one table for a text format.
    /// </summary>
    public sealed class ExportException : System.Exception
    {
        public ExportException(string message) : base(message) { }
    }

    /// <summary>
    /// 結果の表を、Excel・テキスト（パイプ区切り）・CSV のいずれかのファイルに書く。
    /// </summary>
    public static class ResultExporter
    {
        /// <summary>Excel は行に上限がある。1,048,576 行なのでヘッダ 1 行ぶんを引く。</summary>
        public const int ExcelMaxRows = 1048575;

        /// <summary>
        /// 値をセル・区切り表示に出す値にする。NULL は空、それ以外は InvariantCulture。
        /// </summary>
        public static string FormatValue(object value)
        {
            // NULL and DBNull both become the empty string, so in delimited output they cannot be
            // told apart from an empty string.
            if (value == null || value is System.DBNull) return string.Empty;
            if (value is string) return (string)value;
            // Dates get six fractional digits. A DateTimeOffset also gets its offset, for example
            // "+09:00".
            if (value is System.DateTime) return ((System.DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.ffffff", System.Globalization.CultureInfo.InvariantCulture);
            if (value is System.DateTimeOffset) return ((System.DateTimeOffset)value).ToString("yyyy-MM-dd HH:mm:ss.ffffffzzz", System.Globalization.CultureInfo.InvariantCulture);
            // "c" is the invariant constant format, such as "1.02:03:04".
            if (value is System.TimeSpan) return ((System.TimeSpan)value).ToString("c", System.Globalization.CultureInfo.InvariantCulture);
            // The bytes become one hex run with no dashes, so { 0x0A, 0xFF } gives "0x0AFF".
            if (value is byte[]) return "0x" + System.BitConverter.ToString((byte[])value).Replace("-", string.Empty);
            // A bool is written as the single letter T or F.
            if (value is bool) return (bool)value ? "T" : "F";
            var formattable = value as System.IFormattable;
            // Other IFormattable values use the invariant culture, so 1234.5 is written as
            // "1234.5" whatever the user's locale.
            return formattable != null ? formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture) : value.ToString();
        }

        /// <summary>
        /// 区切り付きの行に置くための一セル分。QUOTE_MINIMAL：区切り・引用符・改行を含むときだけ引用符で囲む。
        /// </summary>
        public static string Field(string value, string separator)
        {
            // An empty value is returned unquoted. With an empty separator, only quotes and line
            // breaks cause quoting.
            if (value.Length == 0) return value;
            bool needs = value.IndexOf('"') >= 0 || value.IndexOf('\r') >= 0 || value.IndexOf('\n') >= 0
                || (separator.Length > 0 && value.Contains(separator));
            // Quotes inside the value are doubled, so a"b becomes "a""b".
            return needs ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
        }

        /// <summary>
        /// 表を区切り形式（改行コードは CR+LF）に整形した文字列。どちらも StreamWriter.WriteLine と同じ出口を通る。
        /// </summary>
        public static string TextOf(System.Data.DataTable table, ExportOptions options)
        {
            // Uses the same WriteText as a file export, so the text returned here matches what a
            // file would contain.
            using (var writer = new System.IO.StringWriter(System.Globalization.CultureInfo.InvariantCulture))
            {
                WriteText(writer, table, options);
                return writer.ToString();
            }
        }

        /// <summary>
        /// 区切り形式で書く。ヘッダの後に行が無ければ、行は何も書かれない。
        /// </summary>
        public static void WriteText(System.IO.TextWriter writer, System.Data.DataTable table, ExportOptions options)
        {
            string sep = options.EffectiveSeparator;

            // Column names are quoted by the same rule as the data cells.
            if (options.WriteHeaders)
                writer.WriteLine(string.Join(sep, System.Linq.Enumerable.Select(
                    System.Linq.Enumerable.Cast<System.Data.DataColumn>(table.Columns),
                    c => Field(c.ColumnName, sep))));

            // One buffer is reused for every row, and cells are read by column position.
            var parts = new string[table.Columns.Count];
            foreach (System.Data.DataRow row in table.Rows)
            {
                for (int i = 0; i < parts.Length; i++)
                    parts[i] = Field(FormatValue(row[i]), sep);
                writer.WriteLine(string.Join(sep, parts));
            }
        }

        /// <summary>
        /// ファイルに書く。Excel の場合、<paramref name="tables"/> の一つひとつが一つのシートになる
        ///（シート名はタブ名）。テキスト系の場合は一つだけ書けて、二つ以上渡したら例外。
        /// </summary>
        public static void ExportFile(string path, System.Collections.Generic.IList<ExportTable> tables, ExportOptions options)
        {
            // A missing or empty list fails before any file is opened.
            if (tables == null || tables.Count == 0)
                throw new ExportException("書き出す結果がありません。");

            if (options.Format == ExportFormat.Excel)
            {
                // Every table is checked before the workbook is built, so an oversized table makes
                // the export fail without writing a file.
                foreach (var t in tables)
                    if (t.Table.Rows.Count > ExcelMaxRows)
                        throw new ExportException("\"" + t.Name + "\" は " + t.Table.Rows.Count.ToString("#,0")
                            + " 行あります。Excel のファイルには 1 シートあたり " + ExcelMaxRows.ToString("#,0")
                            + " 行までしか書けません。");

                using (var wb = new ClosedXML.Excel.XLWorkbook())
                {
                    // Sheet names already used in this workbook are passed to each SheetName call.
                    // Tabs "a/b" and "a?b" both clean to "a_b", so the second sheet becomes
                    // "a_b（2）".
                    var used = new System.Collections.Generic.List<string>();
                    foreach (var t in tables)
                    {
                        string sheetName = ResultNaming.SheetName(t.Name, used);
                        used.Add(sheetName);
                        WriteSheet(wb.AddWorksheet(sheetName), t.Table, options);
                    }
                    // The workbook is saved only after all sheets are filled.
                    wb.SaveAs(path);
                }
                return;
            }

            // A text format can hold one table only, so anything other than exactly one table
            // fails here.
            if (tables.Count != 1)
                throw new ExportException("テキスト形式または CSV 形式で書き出せるのは，いずれかの結果集合一つだけです。");

            // The file is overwritten, not appended to, and written as UTF-8 without a byte order
            // mark.
            using (var stream = new System.IO.StreamWriter(path, false,
                new System.Text.UTF8Encoding(false)))
                WriteText(stream, tables[0].Table, options);
        }

        /// <summary>
        /// 結果集合ごとにファイルを一つずつ書く。書いたファイルのパスを返す。
        /// </summary>
        /// <param name="folder">保存先のフォルダ</param>
        /// <param name="baseName">ドキュメント名など。ファイル名の先頭に付ける。
        /// 結果名（<see cref="ExportTable.Name"/>）がそのあとに付く。フォルダに並ぶ名前だから，同じ名前に
        /// なったときは連番を付けて，先に書いたファイルを上書きしない</param>
        public static System.Collections.Generic.List<string> ExportFolder(string folder, string baseName,
            System.Collections.Generic.IList<ExportTable> tables, ExportOptions options)
        {
            var written = new System.Collections.Generic.List<string>();
            var used = new System.Collections.Generic.HashSet<string>(
                System.StringComparer.OrdinalIgnoreCase);
            foreach (var t in tables)
            {
                // The cleaned name is the stem. Clashes, ignoring case, get a full-width counter,
                // so a second "Q_結果1" becomes "Q_結果1（2）". The set only holds names chosen in this
                // call.
                string unique = SafeFileName(baseName + "_" + t.Name);
                string name = unique;
                int suffix = 2;
                // HashSet.Add returns false when the name is already present, so the loop keeps
                // trying counters until one is free.
                while (!used.Add(name))
                    name = unique + "（" + suffix++ + "）";

                string path = System.IO.Path.Combine(folder, name + options.Extension);
                // Each Excel table goes through ExportFile on its own, so the row limit and sheet
                // naming still apply.
                if (options.Format == ExportFormat.Excel)
                {
                    // A workbook for each result set: the text writer would give an .xlsx of delimited text.
                    ExportFile(path, new[] { t }, options);
                    written.Add(path);
                    continue;
                }
                // The text formats write directly, with the same encoding and overwrite rule as
                // ExportFile.
                using (var stream = new System.IO.StreamWriter(path, false,
                    new System.Text.UTF8Encoding(false)))
                    WriteText(stream, t.Table, options);
                written.Add(path);
            }
            return written;
        }

        /// <summary>ファイル名に使えない文字を置き換える。</summary>
        public static string SafeFileName(string name)
        {
            // The platform's list of invalid file name characters is replaced with underscores.
            // After that, outer spaces and trailing dots are removed, so "abc. " becomes "abc".
            foreach (char ch in System.IO.Path.GetInvalidFileNameChars())
                name = name.Replace(ch, '_');
            name = name.Trim().TrimEnd('.');
            return name.Length > 0 ? name : "Query";
        }

        private static void WriteSheet(ClosedXML.Excel.IXLWorksheet ws, System.Data.DataTable table,
            ExportOptions options)
        {
            // Excel rows and columns are one-based. When headers are written they take row 1 and
            // data starts at row 2; otherwise data starts at row 1.
            int row = 1;
            int cols = table.Columns.Count;

            if (options.WriteHeaders)
            {
                for (int i = 0; i < cols; i++)
                {
                    var cell = ws.Cell(1, i + 1);
                    cell.Value = table.Columns[i].ColumnName;
                    StyleHeader(cell.Style, options.Style);
                }
                // The taller header row leaves room for the wrapped text that StyleHeader turns
                // on.
                ws.Row(1).Height = 35;
                row = 2;
            }

            int dataStart = row;
            foreach (System.Data.DataRow r in table.Rows)
            {
                for (int i = 0; i < cols; i++)
                    SetCell(ws.Cell(row, i + 1), r[i]);
                row++;
            }

            // Body styling is skipped when there are no data rows or no columns, because the range
            // would be empty.
            if (row > dataStart && cols > 0)
            {
                StyleBody(ws.Range(dataStart, 1, row - 1, cols).Style, options.Style);
                // Every second data row, starting with the second, gets the alternate style on top
                // of the body style. With headers, those are sheet rows 3, 5, 7 and so on.
                for (int i = dataStart + 1; i < row; i += 2)
                    StyleAlternateRow(ws.Range(i, 1, i, cols).Style, options.Style);
            }

            ApplyColumnWidth(ws, table, options, dataStart);
        }

        // 数値は double、日付はそのまま、それ以外は文字列としてセルに書く。
        private static void SetCell(ClosedXML.Excel.IXLCell cell, object value)
        {
            // A NULL value leaves the cell empty instead of writing an empty string.
            if (value == null || value is System.DBNull) return;

            // Strings, bools and DateTime values keep their own cell type. A DateTimeOffset is
            // written as its DateTime, without the offset. Bytes, Guid and TimeSpan become
            // FormatValue text. Decimals and the built-in numeric types become double, and
            // anything else becomes invariant text.
            if (value is string) cell.SetValue((string)value);
            else if (value is bool) cell.SetValue((bool)value);
            else if (value is System.DateTime) cell.SetValue((System.DateTime)value);
            else if (value is System.DateTimeOffset) cell.SetValue(((System.DateTimeOffset)value).DateTime);
            else if (value is byte[]) cell.SetValue(FormatValue(value));
            else if (value is System.Guid || value is System.TimeSpan) cell.SetValue(FormatValue(value));
            else if (value is decimal) cell.SetValue((double)(decimal)value);
            else if (value is byte || value is sbyte || value is short || value is ushort
                     || value is int || value is uint || value is long || value is ulong
                     || value is float || value is double)
                cell.SetValue(System.Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture));
            else cell.SetValue(System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        // どの行数を数えるかは，横幅を決めるために行を読みに行く負荷を決める。「すべての行」は
        // 大きな結果でワークブック全体の時間を食うので，ユーザーが切り替えられるようにしてある。
        private static void ApplyColumnWidth(ClosedXML.Excel.IXLWorksheet ws, System.Data.DataTable table,
            ExportOptions options, int dataStart)
        {
            // There is nothing to size when the table has no columns or when sizing is turned off.
            if (table.Columns.Count == 0 || options.Width == WidthMode.None)
                return;

            // last is the last sheet row to measure. With headers (dataStart 2), ByFirst10Rows and
            // 4 data rows, it is 2-1+10=11, and the clamp below cuts it to 2-1+4=5.
            int last = options.Width == WidthMode.ByHeaders
                ? (options.WriteHeaders ? 1 : 0)
                : options.Width == WidthMode.ByFirst10Rows ? dataStart - 1 + 10
                : options.Width == WidthMode.ByFirst100Rows ? dataStart - 1 + 100
                : dataStart - 1 + table.Rows.Count;
            last = System.Math.Min(last, dataStart - 1 + table.Rows.Count);
            // ByHeaders measures only the header row. Without headers, last is 0 and no width is
            // changed.
            if (options.Width == WidthMode.ByHeaders)
                last = options.WriteHeaders ? 1 : 0;
            // A value below 1 means there is no row to measure.
            if (last < 1)
                return;

            // Rows 1 to last are measured, so the header row is always included when it is
            // written.
            ws.Columns(1, table.Columns.Count).AdjustToContents(1, last);
        }

        // 見出しの体裁（Excel）。
        private static void StyleHeader(ClosedXML.Excel.IXLStyle style, ExcelStyle excelStyle)
        {
            // Font size, bold, centring and wrapping are set for every style. Only the colours and
            // borders below depend on the chosen style.
            style.Font.SetFontSize(12);
            style.Font.Bold = true;
            style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
            style.Alignment.Vertical = ClosedXML.Excel.XLAlignmentVerticalValues.Center;
            style.Alignment.WrapText = true;

            // Only Style1 gets a navy fill with a thick outline. Any other value gets the plain
            // look with a gray bottom rule.
            if (excelStyle == ExcelStyle.Style1)
            {
                style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.Navy;
                style.Font.FontColor = ClosedXML.Excel.XLColor.White;
                style.Border.OutsideBorder = ClosedXML.Excel.XLBorderStyleValues.Thick;
                style.Border.OutsideBorderColor = ClosedXML.Excel.XLColor.Black;
            }
            else
            {
                style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.White;
                style.Font.FontColor = ClosedXML.Excel.XLColor.Black;
                style.Border.BottomBorder = ClosedXML.Excel.XLBorderStyleValues.Thick;
                style.Border.BottomBorderColor = ClosedXML.Excel.XLColor.Gray;
            }
        }

        /// <summary>
        /// Applied once to the whole data range. StyleAlternateRow then paints over the fill of
        /// every second row.
        /// </summary>
        private static void StyleBody(ClosedXML.Excel.IXLStyle style, ExcelStyle excelStyle)
        {
            style.Font.Bold = false;
            style.Font.SetFontSize(10);
            style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Left;
            style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.White;

            if (excelStyle == ExcelStyle.Style1)
            {
                style.Font.FontColor = ClosedXML.Excel.XLColor.Navy;
                style.Border.OutsideBorder = ClosedXML.Excel.XLBorderStyleValues.Thin;
                style.Border.OutsideBorderColor = ClosedXML.Excel.XLColor.Black;
            }
            else
            {
                style.Font.FontColor = ClosedXML.Excel.XLColor.Black;
            }
        }

        /// <summary>
        /// Sets the same font and alignment as StyleBody. Only the fill and border differ, so
        /// alternate rows stand out by colour alone.
        /// </summary>
        private static void StyleAlternateRow(ClosedXML.Excel.IXLStyle style, ExcelStyle excelStyle)
        {
            style.Font.Bold = false;
            style.Font.SetFontSize(10);
            style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Left;

            if (excelStyle == ExcelStyle.Style1)
            {
                style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.LightSkyBlue;
                style.Font.FontColor = ClosedXML.Excel.XLColor.Navy;
                style.Border.OutsideBorder = ClosedXML.Excel.XLBorderStyleValues.Thin;
                style.Border.OutsideBorderColor = ClosedXML.Excel.XLColor.Black;
            }
            else
            {
                style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.WhiteSmoke;
                style.Font.FontColor = ClosedXML.Excel.XLColor.Black;
            }
        }
    }

    public sealed class ScriptOptionRow
    {
        public string Column { get; set; }
        public string Type { get; set; }
        public string Choice { get; set; }
        public string Specific { get; set; }
        public string Note { get; set; }
    }
}
