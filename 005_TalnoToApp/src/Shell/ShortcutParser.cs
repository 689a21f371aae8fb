using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using App.Strings;

namespace TalnoTo.App.Shell
{
	public static class ShortcutParser
	{
		public static bool TryParseChord(string text, out Keys[] sequence)
		{
			sequence = null;
			if (string.IsNullOrWhiteSpace(text))
			{
				return false;
			}
			string[] array = text.Split(new char[] { ',' });
			if (array.Length > 2)
			{
				return false;
			}
			List<Keys> list = new List<Keys>();
			foreach (string text2 in array)
			{
				Keys keys;
				if (!ShortcutParser.TryParse(text2, out keys))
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

		public static string Format(Keys keys)
		{
			List<string> list = new List<string>();
			if ((keys & Keys.Control) == Keys.Control)
			{
				list.Add(StringTable.CachedString1035());
			}
			if ((keys & Keys.Alt) == Keys.Alt)
			{
				list.Add(StringTable.CachedString1036());
			}
			if ((keys & Keys.Shift) == Keys.Shift)
			{
				list.Add(StringTable.CachedString1037());
			}
			Keys keys2 = keys & Keys.KeyCode;
			string text = null;
			foreach (KeyValuePair<string, Keys> keyValuePair in ShortcutParser.Display)
			{
				if (keyValuePair.Value == keys2)
				{
					text = keyValuePair.Key;
				}
			}
			if (text == null)
			{
				if ((int)keys2 >= 48 && (int)keys2 <= 57)
				{
					text = ((int)keys2 - 48).ToString();
				}
				else if (keys2 == Keys.Return)
				{
					text = StringTable.CachedString1038();
				}
				else
				{
					text = keys2.ToString();
				}
			}
			list.Add(text);
			return string.Join(StringTable.CachedString1039(), list);
		}

		public static bool TryParse(string text, out Keys keys)
		{
			keys = Keys.None;
			if (string.IsNullOrWhiteSpace(text))
			{
				return false;
			}
			Keys keys2 = Keys.None;
			bool flag = false;
			string[] array = text.Split(new char[] { '+' });
			foreach (string text2 in array)
			{
				string text3 = text2.Trim();
				if (text3.Length == 0)
				{
					return false;
				}
				string text4 = text3.ToLowerInvariant();
				if (text4 == StringTable.CachedString1040() || text4 == StringTable.CachedString1041())
				{
					keys2 |= Keys.Control;
					continue;
				}
				if (text4 == StringTable.CachedString1042())
				{
					keys2 |= Keys.Alt;
					continue;
				}
				if (text4 == StringTable.CachedString1043())
				{
					keys2 |= Keys.Shift;
					continue;
				}
				if (flag)
				{
					return false;
				}
				if (text3.Length == 1 && char.IsDigit(text3[0]))
				{
					text3 = StringTable.CachedString854() + text3;
				}
				Keys keys3;
				if (!ShortcutParser.Display.TryGetValue(text3, out keys3))
				{
					if (!Enum.TryParse<Keys>(text3, true, out keys3) || keys3 == Keys.None)
					{
						return false;
					}
				}
				keys2 |= keys3;
				flag = true;
			}
			if (!flag)
			{
				return false;
			}
			keys = keys2;
			return true;
		}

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

		internal bool CanFire()
		{
			return this.IsAvailable == null || this.IsAvailable();
		}

		public string ScopeKey { get; set; }
	}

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
