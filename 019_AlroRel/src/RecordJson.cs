/*
 * Turns one history record, stored as UTF-8 JSON bytes, into a HistoryRecord by walking tokens
 * with a JsonTextReader rather than a serializer. Read decodes the bytes into a per-thread char
 * buffer and feeds it through a per-thread CharsReader. Each top-level property goes to a small
 * coercing helper (Str, Num, Bool, Date, List) or to a nested object reader for statements,
 * errors, saved sets and store references. Mistyped values fall back to null, 0, false,
 * DateTime.MinValue or an empty list, and unknown properties are skipped. The reader's token
 * buffers come from the shared CharPool.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace TalnoTo.History
{
    internal static class RecordJson
    {
        /// <summary>
        /// Per-thread decode buffer that is reused across calls, so threads never share it. It only
        /// grows and is never shrunk.
        /// </summary>
        [ThreadStatic] private static char[] _chars;
        /// <summary>
        /// Per-thread reader over _chars, re-pointed by Set on each call.
        /// </summary>
        [ThreadStatic] private static CharsReader _source;

        public static HistoryRecord Read(byte[] utf8, int offset, int count)
        {
            var chars = _chars;
            // UTF-8 never decodes to more chars than it has bytes, so count chars is always
            // enough. The 8192 floor saves small records from repeated regrowth.
            if (chars == null || chars.Length < count) _chars = chars = new char[Math.Max(count, 8192)];
            var len = Encoding.UTF8.GetChars(utf8, offset, count, chars, 0);

            var source = _source ?? (_source = new CharsReader());
            source.Set(chars, len);
            // CloseInput is false so disposing the JSON reader leaves the shared CharsReader open
            // for the next call on this thread.
            using (var r = new JsonTextReader(source) { ArrayPool = CharPool.Instance, CloseInput = false })
            {
                // Dates stay as raw strings so Date can parse them itself with RoundtripKind.
                r.DateParseHandling = DateParseHandling.None;
                r.FloatParseHandling = FloatParseHandling.Double;

                if (!r.Read() || r.TokenType != JsonToken.StartObject) throw new JsonReaderException("a record is a JSON object");

                var rec = new HistoryRecord();
                // The loop ends on the first token that is not a property name, normally the
                // object's EndObject. Properties may arrive in any order, and a repeated name
                // overwrites the earlier value.
                while (r.Read() && r.TokenType == JsonToken.PropertyName)
                {
                    var name = (string)r.Value;
                    // Moves onto the value's first token, which is what each helper expects.
                    r.Read();
                    switch (name)
                    {
                        case "id": rec.Id = Str(r); break;
                        case "schema": rec.Schema = (int)Num(r); break;
                        case "savedUtc": rec.SavedUtc = Date(r); break;
                        case "appVersion": rec.AppVersion = Str(r); break;
                        case "moduleVersion": rec.ModuleVersion = Str(r); break;
                        case "pc": rec.Pc = Str(r); break;
                        case "user": rec.User = Str(r); break;
                        case "projectId": rec.ProjectId = Str(r); break;
                        case "projectName": rec.ProjectName = Str(r); break;
                        case "connectionId": rec.ConnectionId = Str(r); break;
                        case "connectionName": rec.ConnectionName = Str(r); break;
                        case "selectionPath": rec.SelectionPath = Str(r); break;
                        case "engine": rec.Engine = Str(r); break;
                        case "environment": rec.Environment = Str(r); break;
                        case "server": rec.Server = Str(r); break;
                        case "database": rec.Database = Str(r); break;
                        case "tab": rec.Tab = Str(r); break;
                        case "scriptFile": rec.ScriptFile = Str(r); break;
                        // A missing runBy keeps the HistoryRecord default, but an explicit null or
                        // an object or array value becomes "user".
                        case "runBy": rec.RunBy = Str(r) ?? "user"; break;
                        case "startUtc": rec.StartUtc = Date(r); break;
                        case "endUtc": rec.EndUtc = Date(r); break;
                        case "durationMs": rec.DurationMs = (long)Num(r); break;
                        case "status": rec.Status = Str(r); break;
                        case "success": rec.Success = Bool(r); break;
                        case "recordsRead": rec.RecordsRead = (long)Num(r); break;
                        case "recordsAffected": rec.RecordsAffected = (long)Num(r); break;
                        case "gridCount": rec.GridCount = (int)Num(r); break;
                        case "statementCount": rec.StatementCount = (int)Num(r); break;
                        case "sql": rec.Sql = Str(r); break;
                        case "sqlHash": rec.SqlHash = Str(r); break;
                        case "statements": rec.Statements = List(r, Statement); break;
                        case "errors": rec.Errors = List(r, Error); break;
                        case "sets": rec.Sets = List(r, Set); break;
                        case "note": rec.Note = Str(r); break;
                        case "tags": rec.Tags = List(r, rr => Str(rr)); break;
                        case "starred": rec.Starred = Bool(r); break;
                        // Skip passes over a whole nested object or array, keeping the reader
                        // aligned for the next property.
                        default: r.Skip(); break;
                    }
                }
                return rec;
            }
        }

        private static string Str(JsonTextReader r)
        {
            if (r.TokenType == JsonToken.Null) return null;
            if (r.TokenType == JsonToken.String) return (string)r.Value;
            // Other scalars are rendered invariantly, e.g. 42 gives "42" and true gives "True". An
            // object or array has a null Value, so it yields an empty string.
            var s = Convert.ToString(r.Value, CultureInfo.InvariantCulture);
            if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray) r.Skip();
            return s;
        }

        private static double Num(JsonTextReader r)
        {
            // Integers and floats both come back as double, and callers truncate by casting, so
            // 3.9 stored in gridCount becomes 3.
            if (r.TokenType == JsonToken.Integer || r.TokenType == JsonToken.Float)
                return Convert.ToDouble(r.Value, CultureInfo.InvariantCulture);
            // Object or array values are skipped so the caller's next Read lands on the following
            // property.
            if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray) r.Skip();
            return 0;
        }

        private static bool Bool(JsonTextReader r)
        {
            if (r.TokenType == JsonToken.Boolean) return (bool)r.Value;
            if (r.TokenType == JsonToken.StartObject || r.TokenType == JsonToken.StartArray) r.Skip();
            return false;
        }

        private static DateTime Date(JsonTextReader r)
        {
            var s = r.TokenType == JsonToken.String ? (string)r.Value : null;
            // Non-string values and unparseable strings both yield DateTime.MinValue.
            // RoundtripKind keeps a trailing Z as Utc and an offset as Local.
            return s != null && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var d) ? d : DateTime.MinValue;
        }

        private static List<T> List<T>(JsonTextReader r, Func<JsonTextReader, T> item)
        {
            var list = new List<T>();
            // A non-array value gives an empty list rather than null, so callers can enumerate the
            // result without a null check.
            if (r.TokenType != JsonToken.StartArray)
            {
                if (r.TokenType == JsonToken.StartObject) r.Skip();
                return list;
            }
            while (r.Read() && r.TokenType != JsonToken.EndArray) list.Add(item(r));
            return list;
        }

        /// <summary>
        /// Expects the reader on StartObject and returns with it on the matching EndObject. Error
        /// and Set follow the same contract.
        /// </summary>
        private static StatementInfo Statement(JsonTextReader r)
        {
            var s = new StatementInfo();
            while (r.Read() && r.TokenType == JsonToken.PropertyName)
            {
                var name = (string)r.Value;
                r.Read();
                switch (name)
                {
                    case "n": s.N = (int)Num(r); break;
                    case "firstLine": s.FirstLine = (int)Num(r); break;
                    case "lineCount": s.LineCount = (int)Num(r); break;
                    case "durationMs": s.DurationMs = (long)Num(r); break;
                    case "rows": s.Rows = (long)Num(r); break;
                    case "affected": s.Affected = (long)Num(r); break;
                    case "ok": s.Ok = Bool(r); break;
                    case "error": s.Error = Str(r); break;
                    case "errorLine": s.ErrorLine = (int)Num(r); break;
                    default: r.Skip(); break;
                }
            }
            return s;
        }

        private static ErrorEntry Error(JsonTextReader r)
        {
            var e = new ErrorEntry();
            while (r.Read() && r.TokenType == JsonToken.PropertyName)
            {
                var name = (string)r.Value;
                r.Read();
                switch (name)
                {
                    case "line": e.Line = (int)Num(r); break;
                    case "message": e.Message = Str(r); break;
                    default: r.Skip(); break;
                }
            }
            return e;
        }

        private static SavedSetInfo Set(JsonTextReader r)
        {
            var s = new SavedSetInfo();
            while (r.Read() && r.TokenType == JsonToken.PropertyName)
            {
                var name = (string)r.Value;
                r.Read();
                switch (name)
                {
                    case "index": s.Index = (int)Num(r); break;
                    case "name": s.Name = Str(r); break;
                    case "rows": s.Rows = (long)Num(r); break;
                    case "capped": s.Capped = Bool(r); break;
                    case "columns": s.Columns = List(r, rr => Str(rr)); break;
                    case "types": s.Types = List(r, rr => Str(rr)); break;
                    // The store reference is a nested object, and anything that is not an object
                    // leaves Data null.
                    case "data": s.Data = Store(r); break;
                    default: r.Skip(); break;
                }
            }
            return s;
        }

        private static StoreRef Store(JsonTextReader r)
        {
            // Returns null without advancing when the value is not an object.
            if (r.TokenType != JsonToken.StartObject) return null;
            var s = new StoreRef();
            while (r.Read() && r.TokenType == JsonToken.PropertyName)
            {
                var name = (string)r.Value;
                r.Read();
                switch (name)
                {
                    case "store": s.Store = (int)Num(r); break;
                    case "offset": s.Offset = (long)Num(r); break;
                    case "length": s.Length = (int)Num(r); break;
                    default: r.Skip(); break;
                }
            }
            return s;
        }

        /// <summary>
        /// Serves characters from an already decoded array, so JsonTextReader can read a char[]
        /// slice without copying it into a string first.
        /// </summary>
        private sealed class CharsReader : TextReader
        {
            private char[] _a;
            private int _pos, _len;
            /// <summary>
            /// Resets the position, which is what makes one instance reusable per record.
            /// </summary>
            public void Set(char[] a, int len) { _a = a; _len = len; _pos = 0; }
            public override int Read(char[] buffer, int index, int count)
            {
                // Copies up to count chars from the remaining span. With _len 10, _pos 6 and count
                // 1024, n is 4; once the span is exhausted it returns 0, which signals end of
                // input.
                var n = Math.Min(count, _len - _pos);
                if (n <= 0) return 0;
                // BlockCopy works in bytes, so char positions and counts are doubled; the example
                // above moves 8 bytes.
                Buffer.BlockCopy(_a, _pos * 2, buffer, index * 2, n * 2);
                _pos += n;
                return n;
            }
            public override int Read() => _pos < _len ? _a[_pos++] : -1;
            public override int Peek() => _pos < _len ? _a[_pos] : -1;
        }

        /// <summary>
        /// Shared pool for JsonTextReader's internal buffers, which lets parses on different
        /// threads draw from one concurrent bag.
        /// </summary>
        private sealed class CharPool : IArrayPool<char>
        {
            public static readonly CharPool Instance = new CharPool();
            private readonly System.Collections.Concurrent.ConcurrentBag<char[]> _free = new System.Collections.Concurrent.ConcurrentBag<char[]>();

            public char[] Rent(int minimumLength)
            {
                // Pooled arrays shorter than minimumLength are taken out and dropped, not
                // returned, so the bag drifts toward larger arrays.
                while (_free.TryTake(out var a))
                    if (a.Length >= minimumLength) return a;

                // New arrays have at least 4096 chars, so small requests still get a buffer worth
                // pooling.
                return new char[Math.Max(minimumLength, 4096)];
            }

            public void Return(char[] array)
            {
                // Arrays over 65536 chars, or any array once 64 are held, are left to the garbage
                // collector, which caps the memory the pool retains.
                if (array == null || array.Length > 65536 || _free.Count >= 64) return;
                _free.Add(array);
            }
        }
    }
}
