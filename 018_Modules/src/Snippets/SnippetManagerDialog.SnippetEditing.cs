/*
 * Builds a preview of a snippet template that is still being drafted. SnippetPreview.Render parses
 * the script and asks SnippetSamples for one object per slot. It then expands the template with
 * those objects and marks the caret position. A sample comes from the given source when the source
 * offers an object of the slot's kind, and otherwise from a fixed sample table or sample
 * procedure.
 */
using System;
using System.Collections.Generic;
using App.Strings;
using TalnoTo.Modules.QueryExecutor.Autocomplete;
using TalnoTo.Modules.QueryExecutor.Snippets;

namespace TalnoTo.Modules.QueryExecutor.Snippets
{
    /// <summary>
    /// Objects that stand in for a snippet's slots in the preview: the first
    /// object the source offers for the slot's kind, or else a sample table
    /// with fields or a sample procedure with parameters.
    /// </summary>
    public static class SnippetSamples
    {
        public static SnippetObject Table()
        {
            return new SnippetObject
            {
                Kind = Models.ObjectKind.Table,
                Schema = StringTable.Wy(), Name = StringTable.WZ(),
                Fields =
                {
                    new SnippetChild { Name = StringTable.Wz(), TypeText = StringTable.tV() },
                    new SnippetChild { Name = StringTable.Mb(), TypeText = StringTable.wA() },
                    new SnippetChild { Name = StringTable.wa(), TypeText = StringTable.wB() }
                }
            };
        }

        public static SnippetObject Procedure()
        {
            return new SnippetObject
            {
                Kind = Models.ObjectKind.Procedure,
                Schema = StringTable.Wy(), Name = StringTable.wb(),
                Parameters =
                {
                    new SnippetChild { Name = StringTable.wC(), TypeText = StringTable.tV(), IsParameter = true },
                    new SnippetChild { Name = StringTable.wc(), TypeText = StringTable.wA(), IsParameter = true }
                }
            };
        }

        /// <summary>
        /// Takes only the first object the source yields for the kind. With a null source or an
        /// empty sequence it falls back to a built-in sample.
        /// </summary>
        public static SnippetObject For(SnippetObjectKind kind, ISnippetObjectSource source)
        {
            SnippetObject found = null;
            if (source != null)
            {
                foreach (var candidate in source.ObjectsOf(kind))
                {
                    found = candidate;
                    break;
                }
            }

            if (found != null)
            {
                return found;
            }

            // Stored procedures, scalar functions and objects with parameters get the sample
            // procedure. Every other kind, including tables, views and table functions, gets the
            // sample table with fields.
            return kind == SnippetObjectKind.StoredProcedure || kind == SnippetObjectKind.ScalarFunction
                || kind == SnippetObjectKind.ObjectWithParameters
                ? Procedure() : Table();
        }
    }

    /// <summary>The outcome of expanding a draft template for the preview.</summary>
    public sealed class SnippetPreviewResult
    {
        public string Text = string.Empty;
        public List<string> Warnings = new List<string>();
        public Dictionary<string, SnippetObject> Samples
            = new Dictionary<string, SnippetObject>(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Expands a draft template with sample objects for its slots, marking
    /// where the caret will go.
    /// </summary>
    public static class SnippetPreview
    {
        public const string CaretMark = "▮";

        public static SnippetPreviewResult Render(string script, string dialect, SnippetExpansionInput input, ISnippetObjectSource source)
        {
            var result = new SnippetPreviewResult();
            // A null script is parsed as empty. Parse warnings are passed on to the result and do
            // not stop the preview.
            var template = SnippetTemplate.Parse(script ?? string.Empty);
            result.Warnings.AddRange(template.Warnings);

            // This writes into the caller's input: its Dialect, NewLine and Objects entries are
            // overwritten, so the same instance carries these values after the call.
            input.Dialect = dialect;
            input.NewLine = StringTable.Text331();
            foreach (var slot in template.Slots())
            {
                var sample = SnippetSamples.For(slot.Kind, source);
                // A slot name that appears twice gets a sample again, and the later assignment
                // wins in both dictionaries.
                input.Objects[slot.Name] = sample;
                result.Samples[slot.Name] = sample;
            }

            var expansion = SnippetExpander.Expand(template, input);
            // A negative cursor offset means the expansion has no caret position, so the text is
            // returned without a mark.
            result.Text = expansion.CursorOffset >= 0 ? expansion.Text.Insert(expansion.CursorOffset, StringTable.wD()) : expansion.Text;
            return result;
        }
    }
}
