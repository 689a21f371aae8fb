/*
 * Names a database object by kind, optional catalog and schema, name, and optional signature;
 * DatabaseSnapshot.Find resolves it.
 */
namespace TalnoTo.Models
{
    /// <summary>Stable reference to a database object.</summary>
    public class ObjectRef
    {
        public string Catalog { get; set; }
        public string Schema { get; set; }
        public ObjectKind Kind { get; set; }
        public string Name { get; set; }
        public string Signature { get; set; }

        public ObjectRef() { }

        public ObjectRef(ObjectKind kind, string schema, string name)
        {
            Kind = kind;
            Schema = schema;
            Name = name;
        }

        /// <summary>
        /// Empty parts are dropped and Kind is left out: catalog "Sales", schema "dbo", name
        /// "GetTotal" and signature "int" give "Sales.dbo.GetTotal(int)".
        /// </summary>
        public override string ToString()
        {
            var prefix = string.Empty;
            if (!string.IsNullOrEmpty(Catalog)) prefix += Catalog + ".";
            if (!string.IsNullOrEmpty(Schema)) prefix += Schema + ".";
            return prefix + Name + (string.IsNullOrEmpty(Signature) ? string.Empty : "(" + Signature + ")");
        }
    }
}
