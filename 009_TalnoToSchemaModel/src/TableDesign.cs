using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Models;

namespace TalnoTo.SchemaModel
{
    /// <summary>
    /// A table as the designer edits it. Every column, key, check and index carries an id that
    /// survives renames and clones, so two designs are compared item by item (see SchemaDiffer).
    /// </summary>
    public sealed class TableDesign
    {
        public ConnectionType Engine { get; set; }
        public string Catalog { get; set; }
        public string Schema { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        /// <summary>Table-level engine options (WITHOUT ROWID, ENGINE=, ...).</summary>
        public OptionBag Options { get; } = new OptionBag();

        public List<ColumnDesign> Columns { get; } = new List<ColumnDesign>();
        public PrimaryKeyDesign PrimaryKey { get; set; }
        public List<UniqueDesign> Uniques { get; } = new List<UniqueDesign>();
        public List<ForeignKeyDesign> ForeignKeys { get; } = new List<ForeignKeyDesign>();
        public List<CheckDesign> Checks { get; } = new List<CheckDesign>();
        public List<IndexDesign> Indexes { get; } = new List<IndexDesign>();

        /// <summary>Objects kept as their SQL text (triggers), re-created after a rebuild.</summary>
        public List<RawObjectDesign> RawObjects { get; } = new List<RawObjectDesign>();

        public ColumnDesign ColumnById(Guid id)
        {
            return Columns.FirstOrDefault(c => c.Id == id);
        }

        /// <summary>The column's current name, or null when no column has the id.</summary>
        public string ColumnName(Guid id)
        {
            var column = ColumnById(id);
            return column == null ? null : column.Name;
        }

        /// <summary>A deep copy with the same ids.</summary>
        public TableDesign Clone()
        {
            var copy = new TableDesign
            {
                Engine = Engine,
                Catalog = Catalog,
                Schema = Schema,
                Name = Name,
                Description = Description,
                PrimaryKey = PrimaryKey == null ? null : PrimaryKey.Clone()
            };
            copy.Options.CopyFrom(Options);
            copy.Columns.AddRange(Columns.Select(c => c.Clone()));
            copy.Uniques.AddRange(Uniques.Select(u => u.Clone()));
            copy.ForeignKeys.AddRange(ForeignKeys.Select(f => f.Clone()));
            copy.Checks.AddRange(Checks.Select(c => c.Clone()));
            copy.Indexes.AddRange(Indexes.Select(i => i.Clone()));
            copy.RawObjects.AddRange(RawObjects.Select(r => r.Clone()));
            return copy;
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Schema) ? Name : Schema + "." + Name;
        }
    }

