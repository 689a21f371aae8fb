using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ClosedXML.Excel;
using TalnoTo.History;

namespace TalnoTo.Modules.QueryHistoric
{
    /// <summary>A result set to export. Open() opens the saved set when the write begins.</summary>
    public sealed class SavedExportSet
    {
        public string Name { get; set; }
        /// <summary>
        /// Called only when that set's write begins, so one reader is open at a time and a failed
        /// open still runs the caller's cleanup.
        /// </summary>
        public Func<ResultSetReader> Open { get; set; }
    }

    public sealed class SavedExportException : Exception
    {
        public SavedExportException(string message) : base(message) { }
    }

    /// <summary>
    /// Writes a saved result set as a single delimited file (comma or pipe) or as an
    /// Excel workbook with one sheet per result. Values are written row by row from the reader.
    /// Dates are written ISO so the output imports cleanly anywhere.
    /// </summary>
    public static class SavedResultWriter
    {
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        public const int ExcelMaxRows = 1048575;     // header + data

        public static int ProgressEvery = 1000;
        public static bool IncludeHeader = true;
        /// <summary>Receives the rows written so far.</summary>
        public static Action<long> ProgressHook;

        public static string Extension(SavedExportFormat format)
        {
            switch (format)
            {
                case SavedExportFormat.Csv: return ".csv";
                case SavedExportFormat.Excel: return ".xlsx";
                // Pipe output has no extension of its own and gets ".txt".
                default: return ".txt";
            }
        }

        public static string Separator(SavedExportFormat format)
        {
            // Every format other than Pipe uses a comma, Excel included.
            return format == SavedExportFormat.Pipe ? "|" : ",";   // Csv (and Excel as a fallback)
        }

        public static string FormatValue(object value)
        {
            // Null and DBNull both become empty text, so a delimited file cannot tell them apart.
            if (value == null || value is DBNull) return string.Empty;
            if (value is string) return (string)value;
            // Invariant culture keeps dates and numbers the same on every machine. For example, a
            // decimal is always written as 1.5, never 1,5.
            if (value is DateTime) return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
            if (value is DateTimeOffset) return ((DateTimeOffset)value).ToString("yyyy-MM-dd HH:mm:ss.fffzzz", CultureInfo.InvariantCulture);
            if (value is TimeSpan) return ((TimeSpan)value).ToString("c", CultureInfo.InvariantCulture);
            // Bytes become hex with no dashes. For example, { 0x0A, 0xFF } is written as "0x0AFF".
            if (value is byte[]) return "0x" + BitConverter.ToString((byte[])value).Replace("-", string.Empty);
            if (value is bool) return (bool)value ? "true" : "false";
            var formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture)
                                       : value.ToString();
        }

        /// <summary>Quotes the value when it contains the separator, a quote, or a line break
        /// (RFC 4180 text qualifier, with quotes inside doubled).</summary>
        public static string Field(string value, string separator)
        {
            // Empty values are never quoted, so an empty field is just two adjacent separators.
            if (value.Length == 0) return value;
            // The length test matters: Contains("") is always true and would quote every value.
            bool needs = value.IndexOf('"') >= 0 || value.IndexOf('\r') >= 0 || value.IndexOf('\n') >= 0
                      || (separator.Length > 0 && value.Contains(separator));
            // Inner quotes are doubled. For example, the value a"b,c becomes "a""b,c".
            return needs ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
        }

        public static string SafeFileName(string name)
        {
            // The ?? makes a null name behave like an empty one.
            foreach (char invalidChar in Path.GetInvalidFileNameChars()) name = (name ?? string.Empty).Replace(invalidChar, '_');
            // ':' and '/' are replaced as well, because the invalid-character list depends on the
            // platform. A trailing dot is dropped because Windows strips it from file names.
            name = (name ?? string.Empty).Replace(':', '_').Replace('/', '_').Trim().TrimEnd('.');
            // If a name has nothing left after cleaning, it becomes "Grid".
            return name.Length == 0 ? "Grid" : name;
        }

