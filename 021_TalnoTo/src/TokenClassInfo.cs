/*
 * Defines the token classes that editor styles attach to, a registry that gives each class a byte
 * id and a fallback base class, and a bit-packed integer for scanner state. A single built-in
 * registry is created once. WithCustom copies it and appends user classes after the built-in ids.
 * Lookups go by name (case-insensitive) or by id. InheritanceChain walks BaseName links, ending at
 * Default, to list the classes whose styles a class falls back through. LexState packs a nesting
 * depth, a quote mode and a 12-bit auxiliary value into one int, and unpacks them again.
 */
using System;
using System.Collections.Generic;

namespace TalnoTo.Editor
{
    // Metadata for a single token class: its unique class id, display name, the section
    // it belongs to, the base class it inherits its default style from, and a sample.
    public sealed class TokenClassInfo
    {
        /// <summary>
        /// Comes either from the registry's AllocId or, for custom classes, from an id already
        /// allocated in WithCustom, so it never exceeds MaxClassId.
        /// </summary>
        public byte Id { get; internal set; }
        public string Name { get; internal set; }
        public string DisplayName { get; internal set; }
        public string Group { get; internal set; }
        /// <summary>
        /// Null means the class falls back to Default in InheritanceChain, unless the class is
        /// Default itself.
        /// </summary>
        public string BaseName { get; internal set; }
        public string Sample { get; internal set; }
        public string OldGroup { get; internal set; }
        // True for a class the user defined (as opposed to a built-in class)
        public bool IsCustom { get; internal set; }

        public override string ToString() => Name;
    }

    // Registry of token classes, looked up by name or by id.
    public sealed class TokenClassRegistry
    {
        /// <summary>
        /// These names are the registry keys; lookups ignore case, so "comment.line" also finds
        /// CommentLine.
        /// </summary>
        public const string Default = "Default";
        public const string CommentLine = "Comment.Line";
        public const string CommentBlock = "Comment.Block";
        public const string String = "String";
        public const string Number = "Number";
        public const string Identifier = "Identifier";
        public const string IdentifierQuoted = "Identifier.Quoted";
        public const string Variable = "Variable";
        public const string VariableTemp = "Variable.Temp";
        public const string Operator = "Operator";
        public const string OperatorComparison = "Operator.Comparison";
        public const string Punctuation = "Punctuation";
        public const string DirectiveName = "Directive.Name";
        public const string DirectiveValue = "Directive.Value";
        public const string FlagUser = "Flag.User";
        public const string KeywordAction = "Keyword.Action";
        public const string KeywordGeneral = "Keyword.General";
        public const string KeywordJoin = "Keyword.Join";
        public const string KeywordAlias = "Keyword.Alias";
        public const string KeywordComparison = "Keyword.Comparison";
        public const string KeywordRestrictive = "Keyword.Restrictive";
        public const string KeywordDeclarative = "Keyword.Declarative";
        public const string KeywordFlowControl = "Keyword.FlowControl";
        public const string KeywordTransaction = "Keyword.Transaction";
        public const string KeywordDebug = "Keyword.Debug";
        public const string KeywordCursor = "Keyword.Cursor";
        public const string KeywordObject = "Keyword.Object";
        public const string KeywordConstraint = "Keyword.Constraint";
        public const string KeywordSpecial = "Keyword.Special";
        public const string KeywordDestructive = "Keyword.Destructive";
        public const string DataType = "DataType";
        public const string OptionSession = "Option.Session";
        public const string FunctionBuiltin = "Function.Builtin";
        public const string FunctionAggregate = "Function.Aggregate";
        public const string ObjectSystem = "Object.System";
        public const string ObjectSchema = "Object.Schema";
        public const string ObjectTable = "Object.Table";
        public const string ObjectView = "Object.View";
        public const string ObjectColumn = "Object.Column";
        public const string ObjectAliasTable = "Object.Alias.Table";
        public const string ObjectAliasColumn = "Object.Alias.Column";
        public const string ObjectCte = "Object.Cte";
        public const string ObjectRoutine = "Object.Routine";
        public const string ObjectFunction = "Object.Function";

        // Highest id a class may take.
        public const int MaxClassId = 199;

        /// <summary>
        /// Built once when the type is first used; WithCustom never changes it and returns a
        /// separate registry.
        /// </summary>
        public static TokenClassRegistry BuiltIn { get; } = CreateBuiltIn();

