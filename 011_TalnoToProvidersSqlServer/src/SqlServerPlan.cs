/*
 * Produces an estimated plan tree from SQL Server. It runs one string-table statement, then
 * executes the caller's SQL and collects the first column of every row of every result set as XML
 * text, and finally runs a second statement in a finally block. Only the first XML fragment is
 * parsed into an ExecutionPlan, whose PlanNode tree is built recursively from nested operator
 * elements. Later fragments only add to the statement count. Each node's own cost is its subtree
 * cost minus its direct children's subtree costs, shown as a percentage of the top operator's
 * subtree cost.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using TalnoTo.Contracts;
using Strings;

namespace TalnoTo.Providers.SqlServer
{
    /// <summary>
    /// SQL Server execution plan: switch the XML plan output on, execute the SQL, parse
    /// the returned XML. Cancellation cancels the in-flight command, so pressing Cancel
    /// genuinely stops the estimation.
    /// </summary>
    public static class SqlServerPlan
    {
        /// <summary>
        /// Every element lookup below is qualified with this namespace, so elements in any other
        /// namespace are ignored.
        /// </summary>
        static readonly XNamespace NS = StringTable.CachedString310();

        /// <summary>
        /// Runs on a thread-pool thread. A token already cancelled throws
        /// OperationCanceledException before anything runs, and the task fails if no fragment comes
        /// back or the XML does not parse.
        /// </summary>
        public static Task<ExecutionPlan> GetAsync(IDbConnection connection, string sql, CancellationToken cancellation)
        {
            return Task.Run(() =>
            {
                cancellation.ThrowIfCancellationRequested();
                var fragments = new List<string>();
                // This runs outside the try, so if the setup statement fails, the teardown is
                // skipped and the exception propagates.
                Execute(connection, StringTable.CachedString12(), cancellation);
                try
                {
                    using (var cmd = connection.CreateCommand())
                    using (cancellation.Register(() => { try { cmd.Cancel(); } catch (Exception) { } }))
                    {
                        cmd.CommandText = sql;
                        // Zero removes the command time limit, so only cancellation can stop a
                        // long estimation.
                        cmd.CommandTimeout = 0;
                        using (var reader = cmd.ExecuteReader())
                        {
                            // Walks every result set. Rows with no columns or with a null first
                            // column are skipped.
                            do
                            {
                                while (reader.Read())
                                {
                                    if (reader.FieldCount > 0 && !reader.IsDBNull(0))
                                        fragments.Add(Convert.ToString(reader.GetValue(0), CultureInfo.InvariantCulture));
                                }
                            }
                            while (reader.NextResult());
                        }
                    }
                }
                finally
                {
                    // Uses CancellationToken.None and swallows failures, so the teardown still
                    // runs after cancellation and cannot replace an exception from the main
                    // command.
                    try { Execute(connection, StringTable.CachedString13(), CancellationToken.None); }
                    catch (Exception) { }
                }
                if (fragments.Count == 0)
                    throw new InvalidOperationException(StringTable.CachedString487());
                // Only the first fragment becomes the tree. For example, fragments counting 2, 1
                // and 3 statements give StatementCount 2 + 1 + 3 = 6.
                var plan = Parse(fragments[0]);
                for (int i = 1; i < fragments.Count; i++)
                    plan.StatementCount += CountStatements(fragments[i]);
                // The note is rebuilt here because Parse set it from the first fragment's count
                // alone.
                if (plan.StatementCount > 1)
                    plan.Note = StringTable.CachedString278() + plan.StatementCount + StringTable.CachedString279();
                return plan;
            });
        }
        /// <summary>
        /// Runs one statement for its side effect and discards any row count.
        /// </summary>
        static void Execute(IDbConnection c, string sql, CancellationToken cancellation)
        {
            using (var cmd = c.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Sums the child-element counts of one named element under every element matching another
        /// name. For example, matches with 3 and 2 children give 5. The result is at least 1 even
        /// when nothing matches, and malformed XML throws.
        /// </summary>
        public static int CountStatements(string xml)
        {
            var doc = XDocument.Parse(xml);
            return Math.Max(1, doc.Descendants(NS + StringTable.CachedString273()).Select(b => b.Element(NS + StringTable.CachedString480()))
                .Where(s => s != null).Sum(s => s.Elements().Count()));
        }

        /// <summary>Parses a SHOWPLAN_XML document, estimates only (no actual execution).</summary>
        public static ExecutionPlan Parse(string xml)
        {
            var doc = XDocument.Parse(xml);
            var result = new ExecutionPlan
            {
                Engine = StringTable.CachedString274(),
                Raw = xml,
                RawFormat = StringTable.CachedString275(),
                RawFileExtension = StringTable.CachedString276(),
                CostUnit = StringTable.CachedString277(),
                StatementCount = CountStatements(xml)
            };
            if (result.StatementCount > 1)
                result.Note = StringTable.CachedString278() + result.StatementCount + StringTable.CachedString279();

            // Collects, in document order, every element in the plan namespace whose local name
            // starts with the string-table prefix.
            var statements = doc.Descendants()
                .Where(d => d.Name.Namespace == NS && d.Name.LocalName.StartsWith(StringTable.CachedString481(), StringComparison.Ordinal))
                .ToList();
            // Prefers the first collected element that has the plan child used below. Otherwise it
            // takes the first collected element.
            var stmt = statements.FirstOrDefault(d => d.Element(NS + StringTable.CachedString282()) != null)
                       ?? statements.FirstOrDefault(d => d.Name.Namespace == NS && d.Name.LocalName.StartsWith(StringTable.CachedString481(), StringComparison.Ordinal));
            // With no matching element, the result gets a placeholder root and no Sql.
            if (stmt == null)
            {
                result.Root = new PlanNode { Operator = StringTable.CachedString280() };
                return result;
            }
            result.Sql = (string)stmt.Attribute(StringTable.CachedString281());

            var queryPlan = stmt.Element(NS + StringTable.CachedString282());
            var relOp = queryPlan == null ? null : queryPlan.Element(NS + StringTable.CachedString283());
            // A statement without an operator tree gets a single node. Its label comes from a
            // statement attribute or a fallback, and its detail is the whitespace-collapsed SQL.
            if (relOp == null)
            {
                result.Root = new PlanNode
                {
                    Operator = (string)stmt.Attribute(StringTable.CachedString284()) ?? StringTable.CachedString285(),
                    Detail = NormalizeSql(result.Sql)
                };
                result.Note = StringTable.CachedString286();
                return result;
            }

            // The top operator's subtree cost is the 100% reference for every node. If it is
            // missing or unparsable it becomes 0, and then every percentage is 0.
            double totalSubtree = GetDouble(relOp.Attribute(StringTable.CachedString287())) ?? 0;
            result.Root = ParseNode(relOp, totalSubtree);
            return result;
        }
        static PlanNode ParseNode(XElement relOp, double totalSubtreeCost)
        {
            // When a logical name exists and differs from the physical one, both go into the
            // label. Otherwise the physical name, or a fallback, is used.
            string physical = (string)relOp.Attribute(StringTable.CachedString288()) ?? StringTable.CachedString289();
            string logical = (string)relOp.Attribute(StringTable.CachedString290());
            var node = new PlanNode
            {
                Operator = logical != null && logical != physical ? physical + StringTable.CachedString291() + logical + StringTable.CachedString292() : physical,
                EstimatedRows = GetDouble(relOp.Attribute(StringTable.CachedString293()))
            };
            // The first child element whose name is none of the four excluded names is treated as
            // the detail element. It may be null.
            var detailElement = relOp.Elements().FirstOrDefault(e => e.Name != NS + StringTable.CachedString482()
                                                                     && e.Name != NS + StringTable.CachedString483()
                                                                     && e.Name != NS + StringTable.CachedString484()
                                                                     && e.Name != NS + StringTable.CachedString485());
            var detailSource = detailElement == null ? null : detailElement.Element(NS + StringTable.CachedString294());
            if (detailSource != null)
            {
                var parts = new[] { StringTable.CachedString295(), StringTable.CachedString296(), StringTable.CachedString297() }
                    .Select(a => (string)detailSource.Attribute(a))
                    .Where(s => !string.IsNullOrEmpty(s))
                    .ToArray();
                var indexed = (string)detailSource.Attribute(StringTable.CachedString298());
                // Non-empty parts are joined with a separator. The indexed value, with its own
                // prefix, is appended only when it is non-empty.
                node.Detail = string.Join(StringTable.CachedString5(), parts) + (string.IsNullOrEmpty(indexed) ? string.Empty : StringTable.CachedString299() + indexed);
            }
            // The second name is a fallback, but the property is always stored under the first
            // name.
            string runtimeMode = FirstMetadata(detailElement, StringTable.CachedString300()) ?? FirstMetadata(detailElement, StringTable.CachedString301());
            if (runtimeMode != null)
                node.Properties.Add(new KeyValuePair<string, string>(StringTable.CachedString300(), runtimeMode));

            var children = new List<XElement>();
            // Child operators are the operator elements exactly one level inside any direct child
            // element. Deeper operators are reached through recursion.
            foreach (var input in relOp.Elements())
                children.AddRange(input.Elements(NS + StringTable.CachedString283()));
            double subtreeCost = GetDouble(relOp.Attribute(StringTable.CachedString287())) ?? 0;
            double childrenCost = 0;
            foreach (var child in children)
            {
                node.Children.Add(ParseNode(child, totalSubtreeCost));
                childrenCost += GetDouble(child.Attribute(StringTable.CachedString287())) ?? 0;
            }
            // For example, a subtree cost of 10 with children costing 6 and 3 gives an own cost of
            // 1, which is 5% of a total of 20. The result is clamped at 0 when the children's
            // estimates exceed the parent's.
            double cost = Math.Max(0, subtreeCost - childrenCost);
            node.Cost = cost;
            node.CostPercent = totalSubtreeCost > 0 ? cost / totalSubtreeCost * 100 : 0;
            // Each listed attribute present on the operator is copied as a raw string property in
            // this fixed order, after any runtime-mode entry.
            foreach (var attr in new[] { StringTable.CachedString288(), StringTable.CachedString290(), StringTable.CachedString293(), StringTable.CachedString302(), StringTable.CachedString303(), StringTable.CachedString304(), StringTable.CachedString287(), StringTable.CachedString305(), StringTable.CachedString306(), StringTable.CachedString307() })
            {
                string value = (string)relOp.Attribute(attr);
                if (value != null)
                    node.Properties.Add(new KeyValuePair<string, string>(attr, value));
            }
            return node;
        }
        static string FirstMetadata(XElement detailElement, string name)
        {
            if (detailElement == null)
                return null;
            var container = detailElement.Element(NS + name);
            if (container == null)
                return null;
            // Returns the first non-empty attribute value found on any matching descendant, or
            // null.
            return container.Descendants(NS + StringTable.CachedString308()).Select(c => (string)c.Attribute(StringTable.CachedString486()))
                .FirstOrDefault(s => !string.IsNullOrEmpty(s));
        }
        static double? GetDouble(XAttribute attribute)
        {
            double v;
            // Invariant culture with the float style accepts exponent forms such as 1.5E-05. A
            // missing or unparsable attribute yields null rather than 0.
            return attribute != null && double.TryParse(attribute.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? (double?)v : null;
        }
        static string NormalizeSql(string sql)
        {
            // Splitting with RemoveEmptyEntries drops runs of spaces, tabs and line breaks as well
            // as leading and trailing whitespace. The remaining words are rejoined with the
            // string-table separator.
            return sql == null ? null : string.Join(StringTable.CachedString309(), sql.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
