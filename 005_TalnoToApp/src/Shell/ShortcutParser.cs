/*
 * Converts between text shortcuts and WinForms Keys values and defines the types used when key
 * presses are matched to bindings. TryParse reads one combination of modifier names joined by plus
 * signs with exactly one key. TryParseChord accepts one or two such combinations separated by a
 * comma. Format does the reverse, naming modifiers first and then the key, with the Display table
 * supplying names for punctuation keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using App.Strings;

namespace TalnoTo.App.Shell
{
	public static class ShortcutParser
	{
		/// <summary>
		/// Any part that fails to parse rejects the whole chord and leaves sequence null, so a
		/// trailing comma fails because its empty part does.
		/// </summary>
		public static bool TryParseChord(string text, out Keys[] sequence)
		{
			sequence = null;
			if (string.IsNullOrWhiteSpace(text))
			{
				return false;
			}
			string[] parts = text.Split(new char[] { ',' });
			if (parts.Length > 2)
			{
				return false;
			}
			List<Keys> list = new List<Keys>();
			foreach (string part in parts)
			{
				Keys keys;
				if (!ShortcutParser.TryParse(part, out keys))
				{
					return false;
				}
				list.Add(keys);
			}
			sequence = list.ToArray();
			return true;
		}

		public static string Format(IEnumerable<Keys> sequence)
		{
			return string.Join(StringTable.Text247(), sequence.Select(new Func<Keys, string>(ShortcutParser.Format)));
		}

		/// <summary>
		/// Modifiers are always listed in the order Control, Alt, Shift. The key code is masked out
		/// with Keys.KeyCode and named through Display, then by digit, Return, or the enum name.
		/// Example: Keys.Control | Keys.D5 gives the Control name, the joiner, then "5".
		/// </summary>
		public static string Format(Keys keys)
		{
			List<string> parts = new List<string>();
			if ((keys & Keys.Control) == Keys.Control)
			{
				parts.Add(StringTable.CachedString1035());
			}
			if ((keys & Keys.Alt) == Keys.Alt)
			{
				parts.Add(StringTable.CachedString1036());
			}
			if ((keys & Keys.Shift) == Keys.Shift)
			{
				parts.Add(StringTable.CachedString1037());
			}
			Keys code = keys & Keys.KeyCode;
			string name = null;
			// The loop does not stop early, so if two names mapped to the same key the later one
			// would win.
			foreach (KeyValuePair<string, Keys> pair in ShortcutParser.Display)
			{
				if (pair.Value == code)
				{
					name = pair.Key;
				}
			}
			if (name == null)
			{
				if ((int)code >= (int)Keys.D0 && (int)code <= (int)Keys.D9)
				{
					name = ((int)code - (int)Keys.D0).ToString();
				}
				else if (code == Keys.Return)
				{
					name = StringTable.CachedString1038();
				}
				else
				{
					name = code.ToString();
				}
			}
			parts.Add(name);
			return string.Join(StringTable.CachedString1039(), parts);
		}

		/// <summary>
		/// Empty segments, such as two plus signs in a row, fail. Modifiers may repeat or appear in
		/// any position, but a second non-modifier key fails, and so does text made only of
		/// modifiers.
		/// </summary>
		public static bool TryParse(string text, out Keys keys)
		{
			keys = Keys.None;
			if (string.IsNullOrWhiteSpace(text))
			{
				return false;
			}
			Keys result = Keys.None;
			bool hasKey = false;
			string[] parts = text.Split(new char[] { '+' });
			foreach (string part in parts)
			{
				string token = part.Trim();
				if (token.Length == 0)
				{
					return false;
				}
				string lower = token.ToLowerInvariant();
				if (lower == StringTable.CachedString1040() || lower == StringTable.CachedString1041())
				{
					result |= Keys.Control;
					continue;
				}
				if (lower == StringTable.CachedString1042())
				{
					result |= Keys.Alt;
					continue;
				}
				if (lower == StringTable.CachedString1043())
				{
					result |= Keys.Shift;
					continue;
				}
				if (hasKey)
				{
					return false;
				}
				if (token.Length == 1 && char.IsDigit(token[0]))
				{
					token = StringTable.CachedString854() + token;
				}
				Keys key;
				// The Display lookup uses the trimmed token case-sensitively, while the enum
				// fallback ignores case and rejects Keys.None.
				if (!ShortcutParser.Display.TryGetValue(token, out key))
				{
					if (!Enum.TryParse<Keys>(token, true, out key) || key == Keys.None)
					{
						return false;
					}
				}
				result |= key;
				hasKey = true;
			}
			if (!hasKey)
			{
				return false;
			}
			keys = result;
			return true;
		}

		/// <summary>
		/// Names for punctuation keys whose enum names are not what users type.
		/// </summary>
		private static readonly Dictionary<string, Keys> Display = new Dictionary<string, Keys>
		{
			{
				StringTable.Text166(),
				Keys.OemCloseBrackets
			},
			{
				StringTable.Text356(),
				Keys.OemOpenBrackets
			},
			{
				StringTable.Text286(),
				Keys.OemSemicolon
			},
			{
				StringTable.CachedString1044(),
				Keys.OemQuestion
			},
			{
				StringTable.CachedString1045(),
				Keys.OemPipe
			},
			{
				StringTable.Text325(),
				Keys.OemQuotes
			},
			{
				StringTable.CachedString1046(),
				Keys.Oemtilde
			},
			{
				StringTable.CachedString1047(),
				Keys.OemMinus
			},
			{
				StringTable.CachedString1048(),
				Keys.Oemplus
			},
			{
				StringTable.Text306(),
				Keys.OemPeriod
			}
		};
	}

	public sealed class ShortcutBinding
	{
		public Keys[] Sequence { get; set; }

		public string Id { get; set; }

		public Func<bool> IsAvailable { get; set; }

		public object Tag { get; set; }

		/// <summary>
		/// A binding without an availability check can always fire.
		/// </summary>
		internal bool CanFire()
		{
			return this.IsAvailable == null || this.IsAvailable();
		}

		public string ScopeKey { get; set; }
	}

	/// <summary>
	/// Result of resolving a key press: an outcome and, when relevant, the binding it matched,
	/// which Of leaves null by default.
	/// </summary>
	public struct KeyResolution
	{
		public static KeyResolution Of(KeyOutcome outcome, ShortcutBinding binding = null)
		{
			return new KeyResolution
			{
				Outcome = outcome,
				Binding = binding
			};
		}

		public KeyOutcome Outcome;

		public ShortcutBinding Binding;
	}
}
