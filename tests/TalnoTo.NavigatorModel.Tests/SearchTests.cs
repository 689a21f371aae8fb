using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.Models;
using Xunit;

namespace TalnoTo.NavigatorModel.Tests
{
    public class SearchTests
    {
        private static DatabaseSnapshot Snapshot()
        {
            var snapshot = new DatabaseSnapshot();
            snapshot.Tables.Add(Objects.Orders());
            snapshot.Tables.Add(new DbTable { Schema = "hr", Name = "Customers" });
            snapshot.Views.Add(new DbView { Schema = "dbo", Name = "OrderTotals", Columns = { new DbColumn { Name = "CustomerName" } } });
            snapshot.Routines.Add(Objects.Procedure());
            snapshot.SystemObjects = new List<DbObject> { new DbTable { Schema = "sys", Name = "customer_cache" } };
            return snapshot;
        }

        private static SearchResults Run(string text, SearchOptions options = null, int max = 5000, bool system = false)
        {
            string error;
            int timedOut;
            var request = new ObjectSearchRequest { Text = text, Options = options ?? new SearchOptions(), MaxResults = max, IncludeSystem = system };
            SearchResults results = MetadataSearch.Run(Snapshot(), request, out error, out timedOut);
            Assert.Null(error);
            return results;
        }

        [Fact]
        public void NamesColumnsAndParametersMatchAndSortByKind()
        {
            SearchResults results = Run("custom");
            Assert.Equal(new[] { "dbo.Orders", "hr.Customers", "dbo.OrderTotals" }, results.Select(h => h.Display));
            SearchHit orders = results.Hits[0];
            Assert.False(orders.InName);
            Assert.Equal("column", orders.MatchedIn);
            Assert.Equal("Customer", orders.MatchText);
            Assert.Equal("name", results.Hits[1].MatchedIn);
            Assert.Equal("Customers", results.Hits[1].MatchText);
            Assert.Equal("Objects found: 3 (names 1, columns 2)", results.Summary());

            SearchHit ship = Run("WHEN").Single();
            Assert.Equal(SearchKind.Procedure, ship.Kind);
            Assert.Equal("Procedure", ship.KindText);
            Assert.Equal("@when", ship.MatchText);
            SearchResults first = Run("order", max: 1);
            Assert.True(first.Truncated);
            Assert.Equal("Objects found: 1 (names 1) · only the first 1 are listed: refine your search", first.Summary());
        }

        [Fact]
        public void WholeWordMatchCaseAndSystemObjectsNarrowTheSearch()
        {
            Assert.Equal(new[] { "dbo.Orders" }, Run("customer", new SearchOptions { WholeWord = true }).Select(h => h.Display));
            Assert.Empty(Run("customer", new SearchOptions { MatchCase = true }));
            SearchHit cache = Run("cache", system: true).Single();
            Assert.True(cache.IsSystem);
            Assert.Empty(Run("cache"));
        }

        [Fact]
        public void ABadPatternOrEmptyTextFindsNothing()
        {
            string error;
            int timedOut;
            SearchResults results = MetadataSearch.Run(Snapshot(), new ObjectSearchRequest { Text = "(", Options = new SearchOptions { Regex = true } }, out error, out timedOut);
            Assert.NotNull(error);
            Assert.Empty(results);
            Assert.Empty(Run("   "));

            SearchResults all = MetadataSearch.ListAll(Snapshot(), new ObjectSearchRequest { Kind = SearchKind.Table, Schema = "HR" });
            Assert.Equal(new[] { "hr.Customers" }, all.Select(h => h.Display));
            Assert.Equal(new[] { "dbo", "hr" }, MetadataSearch.Schemas(Snapshot()));
        }

        [Fact]
        public void TheMatcherAnchorsWildcardNamesButNotCode()
        {
            string error;
            var wild = new SearchOptions { Wildcards = true };
            Assert.True(TextMatcher.Create("ord*", wild, true, out error).IsMatch("Orders"));
            Assert.False(TextMatcher.Create("ord*", wild, true, out error).IsMatch("BigOrders"));
            Assert.True(TextMatcher.Create("ord*", wild, false, out error).IsMatch("select * from BigOrders"));
            TextMatcher word = TextMatcher.Create("id", new SearchOptions { WholeWord = true }, false, out error);
            Assert.Equal(new[] { 7, 22 }, word.Matches("select id, idx, #id, @id from t").Select(s => s.Start));
            Assert.Null(TextMatcher.Create("[", new SearchOptions { Regex = true }, false, out error));
            Assert.NotNull(error);
        }

