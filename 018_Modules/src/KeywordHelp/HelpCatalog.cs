/*
 * Turns a keyword-help JSON document into a HelpFile of HelpEntry records, checks those records
 * against content rules, and decides whether an entry applies to the connected server.
 * HelpFile.Parse never throws for bad input: it records each fault as a text line in Problems and
 * keeps any entry it could build. HelpValidator.Check starts from those parse problems and adds
 * rule failures for the file and every entry. HelpAvailability.Check is separate from parsing and
 * validation: it compares an entry's sinceVersion and compatLevel with a server banner and a
 * session COMPATIBLE value. Its result is Unknown when neither comparison has both sides.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace TalnoTo.Modules.QueryExecutor.KeywordHelp
{
    /// <summary>
    /// One documentation entry.
    /// </summary>
    public sealed class HelpEntry
    {
        /// <summary>
        /// Copied from the file-level dialect by the parser, so every entry of one file carries the
        /// same value.
        /// </summary>
        public string Dialect { get; set; }
        public string Word { get; set; }
        public string Context { get; set; }
        public string Kind { get; set; }
        public string Category { get; set; }
        /// <summary>
        /// Display text for the first release; Check uses it in the message and falls back to
        /// SinceVersion when it is blank.
        /// </summary>
        public string Since { get; set; }
        /// <summary>
        /// Dotted release number such as "21" or "12.2", compared numerically with the server
        /// version in HelpAvailability.Check.
        /// </summary>
        public string SinceVersion { get; set; }
        /// <summary>
        /// Minimum numeric COMPATIBLE setting; null when the entry sets none, and then no
        /// compatibility test runs.
        /// </summary>
        public int? CompatLevel { get; set; }
        public string Until { get; set; }
        public string Deprecated { get; set; }
        public string Platform { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Created in the constructor and filled by the parser, so it is never null.
        /// </summary>
        public List<string> Syntax { get; private set; }
        public List<HelpParameter> Parameters { get; private set; }
        public string Returns { get; set; }
        public List<string> Notes { get; private set; }
        public HelpExample Example { get; set; }
        public List<string> SeeAlso { get; private set; }
        public List<string> Sources { get; private set; }

        /// <summary>
        /// Compared without regard to case, unlike the exact kind check in HelpValidator; drives
        /// the rule that a function needs syntax.
        /// </summary>
        public bool IsFunction
        {
            get { return string.Equals(Kind, "sql-function",
                  StringComparison.OrdinalIgnoreCase); }
        }

        public HelpEntry()
        {
            Syntax = new List<string>();
            Parameters = new List<HelpParameter>();
            Notes = new List<string>();
            SeeAlso = new List<string>();
            Sources = new List<string>();
        }

        /// <summary>Kinds an entry may declare.</summary>
        public static readonly string[] Kinds = new string[]
        {
            "statement", "sql-function", "clause", "predicate",
            "pseudo-column", "dictionary-view", "quote"
        };

        /// <summary>
        /// Builds the (word, context) identity used to catch duplicates: word trimmed and
        /// upper-cased, context trimmed and lower-cased. For example, " sum " with "Analytic" gives
        /// "SUM, analytic", and a null context gives "SUM, ".
        /// </summary>
        public static string KeyOf(string word, string context)
        {
            return (word ?? string.Empty).Trim().ToUpperInvariant()
                 + ", "
                 + (context ?? string.Empty).Trim().ToLowerInvariant();
        }
    }

    /// <summary>
    /// Result of Parse: file-level fields, the entries that could be built, and problem texts in
    /// the order they were found.
    /// </summary>
    public sealed class HelpFile
    {
        public string Dialect { get; set; }
        /// <summary>
        /// Stays 0 when the key is missing or not an integer; the validator then reports it as not
        /// 1.
        /// </summary>
        public int SchemaVersion { get; set; }
        /// <summary>
        /// Set only from a JSON boolean; anything else leaves it false without a problem.
        /// </summary>
        public bool Pilot { get; set; }
        public List<HelpEntry> Entries { get; private set; }
        public List<string> Problems { get; private set; }

        public HelpFile()
        {
            Entries = new List<HelpEntry>();
            Problems = new List<string>();
        }

        /// <summary>Parse a keyword help .json document. Malformed entries are
        /// reported in Problems, not thrown — one bad row must not
        /// silence the whole file.</summary>
        public static HelpFile Parse(string json)
        {
            HelpFile f = new HelpFile();
            object root;
            try
            {
                // The serializer yields Dictionary<string, object> for JSON objects, arrays as
                // enumerables, and integers that fit as int, which is what the type tests below
                // rely on.
                System.Web.Script.Serialization.JavaScriptSerializer ser =
                    new System.Web.Script.Serialization.JavaScriptSerializer();
                // Lifts the serializer's default length cap; a document nested deeper than 64
                // levels throws and lands in the catch below.
                ser.MaxJsonLength = int.MaxValue;
                ser.RecursionLimit = 64;
                root = ser.DeserializeObject(json);
            }
            catch (Exception ex)
            {
                // A document that does not deserialize yields a file with no entries and a null
                // dialect; the exception text becomes the only problem.
                f.Problems.Add("json: " + ex.Message);
                return f;
            }
            Dictionary<string, object> top = root
                as Dictionary<string, object>;
            if (top == null)
            {
                f.Problems.Add("top-level value is not an object");
                return f;
            }
            // Read before the entries loop because ParseEntry stamps this value onto every entry.
            f.Dialect = ReadString(top, "dialect", f.Problems, "file");
            object sv;
            if (top.TryGetValue("schemaVersion", out sv) && sv is int)
                f.SchemaVersion = (int)sv;
            else
                f.Problems.Add("schemaVersion missing or not an integer");
            object pilot;
            if (top.TryGetValue("pilot", out pilot)
                && pilot is bool) f.Pilot = (bool)pilot;
            object entries;
            System.Collections.IEnumerable list =
                top.TryGetValue("entries", out entries)
                    ? entries as System.Collections.IEnumerable : null;
            // A string also implements IEnumerable, so it has to be rejected explicitly or its
            // characters would be walked as rows.
            if (list == null || entries is string)
            {
                f.Problems.Add("entries missing or not an array");
                return f;
            }
            // A one-based position that counts every row, including non-objects, so labels like
            // "entries[3" point at the real position in the array.
            int n = 0;
            foreach (object raw in list)
            {
                n++;
                Dictionary<string, object> row = raw
                    as Dictionary<string, object>;
                if (row == null)
                {
                    f.Problems.Add("entries[" + n + "] is not an object");
                    continue;
                }
                f.Entries.Add(ParseEntry(row, f.Dialect,
                    "entries[" + n, f.Problems));
            }
            return f;
        }

        /// <summary>
        /// Builds one entry from a JSON object and appends its faults to problems. Optional fields
        /// (context, category, since, returns, parameter type and text, example result, server,
        /// date, reason) pass a null problem list, so a wrong-typed value there becomes null
        /// without a report.
        /// </summary>
        private static HelpEntry ParseEntry(
            Dictionary<string, object> o, string dialect,
            string where, List<string> problems)
        {
            HelpEntry e = new HelpEntry();
            e.Dialect = dialect;
            e.Word = ReadString(o, "word", problems, where);
            // After a word is known, later problems are labelled by the word rather than by array
            // position.
            if (!string.IsNullOrEmpty(e.Word)) where = e.Word;
            e.Context = ReadString(o, "context", null, where);
            e.Kind = ReadString(o, "kind", problems, where);
            e.Category = ReadString(o, "category", null, where);
            e.Since = ReadString(o, "since", null, where);
            e.SinceVersion = ReadString(o, "sinceVersion", problems, where);
            e.Until = ReadString(o, "until", problems, where);
            e.Deprecated = ReadString(o, "deprecated", problems, where);
            e.Platform = ReadString(o, "platform", problems, where);
            object cl;
            // JSON null counts as absent; any other non-int value, such as a fraction, is reported
            // and leaves CompatLevel null.
            if (o.TryGetValue("compatLevel", out cl) && cl != null)
            {
                if (cl is int) e.CompatLevel = (int)cl;
                else problems.Add(where + ": compatLevel is not an integer");
            }
            e.Summary = ReadString(o, "summary", problems, where);
            e.Description = ReadString(o, "description", problems, where);
            e.Returns = ReadString(o, "returns", null, where);
            ReadArray(o, "syntax", e.Syntax, problems, where);
            ReadArray(o, "notes", e.Notes, problems, where);
            ReadArray(o, "seeAlso", e.SeeAlso, problems, where);
            ReadArray(o, "sources", e.Sources, problems, where);
            object ps;
            if (o.TryGetValue("parameters", out ps) && ps != null)
            {
                System.Collections.IEnumerable pl = ps
                    as System.Collections.IEnumerable;
                // Same string guard as the top-level entries check. A non-object item is reported
                // and skipped, and the remaining parameters are still read.
                if (pl == null || ps is string)
                    problems.Add(where + ": parameters is not an array");
                else
                    foreach (object pr in pl)
                    {
                        Dictionary<string, object> po = pr
                            as Dictionary<string, object>;
                        if (po == null)
                        {
                            problems.Add(where + ": parameter is not an object");
                            continue;
                        }
                        HelpParameter p = new HelpParameter();
                        p.Name = ReadString(po, "name", problems, where + ".parameters");
                        p.Type = ReadString(po, "type", null, where);
                        p.Text = ReadString(po, "text", null, where);
                        object op;
                        // Optional is true only for a JSON true; a missing key or a non-boolean
                        // value gives false.
                        p.Optional = po.TryGetValue("optional", out op)
                            && op is bool && (bool)op;
                        e.Parameters.Add(p);
                    }
            }
            object ex;
            Dictionary<string, object> exo = o.TryGetValue("example", out ex)
                ? ex as Dictionary<string, object> : null;
            // The entry is still returned and added with Example null, so the validator sees it
            // and rejects it.
            if (exo == null)
            {
                problems.Add(where + ": example missing");
                return e;
            }
            e.Example = new HelpExample();
            e.Example.Sql = ReadString(exo, "sql", problems, where + ".example");
            e.Example.Result = ReadString(exo, "result", null, where);
            object vo;
            Dictionary<string, object> obs = exo.TryGetValue("verified", out vo)
                ? vo as Dictionary<string, object> : null;
            // Without the verified block, Status stays null, which the validator later rejects as
            // an unknown status.
            if (obs == null)
                problems.Add(where + ": example.verified missing — "
                    + "an example without a verification record is a guess");
            else
            {
                e.Example.Status = ReadString(obs, "status", problems, where + ".example");
                e.Example.Server = ReadString(obs, "server", null, where);
                e.Example.Date = ReadString(obs, "date", null, where);
                e.Example.Reason = ReadString(obs, "reason", null, where);
            }
            return e;
        }

        /// <summary>
        /// Returns null for a missing key or JSON null without reporting it. A non-string value
        /// also returns null and is reported only when a problem list is given.
        /// </summary>
        private static string ReadString(Dictionary<string, object> o, string key,
            List<string> problems, string where)
        {
            object v;
            if (!o.TryGetValue(key, out v) || v == null) return null;
            string s = v as string;
            if (s == null && problems != null)
                problems.Add(where + ": " + key + " is not a string");
            return s;
        }

        /// <summary>
        /// Appends string items to dst in order. A non-string item is reported and skipped on its
        /// own, so one bad item does not drop the rest.
        /// </summary>
        private static void ReadArray(Dictionary<string, object> o, string key,
            List<string> dst, List<string> problems, string where)
        {
            object v;
            if (!o.TryGetValue(key, out v) || v == null) return;
            System.Collections.IEnumerable l = v as System.Collections.IEnumerable;
            if (l == null || v is string)
                { problems.Add(where + ": " + key + " is not an array"); return; }
            foreach (object x in l)
            {
                string s = x as string;
                if (s == null) problems.Add(where + ": " + key + " has a non-string item");
                else dst.Add(s);
            }
        }
    }

    //===================================================================
    /// <summary>
    /// Availability of an entry against the server actually connected.
    /// </summary>
    public sealed class HelpAvailability
    {
        /// <summary>
        /// Unknown unless Check could compare at least one requirement with a known server value.
        /// </summary>
        public AvailabilityState State { get; private set; }
        /// <summary>Shown when State is NotAvailable; null otherwise.</summary>
        public string Message { get; private set; }

        /// <summary>
        /// Accepts only a whole (trimmed) dotted number: "12.2" and " 19 " match, "12c" and "v19"
        /// do not.
        /// </summary>
        static readonly System.Text.RegularExpressions.Regex VersionTextPattern =
            new System.Text.RegularExpressions.Regex(
                @"^\s*(\d+(\.\d+)*)\s*$",
                System.Text.RegularExpressions.RegexOptions.Compiled);
        /// <summary>
        /// Unanchored, so it finds the first dotted number anywhere in a banner.
        /// </summary>
        static readonly System.Text.RegularExpressions.Regex NumberPattern =
            new System.Text.RegularExpressions.Regex(@"\d+(\.\d+)*",
                System.Text.RegularExpressions.RegexOptions.Compiled);

        /// <summary>
        /// Shared instance returned whenever nothing can be decided; its Message is null.
        /// </summary>
        public static readonly HelpAvailability NoClaim =
            new HelpAvailability { State = AvailabilityState.Unknown };

        public static bool IsVersionText(string text)
        {
            return text != null && VersionTextPattern.IsMatch(text.Trim());
        }

        /// <summary>
        /// Extracts the first dotted number from a banner. For "Oracle Database 19c Enterprise
        /// Edition Release 19.0.0.0.0", the text is cut at "Release", the match is "19.0.0.0.0",
        /// and parts become [19, 0, 0, 0, 0]. A blank banner, or one with no digits, returns false.
        /// </summary>
        public static bool TryParseServerVersion(string text, out int[] parts)
        {
            parts = null;
            if (string.IsNullOrWhiteSpace(text)) return false;
            string t = text.Trim();
            // The banner takes the first release number after "Release";
            // taking the first number of the string would return the "11"
            // of "Oracle Database 11g" rather than "11.2.0.4.0".
            int rel = t.IndexOf("Release", StringComparison.Ordinal);
            // The cut happens only when the case-sensitive "Release" appears and "Oracle" appears
            // in any case; otherwise the first number of the whole string is used.
            if (rel >= 0 && t.IndexOf("Oracle", StringComparison.OrdinalIgnoreCase) >= 0)
                t = t.Substring(rel + 6);
            System.Text.RegularExpressions.Match m = NumberPattern.Match(t);
            if (!m.Success) return false;
            return TryParseRelease(m.Value, out parts);
        }

        /// <summary>
        /// Splits on dots and parses each piece as a plain invariant integer. NumberStyles.None
        /// rejects signs and spaces, so an empty piece (as in "12..1"), a sign, or an overflowing
        /// piece makes the whole parse fail.
        /// </summary>
        static bool TryParseRelease(string rel, out int[] parts)
        {
            parts = null;
            string[] pieces = rel.Trim().Split('.');
            List<int> numbers = new List<int>();
            foreach (string p in pieces)
            {
                int n;
                if (!int.TryParse(p, NumberStyles.None,
                    CultureInfo.InvariantCulture, out n)) return false;
                numbers.Add(n);
            }
            parts = numbers.ToArray();
            return parts.Length > 0;
        }

        /// <summary>
        /// Compares piece by piece and treats missing trailing pieces as 0, so [12, 2] equals [12,
        /// 2, 0, 0]. [11, 2, 0, 4] against [12, 1] returns -1 at the first piece. The result is
        /// always -1, 0 or 1.
        /// </summary>
        public static int Compare(int[] a, int[] b)
        {
            int n = Math.Max(a.Length, b.Length);
            for (int i = 0; i < n; i++)
            {
                int x = i < a.Length ? a[i] : 0;
                int y = i < b.Length ? b[i] : 0;
                if (x != y) return x < y ? -1 : 1;
            }
            return 0;
        }

        /// <param name="serverVersion">the server banner, e.g. "Oracle
        /// Database 23ai Free Release 23.3.0.0.0 - Any Version"; may be
        /// blank when no connection is active.</param>
        /// <param name="compatLevel">numeric COMPATIBLE, or null.</param>
        public static HelpAvailability Check(HelpEntry e,
            string serverVersion, int? compatLevel)
        {
            // A null entry gets NoClaim rather than an exception.
            if (e == null) return NoClaim;

            List<string> blockers = new List<string>();
            // Becomes true when either test below has both of its inputs, so a verdict is given
            // only when something was actually compared.
            bool decided = false;

            int[] since;
            int[] server;
            // The version test runs only when the entry's sinceVersion is a clean release number
            // and the banner yields a number. For example, since [21] against server [19, 0, 0, 0,
            // 0] compares as -1 and adds "requires 21c+, server is 19.0.0.0.0" when Since is
            // "21c".
            if (IsVersionText(e.SinceVersion)
                && TryParseRelease(e.SinceVersion, out since)
                && TryParseServerVersion(serverVersion, out server))
            {
                decided = true;
                if (Compare(server, since) < 0)
                    blockers.Add("requires "
                        + (string.IsNullOrWhiteSpace(e.Since) ? e.SinceVersion : e.Since)
                        + "+, server is "
                        + string.Join(".", Array.ConvertAll(server,
                            delegate (int v) { return v.ToString(
                                CultureInfo.InvariantCulture); })));
            }

            // For example, entry 122 with session 121 adds "COMPATIBLE 122 required, session is
            // 121"; session 122 or higher passes.
            if (e.CompatLevel.HasValue && compatLevel.HasValue)
            {
                decided = true;
                if (compatLevel.Value < e.CompatLevel.Value)
                    blockers.Add("COMPATIBLE " + e.CompatLevel.Value
                        + " required, session is " + compatLevel.Value);
            }

            if (!decided) return NoClaim;
            if (blockers.Count == 0)
                return new HelpAvailability
                    { State = AvailabilityState.Available };
            // Both failures can appear, joined by "; " after "Not available: ".
            return new HelpAvailability
            {
                State = AvailabilityState.NotAvailable,
                Message = "Not available: " + string.Join("; ", blockers)
            };
        }
    }

    //===================================================================
    public static class HelpValidator
    {
        /// <summary>Problems with the entries themselves. seeAlsoAllowed
        /// holds words that are legitimately not entries.</summary>
        public static List<string> Check(HelpFile file,
            IEnumerable<string> seeAlsoAllowed)
        {
            // Copies the parse problems into a new list, so the returned list can be changed
            // without touching file.Problems.
            List<string> problems = new List<string>(file.Problems);

            if (string.IsNullOrWhiteSpace(file.Dialect))
                problems.Add("file: dialect is missing");
            if (file.SchemaVersion != 1)
                problems.Add("file: schemaVersion must be 1 (got " + file.SchemaVersion + ")");

            // Allowed words are trimmed and upper-cased, the same normal form used for seeAlso
            // targets and entry words.
            HashSet<string> allowed = new HashSet<string>(
                seeAlsoAllowed == null
                    ? new string[0]
                    : System.Linq.Enumerable.Select(seeAlsoAllowed,
                        delegate (string s) { return s.Trim().ToUpperInvariant(); }));
            // Collects every non-blank entry word regardless of context, so a seeAlso link
            // resolves if any entry has that word.
            HashSet<string> words = new HashSet<string>(
                System.Linq.Enumerable.Select(
                    System.Linq.Enumerable.Where(file.Entries,
                        delegate (HelpEntry e) { return !string.IsNullOrWhiteSpace(e.Word); }),
                    delegate (HelpEntry e) { return e.Word.Trim().ToUpperInvariant(); }));
            // Holds KeyOf values, so the same word may appear once per distinct context.
            HashSet<string> seen = new HashSet<string>();

            foreach (HelpEntry e in file.Entries)
            {
                // Label such as "NVL [sql]", or the word alone when there is no context.
                string where = string.IsNullOrWhiteSpace(e.Word) ? "(no word)"
                    : e.Word + (string.IsNullOrEmpty(e.Context) ? ""
                        : " [" + e.Context + "]");

                if (string.IsNullOrWhiteSpace(e.Word))
                    problems.Add(where + ": word is missing");
                else
                {
                    if (!seen.Add(HelpEntry.KeyOf(e.Word, e.Context)))
                        problems.Add(where + ": duplicate (word,context) — "
                            + "the engine cannot tell the two docs apart");
                    // The comparison is exact and case-sensitive against Kinds, so "Statement" is
                    // rejected even though IsFunction ignores case.
                    if (e.Kind == null || !System.Linq.Enumerable.Contains(HelpEntry.Kinds, e.Kind))
                        problems.Add(where + ": kind must be one of "
                            + string.Join(", ", HelpEntry.Kinds) + ", got '"
                            + e.Kind + "'");
                    if (string.IsNullOrWhiteSpace(e.Summary))
                        problems.Add(where + ": summary is missing");
                    if (string.IsNullOrWhiteSpace(e.Description))
                        problems.Add(where + ": description is missing");
                    // A sinceVersion like "12c" is reported here; HelpAvailability.Check would
                    // otherwise skip the version test for it without saying so.
                    if (!string.IsNullOrWhiteSpace(e.SinceVersion)
                        && !HelpAvailability.IsVersionText(e.SinceVersion))
                        problems.Add(where + ": sinceVersion is not a release number: '"
                            + e.SinceVersion + "'");
                    if (!string.IsNullOrWhiteSpace(e.SinceVersion)
                        && string.IsNullOrWhiteSpace(e.Since))
                        problems.Add(where + ": sinceVersion without since");
                    // The range 80..200 is inclusive at both ends.
                    if (e.CompatLevel.HasValue
                        && (e.CompatLevel < 80 || e.CompatLevel > 200))
                        problems.Add(where + ": compatLevel out of range 80..200 (got "
                            + e.CompatLevel.Value + ")");
                    if (e.IsFunction && e.Syntax.Count == 0)
                        problems.Add(where + ": a function must have syntax");
                    foreach (HelpParameter p in e.Parameters)
                        if (string.IsNullOrWhiteSpace(p.Name))
                            problems.Add(where + ": a parameter has no name");
                    if (e.Sources.Count == 0)
                        problems.Add(where + ": no sources recorded");
                    // Each source must begin with "sources/" or "version/", in any case.
                    foreach (string s in e.Sources)
                        if (!s.StartsWith("sources/", StringComparison.OrdinalIgnoreCase)
                            && !s.StartsWith("version/", StringComparison.OrdinalIgnoreCase))
                            problems.Add(where + ": source is not source-controlled: " + s);
                    foreach (string s in e.SeeAlso)
                    {
                        // Trimmed and upper-cased to match the normalized word and allowed sets;
                        // an item that is blank after trimming is reported and not looked up.
                        string t = s.Trim().ToUpperInvariant();
                        if (t.Length == 0) { problems.Add(where + ": empty seeAlso item"); continue; }
                        if (!words.Contains(t) && !allowed.Contains(t))
                            problems.Add(where + ": seeAlso '" + s
                                + "' is neither an entry nor in seeAlsoAllowed — "
                                + "a link would go nowhere");
                    }
                    // A missing example ends the checks for this entry, since the example checks
                    // after it need it.
                    if (e.Example == null)
                    { problems.Add(where + ": example missing"); continue; }
                    if (string.IsNullOrWhiteSpace(e.Example.Sql))
                        problems.Add(where + ": example.sql is empty");
                    string st = e.Example.Status;
                    // The comparison is exact and case-sensitive; a null status from a missing
                    // verified block also fails here, and the remaining checks for the entry are
                    // skipped.
                    if (st != "verified" && st != "deprecated" && st != "invalid")
                    { problems.Add(where + ": example.verified.status is not "
                        + "verified/deprecated/invalid: '" + st + "'"); continue; }
                    // A "deprecated" status has no further requirement; "verified" needs both
                    // server and date, and "invalid" needs a reason.
                    if (st == "verified"
                        && (string.IsNullOrWhiteSpace(e.Example.Server)
                            || string.IsNullOrWhiteSpace(e.Example.Date)))
                    {
                        problems.Add(where + ": a verified example needs "
                            + "both server and date");
                        continue;
                    }
                    if (st == "invalid"
                        && string.IsNullOrWhiteSpace(e.Example.Reason))
                        problems.Add(where + ": an invalid example needs a reason");
                }
            }
            // Problems appear in the order found: parse problems first, then file-level checks,
            // then each entry in file order.
            return problems;
        }
    }
}
