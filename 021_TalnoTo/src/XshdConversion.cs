using System;
using System.Collections.Generic;
using System.Drawing;

namespace TalnoTo.Editor
{
    /// <summary>
    /// The result of converting a syntax highlighting definition into an editor theme and word lists.
    /// </summary>
    public sealed class XshdConversion
    {
        /// <summary>
        /// Both fields are set by the conversion; either may stay null.
        /// </summary>
        private EditorTheme _theme;
        private string _notATheme;

        /// <summary>The converted theme.</summary>
        public EditorTheme Theme { get { return _theme; } set { _theme = value; } }

        /// <summary>Set when the input was not a colour scheme.</summary>
        public string NotATheme { get { return _notATheme; } set { _notATheme = value; } }

        /// <summary>
        /// The collections are created once and never replaced, so callers fill them in place.
        /// </summary>
        public List<string> Unmapped { get { return _unmapped; } }
        public Dictionary<string, List<string>> Words { get { return _words; } }
        public List<KeyValuePair<string, string>> ExtraWords { get { return _extraWords; } }
        public Dictionary<string, Color> OldGroupColors { get { return _oldGroupColors; } }

        private readonly List<string> _unmapped = new List<string>();
        /// <summary>
        /// Group names match regardless of case, so differently cased names share one word list.
        /// </summary>
        private readonly Dictionary<string, List<string>> _words
            = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        private readonly List<KeyValuePair<string, string>> _extraWords = new List<KeyValuePair<string, string>>();
        private readonly Dictionary<string, Color> _oldGroupColors
            = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase);
    }
}
