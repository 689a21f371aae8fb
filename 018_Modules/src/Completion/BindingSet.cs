/*
 * Holds a label, a text and an ordered list of string pairs.
 */
using System.Collections.Generic;

namespace Completion;

internal sealed class BindingSet
{
	public string Label;
	public string Text;
	public List<KeyValuePair<string, string>> Bindings = new List<KeyValuePair<string, string>>();
}
