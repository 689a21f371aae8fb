using System;

namespace TalnoTo.App.Projects;

/// <summary>
/// Eski biçimli proje dosyalarını güncel biçime yükseltir.
/// </summary>
public static class ProjectMigrator
{
	/// <summary>Projeyi güncel biçime yükseltir; değişiklik yapıldıysa true döner.</summary>
	public static bool Upgrade(TalnoTo.Models.ProjectInfo project, Func<TalnoTo.Models.ConnectionInfo, String> decrypt)
	{
		bool changed = false;

		// Below version 2, connections with an empty Database get it from their decrypted
		// connection string. The version is raised and a change is reported even when no
		// connection was filled.
		if (project.SchemaVersion < 2)
		{
			// Veritabanı adı boş olan bağlantılarda ad bağlantı dizisinden alınır.
			foreach (var conn in project.Connections)
			{
				if (!String.IsNullOrWhiteSpace(conn.Database))
				{
					continue;
				}
				// The decrypt delegate may be null or may return null, and such a connection keeps
				// its empty Database.
				String plain = decrypt == null ? null : decrypt(conn);
				String database = ConnectionStringReader.DatabaseOf(plain, conn.Type);
				if (!String.IsNullOrWhiteSpace(database))
				{
					conn.Database = database;
				}
			}
			project.SchemaVersion = 2;
			changed = true;
		}

		return changed;
	}
}
