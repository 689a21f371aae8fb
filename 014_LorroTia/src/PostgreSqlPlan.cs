/*
 * Turns a query into an estimated PostgreSQL plan tree. GetAsync puts EXPLAIN (VERBOSE, FORMAT
 * JSON) in front of the SQL, runs it on a pool thread, reads the single scalar result as text and
 * passes it to Parse. Parse finds the "Plan" object whether the JSON is a top-level array or a
 * bare object. ToPlanNode then walks it recursively and builds one PlanNode per JSON node, with a
 * one-line detail summary, the node's own cost, its share of the root total and the remaining keys
 * as string properties. The root total is passed down unchanged, so every percentage is measured
 * against the whole plan.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.CommonCode;
using TalnoTo.Contracts;

namespace TalnoTo.Providers.PostgreSql
{
    public static class PostgreSqlPlan
    {
        public static Task<ExecutionPlan> GetAsync(IDbConnection connection, string sql, CancellationToken cancellation)
        {
            // The blocking ADO.NET calls run on a pool thread. The token is not given to Task.Run,
            // so cancellation is handled only inside the delegate, by the check and the
            // registration.
            return Task.Run(delegate
            {
                cancellation.ThrowIfCancellationRequested();
                string json;
                // While ExecuteScalar blocks, the registration calls command.Cancel, and errors
                // thrown by Cancel are swallowed. The registration is disposed before the command,
                // so the callback cannot reach a disposed command.
                using (IDbCommand command = connection.CreateCommand())
                using (cancellation.Register(() => { try { command.Cancel(); } catch (Exception) { } }))
                {
                    // The SQL is appended as it stands. EXPLAIN without ANALYZE plans the
                    // statement but does not run it, so all costs are estimates.
                    command.CommandText = "EXPLAIN (VERBOSE, FORMAT JSON) " + sql;
                    // Zero removes the time limit, so only the token can stop a slow plan.
                    command.CommandTimeout = 0;
                    json = Convert.ToString(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                }
                return Parse(json);
            }, CancellationToken.None);
        }

        public static ExecutionPlan Parse(string json)
        {
            object document = MiniJson.Parse(json);
            List<object> array = document as List<object>;
            // With an array, only the first element is used. An empty array, or a value that is
            // neither an array nor an object, leaves entry null and ends in the FormatException.
            JsonObject entry = array != null && array.Count > 0 ? array[0] as JsonObject : document as JsonObject;
            JsonObject root = entry == null ? null : entry.GetObject("Plan");
            if (root == null) throw new FormatException("EXPLAIN returned no plan.");

            // A missing root total becomes 0, which makes every node's percentage 0.
            double total = root.GetNumber("Total Cost") ?? 0;
            return new ExecutionPlan { Engine = "PostgreSQL", Raw = json, RawFormat = "JSON", RawFileExtension = ".json", CostUnit = "PostgreSQL cost units (not time)", Root = ToPlanNode(root, total) };
        }

        private static PlanNode ToPlanNode(JsonObject node, double total)
        {
            PlanNode result = new PlanNode { Operator = node.GetString("Node Type") ?? "(node)", EstimatedRows = node.GetNumber("Plan Rows") };

            List<string> parts = new List<string>();
            string relation = node.GetString("Relation Name");
            if (relation != null)
            {
                string schema = node.GetString("Schema");
                string alias = node.GetString("Alias");
                // Schema "public", relation "orders" and alias "o" give "on public.orders as o".
                // An alias equal to the relation name is left out.
                parts.Add("on " + (schema == null ? string.Empty : schema + ".") + relation + (alias != null && alias != relation ? " as " + alias : string.Empty));
            }
            string filter = node.GetString("Filter");
            if (filter != null) parts.Add("filter " + filter);
            foreach (string key in new[] { "Index Cond", "Hash Cond", "Merge Cond", "Join Filter", "Recheck Cond", "Sort Key" })
            {
                string value = node.GetString(key);
                // Each key present is used in lowercase as its own label, for example "hash cond
                // (a.id = b.id)".
                if (value != null) parts.Add(key.ToLowerInvariant() + " " + value);
            }
            List<object> output = node.GetArray("Output");
            if (output != null) parts.Add("cols " + string.Join(", ", output.Select(MiniJson.AsString)));
            // Parts are joined with a padded pipe. A node with none of these keys gets an empty
            // Detail.
            result.Detail = string.Join("  |  ", parts);

            double own = node.GetNumber("Total Cost") ?? 0;
            double children = 0;
            List<object> childArray = node.GetArray("Plans");
            if (childArray != null)
                foreach (JsonObject child in childArray.OfType<JsonObject>())
                {
                    result.Children.Add(ToPlanNode(child, total));
                    // The children's cumulative totals are read from the JSON, not from the
                    // PlanNodes just built.
                    children += child.GetNumber("Total Cost") ?? 0;
                }
            // PostgreSQL cost is cumulative, so a node's own share is its total minus its children's.
            result.Cost = Math.Max(0, own - children);
            // Root total 100, node total 40 and children at 25 and 10 give Cost 5 and 5%. The
            // clamp above keeps Cost at 0 when the children's totals are larger than the node's.
            result.CostPercent = total > 0 ? result.Cost / total * 100 : 0;

            // Every key except "Plans" is copied, including ones already shown in Detail. Arrays
            // are joined with commas, and values for which AsString returns null are dropped.
            foreach (KeyValuePair<string, object> item in node.Items)
            {
                if (item.Key == "Plans") continue;
                List<object> list = item.Value as List<object>;
                string text = list != null ? string.Join(", ", list.Select(MiniJson.AsString)) : MiniJson.AsString(item.Value);
                if (text != null) result.Properties.Add(new KeyValuePair<string, string>(item.Key, text));
            }
            return result;
        }
    }
}
