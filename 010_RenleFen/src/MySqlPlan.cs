/*
 * Builds an ExecutionPlan tree for a MySQL statement. GetAsync runs on a pool thread and first
 * asks the server for EXPLAIN FORMAT=JSON, which Parse turns into nested PlanNode objects. If that
 * throws while cancellation has not been requested, it falls back to plain EXPLAIN rows through
 * Tabular, where each row becomes a child of one root node. Both query paths register a callback
 * that cancels the running command when the token fires. During JSON parsing, the query-wide cost
 * from the top block is passed down so each table node can compute its share.
 */
using TalnoTo.Contracts;
using TalnoTo.CommonCode;
using Localization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace TalnoTo.Providers.MySql;

public static class MySqlPlan
{
    /// <summary>
    /// The engine string is copied onto whichever plan is produced, and a token already cancelled
    /// before the task body runs throws instead of querying.
    /// </summary>
    public static Task<ExecutionPlan> GetAsync(IDbConnection connection, string sql, string engine, CancellationToken cancellation)
    {
        return Task.Run(() =>
        {
            cancellation.ThrowIfCancellationRequested();
            try { var p = Parse(Execute(connection, "EXPLAIN FORMAT=JSON " + sql, cancellation)); p.Engine = engine; return p; }
            catch (Exception) when (!cancellation.IsCancellationRequested) { var p = Tabular(connection, sql, cancellation); p.Engine = engine; return p; }
        });
    }
    /// <summary>
    /// Returns the first column of the first row as text. A CommandTimeout of 0 leaves the duration
    /// bounded only by the token, and errors from Cancel are swallowed inside the callback.
    /// </summary>
    private static string? Execute(IDbConnection c, string q, CancellationToken t)
    {
        using var cmd = c.CreateCommand();
        using var _ = t.Register(() => { try { cmd.Cancel(); } catch (Exception) { } });
        cmd.CommandText = q; cmd.CommandTimeout = 0;
        return Convert.ToString(cmd.ExecuteScalar(), CultureInfo.InvariantCulture);
    }
    /// <summary>
    /// Column names become a tab-separated header line in Raw. Each row becomes a child node whose
    /// Detail reads like "orders using idx where Using where", built from the table, key and Extra
    /// columns.
    /// </summary>
    private static ExecutionPlan Tabular(IDbConnection c, string sql, CancellationToken t)
    {
        var plan = new ExecutionPlan { RawFormat = "Text", RawFileExtension = ".txt", Note = "EXPLAIN JSON was not available; displaying EXPLAIN rows." };
        var raw = new StringBuilder(); var root = new PlanNode { Operator = "MySQL Plan" };
        using var cmd = c.CreateCommand(); using var _ = t.Register(() => { try { cmd.Cancel(); } catch (Exception) { } });
        cmd.CommandText = "EXPLAIN " + sql; cmd.CommandTimeout = 0;
        using var r = cmd.ExecuteReader(); var names = new List<string>();
        for (int i = 0; i < r.FieldCount; i++) names.Add(r.GetName(i));
        raw.AppendLine(string.Join("\t", names));
        while (r.Read())
        {
            // Case-insensitive, so lookups such as "Extra" or "rows" match whatever casing the
            // reader reports.
            var row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var values = new List<string>();
            // NULL columns become empty strings, which the later length checks and the property
            // filter treat as absent.
            for (int i = 0; i < r.FieldCount; i++) { var s = r.IsDBNull(i) ? string.Empty : Convert.ToString(r.GetValue(i), CultureInfo.InvariantCulture)!; row[names[i]] = s; values.Add(s); }
            raw.AppendLine(string.Join("\t", values));
            string type = Get(row, "type"), table = Get(row, "table"), key = Get(row, "key"), extra = Get(row, "Extra");
            var node = new PlanNode { Operator = AccessName(type), Detail = table + (key.Length > 0 ? " using " + key : string.Empty) + (extra.Length > 0 ? " where " + extra : string.Empty) };
            // A rows value that does not parse as a number leaves EstimatedRows unset.
            if (double.TryParse(Get(row, "rows"), NumberStyles.Float, CultureInfo.InvariantCulture, out var dRows)) node.EstimatedRows = dRows;
            foreach (var property in row) if (property.Value.Length > 0) node.Properties.Add(property);
            root.Children.Add(node);
        }
        // Trims the newline left by the last AppendLine.
        plan.Raw = raw.ToString().TrimEnd('\r', '\n'); plan.Root = root;
        return plan;
    }
    /// <summary>
    /// A missing column yields an empty string, so the Detail building above never sees null.
    /// </summary>
    private static string Get(Dictionary<string, string> row, string name) => row.TryGetValue(name, out var value) ? value : string.Empty;

