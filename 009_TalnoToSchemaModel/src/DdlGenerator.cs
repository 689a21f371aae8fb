using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TalnoTo.Models;

namespace TalnoTo.SchemaModel
{
    public sealed class CheckLine
    {
        public int StatementIndex { get; set; }
        public int Line { get; set; }
        public System.Guid? ItemId { get; set; }
    }

    public sealed class CheckScript
    {
        public IReadOnlyList<Statement> Statements { get; set; }
        public IReadOnlyList<CheckLine> Lines { get; set; }
        public List<string> Notes { get; } = new List<string>();
    }

    /// <summary>
    /// What a change to the grid becomes. Statements are what runs on the server, in order.
    /// When RebuildReason is set, the change is a rebuild of the table.
    /// </summary>
    public sealed class AlterResult
    {
        public AlterResult(IReadOnlyList<Statement> statements, string rebuildReason)
        {
            Statements = statements;
            RebuildReason = rebuildReason;
        }

        public IReadOnlyList<Statement> Statements { get; private set; }

        public string RebuildReason { get; private set; }

        public bool IsRebuild
        {
            // Any non-null reason, even an empty one, marks a rebuild.
            get { return RebuildReason != null; }
        }

        public string Script
        {
            get { return DdlGenerator.ToScript(Statements); }
        }
    }

    public abstract class DdlGenerator
    {
        public abstract ConnectionType Engine { get; }

        public abstract IReadOnlyList<Statement> Create(TableDesign table, DdlOptions options = null);

        public abstract CheckScript CreateForCheck(TableDesign table, DdlOptions options = null,
            bool includeForeignKeys = true);

        public abstract AlterResult Alter(TableDesign original, TableDesign edited, SchemaDiff diff, DdlOptions options);

        public virtual bool ChecksForeignKeysOnTheDatabase
        {
            get { return true; }
        }

        /// <summary>
        /// A copy of the table for the editor check: every item except indexes gets a generated
        /// name, each default's constraint name is blanked, and foreign keys are dropped when
        /// they are not wanted.
        /// </summary>
        protected static TableDesign Anonymous(TableDesign table, bool includeForeignKeys)
        {
            TableDesign draft = table.Clone();
            // Indexes keep their names; every other item gets a fresh transient name.
            foreach (ItemDesign item in LocalValidator.AllItems(draft).Where(item => !(item is IndexDesign)))
            {
                item.Name = Naming.TransientItemName();
                item.NameIsGenerated = true;
            }

            foreach (ColumnDesign column in draft.Columns)
            {
                if (column.DefaultValue != null)
                    column.DefaultConstraintName = null;
            }

            if (!includeForeignKeys)
                draft.ForeignKeys.Clear();

            return draft;
        }

        public AlterResult Alter(TableDesign original, TableDesign edited, DdlOptions options = null)
        {
            return Alter(original, edited, SchemaDiffer.Diff(original, edited), options);
        }

        public static DdlGenerator For(ConnectionType engine)
        {
            switch (engine)
            {
                case ConnectionType.SqlServer: return new SqlServerDdlGenerator();
                case ConnectionType.SQLite: return new SqliteDdlGenerator();
                // MariaDb and MySql share one generator, which is given the engine to tell them
                // apart.
                case ConnectionType.MariaDb:
                case ConnectionType.MySql: return new MySqlDdlGenerator(engine);
                case ConnectionType.Postgres: return new PostgreSqlDdlGenerator();
                case ConnectionType.Oracle: return new OracleDdlGenerator();
                default: throw new System.NotSupportedException("No DDL generator for " + engine + ".");
            }
        }

        /// <summary>
        /// One statement after another, each preceded by its note as a comment line. No GO separators.
        /// </summary>
        public static string ToScript(IEnumerable<Statement> statements)
        {
            var script = new StringBuilder();
            foreach (Statement statement in statements)
            {
                // A null or empty note writes no comment line.
                if (!string.IsNullOrEmpty(statement.Note))
                    script.Append("-- ").AppendLine(statement.Note);
                // A ";" is always appended, so statement text must not end with its own
                // terminator.
                script.Append(statement.Text).AppendLine(";");
            }

            return script.ToString();
        }

