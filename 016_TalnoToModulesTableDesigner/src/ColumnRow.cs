/*
 * Wraps one column of a TableDesignerModel, identified by id, as bindable properties. Getters fall
 * back to an empty string or false once the column is gone. Setters do nothing when the column is
 * missing or the value is unchanged; otherwise they hand the raw input to the matching model
 * method. When the model returns a reason string instead of null, that text goes to the rejected
 * callback. The change check differs by property: Name, Default, Computed, Description and
 * SeedIncrement trim before comparing, Size also ignores case, and TypeName compares exactly.
 */
using System;
using TalnoTo.Models;
using TalnoTo.SchemaModel;

namespace TalnoTo.Modules.TableDesigner
{
    /// <summary>The read/write view of one column, bound by the grid and the editor - always reading
    /// and writing through the model itself, never a copy. The column is looked up by <see cref="Id"/>
    /// on every access rather than held as an object.</summary>
    public sealed class ColumnRow
    {
        /// <summary>
        /// The row keeps no column state of its own, so edits made elsewhere in the model show up
        /// on the next read.
        /// </summary>
        private readonly TableDesignerModel model;
        /// <summary>
        /// May be null; it receives the model's reason text whenever a rename, size or seed edit is
        /// refused.
        /// </summary>
        private readonly Action<string> rejected;

        /// <summary>
        /// The id is not checked here, so a row can be built for an id the model lacks; Exists then
        /// reads false.
        /// </summary>
        public ColumnRow(TableDesignerModel model, Guid id, Action<string> rejected)
        {
            this.model = model;
            this.Id = id;
            this.rejected = rejected;
        }

        public Guid Id { get; private set; }

        /// <summary>
        /// Yields null once the column is removed, which is why every member tests it before
        /// reading column data.
        /// </summary>
        private ColumnDesign Column => this.model.Column(this.Id);

        public bool Exists => this.Column != null;

        public string Name
        {
            get => this.Column?.Name ?? string.Empty;
            set
            {
                if (this.Column == null)
                {
                    return;
                }
                // Null counts as empty and whitespace is trimmed, so typing "  Id " over a column
                // named "Id" changes nothing.
                var trimmed = (value ?? string.Empty).Trim();
                if (trimmed == this.Column.Name)
                {
                    return;
                }
                // Checked only after a real change is confirmed, so re-entering the current name
                // never triggers a rejection.
                var blocked = this.model.RenameBlockedReason(this.Id);
                if (blocked != null)
                {
                    this.rejected?.Invoke(blocked);
                    return;
                }
                // Unlike the other setters, which pass the raw value, this one passes the trimmed
                // name.
                this.model.Rename(this.Id, trimmed);
            }
        }

        public string TypeName
        {
            get => this.Column?.TypeName ?? string.Empty;
            set
            {
                // Exact ordinal comparison with no trimming, so "int" and "INT" count as different
                // values and the change goes to the model.
                if (this.Column != null && !string.Equals(value, this.Column.TypeName, StringComparison.Ordinal))
                {
                    this.model.SetType(this.Id, value);
                }
            }
        }

        /// <summary>The column's type as the engine's type catalogue formats it.</summary>
        public string TypeText => this.Column != null ? EngineTypes.Format(this.model.Engine, this.Column) : string.Empty;

