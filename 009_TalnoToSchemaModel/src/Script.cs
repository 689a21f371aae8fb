using System;
using System.Collections.Generic;
using TalnoTo.Models;

namespace TalnoTo.SchemaModel
{
    /// <summary>One runnable statement.</summary>
    public sealed class Statement
    {
        public string Text { get; set; }
        public StatementKind Kind { get; set; }
        /// <summary>The statement cannot run inside a transaction block.</summary>
        public bool OutsideTransaction { get; set; }
        public string RiskCode { get; set; }
        /// <summary>The design item whose SQL this is, when there is one: an error raised while
        /// running this statement is attributable to that item.</summary>
        public Guid? ItemId { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// Returns the SQL itself, so statements can be joined or logged directly.
        /// </summary>
        public override string ToString() { return Text; }
    }

    /// <summary>A foreign key of another table that references the table being edited.</summary>
    public sealed class IncomingForeignKey
    {
        public string Name { get; set; }
        public string ChildSchema { get; set; }  // the table holding the FK
        public string ChildTable { get; set; }
        public List<string> ChildColumns { get; } = new List<string>();
        public List<string> ParentColumns { get; } = new List<string>();
        public ReferentialAction OnDelete { get; set; }
        public ReferentialAction OnUpdate { get; set; }
    }

    public sealed class DdlOptions
    {
        /// <summary>
        /// Identifiers are quoted by default unless a caller turns this off.
        /// </summary>
        public bool QuoteAll { get; set; } = true;
        /// <summary>
        /// SQLite version assumed when the caller sets none.
        /// </summary>
        public Version SqliteVersion { get; set; } = new Version(3, 35);
        /// <summary>
        /// These lists are created with the options and cannot be replaced, so they are never null
        /// and callers fill them in place.
        /// </summary>
        public List<IncomingForeignKey> IncomingForeignKeys { get; } = new List<IncomingForeignKey>();
        public List<string> DependentViews { get; } = new List<string>();
        public List<string> Triggers { get; } = new List<string>();

        /// <summary>Target server version; null when unknown.</summary>
        public Version ServerVersion { get; set; }

        /// <summary>The SQLite rebuild's scratch-table name suffix.</summary>
        public string ScratchSuffix { get; set; } = "~";
    }
}
