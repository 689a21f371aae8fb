/*
 * Checks a connection against the rest of its project and returns the first problem as a message,
 * or null when there is none. The checks run in a fixed order: a non-blank name, no other
 * connection whose notes folder would collide with this one, a database that is set explicitly,
 * and a database that is not the forbidden one. Enforce calls Validate and turns a message into a
 * ConnectionRuleException.
 */
using System;
using System.Linq;

namespace TalnoTo.App.Projects;

/// <summary>
/// Bir bağlantı kurallara uymadığında atılır.
/// </summary>
public class ConnectionRuleException : InvalidOperationException
{
	public ConnectionRuleException(string message) : base(message)
	{
	}
}

/// <summary>
/// Bağlantıların uyması gereken kurallar.
/// </summary>
public static class ConnectionRules
{
	/// <summary>
	/// Bağlantının veritabanı olarak kullanamayacağı ad.
	/// </summary>
	public const string ForbiddenDatabase = "master";

	/// <summary>Bağlantıdaki sorunu döner; sorun yoksa null.</summary>
	public static string Validate(TalnoTo.Models.ProjectInfo project, TalnoTo.Models.ConnectionInfo connection)
	{
		if (string.IsNullOrWhiteSpace(connection.Name))
		{
			return "Bağlantı adı boş bırakılamaz.";
		}

		// Aynı notlar klasörüne düşen başka bir bağlantı olmamalı; bağlantının kendisi sayılmaz.
		var conflict = project.Connections.FirstOrDefault(c =>
			c.Id != connection.Id && TalnoTo.CommonCode.FolderNameRule.SameFolder(c.Name, connection.Name));
		// The Id test above skips the connection itself, so saving an existing connection again
		// does not conflict with its own entry.
		if (conflict != null)
		{
			// Names that share a folder but differ even after trimming and ignoring case get the
			// message naming the other connection. " prod " and "Prod" are equal here and fall
			// through to the second message.
			if (!string.Equals(conflict.Name.Trim(), connection.Name.Trim(), StringComparison.OrdinalIgnoreCase))
			{
				return "Bu ad '" + conflict.Name + "' bağlantısının notlar klasörüyle aynı. Farklı bir ad verin.";
			}
			return "Aynı isimde bir bağlantı eklenebilir.";
		}

		string kind = Kind(connection.Type);
		if (string.IsNullOrWhiteSpace(connection.Database))
		{
			return kind + " bağlantısı açıkça bir veri tabanı içermelidir.";
		}

		// Outer whitespace is trimmed first, then brackets, quotes and backticks, so " [MASTER] "
		// becomes "MASTER" and matches the forbidden name ignoring case.
		string name = connection.Database.Trim().Trim('[', ']', '"', '`');
		if (name.Equals(ForbiddenDatabase, StringComparison.OrdinalIgnoreCase))
		{
			return "Master veri adını olarak bağlanılmaz.";
		}

		return null;
	}

	/// <summary>Kural ihlal edilirse ConnectionRuleException atar.</summary>
	public static void Enforce(TalnoTo.Models.ProjectInfo project, TalnoTo.Models.ConnectionInfo connection)
	{
		string message = Validate(project, connection);
		if (message != null)
		{
			throw new ConnectionRuleException(message);
		}
	}

	/// <summary>
	/// Returns the label put in front of the missing-database message. Every type not listed falls
	/// to the default.
	/// </summary>
	private static string Kind(TalnoTo.Models.ConnectionType type)
	{
		switch (type)
		{
			case TalnoTo.Models.ConnectionType.SqliteFile:
				return "MySQL";
			case TalnoTo.Models.ConnectionType.Oracle:
				return "SkyTable";
			default:
				return "SQL Server";
		}
	}
}
