/*
 * Turns the rows of a SQLite query-plan statement into an ExecutionPlan tree plus a raw text dump.
 * GetAsync runs the prefixed statement on a pool thread and reads id, parent and detail from each
 * row into Step objects. It then hands the list to Build. Build links the nodes by parent id under
 * a synthetic root, and Split separates a known operator word from the rest of each detail.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TalnoTo.Contracts;

namespace TalnoTo.Providers.SQLite
{
	/// <summary>Plan d'exécution SQLite via EXPLAIN QUERY PLAN (arbre reconstitué par les identifiants).
	/// </summary>
	public static class SqlitePlan
	{
		/// <summary>Interrogation asynchrone : une connexion ADO.NET SQLite est synchrone, l'exécution
		/// déplace du côté ThreadPool pour ne pas bloquer l'interface.</summary>
		public static Task<ExecutionPlan> GetAsync(IDbConnection connection, string sql, CancellationToken cancellation)
		{
			// The reader loop is synchronous, so Task.Run moves it off the caller's thread, and
			// passing the token skips the work if it is already canceled. The connection is used
			// as given and is never opened here.
			return Task.Run<ExecutionPlan>(delegate
			{
				cancellation.ThrowIfCancellationRequested();
				List<SqlitePlan.Step> steps = new List<SqlitePlan.Step>();
				// Cancelling while the reader runs calls sqlite3_interrupt on the native handle,
				// which stops the running statement with an error. For other connection types, or
				// when Handle is null, the callback does nothing.
				using (cancellation.Register(() => { if (connection is Microsoft.Data.Sqlite.SqliteConnection { Handle: not null } sqlite) SQLitePCL.raw.sqlite3_interrupt(sqlite.Handle); }))
				using (IDbCommand dbCommand = connection.CreateCommand())
				{
					// Uses the same prefix that SqliteDialect.Plan exposes, and appends sql
					// unchanged.
					dbCommand.CommandText = StringTable.StringResources.GetString10() + sql;
					using (IDataReader dataReader = dbCommand.ExecuteReader())
					{
						while (dataReader.Read())
						{
							// Column 2 is skipped. Values go through Convert with the invariant
							// culture, so integer or text cells both parse.
							steps.Add(new SqlitePlan.Step
							{
								Id = Convert.ToInt64(dataReader.GetValue(0), CultureInfo.InvariantCulture),
								Parent = Convert.ToInt64(dataReader.GetValue(1), CultureInfo.InvariantCulture),
								Detail = Convert.ToString(dataReader.GetValue(3), CultureInfo.InvariantCulture)
							});
						}
					}
				}
				return SqlitePlan.Build(steps);
			}, cancellation);
		}

		/// <summary>Ligne d'EXPLAIN QUERY PLAN (quatre colonnes : id, parent, notused, detail).</summary>
		public sealed class Step
		{
			/// <summary>Identifiant du nœud.</summary>
			public long Id
			{
				get
				{
					return this.m_Id;
				}
				set
				{
					this.m_Id = value;
				}
			}

			/// <summary>Identifiant du nœud parent (0 à la racine).</summary>
			public long Parent
			{
				get
				{
					return this.m_Parent;
				}
				set
				{
					this.m_Parent = value;
				}
			}

			/// <summary>Détail de l'étape.</summary>
			public string Detail
			{
				get
				{
					return this.m_Detail;
				}
				set
				{
					this.m_Detail = value;
				}
			}

			private long m_Id;

			private long m_Parent;

			private string m_Detail;
		}

		/// <summary>Reconstitue l'arbre logique sous un nœud racine créé d'office ; les étapes dont le
		/// parent est 0 ou inconnu y sont rattachées.</summary>
		public static ExecutionPlan Build(IList<SqlitePlan.Step> rows)
		{
			ExecutionPlan executionPlan = new ExecutionPlan
			{
				Engine = StringTable.StringResources.GetString173(),
				RawFormat = StringTable.StringResources.GetString174(),
				RawFileExtension = StringTable.StringResources.GetString175(),
				Note = StringTable.StringResources.GetString176()
			};
			PlanNode root = new PlanNode
			{
				Operator = StringTable.StringResources.GetString177()
			};
			Dictionary<long, PlanNode> nodes = new Dictionary<long, PlanNode>();
			StringBuilder raw = new StringBuilder();
			// A parent is found only if its row came earlier. Example: rows (2,0,A), (5,2,B),
			// (7,3,C) put A under root, B under A, and C under root because no node 3 was seen. A
			// duplicate id replaces the dictionary entry, so later children attach to the newest
			// node.
			foreach (SqlitePlan.Step step in rows)
			{
				PlanNode node = SqlitePlan.Split(step.Detail);
				nodes[step.Id] = node;
				PlanNode parent;
				((step.Parent != 0L && nodes.TryGetValue(step.Parent, out parent)) ? parent : root).Children.Add(node);
				node.Properties.Add(new KeyValuePair<string, string>(StringTable.StringResources.GetString178(), step.Id.ToString(CultureInfo.InvariantCulture)));
				node.Properties.Add(new KeyValuePair<string, string>(StringTable.StringResources.GetString179(), step.Parent.ToString(CultureInfo.InvariantCulture)));
			}
			// Writes one line per row, as id, separator, parent, separator, detail, in input
			// order. The trailing line break is trimmed afterwards, so an empty list gives an
			// empty Raw and a root with no children.
			foreach (SqlitePlan.Step step in rows)
			{
				raw.AppendLine(string.Concat(new string[]
				{
					step.Id.ToString(),
					StringTable.StringResources.GetString180(),
					step.Parent.ToString(),
					StringTable.StringResources.GetString180(),
					step.Detail
				}));
			}
			executionPlan.Root = root;
			executionPlan.Raw = raw.ToString().TrimEnd(new char[]
			{
				'\r',
				'\n'
			});
			return executionPlan;
		}

		/// <summary>Sépare l'opérateur du reste du détail (recherche du plus long opérateur connu par les
		/// primitives qu'EXPLAIN QUERY PLAN émet réellement).</summary>
		private static PlanNode Split(string detail)
		{
			detail = detail ?? string.Empty;
			// Sorting longest first makes the longest matching operator win, and ties keep array
			// order because OrderByDescending is stable. Example: with both 'AB' and 'AB C'
			// listed, 'AB C x' gives operator 'AB C' and detail 'x'. 'ABC' matches neither, since
			// the character after 'AB' is not a space.
			foreach (string candidate in SqlitePlan.Operators.OrderByDescending((string x) => x.Length))
			{
				if (detail.StartsWith(candidate, StringComparison.OrdinalIgnoreCase) && (detail.Length == candidate.Length || detail[candidate.Length] == ' '))
				{
					return new PlanNode
					{
						Operator = candidate,
						Detail = detail.Substring(candidate.Length).Trim()
					};
				}
			}
			// When no operator matches, the whole detail becomes the operator and Detail stays
			// unset; a null detail gives an empty operator.
			return new PlanNode
			{
				Operator = detail
			};
		}

		/// <summary>
		/// Candidate operator words for Split, compared case-insensitively; three entries are
		/// shared with the dialect keyword list.
		/// </summary>
		private static readonly string[] Operators = new string[]
		{
			StringTable.StringResources.GetString181(),
			StringTable.StringResources.GetString182(),
			StringTable.StringResources.GetString183(),
			StringTable.StringResources.GetString184(),
			StringTable.StringResources.GetString185(),
			StringTable.StringResources.GetString186(),
			StringTable.StringResources.GetString187(),
			StringTable.StringResources.GetString188(),
			StringTable.StringResources.GetString189(),
			StringTable.StringResources.GetString190(),
			StringTable.StringResources.GetString191(),
			StringTable.StringResources.GetString192(),
			StringTable.StringResources.GetString142(),
			StringTable.StringResources.GetString55(),
			StringTable.StringResources.GetString83()
		};
	}
}
