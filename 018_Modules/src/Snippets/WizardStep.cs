/*
 * Holds wizard data: WizardStep describes one page and derives its column key from Name and
 * Ordinal, and WizardPreview carries preview text with a cursor offset, spans and placeholder
 * ranges.
 */
using System.Collections.Generic;
using App.Strings;

namespace TalnoTo.Modules.QueryExecutor.Snippets
{
/// <summary>
/// One page of the wizard.
/// </summary>
public sealed class WizardStep
{
	public WizardStepKind Kind;

	public string Name;

	public int Ordinal;

	public int Cycles;

	public SnippetObjectKind ObjectKind;

	public string Key
	{
		get
		{
			return SnippetTemplate.ColumnKey(Name, Ordinal);
		}
	}

	public override string ToString()
	{
		// The ordinal is appended only for Columns steps.
		return Kind + StringTable.Text311() + Name + (Kind == WizardStepKind.Columns ? StringTable.GetString808() + Ordinal : string.Empty);
	}

	public List<string> Options = new List<string>();

	public string Default = string.Empty;
}

public sealed class WizardPreview
{
	public string Text = string.Empty;

	public int CursorOffset = -1;

	public List<WizardSpan> Spans = new List<WizardSpan>();

	public List<int[]> Placeholders = new List<int[]>();
}
}
