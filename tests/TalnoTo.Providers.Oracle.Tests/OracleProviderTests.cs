using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using TalnoTo.CommonCode;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.Providers.Oracle;
using TalnoTo.Tests.Shared;
using Xunit;

namespace TalnoTo.Providers.Oracle.Tests
{
    /// <summary>
    /// What can be checked without an Oracle server: the plug-in as the host loads it (with its driver
    /// beside it), the dialect, type mapping, a plan built from saved PLAN_TABLE rows, the connection
    /// editor, and how the provider reports that no server can be reached.
    /// </summary>
    public class OracleProviderTests
    {
        private const string Service = "Data Source=//db.example:1522/ORCLPDB1;User Id=hr;Password=secret";

        [Fact]
        public void ThePlugin_ShipsWithItsDriverInThePluginsFolder_AndLoadsAsTheHostLoadsIt()
        {
            string folder = ShippedProvider.Folder(typeof(OracleProviderTests), "ezsql.provider.oracle", out JObject manifest);
            Assert.Equal("Oracle.ManagedDataAccess", AssemblyName.GetAssemblyName(Path.Combine(folder, "Oracle.ManagedDataAccess.dll")).Name);

            // As ModuleLoader.LoadProvider does it: the entry assembly from the folder, the entry type made.
            var assembly = Assembly.LoadFrom(Path.Combine(folder, (string)manifest["entry"]));
            Assert.Equal("TalnoTo.Providers.Oracle", assembly.GetName().Name);
            var provider = (IDatabaseProvider)Activator.CreateInstance(assembly.GetType((string)manifest["entryType"], true));
            Assert.Equal(ConnectionType.Oracle, provider.Type);
            Assert.Equal("Oracle", provider.DisplayName);
            Assert.False(provider.Capabilities.HasCatalogs);
            Assert.True(provider.Capabilities.HasSchemas);
            Assert.True(provider.Capabilities.Has(Capability.EstimatedPlan | Capability.Cancel | Capability.ErrorLine));
            var kinds = provider.Capabilities.SupportedKinds;
            foreach (var kind in new[] { ObjectKinds.StoredProcedure, ObjectKinds.ScalarFunction, ObjectKinds.TableFunction, ObjectKinds.Sequence, ObjectKinds.Synonym, ObjectKinds.UserType })
                Assert.True(kinds.HasFlag(kind), kind.ToString());
            Assert.Equal(8, provider.Schema.Steps.Count);
            Assert.IsAssignableFrom<IProviderPlan>(provider);
            Assert.IsAssignableFrom<IProviderTableDesign>(provider);
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, ((IProviderLogo)provider).LogoPng.Take(4));
        }

        [Fact]
        public void Dialect_QuotesNamesAsTheyAre_AndKnowsItsKeywordsAndTheSlash()
        {
            var dialect = new OracleProvider().Dialect;
            Assert.Equal("\"Emp\"", dialect.QuoteIdentifier("Emp"));
            var quote = Assert.Throws<ArgumentException>(() => dialect.QuoteIdentifier("a\"b"));
            Assert.Contains("a\"b", quote.Message);
            Assert.Equal("name", quote.ParamName);
            Assert.Throws<ArgumentException>(() => dialect.QuoteIdentifier("a\0b"));
            Assert.Throws<ArgumentNullException>(() => dialect.QuoteIdentifier(null));
            Assert.Equal("\"HR\".\"EMPLOYEES\"", dialect.QuoteName(new ObjectRef { Schema = "HR", Name = "EMPLOYEES" }));
            Assert.Equal("\"T\"", dialect.QuoteName(new ObjectRef { Name = "T" }));
            Assert.Equal("'it''s'", dialect.StringLiteral("it's"));
            Assert.Equal("NULL", dialect.StringLiteral(null));
            Assert.Equal(110, dialect.Keywords.Count);
            Assert.True(dialect.IsKeyword("rownum"));
            Assert.True(dialect.IsKeyword("VARCHAR2"));
            Assert.False(dialect.IsKeyword("LIMIT"));
            Assert.Equal(new[] { "CONNECT" }, dialect.ForbiddenStatements);
            Assert.Equal("/", dialect.BatchSeparator);
            Assert.Equal("EXPLAIN PLAN FOR ", dialect.Plan.Prefix);
            Assert.True(dialect.IsSchemaChange("-- new\n  create or replace view v as select 1 from dual"));
            Assert.True(dialect.IsSchemaChange("DROP SEQUENCE s"));
            Assert.False(dialect.IsSchemaChange("SELECT * FROM altered"));

            var batches = SqlText.SplitBatches("BEGIN\n  NULL;\nEND;\n/\nALTER TABLE t ADD c NUMBER", dialect.BatchSeparator).ToList();
            Assert.Equal(2, batches.Count);
            Assert.Equal(new[] { false, true }, batches.Select(dialect.IsSchemaChange));
        }

