using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using TalnoTo.CommonCode;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.Providers.SqlServer;
using TalnoTo.Tests.Shared;
using Xunit;

namespace TalnoTo.Providers.SqlServer.Tests
{
    /// <summary>
    /// What can be checked without a SQL Server: the plug-in as the host loads it, the dialect, type
    /// mapping, a saved SHOWPLAN_XML read into a tree, the connection editor, and the error paths of a
    /// connection that cannot be opened.
    /// </summary>
    public class SqlServerProviderTests
    {
        /// <summary>Nothing listens on port 1 of this machine.</summary>
        private const string ClosedPort = "Data Source=127.0.0.1,1;Initial Catalog=shop;User ID=sa;Password=secret";

        [Fact]
        public void ThePlugin_ShipsInTheAppsPluginsFolder_AndLoadsAsTheHostLoadsIt()
        {
            string folder = ShippedProvider.Folder(typeof(SqlServerProviderTests), "ezsql.provider.sqlserver", out JObject manifest);

            // As ModuleLoader.LoadProvider does it: the entry assembly from the folder, the entry type made.
            var assembly = System.Reflection.Assembly.LoadFrom(Path.Combine(folder, (string)manifest["entry"]));
            Assert.Equal("TalnoTo.Providers.SqlServer", assembly.GetName().Name);
            var provider = (IDatabaseProvider)Activator.CreateInstance(assembly.GetType((string)manifest["entryType"], true));
            Assert.Equal(ConnectionType.SqlServer, provider.Type);
            Assert.Equal("SQL Server", provider.DisplayName);
            Assert.True(provider.Capabilities.HasCatalogs);
            Assert.True(provider.Capabilities.HasSchemas);
            Assert.True(provider.Capabilities.Has(Capability.Plan | Capability.Messages | Capability.Coloring));
            var kinds = provider.Capabilities.SupportedKinds;
            foreach (var kind in new[] { ObjectKinds.StoredProcedure, ObjectKinds.ScalarFunction, ObjectKinds.TableFunction, ObjectKinds.Sequence, ObjectKinds.Synonym, ObjectKinds.UserType })
                Assert.True(kinds.HasFlag(kind), kind.ToString());
            Assert.Equal(8, provider.Schema.Steps.Count);
            Assert.IsAssignableFrom<IProviderPlan>(provider);
            Assert.IsAssignableFrom<IProviderMessages>(provider);
            Assert.IsAssignableFrom<IProviderTableDesign>(provider);
            var logo = (IProviderLogo)provider;
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, logo.LogoPng.Take(4));
        }

        [Fact]
        public void Dialect_QuotesWithBrackets_AndKnowsGoUseAndShowplan()
        {
            var dialect = new SqlServerProvider().Dialect;
            Assert.Equal("[a]]b]", dialect.QuoteIdentifier("a]b"));
            Assert.Throws<ArgumentNullException>(() => dialect.QuoteIdentifier(null));
            Assert.Equal("[dbo].[order details]", dialect.QuoteName(new ObjectRef { Catalog = "shop", Schema = "dbo", Name = "order details" }));
            Assert.Equal("[t]", dialect.QuoteName(new ObjectRef { Name = "t" }));
            Assert.Equal("N'it''s'", dialect.StringLiteral("it's"));
            Assert.Equal("NULL", dialect.StringLiteral(null));
            Assert.Equal(184, dialect.Keywords.Count);
            Assert.True(dialect.IsKeyword("select"));
            Assert.True(dialect.IsKeyword("IDENTITY_INSERT"));
            Assert.False(dialect.IsKeyword("sysname"));
            Assert.False(dialect.IsKeyword(""));
            Assert.Equal(new[] { "USE" }, dialect.ForbiddenStatements);
            Assert.Equal("GO", dialect.BatchSeparator);
            Assert.Equal("SET SHOWPLAN_XML ON", dialect.Plan.EnableStatement);
            Assert.Equal("SET SHOWPLAN_XML OFF", dialect.Plan.DisableStatement);
            Assert.True(dialect.IsSchemaChange("/* new */ create table t (a int)"));
            Assert.True(dialect.IsSchemaChange("ALTER VIEW v AS SELECT 1"));
            Assert.False(dialect.IsSchemaChange("SELECT * FROM dropped"));

            // The host splits a script on the dialect's separator before asking each statement.
            var batches = SqlText.SplitBatches("SELECT 1\nGO\nDROP TABLE t\ngo 2\nSELECT 2", dialect.BatchSeparator).ToList();
            Assert.Equal(3, batches.Count);
            Assert.Equal(new[] { false, true, false }, batches.Select(dialect.IsSchemaChange));
        }

