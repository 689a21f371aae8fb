/*
 * Scans SQL text for template markers, which are single-line brace groups and #name# variables,
 * and records each marker's extent with coloured sub-spans. Find walks the text left to right and
 * hands each brace group to ParseBrace. ParseBrace accepts a fixed keyword body, a kind taking a
 * name with an optional =default, a kind taking name=options separated by '|', or an object kind
 * with an optional .child or trailing '*'. A rejected candidate is skipped one character at a
 * time. Spans, MaskRanges and Mask each rerun Find and reshape its markers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Strings;
using TalnoTo.Contracts;

namespace TalnoTo.Modules.QueryExecutor.Snippets
{
/// <summary>
/// One control span together with the text classes painted inside it.
/// </summary>
public sealed class SnippetMarker
{
	/// <summary>
	/// Offset of the opening '{' or '#'; Length runs through the closing character, so End is
	/// exclusive.
	/// </summary>
	public int Start;
	
	public int Length;
	
	public int End
	{
		get
		{
			return Start + Length;
		}
	}
	
	public List<ClassSpan> Parts = new List<ClassSpan>();
}

/// <summary>
/// Finds the template's own markers inside an SQL body so the text view can
/// colour them distinctly and keep the SQL classifier away from their
/// contents.
/// </summary>
public static class SnippetMarkers
{
	public const string ClassBrace = "Punctuation";

	public const string ClassKind = "DataType";

	public const string ClassSlot = "Object.Table";

	public const string ClassChild = "Object.Column";

	public const string ClassKeyword = "Keyword.FlowControl";

	public const string ClassCursor = "Keyword.Special";

	public const string ClassName = "Variable";

	public const string ClassOperator = "Operator";

	public const string ClassText = "String";

	public const string ClassVariable = "Function.Builtin";
	
	public static List<SnippetMarker> Find(string text)
	{
		List<SnippetMarker> markers = new List<SnippetMarker>();
		if (string.IsNullOrEmpty(text))
		{
			return markers;
		}
		int i = 0;
		while (i < text.Length)
		{
			char ch = text[i];
			if (ch == '{')
			{
				// The first '}' after the brace closes it, so a nested '{' simply becomes part of
				// the body.
				int close = text.IndexOf('}', i + 1);
				// The group must hold no line break; "{a\n}" is rejected and scanning resumes at
				// the next character.
				if (close > i && text.IndexOf('\n', i + 1, close - i - 1) < 0 && text.IndexOf('\r', i + 1, close - i - 1) < 0)
				{
					SnippetMarker marker = ParseBrace(text, i, close);
					if (marker != null)
					{
						// Parts are added braces first, so sorting puts them in text order.
						marker.Parts.Sort((ClassSpan a, ClassSpan b) => a.Start.CompareTo(b.Start));
						markers.Add(marker);
						// Scanning jumps past the closing brace so the contents are not scanned
						// again.
						i = close + 1;
						continue;
					}
				}
			}
			else if (ch == '#')
			{
				int end = text.IndexOf('#', i + 1);
				// At least one character must sit between the hashes, so "##" is rejected; after a
				// rejection the scan advances by one and the closing '#' may start a new match.
				if (end > i + 1 && text.IndexOf('\n', i + 1, end - i - 1) < 0 && text.IndexOf('\r', i + 1, end - i - 1) < 0 && SnippetTemplate.IsVariableName(text.Substring(i + 1, end - i - 1)))
				{
					SnippetMarker variable = new SnippetMarker{Start = i, Length = end - i + 1};
					variable.Parts.Add(new ClassSpan(i, 1, StringTable.Wm()));
					variable.Parts.Add(new ClassSpan(i + 1, end - i - 1, StringTable.WN()));
					variable.Parts.Add(new ClassSpan(end, 1, StringTable.Wm()));
					markers.Add(variable);
					i = end + 1;
					continue;
				}
			}
			// A character that starts no accepted marker is passed over.
			i = i + 1;
		}
		return markers;
	}
	
	public static List<ClassSpan> Spans(string text)
	{
		List<ClassSpan> spans = new List<ClassSpan>();
		foreach (SnippetMarker marker in Find(text))
		{
			spans.AddRange(marker.Parts);
		}
		return spans;
	}
	
	/// <summary>The whole extents, for callers that only need masking.</summary>
	public static IReadOnlyList<ClassSpan> MaskRanges(string text)
	{
		// Each marker becomes one span over its whole extent, with a single fixed class.
		return Find(text).Select((SnippetMarker a) => new ClassSpan(a.Start, a.Length, StringTable.Text278())).ToList();
	}
	
	/// <summary>
	/// The same text with every marker blanked to the filler, so the SQL
	/// classifier never sees template syntax as SQL. The length never changes.
	/// </summary>
	public static string Mask(string text, char filler = 'x')
	{
		if (string.IsNullOrEmpty(text))
		{
			return text ?? string.Empty;
		}
		// Only characters are replaced, so offsets from the masked text map straight back onto the
		// original.
		char[] chars = text.ToCharArray();
		foreach (SnippetMarker marker in Find(text))
		{
			for (int i = marker.Start; i < marker.End; i++)
			{
				if (chars[i] != '\n' && chars[i] != '\r')
				{
					chars[i] = filler;
				}
			}
		}
		return new string(chars);
	}
	
	private static void AddPart(SnippetMarker marker, int start, int length, string cls)
	{
		// Zero-length parts, such as an empty default after '=', are dropped.
		if (length > 0)
		{
			marker.Parts.Add(new ClassSpan(start, length, cls));
		}
	}
	
	/// <summary>
	/// Shrinks [from, to) past whitespace at both ends and reports whether anything is left; for "{
	/// a }" with from 1 and to 5 it gives start 3 and end 4.
	/// </summary>
	private static bool TrimRange(string text, int from, int to, out int start, out int end)
	{
		start = from;
		end = to;
		while (start < end && char.IsWhiteSpace(text[start]))
		{
			start = start + 1;
		}
		while (end > start && char.IsWhiteSpace(text[end - 1]))
		{
			end = end - 1;
		}
		return end > start;
	}
	
	private static SnippetMarker ParseBrace(string text, int open, int close)
	{
		int innerStart = open + 1;
		int innerEnd = close;
		int bodyStart;
		int bodyEnd;
		// An empty or all-whitespace body rejects the group.
		if (!TrimRange(text, innerStart, innerEnd, out bodyStart, out bodyEnd))
		{
			return null;
		}
		string body = text.Substring(bodyStart, bodyEnd - bodyStart);
		// Fixed keyword bodies are matched case-insensitively through the lower-cased copy.
		string lower = body.ToLowerInvariant();
		SnippetMarker marker = new SnippetMarker{Start = open, Length = close - open + 1};
		AddPart(marker, open, 1, StringTable.Wm());
		AddPart(marker, close, 1, StringTable.Wm());
		if (lower == StringTable.vj())
		{
			AddPart(marker, bodyStart, bodyEnd - bodyStart, StringTable.Wn());
			return marker;
		}
		if (lower == StringTable.vK() || lower == StringTable.vk() || lower == StringTable.vL() || lower == StringTable.vl())
		{
			AddPart(marker, bodyStart, bodyEnd - bodyStart, StringTable.WO());
			return marker;
		}
		int colon = body.IndexOf(':');
		// A body without a colon, or one starting with a colon, has no kind and is rejected.
		if (colon <= 0)
		{
			return null;
		}
		int colonAt = bodyStart + colon;
		int kindStart;
		int kindEnd;
		if (!TrimRange(text, bodyStart, colonAt, out kindStart, out kindEnd))
		{
			return null;
		}
		string kind = text.Substring(kindStart, kindEnd - kindStart);
		int rest = colonAt + 1;
		if (string.Equals(kind, StringTable.LoadString619(), StringComparison.OrdinalIgnoreCase))
		{
			// The first '=' splits the name from the default; without one, the whole remainder
			// must be the name.
			int equals = text.IndexOf('=', rest, bodyEnd - rest);
			int nameTo = equals < 0 ? bodyEnd : equals;
			int nameStart;
			int nameEnd;
			if (!TrimRange(text, rest, nameTo, out nameStart, out nameEnd) || !SnippetTemplate.IsIdentifier(text.Substring(nameStart, nameEnd - nameStart)))
			{
				return null;
			}
			AddPart(marker, kindStart, kindEnd - kindStart, StringTable.GetString812());
			AddPart(marker, colonAt, 1, StringTable.Wm());
			AddPart(marker, nameStart, nameEnd - nameStart, StringTable.Wo());
			if (equals >= 0)
			{
				AddPart(marker, equals, 1, StringTable.TM());
				AddPart(marker, equals + 1, bodyEnd - equals - 1, StringTable.LoadString604());
			}
			return marker;
		}
		if (string.Equals(kind, StringTable.LoadString620(), StringComparison.OrdinalIgnoreCase))
		{
			int equals = text.IndexOf('=', rest, bodyEnd - rest);
			// This kind requires '=' before its options.
			if (equals < 0)
			{
				return null;
			}
			int nameStart;
			int nameEnd;
			if (!TrimRange(text, rest, equals, out nameStart, out nameEnd) || !SnippetTemplate.IsIdentifier(text.Substring(nameStart, nameEnd - nameStart)))
			{
				return null;
			}
			bool anyOption = false;
			List<int[]> pieces = new List<int[]>();
			int from = equals + 1;
			// Splits the options on '|'. Options are stored as (start, length) and bars as
			// (position, -1); for "a| |b" this gives a, bar, bar, b, because the blank option is
			// skipped. A trailing '|' leaves from equal to bodyEnd and the loop ends with nothing
			// added.
			while (from <= bodyEnd)
			{
				int bar = from < bodyEnd ? text.IndexOf('|', from, bodyEnd - from) : -1;
				int to = bar < 0 ? bodyEnd : bar;
				int optionStart;
				int optionEnd;
				if (TrimRange(text, from, to, out optionStart, out optionEnd))
				{
					anyOption = true;
					pieces.Add(new int[]{optionStart, optionEnd - optionStart});
				}
				if (bar < 0)
				{
					break;
				}
				pieces.Add(new int[]{bar, -1});
				from = bar + 1;
			}
			// At least one non-blank option is required.
			if (!anyOption)
			{
				return null;
			}
			AddPart(marker, kindStart, kindEnd - kindStart, StringTable.GetString812());
			AddPart(marker, colonAt, 1, StringTable.Wm());
			AddPart(marker, nameStart, nameEnd - nameStart, StringTable.Wo());
			AddPart(marker, equals, 1, StringTable.TM());
			foreach (int[] piece in pieces)
			{
				// A length of -1 marks a bar, coloured as a one-character separator.
				AddPart(marker, piece[0], piece[1] < 0 ? 1 : piece[1], piece[1] < 0 ? StringTable.Wm() : StringTable.LoadString604());
			}
			return marker;
		}
		SnippetObjectKind objectKind;
		// Any other kind must parse as an object kind, or the group is rejected.
		if (!SnippetTemplate.TryParseKind(kind, out objectKind))
		{
			return null;
		}
		int valueStart;
		int valueEnd;
		if (!TrimRange(text, rest, bodyEnd, out valueStart, out valueEnd))
		{
			return null;
		}
		int dot = text.IndexOf('.', valueStart, valueEnd - valueStart);
		// A dot counts only after the first value character; a leading dot falls through to the
		// identifier check below.
		if (dot > valueStart)
		{
			int slotStart;
			int slotEnd;
			int childStart;
			int childEnd;
			if (!TrimRange(text, valueStart, dot, out slotStart, out slotEnd) || !TrimRange(text, dot + 1, valueEnd, out childStart, out childEnd))
			{
				return null;
			}
			string slot = text.Substring(slotStart, slotEnd - slotStart);
			string child = text.Substring(childStart, childEnd - childStart);
			// The slot must be an identifier, and the child must be one of three fixed words,
			// compared case-insensitively.
			if (!SnippetTemplate.IsIdentifier(slot) || !string.Equals(child, StringTable.vM(), StringComparison.OrdinalIgnoreCase) && !string.Equals(child, StringTable.vm(), StringComparison.OrdinalIgnoreCase) && !string.Equals(child, StringTable.vN(), StringComparison.OrdinalIgnoreCase))
			{
				return null;
			}
			AddPart(marker, kindStart, kindEnd - kindStart, StringTable.GetString812());
			AddPart(marker, colonAt, 1, StringTable.Wm());
			AddPart(marker, slotStart, slotEnd - slotStart, StringTable.WP());
			AddPart(marker, dot, 1, StringTable.Wm());
			AddPart(marker, childStart, childEnd - childStart, StringTable.Wp());
			return marker;
		}
		// A trailing '*' is split off and coloured as an operator; "tbl *" yields the identifier
		// "tbl" plus the star.
		bool star = text[valueEnd - 1] == '*';
		int identTo = star ? valueEnd - 1 : valueEnd;
		int identStart;
		int identEnd;
		if (!TrimRange(text, valueStart, identTo, out identStart, out identEnd) || !SnippetTemplate.IsIdentifier(text.Substring(identStart, identEnd - identStart)))
		{
			return null;
		}
		AddPart(marker, kindStart, kindEnd - kindStart, StringTable.GetString812());
		AddPart(marker, colonAt, 1, StringTable.Wm());
		AddPart(marker, identStart, identEnd - identStart, StringTable.WP());
		if (star)
		{
			AddPart(marker, valueEnd - 1, 1, StringTable.TM());
		}
		return marker;
	}
}
}
