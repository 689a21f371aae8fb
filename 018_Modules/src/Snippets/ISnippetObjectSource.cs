/*
 * An interface that returns a read-only list of objects for a SnippetObjectKind, plus snippet
 * enums and the WizardSpan struct. In WizardPartState, Answered equals Done at 0, so Current is 1,
 * Pending is 2, and a default WizardSpan reads as Done.
 */
using System.Collections.Generic;

namespace TalnoTo.Modules.QueryExecutor.Snippets
{
    public interface ISnippetObjectSource
    {
        IReadOnlyList<SnippetObject> ObjectsOf(SnippetObjectKind kind);
    }

    public enum SnippetFieldKind
    {
        Text,
        Choice,
        Object
    }

    public enum SnippetObjectKind
    {
        Any,
        Table,
        View,
        StoredProcedure,
        ScalarFunction,
        TableFunction,
        ObjectWithFields,
        ObjectWithParameters
    }

    public enum SnippetPartKind
    {
        Slot,
        Cycle,
        Field
    }

    public enum WizardPartState
    {
        Done,
        Answered = Done,
        Current,
        Pending
    }

    public struct WizardSpan
    {
        public int Start;

        public int Length;

        public WizardPartState State;
    }

    public enum WizardStepKind
    {
        Object,
        Columns,
        Text,
        Choice
    }
}