        [Fact]
        public void TypeMapper_ReadsCategoriesAndTheNativeSpelling()
        {
            Assert.Equal(TypeCategory.Integer, OracleTypeMapper.Category("NUMBER", 10, 0));
            Assert.Equal(TypeCategory.Decimal, OracleTypeMapper.Category("NUMBER", null, null));
            Assert.Equal(TypeCategory.Decimal, OracleTypeMapper.Category("number", 10, 2));
            Assert.Equal(TypeCategory.Float, OracleTypeMapper.Category("BINARY_DOUBLE", null, null));
            Assert.Equal(TypeCategory.Text, OracleTypeMapper.Category("NVARCHAR2", null, null));
            Assert.Equal(TypeCategory.Text, OracleTypeMapper.Category("VARCHAR", null, null));
            Assert.Equal(TypeCategory.DateTime, OracleTypeMapper.Category("TIMESTAMP(6) WITH TIME ZONE", null, 6));
            Assert.Equal(TypeCategory.DateTime, OracleTypeMapper.Category("INTERVAL DAY(2) TO SECOND(6)", null, null));
            Assert.Equal(TypeCategory.Binary, OracleTypeMapper.Category("LONG RAW", null, null));
            Assert.Equal(TypeCategory.Binary, OracleTypeMapper.Category("BFILE", null, null));
            Assert.Equal(TypeCategory.Boolean, OracleTypeMapper.Category("BOOLEAN", null, null));
            Assert.Equal(TypeCategory.DataObject, OracleTypeMapper.Category("XMLTYPE", null, null));
            Assert.Equal(TypeCategory.DataObject, OracleTypeMapper.Category("JSON", null, null));
            Assert.Equal(TypeCategory.Other, OracleTypeMapper.Category("SDO_GEOMETRY", null, null));

            Assert.Equal("TIMESTAMP WITH TIME ZONE", OracleTypeMapper.BaseName("timestamp(6) with time zone"));
            Assert.Equal(10, OracleTypeMapper.Length("VARCHAR2", 10));
            Assert.Null(OracleTypeMapper.Length("VARCHAR2", 0));
            Assert.Null(OracleTypeMapper.Length("CLOB", 4000));
            Assert.Equal(10, OracleTypeMapper.Precision("NUMBER", 10));
            Assert.Null(OracleTypeMapper.Precision("FLOAT", 126));
            Assert.Equal("VARCHAR2(10 CHAR)", OracleTypeMapper.NativeType("VARCHAR2", 40, 10, true, null, null));
            Assert.Equal("NVARCHAR2(10)", OracleTypeMapper.NativeType("NVARCHAR2", 20, 10, true, null, null));
            Assert.Equal("INTEGER", OracleTypeMapper.NativeType("NUMBER", 22, null, false, null, 0));
            Assert.Equal("NUMBER", OracleTypeMapper.NativeType("NUMBER", 22, null, false, null, null));
            Assert.Equal("NUMBER(10,2)", OracleTypeMapper.NativeType("NUMBER", 22, null, false, 10, 2));
            Assert.Equal("NUMBER(5)", OracleTypeMapper.NativeType("NUMBER", 22, null, false, 5, 0));
            Assert.Equal("RAW(16)", OracleTypeMapper.NativeType("RAW", 16, null, false, null, null));
            Assert.Equal("DATE", OracleTypeMapper.NativeType(" DATE ", 7, null, false, null, null));
        }