        [Fact]
        public void TypeMapper_GivesCategoriesCharacterLengthsAndNativeNames()
        {
            Assert.Equal(TypeCategory.Text, SqlServerTypeMapper.Category("NVARCHAR"));
            Assert.Equal(TypeCategory.Integer, SqlServerTypeMapper.Category("tinyint"));
            Assert.Equal(TypeCategory.Decimal, SqlServerTypeMapper.Category("money"));
            Assert.Equal(TypeCategory.Float, SqlServerTypeMapper.Category("real"));
            Assert.Equal(TypeCategory.Boolean, SqlServerTypeMapper.Category("bit"));
            Assert.Equal(TypeCategory.DateTime, SqlServerTypeMapper.Category("datetimeoffset"));
            Assert.Equal(TypeCategory.Uuid, SqlServerTypeMapper.Category("uniqueidentifier"));
            Assert.Equal(TypeCategory.Binary, SqlServerTypeMapper.Category("timestamp"));
            Assert.Equal(TypeCategory.Binary, SqlServerTypeMapper.Category("rowversion"));
            Assert.Equal(TypeCategory.Xml, SqlServerTypeMapper.Category("xml"));
            Assert.Equal(TypeCategory.Other, SqlServerTypeMapper.Category("geography"));
            Assert.Equal(TypeCategory.Other, SqlServerTypeMapper.Category(null));

            // Lengths come in bytes: two per character for the N types, -1 for MAX.
            Assert.Equal(20, SqlServerTypeMapper.Length("nvarchar", 40));
            Assert.Equal(-1, SqlServerTypeMapper.Length("nchar", -1));
            Assert.Equal(40, SqlServerTypeMapper.Length("varbinary", 40));
            Assert.Null(SqlServerTypeMapper.Length("int", 4));

            Assert.Equal("nvarchar(MAX)", SqlServerTypeMapper.Native("nvarchar", -1, 0, 0));
            Assert.Equal("nchar(10)", SqlServerTypeMapper.Native("nchar", 20, 0, 0));
            Assert.Equal("decimal(10,2)", SqlServerTypeMapper.Native("decimal", 9, 10, 2));
            Assert.Equal("datetime2(3)", SqlServerTypeMapper.Native("datetime2", 7, 23, 3));
            Assert.Equal("int", SqlServerTypeMapper.Native("int", 4, 10, 0));
        }

