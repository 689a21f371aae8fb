/*
 * Deep-copies a parsed script's node tree, scopes, CTEs, references and declarations into a new
 * batch, shifting every text position by an offset and stamping the batch index and version.
 * CloneBatch first rebuilds the node tree recursively, which records old-to-new pairs for nodes
 * and scopes. It then fills in each new scope, because scope parents, sources and CTE queries
 * point at nodes and scopes that must already have copies. A CTE reached from several sources or
 * scopes is copied only once, through a shared map, and references and declarations are copied
 * last as flat lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Contracts;

namespace Batching;

/// <summary>
/// Result of one clone: the rebuilt root plus the shifted references and declarations, tagged with
/// the index, version and offset used.
/// </summary>
internal sealed class ScriptBatch2
{
    public int BatchIndex;
    public int Version;
    public int Offset;
    public ScriptNode? Root;
    public List<ScriptReference> References = default!;
    public List<ScriptDeclaration> Declarations = default!;
}

internal static class ScriptCloner2
{
    public static ScriptBatch2 CloneBatch(
        ParseState state,
        int batchIndex,
        int offset,
        int version)
    {
        // Sizes the maps from the token count, with a floor of 256; for example, 3000 tokens gives
        // 1000 node slots and 250 scope slots, and anything under 768 tokens gets the floor.
        var nodeCapacity = Math.Max(256, state.TokenCount / 3);
        var nodeMap = new Dictionary<ScriptNode, ScriptNode>(nodeCapacity);
        var scopeMap = new Dictionary<ScriptScope, ScriptScope>(nodeCapacity / 4);
        var cteMap = new Dictionary<ScriptCte, ScriptCte>();
        // Must run before the scope loop, because that loop resolves every scope field through
        // nodeMap and scopeMap, which only this call fills.
        var graph = rebuildNode(state.RootNode, null, offset, batchIndex, version, nodeMap, scopeMap);
        foreach (var pair in scopeMap)
        {
            var oldScope = pair.Key;
            var scope = pair.Value;
            // A node or scope that isn't in its map comes back as null rather than throwing.
            scope.Node = mapped(nodeMap, oldScope.Node);
            // The null check comes first because mapped cannot look up a null key.
            scope.Parent = oldScope.Parent is null ? null : mapped(scopeMap, oldScope.Parent);
            var sources = new ScriptSource[oldScope.Sources.Count];
            for (var i = 0; i < sources.Length; i++)
            {
                sources[i] = remapSource(oldScope.Sources[i], offset, nodeMap, cteMap);
            }

            scope.Sources = sources;
            var ctes = new ScriptCte[oldScope.Ctes.Count];
            for (var i = 0; i < ctes.Length; i++)
            {
                ctes[i] = remapCte(oldScope.Ctes[i], offset, nodeMap, cteMap);
            }

            scope.Ctes = ctes;
            var selectItems = new ScriptSelectItem[oldScope.SelectItems.Count];
            for (var i = 0; i < selectItems.Length; i++)
            {
                var item = oldScope.SelectItems[i];
                selectItems[i] = new ScriptSelectItem
                {
                    Name = item.Name,
                    Start = item.Start + offset,
                    End = item.End + offset,
                    IsStar = item.IsStar,
                    StarQualifier = item.StarQualifier,
                    IsAlias = item.IsAlias,
                    AliasStart = item.AliasStart < 0 ? -1 : item.AliasStart + offset,
                    AliasEnd = item.AliasEnd < 0 ? -1 : item.AliasEnd + offset,
                };
            }

            scope.SelectItems = selectItems;
        }

        var references = new List<ScriptReference>(state.References.Count);
        foreach (var reference in state.References)
        {
            // Part start and end arrays are sized by their own counts and shifted separately,
            // while Parts is assigned as is and not rebuilt.
            var partStarts = new int[reference.PartStarts.Count];
            var partEnds = new int[reference.PartEnds.Count];
            for (var i = 0; i < partStarts.Length; i++)
            {
                partStarts[i] = reference.PartStarts[i] + offset;
            }

            for (var i = 0; i < partEnds.Length; i++)
            {
                partEnds[i] = reference.PartEnds[i] + offset;
            }

            references.Add(new ScriptReference
            {
                Kind = reference.Kind,
                Parts = reference.Parts,
                PartStarts = partStarts,
                PartEnds = partEnds,
                Start = reference.Start + offset,
                End = reference.End + offset,
                Scope = reference.Scope is null ? null : mapped(nodeMap, reference.Scope),
                BatchIndex = batchIndex,
            });
        }

        // Declarations carry no node links, so only their positions are shifted and the batch
        // index is restamped; Columns is assigned as is.
        var declarations = state.Declarations.Select(delegate(ScriptDeclaration declaration)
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
                    BatchIndex = batchIndex,
                };
            })
            .ToList();
        var remap = new ScriptBatch2();
        remap.BatchIndex = batchIndex;
        remap.Version = version;
        remap.Offset = offset;
        remap.Root = graph;
        remap.References = references;
        remap.Declarations = declarations;
        return remap;
    }

    /// <summary>
    /// Builds the copy in pre-order and records it in nodeMap before its children, so each child
    /// receives the copied parent. A node's scope is created empty here and filled in later by
    /// CloneBatch. The recursion depth equals the tree depth.
    /// </summary>
    private static ScriptNode rebuildNode(
        ScriptNode node,
        ScriptNode? parent,
        int delta,
        int batchIndex,
        int version,
        Dictionary<ScriptNode, ScriptNode> nodeMap,
        Dictionary<ScriptScope, ScriptScope> scopeMap)
    {
        var copy = new ScriptNode
        {
            Kind = node.Kind,
            Start = node.Start + delta,
            End = node.End + delta,
            Name = node.Name,
            Parent = parent,
            BatchIndex = batchIndex,
            Version = version,
        };
        nodeMap[node] = copy;
        if (node.Scope is not null)
        {
            var scope = new ScriptScope();
            scopeMap[node.Scope] = scope;
            copy.Scope = scope;
        }

        var children = new ScriptNode[node.Children.Count];
        for (var i = 0; i < children.Length; i++)
        {
            children[i] = rebuildNode(node.Children[i], copy, delta, batchIndex, version, nodeMap, scopeMap);
        }

        copy.Children = children;
        return copy;
    }

    /// <summary>
    /// Returns the copy registered for value, or null when value was never registered; callers
    /// check for null first, because a null key would make the dictionary lookup throw.
    /// </summary>
    private static T? mapped<T>(Dictionary<T, T> map, T? value) where T : class
    {
        if (!map.TryGetValue(value!, out var mapped))
        {
            return default(T);
        }

        return mapped;
    }

    /// <summary>
    /// Memoized through the shared map, so a CTE reached from several scopes or sources gets a
    /// single copy. The copy is registered before its Query is resolved.
    /// </summary>
    private static ScriptCte remapCte(
        ScriptCte cte,
        int delta,
        Dictionary<ScriptNode, ScriptNode> nodeMap,
        Dictionary<ScriptCte, ScriptCte> map)
    {
        if (map.TryGetValue(cte, out var mapped))
        {
            return mapped;
        }

        var copy = new ScriptCte
        {
            Name = cte.Name,
            NameStart = cte.NameStart + delta,
            NameEnd = cte.NameEnd + delta,
            Start = cte.Start + delta,
            End = cte.End + delta,
            Columns = cte.Columns,
            IsRecursive = cte.IsRecursive,
        };
        map[cte] = copy;
        copy.Query = cte.Query is null ? null : ScriptCloner2.mapped(nodeMap, cte.Query);
        return copy;
    }

    /// <summary>
    /// Each call builds a fresh source, but its CTE goes through remapCte, so sources that name the
    /// same CTE share one copy.
    /// </summary>
    private static ScriptSource remapSource(
        ScriptSource source,
        int delta,
        Dictionary<ScriptNode, ScriptNode> nodeMap,
        Dictionary<ScriptCte, ScriptCte> map)
    {
        return new ScriptSource
        {
            Kind = source.Kind,
            Name = source.Name,
            Alias = source.Alias,
            Parts = source.Parts,
            Start = source.Start + delta,
            End = source.End + delta,
            NameStart = source.NameStart + delta,
            NameEnd = source.NameEnd + delta,
            AliasStart = source.AliasStart < 0 ? -1 : source.AliasStart + delta,
            AliasEnd = source.AliasEnd < 0 ? -1 : source.AliasEnd + delta,
            Columns = source.Columns,
            Query = source.Query is null ? null : mapped(nodeMap, source.Query),
            Cte = source.Cte is null ? null : remapCte(source.Cte, delta, nodeMap, map),
            IsTarget = source.IsTarget,
        };
    }
}
