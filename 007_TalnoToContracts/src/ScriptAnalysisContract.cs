using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalnoTo.Models;

namespace TalnoTo.Contracts
{
    /// <summary>
    /// Creates script analyses: bound to a dialect only, or to a connection whose loaded metadata
    /// names the objects.
    /// </summary>
    public interface IScriptAnalysisService
    {
        /// <summary>The dialect id used for a connection type.</summary>
        string DialectIdOf(ConnectionType type);

        /// <summary>An analysis with no catalog.</summary>
        IScriptAnalysis Create(string dialectId, string text = "");

        /// <summary>
        /// An analysis whose catalog is the connection's loaded metadata; it raises
        /// <see cref="IScriptAnalysis.Changed"/> when that metadata changes.
        /// </summary>
        IScriptAnalysis Create(ConnectionRef connection, string text = "");
    }

    /// <summary>
    /// The parsed and resolved model of one script: batches, statement trees, references,
    /// declarations, name resolution, diagnostics and the result plan.
    /// </summary>
    public interface IScriptAnalysis
    {
        /// <summary>A second analysis over a copy of this one's text, with the same catalog.</summary>
        IScriptAnalysis Fork();

        string DialectId { get; }

        /// <summary>Grows with every change of the text.</summary>
        int Version { get; }

        string Text { get; }

        /// <summary>Raised when the analysis would answer differently (its catalog changed).</summary>
        event EventHandler<ScriptAnalysisChangedEventArgs> Changed;

        void SetText(string text);

        void ApplyChange(int offset, int removedLength, string inserted);

        IReadOnlyList<ScriptBatch> Batches { get; }

        ScriptBatch BatchAt(int offset);

        ScriptNode GetTree(int batchIndex);

        ScriptNode NodeAt(int offset);

        ScriptNode StatementAt(int offset);

        IReadOnlyList<ScriptReference> GetReferences(int batchIndex);

        IReadOnlyList<ScriptDeclaration> GetDeclarations();

        ScriptResolution ResolveAt(int offset);

        ScriptResolution Resolve(ScriptReference reference, int partIndex = -1);

        IReadOnlyList<ScriptColumn> ColumnsVisibleAt(int offset);

        IReadOnlyList<ScriptSource> SourcesVisibleAt(int offset);

        IReadOnlyList<ScriptCte> CtesVisibleAt(int offset);

        IReadOnlyList<ScriptDiagnostic> GetDiagnostics(ScriptDiagnosticKinds kinds = ScriptDiagnosticKinds.All);

        IReadOnlyList<BatchResultPlan> GetResultPlan();

        /// <summary>Starts parsing in the background.</summary>
        Task PrepareAsync();
    }
}
