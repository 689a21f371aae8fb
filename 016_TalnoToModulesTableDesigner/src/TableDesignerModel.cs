/*
 * Keeps the state of one table designer session with no window involved: an Original design read
 * through the backend's provider, an Edited clone that the view's setters change, and caches
 * derived from the pair. Every setter ends in MarkChanged, which bumps changeVersion, drops the
 * database verdict and raises Changed; the memoized Script, the database check and the reload note
 * each compare against that version to tell whether they are stale. LoadAsync, StartNew,
 * ReturnToPicker and ReloadKeepingEditsAsync clear the per-table caches through ResetCachedScript
 * before swapping in new designs. CheckAsync runs a probe script on the database and traces a
 * rejection to an item, LoadRiskCountsAsync adds row counts to the script's risks, and ApplyAsync
 * rereads the table to spot outside changes before running the statements and loading the result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.SchemaModel;
using UiStrings = OptionCatalog.UiStrings;

namespace TalnoTo.Modules.TableDesigner
{
    /// <summary>
    /// One designer instance. Holds the table being edited, the backend it talks to and everything the
    /// view needs to ask about it, without a window in sight.
    /// </summary>
    public sealed class TableDesignerModel
    {
        public const string CheckLimitNote = "The database tried the definition in a temporary table. Some mistakes only show when rows are read, for example text that cannot be converted to a date: SQL Server accepts that when the table is created.";

        /// <summary>
        /// Stack of deletion records, so UndoDelete restores the most recent deletion first. It is
        /// cleared whenever another table is loaded, started or reread, because a record holds
        /// column objects and item ids that only make sense in the design it was taken from.
        /// </summary>
        private readonly Stack<DeleteRecord> undoneColumns = new Stack<DeleteRecord>();
        /// <summary>
        /// Referenced tables already read, keyed by ReferencedKey ("schema" + dot + "table"),
        /// compared case-insensitively. A null value records a table that was looked up but not
        /// found, so it is not read again. Every access takes a lock on the dictionary, because the
        /// awaits in this class use ConfigureAwait(false) and may resume on another thread.
        /// </summary>
        private readonly Dictionary<string, TableDesign> referenced = new Dictionary<string, TableDesign>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Ids of checks whose name was suggested by AddCheck and not yet replaced by the user;
        /// SetCheckExpression renames exactly these checks as their expression changes.
        /// </summary>
        private readonly HashSet<Guid> untouchedCheckNames = new HashSet<Guid>();
        /// <summary>
        /// The name last suggested for the primary key. While the key still carries exactly this
        /// name, SetTableName derives a new one from the table's name; null when no suggested name
        /// is being followed.
        /// </summary>
        private string untouchedPrimaryKeyName;

        private readonly DesignerBackend backend;

        /// <summary>
        /// Engine comes from the connection's type, or the enum's default when there is no
        /// connection. Without a provider the designer starts in the Failed state with a message
        /// naming the engine; otherwise State keeps its default value until LoadAsync, StartNew or
        /// ReturnToPicker sets it.
        /// </summary>
        public TableDesignerModel(DesignerBackend backend)
        {
            this.backend = backend;
            Engine = backend.Connection != null ? backend.Connection.Type : default(ConnectionType);
            if (backend.Provider == null)
            {
                State = DesignerState.Failed;
                StateMessage = UiStrings.NoDesignerInfo() + EngineDisplayName(Engine) + UiStrings.NoDesignerInfoEnd();
            }
        }

        /// <summary>
        /// Maps each listed connection type to its display name; any other type,
        /// ConnectionType.Oracle included, gets the generic engine name.
        /// </summary>
        private static string EngineDisplayName(ConnectionType engine)
        {
            switch (engine)
            {
                case ConnectionType.Npgsql: return UiStrings.PostgreSqlName();
                case ConnectionType.Sqlite: return UiStrings.SqliteName();
                case ConnectionType.MySql: return UiStrings.MySqlName();
                case ConnectionType.MariaDb: return UiStrings.MariaDbName();
                case ConnectionType.SqlServer: return UiStrings.SqlServerName();
                default: return UiStrings.OtherEngineName();
            }
        }

        /// <summary>
        /// The tables the picker offers. When the backend cannot list tables the answer is no tables.
        /// </summary>
        public Task<IReadOnlyList<ObjectRef>> ListTablesAsync()
        {
            // With no ListTables delegate an already completed task holding an empty list is
            // returned, so callers can await either way without a null check.
            if (backend.ListTables == null)
            {
                return Task.FromResult<IReadOnlyList<ObjectRef>>(new List<ObjectRef>());
            }
            return backend.ListTables();
        }
        #region Model state

        /// <summary>Which engine this designer is shaped for, taken from the connection.</summary>
        public ConnectionType Engine { get; private set; }

        /// <summary>
        /// Most getters below return neutral values unless this is Ready, because Original, Edited
        /// and Definition may be null in the other states.
        /// </summary>
        public DesignerState State { get; private set; }

        /// <summary>Why the dialog cannot work, in plain words, when <see cref="State"/> is Failed.</summary>
        public string StateMessage { get; private set; }

        /// <summary>Whether the designer builds a new table rather than changing one.</summary>
        public bool IsNew { get; private set; }

        /// <summary>What the table was like when it was read. Null for a new one.</summary>
        public TableDesign Original { get; private set; }

        /// <summary>The table as it stands now.</summary>
        public TableDesign Edited { get; private set; }

        /// <summary>What was read from the database, including the incoming references the table did not carry.</summary>
        public TableDefinition Definition { get; private set; }

        /// <summary>Sets the table's description, emptying to no description.</summary>
        public void SetTableDescription(string text)
        {
            // Guards against no design being loaded, as when the picker is showing or loading
            // failed.
            if (Edited == null)
            {
                return;
            }
            // Whitespace-only text clears the description; other text is stored trimmed, so "
            // notes " becomes "notes".
            Edited.Description = string.IsNullOrWhiteSpace(text) ? null : text.Trim();
            MarkChanged();
        }
        #endregion

        #region Notification

        /// <summary>Raised whenever anything the dialog shows has changed.</summary>
        public event EventHandler Changed;

        /// <summary>Counts every change to what will be applied.</summary>
        private int changeVersion;

        /// <summary>The script built for <see cref="scriptMemoVersion"/>.</summary>
        private ScriptInfo scriptMemo;
        /// <summary>
        /// Starts at -1, which changeVersion (starting at 0 and only ever incremented) never
        /// equals, so the first read of Script always builds.
        /// </summary>
        private int scriptMemoVersion = -1;

        /// <summary>
        /// Remembers which item the current check pointed at, and at what version.
        /// </summary>
        private sealed class ValidityInfo
        {
            /// <summary>
            /// ItemId is null when the rejection could not be traced to an item; Text is the
            /// humanized message shown on that item; Version is the change version the verdict was
            /// reached at.
            /// </summary>
            public Guid? ItemId;
            public string Text;
            public int Version;
        }
        /// <summary>
        /// Set only when a database check ends Invalid. MarkChanged and ResetCachedScript clear it,
        /// so DatabaseIssues and ValidityItemId vanish with the first edit after the check.
        /// </summary>
        private ValidityInfo checkHome;

        /// <summary>Told after every edit: bumps the version, drops the old verdict and repaints.</summary>
        private void MarkChanged()
        {
            changeVersion += 1;
            checkHome = null;
            // A verdict other than NoChanges, or any edit on a Ready designer, turns into Pending,
            // so a new database check is needed; a Loading or Failed designer that never had a
            // verdict stays at NoChanges.
            if (Validity != ValidityState.NoChanges || State == DesignerState.Ready)
            {
                Validity = ValidityState.Pending;
            }
            RaiseChanged();
        }

        private void RaiseChanged()
        {
            // The handler is copied into a local first, so a subscriber removing itself between
            // the null test and the call cannot cause a null invocation.
            var handler = Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Services the views go through

        /// <summary>
        /// The engine's type list; AddColumn falls back on its first entry, so the list must not be
        /// empty for an engine that can add columns.
        /// </summary>
        public IReadOnlyList<NativeTypeInfo> Types => EngineTypes.For(Engine);

        /// <summary>What this engine version supports, for the views to gate features and say why.</summary>
        public EngineFeatures Features => EngineFeatures.For(Engine, Definition == null ? null : Definition.Version);

        /// <summary>
        /// Why moving, renaming, identity setting or the generated-column kind cannot be done, where it cannot.
        /// </summary>
        public string ColumnNote
        {
            // Returns an empty string unless the designer is Ready; otherwise collects every limit
            // that applies and joins them with the separator, or returns an empty string when none
            // does.
            get
            {
                if (State != DesignerState.Ready)
                {
                    return string.Empty;
                }
                var features = Features;
                var parts = new List<string>();
                // Moving, renaming and identity limits only concern columns that already exist, so
                // a new table skips them; the generated-column limits apply either way.
                if (!features.CanMoveColumns && !IsNew)
                {
                    parts.Add(features.MoveColumnsReason);
                }
                if (!features.CanRenameColumns && !IsNew)
                {
                    parts.Add(features.RenameColumnsReason);
                }
                if (!features.GeneratedColumns)
                {
                    parts.Add(features.GeneratedColumnsReason);
                }
                // The note about the generated-column kind is only shown when at least one column
                // actually has a computed expression.
                if (!features.GeneratedColumnKindChoice)
                {
                    if (Edited.Columns.Any(c => c.IsComputed))
                    {
                        parts.Add(features.GeneratedColumnKindNote);
                    }
                }
                if (!features.CanMakeExistingColumnIdentity && !IsNew)
                {
                    parts.Add(features.ExistingIdentityReason);
                }
                return string.Join(UiStrings.Separator(), parts);
            }
        }

        /// <summary>Why this column's name cannot be changed here, or null when it can.</summary>
        public string RenameBlockedReason(Guid id)
        {
            // A new table, or a column added in this session (not in Original), can always be
            // renamed; only existing columns depend on the engine's support.
            if (IsNew || Original == null || Original.ColumnById(id) == null)
            {
                return null;
            }
            return Features.CanRenameColumns ? null : Features.RenameColumnsReason;
        }

        /// <summary>Why this column cannot become an identity column here, or null when it can.</summary>
        public string IdentityBlockedReason(Guid id)
        {
            if (IsNew || Original == null)
            {
                return null;
            }
            var column = Original.ColumnById(id);
            // Only a column that exists in Original and is not already an identity column can be
            // blocked; columns added here are free to become identity columns.
            if (column == null || column.IsIdentity)
            {
                return null;
            }
            return Features.CanMakeExistingColumnIdentity ? null : Features.ExistingIdentityReason;
        }

        /// <summary>Whether this dialog has a provider to read and change tables with.</summary>
        public bool HasProvider => backend.Provider != null;
        #endregion

        #region Text for the controls and the page title

        /// <summary>What the dialog's tab says.</summary>
        public string TabText
        {
            get
            {
                // Before a table is ready the generic title is shown, because NameForDisplay reads
                // Edited, which is null in the picker.
                if (State == DesignerState.Picker || State == DesignerState.Loading || State == DesignerState.Failed)
                {
                    return UiStrings.TableDesignerTitle();
                }
                var name = NameForDisplay();
                // The changed suffix follows IsDirty, so a new table is marked as soon as it has a
                // name or a column.
                return IsDirty ? name + UiStrings.ChangedTabSuffix() : name;
            }
        }

        private string NameForDisplay()
        {
            // The typed name wins; when it is blank, an existing table falls back on the name it
            // was read under, so clearing the name of "sales.orders" still shows "sales.orders",
            // while a new table shows the new-table text.
            if (!string.IsNullOrWhiteSpace(Edited.Name))
            {
                return QualifyName(Edited);
            }
            return IsNew || Original == null || string.IsNullOrWhiteSpace(Original.Name) ? UiStrings.NewTable() : QualifyName(Original);
        }

        private static string QualifyName(TableDesign t)
        {
            // Schema and name are joined with the dot string; a design without a schema shows the
            // bare name.
            return string.IsNullOrEmpty(t.Schema) ? t.Name : t.Schema + UiStrings.Dot() + t.Name;
        }

        public bool IsDirty
        {
            get
            {
                if (State != DesignerState.Ready)
                {
                    return false;
                }
                // A new table is dirty once it has a column or a name; an existing one once the
                // diff against Original finds a change.
                return IsNew ? Edited.Columns.Count > 0 || !string.IsNullOrWhiteSpace(Edited.Name) : ChangeCount > 0;
            }
        }

        public int ChangeCount
        {
            get
            {
                if (State != DesignerState.Ready)
                {
                    return 0;
                }
                // A new table has no Original to diff against, so its column count stands for the
                // changes; an existing table runs a full SchemaDiffer.Diff on every read, which
                // makes this property costly to read in a loop.
                return IsNew ? Edited.Columns.Count : SchemaDiffer.Diff(Original, Edited).Changes.Count;
            }
        }

        /// <summary>The one-line summary under the field pages.</summary>
        public string StatusLine
        {
            get
            {
                // Loading and Failed have their own texts; the picker falls through to the empty
                // status below.
                switch (State)
                {
                    case DesignerState.Loading:
                        return UiStrings.LoadingEllipsis();
                    case DesignerState.Failed:
                        return StateMessage;
                }
                if (State != DesignerState.Ready)
                {
                    return UiStrings.EmptyStatus();
                }
                var name = NameForDisplay();
                var columns = Edited.Columns.Count;
                // The column count picks singular or plural: 1 reads as "1" plus the singular
                // word, 3 as "3" plus the plural.
                var part = columns.ToString() + (columns == 1 ? UiStrings.ColumnSingular() : UiStrings.ColumnsPlural());
                if (IsNew)
                {
                    return name + UiStrings.StatusSeparator() + part + UiStrings.NotCreatedYet();
                }
                var changes = ChangeCount;
                // For an existing table with 4 columns and 2 pending changes the line is the name,
                // separator, "4" plus the plural word, separator, "2" plus the plural
                // pending-changes word; with 0 changes the no-changes text replaces the count.
                return name + UiStrings.StatusSeparator() + part + UiStrings.StatusSeparator() +
                    (changes == 0 ? UiStrings.NoChangesYet() : changes.ToString() + (changes == 1 ? UiStrings.PendingChangeSingular() : UiStrings.PendingChangesPlural()));
            }
        }
        #endregion

        #region Loading

        /// <summary>
        /// Reads the table through the provider over a connection opened for it.
        /// </summary>
        public async Task LoadAsync(ObjectRef table, CancellationToken cancellation)
        {
            // Without a provider nothing can be read, so the designer fails with the same message
            // the constructor uses.
            if (backend.Provider == null)
            {
                Fail(UiStrings.NoDesignerInfo() + EngineDisplayName(Engine) + UiStrings.NoDesignerInfoEnd());
                return;
            }
            // Loading is announced before the first await, so the view can show the loading text
            // while the read runs.
            State = DesignerState.Loading;
            StateMessage = null;
            MarkChanged();

            try
            {
                TableDefinition definition;
                // A connection is opened for this read only and disposed right after; the model
                // never holds a connection between calls.
                using (var connection = await backend.OpenConnection(cancellation).ConfigureAwait(false))
                {
                    definition = await backend.Provider.ReadTableAsync(connection, table, cancellation).ConfigureAwait(false);
                }
                // The provider answers null when the table does not exist, which ends in Failed
                // with the table's name.
                if (definition == null)
                {
                    Fail(UiStrings.TableNamed() + table?.ToString() + UiStrings.NotFoundSuffix());
                    return;
                }

                // Referenced tables belong to the previous table's foreign keys, so the cache is
                // emptied before the new design arrives.
                lock (referenced)
                {
                    referenced.Clear();
                }
                // Forgetting the memoized script, verdict, apply outcome and counts first keeps
                // anything computed for the previous table from being shown for this one.
                ResetCachedScript();
                Definition = definition;
                Original = DesignMapper.FromDbTable(definition.Table, Engine);
                // Edited is a separate clone so edits never reach Original; the diff between the
                // two is what ChangeCount, the script and the apply work from.
                Edited = Original.Clone();
                IsNew = false;
                undoneColumns.Clear();
                State = DesignerState.Ready;
                // Logging is optional; the line records how many columns, indexes and constraints
                // were read and how many indexes, uniques, foreign keys and checks the mapped
                // design ended up with.
                if (backend.Log != null)
                {
                    backend.Log(UiStrings.LogReadPrefix()
                        + definition.Table.Columns.Count.ToString() + UiStrings.LogAfterColumns() + definition.Table.Indexes.Count.ToString() + UiStrings.LogAfterIndexes() + definition.Table.Constraints.Count.ToString()
                        + UiStrings.LogAfterConstraints() + Edited.Indexes.Count.ToString() + UiStrings.LogAfterDesignIndexes() + Edited.Uniques.Count.ToString() + UiStrings.LogAfterUniques() + Edited.ForeignKeys.Count.ToString() + UiStrings.LogAfterForeignKeys() + Edited.Checks.Count.ToString() + UiStrings.LogEnd());
                }
                // The second notification announces Ready; since State is now Ready, MarkChanged
                // also turns the verdict to Pending.
                MarkChanged();
            }
            catch (OperationCanceledException)
            {
                // Cancelling a load returns to the picker with no message; Original, Edited and
                // Definition are left as they were, and no caches are reset.
                State = DesignerState.Picker;
                StateMessage = null;
                MarkChanged();
            }
            catch (Exception ex)
            {
                // Any other failure, such as a connection error, puts its exception message in the
                // Failed state.
                Fail(ex.Message);
            }
        }

        /// <summary>
        /// Only State and StateMessage change; the designs stay in place, which is why getters
        /// check State before reading them.
        /// </summary>
        private void Fail(string message)
        {
            State = DesignerState.Failed;
            StateMessage = message;
            MarkChanged();
        }
        #endregion

        #region Editing the table as a whole

        /// <summary>Starts a table that does not exist yet, in the schema suggested for the engine.</summary>
        public void StartNew()
        {
            // Without a provider no table could be created or checked, so the designer fails as in
            // LoadAsync.
            if (backend.Provider == null)
            {
                Fail(UiStrings.NoDesignerInfo() + EngineDisplayName(Engine) + UiStrings.NoDesignerInfoEnd());
                return;
            }
            // Without a default schema from the backend, the engine's usual one is suggested.
            var schema = backend.DefaultSchema != null ? backend.DefaultSchema() : DefaultSchemaOf(Engine);
            Original = null;
            // The schema is kept only for engines that HasSchemas lists, so a SQLite table gets no
            // schema even when the backend's delegate supplied one.
            Edited = new TableDesign
            {
                Engine = Engine,
                Schema = HasSchemas(Engine) ? schema : null,
                Name = string.Empty
            };
            ResetCachedScript();
            // An empty definition stands in for the read one, so BuildDdlOptions and Features have
            // an object with nothing incoming, dependent or versioned to pass on.
            Definition = new TableDefinition();
            // IsNew switches BuildScript from Alter to Create and lifts the move, rename and
            // identity limits in ColumnNote and Move.
            IsNew = true;
            lock (referenced)
            {
                referenced.Clear();
            }
            undoneColumns.Clear();
            State = DesignerState.Ready;
            StateMessage = null;
            MarkChanged();
        }

        /// <summary>Puts the picker back, for when the table shown was the wrong one and the dialog stays open.</summary>
        public void ReturnToPicker()
        {
            // Everything belonging to the table is dropped and Edited becomes null, so any getter
            // that reads Edited must first check that State is Ready.
            ResetCachedScript();
            State = DesignerState.Picker;
            StateMessage = null;
            Original = null;
            Edited = null;
            Definition = null;
            IsNew = false;
            undoneColumns.Clear();
            lock (referenced)
            {
                referenced.Clear();
            }
            MarkChanged();
        }

        /// <summary>Whether the engine has the two-level name the page should offer a schema for.</summary>
        public static bool HasSchemas(ConnectionType engine)
        {
            // Only these three engine values get a schema field on the page.
            return engine == ConnectionType.Npgsql || engine == ConnectionType.SqlServer
                || engine == ConnectionType.Oracle;
        }

        /// <summary>What the schema field suggests for the engine, for a new table; null where there is none.</summary>
        public static string DefaultSchemaOf(ConnectionType engine)
        {
            switch (engine)
            {
                case ConnectionType.Npgsql: return UiStrings.PublicSchema();
                case ConnectionType.SqlServer: return UiStrings.DboSchema();
                default: return null;
            }
        }

        public void SetTableName(string name)
        {
            // The typed name goes through NameSuggester.FoldTyped for the engine before it is
            // stored, so what is kept may differ from what was typed.
            Edited.Name = NameSuggester.FoldTyped(Engine, name);
            // A primary key that still has its suggested name follows the table's name.
            if (Edited.PrimaryKey != null && untouchedPrimaryKeyName != null
                && string.Equals(Edited.PrimaryKey.Name, untouchedPrimaryKeyName, StringComparison.Ordinal))
            {
                // TakenNames excludes the key itself, so its current name does not block its own
                // replacement; recording the new name keeps the key following on the next rename.
                var followed = NameSuggester.PrimaryKey(Edited.Name, Engine, TakenNames(Edited.PrimaryKey.Id));
                Edited.PrimaryKey.Name = followed;
                untouchedPrimaryKeyName = followed;
            }
            MarkChanged();
        }

        public void SetSchema(string schema)
        {
            // Whitespace-only input clears the schema; other input is stored as given, not
            // trimmed.
            Edited.Schema = string.IsNullOrWhiteSpace(schema) ? null : schema;
            MarkChanged();
        }
        #endregion

        #region Columns

        public ColumnDesign Column(Guid id)
        {
            // Returns null when no design is loaded, as well as for an unknown id.
            return Edited == null ? null : Edited.ColumnById(id);
        }

        /// <summary>
        /// Adds a column, at the given position when there is one, and returns it.
        /// </summary>
        public ColumnDesign AddColumn(int? index = null)
        {
            // The column whose type the new one copies: for a positive index the one just before
            // the insertion point, clamped to the last column; for no index, 0 or a negative index
            // the last column. With 5 columns, index 2 copies Columns[1], index 9 copies
            // Columns[4], and index 0 also copies Columns[4].
            var reference = Edited.Columns.Count > 0
                ? Edited.Columns[index.HasValue && index.Value > 0 ? Math.Min(index.Value, Edited.Columns.Count) - 1 : Edited.Columns.Count - 1]
                : null;
            // A type the engine list does not know, or an empty table, falls back on the list's
            // first type.
            var type = reference != null ? EngineTypes.Find(Engine, reference.TypeName) : null;
            if (type == null)
            {
                type = Types[0];
            }

            var column = new ColumnDesign
            {
                Name = NextFreeColumnName(UiStrings.ColumnBaseName()),
                TypeName = type.Name,
                IsNullable = true
            };
            // Sizing starts from the type's defaults; the copy below then overrides them where the
            // copied column had values.
            ApplyTypeDefaults(column, type);
            // A copied size beats the engine's default when the copied column had one and the type takes one.
            if (reference != null && type != null && reference.TypeName == type.Name && type.Parameters != TypeParameters.None)
            {
                // Each size is copied only when the copied column has one; a copied column with
                // Length 50 gives the new column 50 instead of the type's default length, while a
                // null length keeps the default.
                column.Length = reference.Length ?? column.Length;
                column.Precision = reference.Precision ?? column.Precision;
                column.Scale = reference.Scale ?? column.Scale;
            }

            // An index from 0 to Count - 1 inserts there and shifts later columns down; anything
            // else appends. Index 0 therefore inserts first while copying the last column's type.
            if (index.HasValue && index.Value >= 0 && index.Value < Edited.Columns.Count)
            {
                Edited.Columns.Insert(index.Value, column);
            }
            else
            {
                Edited.Columns.Add(column);
            }
            MarkChanged();
            return column;
        }

        private string NextFreeColumnName(string baseName)
        {
            // Numbers count up from 1 until the name is free, compared case-insensitively: with
            // columns named base1 and base2 the result is base3. The loop ends because the table
            // has finitely many columns.
            for (var number = 1; ; number++)
            {
                // On an engine that folds names to upper case the base is upper-cased too, so the
                // suggestion matches what the engine would store.
                var candidate = (Features.FoldsNamesToUpper ? baseName.ToUpperInvariant() : baseName) + number.ToString();
                if (!Edited.Columns.Any(c => string.Equals(c.Name, candidate, StringComparison.OrdinalIgnoreCase)))
                {
                    return candidate;
                }
            }
        }

        /// <summary>Removes a column, and anywhere a key or an index was using it.</summary>
        public void DeleteColumn(Guid id)
        {
            // An unknown id changes nothing and records nothing to undo.
            var column = Edited.ColumnById(id);
            if (column == null)
            {
                return;
            }

            // The record is created before removal so it captures the column's index in the list.
            var undone = new DeleteRecord
            {
                Column = column,
                ColumnIndex = Edited.Columns.IndexOf(column)
            };
            Edited.Columns.Remove(column);

            // Every place that used it gives it up; anything left with no columns is removed as a whole.
            if (Edited.PrimaryKey != null)
            {
                // The position inside the key is kept both in PrimaryKeyPosition and in Positions;
                // UndoDelete replays it from Positions.
                undone.PrimaryKeyPosition = Edited.PrimaryKey.ColumnIds.IndexOf(id);
                if (undone.PrimaryKeyPosition >= 0)
                {
                    undone.Positions.Add(Tuple.Create(Edited.PrimaryKey.Id, undone.PrimaryKeyPosition));
                    Edited.PrimaryKey.ColumnIds.Remove(id);
                    // A key left with no columns is removed as a whole, and the same object is
                    // kept so undo restores it with its name and id.
                    if (Edited.PrimaryKey.ColumnIds.Count == 0)
                    {
                        undone.LostPrimaryKey = Edited.PrimaryKey;
                        Edited.PrimaryKey = null;
                    }
                }
            }

            // ToList takes a snapshot, because DetachFromConstraint may remove the item from the
            // very list being iterated.
            foreach (var unique in Edited.Uniques.ToList())
            {
                DetachFromConstraint(undone, unique, unique.ColumnIds, Edited.Uniques);
            }
            foreach (var reference in Edited.ForeignKeys.ToList())
            {
                DetachFromConstraint(undone, reference, reference.ColumnIds, Edited.ForeignKeys);
            }

            foreach (var index in Edited.Indexes.ToList())
            {
                // Index key columns are IndexColumnDesign entries, so the column is found by
                // ColumnId rather than in a Guid list.
                var position = index.Columns.FindIndex(c => c.ColumnId == id);
                if (position >= 0)
                {
                    undone.Positions.Add(Tuple.Create(index.Id, position));
                    index.Columns.RemoveAt(position);
                }
                var includedPosition = index.IncludedColumnIds.IndexOf(id);
                if (includedPosition >= 0)
                {
                    // An included column is recorded at 1000 plus its position, so UndoDelete can
                    // tell it apart from a key column: included position 2 is stored as 1002. This
                    // works as long as an index has fewer than 1000 key columns.
                    undone.Positions.Add(Tuple.Create(index.Id, 1000 + includedPosition));
                    index.IncludedColumnIds.Remove(id);
                }
                // An index left with no key columns is removed, even when included columns remain.
                if (index.Columns.Count == 0)
                {
                    undone.LostItems.Add(Tuple.Create((ItemDesign)index, Edited.Indexes.IndexOf(index)));
                    Edited.Indexes.Remove(index);
                }
            }

            // Records are pushed even when the column took nothing else with it, so every deletion
            // can be undone.
            undoneColumns.Push(undone);
            MarkChanged();
        }

        /// <summary>
        /// Shared by uniques and foreign keys: records where the column sat in the item's column
        /// list and, when the list ends up empty, the item and its place in the table's list before
        /// removing it.
        /// </summary>
        private void DetachFromConstraint<T>(DeleteRecord undone, T item, List<Guid> columnIds, List<T> all) where T : ItemDesign
        {
            var position = columnIds.IndexOf(undone.Column.Id);
            if (position < 0)
            {
                return;
            }
            undone.Positions.Add(Tuple.Create(item.Id, position));
            columnIds.RemoveAt(position);
            if (columnIds.Count == 0)
            {
                undone.LostItems.Add(Tuple.Create((ItemDesign)item, all.IndexOf(item)));
                all.Remove(item);
            }
        }

        public bool CanUndoDelete => undoneColumns.Count > 0;

        /// <summary>Puts back the last column this dialog removed. Returns the column, or null when there is none.</summary>
        public ColumnDesign UndoDelete()
        {
            if (undoneColumns.Count == 0)
            {
                return null;
            }
            var undone = undoneColumns.Pop();
            // The column returns to its old index, clamped to the current count: removed at index
            // 4 with only 3 columns left, it is appended at index 3.
            Edited.Columns.Insert(Math.Min(undone.ColumnIndex, Edited.Columns.Count), undone.Column);

            if (undone.LostPrimaryKey != null)
            {
                // The key was only taken away when it lost its last column, so it comes back
                // empty; the Positions loop below puts the column back into it.
                Edited.PrimaryKey = undone.LostPrimaryKey;
            }
            // Lost items go back in ascending order of their old list index, so each insert lands
            // before any item that was behind it: indexes lost at 1 and 3 are restored at 1 and
            // then 3.
            foreach (var lost in undone.LostItems.OrderBy(t => t.Item2))
            {
                if (lost.Item1 is UniqueDesign)
                {
                    Edited.Uniques.Insert(Math.Min(lost.Item2, Edited.Uniques.Count), (UniqueDesign)lost.Item1);
                }
                else if (lost.Item1 is ForeignKeyDesign)
                {
                    Edited.ForeignKeys.Insert(Math.Min(lost.Item2, Edited.ForeignKeys.Count), (ForeignKeyDesign)lost.Item1);
                }
                else if (lost.Item1 is IndexDesign)
                {
                    Edited.Indexes.Insert(Math.Min(lost.Item2, Edited.Indexes.Count), (IndexDesign)lost.Item1);
                }
            }
            // Positions are replayed only after the lost items are back, so each recorded id can
            // be found; the id is looked up in the primary key, then the uniques, the foreign keys
            // and the indexes.
            foreach (var position in undone.Positions)
            {
                if (Edited.PrimaryKey != null && Edited.PrimaryKey.Id == position.Item1)
                {
                    Edited.PrimaryKey.ColumnIds.Insert(Math.Min(position.Item2, Edited.PrimaryKey.ColumnIds.Count), undone.Column.Id);
                    continue;
                }
                var unique = Edited.Uniques.FirstOrDefault(u => u.Id == position.Item1);
                if (unique != null)
                {
                    unique.ColumnIds.Insert(Math.Min(position.Item2, unique.ColumnIds.Count), undone.Column.Id);
                    continue;
                }
                var reference = Edited.ForeignKeys.FirstOrDefault(f => f.Id == position.Item1);
                if (reference != null)
                {
                    reference.ColumnIds.Insert(Math.Min(position.Item2, reference.ColumnIds.Count), undone.Column.Id);
                    continue;
                }
                var index = Edited.Indexes.FirstOrDefault(i => i.Id == position.Item1);
                if (index != null)
                {
                    // Positions of 1000 or more were recorded for included columns and go back
                    // into IncludedColumnIds after the offset is removed.
                    if (position.Item2 >= 1000)
                    {
                        index.IncludedColumnIds.Insert(Math.Min(position.Item2 - 1000, index.IncludedColumnIds.Count), undone.Column.Id);
                    }
                    else
                    {
                        // A new IndexColumnDesign carrying only the column id is inserted at the
                        // recorded key position.
                        index.Columns.Insert(Math.Min(position.Item2, index.Columns.Count), new IndexColumnDesign { ColumnId = undone.Column.Id });
                    }
                }
            }
            MarkChanged();
            return undone.Column;
        }

        /// <summary>Moves a column up or down where the engine allows it, and says whether it did anything.</summary>
        public bool MoveUp(Guid id)
        {
            return Move(id, -1);
        }

        public bool MoveDown(Guid id)
        {
            return Move(id, 1);
        }

        /// <summary>
        /// For an existing table, moving depends on the engine; a new table can always be
        /// reordered.
        /// </summary>
        private bool Move(Guid id, int direction)
        {
            if (!IsNew && !Features.CanMoveColumns)
            {
                return false;
            }
            var index = Edited.Columns.FindIndex(c => c.Id == id);
            var target = index + direction;
            // Moving past either end does nothing: MoveUp on the first column gives target -1 and
            // returns false without a change event.
            if (index < 0 || target < 0 || target >= Edited.Columns.Count)
            {
                return false;
            }
            var column = Edited.Columns[index];
            Edited.Columns.RemoveAt(index);
            Edited.Columns.Insert(target, column);
            MarkChanged();
            return true;
        }

        public void Rename(Guid id, string name)
        {
            var column = Edited.ColumnById(id);
            // The name is folded before the comparison, so typing a name that folds to the current
            // one causes no change event.
            name = NameSuggester.FoldTyped(Engine, name);
            if (column == null || column.Name == name)
            {
                return;
            }
            // The rename is done by TableEdit.RenameColumn on the design; a null folded name is
            // passed on as an empty string.
            TableEdit.RenameColumn(Edited, id, name ?? string.Empty);
            MarkChanged();
        }

        /// <summary>
        /// Changes a column's type, and sets sensible sizing for the engine and the type. A type the engine
        /// list does not know is taken as typed, with no sizing.
        /// </summary>
        public void SetType(Guid id, string typeName)
        {
            var column = Edited.ColumnById(id);
            if (column == null)
            {
                return;
            }
            var type = EngineTypes.Find(Engine, typeName);
            // A type the engine list does not know is stored trimmed, with every size cleared, and
            // none of the option clean-up below runs.
            if (type == null)
            {
                column.TypeName = (typeName ?? string.Empty).Trim();
                column.Length = null;
                column.Precision = null;
                column.Scale = null;
                MarkChanged();
                return;
            }
            // Defaults are applied only when the type really changes, compared case-insensitively,
            // so picking the same type again keeps the sizes the user entered; the list's spelling
            // of the name is stored either way.
            if (!string.Equals(column.TypeName, type.Name, StringComparison.OrdinalIgnoreCase))
            {
                ApplyTypeDefaults(column, type);
            }
            column.TypeName = type.Name;
            // A type that cannot carry identity turns identity off on the column.
            if (!type.CanBeIdentity)
            {
                column.IsIdentity = false;
            }
            // Enum values only make sense on an enum type, so they are removed for every other
            // type.
            if (type.Parameters != TypeParameters.Enum)
            {
                column.Options.Set(UiStrings.EnumValuesOption(), null);
            }
            // Unsigned and zero-fill stay only where the engine supports them and the type is an
            // integer, decimal or floating type; otherwise both options are removed.
            if (!Features.Unsigned || (type.Category != TypeCategory.Integer
                && type.Category != TypeCategory.Decimal && type.Category != TypeCategory.Floating))
            {
                column.Options.Set(UiStrings.UnsignedOption(), null);
                column.Options.Set(UiStrings.ZeroFillOption(), null);
            }
            MarkChanged();
        }

        /// <summary>
        /// Every size is cleared first so no value from the previous type survives, then the type's
        /// defaults are set; a default of zero or less leaves the size null. A precision-and-scale
        /// type with defaults 10 and 2 gives Precision 10 and Scale 2; its scale is copied even
        /// when it is 0.
        /// </summary>
        private static void ApplyTypeDefaults(ColumnDesign column, NativeTypeInfo type)
        {
            column.TypeName = type.Name;
            column.Length = null;
            column.Precision = null;
            column.Scale = null;
            switch (type.Parameters)
            {
                case TypeParameters.Length:
                case TypeParameters.LengthOrMax:
                case TypeParameters.LengthOrBytes:
                    column.Length = type.DefaultLength > 0 ? (int?)type.DefaultLength : null;
                    // The two character-semantics types get the per-character option on every
                    // engine, not just the one that shows the unit.
                    if (IsCharacterSemanticsType(column))
                    {
                        column.Options.SetBool(UiStrings.PerCharacterOption(), true);
                    }
                    break;
                case TypeParameters.Enum:
                    // An enum type starts with the placeholder values text from UiStrings, which
                    // SetSize later replaces.
                    column.Options.Set(UiStrings.EnumValuesOption(), UiStrings.EmptyEnumValues());
                    break;
                case TypeParameters.PrecisionAndScale:
                    column.Precision = type.DefaultPrecision > 0 ? (int?)type.DefaultPrecision : null;
                    column.Scale = type.DefaultScale;
                    break;
                case TypeParameters.ScaleOnly:
                    column.Scale = type.DefaultScale > 0 ? (int?)type.DefaultScale : null;
                    break;
            }
        }

        /// <summary>Whether the column's type measures its length in characters or bytes.</summary>
        private static bool IsCharacterSemanticsType(ColumnDesign c)
        {
            // The two type names come from UiStrings and are compared case-insensitively.
            return string.Equals(c.TypeName, UiStrings.CharacterTypeName(), StringComparison.OrdinalIgnoreCase)
                || string.Equals(c.TypeName, UiStrings.OtherCharacterTypeName(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The size field's text for the column, or null when its type takes no size this dialog gathers.</summary>
        public string SizeText(Guid id)
        {
            var column = Edited.ColumnById(id);
            return column == null ? null : SizeTextOf(Engine, column);
        }

        /// <summary>The size field's text for a column in an engine's terms, for a caller that has no dialog.</summary>
        public static string SizeTextOf(ConnectionType engine, ColumnDesign c)
        {
            // Null means the dialog gathers no size for the type; an empty string means the type
            // takes one but none is set yet.
            var type = EngineTypes.Find(engine, c.TypeName);
            if (type == null)
            {
                return null;
            }
            switch (type.Parameters)
            {
                case TypeParameters.Length:
                case TypeParameters.LengthOrBytes:
                    if (!c.Length.HasValue)
                    {
                        return string.Empty;
                    }
                    // The length is written with invariant digits; only on ConnectionType.Oracle
                    // do the character-semantics types get a unit suffix, chosen by the
                    // per-character option, which counts as false when it is missing.
                    return c.Length.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)
                        + (engine == ConnectionType.Oracle && IsCharacterSemanticsType(c)
                            ? (c.Options.GetBool(UiStrings.PerCharacterOption(), false) ? UiStrings.CharSuffix() : UiStrings.ByteSuffix())
                            : string.Empty);
                case TypeParameters.Enum:
                    return c.Options.Get(UiStrings.EnumValuesOption()) ?? string.Empty;
                case TypeParameters.LengthOrMax:
                    // A negative length is the stored form of the max keyword: Length -1 shows the
                    // max text, Length 200 shows "200", and no length shows an empty field.
                    return !c.Length.HasValue
                        ? string.Empty
                        : c.Length.Value >= 0 ? c.Length.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : UiStrings.Max();
                case TypeParameters.PrecisionOnly:
                    return !c.Precision.HasValue ? string.Empty : c.Precision.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                case TypeParameters.PrecisionAndScale:
                    // Precision and scale are joined with the comma string: Precision 10 and Scale
                    // 2 give "10" + comma + "2", Scale null gives "10", and no precision gives an
                    // empty field.
                    return !c.Precision.HasValue
                        ? string.Empty
                        : c.Precision.Value.ToString() + (c.Scale.HasValue ? UiStrings.Comma() + c.Scale.Value.ToString() : string.Empty);
                case TypeParameters.ScaleOnly:
                    return !c.Scale.HasValue ? string.Empty : c.Scale.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                default:
                    return null;
            }
        }

        /// <summary>Whether the type behind a column takes a size from the field at all, for greying it when not.</summary>
        public bool TypeTakesSize(Guid id)
        {
            var column = Edited.ColumnById(id);
            var type = column == null ? null : EngineTypes.Find(Engine, column.TypeName);
            // A column whose type the engine list does not know counts as taking no size.
            return type != null && type.Parameters != TypeParameters.None;
        }

        /// <summary>
        /// Applies the size field, in the same form it is shown in.
        /// </summary>
        /// <returns>Why it was not accepted, or null when it was.</returns>
        public string SetSize(Guid id, string text)
        {
            var column = Edited.ColumnById(id);
            if (column == null)
            {
                // Every rejection returns a message and leaves the column as it was; only an
                // accepted value reaches MarkChanged at the end.
                return UiStrings.NoSuchColumn();
            }

            var type = EngineTypes.Find(Engine, column.TypeName);
            // Typed-in types the engine list does not know cannot be sized here, as SetType
            // cleared their sizes.
            if (type == null || type.Parameters == TypeParameters.None)
            {
                return UiStrings.TheType() + column.TypeName + UiStrings.TakesNoSize();
            }

            var trimmed = (text ?? string.Empty).Trim();
            int number, scale;

            switch (type.Parameters)
            {
                case TypeParameters.Length:
                    // Oracle's character types take the length unit after the number.
                    if (Engine == ConnectionType.Oracle && IsCharacterSemanticsType(column))
                    {
                        // The unit is recognised by a case-insensitive suffix, the character
                        // keyword tested before the byte keyword.
                        var unit = trimmed.EndsWith(UiStrings.CharKeyword(), StringComparison.OrdinalIgnoreCase) ? UiStrings.CharKeyword()
                            : trimmed.EndsWith(UiStrings.ByteKeyword(), StringComparison.OrdinalIgnoreCase) ? UiStrings.ByteKeyword() : null;
                        if (unit != null)
                        {
                            // Four characters are cut from the end, and the remaining text is
                            // trimmed before the number is parsed.
                            trimmed = trimmed.Substring(0, trimmed.Length - 4).Trim();
                        }
                        // The length must be a positive whole number in invariant format, with or
                        // without a unit.
                        if (!int.TryParse(trimmed, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out number)
                            || number < 1)
                        {
                            return UiStrings.LengthWithUnitInvalid();
                        }
                        column.Length = number;
                        if (unit != null)
                        {
                            // A character unit sets the per-character option; a byte unit removes
                            // it; text with no unit leaves the option as it was.
                            column.Options.SetBool(UiStrings.PerCharacterOption(), unit == UiStrings.CharKeyword() ? true : (bool?)null);
                        }
                    }
                    else
                    {
                        // For the other plain length types an empty field is rejected, unlike the
                        // optional-length types below.
                        if (!int.TryParse(trimmed, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out number)
                            || number < 1)
                        {
                            return UiStrings.LengthInvalid();
                        }
                        column.Length = number;
                    }
                    break;
                case TypeParameters.LengthOrBytes:
                    // An empty field clears the length for types where it is optional; otherwise
                    // the value must be a positive whole number.
                    if (trimmed.Length == 0)
                    {
                        column.Length = null;
                    }
                    else if (int.TryParse(trimmed, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out number) && number >= 1)
                    {
                        column.Length = number;
                    }
                    else
                    {
                        return UiStrings.OptionalLengthInvalid();
                    }
                    break;
                case TypeParameters.Enum:
                    // Text that is empty once every quote and comma string is removed is rejected
                    // as missing values; the rest must begin and end with the quote string and is
                    // stored exactly as typed, without splitting the values.
                    if (trimmed.Length == 0 || trimmed.Replace(UiStrings.Quote(), string.Empty).Replace(UiStrings.Comma(), string.Empty).Trim().Length == 0)
                    {
                        return UiStrings.EnumValuesMissing();
                    }
                    if (!trimmed.StartsWith(UiStrings.Quote()) || !trimmed.EndsWith(UiStrings.Quote()))
                    {
                        return UiStrings.EnumValuesUnquoted();
                    }
                    column.Options.Set(UiStrings.EnumValuesOption(), trimmed);
                    break;
                case TypeParameters.LengthOrMax:
                    if (trimmed.Equals(UiStrings.Max(), StringComparison.OrdinalIgnoreCase))
                    {
                        // The max keyword, in any case, is stored as -1, the value SizeTextOf
                        // shows as the max text again.
                        column.Length = -1;
                    }
                    else if (int.TryParse(trimmed, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out number) && number >= 1)
                    {
                        column.Length = number;
                    }
                    else
                    {
                        return UiStrings.LengthOrMaxInvalid();
                    }
                    break;
                case TypeParameters.PrecisionOnly:
                    // An empty field clears the precision; otherwise a positive whole number is
                    // required.
                    if (trimmed.Length == 0)
                    {
                        column.Precision = null;
                    }
                    else if (int.TryParse(trimmed, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out number) && number >= 1)
                    {
                        column.Precision = number;
                    }
                    else
                    {
                        return UiStrings.PrecisionInvalid();
                    }
                    break;
                case TypeParameters.PrecisionAndScale:
                {
                    // Precision and scale may be separated by a comma, semicolon or period, and
                    // empty parts are dropped: "10,2" and "10.2" both give 10 and 2, "10" gives 10
                    // and 0, while "" and "1,2,3" are rejected.
                    var parts = trimmed.Split(new[] { ',', ';', '.' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length < 1 || parts.Length > 2 || !int.TryParse(parts[0].Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out number) || number < 1)
                    {
                        return UiStrings.PrecisionScaleInvalid();
                    }
                    // Scale becomes 0 rather than null when only the precision is given, so it is
                    // stored explicitly.
                    scale = 0;
                    if (parts.Length == 2)
                    {
                        // A second part that does not parse, or is negative, is rejected with the
                        // negative-scale message.
                        if (!int.TryParse(parts[1].Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out scale) || scale < 0)
                        {
                            return UiStrings.ScaleNegative();
                        }
                    }
                    column.Precision = number;
                    column.Scale = scale;
                    break;
                }
                case TypeParameters.ScaleOnly:
                    // An empty field clears the scale; 0 is accepted here, unlike the other sizes,
                    // which start at 1.
                    if (trimmed.Length == 0)
                    {
                        column.Scale = null;
                    }
                    else if (int.TryParse(trimmed, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out number) && number >= 0)
                    {
                        column.Scale = number;
                    }
                    else
                    {
                        return UiStrings.ScaleInvalid();
                    }
                    break;
            }
            MarkChanged();
            return null;
        }

        public void SetNullable(Guid id, bool nullable)
        {
            var column = Edited.ColumnById(id);
            if (column == null)
            {
                return;
            }
            column.IsNullable = nullable;
            MarkChanged();
        }

        public void SetPrimaryKey(Guid id, bool isKey)
        {
            var column = Edited.ColumnById(id);
            if (column == null)
            {
                return;
            }
            if (isKey)
            {
                // The first column marked as key creates the key with a suggested name that
                // excludes the key's own id from the taken names, and records that name so later
                // table renames carry it along.
                if (Edited.PrimaryKey == null)
                {
                    Edited.PrimaryKey = new PrimaryKeyDesign();
                    Edited.PrimaryKey.Name = NameSuggester.PrimaryKey(Edited.Name, Engine, TakenNames(Edited.PrimaryKey.Id));
                    untouchedPrimaryKeyName = Edited.PrimaryKey.Name;
                }
                // Marking a column that is already in the key does not add it twice; a key column
                // is always made not-null.
                if (!Edited.PrimaryKey.ColumnIds.Contains(id))
                {
                    Edited.PrimaryKey.ColumnIds.Add(id);
                }
                column.IsNullable = false;
            }
            else if (Edited.PrimaryKey != null)
            {
                // Unmarking a column not in the key is harmless; removing the last one drops the
                // key and stops following its name.
                Edited.PrimaryKey.ColumnIds.Remove(id);
                if (Edited.PrimaryKey.ColumnIds.Count == 0)
                {
                    Edited.PrimaryKey = null;
                    untouchedPrimaryKeyName = null;
                }
            }
            MarkChanged();
        }

        public bool IsPrimaryKey(Guid id)
        {
            return Edited.PrimaryKey != null && Edited.PrimaryKey.ColumnIds.Contains(id);
        }

        public void SetIdentity(Guid id, bool identity)
        {
            var column = Edited.ColumnById(id);
            if (column == null)
            {
                return;
            }
            // An existing column that the engine cannot turn into an identity column is left as it is.
            if (identity && IdentityBlockedReason(id) != null)
            {
                return;
            }
            column.IsIdentity = identity;
            if (identity)
            {
                // An identity column cannot be null or have a default or a computed expression, so
                // those are cleared; an increment of 0 becomes 1 so a fresh identity has a usable
                // step, while the seed is left as it is.
                column.IsNullable = false;
                column.DefaultValue = null;
                column.ComputedExpression = null;
                if (column.IdentityIncrement == 0)
                {
                    column.IdentityIncrement = 1L;
                }
                if (Engine == ConnectionType.Sqlite)
                {
                    // SQLite carries identity as a table option, so it is set on the table;
                    // turning identity off on any column removes that table option.
                    Edited.Options.SetBool(UiStrings.AutoIncrementOption(), true);
                }
            }
            else
            {
                Edited.Options.Set(UiStrings.AutoIncrementOption(), null);
            }
            MarkChanged();
        }

        /// <summary>The seed and increment pair as the identity box shows it.</summary>
        public static string SeedIncrementText(ColumnDesign c)
        {
            // Static so callers without a model can format it: seed 1 and increment 1 give "1" +
            // comma + "1"; a non-identity column gives an empty string.
            return c.IsIdentity ? c.IdentitySeed.ToString() + UiStrings.Comma() + c.IdentityIncrement.ToString() : string.Empty;
        }

        /// <summary>The seed, and the increment where the engine takes one, as the identity box shows it on this engine.</summary>
        public string SeedText(ColumnDesign c)
        {
            if (c.IsIdentity)
            {
                // Engines whose identity takes only a start value show the seed alone, in
                // invariant digits; the others show the seed and increment pair.
                return (Features.IdentityStartOnly ? c.IdentitySeed.ToString(System.Globalization.CultureInfo.InvariantCulture) :
                    SeedIncrementText(c));
            }
            return string.Empty;
        }

        public void SetUnsigned(Guid id, bool on)
        {
            var column = Edited.ColumnById(id);
            // Ignored on engines without unsigned types; turning it off removes the option instead
            // of storing false.
            if (column == null || !Features.Unsigned)
            {
                return;
            }
            column.Options.SetBool(UiStrings.UnsignedOption(), on ? true : (bool?)null);
            MarkChanged();
        }

        /// <summary>Carries the always/by-default choice for an engine that has one.</summary>
        public void SetIdentityAlways(Guid id, bool always)
        {
            var column = Edited.ColumnById(id);
            // Ignored unless the column is an identity column and the engine offers the choice;
            // the option holds one of two strings from UiStrings.
            if (column == null || !column.IsIdentity || !Features.IdentityGenerationChoice)
            {
                return;
            }
            column.Options.Set(UiStrings.IdentityGenerationOption(), always ? UiStrings.GeneratedAlways() : UiStrings.GeneratedByDefault());
            MarkChanged();
        }

        /// <summary>
        /// Applies the seed (and, on an engine that takes one, the increment) as typed, comma-separated.
        /// </summary>
        /// <returns>Why it was not accepted, or null when it was.</returns>
        public string SetSeedIncrement(Guid id, string text)
        {
            var column = Edited.ColumnById(id);
            if (column == null || !column.IsIdentity)
            {
                return UiStrings.NotIdentityColumn();
            }
            // Parts are split on commas or semicolons with empty parts dropped, and the increment
            // defaults to 1 when only a seed is given.
            var parts = (text ?? string.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            long number, increment = 1L;
            if (Features.IdentityStartOnly)
            {
                // Start-only engines need exactly one whole number of at least 1: "100" gives seed
                // 100, while "100,5" and "0" are rejected; the increment is reset to 1.
                if (parts.Length != 1 || !long.TryParse(parts[0].Trim(), System.Globalization.NumberStyles.Integer,
                    System.Globalization.CultureInfo.InvariantCulture, out number) || number < 1)
                {
                    return UiStrings.StartOnlyInvalid();
                }
                column.IdentitySeed = number;
                column.IdentityIncrement = 1L;
                MarkChanged();
                return null;
            }
            // Elsewhere the seed may be any long, zero and negative included, followed optionally
            // by a non-zero increment: "0" gives seed 0 and increment 1, "10;-2" gives seed 10 and
            // increment -2, and "5,0" is rejected.
            if (parts.Length < 1 || parts.Length > 2 || !long.TryParse(parts[0].Trim(), System.Globalization.NumberStyles.Integer,
                System.Globalization.CultureInfo.InvariantCulture, out number))
            {
                return UiStrings.SeedIncrementInvalid();
            }
            if (parts.Length == 2)
            {
                if (!long.TryParse(parts[1].Trim(), System.Globalization.NumberStyles.Integer,
                    System.Globalization.CultureInfo.InvariantCulture, out increment) || increment == 0)
                {
                    return UiStrings.IncrementZero();
                }
            }
            column.IdentitySeed = number;
            column.IdentityIncrement = increment;
            MarkChanged();
            return null;
        }

        public void SetDefault(Guid id, string text)
        {
            var column = Edited.ColumnById(id);
            if (column == null)
            {
                return;
            }
            // Whitespace-only text removes the default; other text is stored trimmed and is not
            // checked here.
            column.DefaultValue = string.IsNullOrWhiteSpace(text) ? null : text.Trim();
            MarkChanged();
        }

        public void SetComputed(Guid id, string text)
        {
            var column = Edited.ColumnById(id);
            if (column == null)
            {
                return;
            }
            // Clearing the expression also removes the persisted option, so the column is no
            // longer generated of any kind.
            if (string.IsNullOrWhiteSpace(text))
            {
                column.ComputedExpression = null;
                column.Options.Set(UiStrings.PersistedOption(), null);
            }
            else
            {
                column.ComputedExpression = text.Trim();
                // A generated column cannot have a default or be an identity column, so both are
                // cleared when an expression is set.
                column.DefaultValue = null;
                column.IsIdentity = false;
                // An engine without a choice of generated-column kind stores the value.
                if (!Features.GeneratedColumnKindChoice)
                {
                    column.Options.SetBool(UiStrings.PersistedOption(), true);
                }
            }
            MarkChanged();
        }

        /// <summary>Carries the virtual/stored choice for an engine whose grammar carries it.</summary>
        public void SetPersisted(Guid id, bool persisted)
        {
            var column = Edited.ColumnById(id);
            // Ignored unless the column is computed and the engine offers a choice of kind; false
            // removes the option rather than storing it.
            if (column == null || !column.IsComputed || !Features.GeneratedColumnKindChoice)
            {
                return;
            }
            column.Options.SetBool(UiStrings.PersistedOption(), persisted ? true : (bool?)null);
            MarkChanged();
        }

        /// <summary>Sets the text a column is noted by, emptying to "no note".</summary>
        public void SetDescription(Guid id, string text)
        {
            var column = Edited.ColumnById(id);
            if (column == null)
            {
                return;
            }
            // Whitespace-only text removes the note; other text is stored trimmed.
            column.Description = string.IsNullOrWhiteSpace(text) ? null : text.Trim();
            MarkChanged();
        }

        /// <summary>Whether the engine stores column comments.</summary>
        public bool DescriptionsSupported
        {
            // Every engine but SQLite is treated as storing column comments.
            get { return Engine != ConnectionType.Sqlite; }
        }

        /// <summary>Why column comments are not available, or null when they are.</summary>
        public string DescriptionsUnavailableReason
        {
            get { return Engine != ConnectionType.Sqlite ? null : UiStrings.NoCommentsReason(); }
        }
        #endregion

        #region Constraints

        /// <summary>The given schema, or the table's own when none was given.</summary>
        private string ScheduledSchema(string schema)
        {
            // An empty schema means the table's own, so a foreign key with no schema is taken to
            // point into the schema of the table being designed.
            if (!string.IsNullOrEmpty(schema))
            {
                return schema;
            }
            return Edited == null ? null : Edited.Schema;
        }

        /// <summary>The comparison key for a referenced table by its schema and name.</summary>
        private string ReferencedKey(string schema, string table)
        {
            schema = ScheduledSchema(schema);
            // Schema "sales" and table "orders" give "sales" + dot + "orders"; with no schema
            // given and none on the table the key is an empty string + dot + "orders". Both
            // foreign keys and reads build keys here, so they always agree.
            return (string.IsNullOrEmpty(schema) ? string.Empty : schema) + UiStrings.Dot() + table;
        }

        /// <summary>Adds or replaces the item, keeping its position by matching its identity.</summary>
        public ForeignKeyDesign UpsertForeignKey(ForeignKeyDesign item)
        {
            // Matching by id replaces the item at its own index, keeping list order; an id not yet
            // present is appended. A change is raised even when the new item equals the old one.
            var existing = Edited.ForeignKeys.FindIndex(i => i.Id == item.Id);
            if (existing >= 0)
            {
                Edited.ForeignKeys[existing] = item;
            }
            else
            {
                Edited.ForeignKeys.Add(item);
            }
            MarkChanged();
            return item;
        }

        public IndexDesign UpsertIndex(IndexDesign item)
        {
            var existing = Edited.Indexes.FindIndex(i => i.Id == item.Id);
            if (existing >= 0)
            {
                Edited.Indexes[existing] = item;
            }
            else
            {
                Edited.Indexes.Add(item);
            }
            MarkChanged();
            return item;
        }

        public UniqueDesign UpsertUnique(UniqueDesign item)
        {
            var existing = Edited.Uniques.FindIndex(i => i.Id == item.Id);
            if (existing >= 0)
            {
                Edited.Uniques[existing] = item;
            }
            else
            {
                Edited.Uniques.Add(item);
            }
            MarkChanged();
            return item;
        }

        public CheckDesign SetCheck(Guid id, string name, string expression)
        {
            // An unknown id creates a check with that id, which is how AddCheck adds one.
            var check = Edited.Checks.FirstOrDefault(i => i.Id == id);
            if (check == null)
            {
                check = new CheckDesign { Id = id };
                Edited.Checks.Add(check);
            }
            // A name that differs from the one before stops following the expression.
            var foldedName = string.IsNullOrWhiteSpace(name) ? null : name.Trim();
            // Any change of name ends the check's name-following; SetCheckExpression adds the id
            // back when it was the one changing the name.
            if (foldedName != check.Name)
            {
                untouchedCheckNames.Remove(id);
            }
            check.Name = foldedName;
            // Names set through here count as given by the user, so NameIsGenerated is always
            // false afterwards.
            check.NameIsGenerated = false;
            // A null expression is stored as an empty string, other text trimmed.
            check.Expression = expression == null ? string.Empty : expression.Trim();
            MarkChanged();
            return check;
        }

        /// <summary>Every name already in use, apart from the item being edited.</summary>
        public List<string> TakenNames(Guid? except)
        {
            // Names come from every item LocalValidator.AllItems yields for the design; the
            // excepted item and empty names are left out, so an item's own name never counts as
            // taken by itself.
            return TalnoTo.SchemaModel.LocalValidator.AllItems(Edited)
                .Where(i => !except.HasValue || i.Id != except.Value)
                .Select(i => i.Name)
                .Where(n => !string.IsNullOrEmpty(n))
                .ToList();
        }

        private List<string> KnownColumnNames(IEnumerable<Guid> ids)
        {
            // Null ids count as none, and ids of columns no longer in the design are dropped
            // because their names come back empty.
            return (ids ?? new Guid[0])
                .Select(ColumnName)
                .Where(n => !string.IsNullOrEmpty(n))
                .ToList();
        }

        public string SuggestIndexName(IEnumerable<Guid> keyColumnIds, Guid? except)
        {
            return NameSuggester.Index(Edited.Name, KnownColumnNames(keyColumnIds), Engine, TakenNames(except));
        }

        public string SuggestUniqueName(IEnumerable<Guid> columnIds, Guid? except)
        {
            return NameSuggester.Unique(Edited.Name, KnownColumnNames(columnIds), Engine, TakenNames(except));
        }

        public string SuggestForeignKeyName(string referencedTable, IEnumerable<Guid> columnIds, Guid? except)
        {
            return NameSuggester.ForeignKey(Edited.Name, referencedTable, KnownColumnNames(columnIds), Engine, TakenNames(except));
        }

        public string SuggestCheckName(string expression, Guid? except)
        {
            // Check names are suggested from the table's name, every column name and the
            // expression, since a check need not name its columns.
            return NameSuggester.Check(Edited.Name, Edited.Columns.Select(c => c.Name), expression, Engine, TakenNames(except));
        }

        public CheckDesign AddCheck()
        {
            // A fresh id makes SetCheck create the check; the id is marked untouched only
            // afterwards, because SetCheck removes it from the set whenever the name changes.
            var id = Guid.NewGuid();
            var check = SetCheck(id, SuggestCheckName(string.Empty, null), string.Empty);
            // The name was suggested, so it follows the expression until the user names the check.
            untouchedCheckNames.Add(id);
            return check;
        }

        /// <summary>Keeps the suggested name in step with the expression until the user names the check themselves.</summary>
        public void SetCheckExpression(Guid id, string expression)
        {
            var check = Edited.Checks.FirstOrDefault(c => c.Id == id);
            if (check == null)
            {
                return;
            }
            // An untouched check gets a new suggestion from the new expression, excluding its own
            // current name; a check the user named keeps its name.
            var followedName = check.Name;
            if (untouchedCheckNames.Contains(id))
            {
                followedName = SuggestCheckName(expression, id);
            }
            // Membership is read before SetCheck, which drops the id because the name changed, and
            // is restored right after so the name keeps following.
            var untouched = untouchedCheckNames.Contains(id);
            SetCheck(id, followedName, expression);
            if (untouched)
            {
                untouchedCheckNames.Add(id);
            }
        }

        public bool RemoveItem(Guid id)
        {
            // Removes the id from all four lists at once; the primary key is not among them and
            // goes through SetPrimaryKey instead.
            var removed = Edited.ForeignKeys.RemoveAll(i => i.Id == id)
                + Edited.Indexes.RemoveAll(i => i.Id == id)
                + Edited.Uniques.RemoveAll(i => i.Id == id)
                + Edited.Checks.RemoveAll(i => i.Id == id);
            if (removed > 0)
            {
                MarkChanged();
            }
            return removed > 0;
        }

        /// <summary>The columns named in a key or an index, by name, for the lines that list them.</summary>
        public string ColumnNames(IEnumerable<Guid> ids)
        {
            // Names come from Edited.ColumnName for each id and are joined with the column
            // separator, in the order given.
            return string.Join(UiStrings.ColumnSeparator(), ids.Select(ColumnNameOf));
        }
        #endregion

        #region Reading what is referenced

        /// <summary>
        /// Every table the connection can see, read once and kept.
        /// </summary>
        public async Task<IReadOnlyList<ObjectRef>> KnownTablesAsync()
        {
            // The list is read on first use and kept for the model's whole life; nothing here
            // clears it, not even loading another table.
            if (knownTables == null)
            {
                knownTables = await ListTablesAsync().ConfigureAwait(false);
            }
            return knownTables;
        }

        private IReadOnlyList<ObjectRef> knownTables;

        /// <summary>
        /// Reads a table that the current one references, through the same provider, and remembers it.
        /// </summary>
        public async Task<TableDesign> ReadReferencedAsync(string schema, string table, CancellationToken cancellation)
        {
            // The key resolves an empty schema to the table's own, and the schema used for the
            // read is resolved the same way, so the cache and the read agree.
            var key = ReferencedKey(schema, table);
            schema = ScheduledSchema(schema);
            TableDesign local;
            lock (referenced)
            {
                // A cached entry, including null for a table found missing, is returned with no
                // database round trip.
                if (referenced.TryGetValue(key, out local))
                {
                    return local;
                }
            }
            // Without a provider the answer is null and nothing is cached, so a later call tries
            // again.
            if (backend.Provider == null)
            {
                return null;
            }

            TableDefinition definition;
            // The lock is not held here, since a lock cannot span an await; each referenced read
            // opens its own connection.
            using (var connection = await backend.OpenConnection(cancellation).ConfigureAwait(false))
            {
                definition = await backend.Provider.ReadTableAsync(
                    connection,
                    new ObjectRef(ObjectKind.Table, string.IsNullOrEmpty(schema) ? null : schema, table),
                    cancellation).ConfigureAwait(false);
            }
            // A missing table is cached as null too, so it is not read again; a failed read throws
            // before anything is stored.
            var design = definition == null ? null : DesignMapper.FromDbTable(definition.Table, Engine);
            lock (referenced)
            {
                // The indexer overwrites rather than adds, so two reads of the same table
                // finishing together do not throw.
                referenced[key] = design;
            }
            return design;
        }

        /// <summary>
        /// Reads every table a foreign key of this one names that has not been read yet, and tells the
        /// views once afterwards when anything new was read.
        /// </summary>
        public async Task EnsureReferencedAsync(CancellationToken cancellation)
        {
            // Only a Ready designer has foreign keys to follow.
            if (State != DesignerState.Ready)
            {
                return;
            }
            var grew = false;
            // A snapshot of the list, because the user may edit the foreign keys while the reads
            // are awaited.
            foreach (var fk in Edited.ForeignKeys.ToList())
            {
                // A foreign key with no referenced table yet has nothing to read.
                if (string.IsNullOrWhiteSpace(fk.ReferencedTable))
                {
                    continue;
                }
                var key = ReferencedKey(fk.ReferencedSchema, fk.ReferencedTable);
                bool known;
                lock (referenced)
                {
                    known = referenced.ContainsKey(key);
                }
                if (known)
                {
                    continue;
                }
                try
                {
                    await ReadReferencedAsync(fk.ReferencedSchema, fk.ReferencedTable, cancellation).ConfigureAwait(false);
                    // Set after any completed read, including one that found no table, because the
                    // cache still gained an entry that changes the foreign key checks.
                    grew = true;
                }
                catch (OperationCanceledException)
                {
                    throw;
                }
                catch (Exception)
                {
                }
            }
            if (grew)
            {
                // One change event for the whole batch; it also bumps the version, so the verdict
                // turns Pending.
                MarkChanged();
            }
        }
        #endregion

        #region Validation

        /// <summary>The local findings about the table, including the checks of its foreign keys against the tables read so far.</summary>
        public IReadOnlyList<ValidationIssue> Issues
        {
            get
            {
                if (State != DesignerState.Ready)
                {
                    // Nothing is validated unless the designer is Ready, because Edited may be
                    // null.
                    return new ValidationIssue[0];
                }
                // Issues are recomputed on every read; HasLocalErrors, CanApply, IssuesOf and
                // TableIssues each run the full validation again.
                var result = new List<ValidationIssue>(LocalValidator.Validate(Edited));
                // References to tables not read yet are left out of the foreign key check.
                var snapshot = Edited.Clone();
                // The lock covers IncompleteReference, which reads the cache without locking it
                // itself.
                lock (referenced)
                {
                    snapshot.ForeignKeys.RemoveAll(IncompleteReference);
                }
                // The check sees the snapshot, whose remaining foreign keys point at tables read
                // already or at the table itself, and looks referenced tables up through the
                // locked cache.
                result.AddRange(ForeignKeyCheck.Check(snapshot, LookupReferenced));
                return result;
            }
        }

        private bool IsSelfReference(ForeignKeyDesign fk)
        {
            // A self reference names the same table, case-insensitively, in no schema or the
            // table's own, with a missing table schema counted as empty.
            return string.Equals(fk.ReferencedTable, Edited.Name, StringComparison.OrdinalIgnoreCase)
                && (string.IsNullOrEmpty(fk.ReferencedSchema)
                    || string.Equals(fk.ReferencedSchema, Edited.Schema ?? string.Empty, StringComparison.OrdinalIgnoreCase));
        }

        public IReadOnlyList<ValidationIssue> IssuesOf(Guid id)
        {
            // All issues, errors and warnings alike, tied to the given item.
            return Issues.Where(i => i.ItemId == id).ToList();
        }

        /// <summary>The errors that belong to no particular item.</summary>
        public IReadOnlyList<ValidationIssue> TableIssues
        {
            // Only errors tied to no item, for the table-level message.
            get { return Issues.Where(i => i.ItemId == null && i.Severity == IssueSeverity.Error).ToList(); }
        }
        #endregion

        #region Reloading in place

        /// <summary>What the last reload did, for the note above the sections; empty when there has been none.</summary>
        public string ReloadNote { get; private set; } = string.Empty;

        /// <summary>The change version <see cref="ReloadNote"/> was written against.</summary>
        public int ReloadNoteVersion { get; private set; } = -1;

        /// <summary>
        /// What reload the last apply offers: None unless the last apply left something to reload.
        /// </summary>
        public ReloadOffer ReloadOffered
        {
            get
            {
                // Nothing is offered while applying or after an apply that was not reloadable; a
                // table changed outside offers keeping the edits, a partial apply offers
                // continuing.
                if (State != DesignerState.Ready || IsApplying || LastApply == null || !LastApply.Reloadable)
                {
                    return ReloadOffer.None;
                }
                return LastApply.Kind == ApplyKind.ChangedMeanwhile ? ReloadOffer.KeepEdits : ReloadOffer.Continue;
            }
        }

        /// <summary>
        /// Rereads the table from the database and merges the designer's edits into it.
        /// </summary>
        /// <returns>The note describing the reload, the reason it could not be done, or null when there is nothing to reload.</returns>
        public async Task<string> ReloadKeepingEditsAsync(CancellationToken cancellation)
        {
            if (State != DesignerState.Ready || backend.Provider == null)
            {
                return null;
            }
            // Everything needed is captured before the await, because the designer may change
            // while the table is reread.
            var wasNew = IsNew;
            var original = Original;
            var edited = Edited;
            // A new table is looked up under the typed name and schema, an existing one under the
            // name it was read with, so a rename still pending does not send the read to a table
            // that does not exist yet.
            var schema = wasNew ? edited.Schema : original.Schema;
            if (string.IsNullOrEmpty(schema))
            {
                schema = null;
            }
            var name = wasNew ? edited.Name : original.Name;

            TableDefinition definition;
            try
            {
                using (var connection = await backend.OpenConnection(cancellation).ConfigureAwait(false))
                {
                    definition = await backend.Provider.ReadTableAsync(connection,
                        new ObjectRef(ObjectKind.Table, schema, name), cancellation).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation goes back to the caller; any other failure becomes the returned
                // note and leaves the designer untouched.
                throw;
            }
            catch (Exception error)
            {
                return UiStrings.RereadFailed() + error.Message;
            }
            // A table that has disappeared, or a new one not created, gives a not-found note and
            // changes nothing.
            if (definition == null)
            {
                return UiStrings.TableNamed() + NameForDisplay() + UiStrings.NotInDatabaseSuffix();
            }
            var database = DesignMapper.FromDbTable(definition.Table, Engine);
            if (!wasNew)
            {
                // Ids are taken from Original first and then from Edited; where an item matches in
                // both, the Edited pass wins, so the merge can line the reread items up with the
                // edited ones.
                CarryForwardIds(database, original);
            }
            CarryForwardIds(database, edited);

            TableDesign target;
            var taken = new List<string>();
            var kept = new List<string>();
            if (wasNew)
            {
                // A new table that now exists keeps the edited design, taking over the names the
                // database ended up with, so items named by the database are not seen as renames.
                target = edited;
                PreserveAccepted(target, database);
            }
            else
            {
                // Existing tables get a three-way merge of Original, Edited and the reread table;
                // Taken and Kept name what came from the database and which edits were kept, for
                // the note.
                var merge = TableMerge.Merge(original, edited, database);
                target = merge.Target;
                taken = merge.Taken;
                kept = merge.Kept;
            }

            // As after a load, the old referenced tables, caches and undo records no longer fit
            // the new designs.
            lock (referenced)
            {
                referenced.Clear();
            }
            ResetCachedScript();
            Definition = definition;
            Original = database;
            Edited = target;
            // A table created by a partial apply is from now on changed rather than created.
            IsNew = false;
            undoneColumns.Clear();
            State = DesignerState.Ready;

            // A new table gets the now-exists note; otherwise the note says whether the reread
            // matched or had to be merged, followed by the taken and kept lists when they are not
            // empty.
            var note = wasNew
                ? UiStrings.TableNamed() + NameForDisplay() + UiStrings.NowExistsSuffix()
                : (taken.Count == 0 && kept.Count == 0 ? UiStrings.ReloadMatches() : UiStrings.ReloadMerged());
            if (taken.Count > 0)
            {
                note += UiStrings.TakenPrefix() + string.Join(UiStrings.Separator(), taken);
            }
            if (kept.Count > 0)
            {
                note += UiStrings.KeptPrefix() + string.Join(UiStrings.Separator(), kept);
            }
            // MarkChanged comes first so the note is stamped with the version it produces; the
            // view can then drop the note after the next edit. The extra event shows the note,
            // which was set after the first one.
            MarkChanged();
            ReloadNote = note;
            ReloadNoteVersion = ChangeVersion;
            RaiseChanged();
            return note;
        }
        #endregion

        #region Artifacts

        /// <summary>Copies the names of the source's keys, uniques, checks and indexes onto the target's items with the same identity.</summary>
        private static void PreserveAccepted(TableDesign target, TableDesign source)
        {
            // Only items present in both designs under the same id are touched; the primary key is
            // matched by its id alone.
            if (target.PrimaryKey != null && source.PrimaryKey != null && target.PrimaryKey.Id == source.PrimaryKey.Id)
            {
                target.PrimaryKey.Name = source.PrimaryKey.Name;
                target.PrimaryKey.NameIsGenerated = source.PrimaryKey.NameIsGenerated;
            }
            foreach (var item in target.Uniques)
            {
                var same = source.Uniques.FirstOrDefault(i => i.Id == item.Id);
                if (same != null)
                {
                    item.Name = same.Name;
                    item.NameIsGenerated = same.NameIsGenerated;
                }
            }
            foreach (var item in target.ForeignKeys)
            {
                var same = source.ForeignKeys.FirstOrDefault(i => i.Id == item.Id);
                if (same != null)
                {
                    item.Name = same.Name;
                    item.NameIsGenerated = same.NameIsGenerated;
                }
            }
            foreach (var item in target.Checks)
            {
                var same = source.Checks.FirstOrDefault(i => i.Id == item.Id);
                if (same != null)
                {
                    item.Name = same.Name;
                    item.NameIsGenerated = same.NameIsGenerated;
                }
            }
            foreach (var item in target.Indexes)
            {
                var same = source.Indexes.FirstOrDefault(i => i.Id == item.Id);
                if (same != null)
                {
                    item.Name = same.Name;
                    item.NameIsGenerated = same.NameIsGenerated;
                }
            }
        }
        #endregion

        #region Validity notes and dependent views

        /// <summary>
        /// Starts at the enum's default value; ResetCachedScript sets NoChanges, MarkChanged sets
        /// Pending, and CheckAsync sets the other values through SetValidity.
        /// </summary>
        public ValidityState Validity { get; private set; }
        public string ValidityMessage { get; private set; }

        /// <summary>
        /// The identifier of the item the current verdict points at, so the view can mark the field.
        /// Null when nothing in the table is to blame.
        /// </summary>
        public Guid? ValidityItemId
        {
            // Null both when there is no verdict and when the rejection could not be traced to an
            // item.
            get { return checkHome == null ? (Guid?)null : checkHome.ItemId; }
        }

        /// <summary>What the check reported besides its verdict, for the script area to show.</summary>
        public IReadOnlyList<string> ValidityNotes { get; private set; } = new string[0];

        public int ChangeVersion
        {
            get { return changeVersion; }
        }

        /// <summary>The script for the current edits, built once per change.</summary>
        public ScriptInfo Script
        {
            get
            {
                if (State != DesignerState.Ready)
                {
                    // An empty script with a reason is returned and not memoized while no table is
                    // ready.
                    return new ScriptInfo { Empty = UiStrings.NotReadyScript() };
                }
                // The memo holds as long as nothing has changed since it was built; any
                // MarkChanged moves changeVersion and forces a rebuild on the next read.
                if (scriptMemo != null && scriptMemoVersion == changeVersion)
                {
                    return scriptMemo;
                }
                scriptMemo = BuildScript();
                scriptMemoVersion = changeVersion;
                return scriptMemo;
            }
        }

        public bool HasLocalErrors
        {
            // Runs the full Issues computation, foreign key checks included.
            get { return State == DesignerState.Ready && Issues.Any(i => i.Severity == IssueSeverity.Error); }
        }

        public bool CanApply
        {
            // Only an Invalid verdict blocks an apply; a Pending, Skipped or CouldNotVerify
            // verdict does not. Reading Script here may build it.
            get { return State == DesignerState.Ready && !HasLocalErrors && Script.HasStatements && Validity != ValidityState.Invalid && !IsApplying; }
        }

        /// <summary>
        /// Copies what the database said around the table into the generator's options: incoming
        /// foreign keys field by field, dependent views, trigger names and the server version,
        /// which is also passed as the SQLite version on that engine only.
        /// </summary>
        private DdlOptions BuildDdlOptions()
        {
            var options = new DdlOptions();
            if (Definition != null)
            {
                foreach (var reference in Definition.IncomingForeignKeys)
                {
                    var incoming = new IncomingForeignKey
                    {
                        Name = reference.Name,
                        ChildSchema = reference.ChildSchema,
                        ChildTable = reference.ChildTable,
                        OnDelete = reference.OnDelete,
                        OnUpdate = reference.OnUpdate
                    };
                    incoming.ChildColumns.AddRange(reference.ChildColumns);
                    incoming.ParentColumns.AddRange(reference.ParentColumns);
                    options.IncomingForeignKeys.Add(incoming);
                }
                options.DependentViews.AddRange(Definition.DependentViews);
                if (Definition.Table != null)
                {
                    options.Triggers.AddRange(Definition.Table.Triggers.Select(t => t.Name));
                }
                options.ServerVersion = Definition.Version;
                if (Definition.Version != null && Engine == ConnectionType.Sqlite)
                {
                    options.SqliteVersion = Definition.Version;
                }
            }
            if (backend.QuoteAll != null)
            {
                // Whether every name is quoted is left to the backend when it offers a choice.
                options.QuoteAll = backend.QuoteAll();
            }
            return options;
        }

        private ScriptInfo BuildScript()
        {
            if (IsNew)
            {
                // A new table needs both a name and a column before any statement can be made.
                if (string.IsNullOrWhiteSpace(Edited.Name) || Edited.Columns.Count == 0)
                {
                    return new ScriptInfo { Empty = UiStrings.NeedNameAndColumns() };
                }
            }
            // Local errors give an explanation instead of a script, which also keeps CanApply
            // false.
            if (HasLocalErrors)
            {
                return new ScriptInfo { Empty = UiStrings.FixIssuesScript() };
            }
            try
            {
                var generator = DdlGenerator.For(Engine);
                var options = BuildDdlOptions();
                if (IsNew)
                {
                    // A new table gets a create script and no risks, since no data exists yet.
                    var statements = generator.Create(Edited, options);
                    return new ScriptInfo { Statements = statements, Text = DdlGenerator.ToScript(statements), Risks = new RiskItem[0] };
                }
                var diff = SchemaDiffer.Diff(Original, Edited);
                if (diff.IsEmpty)
                {
                    // No differences give an empty script with a note, so HasStatements is false
                    // and nothing can be applied.
                    return new ScriptInfo { Empty = UiStrings.NoChangesScript() };
                }
                // Alter receives both designs and the diff; the generator says when the table must
                // be rebuilt, and RiskList rates the same diff and statements for risks.
                var alter = generator.Alter(Original, Edited, diff, options);
                return new ScriptInfo
                {
                    Statements = alter.Statements,
                    Text = alter.Script,
                    RebuildReason = alter.RebuildReason,
                    Risks = RiskList.Evaluate(Original, Edited, diff, alter, options)
                };
            }
            catch (Exception ex)
            {
                // A generator failure becomes an empty script carrying the message, and is
                // memoized like any other result for this version.
                return new ScriptInfo { Empty = UiStrings.ScriptFailed() + ex.Message };
            }
        }

        /// <summary>
        /// Checks the current design against the database.
        /// </summary>
        /// <remarks>Local errors are already shown and are not repeated here.</remarks>
        public async Task CheckAsync(CancellationToken cancellation)
        {
            if (State != DesignerState.Ready)
            {
                return;
            }
            // The version at the start lets every step after an await tell whether the user edited
            // meanwhile; a stale result is dropped.
            var version = changeVersion;
            checkHome = null;
            ValidityMessage = null;
            ValidityNotes = new string[0];

            // The cheap checks run in order: local errors, nothing to check, checking turned off;
            // each one ends with a verdict before any database round trip.
            if (HasLocalErrors)
            {
                SetValidity(ValidityState.LocalErrors, UiStrings.FixIssuesFirst(), version);
                return;
            }
            if (!Script.HasStatements)
            {
                SetValidity(ValidityState.NoChanges, null, version);
                return;
            }
            // With no setting delegate, checking on the database counts as turned on.
            if (backend.ValidateOnDatabase != null && !backend.ValidateOnDatabase())
            {
                SetValidity(ValidityState.Skipped, UiStrings.ValidationTurnedOff(), version);
                return;
            }

            // Checking is announced before the probe so the view can show progress.
            SetValidity(ValidityState.Checking, null, version);

            try
            {
                var generator = DdlGenerator.For(Engine);
                var probe = generator.CreateForCheck(Edited, BuildDdlOptions(), true);
                var result = await RunCheckAsync(probe, cancellation).ConfigureAwait(false);
                // An edit during the check makes its result stale; returning here leaves the
                // Pending verdict that edit set.
                if (version != changeVersion)
                {
                    return;
                }

                // Notes from building the probe and from running it are shown together.
                var notes = new List<string>(probe.Notes);
                notes.AddRange(result.Notes);
                ValidityNotes = notes;

                var name = string.IsNullOrWhiteSpace(Edited.Name) ? UiStrings.TheTable() : Edited.Name;
                if (result.State == TableCheckState.Valid)
                {
                    SetValidity(ValidityState.Valid, null, version);
                }
                else if (result.State == TableCheckState.CouldNotVerify)
                {
                    SetValidity(ValidityState.CouldNotVerify, CheckErrorMapper.Humanize(result.Message, name), version);
                }
                else
                {
                    var message = CheckErrorMapper.Humanize(result.Message, name);
                    // The rejection is traced to an item through the failing statement's index,
                    // line number and message.
                    var target = CheckErrorMapper.Map(Edited, probe, result.StatementIndex, result.LineNumber, result.Message);
                    if (target.ItemId == null)
                    {
                        // The error could not be tied to an item, so narrowed variants of the table are tried.
                        var witness = await FindTextWitnessAsync(cancellation).ConfigureAwait(false);
                        target = witness ?? target;
                    }
                    if (version != changeVersion)
                    {
                        return;
                    }
                    // The verdict is tied to the item, so DatabaseIssues and ValidityItemId show
                    // it until the next edit.
                    checkHome = new ValidityInfo { ItemId = target.ItemId, Text = message, Version = version };
                    SetValidity(ValidityState.Invalid, message, version);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is reported as could-not-verify with the timed-out message, unless
                // the user has edited meanwhile.
                if (version == changeVersion)
                {
                    SetValidity(ValidityState.CouldNotVerify, UiStrings.CheckTimedOut(), version);
                }
            }
            catch (Exception ex)
            {
                // Any other failure also means could-not-verify, with the humanized exception
                // message.
                if (version == changeVersion)
                {
                    SetValidity(ValidityState.CouldNotVerify, CheckErrorMapper.Humanize(ex.Message, Edited.Name), version);
                }
            }
        }

        /// <summary>Runs a check script through the provider over a connection opened for it.</summary>
        private async Task<TableCheckResult> RunCheckAsync(CheckScript script, CancellationToken cancellation)
        {
            // Each check runs over its own connection with the backend's validation timeout, 15
            // seconds when the backend gives none.
            var statements = script.Statements.Select(s => new ProviderStatement { Text = s.Text, OutsideTransaction = s.OutsideTransaction }).ToList();
            using (var connection = await backend.OpenConnection(cancellation).ConfigureAwait(false))
            {
                return await backend.Provider.CheckAsync(connection, statements,
                    backend.ValidateTimeoutSeconds != null ? backend.ValidateTimeoutSeconds() : 15, cancellation).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Checks narrowed variants of the table one at a time and returns the item of the first one the
        /// database rejects, or null when none is rejected.
        /// </summary>
        private async Task<CheckTarget> FindTextWitnessAsync(CancellationToken cancellation)
        {
            var generator = DdlGenerator.For(Engine);
            // Variants are tried in order on fresh connections; the first one the database rejects
            // names the item, variants reported valid or unverifiable are passed over, and null
            // means none was rejected.
            foreach (var variant in CheckNarrowing.Variants(Edited))
            {
                var script = generator.CreateForCheck(variant.Table, BuildDdlOptions(), false);
                var result = await RunCheckAsync(script, cancellation).ConfigureAwait(false);
                if (result.State == TableCheckState.Invalid)
                {
                    return new CheckTarget { ItemId = variant.ItemId, FoundBy = UiStrings.NarrowingFoundBy() };
                }
            }
            return null;
        }

        private void SetValidity(ValidityState state, string message, int version)
        {
            // Sets the verdict and repaints without touching changeVersion, so the memoized script
            // stays valid.
            Validity = state;
            ValidityMessage = message;
            RaiseChanged();
        }
        #endregion

        #region Database findings

        /// <summary>
        /// The database's rejection as a finding on the item it was traced to.
        /// </summary>
        public IReadOnlyList<ValidationIssue> DatabaseIssues
        {
            get
            {
                // A single error is returned only while the verdict is Invalid and was traced by a
                // check; the message may belong to no item when tracing failed.
                if (checkHome == null || Validity != ValidityState.Invalid)
                {
                    return new ValidationIssue[0];
                }
                return new[] { new ValidationIssue
                {
                    Severity = IssueSeverity.Error,
                    Code = UiStrings.DatabaseIssueCode(),
                    Message = checkHome.Text,
                    ItemId = checkHome.ItemId
                } };
            }
        }
        #endregion

        #region Risks and the database's row counts

        /// <summary>What the database said about each risk, keyed by the risk's code and item.</summary>
        private readonly Dictionary<string, string> riskCounts = new Dictionary<string, string>();

        /// <summary>The most recent row count of the table; -1 until one has been read.</summary>
        private long lastCount = -1L;

        /// <summary>Whether the most recent count is an estimate rather than an exact count.</summary>
        private bool lastCountIsEstimate;

        /// <summary>Whether the most recent estimate was over the configured row limit, so no exact count was taken.</summary>
        private bool lastCountOverLimit;

        /// <summary>Whether the most recent count timed out with no estimate to fall back on.</summary>
        private bool lastCountTimedOut;

        /// <summary>The table the most recent count was taken for.</summary>
        private string countedTable;

        /// <summary>The risk's text, with what the database said about it when that is known.</summary>
        public string RiskLine(RiskItem risk)
        {
            string count;
            lock (riskCounts)
            {
                // The lock matches LoadRiskCountsAsync, which writes answers after awaits that may
                // resume on another thread.
                riskCounts.TryGetValue(RiskKey(risk), out count);
            }
            if (count != null)
            {
                // A known answer follows the risk's own text after the separator.
                return risk?.ToString() + UiStrings.Separator() + count;
            }
            return risk.ToString();
        }

        private static string RiskKey(RiskItem r)
        {
            // The key is the risk's code plus its item id, empty when there is none, so table-wide
            // risks with the same code share one answer.
            return r.Code + UiStrings.RiskKeySeparator() + (r.ItemId.HasValue ? r.ItemId.Value.ToString() : string.Empty);
        }

        /// <summary>
        /// Asks the database about the rows each risk of the current script affects, and repaints once when
        /// anything new was learnt.
        /// </summary>
        public async Task LoadRiskCountsAsync(CancellationToken cancellation)
        {
            // Only existing tables have rows to count.
            if (State != DesignerState.Ready || IsNew || Original == null || backend.Provider == null)
            {
                return;
            }
            // The script is read once, so the loop runs over a single list of risks even if edits
            // arrive during the awaits.
            var script = Script;
            var changed = false;
            // The table is addressed by the name it has in the database, not by any pending
            // rename.
            var table = new ObjectRef(ObjectKind.Table, string.IsNullOrEmpty(Original.Schema) ? null : Original.Schema, Original.Name);
            try
            {
                foreach (var risk in script.Risks)
                {
                    var key = RiskKey(risk);
                    lock (riskCounts)
                    {
                        // A risk already answered is skipped; the lock is released before the
                        // awaits below.
                        if (riskCounts.ContainsKey(key))
                        {
                            continue;
                        }
                    }
                    string answer = null;
                    using (var connection = await backend.OpenConnection(cancellation).ConfigureAwait(false))
                    {
                        // For a risk about existing values in a column that exists in Original,
                        // the rows are counted first; over the limit the nulls are not counted and
                        // the answer names the estimate instead.
                        if (risk.Code == UiStrings.ExistingValuesRisk() && risk.ItemId.HasValue
                            && Original.ColumnById(risk.ItemId.Value) != null)
                        {
                            await ReadRowCountAsync(connection, table, cancellation).ConfigureAwait(false);
                            if (lastCountOverLimit)
                            {
                                answer = UiStrings.NullCheckOverLimit() + lastCount.ToString(UiStrings.CountFormat()) + UiStrings.RowsPlural();
                            }
                            else
                            {
                                var nulls = await backend.Provider.CountNullsAsync(connection, table,
                                    Original.ColumnById(risk.ItemId.Value).Name, 5, cancellation).ConfigureAwait(false);
                                // A null count that neither timed out nor returned a number leaves
                                // the answer null, so the risk is asked about again on the next
                                // call.
                                if (nulls.TimedOut)
                                {
                                    answer = UiStrings.NullCountTimedOut();
                                }
                                else if (nulls.Count.HasValue)
                                {
                                    answer = UiStrings.RowCountPrefix() + nulls.Count.Value.ToString(UiStrings.CountFormat())
                                        + (nulls.Count.Value == 1L ? UiStrings.NullRowSingular() : UiStrings.NullRowsPlural());
                                }
                            }
                        }
                        else if (risk.Code == UiStrings.RowRiskCode1() || risk.Code == UiStrings.RowRiskCode2() || risk.Code == UiStrings.RowRiskCode3()
                            || risk.Code == UiStrings.RowRiskCode4() || risk.Code == UiStrings.RowRiskCode5())
                        {
                            // The listed row risks all share the table's row count, which
                            // ReadRowCountAsync reads only once per table.
                            await ReadRowCountAsync(connection, table, cancellation).ConfigureAwait(false);
                            answer = RowWatchText();
                        }
                    }
                    // Only answers are stored; the flag leads to a single repaint through
                    // RaiseChanged, not MarkChanged, so the version and the verdict stay.
                    if (answer != null)
                    {
                        lock (riskCounts)
                        {
                            riskCounts[key] = answer;
                        }
                        changed = true;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception)
            {
                // A risk the database would not answer about is shown without a count.
            }
            if (changed)
            {
                RaiseChanged();
            }
        }

        /// <summary>What the row count says about the table, or null when there is no count.</summary>
        private string RowWatchText()
        {
            // Checked in this order: timed out, no count, over the limit, estimate, exact; an
            // exact count of 1 uses the singular word, any other the plural.
            if (lastCountTimedOut)
            {
                return UiStrings.CountTimedOut();
            }
            if (lastCount < 0L)
            {
                return null;
            }
            if (lastCountOverLimit)
            {
                return UiStrings.AtLeastPrefix() + lastCount.ToString(UiStrings.CountFormat()) + UiStrings.OverLimitSuffix();
            }
            if (lastCountIsEstimate)
            {
                return UiStrings.AtLeastPrefix() + lastCount.ToString(UiStrings.CountFormat()) + UiStrings.EstimateSuffix();
            }
            return UiStrings.RowCountPrefix() + lastCount.ToString(UiStrings.CountFormat()) + (lastCount == 1L ? UiStrings.RowSingular() : UiStrings.RowsPlural());
        }

        /// <summary>
        /// Reads how many rows the table has, once per table: an exact estimate is taken as it is, an estimate
        /// over the configured limit stands for the count, and otherwise the rows are counted, falling back
        /// on the estimate when counting times out.
        /// </summary>
        private async Task ReadRowCountAsync(IDbConnection connection, ObjectRef table, CancellationToken cancellation)
        {
            // Keyed by the table's name only; a count or a recorded timeout ends the call, while
            // an earlier attempt that produced neither is tried again.
            if (countedTable == Original.Name && (lastCount >= 0L || lastCountTimedOut))
            {
                return;
            }
            // The limit comes from the backend, or 5,000,000 rows when it gives none.
            var limit = backend.RowCountThreshold != null ? backend.RowCountThreshold() : 5000000L;
            // The flags are reset and the table recorded before any await, so a failure part-way
            // leaves no count from an earlier read.
            lastCount = -1L;
            lastCountIsEstimate = false;
            lastCountOverLimit = false;
            lastCountTimedOut = false;
            countedTable = Original.Name;
            // Estimating is optional; a provider without the interface goes straight to counting.
            var estimator = backend.Provider as IProviderRowEstimate;
            RowEstimate estimate = null;
            if (estimator != null)
            {
                estimate = await estimator.EstimateRowsAsync(connection, table, 5, cancellation).ConfigureAwait(false);
            }
            // An estimate the provider marks as exact is taken as the count.
            if (estimate != null && estimate.Count.HasValue && estimate.IsExact)
            {
                lastCount = estimate.Count.Value;
                return;
            }
            // An estimate above the limit stands for the count and no exact count is taken: with
            // the default limit, an estimate of 8,000,000 is kept as an over-limit estimate.
            if (estimate != null && estimate.Count.HasValue && estimate.Count.Value > limit)
            {
                lastCount = estimate.Count.Value;
                lastCountIsEstimate = true;
                lastCountOverLimit = true;
                return;
            }
            // Otherwise the rows are counted; a count that times out falls back on the estimate,
            // marked as an estimate, or records the timeout when there is none.
            var count = await backend.Provider.CountRowsAsync(connection, table, 5, cancellation).ConfigureAwait(false);
            if (count.Count.HasValue)
            {
                lastCount = count.Count.Value;
                return;
            }
            if (count.TimedOut)
            {
                if (estimate != null && estimate.Count.HasValue)
                {
                    lastCount = estimate.Count.Value;
                    lastCountIsEstimate = true;
                }
                else
                {
                    lastCountTimedOut = true;
                }
            }
        }

        /// <summary>Forgets the script, the verdict, the apply outcome and the counts, for a fresh table.</summary>
        private void ResetCachedScript()
        {
            // Everything here belongs to one table; changeVersion is left alone, and callers clear
            // the referenced-table cache themselves.
            scriptMemo = null;
            scriptMemoVersion = -1;
            checkHome = null;
            LastApply = null;
            untouchedCheckNames.Clear();
            untouchedPrimaryKeyName = null;
            Validity = ValidityState.NoChanges;
            ValidityMessage = null;
            ValidityNotes = new string[0];
            lock (riskCounts)
            {
                riskCounts.Clear();
            }
            lastCount = -1L;
            countedTable = null;
            lastCountTimedOut = false;
            lastCountOverLimit = false;
            lastCountIsEstimate = false;
        }
        #endregion

        #region Applying

        public ApplyOutcome LastApply { get; private set; }
        public bool IsApplying { get; private set; }

        /// <summary>
        /// Runs the generated statements through the provider against the configured connection, after
        /// making sure the table has not changed in the database since it was read.
        /// </summary>
        /// <remarks>A dry run, where the engine supports it, executes everything and then rolls it back.</remarks>
        public async Task<ApplyOutcome> ApplyAsync(IProgress<ApplyProgress> progress, CancellationToken cancellation, bool dryRun = false)
        {
            // A refused apply still goes through Finish, so LastApply holds the reason, which
            // depends on whether there is anything to apply.
            if (!CanApply)
            {
                return Finish(new ApplyOutcome
                {
                    Kind = ApplyKind.NotAllowed,
                    Message = Script.HasStatements ? UiStrings.FixIssuesFirst() : UiStrings.NothingToApply()
                });
            }
            // Script and name are taken before any await, so the statements run are the ones the
            // user saw.
            var script = Script;
            var name = NameForDisplay();
            var outcome = new ApplyOutcome { TotalCount = script.Statements.Count };
            // IsApplying makes CanApply false, so a second apply cannot start while this one runs.
            IsApplying = true;
            RaiseChanged();
            try
            {
                TableDefinition current;
                using (var connection = await backend.OpenConnection(cancellation).ConfigureAwait(false))
                {
                    // A new table is looked up under its typed name, an existing one under the
                    // name it was read with.
                    var schema = IsNew ? Edited.Schema : Original.Schema;
                    current = await backend.Provider.ReadTableAsync(connection,
                        new ObjectRef(ObjectKind.Table, string.IsNullOrEmpty(schema) ? null : schema, IsNew ? Edited.Name : Original.Name),
                        cancellation).ConfigureAwait(false);
                }
                // A table that already exists under the new name stops the apply; this outcome is
                // not reloadable.
                if (IsNew && current != null)
                {
                    outcome.Kind = ApplyKind.ChangedMeanwhile;
                    outcome.Message = UiStrings.TableAlreadyExistsPrefix() + name + UiStrings.TableAlreadyExistsSuffix();
                    return Finish(outcome);
                }
                if (!IsNew)
                {
                    // An existing table that has disappeared stops the apply as changed meanwhile.
                    var database = current == null ? null : DesignMapper.FromDbTable(current.Table, Engine);
                    if (database == null)
                    {
                        outcome.Kind = ApplyKind.ChangedMeanwhile;
                        outcome.Message = UiStrings.TableNamed() + name + UiStrings.TableMissingSuffix();
                        return Finish(outcome);
                    }
                    // Ids are carried forward first so the diff compares items by identity; any
                    // difference then means the table was changed outside, and the outcome is
                    // reloadable so ReloadKeepingEditsAsync can merge.
                    CarryForwardIds(database, Original);
                    if (!SchemaDiffer.Diff(Original, database).IsEmpty)
                    {
                        outcome.Kind = ApplyKind.ChangedMeanwhile;
                        outcome.Reloadable = true;
                        outcome.Message = UiStrings.TableNamed() + name + UiStrings.TableChangedSuffix();
                        return Finish(outcome);
                    }
                }

                // Integrity-check statements are flagged so the provider can treat them apart from
                // the others.
                var statements = script.Statements.Select(s => new ProviderStatement
                {
                    Text = s.Text,
                    OutsideTransaction = s.OutsideTransaction,
                    IsIntegrityCheck = s.Kind == StatementKind.IntegrityCheck
                }).ToList();
                // The timeout is the backend's, 30 seconds when it gives none; rolling back is
                // asked for only when a dry run was requested and the engine supports one.
                var options = new ApplyOptions
                {
                    CommandTimeoutSeconds = backend.ApplyTimeoutSeconds != null ? backend.ApplyTimeoutSeconds() : 30,
                    RollBack = dryRun && Features.CanDryRun
                };

                ApplyResult result;
                // The apply opens a second connection, separate from the one used for the reread.
                using (var connection = await backend.OpenConnection(cancellation).ConfigureAwait(false))
                {
                    result = await backend.Provider.ApplyAsync(connection, statements, options, progress, cancellation).ConfigureAwait(false);
                }
                outcome.AppliedCount = result.AppliedCount;
                outcome.RolledBack = result.RolledBack;
                outcome.FailedStatement = result.FailedText;
                foreach (var violation in result.Violations)
                {
                    // Each violation becomes one line: its table or the designed table's name,
                    // then the row id, the parent table and the detail text where each is known.
                    outcome.Violations.Add((violation.Table ?? name)
                        + (violation.RowId.HasValue ? UiStrings.RowIdPrefix() + violation.RowId.Value.ToString() : string.Empty)
                        + (string.IsNullOrEmpty(violation.ParentTable) ? string.Empty : UiStrings.ParentTablePrefix() + violation.ParentTable)
                        + (string.IsNullOrEmpty(violation.Text) ? string.Empty : UiStrings.DetailOpen() + violation.Text + UiStrings.DetailClose()));
                }
                // Statements left over after a partial apply that was not rolled back are kept as
                // one script, each statement followed by the separator.
                if (!result.RolledBack && result.Remaining.Count > 0)
                {
                    outcome.RemainingScript = string.Join(UiStrings.StatementSeparator(), result.Remaining.Select(s => s.Text)) + UiStrings.StatementSeparator();
                }

                // A successful dry run reports how many statements were tried and leaves the
                // designs untouched.
                if (result.Success && options.RollBack)
                {
                    outcome.Kind = ApplyKind.TriedAndUndone;
                    outcome.Message = UiStrings.TriedPrefix() + outcome.TotalCount.ToString()
                        + (outcome.TotalCount == 1 ? UiStrings.StatementSingular() : UiStrings.StatementsPlural())
                        + UiStrings.TriedOn() + name + UiStrings.TriedSuffix();
                    return Finish(outcome);
                }
                if (result.Success)
                {
                    outcome.Kind = ApplyKind.Applied;
                    outcome.Message = UiStrings.AppliedPrefix() + outcome.AppliedCount.ToString()
                        + (outcome.AppliedCount == 1 ? UiStrings.StatementSingular() : UiStrings.StatementsPlural())
                        + UiStrings.AppliedTo() + name + UiStrings.Dot();
                    // IsApplying is cleared before reloading, so the reloaded designer is not seen
                    // as applying and the finally block raises nothing more.
                    IsApplying = false;
                    // The table is reloaded under its edited name, as the apply has made that
                    // real; CancellationToken.None keeps the apply's cancellation from stopping
                    // the reload.
                    await LoadAsync(new ObjectRef(ObjectKind.Table, string.IsNullOrEmpty(Edited.Schema) ? null : Edited.Schema, Edited.Name),
                        CancellationToken.None).ConfigureAwait(false);
                    // Assigned after the load, because LoadAsync resets LastApply through
                    // ResetCachedScript.
                    LastApply = outcome;
                    RaiseChanged();
                    return outcome;
                }

                if (result.Cancelled)
                {
                    outcome.Kind = ApplyKind.Cancelled;
                    // Cancelled and timed-out messages say how many statements were applied, or
                    // that everything was rolled back.
                    outcome.Message = !result.RolledBack
                        ? UiStrings.CancelledPrefix() + outcome.AppliedCount.ToString() + UiStrings.CancelledSuffix()
                        : UiStrings.CancelledRolledBack();
                }
                else if (result.TimedOut)
                {
                    outcome.Kind = ApplyKind.TimedOut;
                    outcome.Message = UiStrings.TimedOutPrefix()
                        + (!result.RolledBack ? outcome.AppliedCount.ToString() + UiStrings.TimedOutApplied() : UiStrings.TimedOutRolledBack());
                }
                else
                {
                    outcome.Kind = ApplyKind.Failed;
                    var message = CheckErrorMapper.Humanize(result.ErrorMessage, name);
                    // Integrity violations replace the database message: at most five are listed,
                    // with a note when there are more.
                    if (outcome.Violations.Count > 0)
                    {
                        message = UiStrings.ViolationsPrefix() + string.Join(UiStrings.ViolationsSeparator(), outcome.Violations.Take(5))
                            + (outcome.Violations.Count > 5 ? UiStrings.MoreViolations() : string.Empty);
                    }
                    outcome.Message = message
                        + (!result.RolledBack ? UiStrings.Separator() + outcome.AppliedCount.ToString() + UiStrings.FailedApplied() : UiStrings.FailedRolledBack());
                }
                // Reloading is offered only after a partial apply that was not rolled back,
                // applied something and left statements over.
                outcome.Reloadable = !result.RolledBack && result.AppliedCount > 0 && result.Remaining.Count > 0;
                return Finish(outcome);
            }
            catch (OperationCanceledException)
            {
                // Cancellation during the reread or the apply ends as Cancelled, without a count.
                outcome.Kind = ApplyKind.Cancelled;
                outcome.Message = UiStrings.ApplyCancelled();
                return Finish(outcome);
            }
            catch (Exception ex)
            {
                outcome.Kind = ApplyKind.Failed;
                outcome.Message = CheckErrorMapper.Humanize(ex.Message, name);
                return Finish(outcome);
            }
            finally
            {
                // Finish has already cleared IsApplying on every return path, so this only raises
                // Changed when some path left the flag set.
                if (IsApplying)
                {
                    IsApplying = false;
                    RaiseChanged();
                }
            }
        }

        /// <summary>
        /// Gives a reread table's columns, keys, checks and indexes the identities of the matching items
        /// in another design, matching columns by name and other items by name or by their columns.
        /// </summary>
        internal static void CarryForwardIds(TableDesign merged, TableDesign edited)
        {
            // Columns are matched by name, case-insensitively, and take the matched column's id;
            // the remap from old to new ids is then applied to every list that refers to columns.
            var remap = new Dictionary<Guid, Guid>();
            foreach (var column in merged.Columns)
            {
                var moved = edited.Columns.FirstOrDefault(c => string.Equals(c.Name, column.Name, StringComparison.OrdinalIgnoreCase));
                if (moved != null)
                {
                    remap[column.Id] = moved.Id;
                    column.Id = moved.Id;
                }
            }
            // Rewrites a column-id list in place, leaving ids with no match as they are.
            Action<List<Guid>> carryColumns = ids =>
            {
                for (var i = 0; i < ids.Count; i++)
                {
                    Guid moved;
                    if (remap.TryGetValue(ids[i], out moved))
                    {
                        ids[i] = moved;
                    }
                }
            };
            if (merged.PrimaryKey != null)
            {
                carryColumns(merged.PrimaryKey.ColumnIds);
                if (edited.PrimaryKey != null)
                {
                    // The primary key takes the other design's key id whenever both have one, with
                    // no further matching.
                    merged.PrimaryKey.Id = edited.PrimaryKey.Id;
                }
            }
            foreach (var item in merged.Uniques)
            {
                carryColumns(item.ColumnIds);
                // A named item is matched by name first, then by the same set of columns: an
                // unnamed unique on (a, b) matches an edited unique on (b, a).
                var same = edited.Uniques.FirstOrDefault(i => !string.IsNullOrEmpty(item.Name) && string.Equals(i.Name, item.Name, StringComparison.OrdinalIgnoreCase))
                    ?? edited.Uniques.FirstOrDefault(i => ColumnSetsEqual(i.ColumnIds, item.ColumnIds));
                if (same != null)
                {
                    item.Id = same.Id;
                }
            }
            foreach (var item in merged.ForeignKeys)
            {
                carryColumns(item.ColumnIds);
                // A foreign key matched by columns must also reference the same table, compared
                // case-insensitively.
                var same = edited.ForeignKeys.FirstOrDefault(i => !string.IsNullOrEmpty(item.Name) && string.Equals(i.Name, item.Name, StringComparison.OrdinalIgnoreCase))
                    ?? edited.ForeignKeys.FirstOrDefault(i => ColumnSetsEqual(i.ColumnIds, item.ColumnIds) && string.Equals(i.ReferencedTable, item.ReferencedTable, StringComparison.OrdinalIgnoreCase));
                if (same != null)
                {
                    item.Id = same.Id;
                }
            }
            foreach (var item in merged.Checks)
            {
                // Checks have no columns, so the fallback match is an exactly equal expression.
                var same = edited.Checks.FirstOrDefault(i => !string.IsNullOrEmpty(item.Name) && string.Equals(i.Name, item.Name, StringComparison.OrdinalIgnoreCase))
                    ?? edited.Checks.FirstOrDefault(i => string.Equals(i.Expression, item.Expression, StringComparison.Ordinal));
                if (same != null)
                {
                    item.Id = same.Id;
                }
            }
            foreach (var item in merged.Indexes)
            {
                // Index key columns are entries rather than ids, so each entry's id is remapped
                // one by one.
                foreach (var part in item.Columns)
                {
                    Guid moved;
                    if (remap.TryGetValue(part.ColumnId, out moved))
                    {
                        part.ColumnId = moved;
                    }
                }
                carryColumns(item.IncludedColumnIds);
                // Indexes fall back on their key columns as a set; included columns play no part
                // in the match.
                var same = edited.Indexes.FirstOrDefault(i => !string.IsNullOrEmpty(item.Name) && string.Equals(i.Name, item.Name, StringComparison.OrdinalIgnoreCase))
                    ?? edited.Indexes.FirstOrDefault(i => ColumnSetsEqual(i.Columns.Select(c => c.ColumnId), item.Columns.Select(c => c.ColumnId)));
                if (same != null)
                {
                    item.Id = same.Id;
                }
            }
        }

        private static bool ColumnSetsEqual(IEnumerable<Guid> first, IEnumerable<Guid> second)
        {
            // Order and duplicates are ignored: [a, b] equals [b, a, a].
            return new HashSet<Guid>(first).SetEquals(second);
        }

        #endregion

        #region Apply

        /// <summary>Records the outcome of an apply and releases the apply buttons.</summary>
        private ApplyOutcome Finish(ApplyOutcome outcome)
        {
            // Every apply outcome except a successful one passes through here, which records it,
            // releases the apply and repaints.
            LastApply = outcome;
            IsApplying = false;
            RaiseChanged();
            return outcome;
        }
        #endregion

        #region Helpers

        /// <summary>The statements to hand over to a command window after an apply that did not finish.</summary>
        /// <remarks>
        /// Falls back to the whole script where there is no remainder.
        /// </remarks>
        public string ScriptToHandOver
        {
            get
            {
                // The whole script is handed over when there was no apply, it succeeded, it was
                // rolled back or nothing was left over; otherwise only the statements that did not
                // run.
                if (LastApply == null || LastApply.Kind == ApplyKind.Applied || LastApply.RolledBack
                    || String.IsNullOrEmpty(LastApply.RemainingScript))
                {
                    return Script.Text;
                }
                return LastApply.RemainingScript;
            }
        }

        /// <summary>What a column is called by now, for the lines that refer to it.</summary>
        private string ColumnName(Guid id)
        {
            return Edited.ColumnName(id);
        }

        private string ColumnNameOf(Guid id)
        {
            return Edited.ColumnName(id);
        }

        /// <summary>Whether a reference names another table that has not been read yet.</summary>
        private bool IncompleteReference(ForeignKeyDesign foreignKey)
        {
            // A foreign key is left out when it names a table that has not been read and is not
            // the table itself; the lock is taken by the caller in Issues.
            return !string.IsNullOrWhiteSpace(foreignKey.ReferencedTable)
                && !referenced.ContainsKey(ReferencedKey(foreignKey.ReferencedSchema, foreignKey.ReferencedTable))
                && !IsSelfReference(foreignKey);
        }

        /// <summary>A referenced table already read, or null.</summary>
        private TableDesign LookupReferenced(string schema, string table)
        {
            // Null both for a table not read yet and for one read and found missing.
            lock (referenced)
            {
                TableDesign known;
                return referenced.TryGetValue(ReferencedKey(schema, table), out known) ? known : null;
            }
        }

        /// <summary>What deleting a column took with it, so the deletion can be undone.</summary>
        private sealed class DeleteRecord
        {
            public ColumnDesign Column;
            /// <summary>
            /// Where the column stood in Edited.Columns before it was removed.
            /// </summary>
            public int ColumnIndex;
            public PrimaryKeyDesign LostPrimaryKey;
            /// <summary>
            /// -1 when the column was not part of the primary key.
            /// </summary>
            public int PrimaryKeyPosition = -1;
            /// <summary>
            /// Pairs of item id and the column's position in that item; positions in an index's
            /// included columns are stored 1000 higher.
            /// </summary>
            public List<Tuple<Guid, int>> Positions = new List<Tuple<Guid, int>>();
            /// <summary>
            /// Items left with no columns and removed, each with its index in its own list, so undo
            /// can put it back in place.
            /// </summary>
            public List<Tuple<ItemDesign, int>> LostItems = new List<Tuple<ItemDesign, int>>();
        }
        #endregion
    }
}