        /// <summary>
        /// In insertion order: built-in classes in CreateBuiltIn order, then custom classes in the
        /// order they were accepted.
        /// </summary>
        public IReadOnlyList<TokenClassInfo> Classes => _list;

        /// <summary>
        /// Returns null for a null name or an unknown name, so callers can probe without catching
        /// exceptions.
        /// </summary>
        public TokenClassInfo Find(string name) => name != null && _byName.TryGetValue(name, out var cls) ? cls : null;

        /// <summary>
        /// Use this where a missing class is an error; IdOf relies on it, so IdOf throws rather
        /// than returning 0 for an unknown name.
        /// </summary>
        public TokenClassInfo Get(string name) => Find(name) ?? throw new KeyNotFoundException("Unknown token class: " + name);

        /// <summary>
        /// Returns null for ids in the skipped 32..39 gap, for unused ids, and for anything outside
        /// 0..MaxClassId.
        /// </summary>
        public TokenClassInfo ById(int id) => _byId.TryGetValue(id, out var cls) ? cls : null;

        public byte IdOf(string name) => Get(name).Id;

        // The chain of styles a class falls back through, most-derived first.
        public IEnumerable<TokenClassInfo> InheritanceChain(string name)
        {
            // Guards against BaseName cycles and repeats, and ignores case to match _byName, so a
            // loop such as A→B→A yields A and B once each and then stops.
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var cls = Find(name);
            while (cls != null && seen.Add(cls.Name))
            {
                yield return cls;
                // Example: Identifier.Quoted yields itself, then Identifier, then Default. A
                // missing base name ends the chain after the current class, because Find returns
                // null. An unknown start name yields nothing.
                cls = cls.BaseName == null ? (cls.Name == Default ? null : Find(Default)) : Find(cls.BaseName);
            }
        }

        // A copy of this registry extended with user-defined custom classes. Custom
        // classes take ids after the built-in classes (up to MaxClassId); the built-in
        // ids are unchanged. Classes beyond the budget are dropped.
        public TokenClassRegistry WithCustom(IEnumerable<CustomClassDefinition> custom)
        {
            // The copy holds the same TokenClassInfo instances as this registry, so built-in
            // entries are shared and not cloned.
            var copy = new TokenClassRegistry();
            foreach (var cls in _list)
                copy.Add(cls);
            // Continues numbering where the built-in table stopped. With 45 built-ins, the first
            // custom class gets id 53.
            copy._nextId = _nextId;
            if (custom != null)
            {
                foreach (var def in custom)
                {
                    // Skips blank names, and names that clash with a built-in class or an earlier
                    // custom class, ignoring case. Skipped entries use up no id.
                    if (string.IsNullOrWhiteSpace(def.Name) || copy._byName.ContainsKey(def.Name))
                        continue;

                    // AllocId advances the counter before the range check, so the counter moves
                    // past the limit once on the failing call.
                    var id = copy.AllocId();
                    // From 53 to 199 there is room for 147 custom classes; the next call gives 200
                    // and ends the loop.
                    if (id > MaxClassId)
                        break; // out of ids; drop the rest

                    // Inherits may name a built-in class or a custom class accepted earlier in
                    // this batch. A class defined later in the batch, a null name or an unknown
                    // name all fall back to Default.
                    var fallback = copy.Find(def.Inherits) != null ? def.Inherits : Default;
                    // Passes the id already allocated, so Add does not call AllocId a second time.
                    // Group and Sample stay null for custom classes.
                    copy.Add(def.Name, def.DisplayName ?? def.Name, null, fallback, null, null, (byte)id, isCustom: true);
                }
            }
            return copy;
        }

        // ---- built-in table ----

        private readonly List<TokenClassInfo> _list = new List<TokenClassInfo>();
        /// <summary>
        /// Must use the same case-insensitive comparer as the seen set in InheritanceChain, so the
        /// two agree on which names are the same.
        /// </summary>
        private readonly Dictionary<string, TokenClassInfo> _byName = new Dictionary<string, TokenClassInfo>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<int, TokenClassInfo> _byId = new Dictionary<int, TokenClassInfo>();
        /// <summary>
        /// Counts allocations, not ids. AllocId maps the counter past the 32..39 gap.
        /// </summary>
        private int _nextId;

        private TokenClassRegistry()
        {
        }

