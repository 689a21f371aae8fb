using System;
using System.Collections.Generic;
using System.Linq;
using App.Strings;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.Modules.QueryExecutor.Autocomplete;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// Données pures des deux éditeurs du Store — alias custom par table et clés étrangères
    /// virtuelles — testables sans interface.
    /// </summary>
    public static class StoreEditors
    {
        /// <summary>Store <i>enregistré</i> pour la connexion. Relayé par l'hôte ; aucun abonné ⇒ sans effet.</summary>
        public static event Action<Guid> Saved;

        public static void RaiseSaved(Guid connectionId)
        {
            // The local copy keeps an unsubscribe between the null check and the call from raising
            // a null reference.
            Action<Guid> h = Saved;
            if (h != null) h(connectionId);
        }

        /// <summary>Clé <c>[schéma.]table</c> par table nommée, triée : le schéma n'est préfixé que pour les noms portés par des tables de schémas différents.</summary>
        public static List<KeyValuePair<string, string>> TableKeys(IEnumerable<DbTable> tables)
        {
            var list = (tables ?? Enumerable.Empty<DbTable>())
                .Where(c => !string.IsNullOrEmpty(c.Name)).ToList();
            // Only names found in more than one schema, ignoring case, get the schema prefix.
            // Users in dbo and hr gives two prefixed keys, while Orders in one schema stays bare.
            // A table with an empty schema also stays bare.
            var bare = new HashSet<string>(
                list.GroupBy(c => c.Name, StringComparer.OrdinalIgnoreCase)
                    .Where(g => g.Select(c => c.Schema ?? string.Empty).Distinct(StringComparer.OrdinalIgnoreCase).Count() > 1)
                    .Select(g => g.Key), StringComparer.OrdinalIgnoreCase);
            return list.Select(c => new KeyValuePair<string, string>(
                    bare.Contains(c.Name) && !string.IsNullOrEmpty(c.Schema) ? c.Schema + StringTable.Text146() + c.Name : c.Name, c.Name))
                .OrderBy(c => c.Key, StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>Une ligne par table du modèle, plus les entrées sauvegardées absentes du modèle ; le tout trié par table — jamais de config silencieusement effacée.</summary>
        public static List<AliasRow> BuildAliasRows(AliasMap map, IEnumerable<DbTable> tables)
        {
            string stored;
            var rows = new List<AliasRow>();
            var done = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, string> kv in TableKeys(tables))
            {
                // The same key can come back twice, for example two tables of one name in one
                // schema.
                if (!done.Add(kv.Key)) continue; // deux objets de même clé → une seule ligne
                // On a miss, stored is null, so Custom becomes empty. map and map.Entries must not
                // be null.
                map.Entries.TryGetValue(kv.Key, out stored);
                rows.Add(new AliasRow
                {
                    Table = kv.Key,
                    Generated = Generated(kv.Key),
                    Custom = stored ?? string.Empty
                });
            }
            // Saved entries whose table left the model still get a row, so saving the grid keeps
            // them.
            foreach (KeyValuePair<string, string> kv in map.Entries.OrderBy(c => c.Key, StringComparer.OrdinalIgnoreCase))
            {
                if (!done.Add(kv.Key)) continue;
                rows.Add(new AliasRow { Table = kv.Key, Generated = Generated(kv.Key), Custom = kv.Value });
            }
            // The final sort merges model rows and orphan rows into one order.
            return rows.OrderBy(c => c.Table, StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>Le suggéré pour une clé : le suggesteur reçoit le nom sans schéma.</summary>
        public static string Generated(string tableKey)
        {
            string bare = tableKey ?? string.Empty;
            // Only the part after the last dot reaches the suggester, so "a.b.c" gives "c".
            int dot = bare.LastIndexOf('.');
            if (dot >= 0) bare = bare.Substring(dot + 1);
            return AliasSuggester.Suggest(null, bare, null, null);
        }

        /// <summary>La grille → la correspondance persistée : entrées réduites aux vraies surcharges (une case vide ou égale au suggéré ⇒ rien à sauvegarder).</summary>
        public static AliasMap ToAliasMap(IEnumerable<AliasRow> rows)
        {
            var map = new AliasMap();
            foreach (AliasRow row in rows)
            {
                string custom = (row.Custom ?? string.Empty).Trim();
                // The comparison ignores case, so a custom alias that differs from the suggestion
                // only in case is not saved.
                if (custom.Length != 0 && !string.Equals(custom, row.Generated, StringComparison.OrdinalIgnoreCase))
                    map.Set(row.Table, custom);
            }
            return map;
        }

        /// <summary>Problème d'un alias saisi à la main (commence par une lettre ou « _ », puis lettres, chiffres et « _ », 30 caractères au plus), null = aucun.</summary>
        public static string AliasProblem(string alias)
        {
            // A blank value is not a problem, because blank means the suggested alias is kept.
            if (string.IsNullOrWhiteSpace(alias)) return null;
            string value = alias.Trim();
            // After the blank check the trimmed value has at least one character, so index 0
            // exists.
            if (!char.IsLetter(value[0]) && value[0] != '_')
                return StringTable.Text140();
            if (!value.All(c => char.IsLetterOrDigit(c) || c == '_'))
                return StringTable.Text141();
            // The checks run in order. A 31-character value with a bad character reports the
            // character problem, not the length.
            if (value.Length > 30)
                return StringTable.Text142();
            return null;
        }

        // ---- clés étrangères virtuelles ----------------------------------------

        /// <summary>Colonnes de la table nommée par sa clé <c>[schéma.]table</c> ; sans schéma, celles de la première
        /// table portant ce nom.</summary>
        public static List<string> ColumnsOf(IEnumerable<DbTable> tables, string tableKey)
        {
            if (tables == null || string.IsNullOrWhiteSpace(tableKey)) return new List<string>();
            string key = tableKey.Trim(), schema = null, name = key;
            int dot = key.LastIndexOf('.');
            // The split is at the last dot, so "db.dbo.T" gives schema "db.dbo". A leading dot
            // gives no schema and keeps the whole key as the name.
            if (dot > 0) { schema = key.Substring(0, dot); name = key.Substring(dot + 1); }
            // Without a schema, the first match in enumeration order wins.
            DbTable table = tables.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)
                && (schema == null || string.Equals(c.Schema, schema, StringComparison.OrdinalIgnoreCase)));
            return table == null
                ? new List<string>()
                : table.Columns.Select(c => c.Name).Where(c => !string.IsNullOrEmpty(c)).ToList();
        }

        /// <summary>La liste colonnes d'une cellule : séparateurs <c>,</c> et <c>;</c>, espaces retirés.</summary>
        public static List<string> SplitColumns(string text)
        {
            return (text ?? string.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(c => c.Trim()).Where(c => c.Length > 0).ToList();
        }

        /// <summary>Problème d'une ligne saisie à la main, null = aucun : tables
        /// obligatoires, listes non vides de longueur égale, et pas de doublon (mêmes tables, mêmes colonnes) parmi les entrées
        /// existantes.</summary>
        public static string LinkProblem(string fromTable, string fromColumns, string toTable, string toColumns,
            IEnumerable<VirtualForeignKey> existing)
        {
            if (string.IsNullOrWhiteSpace(fromTable)) return StringTable.Text143();
            if (string.IsNullOrWhiteSpace(toTable)) return StringTable.Text144();
            var fromCols = SplitColumns(fromColumns);
            var toCols = SplitColumns(toColumns);
            // Only the source list is checked for emptiness; the equal-count test then rules out
            // an empty target list.
            if (fromCols.Count == 0) return StringTable.Text145() + fromTable.Trim() + StringTable.Text146();
            if (fromCols.Count != toCols.Count)
                return StringTable.Text147() + fromCols.Count + StringTable.Text148() + toCols.Count + StringTable.Text149();
            foreach (VirtualForeignKey kept in existing ?? Enumerable.Empty<VirtualForeignKey>())
            {
                // Table names are trimmed before comparing, and column order matters. "a,b" and
                // "b,a" are not duplicates.
                if (string.Equals(kept.FromTable, fromTable.Trim(), StringComparison.OrdinalIgnoreCase)
                    && string.Equals(kept.ToTable, toTable.Trim(), StringComparison.OrdinalIgnoreCase)
                    && kept.FromColumns.SequenceEqual(fromCols, StringComparer.OrdinalIgnoreCase)
                    && kept.ToColumns.SequenceEqual(toCols, StringComparer.OrdinalIgnoreCase))
                    return StringTable.Text150();
            }
            return null;
        }

        /// <summary>Connexions de tous les projets, triées par projet puis par nom, la connexion active épinglée en tête.</summary>
        public static List<ConnectionRef> Connections(IProjectsService projects)
        {
            ConnectionRef active = projects == null ? null : projects.ActiveConnection;
            var list = (projects == null ? new List<ConnectionRef>() : projects.GetConnections())
                .OrderBy(c => c.ProjectName, StringComparer.OrdinalIgnoreCase)
                .ThenBy(c => c.ConnectionName, StringComparer.OrdinalIgnoreCase).ToList();
            if (active != null)
            {
                // Index 0 is already in place. An active connection missing from the list (-1)
                // leaves the order unchanged.
                int index = list.FindIndex(c => c.ConnectionId == active.ConnectionId);
                if (index > 0) { ConnectionRef pinned = list[index]; list.RemoveAt(index); list.Insert(0, pinned); }
            }
            return list;
        }

        /// <summary>Libellé d'une connexion : le projet en tête, puis le nom de la connexion.</summary>
        public static string Label(ConnectionRef connection)
        {
            // connection must not be null.
            return connection.ProjectName + StringTable.Text151() + connection.ConnectionName;
        }
    }
}
