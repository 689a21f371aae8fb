/*
 * Turns a schema diff, an optional generated alter script and optional task options into an
 * ordered list of risk items for the operator. Items come out in a fixed order: per-change risks
 * in diff order, then the in-place-rebuild warning, the rebuild itself, the incoming foreign key
 * counts, trigger and view notices, and finally per-object and per-view notices when the script
 * rebuilds the table. ColumnChangeRisk decides the code for a column type change, using IsNarrower
 * for size comparisons. IsBlank and NameOf only shape message text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Models;

namespace TalnoTo.SchemaModel;
public static partial class RiskList
{
    /// <summary>
    /// What running this script can cost, in terms the operator reads: one line per
    /// risky change first, then the table-level risks and the warnings about
    /// triggers, views and physical settings.
    /// </summary>
    public static IReadOnlyList<RiskItem> Evaluate(TableDesign original, TableDesign edited,
        SchemaDiff diff, AlterResult? script, DdlOptions? options)
    {
        var result = new List<RiskItem>();
        // Every item added through this helper keeps IsWarning false, so it needs acknowledgement;
        // an omitted id gives a table-level item with a null ItemId.
        void add(string code, string message, Guid? id = null)
        {
            result.Add(new RiskItem { Code = code, Message = message, ItemId = id });
        }
        // The engine comes from the edited design, not the original, so a change of engine is
        // judged by the target.
        var engine = edited.Engine;
        // A null script counts as no rebuild, so every later rebuild-only branch is skipped.
        var isRebuild = script != null && script.IsRebuild;

        // ── per-change risks ──
        foreach (var c in diff.Changes)
        {
            // Kinds without a case here, such as renames or added keys, produce no per-change
            // item.
            switch (c.Kind)
            {
                case ChangeKind.ColumnDropped:
                {
                    // The cast assumes the diff puts a ColumnDesign in Before for a dropped
                    // column; anything else throws here.
                    var dropped = (ColumnDesign)c.Before!;
                    add(RiskCodes.DataLoss,
                        @"Column """ + dropped.Name + @""" is dropped — any data in it is lost.",
                        c.ItemId);
                    break;
                }
                case ChangeKind.ColumnTypeChanged:
                {
                    var was = (ColumnDesign)c.Before!;
                    var now = (ColumnDesign)c.After!;
                    // Only the cast-failure and truncation codes produce an item below; a null
                    // code, or any other code, adds nothing for this change.
                    var code = ColumnChangeRisk(engine, was, now);
                    var oldText = EngineTypes.Format(engine, was);
                    var newText = EngineTypes.Format(engine, now);
                    switch (code)
                    {
                        case RiskCodes.DataWillFailCast:
                            add(code, @"Column """ + now.Name + @""": " + oldText + " → " + newText
                                + @". The server casts the existing values; one that isn't that type will make"
                                + @" the whole alter fail.", c.ItemId);
                            break;
                        case RiskCodes.DataMayTruncate:
                            add(code, @"Column """ + now.Name + @""": " + oldText + " → " + newText
                                + @". Rows longer than the new type allows are cut off"
                                + @" (or rejected, depending on the server).", c.ItemId);
                            break;
                    }
                    break;
                }
                case ChangeKind.ColumnNullabilityChanged:
                {
                    var now = (ColumnDesign)c.After!;
                    // Only tightening is reported; a column that starts accepting NULL adds
                    // nothing.
                    if (now.IsNullable == false)
                    {
                        add(RiskCodes.NullabilityTightened,
                            @"Column """ + now.Name + @""" becomes NOT NULL — "
                            + (IsBlank(now.DefaultValue) ? "a row currently holding NULL will fail and the whole alter is rolled back."
                                                         : "NULL becomes the default value; if you didn't intend that, cancel."),
                            c.ItemId);
                    }
                    break;
                }
                case ChangeKind.ColumnAdded:
                {
                    var added = (ColumnDesign)c.After!;
                    // Nullable columns, columns with a non-blank default, identity columns and
                    // computed columns are all skipped, so only a plain NOT NULL column with no
                    // default is reported.
                    if (!added.IsNullable && IsBlank(added.DefaultValue) && !added.IsIdentity && !added.IsComputed)
                    {
                        add(RiskCodes.NullabilityTightened,
                            @"Column """ + added.Name + @""" is added NOT NULL with no default — every existing row is"
                            + @" filled with the type's zero, which may not be what you want.", c.ItemId);
                    }
                    break;
                }
                case ChangeKind.ColumnComputedChanged:
                {
                    var now = (ColumnDesign)c.After!;
                    // On PostgreSQL, a change from one computed definition to another is skipped;
                    // every other change of computed-ness reaches the rebuild item below.
                    if (engine == ConnectionType.PostgreSQL && now.IsComputed && ((ColumnDesign)c.Before!).IsComputed)
                    {
                        break;
                    }
                    add(RiskCodes.ColumnRebuildNeeded,
                        @"Column """ + now.Name + @""": " + (now.IsComputed ? "becomes computed" : "stops being computed")
                        + @" — on this engine a column's computed-ness can't be altered, so it is dropped and"
                        + @" re-added (you're warned again once, when you click Save).", c.ItemId);
                    break;
                }
                case ChangeKind.PrimaryKeyDropped:
                    add(RiskCodes.PrimaryKeyMayFail,
                        @"Primary key is dropped — replication and recovery rely on it.", c.ItemId);
                    break;
                case ChangeKind.PrimaryKeyChanged:
                    // A primary key whose only difference is its name adds nothing.
                    if (!c.IsRenameOnly)
                    {
                        add(RiskCodes.PrimaryKeyMayFail,
                            @"Primary key changes — if another table references it, MySQL refuses"
                            + @" (use it as needed: MySQL refuses a primary key's columns to be renamed or reorganised anyway).",
                            c.ItemId);
                    }
                    break;
                case ChangeKind.UniqueDropped:
                    add(RiskCodes.UniqueViolation,
                        @"Unique constraint " + NameOf(c.Before) + " dropped.", c.ItemId);
                    break;
                case ChangeKind.UniqueChanged:
                    if (!c.IsRenameOnly)
                    {
                        add(RiskCodes.UniqueViolation,
                            @"Unique constraint " + NameOf(c.After) + " changed — existing duplicates will make recreation fail.",
                            c.ItemId);
                    }
                    break;
                case ChangeKind.IndexDropped:
                    // Dropping a non-unique index is not reported.
                    if (((IndexDesign)c.Before!).IsUnique)
                    {
                        add(RiskCodes.UniqueViolation,
                            @"Unique index " + NameOf(c.Before) + " dropped.", c.ItemId);
                    }
                    break;
                case ChangeKind.IndexChanged:
                    // Either side being unique is enough, so making an index unique or dropping
                    // its uniqueness both count unless only the name changed.
                    if (!c.IsRenameOnly && (((IndexDesign)c.Before!).IsUnique || ((IndexDesign)c.After!).IsUnique))
                    {
                        add(RiskCodes.UniqueViolation,
                            @"Unique index " + NameOf(c.After) + " changed — existing duplicates will make recreation fail.",
                            c.ItemId);
                    }
                    break;
            }
        }

        // ── table-level schema risks ──
        if (script != null)
        {
            // This warning covers only these engines, and only when the script is not itself a
            // rebuild, because a rebuild gets its own item below.
            if (engine == ConnectionType.PostgreSQL || engine == ConnectionType.SQLite || engine == ConnectionType.Sqlite)
            {
                if (!isRebuild)
                {
                    var needed = new List<string>();
                    if (diff.Changes.Any(d => d.Kind == ChangeKind.ColumnTypeChanged))
                        needed.Add("column types");
                    if (diff.Changes.Any(d => d.Kind == ChangeKind.ColumnDropped))
                        needed.Add("dropped columns");
                    if (diff.Changes.Any(d => d.Kind == ChangeKind.PrimaryKeyChanged || d.Kind == ChangeKind.PrimaryKeyDropped))
                        needed.Add("keys");
                    // The pattern also fails when After is null, so only a change that ends in NOT
                    // NULL counts.
                    if (diff.Changes.Any(d => d.Kind == ChangeKind.ColumnNullabilityChanged && (ColumnDesign?)d.After is { IsNullable: false }))
                        needed.Add("nulls tightened");
                    if (needed.Count > 0)
                    {
                        // For example, a diff holding a type change and a dropped column gives
                        // "column types, dropped columns".
                        var which = string.Join(", ", needed);
                        var engineName = engine == ConnectionType.PostgreSQL ? "PostgreSQL" : "SQLite";
                        // Built directly instead of through add so it can set IsWarning; it is the
                        // only item this method marks as a warning, so it needs no
                        // acknowledgement.
                        result.Add(new RiskItem
                        {
                            Code = RiskCodes.SchemaRebuildRequired,
                            IsWarning = true,
                            Message = "Change includes " + which + ", which " + engineName
                                + " can't do in place — the table is re-created and the data copied;"
                                + " a failure rolls everything back."
                        });
                    }
                }
            }
        }
        // the rebuild itself
        if (isRebuild)
        {
            // The null-forgiving operator holds because isRebuild is true only when script is not
            // null.
            add(RiskCodes.Rebuild, "The table is rebuilt: " + script!.RebuildReason + ".", default(Guid?));
        }
        // Only drop-constraint statements with this code are counted, so a drop and re-add of one
        // key adds one to the count.
        var recreatedCount = script == null ? 0 : script.Statements.Count(x => x.RiskCode == RiskCodes.IncomingForeignKeyRecreated && x.Kind == StatementKind.DropConstraint);
        if (recreatedCount > 0)
        {
            add(RiskCodes.IncomingForeignKeyRecreated, recreatedCount + ", so IDENTITY values and sequence positions"
                + " don't fall back to their seed.", default(Guid?));
        }
        // Unlike the count above, every statement tagged with this code is counted, whatever its
        // kind.
        var droppedCount = script == null ? 0 : script.Statements.Count(x => x.RiskCode == RiskCodes.IncomingForeignKeyDropped);
        if (droppedCount > 0)
        {
            add(RiskCodes.IncomingForeignKeyDropped, droppedCount.ToString() + ".", default(Guid?));
        }

        // ── the task's own options ──
        if (options != null && options.Triggers.Count > 0)
        {
            // Triggers are reported only when a column changes type, is renamed or is dropped.
            var changesColumns = diff.Changes.Any(c =>
                c.Kind == ChangeKind.ColumnTypeChanged || c.Kind == ChangeKind.ColumnRenamed || c.Kind == ChangeKind.ColumnDropped);
            if (changesColumns)
            {
                // At most five trigger names are listed; with 7 triggers the message says 7, names
                // the first five and ends the list with ", …".
                add(RiskCodes.TriggerUnaudited, "There are " + options.Triggers.Count.ToString() + " trigger(s), like "
                    + string.Join(", ", options.Triggers.Take(5)) + (options.Triggers.Count > 5 ? ", …" : "")
                    + ", on this table — a type change is a DELETE+INSERT underneath, so anything auditing"
                    + " it by ON UPDATE won't see rows that come back unchanged-looking; warning only," + " nothing here recreates them.", default(Guid?));
            }
        }
        // Skipped on a rebuild because the rebuild branch further down reports every dependent
        // view one by one.
        if (!isRebuild && options != null && options.DependentViews.Count > 0 && engine == ConnectionType.PostgreSQL)
        {
            if (diff.Changes.Any(c => c.Kind == ChangeKind.ColumnDropped || c.Kind == ChangeKind.ColumnRenamed || c.Kind == ChangeKind.ColumnTypeChanged))
            {
                add(RiskCodes.ViewInvalidated, @"View(s) """
                    + string.Join(", ", options.DependentViews.Take(5)) + @""" depend on this table — a change to a column they"
                    + " use can fail the whole alter (pg_depend), and leave the others invalidated until something recompiles"
                    + " them; no view is recreated by this task.", default(Guid?));
            }
        }
        // Unlike the PostgreSQL check above, a column rename does not trigger this MySQL notice.
        if (!isRebuild && options != null && options.DependentViews.Count > 0 && engine == ConnectionType.MySQL)
        {
            if (diff.Changes.Any(d => d.Kind == ChangeKind.ColumnDropped || d.Kind == ChangeKind.ColumnTypeChanged))
            {
                add(RiskCodes.ViewInvalidated, @"View(s) """ + string.Join(", ", options.DependentViews.Take(5))
                    + @""" references this table in its definition — MySQL validates a view's columns only at create/describe,"
                    + @" so the alter may succeed while that view starts failing or returning wrong columns; this task doesn't"
                    + @" check view definitions at all.", default(Guid?));
            }
        }
        // Even with a rebuild, nothing is added here when options is null, including the
        // raw-object notices.
        if (isRebuild && options != null)
        {
            // One item per raw object of the edited design, each naming its kind and name.
            foreach (var r in edited.RawObjects)
            {
                add(RiskCodes.PhysicalSettingLost, "Physical setting carried from the table's " + r.Kind
                    + " (" + r.Name + ") may be rebuilt or reset when the table is rebuilt — check"
                    + " the statements in Preview and re-declare an object by hand if it isn't what you"
                    + " expect there.", default(Guid?));
            }
            // Every dependent view gets its own item here, with no cap of five.
            foreach (var v in options.DependentViews)
            {
                add(RiskCodes.ViewInvalidated, @"View """ + v + @""" may go invalid when the table is rebuilt"
                    + " — nothing compiles it for you, and its own `USE DB` / browse context won't necessarily follow"
                    + " the change.", default(Guid?));
            }
        }

        // The list keeps insertion order, which is the order the operator reads.
        return result;
    }

    /// <summary>The risk of one column's type change in isolation: a different type
    /// name may fail the cast, a narrower size may truncate, and a column that stops
    /// accepting NULL tightens nullability. Null means: nothing for this pair.</summary>
    public static string? ColumnChangeRisk(ConnectionType engine, ColumnDesign was, ColumnDesign now)
    {
        // The type text is compared case-insensitively, so "INT" and "int" count as unchanged and
        // only nullability can still give a code.
        var oldText = EngineTypes.Format(engine, was);
        var newText = EngineTypes.Format(engine, now);
        var typeTextChanged = !string.Equals(oldText, newText, StringComparison.OrdinalIgnoreCase);
        if (typeTextChanged)
        {
            // A different type name wins over any size or nullability change, so the cast code is
            // checked first.
            if (!string.Equals(was.TypeName, now.TypeName, StringComparison.OrdinalIgnoreCase))
            {
                return RiskCodes.DataWillFailCast;
            }
            // Same type name but different text means a size change: narrowing wins, then
            // tightened nullability, otherwise null.
            return IsNarrower(was, now) ? RiskCodes.DataMayTruncate
                : was.IsNullable && !now.IsNullable ? RiskCodes.NullabilityTightened : (string?)null;
        }
        // The type text is unchanged, so only a move from nullable to NOT NULL gives a code.
        return was.IsNullable && !now.IsNullable ? RiskCodes.NullabilityTightened : (string?)null;
    }

    /// <summary>Is <paramref name="now"/> storing strictly less than <paramref name="was"/>
    /// in this pair — as text, as digits around a point, or as fractional precision.
    /// A missing length or -1 counts as unbounded.</summary>
    public static bool IsNarrower(ColumnDesign was, ColumnDesign now)
    {
        // Lengths are compared when either side has one; a missing length counts as unbounded, so
        // a length of null becoming 50 is narrower, and -1 becoming 4000 is too.
        if (was.Length is not null || now.Length is not null)
        {
            var wasLength = was.Length == -1 ? long.MaxValue : (was.Length ?? long.MaxValue);
            var nowLength = now.Length == -1 ? long.MaxValue : (now.Length ?? long.MaxValue);
            if (nowLength < wasLength)
            {
                return true;                                // text or fixed-width
            }
        }
        // Precision is compared only when both sides have it; a missing scale counts as 0.
        if (was.Precision is not null && now.Precision is not null)
        {                                                   // decimal-like
            var wasScale = was.Scale ?? 0;
            var nowScale = now.Scale ?? 0;
            // Any of fewer total digits, fewer fraction digits or fewer integer digits is
            // narrowing: (10,2) to (10,4) keeps precision but integer digits go from 8 to 6, so it
            // returns true.
            if (now.Precision.Value < was.Precision.Value
                || (nowScale < wasScale)
                || (now.Precision.Value - nowScale) < (was.Precision.Value - wasScale))
            {
                return true;
            }
        }
        // The scale-only rule applies only when neither side has a precision and both have a
        // scale.
        return was.Precision is null && now.Precision is null
            && was.Scale is not null && now.Scale is not null
            && now.Scale.Value < was.Scale.Value;           // time(6) → time(3)
    }

    /// <summary>
    /// Null, empty and whitespace-only text all count as blank.
    /// </summary>
    private static bool IsBlank(string? s)
    {
        return string.IsNullOrWhiteSpace(s);
    }

    /// <summary>
    /// Gives the quoted name of a design item, or an empty string when the object is not an
    /// ItemDesign or has a blank name, so the message then carries no name.
    /// </summary>
    private static string NameOf(object? obj)
    {
        if (obj is ItemDesign item && !IsBlank(item.Name))
        {
            return "\"" + item.Name + "\"";
        }
        return string.Empty;
    }
}