        private static TokenClassRegistry CreateBuiltIn()
        {
            var r = new TokenClassRegistry();
            // Default is added first and takes id 0. It is the only built-in class with no base.
            r.Add(Default, "Default", null, null, "SELECT name FROM sys.tables -- sample");
            r.Add(CommentLine, "Line comment", null, Default, "-- comment");
            r.Add(CommentBlock, "Block comment", null, Default, "/* comment */");
            r.Add(String, "String", null, Default, "WHERE customer_name = 'Smith'");
            r.Add(Number, "Number", null, Default, "WHERE quantity >= 1_000");
            r.Add(Identifier, "Identifier", null, Default, "SELECT customer_number, sales_order");
            r.Add(IdentifierQuoted, "Quoted identifier", null, Identifier, "SELECT \"Sales Order\", [Customer Name]");
            r.Add(Variable, "Variable", null, Default, "DECLARE @limit_count INT; SELECT @limit_count");
            r.Add(VariableTemp, "Temporary variable", null, Variable, "SET LOCAL work_mem = '64MB'");
            r.Add(Operator, "Operator", null, Default, "WHERE total_amount + tax_amount >= 1000");
            r.Add(OperatorComparison, "Comparison operator", null, Operator, "WHERE total_amount = 1000");
            r.Add(Punctuation, "Punctuation", null, Default, "INSERT INTO orders(customer_id, order_date)");
            r.Add(DirectiveName, "Directive name", null, Default, "#include <iostream>");
            r.Add(DirectiveValue, "Directive value", null, Default, "#include 'filename.csv'");
            r.Add(FlagUser, "Flag", null, Default, "/alter, module tester, p1, lib");
            // Keywords
            r.Add(KeywordAction, "Action keyword", "keywords", Default, "ALTER TABLE");
            r.Add(KeywordGeneral, "General keyword", "keywords", Default, "ADD RETURN CURSOR EXECUTE");
            r.Add(KeywordJoin, "Join keyword", "keywords", Default, "INNER JOIN RIGHT ON");
            r.Add(KeywordAlias, "Alias keyword", "keywords", Default, "TOP AS LIKE");
            r.Add(KeywordComparison, "Comparison keyword", "keywords", Default, "AND EXISTS IS LIKE NOT OR");
            r.Add(KeywordRestrictive, "Restrictive keyword", "keywords", Default, "WHERE HAVING BETWEEN");
            r.Add(KeywordDeclarative, "Declarative keyword", "keywords", Default, "VARYING CHECK UNIQUE");
            r.Add(KeywordFlowControl, "Flow control keyword", "keywords", Default, "IF WHILE ELSE BREAK");
            r.Add(KeywordTransaction, "Transaction keyword", "keywords", Default, "BEGIN COMMIT ROLLBACK");
            r.Add(KeywordDebug, "Debug keyword", "keywords", Default, "SHOW DEBUG RAISE <<tryblock>> END ROWCOUNT BUILD");
            r.Add(KeywordCursor, "Cursor operation keyword", "keywords", Default, "SCROLL DEALLOCATE FETCH");
            r.Add(KeywordObject, "Object keyword", "keywords", Default, "DATABASE SCHEMA TABLE FUNCTION VIEW");
            r.Add(KeywordConstraint, "Constraint keyword", "keywords", Default, "CONSTRAINT PRIMARY FOREIGN DEFAULT");
            r.Add(KeywordSpecial, "Special keyword", "keywords", Default, "ASC DESC INT CHAR VARCHAR BIT REAL");
            r.Add(KeywordDestructive, "Destructive keyword", "keywords", Default, "DROP DELETE TRUNCATE");
            r.Add(DataType, "Data type", null, Default, "CREATE TABLE t (id BIGINT, code CHAR(10), amount DECIMAL(18, 2))");
            r.Add(OptionSession, "Session / configuration option", null, Default, "SET TIMING ON");
            // The 33rd class, so the counter reaches 32 here and AllocId returns 40. The following
            // classes run on to Object.Function at id 52.
            r.Add(FunctionBuiltin, "Built-in function", null, Default, "SELECT CURRENT_TIMESTAMP, SUBSTRING(name, 1, 3)");
            r.Add(FunctionAggregate, "Aggregate function", null, Default, "SELECT COUNT(id), SUM(amount), AVG(quantity)");
            r.Add(ObjectSystem, "System object", null, Default, "information_schema, pg_stat_activity, dba_tables");
            r.Add(ObjectSchema, "Schema name", null, Default, "SELECT id FROM sales.orders");
            r.Add(ObjectTable, "Table name", null, Default, "SELECT id FROM orders");
            r.Add(ObjectView, "View name", null, Default, "SELECT id FROM active_customers_view");
            r.Add(ObjectColumn, "Column name", null, Default, "SELECT order_date FROM orders");
            r.Add(ObjectAliasTable, "Table alias", null, Default, "SELECT o.id FROM orders o");
            r.Add(ObjectAliasColumn, "Column alias", null, Default, "SELECT total_amount AS total FROM orders");
            r.Add(ObjectCte, "CTE name", null, Default, "WITH recent_orders AS (SELECT id FROM orders) SELECT id FROM recent_orders");
            r.Add(ObjectRoutine, "Procedure/Function/Trigger/Event/Package name", null, Default, "CALL refresh_daily_orders();");
            r.Add(ObjectFunction, "Function name", null, Default, "SELECT calculate_tax(amount) FROM orders");
            return r;
        }