    /// <summary>
    /// Throws FormatException unless the text is a JSON object with a query_block, and GetAsync
    /// treats that as a reason to use the tabular fallback.
    /// </summary>
    public static ExecutionPlan Parse(string? json)
    {
        var obj = MiniJson.Parse(json) as JsonObject;
        var query = obj?.GetObject("query_block") ?? throw new FormatException("The selected MySQL plan is unavailable.");
        return new ExecutionPlan { Raw = json, RawFormat = "JSON", RawFileExtension = ".json", CostUnit = "MySQL query cost", Root = ParseBlock(query, QueryCost(query)) };
    }
    /// <summary>
    /// A missing cost_info or query_cost yields 0, which later leaves CostPercent null for every
    /// table.
    /// </summary>
    private static double QueryCost(JsonObject block)
    {
        var info = block.GetObject("cost_info");
        return info?.GetNumber("query_cost") ?? 0;
    }
    /// <summary>
    /// The same total is threaded into every nested block, so percentages are relative to the whole
    /// query. For example, Detail becomes "select_id 1" followed by any message.
    /// </summary>
    private static PlanNode ParseBlock(JsonObject o, double total)
    {
        var node = new PlanNode { Operator = StringTable.Text295(), Detail = o.Has("select_id") ? "select_id " + o.GetString("select_id") : string.Empty };
        string? message = o.GetString("message");
        if (message != null) node.Detail = (node.Detail.Length > 0 ? node.Detail + ' ' : string.Empty) + message;
        foreach (PlanNode child in Children(o, total)) node.Children.Add(child); AddProperties(node, o); return node;
    }
    /// <summary>
    /// Walks o's items in order. query_block and table entries become nodes, and other nested
    /// objects are searched through without adding a node of their own. Arrays contribute only
    /// those elements that contain a table, query_block or nested_loop at some depth.
    /// </summary>
    private static IEnumerable<PlanNode> Children(JsonObject o, double total)
    {
        foreach (var property in o.Items)
        {
            if (property.Key == "query_block")
                yield return ParseBlock((JsonObject)property.Value!, total);
            else if (property.Key == "table" && property.Value is JsonObject table)
                yield return Table(table, total);
            else if (property.Value is JsonObject nested)
                foreach (PlanNode child in Children(nested, total)) yield return child;
            else if (property.Value is List<object?> list)
                foreach (JsonObject item in list.OfType<JsonObject>())
                    if (ContainsBlockChild(item)) foreach (PlanNode child in Children(item, total)) yield return child;
        }
    }
    /// <summary>
    /// Searches recursively through objects and arrays for any plan-bearing key at any depth.
    /// </summary>
    private static bool ContainsBlockChild(JsonObject o)
    {
        foreach (var p in o.Items)
        {
            if (p.Key == "table" || p.Key == "query_block" || p.Key == "nested_loop") return true;
            if (p.Value is JsonObject nested && ContainsBlockChild(nested)) return true;
            if (p.Value is List<object?> list && list.OfType<JsonObject>().Any(ContainsBlockChild)) return true;
        }
        return false;
    }
    private static PlanNode Table(JsonObject o, double total)
    {
        string access = o.GetString("access_type") ?? string.Empty, table = o.GetString("table_name") ?? string.Empty, key = o.GetString("key");
        // rows_examined_per_scan is preferred over rows when both are present.
        var node = new PlanNode { Operator = AccessName(access), EstimatedRows = o.GetNumber("rows_examined_per_scan") ?? o.GetNumber("rows") };
        string? condition = o.GetString("attached_condition") ?? o.GetString(StringTable.Text305());
        node.Detail = table + (key is null ? string.Empty : " using " + key) + (condition is null ? string.Empty : " where " + condition);
        JsonObject? cost = o.GetObject("cost_info");
        if (cost is not null)
        {
            double? rowCost = cost.GetNumber("read_cost"), eval = cost.GetNumber("eval_cost");
            if (rowCost is not null || eval is not null)
            {
                // Example: read_cost 2.5 and eval_cost 0.5 give Cost 3, and with a total of 12,
                // CostPercent is 25.
                node.Cost = (rowCost ?? 0) + (eval ?? 0);
                node.CostPercent = total > 0 ? ((node.Cost / total) * 100) : null;
            }
            // Every cost_info entry that MiniJson.AsString can render is also listed as a property
            // prefixed "Cost ".
            foreach (var pair in cost.Items)
            {
                string? value = MiniJson.AsString(pair.Value);
                if (value is not null) node.Properties.Add(new KeyValuePair<string, string>("Cost " + pair.Key, value));
            }
        }
        AddProperties(node, o);
        // Table objects can hold nested blocks or tables, so their children are collected
        // recursively with the same total.
        foreach (PlanNode child in Children(o, total)) node.Children.Add(child);
        return node;
    }
    /// <summary>
    /// Arrays holding only non-object, non-array items are joined with ", ". Any value for which
    /// MiniJson.AsString returns null is skipped.
    /// </summary>
    private static void AddProperties(PlanNode node, JsonObject o)
    {
        foreach (var pair in o.Items)
        {
            string? value = pair.Value is List<object?> list && list.All(i => !(i is JsonObject) && !(i is List<object?>))
                ? string.Join(", ", list.Select(MiniJson.AsString)) : MiniJson.AsString(pair.Value);
            if (value is not null) node.Properties.Add(new KeyValuePair<string, string>(pair.Key, value));
        }
    }
    private static string Friendly(string key)
    {
        string text = key.Replace('_', ' ');
        return text.Length != 0 ? char.ToUpperInvariant(text[0]) + text.Substring(1) : text;
    }
    /// <summary>
    /// Lowercases the input and maps the empty string and some table-driven names first, then maps
    /// known MySQL access types to labels. Unrecognised types come back unchanged, so "ALL" gives
    /// "All Rows" while "foo" gives "foo". A null type is treated as empty.
    /// </summary>
    public static string AccessName(string type)
    {
        string key = (type ?? string.Empty).ToLowerInvariant();
        if (key.Length == 0) return StringTable.Text332();
        if (key == StringTable.Text317()) return StringTable.Text327();
        if (key == StringTable.Text320() || key == StringTable.Text321()) return StringTable.Text329();
        return key switch
        {
            "all" => "All Rows", "ref" => "Ref", "eq_ref" => "Unique Row", "const" => "Const", "system" => "Const", "range" => "Range Scan", "index" => "Index Scan", "fulltext" => "Fulltext Scan", "index_merge" => "Index Merge Join", _ => type
        };
    }
}
