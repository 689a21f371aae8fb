/*
 * Returns the source text of one catalogued object, or null when there is none. GetDefinitionAsync
 * runs the work on a pool thread through Task.Run and branches on the target's kind. Tables,
 * catalogs and schemas get null. Sequences, synonyms and user types go to BuildObjectDefinition,
 * which assembles a script from catalog rows. Database triggers are looked up by name alone, and
 * every other kind by its quoted two-part name. All reads go through the shared Query helper, and
 * identifiers in returned scripts are wrapped by QuoteIdentifier.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.Contracts;
using TalnoTo.Models;
using Strings;

namespace TalnoTo.Providers.SqlServer
{
    /// <summary>
    /// Source text of one catalogued object (<see cref="ISchemaReader.GetDefinitionAsync" />): module
    /// definitions are read as stored, sequences, synonyms and user types are rebuilt from the catalog.
    /// </summary>
    public sealed partial class SqlServerSchemaReader
    {
        /// <summary>Source for any catalogued object; see <see cref="ISchemaReader.GetDefinitionAsync" />.</summary>
        public Task<string> GetDefinitionAsync(IDbConnection connection, ObjectRef target, CancellationToken cancellation)
        {
            // The token goes both to Task.Run, so an already-cancelled token stops the work before
            // it starts, and to each Query call, where it cancels the running command.
            return Task.Run<string>(() =>
            {
                // These three kinds return null without running any query.
                if (target.Kind == ObjectKind.Table || target.Kind == ObjectKind.Catalog || target.Kind == ObjectKind.Schema)
                {
                    return null!;
                }

                // These kinds are not read as stored text; their script is built column by column
                // from catalog rows.
                if (target.Kind == ObjectKind.Sequence || target.Kind == ObjectKind.Synonym || target.Kind == ObjectKind.UserType)
                {
                    return BuildObjectDefinition(connection, target, cancellation);
                }

                // A trigger without a schema is a database trigger, looked up by its name alone
                if (target.Kind == ObjectKind.Trigger && string.IsNullOrEmpty(target.Schema))
                {
                    // The name goes through the same Replace applied to every value spliced into
                    // query text, then sits between string-table fragments to form the query.
                    List<object[]> rows = Query(connection, StringTable.CachedString492() + target.Name.Replace(StringTable.CachedString7(), StringTable.CachedString8()) + StringTable.CachedString7(), cancellation);
                    // With no row the result is null. A first cell that is not a string, such as
                    // DBNull, also gives null through the as cast.
                    return rows.Count == 0 ? null! : rows[0][0] as string;
                }

                // A missing schema falls back to a fixed default name from the string table.
                // Schema and name are quoted separately and joined by a separator, so schema s and
                // name x give quoted s, separator, quoted x.
                string qualifiedName = QuoteIdentifier(target.Schema ?? StringTable.CachedString316()) + StringTable.CachedString5() + QuoteIdentifier(target.Name);
                // The already-quoted two-part name is itself put through the Replace before
                // splicing, so both treatments apply to it. Only the first cell of the first row
                // is used.
                List<object[]> definitionRows = Query(connection, StringTable.CachedString493() + qualifiedName.Replace(StringTable.CachedString7(), StringTable.CachedString8()) + StringTable.CachedString494(), cancellation);
                return definitionRows.Count == 0 ? null! : definitionRows[0][0] as string;
            }, cancellation);
        }


        /// <summary>Rebuilds the source of a sequence, a synonym or a user-defined type from the catalog views.</summary>
        private static string BuildObjectDefinition(IDbConnection connection, ObjectRef target, CancellationToken cancellation)
        {
            // This is the same default schema that GetDefinitionAsync uses when the target has
            // none.
            string schema = target.Schema ?? StringTable.CachedString316();
            string name = target.Name;
            // The replaced forms go only into query text. The raw schema and name are quoted
            // separately for the script that is returned.
            string escapedSchema = schema.Replace(StringTable.CachedString7(), StringTable.CachedString8());
            string escapedName = name.Replace(StringTable.CachedString7(), StringTable.CachedString8());
            if (target.Kind == ObjectKind.Sequence)
            {
                // Only the first returned row is read; its cells 0 to 7 feed the script below.
                List<object[]> rows = Query(connection, StringTable.CachedString317() + escapedSchema + StringTable.CachedString318() + escapedName + StringTable.CachedString7(), cancellation);
                if (rows.Count == 0)
                {
                    return null!;
                }

                object[] row = rows[0];
                // Cells 0 to 4 are written as text between fixed fragments. Cell 5 picks one of
                // two fragments by its truth value. When cell 6 is false, a fixed fragment is
                // written. When it is true, a null or DBNull cell 7 gives a third fragment, and
                // any other value is written after a prefix fragment.
                return StringTable.CachedString319() + QuoteIdentifier(schema) + StringTable.CachedString5() + QuoteIdentifier(name) + StringTable.CachedString299() + Convert.ToString(row[0]) + StringTable.CachedString320() + Convert.ToString(row[1]) + StringTable.CachedString321() + Convert.ToString(row[2]) + StringTable.CachedString322() + Convert.ToString(row[3]) + StringTable.CachedString323() + Convert.ToString(row[4]) + StringTable.CachedString324() + (Convert.ToBoolean(row[5]) ? StringTable.CachedString326() : StringTable.CachedString325()) + StringTable.CachedString324() + (Convert.ToBoolean(row[6]) ? (row[7] == null || row[7] is DBNull ? StringTable.CachedString329() : StringTable.CachedString328() + Convert.ToString(row[7])) : StringTable.CachedString327()) + StringTable.CachedString330();
            }

            if (target.Kind == ObjectKind.Synonym)
            {
                List<object[]> rows = Query(connection, StringTable.CachedString331() + escapedSchema + StringTable.CachedString332() + escapedName + StringTable.CachedString7(), cancellation);
                // Only the first cell of the synonym row is used, appended after the quoted
                // synonym name.
                return rows.Count == 0 ? null! : StringTable.CachedString333() + QuoteIdentifier(schema) + StringTable.CachedString5() + QuoteIdentifier(name) + StringTable.CachedString334() + Convert.ToString(rows[0][0]) + StringTable.CachedString330();
            }

            // The type row is read by position. Cell 1 and cells 2 to 4 are the type name and size
            // arguments for SqlServerTypeMapper.Native. Cell 5 picks a nullability fragment, cell
            // 6 is the table-type flag, and cell 7 is the integer id spliced into the member
            // query.
            List<object[]> typeRows = Query(connection, StringTable.CachedString335() + escapedSchema + StringTable.CachedString336() + escapedName + StringTable.CachedString7(), cancellation);
            if (typeRows.Count == 0)
            {
                return null!;
            }

            object[] typeRow = typeRows[0];
            // A false cell 6 takes the alias branch; a true one falls through to the table-type
            // script.
            if (!Convert.ToBoolean(typeRow[6]))
            {
                // Alias type: its base type and nullability
                return StringTable.CachedString337() + QuoteIdentifier(schema) + StringTable.CachedString5() + QuoteIdentifier(name) + StringTable.CachedString338() + SqlServerTypeMapper.Native(Convert.ToString(typeRow[1])!, Convert.ToInt32(typeRow[2]), Convert.ToInt32(typeRow[3]), Convert.ToInt32(typeRow[4])) + (Convert.ToBoolean(typeRow[5]) ? StringTable.CachedString340() : StringTable.CachedString339()) + StringTable.CachedString330();
            }

            // Table type: one line per column
            List<object[]> members = Query(connection, StringTable.CachedString341() + Convert.ToInt32(typeRow[7]).ToString() + StringTable.CachedString342(), cancellation);
            // Each member row becomes one entry: a fixed prefix, the quoted column name, a
            // separator, the mapped type and one of two nullability fragments. Entries are joined
            // by a separator. With no member rows the join is empty and only the surrounding text
            // remains.
            return StringTable.CachedString337() + QuoteIdentifier(schema) + StringTable.CachedString5() + QuoteIdentifier(name) + StringTable.CachedString343() + string.Join(StringTable.CachedString344(), members.Select(member => StringTable.CachedString491() + QuoteIdentifier(Convert.ToString(member[0])!) + StringTable.CachedString309() + SqlServerTypeMapper.Native(Convert.ToString(member[1])!, Convert.ToInt32(member[2]), Convert.ToInt32(member[3]), Convert.ToInt32(member[4])) + (Convert.ToBoolean(member[5]) ? StringTable.CachedString340() : StringTable.CachedString339()))) + StringTable.CachedString345();
        }

        /// <summary>
        /// Finds a column default under a long key built by the same packing LoadSnapshot uses when
        /// it fills the dictionary. A cell with no entry gives null.
        /// </summary>
        private static string LookupDefault(Dictionary<long, string> defaultByCell, int table, int column)
        {
            string found;
            // The table id fills the high 32 bits. The column goes in the low 32 bits through a
            // uint cast, so a negative value cannot sign-extend over the table bits. Table 5,
            // column 3 gives 0x0000000500000003.
            if (!defaultByCell.TryGetValue(((long)table << 32) | (uint)column, out found))
            {
                return null!;
            }

            return found;
        }
    }
}