        private int AllocId()
        {
            var id = _nextId++;
            // Example: counter 31 gives 31, counter 32 gives 40, counter 45 gives 53. Ids 32 to 39
            // are never handed out.
            return id >= 32 ? id + 8 : id; // skip ids 32..39
        }

        private void Add(string name, string display, string group, string baseName, string sample, string oldGroup = null,
            byte? id = null, bool isCustom = false)
        {
            // A null id draws the next one from AllocId, which is how every built-in class is
            // numbered.
            var info = new TokenClassInfo
            {
                Id = id ?? (byte)AllocId(),
                Name = name,
                DisplayName = display,
                Group = group,
                BaseName = baseName,
                Sample = sample,
                OldGroup = oldGroup,
                IsCustom = isCustom,
            };
            // Kept in a separate overload so WithCustom can register an existing TokenClassInfo
            // instance without building a new one.
            Add(info);
        }

        private void Add(TokenClassInfo info)
        {
            // The list and both maps must stay in step. The maps overwrite an earlier entry with
            // the same key but the list would keep both, which is why WithCustom rejects duplicate
            // names first.
            _list.Add(info);
            _byName[info.Name] = info;
            _byId[info.Id] = info;
        }
    }

    // The input for a custom token class: its unique name, the display name it is shown
    // with, and the base class it inherits its formatting options from.
    public sealed class CustomClassDefinition
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// Resolved once by WithCustom; an unresolvable value becomes Default and is not kept.
        /// </summary>
        public string Inherits { get; set; }
    }

    // Packed scanner state: the quote mode in the low 4 bits, a 12-bit auxiliary slot
    // above it, and the block depth from bit 16 upward.
    public static class LexState
    {
        /// <summary>
        /// Equals Make(0, QuoteNone), the state with depth 0, no quote and aux 0.
        /// </summary>
        public const int Code = 0;

        // Quote modes kept in the low 4 bits of the state.
        public const int QuoteNone = 0;        // not inside any quoted construct
        public const int QuoteString = 1;      // '...'   string literal
        public const int QuoteDoubleIdent = 2; // "..."   double quoted identifier
        public const int QuoteBracketIdent = 3; // [...]  bracket identifier
        public const int QuoteBacktickIdent = 4; // `...` backtick identifier
        public const int QuoteDoubleString = 5; // "..."   string literal
        public const int QuoteEscString = 6;   // E'...'  escape string literal
        public const int QuoteDollar = 7;      // $tag$...$tag$  dollar quoted string
        public const int QuoteQ = 8;           // q'[ ... ]'  generic quote

        /// <summary>
        /// Same as the three-argument overload with aux 0. Quote values above 15 lose their high
        /// bits.
        /// </summary>
        public static int Make(int depth, int quote) => (depth << 16) | (quote & 0x0F);

        /// <summary>
        /// Example: Make(2, QuoteString, 5) gives (2&lt;&lt;16)|(5&lt;&lt;4)|1 = 131153. Aux is
        /// kept modulo 4096, so 4096 is stored as 0.
        /// </summary>
        public static int Make(int depth, int quote, int aux) => (depth << 16) | ((aux & 0x0FFF) << 4) | (quote & 0x0F);

        /// <summary>
        /// Uses an arithmetic shift, so any depth from -32768 to 32767 comes back unchanged from
        /// Make; for 131153 this gives 2.
        /// </summary>
        public static int Depth(int state) => state >> 16;

        public static int Quote(int state) => state & 0x0F;

        /// <summary>
        /// Returns a value in 0..4095. For 131153, (131153&gt;&gt;4)&amp;0xFFF is 5.
        /// </summary>
        public static int Aux(int state) => (state >> 4) & 0x0FFF;
    }
}