        [Fact]
        public void Plan_BuildsTheTreeFromSavedPlanTableRows_WithEachStepsOwnCost()
        {
            var rows = new List<OraclePlan.Row>
            {
                new OraclePlan.Row { Id = 0, Operation = "SELECT STATEMENT", Cost = 4, Rows = 1 },
                new OraclePlan.Row { Id = 1, ParentId = 0, Operation = "NESTED LOOPS", Cost = 4, Rows = 1 },
                new OraclePlan.Row { Id = 2, ParentId = 1, Operation = "TABLE ACCESS", Options = "BY INDEX ROWID", Owner = "HR", Object = "EMPLOYEES", Cost = 1, Rows = 1 },
                new OraclePlan.Row { Id = 3, ParentId = 2, Operation = "INDEX", Options = "UNIQUE SCAN", Owner = "HR", Object = "EMP_EMP_ID_PK", Cost = 0, Rows = 1, Access = "\"E\".\"EMPLOYEE_ID\"=100" },
                new OraclePlan.Row { Id = 4, ParentId = 1, Operation = "TABLE ACCESS", Options = "FULL", Owner = "HR", Object = "DEPARTMENTS", Cost = 3, Rows = 1, Filter = "\"D\".\"MANAGER_ID\"=100" },
            };
            var plan = OraclePlan.Build(rows);
            Assert.Equal("Oracle", plan.Engine);
            Assert.Equal(ExecutionPlan.RawFormatOracleText, plan.RawFormat);
            Assert.Equal(ExecutionPlan.CostUnitOracle, plan.CostUnit);

            var root = plan.Root;
            Assert.Equal("SELECT STATEMENT", root.Operator);
            var loops = root.Children.Single();
            Assert.Equal("NESTED LOOPS", loops.Operator);
            Assert.Equal(0, loops.Cost);
            Assert.Equal(new[] { "TABLE ACCESS BY INDEX ROWID", "TABLE ACCESS FULL" }, loops.Children.Select(c => c.Operator));
            var full = loops.Children[1];
            Assert.Equal("HR.DEPARTMENTS   filter = \"D\".\"MANAGER_ID\"=100", full.Detail);
            Assert.Equal(3, full.Cost);
            Assert.Equal(75, full.CostPercent);
            Assert.Equal("3.00", full.Properties.Single(p => p.Key == "cost").Value);
            var seek = loops.Children[0].Children.Single();
            Assert.Equal("INDEX UNIQUE SCAN", seek.Operator);
            Assert.Equal("HR.EMP_EMP_ID_PK   access = \"E\".\"EMPLOYEE_ID\"=100", seek.Detail);
            Assert.Contains("INDEX UNIQUE SCAN", plan.Raw);

            // A row whose parent is missing does not take the root's place; no rows at all give a stand-in root.
            rows.Insert(1, new OraclePlan.Row { Id = 9, ParentId = 8, Operation = "ORPHAN" });
            Assert.Equal("SELECT STATEMENT", OraclePlan.Build(rows).Root.Operator);
            Assert.Equal("(plan)", OraclePlan.Build(new List<OraclePlan.Row>()).Root.Operator);
        }

        [Fact]
        public async Task Opening_FailsWithTheDriversError_DescribedAsAnOraCode()
        {
            var provider = new OracleProvider();
            var connection = new ProviderConnection { ConnectionString = Service, ConnectTimeoutSeconds = 3 };
            var error = await Assert.ThrowsAsync<OracleException>(() => provider.OpenConnectionAsync(connection, CancellationToken.None));
            Assert.Equal(12541, error.Number);
            Assert.Contains("stand-in", error.Message);

            var described = provider.DescribeError(error);
            Assert.Equal("ORA-12541", described.Code);
            Assert.Equal(error.Message, described.Message);
            Assert.Equal(0, described.Line);
            Assert.Null(provider.DescribeError(new InvalidOperationException("not Oracle")));

            string test = await provider.TestConnectionAsync(connection, CancellationToken.None);
            Assert.Equal("Failed: " + error.Message, test);
        }

