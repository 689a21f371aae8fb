/*
 * Turns a design item's option bag into one space-separated summary for the designer's options
 * column. Each recognized option adds at most one word group, always in the same order: index
 * type, nullability, default, identity, then the encryption and compression flags. A null item or
 * option bag yields an empty string.
 */
using System.Collections.Generic;
using TalnoTo.Models;

namespace TalnoTo.SchemaModel
{
    /// <summary>
    /// Builds the short human-readable summary the table designer shows in the Options column of
    /// its foreign-key, index, unique and check grids -- the type plus its significant options,
    /// joined by spaces.
    /// </summary>
    public static class ItemOptionsText
    {
        public static string Of(ItemDesign item, ConnectionType engine)
        {
            var parts = new List<string>();

            if (item == null)
            {
                return string.Empty;
            }

            var o = item.Options;
            if (o == null)
            {
                return string.Empty;
            }

            var type = o.Get(CatalogKeys.Type);
            // Primary-key and unique designs never show a type, and the clustered-both value
            // appears only for SQL Server.
            if (!string.IsNullOrEmpty(type) && !(item is PrimaryKeyDesign) && !(item is UniqueDesign))
            {
                if (!type.Equals(CatalogKeys.BothClustered, System.StringComparison.OrdinalIgnoreCase)
                    || engine == ConnectionType.MsSqlServer)
                {
                    // The four direction values are upper-cased; any other type is shown as 'UN|'
                    // plus its stored spelling.
                    parts.Add(type.Equals(CatalogKeys.TypeAscending, System.StringComparison.OrdinalIgnoreCase)
                        || type.Equals(CatalogKeys.TypeDescending, System.StringComparison.OrdinalIgnoreCase)
                        || type.Equals(CatalogKeys.TypeAscendingND, System.StringComparison.OrdinalIgnoreCase)
                        || type.Equals(CatalogKeys.TypeDescendingND, System.StringComparison.OrdinalIgnoreCase)
                        ? type.ToUpperInvariant()
                        : "UN|" + type);
                }
            }

            var required = o.Get(CatalogKeys.Required);
            if (required != null)
            {
                // Any present value other than the required one, even an empty string, shows as
                // NULL, while a missing value adds nothing.
                parts.Add(string.Equals(required, CatalogKeys.RequiredRequired, System.StringComparison.OrdinalIgnoreCase)
                    ? "NOT NULL"
                    : "NULL");
            }

            var defaultValue = o.Get(CatalogKeys.DefaultVal);
            if (!string.IsNullOrEmpty(defaultValue))
            {
                parts.Add("DEFAULT " + defaultValue);
            }

            var identity = o.Get(CatalogKeys.Ident);
            // The none value adds nothing; the service value adds SERVICE-IDENT and any other
            // value adds IDENT.
            if (!string.IsNullOrEmpty(identity) && !string.Equals(identity, CatalogKeys.IdentNone,
                    System.StringComparison.OrdinalIgnoreCase))
            {
                parts.Add(string.Equals(identity, CatalogKeys.IdentService,
                    System.StringComparison.OrdinalIgnoreCase)
                    ? "SERVICE-IDENT"
                    : "IDENT");
            }

            // Absent flags count as false, so only options set to true add a word.
            if (o.GetBool(CatalogKeys.Encryption, false))
            {
                parts.Add("ENCRYPTION");
            }

            if (o.GetBool(CatalogKeys.CompressionSave, false))
            {
                parts.Add("COMPRESSION");
            }

            if (o.GetBool(CatalogKeys.CompressionRetrieve, false))
            {
                parts.Add("DECOMPRESSION");
            }

            return string.Join(" ", parts);
        }
    }
}