        /// <summary>Excel sheet name: the characters Excel rejects in sheet names replaced by '_',
        /// at most 31 characters, unique case-insensitively in the workbook.</summary>
        public static string SheetName(string name, IEnumerable<string> taken)
        {
            var sb = new StringBuilder();
            string n = name ?? string.Empty;
            for (int i = 0; i < n.Length; i++)
            {
                char c = n[i];
                sb.Append("[]:*?/\\".IndexOf(c) >= 0 ? '_' : c);
            }
            // Apostrophes are stripped from both ends, because Excel rejects a sheet name that
            // starts or ends with one.
            string sheet = sb.ToString().Trim().Trim('\'');
            if (sheet.Length == 0) sheet = "Grid";
            if (sheet.Length > 31) sheet = sheet.Substring(0, 31);

            // A null taken list counts as empty. Comparison ignores case, as Excel does for sheet
            // names.
            var used = new HashSet<string>(taken ?? new string[0], StringComparer.OrdinalIgnoreCase);
            if (!used.Contains(sheet)) return sheet;
            // This loop always ends, because only a finite number of names are taken.
            for (int i = 2; ; i++)
            {
                string suffix = " (" + i.ToString(CultureInfo.InvariantCulture) + ")";
                // The base is cut so the suffix still fits in 31 characters. For example, a
                // 31-character name plus " (2)" keeps its first 27 characters.
                string candidate = (sheet.Length + suffix.Length > 31 ? sheet.Substring(0, 31 - suffix.Length) : sheet)
                                 + suffix;
                if (!used.Contains(candidate)) return candidate;
            }
        }

        /// <summary>Builds the file name for result <paramref name="number"/>, keeping the script and
        /// the result name so the file can be matched back to its script and grid. Trimmed to 120
        /// characters so the extension and a collision suffix still fit.</summary>
        public static string ResultFileName(string scriptName, int number, string resultName)
        {
            // For example, ("Daily", 3, "Orders") gives "Daily-3-Orders".
            string name = SafeFileName(scriptName) + "-" + number.ToString(CultureInfo.InvariantCulture)
                        + "-" + SafeFileName(resultName);
            // After cutting, trailing dots and spaces are trimmed again so the cut cannot leave a
            // name that Windows would alter.
            return name.Length <= 120 ? name : name.Substring(0, 120).TrimEnd('.', ' ');
        }

        /// <summary>Writes the reader's rows as delimited text (CSV/pipe). Returns rows written.</summary>
        public static long WriteText(TextWriter writer, ResultSetReader reader, SavedExportFormat format,
            CancellationToken cancel, Action<long> progress)
        {
            string separator = Separator(format);
            if (IncludeHeader)
                writer.WriteLine(string.Join(separator, reader.ColumnNames.Select(n => Field(n ?? string.Empty, separator))));

            // Every row must hold at least as many values as there are column names.
            var fields = new string[reader.ColumnNames.Count];
            long rows = 0;
            foreach (object[] row in reader.ReadRows())
            {
                for (int i = 0; i < fields.Length; i++) fields[i] = Field(FormatValue(row[i]), separator);
                writer.WriteLine(string.Join(separator, fields));
                rows++;
                // ProgressEvery must be positive, because zero makes the modulo throw.
                if (rows % ProgressEvery == 0) ReportProgress(rows, cancel, progress);
            }
            // The final report delivers the exact total and still checks for cancellation when
            // there are no rows.
            ReportProgress(rows, cancel, progress);
            return rows;
        }

        private static void ReportProgress(long wroteSoFar, CancellationToken cancel, Action<long> progress)
        {
            // Cancellation is checked both before and after the callbacks, so a cancel raised
            // inside a callback stops the write at once.
            cancel.ThrowIfCancellationRequested();
            if (progress != null) progress(wroteSoFar);
            // The static hook is copied to a local so it cannot become null between the test and
            // the call.
            Action<long> hook = ProgressHook;
            if (hook != null) hook(wroteSoFar);
            cancel.ThrowIfCancellationRequested();
        }