        private const string Showplan = @"<?xml version=""1.0"" encoding=""utf-16""?>
<ShowPlanXML xmlns=""http://schemas.microsoft.com/sqlserver/2004/07/showplan"" Version=""1.564"" Build=""16.0.1000.6"">
  <BatchSequence>
    <Batch>
      <Statements>
        <StmtSimple StatementText=""SELECT o.id, c.name&#xD;&#xA;  FROM dbo.orders o JOIN dbo.customers c ON c.id = o.customer_id WHERE o.id = 7"" StatementId=""1"" StatementType=""SELECT"" StatementSubTreeCost=""0.0065704"">
          <QueryPlan CachedPlanSize=""16"">
            <RelOp NodeId=""0"" PhysicalOp=""Nested Loops"" LogicalOp=""Inner Join"" EstimateRows=""1"" EstimateIO=""0"" EstimateCPU=""4.18E-06"" AvgRowSize=""35"" EstimatedTotalSubtreeCost=""0.0065704"" Parallel=""0"" EstimateRebinds=""0"" EstimateRewinds=""0"">
              <OutputList />
              <NestedLoops Optimized=""0"">
                <RelOp NodeId=""1"" PhysicalOp=""Clustered Index Seek"" LogicalOp=""Clustered Index Seek"" EstimateRows=""1"" EstimateIO=""0.003125"" EstimateCPU=""0.0001581"" AvgRowSize=""15"" EstimatedTotalSubtreeCost=""0.0032831"" TableCardinality=""100"" Parallel=""0"" EstimateRebinds=""0"" EstimateRewinds=""0"">
                  <OutputList />
                  <IndexScan Ordered=""1"" ScanDirection=""FORWARD"">
                    <DefinedValues />
                    <Object Database=""[shop]"" Schema=""[dbo]"" Table=""[orders]"" Index=""[PK_orders]"" Alias=""[o]"" IndexKind=""Clustered"" />
                    <SeekPredicates>
                      <SeekPredicateNew><SeekKeys><Prefix ScanType=""EQ""><RangeExpressions><ScalarOperator ScalarString=""(7)""><Const ConstValue=""(7)"" /></ScalarOperator></RangeExpressions></Prefix></SeekKeys></SeekPredicateNew>
                    </SeekPredicates>
                  </IndexScan>
                </RelOp>
                <RelOp NodeId=""2"" PhysicalOp=""Clustered Index Scan"" LogicalOp=""Clustered Index Scan"" EstimateRows=""1"" EstimateIO=""0.003125"" EstimateCPU=""0.0001581"" AvgRowSize=""27"" EstimatedTotalSubtreeCost=""0.0032831"" Parallel=""0"" EstimateRebinds=""0"" EstimateRewinds=""0"">
                  <OutputList />
                  <IndexScan Ordered=""0"">
                    <Object Database=""[shop]"" Schema=""[dbo]"" Table=""[customers]"" Index=""[PK_customers]"" IndexKind=""Clustered"" />
                    <Predicate><ScalarOperator ScalarString=""[shop].[dbo].[customers].[id] as [c].[id]=(3)"" /></Predicate>
                  </IndexScan>
                </RelOp>
              </NestedLoops>
            </RelOp>
          </QueryPlan>
        </StmtSimple>
        STATEMENT2
      </Statements>
    </Batch>
  </BatchSequence>
</ShowPlanXML>";

        [Fact]
        public void Plan_ReadsASavedShowplanIntoATree_WithOwnCostsObjectsAndPredicates()
        {
            var plan = SqlServerPlan.Parse(Showplan.Replace("STATEMENT2", string.Empty));
            Assert.Equal("SQL Server", plan.Engine);
            Assert.Equal("XML", plan.RawFormat);
            Assert.Equal(".sqlplan", plan.RawFileExtension);
            Assert.Equal(1, plan.StatementCount);
            Assert.Null(plan.Note);
            Assert.StartsWith("SELECT o.id, c.name", plan.Sql);

            var join = plan.Root;
            Assert.Equal("Nested Loops (Inner Join)", join.Operator);
            Assert.Equal(1, join.EstimatedRows);
            Assert.Equal(0.0065704 - 2 * 0.0032831, join.Cost.Value, 9);
            Assert.Equal("Inner Join", join.Properties.Single(p => p.Key == "LogicalOp").Value);

            Assert.Equal(new[] { "Clustered Index Seek", "Clustered Index Scan" }, join.Children.Select(c => c.Operator));
            var seek = join.Children[0];
            Assert.Equal("[dbo].[orders].[PK_orders] AS [o]", seek.Detail);
            Assert.Equal("(7)", seek.Properties.Single(p => p.Key == "Predicate").Value);
            Assert.Equal(0.0032831, seek.Cost.Value, 9);
            Assert.Equal(0.0032831 / 0.0065704 * 100, seek.CostPercent.Value, 6);
            var scan = join.Children[1];
            Assert.Equal("[dbo].[customers].[PK_customers]", scan.Detail);
            Assert.Equal("[shop].[dbo].[customers].[id] as [c].[id]=(3)", scan.Properties.Single(p => p.Key == "Predicate").Value);
            Assert.Empty(scan.Children);
        }

