/*
 * Produces an estimated execution plan by running EXPLAIN PLAN under a random statement id and
 * reading that id's rows back from PLAN_TABLE in ID order. Those rows are turned into a node tree
 * by Build. The tree text then becomes the raw view, unless the DBMS_XPLAN query for the same id
 * succeeds, in which case its output replaces it. The rows for the id are deleted in a finally
 * block, whether or not the earlier steps failed. Build is public and needs only a list of Row, so
 * a plan can be built without a connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.Contracts;

namespace TalnoTo.Providers.Oracle
{
    /// <summary>
    /// Estimated plans for Oracle via EXPLAIN PLAN into PLAN_TABLE. The tree is rebuilt from ID/PARENT_ID;
    /// the raw view is DBMS_XPLAN.DISPLAY for the same statement.
    /// </summary>
    public static class OraclePlan
    {
        /// <summary>
        /// The database calls here are synchronous, so the whole sequence runs inside Task.Run. The
        /// token is checked once before starting and is then wired only to the EXPLAIN command; the
        /// reads and the raw query do not observe it.
        /// </summary>
        public static Task<ExecutionPlan> GetAsync(IDbConnection connection, string sql, CancellationToken cancellation)
        {
            return Task.Run(() =>
            {
                cancellation.ThrowIfCancellationRequested();
                // The id is "EZP" plus the first 20 hex digits of a new GUID in upper case, 23
                // characters in all. It is unique per call, so the SELECT and DELETE touch only
                // this call's rows even if other plans share PLAN_TABLE.
                var planId = "EZP" + Guid.NewGuid().ToString("N").Substring(0, 20).ToUpperInvariant();
                try
                {
                    ExecuteNonQuery(connection, "EXPLAIN PLAN SET STATEMENT_ID = '" + planId + "' FOR " + sql, cancellation);

                    var rows = new List<Row>();
                    using (var cmd = connection.CreateCommand())
                    {
                        // ORDER BY ID matters because Build links a row to its parent only when
                        // the parent was read earlier.
                        cmd.CommandText =
                            "SELECT ID, PARENT_ID, OPERATION, OPTIONS, OBJECT_OWNER, OBJECT_NAME, COST, CARDINALITY, "
                            + "ACCESS_PREDICATES, FILTER_PREDICATES "
                            + "FROM PLAN_TABLE WHERE STATEMENT_ID = '" + planId + "' ORDER BY ID";
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                rows.Add(new Row
                                {
                                    Id = Convert.ToInt64(reader.GetValue(0), CultureInfo.InvariantCulture),
                                    ParentId = reader.IsDBNull(1) ? (long?)null : Convert.ToInt64(reader.GetValue(1), CultureInfo.InvariantCulture),
                                    Operation = Text(reader, 2),
                                    Options = Text(reader, 3),
                                    Owner = Text(reader, 4),
                                    Object = Text(reader, 5),
                                    Cost = Number(reader, 6),
                                    Rows = Number(reader, 7),
                                    Access = Text(reader, 8),
                                    Filter = Text(reader, 9)
                                });
                            }
                        }
                    }
                    // Build sets Raw to its own tree text, and the DBMS_XPLAN output replaces that
                    // only when RawPlan returns non-null.
                    var plan = Build(rows);
                    var raw = RawPlan(connection, planId);
                    if (raw != null) plan.Raw = raw;
                    return plan;
                }
                finally
                {
                    // CancellationToken.None is used so that a cancelled request still removes its
                    // rows. Exceptions are swallowed so that a failed cleanup cannot replace the
                    // plan result or the exception already in flight.
                    try { ExecuteNonQuery(connection, "DELETE FROM PLAN_TABLE WHERE STATEMENT_ID = '" + planId + "'", CancellationToken.None); }
                    catch (Exception) { }
                }
            });
        }

        /// <summary>
        /// While the command runs, a cancelled token calls command.Cancel. The registration is
        /// disposed before the command, so the callback cannot reach a disposed command, and any
        /// error thrown by Cancel is ignored.
        /// </summary>
        private static void ExecuteNonQuery(IDbConnection connection, string sql, CancellationToken cancellation)
        {
            using (var command = connection.CreateCommand())
            {
                using (var registration = cancellation.Register(() =>
                {
                    try { command.Cancel(); } catch (Exception) { }
                }))
                {
                    command.CommandText = sql;
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns the output lines joined with Environment.NewLine, with null lines kept as empty
        /// strings. Any failure returns null, so the caller keeps the tree text instead.
        /// </summary>
        private static string RawPlan(IDbConnection connection, string planId)
        {
            try
            {
                var lines = new List<string>();
                using (var cmd = connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT PLAN_TABLE_OUTPUT FROM TABLE(DBMS_XPLAN.DISPLAY('PLAN_TABLE', '" + planId + "', 'TYPICAL'))";
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            lines.Add(reader.IsDBNull(0) ? string.Empty : Convert.ToString(reader.GetValue(0), CultureInfo.InvariantCulture));
                        }
                    }
                }
                return string.Join(Environment.NewLine, lines);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Maps DBNull to null; any other value is converted with the invariant culture.
        /// </summary>
        private static string Text(IDataReader reader, int i)
        {
            return reader.IsDBNull(i) ? null : Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Maps DBNull to null, so that a missing COST or CARDINALITY stays distinct from zero; a
        /// value of 12 becomes 12.0.
        /// </summary>
        private static double? Number(IDataReader reader, int i)
        {
            return reader.IsDBNull(i) ? (double?)null : Convert.ToDouble(reader.GetValue(i), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// One PLAN_TABLE row as read by GetAsync; Rows carries CARDINALITY, and Access and Filter
        /// carry the two predicate columns.
        /// </summary>
        public sealed class Row
        {
            public long Id { get; set; }
            public long? ParentId { get; set; }
            public string Operation { get; set; }
            public string Options { get; set; }
            public string Owner { get; set; }
            public string Object { get; set; }
            public double? Cost { get; set; }
            public double? Rows { get; set; }
            public string Access { get; set; }
            public string Filter { get; set; }
        }

        /// <summary>
        /// The first pass creates one node per row and attaches it to its parent when that parent's
        /// ID has already been seen. The first row without a known parent becomes the root, and
        /// later rows of that kind are not linked anywhere. The second pass replaces each cost with
        /// the node's own share.
        /// </summary>
        public static ExecutionPlan Build(IList<Row> rows)
        {
            var plan = new ExecutionPlan
            {
                Engine = OracleProvider.Name,
                RawFormat = ExecutionPlan.RawFormatOracleText,
                RawFileExtension = ExecutionPlan.RawFileExtensionOracle,
                CostUnit = ExecutionPlan.CostUnitOracle
            };
            var byId = new Dictionary<long, PlanNode>();
            var costById = new Dictionary<long, double?>();
            PlanNode root = null;
            foreach (var row in rows)
            {
                var node = new PlanNode
                {
                    Operator = row.Operation + (string.IsNullOrEmpty(row.Options) ? string.Empty : " " + row.Options),
                    EstimatedRows = row.Rows
                };
                var parts = new List<string>();
                // The object is shown as OWNER.NAME, or as NAME alone when the owner is empty.
                // Parts are separated by three spaces, and a row with none of them gets an empty
                // Detail.
                if (!string.IsNullOrEmpty(row.Object)) parts.Add((string.IsNullOrEmpty(row.Owner) ? string.Empty : row.Owner + ".") + row.Object);
                if (!string.IsNullOrEmpty(row.Access)) parts.Add("access = " + row.Access);
                if (!string.IsNullOrEmpty(row.Filter)) parts.Add("filter = " + row.Filter);
                node.Detail = string.Join("   ", parts);
                // The property keeps the row's full COST, formatted with two decimals, so 7
                // becomes "7.00".
                if (row.Cost != null) node.Properties.Add(new KeyValuePair<string, string>("cost", row.Cost.Value.ToString("F2", CultureInfo.InvariantCulture)));
                byId[row.Id] = node;
                costById[row.Id] = row.Cost;

                if (row.ParentId != null && byId.TryGetValue(row.ParentId.Value, out var parent))
                {
                    parent.Children.Add(node);
                    continue;
                }
                if (root == null) root = node;
            }
            // The total is the first row's cost, which is the top of the plan when rows arrive in
            // ID order. With no rows or a null cost it is 0, which sets every percentage to 0.
            var total = rows.Count > 0 && rows[0].Cost != null ? rows[0].Cost.Value : 0d;
            // Each row's COST is treated as including its direct children, so subtracting their
            // costs leaves the node's own cost, clamped at 0. For example, a parent at 10 with
            // children at 4 and 3 gets 3, which is 30% of a total of 10. Rows with a null cost
            // keep the default node cost.
            foreach (var row in rows)
            {
                if (row.Cost == null) continue;
                var childSum = 0d;
                foreach (var child in rows)
                {
                    if (child.ParentId == row.Id && child.Cost != null) childSum += child.Cost.Value;
                }
                var node = byId[row.Id];
                node.Cost = Math.Max(0, row.Cost.Value - childSum);
                node.CostPercent = total > 0 ? node.Cost / total * 100 : 0;
            }
            // With no rows, or when no root was found, a placeholder "(plan)" node is used, so
            // Root is never null.
            plan.Root = root ?? new PlanNode { Operator = "(plan)" };
            plan.Raw = plan.ToTreeText();
            return plan;
        }
    }
}
