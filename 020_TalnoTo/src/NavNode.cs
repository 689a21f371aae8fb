using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Models;

namespace TalnoTo.NavigatorModel
{
    /// <summary>The UI-neutral navigator tree model.</summary>
    public sealed class NavNode
    {
        #region Construction

        private readonly Func<NavNode, IReadOnlyList<NavNode>> childrenFactory;
        private IReadOnlyList<NavNode> children;

        internal NavNode(NavNode parent, NavKind kind, string keySegment, string text,
                         Func<NavNode, IReadOnlyList<NavNode>> childrenFactory)
        {
            Parent = parent;
            Kind = kind;
            Text = text;
            Key = (parent == null ? string.Empty : parent.Key + "/") + NavPath.Escape(keySegment);
            this.childrenFactory = childrenFactory;
        }

        /// <summary>The leaf node representing an already loaded database object.</summary>
        public static NavNode ForObject(DbObject o)
        {
            if (o == null) throw new ArgumentNullException("o");

            NavKind kind;
            if (o is DbTable) kind = NavKind.Table;
            else if (o is DbView) kind = NavKind.View;
            else if (o is DbRoutine r) kind = r.RoutineKind == ObjectKind.Procedure ? NavKind.StoredProcedure
                                            : r.RoutineKind == ObjectKind.Function ? NavKind.ScalarFunction
                                            : NavKind.TableFunction;
            else if (o is DbSequence) kind = NavKind.Sequence;
            else if (o is DbSynonym) kind = NavKind.Synonym;
            else if (o is DbUserType) kind = NavKind.UserType;
            else if (o is DbTrigger) kind = NavKind.Trigger;
            else kind = NavKind.Table;

            string escapedComponent = string.IsNullOrEmpty(o.Schema) ? o.Name : o.Schema + "/" + o.Name;
            string key = escapedComponent;

            return new NavNode(null, kind, key, key, null)
            {
                Schema = o.Schema,
                Name = o.Name,
                Signature = o.Signature,
                Source = o
            };
        }

        #endregion
        #region Identity

        public NavNode Parent { get; private set; }
        public NavKind Kind { get; private set; }

        /// <summary>The structural sibling kind when <see cref="Kind"/> is <see cref="NavKind.Group"/>.</summary>
        public NavGroup Group { get; internal set; }

        /// <summary>The slash-separated, escaped and stable identity, for example
        /// <c>db/HR/HR%2FEMP_REPORT/columns</c>.  Unlike DevExpress' row handle it survives a
        /// rebuild of the tree, so selection, expansion and focus can be saved and restored.</summary>
        public string Key { get; private set; }

        public string Text { get; internal set; }
        public string Schema { get; internal set; }
        public string Name { get; internal set; }
        /// <summary>The overload signature of a routine, e.g. <c>getCount(?)</c>; empty for an
        /// object with only one definition.</summary>
        public string Signature { get; internal set; }
        /// <summary>Finer structural subtype, e.g. Parameters or OutputColumns.</summary>
        public string Subtype { get; internal set; }
        public bool IsSystem { get; internal set; }
        /// <summary>Description, comment, text shown after the name.</summary>
        public string Detail { get; internal set; }
        /// <summary>The number of children, or the number of dependencies.</summary>
        public int Count { get; internal set; }

        /// <summary>The object being displayed, or <c>null</c> for a pure group/folder.</summary>
        public DbObject Source { get; internal set; }

        /// <summary>A reference to the object being displayed, or <c>null</c> for a pure
        /// group/folder.</summary>
        public ObjectRef Ref
        {
            get { return Source == null ? null : Source.ToRef(); }
        }

        #endregion
        #region Children

        public bool HasChildren
        {
            get { return childrenFactory != null; }
        }

        /// <summary>Children are materialised once and reused, therefore expanding twice does not
        /// enumerate the catalogue again; refreshing means constructing the tree again.</summary>
        public IReadOnlyList<NavNode> Children
        {
            get
            {
                if (children == null)
                    children = childrenFactory == null ? (IReadOnlyList<NavNode>)new NavNode[0] : childrenFactory(this);
                return children;
            }
        }

        public IEnumerable<NavNode> Ancestors
        {
            get
            {
                var stack = new List<NavNode>();
                for (NavNode n = Parent; n != null; n = n.Parent) stack.Add(n);
                stack.Reverse();
                return stack;
            }
        }

        /// <summary>The caption actually displayed: "TABLES (12)" for a group, the name otherwise.</summary>
        public string DisplayText
        {
            get { return Kind == NavKind.Group ? Text + " (" + Count.ToString() + ")" : Text; }
        }

        public override string ToString() { return Key; }
        #endregion
    }

}
