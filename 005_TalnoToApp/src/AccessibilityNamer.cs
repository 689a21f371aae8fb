using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using App.Strings;

namespace TalnoTo.App {
	/// <summary>Assigns a missing ``AccessibleName'' to the controls on a form, read off what the form shows: a ``LabelText'' property, a preceding ``Label'''s text, the caption of a neighbouring item, or else the control's own name made into words. An ``AccessibleName'' someone already set is never overwritten.</summary>
	public static class AccessibilityNamer {
		/// <summary>Controls already watched for added children.</summary>
		static readonly ConditionalWeakTable<Control, object> hooked = new ConditionalWeakTable<Control, object>();

		/// <summary>
		/// Set by Install so the Idle handler is attached once; each extra attachment would rename
		/// every open form again on every idle.
		/// </summary>
		static bool installed;

		static string CloseButtonTypeName {
			get { return StringTable.Text12(); }
		}

		static string CloseActiveTabButtonTypeName {
			get { return StringTable.Text13(); }
		}

		static string ResetButtonTypeName {
			get { return StringTable.Text14(); }
		}

		static string ResetButtonActiveTabButtonTypeName {
			get { return StringTable.Text15(); }
		}

		static string PanelContainerTypeName {
			get { return StringTable.Text16(); }
		}

		static string CheckedComboBoxEditTypeName {
			get { return StringTable.Text17(); }
		}

		static string CheckableDropDownButtonTypeName {
			get { return StringTable.Text18(); }
		}

		static string CheckedListBoxControlTypeName {
			get { return StringTable.Text19(); }
		}

		static string RadioGroupTypeName {
			get { return StringTable.Text20(); }
		}

		static string BarItemTypeName {
			get { return StringTable.Text21(); }
		}

		static string LabelTextPropertyName {
			get { return StringTable.Text22(); }
		}

		static string EditorItemTypeName {
			get { return StringTable.Text23(); }
		}

		static string AmpersandMarker {
			get { return StringTable.Text24(); }
		}

		static string ParagraphSplit {
			get { return StringTable.Text25(); }
		}

		static string PathJoin {
			get { return StringTable.Text26(); }
		}

		static string TypePrefix {
			get { return StringTable.Text27(); }
		}

		static string CompoundWordBoundary {
			get { return StringTable.Text28(); }
		}

		/// <summary>Start naming the controls of every open form whenever the application goes idle.</summary>
		/// <remarks>Idempotent.</remarks>
		public static void Install() {
			if (installed) {
				return;
			}
			installed = true;
			Application.Idle += delegate { ApplyToOpenForms(); };
		}

		/// <summary>Name the controls on every form open right now.</summary>
		public static void ApplyToOpenForms() {
			try {
				// Snapshot, so a form opened or closed while naming runs does not change the
				// collection being enumerated.
				foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) {
					Apply(form);
				}
			} catch (Exception ex) {
				AppLog.Warn("Accessibility", "Could not apply accessible names: " + ex.Message);
			}
		}

		/// <summary>Name one control subtree and watch it for controls added later. Returns how many controls were named.</summary>
		public static int Apply(Control root) {
			if (root == null || root.IsDisposed) {
				return 0;
			}
			int named = 0;
			// Hooked before the children are walked, so a control added while this pass runs is
			// still caught.
			Hook(root);
			foreach (Control child in root.Controls) {
				named += Apply(child);
				if (NeedsName(child)) {
					string suggestion = SuggestName(child);
					if (!string.IsNullOrEmpty(suggestion)) {
						child.AccessibleName = suggestion;
						named++;
					}
				}
			}
			// A root with a parent is named only through its parent's loop over children.
			if (root.Parent == null && NeedsName(root)) {
				string suggestion = SuggestName(root);
				if (!string.IsNullOrEmpty(suggestion)) {
					root.AccessibleName = suggestion;
					named++;
				}
			}
			return named;
		}