    /// <summary>What every named part of a table has: an id, a name and its options.</summary>
    public abstract class ItemDesign
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }

        /// <summary>The name was made up by the database or by the designer, not chosen by the user.</summary>
        public bool NameIsGenerated { get; set; }

        public OptionBag Options { get; } = new OptionBag();

        protected T CopyItemTo<T>(T copy) where T : ItemDesign
        {
            copy.Id = Id;
            copy.Name = Name;
            copy.NameIsGenerated = NameIsGenerated;
            copy.Options.CopyFrom(Options);
            return copy;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public sealed class ColumnDesign : ItemDesign
    {
        public string TypeName { get; set; }
        public int? Length { get; set; }
        public int? Precision { get; set; }
        public int? Scale { get; set; }
        public bool IsNullable { get; set; } = true;
        public bool IsIdentity { get; set; }
        public long IdentitySeed { get; set; } = 1L;
        public long IdentityIncrement { get; set; } = 1L;
        public string DefaultValue { get; set; }

        /// <summary>The name of the constraint that holds the default, where the engine names it.</summary>
        public string DefaultConstraintName { get; set; }

        /// <summary>The generating expression; null for a stored column, empty when it could not be read.</summary>
        public string ComputedExpression { get; set; }

        public bool IsComputed
        {
            get { return ComputedExpression != null; }
        }

        public string Description { get; set; }

        public ColumnDesign Clone()
        {
            var copy = CopyItemTo(new ColumnDesign());
            copy.TypeName = TypeName;
            copy.Length = Length;
            copy.Precision = Precision;
            copy.Scale = Scale;
            copy.IsNullable = IsNullable;
            copy.IsIdentity = IsIdentity;
            copy.IdentitySeed = IdentitySeed;
            copy.IdentityIncrement = IdentityIncrement;
            copy.DefaultValue = DefaultValue;
            copy.DefaultConstraintName = DefaultConstraintName;
            copy.ComputedExpression = ComputedExpression;
            copy.Description = Description;
            return copy;
        }
    }

    public sealed class PrimaryKeyDesign : ItemDesign
    {
        public List<Guid> ColumnIds { get; } = new List<Guid>();

        public PrimaryKeyDesign Clone()
        {
            var copy = CopyItemTo(new PrimaryKeyDesign());
            copy.ColumnIds.AddRange(ColumnIds);
            return copy;
        }
    }

    public sealed class UniqueDesign : ItemDesign
    {
        public List<Guid> ColumnIds { get; } = new List<Guid>();

        public UniqueDesign Clone()
        {
            var copy = CopyItemTo(new UniqueDesign());
            copy.ColumnIds.AddRange(ColumnIds);
            return copy;
        }
    }

    public sealed class ForeignKeyDesign : ItemDesign
    {
        public List<Guid> ColumnIds { get; } = new List<Guid>();
        public string ReferencedSchema { get; set; }
        public string ReferencedTable { get; set; }

        /// <summary>The parent's columns by name, in the order of <see cref="ColumnIds"/>.</summary>
        public List<string> ReferencedColumns { get; } = new List<string>();

        public ReferentialAction OnDelete { get; set; }
        public ReferentialAction OnUpdate { get; set; }

        public ForeignKeyDesign Clone()
        {
            var copy = CopyItemTo(new ForeignKeyDesign());
            copy.ColumnIds.AddRange(ColumnIds);
            copy.ReferencedSchema = ReferencedSchema;
            copy.ReferencedTable = ReferencedTable;
            copy.ReferencedColumns.AddRange(ReferencedColumns);
            copy.OnDelete = OnDelete;
            copy.OnUpdate = OnUpdate;
            return copy;
        }
    }

    public sealed class CheckDesign : ItemDesign
    {
        public string Expression { get; set; }

        public CheckDesign Clone()
        {
            var copy = CopyItemTo(new CheckDesign());
            copy.Expression = Expression;
            return copy;
        }
    }

    public sealed class IndexDesign : ItemDesign
    {
        public bool IsUnique { get; set; }

        /// <summary>The WHERE predicate of a filtered (partial) index.</summary>
        public string Filter { get; set; }

        public List<IndexColumnDesign> Columns { get; } = new List<IndexColumnDesign>();
        public List<Guid> IncludedColumnIds { get; } = new List<Guid>();

        public IndexDesign Clone()
        {
            var copy = CopyItemTo(new IndexDesign());
            copy.IsUnique = IsUnique;
            copy.Filter = Filter;
            copy.Columns.AddRange(Columns.Select(c => c.Clone()));
            copy.IncludedColumnIds.AddRange(IncludedColumnIds);
            return copy;
        }
    }

    /// <summary>One key column of an index.</summary>
    public sealed class IndexColumnDesign
    {
        public Guid ColumnId { get; set; }
        public bool Descending { get; set; }

        /// <summary>The indexed prefix length (MySQL), or null for the whole column.</summary>
        public int? Prefix { get; set; }

        public IndexColumnDesign Clone()
        {
            return new IndexColumnDesign { ColumnId = ColumnId, Descending = Descending, Prefix = Prefix };
        }
    }

    /// <summary>An object of the table kept as its SQL text.</summary>
    public sealed class RawObjectDesign
    {
        public string Name { get; set; }
        public string Kind { get; set; }
        public string Sql { get; set; }

        public RawObjectDesign Clone()
        {
            return new RawObjectDesign { Name = Name, Kind = Kind, Sql = Sql };
        }
    }
}
