/*
 * Lists the SQL engines that have embedded sample scripts and reads those scripts from the
 * assembly's resources. Each Engine pairs a display label and a dialect id with a script file
 * name, and Load turns such a file name into the script's full text, read as UTF-8.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TalnoTo.App.Settings
{
    /// <summary>Engine-labelled sample scripts, stored as embedded text
    /// resources.</summary>
    public static class EditorSamples
    {
        /// <summary>One engine: display label, dialect id and embedded script
        /// name.</summary>
        public sealed class Engine
        {
            public string Display { get; set; }
            public string DialectId { get; set; }
            public string Script { get; set; }
            /// <summary>
            /// Returning Display means anything that renders an Engine as text shows its label
            /// rather than the type name.
            /// </summary>
            public override string ToString() { return Display; }
        }

        public static string Load(string fileName)
        {
            // The resource name is the file name with a fixed dotted prefix, so
            // "fold-sample-tsql.sql" is looked up as
            // "TalnoTo.App.Settings.Samples.fold-sample-tsql.sql".
            var resource = "TalnoTo.App.Settings.Samples." + fileName;
            using (var stream = typeof(EditorSamples).Assembly.GetManifestResourceStream(resource))
            {
                // A null stream means no resource has that exact name, and this is reported as an
                // error rather than returned as an empty script.
                if (stream == null) throw new FileNotFoundException("Resource " + fileName + " missing", resource);
                using (var reader = new StreamReader(stream, Encoding.UTF8)) return reader.ReadToEnd();
            }
        }

        public static readonly IReadOnlyList<Engine> Engines = new List<Engine>
        {
            new Engine { Display = "T-SQL (SQL Server)", DialectId = "tsql",       Script = "fold-sample-tsql.sql" },
            new Engine { Display = "PL/SQL (Oracle)",    DialectId = "oracle",     Script = "fold-sample-plsql.sql" },
            new Engine { Display = "PostgreSQL",         DialectId = "postgresql", Script = "fold-sample-postgres.sql" },
            new Engine { Display = "MySQL",              DialectId = "mysql",      Script = "fold-sample-mysql.sql" },
            new Engine { Display = "ANSI SQL",           DialectId = "ansi",       Script = "fold-sample-ansi.sql" },
            new Engine { Display = "DB2 (z/OS)",         DialectId = "db2",        Script = "fold-sample-db2.sql" }
        };
    }
}
