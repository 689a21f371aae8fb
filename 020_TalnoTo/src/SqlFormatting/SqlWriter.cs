namespace SqlFormatting;

using System.Text;
using TalnoTo.Modules.QueryExecutor.Formatting;

/// <summary>Builds SQL text line by line and indents each line according to
/// SqlFormatOptions (NewLine, UseTabs, TabWidth).</summary>
internal sealed class SqlWriter
{
	public SqlWriter(SqlFormatOptions options, int indent)
	{
		this.options = options;
		previousIndent = indent;
		indentLevel = indent;
		atLineStart = true;
	}

	public bool HasContent() => hasContent;

	public bool AtLineStart() => atLineStart;

	public int IndentLevel() => indentLevel;

	public int PreviousIndent() => previousIndent;

	public void RequestNewLine(int indent, int blankLinesBefore = 0)
	{
		if (!hasContent)
		{
			// First line of script: position the cursor manually; indent itself will appear upon the first token writing.
			// At the same time this prevents emitting empty first line / extra blank lines.
			atLineStart = true;
			indentLevel = (indent);
			return;
		}
		
		atLineStart = true;
		indentLevel = (indent);
		
		if (blankLinesBefore > blankLines)
			blankLines = blankLinesBefore;
	}
	
	/// <summary>Appends a space and the word to the buffer without any formatting.</summary>
	public void AppendWord(string word)
	{
		buffer.Append(' ').Append(word);
	}
	
	/// <summary>Starts a new line that continues the current statement: it keeps the indent of the
	/// previous line if that line was already a continuation, otherwise indents one level deeper.</summary>
	public void ContinueLine()
	{
		int indent = continuation ? previousIndent : (previousIndent + 1);
		this.RequestNewLine(indent);
		continuationPending = true;
	}
	
	/// <summary>Sets the extra spaces written after the indent of the next line.</summary>
	public void SetPadding(int spaces)
	{
		padding = spaces;
	}
	
	public void WriteToken(string token, bool spaceBefore, bool noIndent = false)
	{
		if (atLineStart)
		{
			if (hasContent)
			{
				TrimTrailingWhitespace();
				buffer.Append(options.NewLine);
				for (int i = 0; i < blankLines; i++)
					buffer.Append(options.NewLine);
			}
			buffer.Append(noIndent ? string.Empty : this.IndentString(indentLevel));
			
			if (padding > 0 && !noIndent)
				buffer.Append(' ', padding);
			
			previousIndent = (indentLevel);
			continuation = (continuationPending);
			continuationPending = (false);
			atLineStart = (false);
			blankLines = 0;
			padding = 0;
		}
		else
		{
			if (spaceBefore && hasContent)
				buffer.Append(' ');
		}
		buffer.Append(token);
		hasContent = true;
	}
	
	private string IndentString(int level)
	{
		if (level <= 0)
			return string.Empty;
		if (!options.UseTabs)
		{
			return new string(' ', level * System.Math.Max(1, options.TabWidth));
		}
		return new string('\t', level);
	}

	/// <summary>Removes trailing spaces and tabs from the end of the buffer.</summary>
	private void TrimTrailingWhitespace()
	{
		int length = buffer.Length;
		while (length > 0)
		{
			char last = buffer[length - 1];
			if (last == ' ' || last == '\t')
				length--;
			else
				break;
		}
		buffer.Length = length;
	}
	
	public override string ToString()
	{
		TrimTrailingWhitespace();
		return buffer.ToString();
	}

	private readonly SqlFormatOptions options;

	private readonly StringBuilder buffer = new();
	
	private bool atLineStart;
	
	private int indentLevel;
	
	/// <summary>Number of blank lines written before the next line starts.</summary>
	private int blankLines;
	
	/// <summary>Extra spaces written after the indent of the next line.</summary>
	private int padding;
	
	/// <summary>Indent of the last started line, used by ContinueLine.</summary>
	private int previousIndent;
	
	private bool hasContent;
	
	/// <summary>Whether the current line was started by ContinueLine.</summary>
	private bool continuation;
	
	/// <summary>Set by ContinueLine and taken over into continuation when the next line starts.</summary>
	private bool continuationPending;
}