        /// <summary>Writes one set to <paramref name="path"/> as comma- or pipe-delimited text.
        /// Returns rows written.</summary>
        public static long ExportText(string path, SavedExportSet set, SavedExportFormat format,
            CancellationToken cancel, Action<long> progress)
        {
            try
            {
                // The file is overwritten and written as UTF-8 without a BOM. It is created before
                // Open runs, so a failing Open leaves an empty file for the catch to delete.
                using (var writer = new StreamWriter(path, false, new UTF8Encoding(false)))
                    return WriteText(writer, set.Open(), format, cancel, progress);
            }
            catch (Exception)
            {
                DeleteQuietly(path);   // no half-written file masquerading as the result
                throw;
            }
        }

        /// <summary>
        /// Writes each set to its own delimited file in
        /// <paramref name="folder"/>, named with <see cref="ResultFileName"/>. Returns the files
        /// written; on failure deletes whichever it already wrote, so no partial folder is left behind.
        /// </summary>
        public static List<string> ExportFolder(string folder, string scriptName, IList<SavedExportSet> sets,
            SavedExportFormat format, CancellationToken cancel, Action<long> progress)
        {
            var written = new List<string>();
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            long total = 0;
            try
            {
                for (int i = 0; i < sets.Count; i++)
                {
                    // The extension is added after uniquing, so two grids whose file-name prefixes
                    // collide cannot both overwrite the same file.
                    string baseName = ResultFileName(scriptName, i + 1, sets[i].Name);
                    string unique = baseName;
                    // Add returns false for a name already used, so a collision gets " (2)", then
                    // " (3)", and so on. This can happen once names are cut to 120 characters. The
                    // check ignores case, matching Windows file names.
                    for (int suffix = 2; !used.Add(unique); suffix++)
                        unique = baseName + " (" + suffix + ")";
                    string path = Path.Combine(folder, unique + Extension(format));
                    // Each set captures its own offset, so progress stays cumulative. A lambda
                    // reading total directly would see its later value.
                    long offset = total;
                    // The path is recorded before writing so that the catch removes it too.
                    written.Add(path);
                    total += ExportText(path, sets[i], format, cancel, progress == null ? (Action<long>)null
                                                                                        : n => progress(offset + n));
                }
            }
            catch (Exception)
            {
                foreach (string path in written) DeleteQuietly(path);
                throw;
            }
            return written;
        }

        /// <summary>
        /// Writes the sets as worksheets of one workbook at <paramref name="path"/>: bold header
        /// with a border, zebra rows, adjusted columns. Returns rows written. Throws if a set exceeds
        /// <see cref="ExcelMaxRows"/> rows.
        /// </summary>
        public static long ExportWorkbook(string path, IList<SavedExportSet> sets,
            CancellationToken cancel, Action<long> progress)
        {
            // An empty or null list is rejected before any file is touched.
            if (sets == null || sets.Count == 0) throw new SavedExportException("There are no results to export.");
            try
            {
                long total = 0;
                using (var workbook = new XLWorkbook())
                {
                    var usedSheetNames = new List<string>();
                    foreach (SavedExportSet set in sets)
                    {
                        ResultSetReader reader = set.Open();
                        // The row limit is checked before any row of this set is written.
                        if (reader.RowCount > ExcelMaxRows)
                            throw new SavedExportException("\"" + set.Name + "' holds " + reader.RowCount.ToString("N0")
                                + " rows, more than an Excel worksheet can contain (" + ExcelMaxRows.ToString("N0")
                                + "). Export it to a delimited file instead, pick another export option, or narrow the rows.");

                        string sheetName = SheetName(set.Name, usedSheetNames);
                        usedSheetNames.Add(sheetName);
                        long offset = total;
                        total += WriteSheet(workbook.AddWorksheet(sheetName), reader, cancel,
                            progress == null ? (Action<long>)null : n => progress(offset + n));
                    }
                    // Nothing is on disk until SaveAs, so a cancel after the last sheet must stop
                    // here.
                    cancel.ThrowIfCancellationRequested();
                    workbook.SaveAs(path);
                }
                return total;
            }
            catch (Exception)
            {
                DeleteQuietly(path);   // a cancel or a read error must not leave a workbook without every sheet
                throw;
            }
        }