		/// <summary>Watch ``control'' for children added to it, and name what was added.</summary>
		static void Hook(Control control) {
			object unused;
			if (hooked.TryGetValue(control, out unused)) {
				return;
			}
			// Weak keys, so a watched control that is disposed is not kept alive by this table;
			// each control gets one ControlAdded handler.
			hooked.Add(control, new object());
			control.ControlAdded += delegate(object sender, ControlEventArgs e) {
				Control added = e.Control;
				//Name the tree the control now sits in once its handle exists, or right away when it already does.
				added.HandleCreated += delegate { Apply(added.Parent ?? added); };
				if (added.IsHandleCreated) {
					// Applying from the parent lets the parent's loop name the added control.
					Apply(added.Parent ?? added);
				}
			};
		}

		public static bool NeedsName(Control control) {
			if (control == null || !string.IsNullOrWhiteSpace(control.AccessibleName)) {
				return false;
			}
			//A ``Label'' named after its own text reads twice; a plain ``Panel'' has no caption of its own.
			if (control is Label || control is Form || (control is ScrollableControl && control.GetType() == typeof(Panel))) {
				return false;
			}
			//Children of a container type are left alone.
			if (control.Parent != null && IsContainer(control.Parent.GetType())) {
				return false;
			}
			string type = control.GetType().Name;
			//A button is only named when it shows no caption of its own.
			if (control is ButtonBase || type == CloseButtonTypeName || type == CloseActiveTabButtonTypeName || type == ResetButtonTypeName || type == ResetButtonActiveTabButtonTypeName) {
				// A button with no text that cannot be tabbed to is not reached from the keyboard,
				// so it is left unnamed.
				return string.IsNullOrWhiteSpace(control.Text) && control.TabStop;
			}
			if (control is TextBoxBase || control is ComboBox || control is ListBox || control is ListView || control is TreeView || control is DataGridView || control is NumericUpDown || control is DateTimePicker || control is TrackBar) {
				return true;
			}
			//DevExpress controls compared by type name.
			for (Type t = control.GetType(); t != null; t = t.BaseType) {
				if (t.FullName == PanelContainerTypeName || t.FullName == CheckedComboBoxEditTypeName || t.FullName == CheckableDropDownButtonTypeName || t.FullName == CheckedListBoxControlTypeName || t.FullName == RadioGroupTypeName) {
					return true;
				}
				if (t.Name == BarItemTypeName) {
					return true;
				}
			}
			return false;
		}

		/// <summary>Whether ``type'' is, or derives from, the container type whose children are not named.</summary>
		static bool IsContainer(Type type) {
			for (Type t = type; t != null; t = t.BaseType) {
				if (t.FullName == PanelContainerTypeName) {
					return true;
				}
			}
			return false;
		}

		/// <summary>What a screen reader should call ``control'', from what the form shows.</summary>
		public static string SuggestName(Control control) {
			// First non-empty source wins: the control's own property, then a sibling Label, then
			// an editor item, then the control's name.
			string owner = OwningLabelText(control);
			if (!string.IsNullOrWhiteSpace(owner)) {
				return FirstSentence(owner);
			}
			Label label = PrecedingLabel(control);
			if (label != null) {
				return Tidy(label.Text);
			}
			string container = ContainerLabel(control);
			if (!string.IsNullOrEmpty(container)) {
				return container;
			}
			return Humanize(control.Name);
		}

		static string OwningLabelText(Control control) {
			// Found by name and string return type, so any control type exposing such a property
			// qualifies without a compile-time reference to it.
			PropertyInfo prop = control.GetType().GetProperty(LabelTextPropertyName, typeof(string));
			if (prop == null) {
				return null;
			}
			try {
				return prop.GetValue(control, null) as string;
			} catch (Exception) {
				return null;
			}
		}

		/// <summary>The sibling ``Label'' with text that reads closest before ``control'', or ``null''.</summary>
		static Label PrecedingLabel(Control control) {
			if (control.Parent == null) {
				return null;
			}
			Label best = null;
			int bestRead = int.MaxValue;
			foreach (Label candidate in control.Parent.Controls.OfType<Label>()) {
				if (string.IsNullOrWhiteSpace(candidate.Text)) {
					continue;
				}
				int read = ReadAfter(candidate.Bounds, control.Bounds);
				// The smallest score wins; on a tie the first candidate in Controls order is kept.
				if (read >= 0 && read < bestRead) {
					best = candidate;
					bestRead = read;
				}
			}
			return best;
		}

