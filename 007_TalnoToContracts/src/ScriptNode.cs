/*
 * Models the results of script analysis. Nodes form a tree of statements and statement parts,
 * linked to their parents, each covering a half-open [Start, End) range of offsets, with
 * BatchIndex and Version tying it to a batch and a tree. Scopes attach to nodes and list the
 * sources, CTEs and select items visible there. A reference records a dotted name and its part
 * spans. A resolution links a reference to what it names: a catalog object or column, a source (or
 * ambiguous candidates), a CTE, a declaration or a select item.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalnoTo.Models;

namespace TalnoTo.Contracts
{
    public sealed class ScriptNode
    {
        public ScriptNodeKind Kind { get; set; }
        public int Start { get; set; }
        public int End { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Starts as an empty array, so walking a leaf needs no null check unless a caller assigns
        /// null.
        /// </summary>
        public IReadOnlyList<ScriptNode> Children { get; set; } = new ScriptNode[0];

        public ScriptNode Parent { get; set; }

        public ScriptScope Scope { get; set; }

        public int BatchIndex { get; set; }

        /// <summary>
        /// Tree version that produced this node.
        /// </summary>
        public int Version { get; set; }

        /// <summary>
        /// Compares ordinal values, so Root (0) and every kind from Source (1) to Reference (5) are
        /// parts, not statements. For example, CommonTableExpression (3) is a part and
        /// SelectStatement (7) is a statement. An alias such as Cte shares its member's value and
        /// falls in the same range.
        /// </summary>
        public bool IsStatement
        {
            get
            {
                return !(Kind == ScriptNodeKind.Root
                    || (Kind >= ScriptNodeKind.Source && Kind <= ScriptNodeKind.Reference));
            }
        }

        /// <summary>
        /// The alias names BlockStatement, IfStatement, Conditional and WhileStatement share values
        /// with the kinds listed here, so they count too. BeginEnd and ElseClause are not in the
        /// list.
        /// </summary>
        public bool IsCompound
        {
            get
            {
                return Kind == ScriptNodeKind.Block
                    || Kind == ScriptNodeKind.If
                    || Kind == ScriptNodeKind.While
                    || Kind == ScriptNodeKind.Loop
                    || Kind == ScriptNodeKind.TryCatch
                    || Kind == ScriptNodeKind.Case;
            }
        }

        public bool IsDefinition
        {
            get
            {
                return Kind == ScriptNodeKind.CreateProcedure
                    || Kind == ScriptNodeKind.CreateFunction
                    || Kind == ScriptNodeKind.CreateTrigger
                    || Kind == ScriptNodeKind.CreateView;
            }
        }

        /// <summary>
        /// End is excluded: a node spanning [10, 20) contains 19 but not 20, and a node with Start
        /// equal to End contains no offset.
        /// </summary>
        public bool Contains(int offset)
        {
            return offset >= Start && offset < End;
        }

        public override string ToString()
        {
            return Kind + (Name != null ? " " + Name : string.Empty) + " [" + Start + ".." + End + ")";
        }
    }

    public sealed class ScriptSource
    {
        public ScriptSourceKind Kind { get; set; }

        public string Name { get; set; }
        public string Alias { get; set; }

        public IReadOnlyList<string> Parts { get; set; } = new string[0];

        public int Start { get; set; }
        public int End { get; set; }

        public int NameStart { get; set; }
        public int NameEnd { get; set; }

        /// <summary>
        /// Both alias offsets default to -1 and keep that value unless the analysis sets an alias
        /// span.
        /// </summary>
        public int AliasStart { get; set; } = -1;
        public int AliasEnd { get; set; } = -1;

        public IReadOnlyList<string> Columns { get; set; }

        public ScriptNode Query { get; set; }

        public ScriptCte Cte { get; set; }

        public bool IsTarget { get; set; }

        public override string ToString()
        {
            // The dotted parts are shown only when Alias is set and differs from them. Name
            // "orders", Alias "o" and Parts dbo, orders give "Named orders (dbo.orders)".
            return Kind + " " + Name + (Alias != null && Alias != string.Join(".", Parts) ? " (" + string.Join(".", Parts) + ")" : string.Empty);
        }
    }

    public sealed class ScriptCte
    {
        public string Name { get; set; }
        public int NameStart { get; set; }
        public int NameEnd { get; set; }
        public int Start { get; set; }
        public int End { get; set; }

        public IReadOnlyList<string> Columns { get; set; }
        public ScriptNode Query { get; set; }

        public bool IsRecursive { get; set; }

        public override string ToString()
        {
            return "CTE " + Name;
        }
    }

    public sealed class ScriptSelectItem
    {
        public string Name { get; set; }
        public int Start { get; set; }
        public int End { get; set; }

        public int AliasStart { get; set; } = -1;
        public int AliasEnd { get; set; } = -1;

        public bool IsStar { get; set; }
        public string StarQualifier { get; set; }

        public bool IsAlias { get; set; }

        public override string ToString()
        {
            // Gives "t.*" for a qualified star, "*" for a bare one, and otherwise Name or
            // "(unnamed)".
            return IsStar ? (StarQualifier != null ? StarQualifier + ".*" : "*") : (Name ?? "(unnamed)");
        }
    }

    public sealed class ScriptScope
    {
        public ScriptNode Node { get; set; }
        public ScriptScope Parent { get; set; }

        public IReadOnlyList<ScriptSource> Sources { get; set; } = new ScriptSource[0];
        public IReadOnlyList<ScriptCte> Ctes { get; set; } = new ScriptCte[0];
        public IReadOnlyList<ScriptSelectItem> SelectItems { get; set; } = new ScriptSelectItem[0];

        public override string ToString()
        {
            return "scope of " + Node + ": " + Sources.Count + " sources";
        }
    }

    public sealed class ScriptDeclaration
    {
        public ScriptDeclarationKind Kind { get; set; }
        public string Name { get; set; }

        public string TypeText { get; set; }

        public int Start { get; set; }
        public int End { get; set; }

        public int NameStart { get; set; }
        public int NameEnd { get; set; }

        public IReadOnlyList<string> Columns { get; set; }

        public int BatchIndex { get; set; }

        public override string ToString()
        {
            return Kind + " " + Name;
        }
    }

    public sealed class ScriptReference
    {
        public ScriptReferenceKind Kind { get; set; }

        public IReadOnlyList<string> Parts { get; set; } = new string[0];

        public IReadOnlyList<int> PartStarts { get; set; } = new int[0];
        public IReadOnlyList<int> PartEnds { get; set; } = new int[0];

        public int Start { get; set; }
        public int End { get; set; }

        public ScriptNode Scope { get; set; }

        public int BatchIndex { get; set; }

        public override string ToString()
        {
            // Joins the parts with dots: a Qualified reference to dbo and t spanning 5 to 11
            // prints "Qualified dbo.t [5..11)".
            return Kind + " " + string.Join(".", Parts) + " [" + Start + ".." + End + ")";
        }
    }

    public sealed class ScriptResolution
    {
        public ScriptResolutionKind Kind { get; set; }
        public ScriptReference Reference { get; set; }

        public string Text { get; set; }

        public int Start { get; set; }
        public int End { get; set; }

        public ObjectRef Object { get; set; }

        public DbObject DbObject { get; set; }

        public DbColumn Column { get; set; }
        public string ColumnName { get; set; }

        /// <summary>
        /// Defaults to -1 until a resolution records which part of the reference it covers.
        /// </summary>
        public int PartIndex { get; set; } = -1;

        public ScriptSource Source { get; set; }

        /// <summary>
        /// Starts as an empty array, so a resolution with no candidates reads as zero items rather
        /// than null.
        /// </summary>
        public IReadOnlyList<ScriptSource> Candidates { get; set; } = new ScriptSource[0];

        public ScriptCte Cte { get; set; }

        public ScriptDeclaration Declaration { get; set; }

        public ScriptSelectItem SelectItem { get; set; }

        public string Message { get; set; }

        public string Code { get; set; }

        public override string ToString()
        {
            // The arrow and the object are added only when Object is set.
            return Kind + " " + Text + (Object != null ? " -> " + Object : string.Empty);
        }
    }

    public sealed class ScriptColumn
    {
        public string Name { get; set; }

        public string SourceName { get; set; }

        public ScriptSource Source { get; set; }

        public DbColumn Column { get; set; }

        public bool IsOuter { get; set; }

        public override string ToString()
        {
            // Prints SourceName and Name joined by a dot, such as "o.id".
            return SourceName + "." + Name;
        }
    }

    public sealed class ScriptAnalysisChangedEventArgs : EventArgs
    {
        public int Version { get; set; }
        public bool TextChanged { get; set; }
    }

    public interface IApprovalService
    {
        /// <summary>
        /// The returned task yields the decision as a bool.
        /// </summary>
        Task<bool> RequestAsync(ApprovalRequest request);
    }
}
