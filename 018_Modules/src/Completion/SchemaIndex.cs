/*
 * Builds a lookup of tables, views, routines and schema names for one snapshot. ForSnapshot hands
 * out one index per snapshot instance, built on first request and cached weakly, so later edits to
 * that same snapshot are not reflected. Resolve turns the parts of a dotted name into candidate
 * objects, narrowing by an explicit schema part or preferring a target schema. GetColumns then
 * reads the columns of whichever object is chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Models = TalnoTo.Models;

namespace Completion;

internal sealed class SchemaIndex
{
	/// <summary>
	/// A null snapshot gets the shared Empty index. ConditionalWeakTable keys by reference, so two
	/// distinct snapshots get separate indexes, and an entry lasts only as long as its snapshot.
	/// </summary>
	public static SchemaIndex ForSnapshot(Models.DatabaseSnapshot snapshot)
	{
		if(snapshot == null)
		{
			return Empty;
		}
		
		return cache.GetValue(snapshot, created => new SchemaIndex(created));
	}

	public readonly List<Models.DbObject> Objects = new List<Models.DbObject>();

	public readonly List<Models.DbRoutine> Routines = new List<Models.DbRoutine>();

	public readonly List<string> Schemas = new List<string>();

	/// <summary>
	/// A case-insensitive map from a name to its objects. It holds a list because one name can
	/// occur in several schemas. Only tables and views are added, never routines.
	/// </summary>
	private readonly Dictionary<string, List<Models.DbObject>> byName = new Dictionary<string, List<Models.DbObject>>(StringComparer.OrdinalIgnoreCase);

	private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Models.DatabaseSnapshot, SchemaIndex> cache = new();

	/// <summary>
	/// Shared result for null snapshots; it is never stored in the cache.
	/// </summary>
	public static readonly SchemaIndex Empty = new SchemaIndex(new Models.DatabaseSnapshot());

	private SchemaIndex(Models.DatabaseSnapshot snapshot)
	{
		foreach(var table in snapshot.Tables)
		{
			AddObject(table);
		}
		foreach(var view in snapshot.Views)
		{
			AddObject(view);
		}
		Routines.AddRange(snapshot.Routines);
		// Schemas keeps first-seen order, with explicitly listed schemas first and then any schema
		// named only by an object or routine. Names that differ only in case, and empty names, are
		// skipped.
		var seenSchemas = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		foreach(var schema in snapshot.Schemas)
		{
			if(!string.IsNullOrEmpty(schema.Name) && seenSchemas.Add(schema.Name))
			{
				Schemas.Add(schema.Name);
			}
		}
		foreach(var dbObject in Objects.Concat(Routines))
		{
			if(!string.IsNullOrEmpty(dbObject.Schema) && seenSchemas.Add(dbObject.Schema))
			{
				Schemas.Add(dbObject.Schema);
			}
		}
	}

	private void AddObject(Models.DbObject dbObject)
	{
		Objects.Add(dbObject);
		// A null name is stored under the empty-string key, because Dictionary keys cannot be
		// null.
		if(!byName.TryGetValue(dbObject.Name ?? string.Empty, out var value))
		{
			byName[dbObject.Name ?? string.Empty] = (value = new List<Models.DbObject>());
		}
		value.Add(dbObject);
	}

	public IReadOnlyList<Models.DbObject> Resolve(IReadOnlyList<string> parts, string targetSchema, IReadOnlyList<Models.DbObject> extraObjects = null)
	{
		if(parts == null || parts.Count == 0)
		{
			return Array.Empty<Models.DbObject>();
		}
		// Only the last two parts matter: for example, sales, orders looks up orders and keeps the
		// candidates whose schema is sales, and any earlier part is ignored.
		var name = parts[parts.Count - 1];
		string prefixSchema = parts.Count >= 2 ? parts[parts.Count - 2] : null;
		var query =Enumerable.Empty<Models.DbObject>();
		if(byName.TryGetValue(name, out var value))
		{
			query = value;
		}
		if(extraObjects != null)
		{
			// Extra objects bypass byName, so they are matched by name here; they come after the
			// indexed matches.
			query = query.Concat(extraObjects.Where(MatchesName));
		}
		var list = query.Where(MatchesPrefixSchema).ToList();
		// Example: orders alone, matching dbo.orders and sales.orders with targetSchema dbo,
		// returns only dbo.orders. If neither match were in dbo, both would be returned rather
		// than none.
		if(prefixSchema == null && list.Count > 1 && targetSchema != null)
		{
			var inTargetSchema = list.Where(MatchesTargetSchema).ToList();
			if(inTargetSchema.Count > 0)
			{
				return inTargetSchema;
			}
		}
		return list;

		bool MatchesName(Models.DbObject candidate)
		{
			return string.Equals(candidate.Name, name, StringComparison.OrdinalIgnoreCase);
		}

		bool MatchesPrefixSchema(Models.DbObject candidate)
		{
			if(prefixSchema == null)
			{
				return true;
			}
			return string.Equals(candidate.Schema, prefixSchema, StringComparison.OrdinalIgnoreCase);
		}

		bool MatchesTargetSchema(Models.DbObject candidate)
		{
			return string.Equals(candidate.Schema, targetSchema, StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>
	/// A routine also counts as an object here and returns its result columns; any other object
	/// type yields an empty list.
	/// </summary>
	public static IReadOnlyList<Models.DbColumn> GetColumns(Models.DbObject dbObject)
	{
		if(dbObject is Models.DbTable dbTable)
		{
			return dbTable.Columns;
		}
		if(dbObject is Models.DbView dbView)
		{
			return dbView.Columns;
		}
		if(dbObject is Models.DbRoutine dbRoutine)
		{
			return dbRoutine.ResultColumns;
		}
		return Array.Empty<Models.DbColumn>();
	}
}