        [Fact]
        public void CodeLinesAreNumberedFromOneAndOffsetFromTheStart()
        {
            string error;
            TextMatcher matcher = TextMatcher.Create("total", null, false, out error);
            string body = "create view v as\r\nselect total,\r\n  total * 2\r\nfrom t";
            List<CodeLineHit> hits = CodeLines.Find(body, matcher);
            Assert.Equal(new[] { 2, 3 }, hits.Select(h => h.Line));
            Assert.Equal("  total * 2", hits[1].Text);
            Assert.Single(CodeLines.Find(body, matcher, 1));
            CodeRange range = CodeLines.Ranges(body, matcher)[1];
            Assert.Equal("total", body.Substring(range.Start, range.Length));
            Assert.Equal(3, range.Line);
            Assert.Equal(4, CodeLines.LineCount(body));
            Assert.Empty(CodeLines.Find(null, matcher));
        }

        [Fact]
        public async Task CodeSearchReportsMatchesAndWhatItCouldNotRead()
        {
            string error;
            TextMatcher matcher = TextMatcher.Create("orders", null, false, out error);
            var objects = new DbObject[]
            {
                new DbView { Name = "hit" }, new DbView { Name = "encrypted" }, new DbView { Name = "huge" }, new DbView { Name = "broken" }, new DbView { Name = "miss" }
            };
            var reads = new List<string>();
            Func<DbObject, CancellationToken, Task<string>> read = (o, c) =>
            {
                lock (reads) reads.Add(o.Name);
                switch (o.Name)
                {
                    case "hit": return Task.FromResult("select *\nfrom orders");
                    case "encrypted": return Task.FromResult<string>(null);
                    case "huge": return Task.FromResult("orders " + new string('x', 100));
                    case "broken": return Task.FromException<string>(new InvalidOperationException("gone"));
                    default: return Task.FromResult("select 1");
                }
            };
            var found = new Dictionary<string, List<CodeLineHit>>();
            var cache = new DefinitionCache(1 << 20);
            var options = new CodeSearchOptions { MaxDefinitionChars = 50 };
            CodeSearchSummary summary = await CodeSearcher.RunAsync(objects, matcher, read, cache, options, null, (o, lines) => found[o.Name] = lines, CancellationToken.None);

            Assert.Equal(new[] { "hit" }, found.Keys);
            Assert.Equal(2, found["hit"].Single().Line);
            Assert.Equal(5, summary.Total);
            Assert.Equal(2, summary.Searched);
            Assert.Equal(1, summary.Matched);
            Assert.Equal("1 definition not available (encrypted or not readable) · 1 too large to search · 1 could not be read", summary.Note);

            // the second run reads only what the cache does not hold (the failed one)
            reads.Clear();
            await CodeSearcher.RunAsync(objects, matcher, read, cache, options, null, (o, lines) => { }, CancellationToken.None);
            Assert.Equal(new[] { "broken" }, reads);
        }

        [Fact]
        public void TheDefinitionCacheDropsTheLeastRecentlyUsedFirst()
        {
            var cache = new DefinitionCache(3 * (64 + 20));
            cache.Put("a", "0123456789");
            cache.Put("b", "0123456789");
            cache.Put("c", "0123456789");
            string text;
            Assert.True(cache.TryGet("a", out text));
            cache.Put("d", "0123456789");
            Assert.False(cache.TryGet("b", out text));
            Assert.True(cache.TryGet("a", out text));
            Assert.Equal(3, cache.Count);
            cache.Put("big", new string('x', 1000));
            Assert.False(cache.TryGet("big", out text));
        }

        [Fact]
        public void CodeHitsJoinTheHitOfTheirObject()
        {
            SearchResults results = Run("custom");
            DbObject view = results.Hits[2].Object;
            Assert.True(results.AddCode(view, new[] { new CodeLineHit { Line = 4, Text = "  where customer = 1 " } }));
            Assert.Equal("column, code (1)", results.Hits[2].MatchedIn);
            Assert.True(results.AddCode(new DbView { Name = "other" }, new[] { new CodeLineHit { Line = 2, Text = "x" } }));
            Assert.Equal("line 2: x", results.Hits.Last().MatchText);
            Assert.Equal(4, results.Count);
        }
    }
}
