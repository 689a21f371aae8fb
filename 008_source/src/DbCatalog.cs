namespace TalnoTo.Models
{
    /// <summary>A database served by the connection.</summary>
    public class DbCatalog : DbObject
    {
        /// <summary>
        /// Each subclass fixes its own kind, which ToRef then copies.
        /// </summary>
        public override ObjectKind Kind => ObjectKind.Catalog;
    }

    public class DbSchema : DbObject
    {
        public override ObjectKind Kind => ObjectKind.Schema;
    }
}
