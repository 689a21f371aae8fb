/*
 * Pulls the server and database names out of a plain connection string using
 * DbConnectionStringBuilder. Empty input, absent keys and strings the builder rejects with
 * ArgumentException all give null. ServerOf tries several alias keys and passes Oracle values
 * through Compose. DatabaseOf handles file, catalog and Oracle cases separately. ProjectMigrator
 * uses DatabaseOf to fill in database names that are blank.
 */
using System;
using System.Data.Common;

namespace TalnoTo.App.Projects;

/// <summary>
/// Bağlantı dizisinden sunucu ve veritabanı adlarını okur.
/// </summary>
public static class ConnectionStringReader
{
	/// <summary>Bağlantı dizisindeki sunucu adı; bulunamazsa null.</summary>
	public static string ServerOf(string plain, TalnoTo.Models.ConnectionType type)
	{
		if (string.IsNullOrEmpty(plain))
		{
			return null;
		}

		try
		{
			var builder = new DbConnectionStringBuilder { ConnectionString = plain };
			object value;
			// Keys are tried in this order and the first with a non-empty value wins, so Data
			// Source takes priority over Server when both are present.
			foreach (string key in new[] { "Data Source", "Server", "User Data-Source", "Host", "Address", "Addr" })
			{
				if (!builder.TryGetValue(key, out value))
				{
					continue;
				}
				string server = Convert.ToString(value);
				if (server.Length == 0)
				{
					continue;
				}

				if (type == TalnoTo.Models.ConnectionType.Oracle)
				{
					server = Compose(server);
				}

				// For any type other than these three, a non-empty Network Address is appended
				// after a comma. "Server=db1;Network Address=5000" gives "db1,5000".
				if (type != TalnoTo.Models.ConnectionType.SqliteFile && type != TalnoTo.Models.ConnectionType.SqlServer
					&& type != TalnoTo.Models.ConnectionType.Oracle)
				{
					if (builder.TryGetValue("Network Address", out value))
					{
						string port = Convert.ToString(value);
						if (port.Length > 0)
						{
							server = server + "," + port;
						}
					}
				}
				return server;
			}
		}
		catch (ArgumentException)
		{
		}
		// Also reached when none of the keys is present or all of them are empty.
		return null;
	}

	/// <summary>
	/// Bağlantı dizisindeki veritabanı adı; bulunamazsa null.
	/// </summary>
	public static string DatabaseOf(string plain, TalnoTo.Models.ConnectionType type)
	{
		if (string.IsNullOrEmpty(plain))
		{
			return null;
		}

		try
		{
			var builder = new DbConnectionStringBuilder { ConnectionString = plain };
			object value;

			// Only Data Source is read here, and only its file name is kept. "C:\data\app.db"
			// gives "app.db". Without Data Source the result is null, and the other keys are not
			// tried.
			if (type == TalnoTo.Models.ConnectionType.SqliteFile)
			{
				// Dosya tabanlı bağlantıda yalnız dosya adı tutulur.
				return builder.TryGetValue("Data Source", out value) ? System.IO.Path.GetFileName(Convert.ToString(value)) : null;
			}

			foreach (string key in new[] { "Initial Catalog", "Database" })
			{
				if (builder.TryGetValue(key, out value) && Convert.ToString(value).Length > 0)
				{
					return Convert.ToString(value);
				}
			}

			// When there is no catalog key, Oracle falls back to the whole Data Source value.
			if (type == TalnoTo.Models.ConnectionType.Oracle && builder.TryGetValue("Data Source", out value))
			{
				return Convert.ToString(value);
			}
		}
		catch (ArgumentException)
		{
		}
		return null;
	}

	// Oracle bağlantı tanımından sunucu ve portu çıkarır.
	private static string Compose(string plain)
	{
		// Looks for an ADDRESS entry with TCP or TCPS and then HOST and PORT in that order.
		// "(ADDRESS=(PROTOCOL=TCP)(HOST=db1)(PORT=1521))" gives "db1,1521".
		System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(
			plain, @"\(ADDRESS\s*=.*?PROTOCOL\s*=\s*TCPS?\b.*?HOST\s*=\s*(?<host>[^)\s]+).*?PORT\s*=\s*(?<port>\d+)",
			System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
		if (match.Success)
		{
			return match.Groups["host"].Value + "," + match.Groups["port"].Value;
		}

		// Next tries a host written after "//". "//db1:1521/svc" gives "db1", and the port is
		// dropped.
		match = System.Text.RegularExpressions.Regex.Match(plain, @"//(?<host>[^:/@?]+)(:(?<port>\d+))?");
		if (!match.Success)
		{
			// Any other value, such as a bare alias, is returned unchanged.
			return plain;
		}
		return match.Groups["host"].Value;
	}
}