        /// <summary>Fills one worksheet from the reader, headers included, with
        /// styling (bold framed header, zebra rows, adjusted widths).</summary>
        private static long WriteSheet(IXLWorksheet ws, ResultSetReader reader, CancellationToken cancel,
            Action<long> progress)
        {
            int columns = reader.ColumnNames.Count;
            bool header = IncludeHeader;
            // Data rows are 1-based and start below the header when one is written.
            int firstDataRow = header ? 2 : 1;

            for (int c = 0; header && c < columns; c++)
            {
                IXLCell cell = ws.Cell(1, c + 1);
                cell.Value = reader.ColumnNames[c] ?? string.Empty;
                cell.Style.Font.SetFontSize(12);
                cell.Style.Font.SetBold(true);
                cell.Style.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Center);
                cell.Style.Alignment.SetVertical(XLAlignmentVerticalValues.Center);
                cell.Style.Alignment.SetWrapText(true);
                cell.Style.Fill.SetBackgroundColor(XLColor.White);
                cell.Style.Font.SetFontColor(XLColor.Black);
                cell.Style.Border.SetBottomBorder(XLBorderStyleValues.Thick);
                cell.Style.Border.SetBottomBorderColor(XLColor.Gray);
            }
            if (header) ws.Row(1).Height = 35;

            int row = firstDataRow;
            long count = 0;
            foreach (object[] values in reader.ReadRows())
            {
                for (int c = 0; c < columns; c++) WriteCell(ws.Cell(row, c + 1), values[c]);
                row++;
                count++;
                if (count % ProgressEvery == 0) ReportProgress(count, cancel, progress);
            }
            ReportProgress(count, cancel, progress);

            // Styles are set once on the whole data range rather than per cell. This is skipped
            // when there are no rows or columns, because the range would be inverted.
            if (row > firstDataRow && columns > 0)
            {
                IXLStyle data = ws.Range(firstDataRow, 1, row - 1, columns).Style;
                data.Font.SetBold(false);
                data.Font.SetFontSize(10);
                data.Alignment.SetHorizontal(XLAlignmentHorizontalValues.Left);
                data.Fill.SetBackgroundColor(XLColor.White);
                data.Font.SetFontColor(XLColor.Black);
                // With a header, rows 3, 5, 7 and so on are shaded.
                for (int r = firstDataRow + 1; r < row; r += 2)   // zebra — every second row
                    ws.Range(r, 1, r, columns).Style.Fill.SetBackgroundColor(XLColor.WhiteSmoke);
            }
            if (columns > 0)
                ws.Columns(1, columns).AdjustToContents(1, 1);
            return count;
        }

        /// <summary>Native typing so Excel can sort and sum numeric columns and date columns; bytes,
        /// GUIDs, and time spans go through FormatValue.</summary>
        private static void WriteCell(IXLCell cell, object value)
        {
            // A null or DBNull value leaves the cell empty.
            if (value == null || value is DBNull) return;          // blank
            if (value is string) cell.SetValue((string)value);
            else if (value is bool) cell.SetValue((bool)value);
            else if (value is DateTime) cell.SetValue((DateTime)value);
            else if (value is DateTimeOffset) cell.SetValue(((DateTimeOffset)value).DateTime);
            else if (value is byte[] || value is Guid || value is TimeSpan) cell.SetValue(FormatValue(value));
            else if (value is decimal) cell.SetValue((double)(decimal)value);
            else if (value is byte || value is sbyte || value is short || value is ushort || value is int
                 || value is uint || value is long || value is ulong || value is float || value is double)
                cell.SetValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            else cell.SetValue(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        private static void DeleteQuietly(string path)
        {
            // Errors are swallowed so that cleanup never replaces the exception being rethrown.
            try { if (File.Exists(path)) File.Delete(path); }
            catch (Exception) { /* nothing to do about it, best effort */ }
        }
    }
}