		/// <summary>The text of the editor item laid out closest before ``control'', tidied, or ``null''.</summary>
		static string ContainerLabel(Control control) {
			if (control.Parent == null) {
				return null;
			}
			Control best = null;
			int bestRead = int.MaxValue;
			foreach (Control candidate in control.Parent.Controls) {
				if (candidate.GetType().Name != EditorItemTypeName || string.IsNullOrWhiteSpace(candidate.Text)) {
					continue;
				}
				int read = ReadAfter(candidate.Bounds, control.Bounds);
				if (read >= 0 && read < bestRead) {
					best = candidate;
					bestRead = read;
				}
			}
			return best == null ? null : Tidy(best.Text);
		}

		/// <summary>How close ``earlier'' is to what ``later'' reads, or -1 when it is not one of the cells before it: same row before in the reading order, or nearest one already above and at its left.</summary>
		static int ReadAfter(Rectangle earlier, Rectangle later) {
			// Vertical overlap of the two boxes; zero or less when they share no row.
			int overlap = Math.Min(earlier.Bottom, later.Bottom) - Math.Max(earlier.Top, later.Top);
			bool sameRow = overlap > Math.Min(earlier.Height, later.Height) / 2 && earlier.Right <= later.Left + 4;
			bool above = earlier.Bottom <= later.Top + 4 && later.Top - earlier.Bottom <= 28 && (Math.Min(earlier.Right, later.Right) - Math.Max(earlier.Left, later.Left) > 0 || Math.Abs(earlier.Left - later.Left) <= 12);
			if (!sameRow && !above) {
				return -1;
			}
			// Same row scores the horizontal gap, clamped at 0 because "earlier" may reach 4 px
			// past later.Left; above scores 1000 plus the vertical gap, so any same-row label
			// beats any label above. Label (10,10,60x20) before box (80,8,100x24): overlap 20 >
			// 10, 70 <= 84, score 10. The same label over a box at (10,36): gap 6, score 1006.
			return sameRow ? Math.Max(0, later.Left - earlier.Right) : 1000 + (later.Top - earlier.Bottom);
		}

		/// <summary>``labelText'' without its accelerator marker and trailing colon, cut to its first sentence.</summary>
		static string Tidy(string labelText) {
			//An accelerator marker and the trailing colon are how a form's designer writes `"&amp;Username:"'' where they mean *Username*, not part of it.
			string cleaned = (labelText ?? string.Empty).Replace(AmpersandMarker, string.Empty).Trim();
			cleaned = Regex.Replace(cleaned, ParagraphSplit, PathJoin).TrimEnd(':', ' ');
			return FirstSentence(cleaned);
		}

		/// <summary>``text'' up to the first sentence break, so help text a ``Label'' happens to carry does not end up in an ``AccessibleName''.</summary>
		static string FirstSentence(string text) {
			string flattened = Regex.Replace((text ?? string.Empty).Trim(), ParagraphSplit, PathJoin);
			//A break that is the very last character is left as it is.
			int end = flattened.IndexOfAny(new char[] { '.', '\r', '\n' });
			// A break at index 0 is also left, so the text is never cut to nothing.
			if (end > 0 && end < flattened.Length - 1) {
				flattened = flattened.Substring(0, end);
			}
			// At most 80 characters; a longer name is cut at 80 and trailing spaces dropped.
			return flattened.Length <= 80 ? flattened : flattened.Substring(0, 80).TrimEnd();
		}

		/// <summary>``control_name'' as a resource name writes it, made into words: ``txt_port'' is *Port*, ``btn_security_details'' is *Security details*. Used only where the control carries no caption of its own.</summary>
		public static string Humanize(string name) {
			if (string.IsNullOrWhiteSpace(name)) {
				return null;
			}
			string words = Regex.Replace(name, TypePrefix, string.Empty).TrimStart('_');
			words = Regex.Replace(words, CompoundWordBoundary, PathJoin).Trim();
			if (words.Length == 0) {
				return null;
			}
			// Everything after the first letter is lowered, so capitals inside a name are lost.
			return char.ToUpperInvariant(words[0]) + words.Substring(1).ToLowerInvariant();
		}
	}
}
