using System;
using System.Collections.Generic;

namespace TalnoTo.Models
{
    /// <summary>
    /// A database object known to the engine: a database/catalog, a schema, a table, a
    /// view, a procedure, ... Containment is carried by <see cref="Catalog"/> and
    /// <see cref="Schema"/> rather than object references.
    /// </summary>
    public abstract class DbObject
    {
        public abstract ObjectKind Kind { get; }

        /// <summary>Database/catalog that directly contains this object, if the engine has one.</summary>
        public string Catalog { get; set; }
        /// <summary>Schema that directly contains this object, if the engine has one.</summary>
        public string Schema { get; set; }
        public string Name { get; set; }
        /// <summary>Overload signature, when the engine distinguishes overloads.</summary>
        public string Signature { get; set; }
        public string Id { get; set; }

        /// <summary>
        /// Keys match ignoring case, so "Owner" and "owner" share one entry.
        /// </summary>
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Copies only the identifying fields; Id and Properties are not carried over.
        /// </summary>
        public ObjectRef ToRef() => new ObjectRef { Catalog = Catalog, Schema = Schema, Kind = Kind, Name = Name, Signature = Signature };

        /// <summary>
        /// Text form is whatever ObjectRef produces for these fields.
        /// </summary>
        public override string ToString() => ToRef().ToString();
    }
}
