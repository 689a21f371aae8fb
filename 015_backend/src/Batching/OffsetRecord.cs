/*
 * Deep-copies a parsed script tree with every stored position moved by a fixed offset, and tracks
 * how an edit window grows over successive text edits. ScriptCloner works in two passes: Clone
 * copies the node tree and records each original-to-copy node and scope pair, then fills each
 * copied scope, whose links to nodes, parent scopes and CTEs resolve through those maps.
 * CloneReference and CloneDeclaration can be called afterward for loose items, and reference
 * scopes resolve through the same node map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Contracts;

namespace Batching
{
    /// <summary>
    /// Holds only public mutable fields with no behavior; callers fill and read them directly.
    /// </summary>
    internal sealed class OffsetRecord
    {
        public int Start;
        public int StartShift;
        public TalnoTo.Contracts.ScriptNode Node;
        public string Text;
        public string Label;
        public int End;
        public int EndShift;
        public int NameStart;
        public int NameShift;
        public int Depth;
        public int Index;
        public int Length;
        public int Offset;
    }

    internal sealed class RangeWindow
    {
        public ParseState Source;
        public int Begin;
        public int Floor;
        public int Delta;

        /// <summary>
        /// Returns a new window after an edit that replaced removedLength characters at start with
        /// insertedLength characters. Begin and Floor stay in pre-edit coordinates while Delta
        /// accumulates the net length change, so Floor + Delta is the floor in current text, and
        /// the window only grows. Example: Begin 10, Floor 20, Delta 0 and an edit at 25 removing 3
        /// and inserting 5 give removedEnd 28 past the floor, so Floor becomes 28 and Delta 2; a
        /// later insert of 1 at 5 pulls Begin to 5 and Delta to 3.
        /// </summary>
        public RangeWindow Shift(int start, int removedLength, int insertedLength)
        {
            int removedEnd = start + removedLength;
            int shiftedFloor = Floor + Delta;
            // An edit point inside the window keeps Begin; one at or past the shifted floor is
            // mapped back by subtracting Delta; one before Begin needs no mapping because text
            // there has not moved.
            int newBegin = start < Begin ? start : start >= shiftedFloor ? start - Delta : Begin;
            int newFloor = removedEnd <= Begin ? removedEnd : removedEnd >= shiftedFloor ? removedEnd - Delta : Floor;
            return new RangeWindow
            {
                Source = Source,
                Begin = Math.Min(Begin, newBegin),
                Floor = Math.Max(Floor, newFloor),
                Delta = Delta + insertedLength - removedLength
            };
        }
    }

    internal sealed class ScriptCloner
    {
        readonly int offset;
        /// <summary>
        /// Public so callers can find the copy of any original node after Clone; each node gets its
        /// entry when it is copied.
        /// </summary>
        public readonly Dictionary<TalnoTo.Contracts.ScriptNode, TalnoTo.Contracts.ScriptNode> nodeMap = new Dictionary<TalnoTo.Contracts.ScriptNode, TalnoTo.Contracts.ScriptNode>();
        /// <summary>
        /// Copied scopes start empty and are filled only by the second pass in Clone.
        /// </summary>
        readonly Dictionary<TalnoTo.Contracts.ScriptScope, TalnoTo.Contracts.ScriptScope> scopeMap = new Dictionary<TalnoTo.Contracts.ScriptScope, TalnoTo.Contracts.ScriptScope>();
        /// <summary>
        /// Memoizes CTE copies so a CTE reached from several scopes or sources yields one shared
        /// copy.
        /// </summary>
        readonly Dictionary<TalnoTo.Contracts.ScriptCte, TalnoTo.Contracts.ScriptCte> cteMap = new Dictionary<TalnoTo.Contracts.ScriptCte, TalnoTo.Contracts.ScriptCte>();

        public ScriptCloner(int offset)
        {
            this.offset = offset;
        }

        /// <summary>Copies a node tree shifted by the offset, then rewires the copied scopes.</summary>
        public ScriptNode Clone(ScriptNode node)
        {
            // Every node must have a copy before scopes are wired, because each scope's node,
            // parent, sources, CTE queries and select items look up copies in nodeMap.
            ScriptNode copy = CloneNode(node);
            foreach (KeyValuePair<ScriptScope, ScriptScope> pair in scopeMap)
            {
                ScriptScope original = pair.Key;
                ScriptScope target = pair.Value;
                target.Node = nodeMap[original.Node];
                // A parent scope outside the copied tree has no entry, so the indexer throws
                // KeyNotFoundException; the tree passed in must contain every scope it refers to.
                target.Parent = original.Parent == null ? null : scopeMap[original.Parent];
                target.Sources = original.Sources.Select(CloneSource).ToArray();
                target.Ctes = original.Ctes.Select(CloneCte).ToArray();
                target.SelectItems = original.SelectItems.Select(CloneSelectItem).ToArray();
            }
            return copy;
        }

        private ScriptNode CloneNode(ScriptNode node)
        {
            var copy = new ScriptNode
            {
                Kind = node.Kind,
                Start = node.Start + offset,
                End = node.End + offset,
                Name = node.Name,
                BatchIndex = node.BatchIndex,
                Version = node.Version
            };
            // Registered before recursing so later scope wiring finds every node, the root
            // included.
            nodeMap[node] = copy;
            if (node.Scope != null)
            {
                var scope = new ScriptScope();
                scopeMap[node.Scope] = scope;
                copy.Scope = scope;
            }
            var children = new ScriptNode[node.Children.Count];
            for (int i = 0; i < children.Length; i++)
            {
                children[i] = CloneNode(node.Children[i]);
                // Children point at the copied parent, never at the original.
                children[i].Parent = copy;
            }
            copy.Children = children;
            return copy;
        }

        private ScriptCte CloneCte(ScriptCte cte)
        {
            // Returns the earlier copy when this CTE was already reached, so every reference to it
            // ends up on one object.
            if (cteMap.TryGetValue(cte, out ScriptCte existing)) return existing;
            var copy = new ScriptCte
            {
                Name = cte.Name,
                NameStart = cte.NameStart + offset,
                NameEnd = cte.NameEnd + offset,
                Start = cte.Start + offset,
                End = cte.End + offset,
                Columns = cte.Columns,
                IsRecursive = cte.IsRecursive
            };
            cteMap[cte] = copy;
            // The query node must lie in the copied tree, or the nodeMap lookup throws.
            copy.Query = cte.Query == null ? null : nodeMap[cte.Query];
            return copy;
        }

        private ScriptSource CloneSource(ScriptSource source)
        {
            return new ScriptSource
            {
                Kind = source.Kind,
                Name = source.Name,
                Alias = source.Alias,
                Parts = source.Parts,
                Start = source.Start + offset,
                End = source.End + offset,
                NameStart = source.NameStart + offset,
                NameEnd = source.NameEnd + offset,
                AliasStart = source.AliasStart < 0 ? -1 : source.AliasStart + offset,
                AliasEnd = source.AliasEnd < 0 ? -1 : source.AliasEnd + offset,
                Columns = source.Columns,
                Query = source.Query == null ? null : nodeMap[source.Query],
                Cte = source.Cte == null ? null : CloneCte(source.Cte),
                IsTarget = source.IsTarget
            };
        }

        /// <summary>
        /// Scope resolves through nodeMap, so this must follow a Clone of the tree holding the
        /// reference's scope node.
        /// </summary>
        public ScriptReference CloneReference(ScriptReference reference)
        {
            return new ScriptReference
            {
                Kind = reference.Kind,
                Parts = reference.Parts,
                PartStarts = reference.PartStarts.Select(p => p + offset).ToArray(),
                PartEnds = reference.PartEnds.Select(p => p + offset).ToArray(),
                Start = reference.Start + offset,
                End = reference.End + offset,
                Scope = reference.Scope == null ? null : nodeMap[reference.Scope],
                BatchIndex = reference.BatchIndex
            };
        }

        /// <summary>
        /// Shifts positions only and uses no map, so it works before or after Clone.
        /// </summary>
        public ScriptDeclaration CloneDeclaration(ScriptDeclaration declaration)
        {
            return new ScriptDeclaration
            {
                Kind = declaration.Kind,
                Name = declaration.Name,
                TypeText = declaration.TypeText,
                Start = declaration.Start + offset,
                End = declaration.End + offset,
                NameStart = declaration.NameStart + offset,
                NameEnd = declaration.NameEnd + offset,
                Columns = declaration.Columns,
                BatchIndex = declaration.BatchIndex
            };
        }

        /// <summary>
        /// Uses the same -1 rule for absent aliases as CloneSource.
        /// </summary>
        private ScriptSelectItem CloneSelectItem(ScriptSelectItem item)
        {
            return new ScriptSelectItem
            {
                Name = item.Name,
                Start = item.Start + offset,
                End = item.End + offset,
                IsStar = item.IsStar,
                StarQualifier = item.StarQualifier,
                IsAlias = item.IsAlias,
                AliasStart = item.AliasStart < 0 ? -1 : item.AliasStart + offset,
                AliasEnd = item.AliasEnd < 0 ? -1 : item.AliasEnd + offset
            };
        }
    }
}
