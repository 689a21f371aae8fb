/*
 * Turns a ReportInput into indented JSON limited to MaxBytes UTF-8 bytes. The exception type,
 * scrubbed message and method-name frames are gathered once, for the outer exception and up to
 * four inner ones. A short signature hash is taken from the type and the top frames. BuildRoot
 * checks or clamps the context fields and assembles the object. BuildReport reserializes it,
 * cutting one more part per round until it fits, and otherwise falls back to a minimal JSON
 * holding only the signature.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalnoTo.Mcp;
using App.Strings;
using App.Ui;

namespace TalnoTo.App.Reporting
{
    public static class ReportBuilder
    {
        /// <summary>Aeussere Obergrenze des Berichts (UTF-8-Bytes).</summary>
        public const int MaxBytes = 65536;
        /// <summary>Obergrenzen fuer den Log-Auszug.</summary>
        public const int MaxLogLines = 100;
        public const int MaxLogBytes = 20480;
        /// <summary>Schema-Version des Berichts.</summary>
        public const int SchemaVersion = 1;

        /// <summary>
        /// Lines that don't match are dropped. The 'ts' and 'message' groups and two groups named
        /// in StringTable become each entry's fields.
        /// </summary>
        private static readonly Regex LogLineRx = new Regex(StringTable.CachedString896(), RegexOptions.CultureInvariant);

        /// <summary>
        /// Uses McpScrubber.Scrub as the first scrubbing step for every free text, log lines
        /// included.
        /// </summary>
        public static ReportResult Build(ReportInput input)
        {
            return BuildReport(input, s => McpScrubber.Scrub(s));
        }

        internal static ReportResult BuildReport(ReportInput input, Func<string, string> scrub)
        {
            // A null Context is replaced by an empty one, so each context field falls back to
            // BuildRoot's default handling.
            if (input == null) throw new ArgumentNullException("input");
            ReportContext ctx = input.Context ?? new ReportContext();
            var extra = ctx.SensitiveTexts;
            string excType = null;
            var frames = new List<string>();
            if (input.Exception != null)
            {
                excType = input.Exception.GetType().FullName;
                frames = TopFrames(input.Exception, 40);
            }
            // Without an exception the hashed material is 'none' plus an empty frame list, so all
            // such reports share one signature.
            string signature = ComputeSignature(excType, frames);

            JObject excObj = null;
            if (input.Exception != null)
            {
                excObj = new JObject();
                excObj["type"] = TextRedactor.Truncate(excType, 200);
                excObj["message"] = TextRedactor.ScrubMessage(excType, input.Exception.Message, extra, scrub);
                excObj["frames"] = new JArray(frames);
                var inner = new JArray();
                Exception ex = input.Exception.InnerException;
                // Follows at most four inner exceptions, each with its own scrubbed message and up
                // to 12 frames.
                for (int depth = 0; ex != null && depth < 4; depth++, ex = ex.InnerException)
                {
                    string innerType = ex.GetType().FullName;
                    var io = new JObject();
                    io["type"] = TextRedactor.Truncate(innerType, 200);
                    io["message"] = TextRedactor.ScrubMessage(innerType, ex.Message, extra, scrub);
                    io["frames"] = new JArray(TopFrames(ex, 12));
                    inner.Add(io);
                }
                excObj["inner"] = inner;
            }

            // A blank note ends up omitted either way, because BuildRoot writes messageBody only
            // when it is non-empty.
            string note = input.Kind == ReportKind.Feedback && string.IsNullOrWhiteSpace(input.Note)
                ? null : TextRedactor.ScrubShortText(input.Note, extra, scrub, 2000);
            string email = TextRedactor.ValidateEmail(input.Email);
            JArray logArr = input.LogLines == null ? null : BuildLogLines(input.LogLines, extra, scrub);

            bool shortened = false;
            // Round 0 serializes the full report, and each oversized round applies the cut for its
            // number, so the cuts build up on excObj, note and logArr. Round 6 comes after all six
            // cuts and returns what it produces, swapping in the minimal JSON if the result is
            // still too large.
            for (int round = 0; ; round++)
            {
                JObject root = BuildRoot(input.Kind, ctx, excObj, signature, note, email, logArr, extra, scrub);
                string json = JsonConvert.SerializeObject(root, Formatting.Indented);
                int bytes = Encoding.UTF8.GetByteCount(json);
                if (bytes <= MaxBytes || round >= 6)
                {
                    if (bytes > MaxBytes)
                    {
                        // Notfall-Bericht: Signatur plus Verweis.
                        json = "{\"schemaVersion\":1,\"signature\":\"" + signature + "\",\"messageBody\":\"Bericht gekürzt (B2_DEVELOPER_TERMS Anhang B: Vorlage)\"}";
                        bytes = Encoding.UTF8.GetByteCount(json);
                        shortened = true;
                    }
                    return new ReportResult { Json = json, Signature = signature, Bytes = bytes, Shortened = shortened };
                }
                shortened = true;
                switch (round)
                {
                    case 0: logArr = null; break;
                    case 1: if (excObj != null) excObj["inner"] = new JArray(); break;
                    // Frames are only ever shortened, never refilled: 40 become 12 here and 4 in
                    // round 5.
                    case 2: if (excObj != null) excObj["frames"] = new JArray(((JArray) excObj["frames"]).Take(12)); break;
                    case 3: if (excObj != null) excObj["message"] = TextRedactor.Truncate((string) excObj["message"], 120); break;
                    case 4: note = TextRedactor.Truncate(note ?? string.Empty, 400); break;
                    case 5: note = null; if (excObj != null) excObj["frames"] = new JArray(((JArray) excObj["frames"]).Take(4)); break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the root from scratch on each call, so only the passed excObj, note and logArr
        /// carry earlier cuts. Each context value written is checked or clamped first. Versions
        /// must match AppVersionRx, and the install ID must parse as a GUID other than Guid.Empty.
        /// GUIDs are rewritten in hyphenated D form. DPI is clamped to 0..1000, so 1440 becomes
        /// 1000, and monitors to 0..16.
        /// </summary>
        private static JObject BuildRoot(ReportKind kind, ReportContext ctx, JObject excObj, string signature,
            string note, string email, JArray logArr, IList<string> extra, Func<string, string> scrub)
        {
            var root = new JObject();
            root["schemaVersion"] = 1;
            root["kind"] = kind.ToString().ToLowerInvariant();
            root["product"] = "renlefen";
            root["appVersion"] = (ctx.AppVersion != null && AppVersionRx.IsMatch(ctx.AppVersion.Trim()))
                ? ctx.AppVersion.Trim() : "unknown";
            Guid buildId;
            root["buildId"] = Guid.TryParse(ctx.BuildId ?? string.Empty, out buildId) ? buildId.ToString("D") : null;
            Guid installId;
            root["installId"] = (Guid.TryParse(ctx.InstallId ?? string.Empty, out installId) && installId != Guid.Empty)
                ? installId.ToString("D") : null;
            root["windows"] = NormalizeToken(ctx.Windows);
            root["framework"] = NormalizeToken(ctx.Framework);
            root["dpi"] = Math.Max(0, Math.Min(1000, ctx.Dpi));
            root["monitors"] = Math.Max(0, Math.Min(16, ctx.Monitors));
            root["locale"] = (ctx.Locale != null && LocaleRx.IsMatch(ctx.Locale.Trim())) ? ctx.Locale.Trim() : null;
            var kinds = new JArray();
            if (ctx.EngineKinds != null)
                foreach (string engineKind in ctx.EngineKinds.Select(ReportBuilder.ClassifyEngine).Where(s => s != null).Distinct().OrderBy(s => s, StringComparer.Ordinal))
                    kinds.Add(engineKind);
            root["engineKinds"] = kinds;
            var modules = new JArray();
            if (ctx.Modules != null)
                foreach (ReportModule m in ctx.Modules.Where(x => x != null && x.Id != null && ModuleIdRx.IsMatch(x.Id.Trim())).Take(40))
                    modules.Add(new JObject { { "id", m.Id.Trim() }, { "version", (m.Version != null && AppVersionRx.IsMatch(m.Version.Trim())) ? m.Version.Trim() : "unknown" } });
            root["modules"] = modules;
            if (excObj != null) root["exception"] = excObj;
            root["signature"] = signature;
            if (!string.IsNullOrEmpty(note)) root["messageBody"] = note;
            if (email != null) root["contactEmail"] = email;
            if (logArr != null) root["logLines"] = logArr;
            return root;
        }

        /// <summary>
        /// Returns the list's own spelling for a match after trimming that ignores case, or null,
        /// which the caller filters out.
        /// </summary>
        private static string ClassifyEngine(string kind)
        {
            string t = (kind ?? string.Empty).Trim();
            return KnownEngineKinds.FirstOrDefault(k => string.Equals(k, t, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Blank input gives null. A trimmed value that matches TokenRx or is longer than 80
        /// characters becomes 'unknown', e.g. '6.2' becomes 'unknown', while a value starting with
        /// a letter is kept.
        /// </summary>
        private static string NormalizeToken(string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return null;
            string t = s.Trim();
            if (TokenRx.IsMatch(t) || t.Length > 80) return "unknown";
            return t;
        }

        private static readonly string[] KnownEngineKinds = new[]
        {
            StringTable.CachedString888(), StringTable.StringEntry490(), StringTable.CachedString889(),
            StringTable.CachedString890(), StringTable.CachedString891(), StringTable.StringEntry496()
        };
        private static readonly Regex AppVersionRx = new Regex(@"^[0-9][0-9A-Za-z+.\-]{0,24}$", RegexOptions.CultureInvariant);
        /// <summary>
        /// IDs are 3 to 64 characters: a lowercase letter, then lowercase letters, digits or dots.
        /// </summary>
        private static readonly Regex ModuleIdRx = new Regex(@"^[a-z][0-9a-z.]{2,63}$", RegexOptions.CultureInvariant);
        private static readonly Regex TokenRx = new Regex(@"^[0-9][0-9A-Za-z.\-]{0,24}$", RegexOptions.CultureInvariant);
        /// <summary>
        /// Accepts a two- or three-letter language code with an optional two-to-four-letter suffix,
        /// such as 'de' or 'de-DE'.
        /// </summary>
        private static readonly Regex LocaleRx = new Regex(@"^[a-z]{2,3}(-[A-Za-z]{2,4})?$", RegexOptions.CultureInvariant);

        /// <summary>Top-Frames: bis <paramref name="max"/> Bezeichner (Typ.Methode), ohne Pfade.</summary>
        private static List<string> TopFrames(Exception ex, int max)
        {
            // The stack trace is read without file data, so only 'Namespace.Type.Method' names are
            // kept, each capped at 200 characters. Frames with no method are skipped. A failure
            // during the walk ends it and returns the names gathered so far.
            var result = new List<string>();
            try
            {
                var st = new System.Diagnostics.StackTrace(ex, false);
                System.Diagnostics.StackFrame[] frames = st.GetFrames();
                if (frames == null) return result;
                for (int i = 0; i < frames.Length; i++)
                {
                    System.Reflection.MethodBase mb = frames[i].GetMethod();
                    if (mb == null) continue;
                    Type declaring = mb.DeclaringType;
                    result.Add(TextRedactor.Truncate((declaring == null ? string.Empty : declaring.FullName + ".") + mb.Name, 200));
                    if (result.Count >= max) break;
                }
            }
            catch { /* bleibt leer */ }
            return result;
        }

        /// <summary>
        /// Only the exception type and the top three frames feed the hash, so crashes that differ
        /// deeper in the stack share a signature. The first 8 bytes of the SHA-256 digest become 16
        /// lowercase hex characters. frames must not be null, or Take throws.
        /// </summary>
        internal static string ComputeSignature(string excType, IList<string> frames)
        {
            string material = (excType ?? "none") + "\n" + string.Join("\n", frames.Take(3));
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(material));
                var sb = new StringBuilder();
                for (int i = 0; i < 8; i++) sb.Append(hash[i].ToString("x2", CultureInfo.InvariantCulture));
                return sb.ToString();
            }
        }

        /// <summary>
        /// Empty and non-matching lines are skipped. Each entry counts as its compact JSON plus 2
        /// bytes. The walk stops at the first entry that would exceed MaxLogBytes, even if older,
        /// shorter lines would still fit. The kept entries are then reversed back to oldest-first
        /// order.
        /// </summary>
        private static JArray BuildLogLines(IList<string> lines, IList<string> extra, Func<string, string> scrub)
        {
            // Neueste Zeilen bevorzugen: von hinten nach vorn bis zum Zeilen-/Byte-Budget.
            var kept = new List<JObject>();
            int bytes = 0;
            for (int i = lines.Count - 1; i >= 0 && kept.Count < MaxLogLines; i--)
            {
                string raw = lines[i];
                if (string.IsNullOrEmpty(raw)) continue;
                Match m = LogLineRx.Match(raw.Trim());
                if (!m.Success) continue;
                var o = new JObject();
                o["ts"] = m.Groups["ts"].Value;
                o[StringTable.CachedString886()] = m.Groups[StringTable.CachedString886()].Value;
                o[StringTable.CachedString887()] = m.Groups[StringTable.CachedString887()].Value;
                o["message"] = TextRedactor.ScrubText(m.Groups["message"].Value, extra, scrub, 300);
                int size = Encoding.UTF8.GetByteCount(o.ToString(Formatting.None)) + 2;
                if (bytes + size > MaxLogBytes) break;
                bytes += size;
                kept.Add(o);
            }
            kept.Reverse();
            return new JArray(kept);
        }
    }
}