        public string Size
        {
            // Reads the model's size text rather than a column field, so the setter compares
            // against this formatted form.
            get => this.model.SizeText(this.Id) ?? string.Empty;
            set
            {
                // Trimmed and case-insensitive: with a stored size of "MAX", entering " max " is a
                // no-op.
                if (this.Column == null || string.Equals((value ?? string.Empty).Trim(), this.Size,
                        StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                // A null result means the size was accepted; any other string is shown through the
                // callback.
                var reason = this.model.SetSize(this.Id, value);
                if (reason != null)
                {
                    this.rejected?.Invoke(reason);
                }
            }
        }

        public bool TakesSize => this.Column != null && this.model.TypeTakesSize(this.Id);

        public bool Nullable
        {
            get => this.Column != null && this.Column.IsNullable;
            set
            {
                if (this.Column != null && value != this.Column.IsNullable)
                {
                    this.model.SetNullable(this.Id, value);
                }
            }
        }

        public bool PrimaryKey
        {
            // Primary-key membership is asked of the model, not of the column object.
            get => this.Column != null && this.model.IsPrimaryKey(this.Id);
            set
            {
                if (this.Column != null && value != this.model.IsPrimaryKey(this.Id))
                {
                    this.model.SetPrimaryKey(this.Id, value);
                }
            }
        }

        /// <summary>Whether the column's UNSIGNED option is set.</summary>
        public bool Unsigned
        {
            // A missing UNSIGNED option reads as false.
            get => this.Column != null && this.Column.Options.GetBool(ColumnOptions.Unsigned, false);
            set
            {
                if (this.Column != null && value != this.Unsigned)
                {
                    this.model.SetUnsigned(this.Id, value);
                }
            }
        }

        /// <summary>UNSIGNED is only offered when the engine supports it, and only for integer,
        /// decimal and floating-point types.</summary>
        public bool CanBeUnsigned
        {
            get
            {
                // The engine's feature flag is checked before any type lookup.
                if (this.Column == null || !this.model.Features.Unsigned)
                {
                    return false;
                }
                // An unknown type name yields null, which makes UNSIGNED unavailable.
                var info = EngineTypes.Find(this.model.Engine, this.Column.TypeName);
                return info != null && (info.Category == TypeCategory.Integer || info.Category == TypeCategory.Decimal
                    || info.Category == TypeCategory.Float);
            }
        }

        /// <summary>Whether an identity column's generation option is set to "always".</summary>
        public bool Always
        {
            // Non-identity columns always read false here, even when the generation option is
            // stored. The option value is compared ignoring case.
            get => this.Column != null && this.Column.IsIdentity && string.Equals(
                this.Column.Options.Get(ColumnOptions.IdentityGeneration), ColumnOptions.IdentityGenerationAlways,
                StringComparison.OrdinalIgnoreCase);
            set
            {
                if (this.Column != null && value != this.Always)
                {
                    this.model.SetIdentityAlways(this.Id, value);
                }
            }
        }

        public bool Identity
        {
            get => this.Column != null && this.Column.IsIdentity;
            set
            {
                if (this.Column != null && value != this.Column.IsIdentity)
                {
                    this.model.SetIdentity(this.Id, value);
                }
            }
        }

        public string SeedIncrement
        {
            // The model formats the seed and increment from the column object.
            get => this.Column != null ? this.model.SeedText(this.Column) : string.Empty;
            set
            {
                // Compared ordinally after trimming; the untrimmed input is what goes to the
                // model.
                if (this.Column == null || string.Equals((value ?? string.Empty).Trim(), this.SeedIncrement, StringComparison.Ordinal))
                {
                    return;
                }
                var reason = this.model.SetSeedIncrement(this.Id, value);
                if (reason != null)
                {
                    this.rejected?.Invoke(reason);
                }
            }
        }

        public string Default
        {
            get => this.Column?.DefaultValue ?? string.Empty;
            set
            {
                // The comparison is ordinal and uses the trimmed input, but the model receives the
                // value as typed.
                if (this.Column != null && (value ?? string.Empty).Trim() != this.Default)
                {
                    this.model.SetDefault(this.Id, value);
                }
            }
        }

        public string Computed
        {
            get => this.Column?.ComputedExpression ?? string.Empty;
            set
            {
                if (this.Column != null && (value ?? string.Empty).Trim() != this.Computed)
                {
                    this.model.SetComputed(this.Id, value);
                }
            }
        }

        public bool Persisted
        {
            // Reads true only for a computed column whose Persisted option is set.
            get => this.Column != null && this.Column.IsComputed && this.Column.Options.GetBool(ColumnOptions.Persisted, false);
            set
            {
                if (this.Column != null && value != this.Persisted)
                {
                    this.model.SetPersisted(this.Id, value);
                }
            }
        }

        public string Description
        {
            get => this.Column?.Description ?? string.Empty;
            set
            {
                if (this.Column != null && (value ?? string.Empty).Trim() != this.Description)
                {
                    this.model.SetDescription(this.Id, value);
                }
            }
        }

        public bool IsComputed => this.Column != null && this.Column.IsComputed;
    }
}