        [Fact]
        public void Plan_CountsTheBatchsStatements_AndShowsAStatementWithoutAQueryPlan()
        {
            var two = SqlServerPlan.Parse(Showplan.Replace("STATEMENT2",
                @"<StmtSimple StatementText=""SELECT 2"" StatementId=""2"" StatementType=""SELECT WITHOUT QUERY"" />"));
            Assert.Equal(2, two.StatementCount);
            Assert.Equal("The batch holds 2 statements; the plan shown is the first one's.", two.Note);
            Assert.Equal("Nested Loops (Inner Join)", two.Root.Operator);

            var declare = SqlServerPlan.Parse(@"<ShowPlanXML xmlns=""http://schemas.microsoft.com/sqlserver/2004/07/showplan""><BatchSequence><Batch><Statements>
<StmtSimple StatementText=""DECLARE @a int&#xA;   = 1"" StatementType=""ASSIGN"" /></Statements></Batch></BatchSequence></ShowPlanXML>");
            Assert.Equal("ASSIGN", declare.Root.Operator);
            Assert.Equal("DECLARE @a int = 1", declare.Root.Detail);
            Assert.Equal("The statement has no query plan.", declare.Note);
        }

        /// <summary>Runs an editor's Test on the UI thread; its await comes back through that thread's message loop.</summary>
        private static string Test(SqlServerEditor editor)
        {
            var test = editor.TestConnectionAsync();
            UiThread.Wait(test);
            return test.Result;
        }

        [Fact]
        public void Editor_BuildsAndReadsTheConnectionString_WithPortLoginAndEncryption()
        {
            UiThread.Run(() =>
            {
                using (var editor = (SqlServerEditor)new SqlServerProvider().CreateConnectionEditor())
                {
                    Assert.Equal(ConnectionType.SqlServer, editor.EngineType);
                    Assert.True(editor.SupportsTest);
                    int edits = 0;
                    editor.FieldsEdited += (s, e) => edits++;

                    editor.LoadConnectionString("Server=db.example,1444;Database=shop;UID=app;PWD=\"p;w=d\";Encrypt=no;TrustServerCertificate=yes");
                    Assert.True(edits > 0);
                    Assert.Equal("shop", editor.DatabaseName);
                    Assert.Equal("shop", editor.SuggestedName);
                    Assert.Null(editor.ValidateFields());
                    var built = new SqlConnectionStringBuilder(editor.BuildConnectionString());
                    Assert.Equal("db.example,1444", built.DataSource);
                    Assert.Equal("shop", built.InitialCatalog);
                    Assert.False(built.IntegratedSecurity);
                    Assert.Equal("app", built.UserID);
                    Assert.Equal("p;w=d", built.Password);
                    Assert.False(built.Encrypt);
                    Assert.True(built.TrustServerCertificate);

                    // Windows authentication needs no login, and the default port is left out.
                    editor.LoadConnectionString("Data Source=HOST\\SQLEXPRESS;Initial Catalog=Sales;Trusted_Connection=yes");
                    built = new SqlConnectionStringBuilder(editor.BuildConnectionString());
                    Assert.Equal("HOST\\SQLEXPRESS", built.DataSource);
                    Assert.True(built.IntegratedSecurity);
                    Assert.Equal(string.Empty, built.UserID);
                    Assert.True(built.Encrypt);
                    Assert.Null(editor.ValidateFields());
                }
            });
        }

        [Fact]
        public void Editor_RefusesAMissingServerLoginOrDatabase_AndMaster()
        {
            UiThread.Run(() =>
            {
                using (var editor = new SqlServerEditor())
                {
                    editor.ApplyDefaults();
                    Assert.Equal("Enter the server name.", editor.ValidateFields());
                    editor.LoadConnectionString("Server=db;Trusted_Connection=yes");
                    Assert.Equal("Choose a database.", editor.ValidateFields());
                    editor.LoadConnectionString("Server=db;Database=shop");
                    Assert.Equal("Enter the login name.", editor.ValidateFields());
                    editor.LoadConnectionString("Server=db;Integrated Security=SSPI;Database=MASTER");
                    Assert.Equal("master is the server's own database: choose a user database.", editor.ValidateFields());
                    using (var empty = new SqlServerEditor())
                        Assert.Equal("Enter the server name.", Test(empty));
                }
            });
        }

        [Fact]
        public async Task OpeningAClosedPort_FailsWithADescribedError()
        {
            var provider = new SqlServerProvider();
            var connection = new ProviderConnection { ConnectionString = ClosedPort, ConnectTimeoutSeconds = 1 };
            var error = await Assert.ThrowsAsync<SqlException>(() => provider.OpenConnectionAsync(connection, CancellationToken.None));

            var described = provider.DescribeError(error);
            Assert.Equal(error.Errors[0].Number.ToString(), described.Code);
            Assert.Equal(error.Errors[0].Message, described.Message);
            Assert.StartsWith("Class " + error.Errors[0].Class + ", state ", described.Severity);
            Assert.Empty(described.Additional);
            Assert.Null(provider.DescribeError(new InvalidOperationException("not SQL Server")));

            Assert.StartsWith("Failed: ", await provider.TestConnectionAsync(connection, CancellationToken.None));
            using (var cancelled = new CancellationTokenSource())
            {
                cancelled.Cancel();
                Assert.Equal("Canceled", await provider.TestConnectionAsync(connection, cancelled.Token));
            }
        }

        [Fact]
        public void EditorTest_ReportsTheFailure_OfAServerThatDoesNotAnswer()
        {
            int saved = AppTimeouts.Connection;
            AppTimeouts.Connection = 1;
            try
            {
                UiThread.Run(() =>
                {
                    using (var editor = new SqlServerEditor())
                    {
                        editor.LoadConnectionString(ClosedPort);
                        Assert.StartsWith("Failed: ", Test(editor));
                    }
                });
            }
            finally
            {
                AppTimeouts.Connection = saved;
            }
        }

        private static List<ProviderStatement> Statements(params string[] texts) => texts.Select(t => new ProviderStatement { Text = t }).ToList();

        [Fact]
        public async Task CheckAndApply_OnAConnectionThatIsNotOpen_ReportTheProblemInsteadOfThrowing()
        {
            var provider = new SqlServerProvider();
            using (var closed = new SqlConnection(ClosedPort))
            {
                var check = await provider.CheckAsync(closed, Statements("CREATE TABLE [__ez__chk_1] (a int)"), 15, CancellationToken.None);
                Assert.Equal(TableCheckState.Indeterminate, check.State);
                Assert.False(string.IsNullOrEmpty(check.Message));

                using (var cancelled = new CancellationTokenSource())
                {
                    cancelled.Cancel();
                    check = await provider.CheckAsync(closed, Statements("CREATE TABLE [__ez__chk_1] (a int)"), 15, cancelled.Token);
                    Assert.Equal(TableCheckState.Indeterminate, check.State);
                    Assert.Equal("The check was cancelled.", check.Message);
                }

                var statements = Statements("ALTER TABLE t ADD c int", "UPDATE t SET c = 1");
                var apply = await provider.ApplyAsync(closed, statements, new ApplyOptions(), null, CancellationToken.None);
                Assert.False(apply.Success);
                Assert.False(apply.RolledBack);
                Assert.Equal(0, apply.AppliedCount);
                Assert.Equal(0, apply.FailedIndex);
                Assert.Equal(statements, apply.Remaining);
                Assert.False(string.IsNullOrEmpty(apply.ErrorMessage));
            }
        }
    }
}
