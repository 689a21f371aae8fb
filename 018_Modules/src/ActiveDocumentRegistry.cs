using System.Collections.Generic;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// The open query documents, for the assistant's tools: the active one is the one the shell last
    /// activated, or else the one opened last. UI thread only.
    /// </summary>
    internal static class ActiveDocumentRegistry
    {
        private static readonly List<QueryDocument> Open = new List<QueryDocument>();
        private static QueryDocument explicitDocument;

        public static void Register(QueryDocument document)
        {
            if (!Open.Contains(document)) Open.Add(document);
        }

        public static void Unregister(QueryDocument document)
        {
            Open.Remove(document);
            if (ReferenceEquals(explicitDocument, document)) explicitDocument = null;
        }

        /// <summary>The shell activated the document.</summary>
        public static void SetExplicit(QueryDocument document)
        {
            if (Open.Contains(document)) explicitDocument = document;
        }

        /// <summary>The active query document; null when none is open.</summary>
        public static QueryDocument GetActiveDocument()
        {
            if (explicitDocument != null) return explicitDocument;
            return Open.Count == 0 ? null : Open[Open.Count - 1];
        }
    }
}