        [Fact]
        public void DescribeError_TakesTheLineOfAPlsqlCompilationError()
        {
            var make = typeof(OracleException).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(int), typeof(string) }, null);
            var compile = (OracleException)make.Invoke(new object[] { 6550, "line 3, column 5:\nPLS-00201: identifier 'X' must be declared" });
            var described = new OracleProvider().DescribeError(compile);
            Assert.Equal("ORA-06550", described.Code);
            Assert.Equal(3, described.Line);

            var other = (OracleException)make.Invoke(new object[] { 942, "table or view does not exist, line 3, column 5" });
            Assert.Equal(0, new OracleProvider().DescribeError(other).Line);
        }

        [Fact]
        public void ConnectionString_BuildsAndParsesServiceNamesSidsAndIpv6Hosts()
        {
            var service = OracleConnectionString.Parse(Service);
            Assert.Equal("db.example", service.Host);
            Assert.Equal(1522, service.Port);
            Assert.Equal("ORCLPDB1", service.Identifier);
            Assert.False(service.IsSid);
            Assert.Equal("hr", service.User);
            Assert.Equal("secret", service.Password);
            Assert.Equal(service.Host, OracleConnectionString.Parse(OracleConnectionString.Build(service)).Host);

            var sid = new OracleConnectionFields { Host = " ::1 ", Port = 1521, Identifier = "XE", IsSid = true, User = "scott", Password = "p;w" };
            var back = OracleConnectionString.Parse(OracleConnectionString.Build(sid));
            Assert.Equal("::1", back.Host);
            Assert.Equal("XE", back.Identifier);
            Assert.True(back.IsSid);
            Assert.Equal("p;w", back.Password);

            var ipv6 = OracleConnectionString.Parse(OracleConnectionString.Build(new OracleConnectionFields { Host = "fe80::1", Port = 1600, Identifier = "FREE" }));
            Assert.Equal("fe80::1", ipv6.Host);
            Assert.Equal(1600, ipv6.Port);
            Assert.Equal("//[fe80::1]:1600/FREE", OracleConnectionString.DataSource("fe80::1", 1600, "FREE", false));

            var easy = OracleConnectionString.Parse("Server=dbhost/XEPDB1;User=app;PWD=x");
            Assert.Equal("dbhost", easy.Host);
            Assert.Equal(OracleConnectionString.DefaultPort, easy.Port);
            Assert.Equal("app", easy.User);
            Assert.Equal(string.Empty, OracleConnectionString.Parse("not a connection string").Host);

            var timed = new System.Data.Common.DbConnectionStringBuilder { ConnectionString = OracleConnectionString.WithTimeouts(Service, 7) };
            Assert.Equal("7", timed["Connection Timeout"]);
            Assert.Equal("secret", timed["Password"]);
            timed.ConnectionString = OracleConnectionString.WithTimeouts(Service, 0);
            Assert.False(timed.ContainsKey("Connection Timeout"));
        }

        /// <summary>Runs an editor's Test on the UI thread; its await comes back through that thread's message loop.</summary>
        private static string Test(OracleEditor editor)
        {
            var test = editor.TestConnectionAsync();
            UiThread.Wait(test);
            return test.Result;
        }

        [Fact]
        public void Editor_RoundTripsTheFields_ValidatesThem_AndTestsThroughTheProvider()
        {
            UiThread.Run(() =>
            {
                using (var editor = (OracleEditor)new OracleProvider().CreateConnectionEditor())
                {
                    Assert.Equal(ConnectionType.Oracle, editor.EngineType);
                    editor.ApplyDefaults();
                    Assert.Equal("Enter the host.", editor.ValidateFields());
                    Assert.Equal("Enter the host.", Test(editor));

                    int edits = 0;
                    editor.FieldsEdited += (s, e) => edits++;
                    editor.LoadConnectionString("Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=db)(PORT=1521))(CONNECT_DATA=(SID=ORCL)));User Id=scott");
                    Assert.True(edits > 0);
                    Assert.Equal("ORCL", editor.SuggestedName);
                    Assert.Null(editor.ValidateFields());
                    var fields = OracleConnectionString.Parse(editor.BuildConnectionString());
                    Assert.True(fields.IsSid);
                    Assert.Equal("db", fields.Host);
                    Assert.Equal("scott", fields.User);

                    editor.LoadConnectionString(Service);
                    fields = OracleConnectionString.Parse(editor.BuildConnectionString());
                    Assert.False(fields.IsSid);
                    Assert.Equal(new object[] { "db.example", 1522, "ORCLPDB1", "hr", "secret" }, new object[] { fields.Host, fields.Port, fields.Identifier, fields.User, fields.Password });
                    Assert.StartsWith("Failed: ORA-12541: ", Test(editor));

                    editor.LoadConnectionString("Data Source=db/ORCL");
                    Assert.Equal("Enter the user name.", editor.ValidateFields());
                }
            });
        }

        private static List<ProviderStatement> Statements(params string[] texts) => texts.Select(t => new ProviderStatement { Text = t }).ToList();

        [Fact]
        public async Task Apply_DryRun_RunsNothing_AndReturnsEveryStatementAsRemaining()
        {
            var statements = Statements("ALTER TABLE \"T\" ADD (\"C\" NUMBER)", "UPDATE \"T\" SET \"C\" = 1");
            using (var closed = new OracleConnection(Service))
            {
                var dry = await new OracleProvider().ApplyAsync(closed, statements, new ApplyOptions { RollBack = true }, null, CancellationToken.None);
                Assert.False(dry.Success);
                Assert.False(dry.RolledBack);
                Assert.Equal(0, dry.AppliedCount);
                Assert.Equal(statements, dry.Remaining);
                Assert.StartsWith("Oracle commits each DDL statement", dry.ErrorMessage);
            }
        }

        [Fact]
        public async Task Check_OnAConnectionThatIsNotOpen_IsInconclusive_NotAFailureOfTheDesign()
        {
            var create = Statements("CREATE TABLE \"__ez__chk_0a1b2c3d\" (\n    \"A\" NUMBER\n)");
            using (var closed = new OracleConnection(Service))
            {
                var check = await new OracleProvider().CheckAsync(closed, create, 15, CancellationToken.None);
                Assert.Equal(TableCheckState.Indeterminate, check.State);
                Assert.False(string.IsNullOrEmpty(check.Message));

                using (var cancelled = new CancellationTokenSource())
                {
                    cancelled.Cancel();
                    check = await new OracleProvider().CheckAsync(closed, create, 15, cancelled.Token);
                    Assert.Equal(TableCheckState.Indeterminate, check.State);
                    Assert.Equal("The check was cancelled.", check.Message);
                }
            }
        }
    }
}
