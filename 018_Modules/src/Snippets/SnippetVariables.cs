/*
 * Builds the map of built-in variables and converts snippets to and from XML. SnippetXml.ToElement
 * and FromElement are the core pair. ToText, FromText, ToCollectionText and FromAnyText wrap them
 * for single documents and for a <snippets> collection, with ToXmlString doing the serialising.
 * OldSnippetConverter reads textmateSnippet documents, whose values sit in text attributes. It
 * first escapes those attribute values so the document will parse, then builds a Snippet with one
 * "Any" language. Scripts go through SnippetTemplate.NormaliseNewLines both when written and when
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TalnoTo.Modules.QueryExecutor.Snippets
{
    // Built-in snippet variables ($CURRENT_YEAR, $USER, ...).
    public static class SnippetVariables
    {
        /// <summary>
        /// Uses invariant culture and fixed formats, so output does not depend on machine settings;
        /// month 3 becomes "03". Null user or machine names become empty strings.
        /// </summary>
        public static Dictionary<string, string> Basic(DateTime now, string user, string machine)
        {
            return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "CURRENT_DATE", now.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) },
                { "CURRENT_TIME", now.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) },
                { "CURRENT_DATETIME", now.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) },
                { "CURRENT_YEAR", now.Year.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                { "CURRENT_MONTH", now.Month.ToString("D2", System.Globalization.CultureInfo.InvariantCulture) },
                { "CURRENT_DATE_DAY", now.Day.ToString("D2", System.Globalization.CultureInfo.InvariantCulture) },
                { "USER", user ?? string.Empty },
                { "MACHINE", machine ?? string.Empty }
            };
        }
    }

    // Reads and writes snippets as XML documents.
    public static class SnippetXml
    {
        public const string Extension = ".snippet";
        public const string FileExtension = Extension;

        // Indented, UTF-8, with an XML declaration.
        internal static string ToXmlString(System.Xml.Linq.XElement root)
        {
            // NewLineHandling None leaves line breaks inside script CDATA untouched.
            var settings = new System.Xml.XmlWriterSettings
            {
                Indent = true,
                Encoding = new UTF8Encoding(false),
                OmitXmlDeclaration = false,
                NewLineHandling = System.Xml.NewLineHandling.None
            };
            var sb = new StringBuilder();
            // With a TextWriter target, the declared encoding follows the writer's Encoding
            // property, which a plain StringWriter reports as UTF-16; the subclass reports UTF-8
            // instead.
            using (var stringWriter = new EncodedStringWriter(sb, Encoding.UTF8))
            using (var writer = System.Xml.XmlWriter.Create(stringWriter, settings))
            {
                new System.Xml.Linq.XDocument(root).Save(writer);
            }
            // Reading the builder only after the using blocks ensures the writer has flushed.
            return sb.ToString();
        }

        // Writers need to know the encoding the document declares.
        private sealed class EncodedStringWriter : System.IO.StringWriter
        {
            private readonly Encoding _encoding;
            public EncodedStringWriter(StringBuilder sb, Encoding encoding) : base(sb, System.Globalization.CultureInfo.InvariantCulture) { _encoding = encoding; }
            public override Encoding Encoding { get { return _encoding; } }
        }
        public static System.Xml.Linq.XElement ToElement(Snippet snippet)
        {
            var root = new System.Xml.Linq.XElement("snippet",
                new System.Xml.Linq.XElement("name", snippet.Name ?? string.Empty),
                new System.Xml.Linq.XElement("shortcut", snippet.Shortcut ?? string.Empty),
                new System.Xml.Linq.XElement("description", snippet.Description ?? string.Empty),
                new System.Xml.Linq.XElement("indented", snippet.Indented ? "true" : "false"));
            // askColumns is written only when false and useWizard only when true, which matches
            // the defaults FromElement applies when they are absent.
            if (!snippet.AskColumns) root.Add(new System.Xml.Linq.XElement("askColumns", "false"));
            if (snippet.UseWizard) root.Add(new System.Xml.Linq.XElement("useWizard", "true"));
            foreach (SnippetLanguage language in snippet.Languages)
            {
                root.Add(new System.Xml.Linq.XElement("language",
                    new System.Xml.Linq.XAttribute("id", language.Id ?? string.Empty),
                    new System.Xml.Linq.XElement("script", new System.Xml.Linq.XCData(SnippetTemplate.NormaliseNewLines(language.Script)))));
            }
            return root;
        }

        public static Snippet FromElement(System.Xml.Linq.XElement root)
        {
            // The root name and every child lookup below ignore case.
            if (root == null || !string.Equals(root.Name.LocalName, "snippet", StringComparison.OrdinalIgnoreCase))
                throw new System.IO.InvalidDataException("Not a snippet document: " + (root == null ? "no root element" : root.Name.LocalName));
            // Returns the Value of the first child with the given name, or empty when there is
            // none.
            Func<string, string> text = name =>
            {
                System.Xml.Linq.XElement element = root.Elements().FirstOrDefault(e => string.Equals(e.Name.LocalName, name, StringComparison.OrdinalIgnoreCase));
                return element == null ? string.Empty : element.Value;
            };
            var snippet = new Snippet
            {
                Name = text("name"),
                Shortcut = text("shortcut"),
                Description = text("description")
            };
            bool parsed;
            // Indented and UseWizard are true only for a parseable "true" in any case. AskColumns
            // is false only for an explicit "false", so a missing or invalid value gives true.
            snippet.Indented = bool.TryParse(text("indented").Trim(), out parsed) && parsed;
            snippet.AskColumns = !bool.TryParse(text("askColumns").Trim(), out parsed) || parsed;
            snippet.UseWizard = bool.TryParse(text("useWizard").Trim(), out parsed) && parsed;
            foreach (System.Xml.Linq.XElement language in root.Elements().Where(e => string.Equals(e.Name.LocalName, "language", StringComparison.OrdinalIgnoreCase)))
            {
                System.Xml.Linq.XAttribute id = language.Attributes().FirstOrDefault(a => string.Equals(a.Name.LocalName, "id", StringComparison.OrdinalIgnoreCase));
                System.Xml.Linq.XElement script = language.Elements().FirstOrDefault(e => string.Equals(e.Name.LocalName, "script", StringComparison.OrdinalIgnoreCase));
                // A language element lacking either an id attribute or a script child is skipped.
                if (id != null && script != null)
                    snippet.Languages.Add(new SnippetLanguage { Id = id.Value, Script = SnippetTemplate.NormaliseNewLines(script.Value) });
            }
            return snippet;
        }

        public static string ToText(Snippet snippet)
        {
            return ToXmlString(ToElement(snippet));
        }

        public static Snippet FromText(string xml)
        {
            // Malformed XML throws from XDocument.Parse; a root other than snippet throws
            // InvalidDataException.
            return FromElement(System.Xml.Linq.XDocument.Parse(xml).Root);
        }

        public static string ToCollectionText(IEnumerable<Snippet> snippets)
        {
            var root = new System.Xml.Linq.XElement("snippets");
            foreach (Snippet snippet in snippets) root.Add(ToElement(snippet));
            return ToXmlString(root);
        }

        public static List<Snippet> FromAnyText(string xml)
        {
            System.Xml.Linq.XElement root = System.Xml.Linq.XDocument.Parse(xml).Root;
            var result = new List<Snippet>();
            if (root == null) return result;
            // A snippets root yields one snippet per snippet child, ignoring other children, so an
            // empty collection gives an empty list. Any other root is read as a single snippet.
            if (string.Equals(root.Name.LocalName, "snippets", StringComparison.OrdinalIgnoreCase))
            {
                foreach (System.Xml.Linq.XElement element in root.Elements().Where(e => string.Equals(e.Name.LocalName, "snippet", StringComparison.OrdinalIgnoreCase)))
                    result.Add(FromElement(element));
            }
            else
                result.Add(FromElement(root));
            return result;
        }
    }

    // Reads the older single-script snippet format.
    public static class OldSnippetConverter
    {
        public static Snippet Convert(string snpText)
        {
            // Escaping comes first because template values may hold raw & or <, which would stop
            // the parse.
            System.Xml.Linq.XDocument document = System.Xml.Linq.XDocument.Parse(NormalisePlaceholders(snpText));
            System.Xml.Linq.XElement root = document.Root;
            if (root == null || !string.Equals(root.Name.LocalName, "textmateSnippet", StringComparison.OrdinalIgnoreCase))
                throw new System.IO.InvalidDataException("This does not look like a Snippet .\u00A0snippets file.");
            Func<string, string> text = name =>
            {
                System.Xml.Linq.XElement element = root.Elements().FirstOrDefault(e => string.Equals(e.Name.LocalName, name, StringComparison.OrdinalIgnoreCase));
                // Values are read from each element's text attribute, not from its content.
                System.Xml.Linq.XAttribute attribute = element == null ? null : element.Attribute("text");
                return attribute == null ? string.Empty : attribute.Value;
            };
            bool indented;
            var snippet = new Snippet
            {
                Name = text("name").Trim(),
                Shortcut = text("shortcut").Trim(),
                Description = text("description").Trim(),
                Indented = bool.TryParse(text("indented"), out indented) && indented
            };
            string script = text("template");
            // A missing or empty template is rejected rather than producing an empty snippet.
            if (script.Length == 0) throw new System.IO.InvalidDataException("The snippet has no template.");
            snippet.Languages.Add(new SnippetLanguage { Id = "Any", Script = SnippetTemplate.NormaliseNewLines(script) });
            return snippet;
        }

        internal static string NormalisePlaceholders(string text)
        {
            // Each text="..." value, up to the first quote followed by > or />, is escaped: & that
            // does not begin an entity reference becomes &amp;, and < becomes &lt;. For example,
            // text="a & b<c"/> becomes text="a &amp; b&lt;c"/>. Since . stops at a line break, a
            // value that spans lines is not matched.
            return System.Text.RegularExpressions.Regex.Replace(text, @"(text=\"")(.*?)(\""/?>)", m => m.Groups[1].Value
                + System.Text.RegularExpressions.Regex.Replace(m.Groups[2].Value, @"&(?!#?\w+;)", "&amp;").Replace("<", "&lt;").Replace("]]>", "]]&gt;").Replace("\u00A0", "&amp;") + m.Groups[3].Value);
        }

        public static Snippet ConvertFile(string path)
        {
            // The file is always read as UTF-8.
            return Convert(System.IO.File.ReadAllText(path, Encoding.UTF8));
        }
    }
}