        /// <summary>
        /// Whether an expression text references a column by name, written the way an identifier is
        /// (optional square-bracket quotes). A text mention is all it is.
        /// </summary>
        protected static bool Mentions(string expression, string columnName)
        {
            if (string.IsNullOrEmpty(expression) || string.IsNullOrEmpty(columnName)) return false;
            // The name is escaped, so it matches literally and without regard to case. The
            // lookbehind rejects a word character or "]" just before it, and the lookahead rejects
            // a digit, word character or "]" just after it. For column Price, "[Price] * 2" and
            // "price+1" match, but "UnitPrice" and "Price2" do not.
            return Regex.IsMatch(expression, @"(?<![\w\]])\[?" + Regex.Escape(columnName) + @"\]?(?!\d|[\w\]])", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// The parent column names of an incoming reference, in the parent's current names, when all
        /// of them still exist and they form exactly the primary key, a unique key, or an unfiltered
        /// unique index. Returns null otherwise.
        /// </summary>
        protected static List<string> IncomingParents(TableDesign original, TableDesign edited, IncomingForeignKey f)
        {
            var currentIds = new List<System.Guid>();
            var names = new List<string>();
            foreach (string parentName in f.ParentColumns)
            {
                // Incoming references hold parent names as they were, so the column is found by
                // name in the original and followed by Id into the edited design. A renamed parent
                // is then reported under its new name.
                ColumnDesign before = original.Columns.FirstOrDefault(v => v.Name.Equals(parentName, System.StringComparison.OrdinalIgnoreCase));
                ColumnDesign after = before == null ? null : edited.ColumnById(before.Id);
                // A parent column that is gone from either design makes the whole reference
                // unresolvable.
                if (after == null) return null;
                names.Add(after.Name);
                currentIds.Add(after.Id);
            }

            // Order does not matter: equal counts and no difference either way mean the same
            // columns.
            bool SameSet(System.Collections.Generic.IEnumerable<System.Guid> set)
            {
                return set.Count() == currentIds.Count
                    && !set.Except(currentIds).Any()
                    && !currentIds.Except(set).Any();
            }
            // The primary key is tried first, then unique keys, then unique indexes. A filtered
            // unique index does not count, even on the same columns.
            if (edited.PrimaryKey == null || !SameSet(edited.PrimaryKey.ColumnIds))
            {
                if (!edited.Uniques.Any(u => SameSet(u.ColumnIds))
                    && !edited.Indexes.Any(i => i.IsUnique && string.IsNullOrWhiteSpace(i.Filter)
                        && SameSet(i.Columns.Select(c => c.ColumnId))))
                    return null;
            }
            return names;
        }

        protected static string Joined(IEnumerable<string> parts)
        {
            return string.Join(", ", parts);
        }

        /// <summary>
        /// Target and source columns pair up by position, so both lists need the same count and
        /// order.
        /// </summary>
        protected static string InsertSelect(string target, IEnumerable<string> targetColumns, IEnumerable<string> sourceColumns, string source)
        {
            string newLine = System.Environment.NewLine;
            return "INSERT INTO " + target + newLine +
                   "    (" + Joined(targetColumns) + ")" + newLine +
                   "SELECT" + newLine +
                   "    " + Joined(sourceColumns) + newLine +
                   "FROM" + newLine +
                   "    " + source;
        }

        /// <summary>
        /// The first character is a letter or underscore, and "$" and "#" are allowed after it.
        /// "Order#1" matches; "1st" does not.
        /// </summary>
        protected static readonly Regex SimpleName = new Regex(@"^[A-Za-z_][A-Za-z0-9_$#]*$", RegexOptions.Compiled);

        protected static bool Blank(string s)
        {
            return string.IsNullOrWhiteSpace(s);
        }

        protected static string ActionText(ReferentialAction a)
        {
            switch (a)
            {
                case ReferentialAction.Cascade: return "CASCADE";
                case ReferentialAction.SetNull: return "SET NULL";
                case ReferentialAction.SetDefault: return "SET DEFAULT";
                case ReferentialAction.NoAction: return "NO ACTION";
                // Any value not listed above, including undefined ones, becomes RESTRICT.
                default: return "RESTRICT";
            }
        }
    }
}
