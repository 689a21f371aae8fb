/*
 * Tracks one live snippet insertion in the editor: where the expanded text starts, its length, the
 * tab stops with their mirror copies, the active stop and the final cursor position. Rebuild
 * expands the template with the input and turns each field's first range into a stop and any
 * further ranges into mirrors, all as absolute offsets from Origin. Edits typed into the active
 * stop pass through TextChanged, and SyncMirrors and Choose return mirror rewrites. ChooseObject,
 * ApplyColumns and ClearColumns save the stops' current text into the input, change it, re-expand,
 * and return one change replacing the old span.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Strings;
using TalnoTo.Contracts;

namespace TalnoTo.Modules.QueryExecutor.Snippets
{
public sealed class SnippetSession
{
	private readonly SnippetTemplate template;
	
	private readonly SnippetExpansionInput input;
	
	/// <summary>
	/// Replaced only by Rebuild, so Text shows the last expansion, not later typed edits.
	/// </summary>
	private SnippetExpansion expansion;
	
	private int origin;
	
	/// <summary>
	/// Adjusted by edits as they happen, so it can differ from the expansion's text length.
	/// </summary>
	private int length;
	
	private List<SnippetStop> stops;
	
	/// <summary>
	/// A value equal to Stops.Count means past the last stop: Finished is true, Active is null and
	/// the selection goes to FinalOffset.
	/// </summary>
	private int activeIndex;
	
	private int finalOffset;
	
	public SnippetSession(SnippetTemplate template, SnippetExpansionInput input, int origin)
	{
		this.template = template;
		this.input = input;
		Origin = origin;
		Rebuild(0);
	}
	
	public int Origin
	{
		get
		{
			return origin;
		}
		
		private set
		{
			origin = value;
		}
	}
	
	public int Length
	{
		get
		{
			return length;
		}
		
		private set
		{
			length = value;
		}
	}
	
	public string Text
	{
		get
		{
			return expansion.Text;
		}
	}
	
	public List<SnippetStop> Stops
	{
		get
		{
			return stops;
		}
		
		private set
		{
			stops = value;
		}
	}
	
	public int ActiveIndex
	{
		get
		{
			return activeIndex;
		}
		
		private set
		{
			activeIndex = value;
		}
	}
	
	public int FinalOffset
	{
		get
		{
			return finalOffset;
		}
		
		private set
		{
			finalOffset = value;
		}
	}
	
	public bool HasFields
	{
		get
		{
			return Stops.Count > 0;
		}
	}
	
	public SnippetStop Active
	{
		get
		{
			if (ActiveIndex < 0 || ActiveIndex >= Stops.Count)
			{
				return null;
			}
			return Stops[ActiveIndex];
		}
	}
	
	public bool Finished
	{
		get
		{
			return ActiveIndex >= Stops.Count;
		}
	}
	
	public SnippetExpansionInput Input
	{
		get
		{
			return input;
		}
	}
	
	public SnippetExpansion CurrentExpansion
	{
		get
		{
			return expansion;
		}
	}
	
	private void Rebuild(int activate)
	{
		expansion = SnippetExpander.Expand(template, input);
		Length = expansion.Text.Length;
		// A negative cursor offset places the final position at the end; with origin 100 and 30
		// characters of text, that is 130.
		FinalOffset = Origin + (expansion.CursorOffset >= 0 ? expansion.CursorOffset : Length);
		Stops = new List<SnippetStop>();
		foreach (SnippetFieldInfo field in expansion.Fields)
		{
			// Each field needs at least one range; the first one is the editable stop and the rest
			// become mirrors.
			SnippetStop stop = new SnippetStop{Name = field.Name, Kind = field.Kind, ObjectKind = field.ObjectKind, Start = Origin + field.Ranges[0].Start, Length = field.Ranges[0].Length};
			stop.Options.AddRange(field.Options);
			for (int i = 1; i < field.Ranges.Count; i++)
			{
				stop.Mirrors.Add(new int[]{Origin + field.Ranges[i].Start, field.Ranges[i].Length});
			}
			Stops.Add(stop);
		}
		// The index is clamped to [0, Count]; asking for 5 with 3 stops gives 3, the finished
		// state.
		ActiveIndex = Math.Max(0, Math.Min(activate, Stops.Count));
	}
	
	public EditorSelection ActiveSelection()
	{
		SnippetStop stop = Active;
		if (stop != null)
		{
			return new EditorSelection(stop.Start, stop.End);
		}
		return new EditorSelection(FinalOffset, FinalOffset);
	}
	
	public void Move(int delta)
	{
		// Moving past the last stop lands on the finished state, and moving further stays there.
		ActiveIndex = Math.Max(0, Math.Min(Stops.Count, ActiveIndex + delta));
	}
	
	public bool ActivateAt(int position)
	{
		for (int i = 0; i < Stops.Count; i++)
		{
			SnippetStop stop = Stops[i];
			// The end is inclusive so a caret just after a stop counts as inside it; when ranges
			// touch, the earlier stop in the list wins.
			bool hit = position >= stop.Start && position <= stop.End;
			foreach (int[] mirror in stop.Mirrors)
			{
				if (position >= mirror[0] && position <= mirror[0] + mirror[1])
				{
					hit = true;
				}
			}
			if (hit)
			{
				ActiveIndex = i;
				return true;
			}
		}
		return false;
	}
	
	public bool Contains(int position)
	{
		return position >= Origin && position <= Origin + Length;
	}
	
	/// <summary>
	/// Keeps stop offsets in step with an edit made inside the active stop.
	/// Edits that reach outside the active stop fail.
	/// </summary>
	public bool TextChanged(int position, int deleted, int inserted)
	{
		SnippetStop active = Active;
		if (active == null)
		{
			return false;
		}
		// The edit must lie wholly within the active stop, boundaries included; on false, nothing
		// is adjusted.
		if (position < active.Start || position + deleted > active.End)
		{
			return false;
		}
		int delta = inserted - deleted;
		active.Length += delta;
		Length += delta;
		foreach (SnippetStop other in Stops)
		{
			// Other stops and every mirror, including the active stop's own mirrors, move when
			// they start at or after the end of the edited range.
			if (!ReferenceEquals(other, active) && other.Start >= position + deleted)
			{
				other.Start += delta;
			}
			foreach (int[] mirror in other.Mirrors)
			{
				if (mirror[0] >= position + deleted)
				{
					mirror[0] += delta;
				}
			}
		}
		if (FinalOffset >= position + deleted)
		{
			FinalOffset += delta;
		}
		return true;
	}
	
	/// <summary>
	/// Rewrites each mirror from the active stop's text, last one first so
	/// earlier offsets stay valid. The returned changes let the editor update
	/// its own copy.
	/// </summary>
	public List<SnippetTextChange> SyncMirrors(Func<int, int, string> read)
	{
		SnippetStop active = Active;
		List<SnippetTextChange> changes = new List<SnippetTextChange>();
		if (active == null)
		{
			return changes;
		}
		// The read callback returns the editor's text for (start, length).
		string text = read(active.Start, active.Length);
		input.Values[active.Name] = text;
		foreach (int[] mirror in active.Mirrors.OrderByDescending((int[] a) => a[0]))
		{
			// Only mirrors whose text differs produce a change.
			if (read(mirror[0], mirror[1]) != text)
			{
				changes.Add(new SnippetTextChange(mirror[0], mirror[1], text));
			}
		}
		ShiftForChanges(changes, text);
		return changes;
	}
	
	/// <summary>
	/// Applies a newly chosen option to the active choice field and all of
	/// its mirrors.
	/// </summary>
	public List<SnippetTextChange> Choose(string option)
	{
		SnippetStop active = Active;
		List<SnippetTextChange> changes = new List<SnippetTextChange>();
		if (active == null || active.Kind != SnippetFieldKind.Choice)
		{
			return changes;
		}
		string text = option ?? string.Empty;
		input.Values[active.Name] = text;
		List<int[]> ranges = new List<int[]>();
		ranges.Add(new int[]{active.Start, active.Length});
		ranges.AddRange(active.Mirrors);
		// The stop itself is rewritten too, not only its mirrors.
		foreach (int[] range in ranges.OrderByDescending((int[] a) => a[0]))
		{
			changes.Add(new SnippetTextChange(range[0], range[1], text));
		}
		ShiftForChanges(changes, text);
		return changes;
	}
	
	/// <summary>
	/// A stop or mirror that exactly matches a change's original range takes the new length, and
	/// one starting at or after the range's end moves by delta. For example, with mirrors at 50 and
	/// 80 of length 3 and the text "abcde", the change at 80 gives mirror 80 length 5, then the
	/// change at 50 gives mirror 50 length 5 and moves mirror 80 to 82.
	/// </summary>
	private void ShiftForChanges(List<SnippetTextChange> changes, string text)
	{
		foreach (SnippetTextChange change in changes)
		{
			int delta = text.Length - change.Length;
			if (delta == 0)
			{
				continue;
			}
			int end = change.Start + change.Length;
			Length += delta;
			if (FinalOffset >= end)
			{
				FinalOffset += delta;
			}
			foreach (SnippetStop stop in Stops)
			{
				if (stop.Start == change.Start && stop.Length == change.Length)
				{
					stop.Length += delta;
				}
				else if (stop.Start >= end)
				{
					stop.Start += delta;
				}
				foreach (int[] mirror in stop.Mirrors)
				{
					if (mirror[0] == change.Start && mirror[1] == change.Length)
					{
						mirror[1] += delta;
					}
					else if (mirror[0] >= end)
					{
						mirror[0] += delta;
					}
				}
			}
		}
	}
	
	public SnippetTextChange ChooseObject(string slot, SnippetObject chosen, Func<int, int, string> read)
	{
		// Every other stop's current text is saved so that re-expansion keeps what was typed.
		IEnumerable<SnippetStop> query = Stops.Where((SnippetStop a) => !string.Equals(a.Name, slot, StringComparison.OrdinalIgnoreCase));
		foreach (SnippetStop other in query)
		{
			input.Values[other.Name] = read(other.Start, other.Length);
		}
		int oldLength = Length;
		int index = ActiveIndex;
		// The stop named after the slot becomes active after the rebuild; without one, the current
		// index is kept.
		SnippetStop stop = Stops.FirstOrDefault((SnippetStop a) => string.Equals(a.Name, slot, StringComparison.OrdinalIgnoreCase));
		if (stop != null)
		{
			index = Stops.IndexOf(stop);
		}
		input.Objects[slot] = chosen;
		input.Values.Remove(slot);
		// Column choices keyed by the slot, or by the slot plus the separator, are dropped so the
		// new object starts with none.
		ForgetColumnChoices(slot);
		Rebuild(index);
		// The change covers the old Length from Origin and replaces it with the whole new text.
		return new SnippetTextChange(Origin, oldLength, expansion.Text);
	}
	
	private void ForgetColumnChoices(string slot)
	{
		foreach (string key in input.ColumnChoices.Keys.ToList())
		{
			if (string.Equals(key, slot, StringComparison.OrdinalIgnoreCase) || key.StartsWith(slot + StringTable.GetString808(), StringComparison.OrdinalIgnoreCase))
			{
				input.ColumnChoices.Remove(key);
			}
		}
	}
	
	public SnippetTemplate Template
	{
		get
		{
			return template;
		}
	}
	
	public SnippetTextChange ApplyColumns(string key, HashSet<string> chosen, Func<int, int, string> read)
	{
		foreach (SnippetStop stop in Stops)
		{
			input.Values[stop.Name] = read(stop.Start, stop.Length);
		}
		// A null selection removes the key instead of storing it.
		if (chosen == null)
		{
			input.ColumnChoices.Remove(key);
		}
		else
		{
			input.ColumnChoices[key] = chosen;
		}
		int oldLength = Length;
		Rebuild(ActiveIndex);
		return new SnippetTextChange(Origin, oldLength, expansion.Text);
	}
	
	public SnippetTextChange ClearColumns(string slot, Func<int, int, string> read)
	{
		foreach (SnippetStop stop in Stops)
		{
			input.Values[stop.Name] = read(stop.Start, stop.Length);
		}
		ForgetColumnChoices(slot);
		int oldLength = Length;
		Rebuild(ActiveIndex);
		return new SnippetTextChange(Origin, oldLength, expansion.Text);
	}
	
	/// <summary>
	/// The active stop's mirrors are marked ActiveMirror, and everything else is Pending when
	/// withActive is false or the stop is inactive; the final position is appended last as a
	/// zero-length range.
	/// </summary>
	public List<EditorFieldRange> Highlights(bool withActive = true)
	{
		List<EditorFieldRange> ranges = new List<EditorFieldRange>();
		for (int i = 0; i < Stops.Count; i++)
		{
			SnippetStop stop = Stops[i];
			bool active = withActive && i == ActiveIndex;
			ranges.Add(new EditorFieldRange(stop.Start, stop.Length, active ? EditorFieldKind.Active : EditorFieldKind.Pending));
			foreach (int[] mirror in stop.Mirrors)
			{
				ranges.Add(new EditorFieldRange(mirror[0], mirror[1], active ? EditorFieldKind.ActiveMirror : EditorFieldKind.Pending));
			}
		}
		ranges.Add(new EditorFieldRange(FinalOffset, 0, EditorFieldKind.Final));
		return ranges;
	}
}
}
