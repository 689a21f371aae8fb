using System;
using System.Linq;

namespace TalnoTo.App.Projects;

/// <summary>Proje ve bağlantı notlarını tek tek .ezcode dosyaları olarak okur ve yazar.</summary>
public class NoteStore
{
	/// <summary>Proje kökündeki notlar klasörü.</summary>
	public const string NotesFolderName = "Notes";
	/// <summary>Not dosyasının biçim sürümü.</summary>
	public const int SchemaVersion = 1;
	public const string MigratedFolderName = "notes.migrated";
	/// <summary>
	/// Exactly 32 lowercase hex characters, the Guid "N" form that Save generates. An id that
	/// passes cannot contain path separators, so it always stays inside the folder it is combined
	/// with.
	/// </summary>
	private static readonly System.Text.RegularExpressions.Regex NoteIdPattern = new System.Text.RegularExpressions.Regex(@"^[0-9a-f]{32}$", System.Text.RegularExpressions.RegexOptions.Compiled);

	// Dosya biçimi.
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	private sealed class NoteFile
	{
		public string Id { get; set; }
		public string Title { get; set; }
		public TalnoTo.Models.NoteType Type { get; set; }
		public string Text { get; set; }
		public System.DateTime Created { get; set; }
		public System.DateTime Modified { get; set; }
		public int SchemaVersion { get; set; } = NoteStore.SchemaVersion;
	}

	/// <summary>Projenin notlar kök klasörü.</summary>
	public string NotesRoot(TalnoTo.Models.ProjectInfo project)
	{
		return System.IO.Path.Combine(project.FolderPath, NotesFolderName);
	}

	/// <summary>Bir bağlantının notlar klasörü.</summary>
	public string ConnectionFolder(TalnoTo.Models.ProjectInfo project, string connectionName)
	{
		return System.IO.Path.Combine(NotesRoot(project), TalnoTo.CommonCode.FolderNameRule.Sanitize(connectionName));
	}

	/// <summary>Bir sahibin notlar klasörü. Projede bulunmayan bir bağlantı için null döner.</summary>
	public string FolderOf(TalnoTo.Models.ProjectInfo project, TalnoTo.Models.NoteOwner owner)
	{
		if (owner.IsProject)
		{
			return NotesRoot(project);
		}
		// For an owner that is not the project, ConnectionId must have a value, because .Value
		// throws otherwise.
		var conn = project.Connections.FirstOrDefault(c => c.Id == owner.ConnectionId.Value);
		return conn == null ? null : ConnectionFolder(project, conn.Name);
	}

	/// <summary>Klasördeki notları okur; klasör yoksa boş liste döner.</summary>
	public System.Collections.Generic.List<TalnoTo.Models.Note> List(string folder)
	{
		var result = new System.Collections.Generic.List<TalnoTo.Models.Note>();
		if (!System.IO.Directory.Exists(folder))
		{
			return result;
		}

		foreach (string path in System.IO.Directory.GetFiles(folder, "*.ezcode"))
		{
			try
			{
				NoteFile f = TalnoTo.CommonCode.JsonFile.Read<NoteFile>(path);
				// Files with a missing or malformed id are skipped silently. Otherwise a note
				// could appear in the list that Delete would then refuse.
				if (f == null || string.IsNullOrEmpty(f.Id) || !NoteIdPattern.IsMatch(f.Id))
				{
					continue;
				}
				result.Add(new TalnoTo.Models.Note
				{
					Id = f.Id, Title = f.Title ?? string.Empty, Type = f.Type,
					Text = f.Text ?? string.Empty, Created = f.Created, Modified = f.Modified,
				});
			}
			catch (System.Exception ex)
			{
				// One unreadable file is logged and skipped so it does not fail the whole listing.
				AppLog.Warn("NoteStore", "Okunmayan not: " + System.IO.Path.GetFileName(path) + " (" + ex.Message);
			}
		}
		// Sıra deterministik kalır: oluşturulma tarihi eşitse kimliğe göre sıralanır.
		return result.OrderBy(n => n.Created).ThenBy(n => n.Id, System.StringComparer.Ordinal).ToList();
	}

	/// <summary>
	/// Notu kaydeder. Kimliği olmayan nota yeni bir kimlik verilir. Dosya zaten varsa
	/// oluşturulma tarihi ondan korunur.
	/// </summary>
	public TalnoTo.Models.Note Save(string folder, TalnoTo.Models.Note note)
	{
		if (note == null)
		{
			throw new System.ArgumentNullException(nameof(note));
		}
		// The id is checked before it becomes part of a file path. An empty id is allowed and
		// means a new note.
		if (!string.IsNullOrEmpty(note.Id) && !NoteIdPattern.IsMatch(note.Id))
		{
			throw new System.ArgumentException("Geçersiz not kimliği.", nameof(note));
		}

		// Created and Modified are stored in local time.
		System.DateTime now = System.DateTime.Now;
		string id = string.IsNullOrEmpty(note.Id) ? System.Guid.NewGuid().ToString("N") : note.Id;
		string path = System.IO.Path.Combine(folder, id + ".ezcode");
		System.DateTime created = now;

		// When the file already exists, its stored creation date wins and note.Created is ignored.
		// If the file cannot be read, note.Created is used, or now when it is unset.
		if (System.IO.File.Exists(path))
		{
			try
			{
				created = TalnoTo.CommonCode.JsonFile.Read<NoteFile>(path).Created;
			}
			catch (System.Exception)
			{
				created = note.Created == default ? now : note.Created;
			}
		}
		else if (note.Created != default)
		{
			created = note.Created;
		}

		// The folder is created only at write time, so a connection with no notes yet has no
		// folder.
		System.IO.Directory.CreateDirectory(folder);
		TalnoTo.CommonCode.JsonFile.Write(path, new NoteFile
		{
			Id = id,
			Title = note.Title,
			Type = note.Type,
			Text = note.Text,
			Created = created,
			Modified = now,
		});

		// Callers should keep this copy, because it carries the final id and timestamps and the
		// input note is not updated.
		return new TalnoTo.Models.Note
		{
			Id = id, Title = note.Title, Type = note.Type, Text = note.Text,
			Created = created, Modified = now,
		};
	}

	/// <summary>Notu siler. Böyle bir not yoksa false döner.</summary>
	public bool Delete(string folder, string noteId)
	{
		// Kimlik biçimi doğrulanır; klasör dışına yol yazılamaz.
		if (string.IsNullOrEmpty(noteId) || !NoteIdPattern.IsMatch(noteId))
		{
			return false;
		}
		string path = System.IO.Path.Combine(folder, noteId + ".ezcode");
		if (!System.IO.File.Exists(path))
		{
			return false;
		}
		System.IO.File.Delete(path);
		return true;
	}

	/// <summary>Klasördeki not sayısı.</summary>
	public int Count(string folder)
	{
		if (!System.IO.Directory.Exists(folder))
		{
			return 0;
		}
		// This counts by extension only. Unlike List, it also counts unreadable or malformed
		// files.
		return System.IO.Directory.GetFiles(folder, "*.ezcode").Length;
	}

	/// <summary>Bağlantı adı değiştirildiğinde notlar klasörünü taşır.</summary>
	public void RenameConnectionFolder(TalnoTo.Models.ProjectInfo project, string oldName, string newName)
	{
		string from = ConnectionFolder(project, oldName);
		string to = ConnectionFolder(project, newName);
		// There is nothing to do when the source folder is missing or the paths are identical.
		if (!System.IO.Directory.Exists(from) || from == to)
		{
			return;
		}

		if (from.Equals(to, System.StringComparison.OrdinalIgnoreCase))
		{
			// Yalnız büyük/küçük harf değişiyorsa geçici bir ad üzerinden iki adımda taşınır.
			string twoStep = from + ".rename-" + System.Guid.NewGuid().ToString("N");
			// The temporary name is a sibling of the source folder, so both moves stay in the same
			// parent directory.
			System.IO.Directory.Move(from, twoStep);
			System.IO.Directory.Move(twoStep, to);
			return;
		}

		if (!System.IO.Directory.Exists(to))
		{
			System.IO.Directory.Move(from, to);
			return;
		}

		// Hedef klasör zaten varsa dosyalar tek tek içine taşınır.
		foreach (string path in System.IO.Directory.GetFiles(from))
		{
			// The file name is kept when possible, so note ids inside the files still match their
			// names.
			string target = System.IO.Path.Combine(to, System.IO.Path.GetFileName(path));
			if (System.IO.File.Exists(target))
			{
				// Çakışan dosya benzersiz bir adla taşınır; kaybedilmez.
				target = System.IO.Path.Combine(to, System.Guid.NewGuid().ToString("N") + System.IO.Path.GetExtension(path));
			}
			System.IO.File.Move(path, target);
		}
		// The old folder is removed only if it is empty. GetFiles does not move subfolders, so any
		// subfolder keeps the old folder in place.
		if (System.IO.Directory.GetFileSystemEntries(from).Length == 0)
		{
			System.IO.Directory.Delete(from);
		}
	}

	/// <summary>Bağlantının notu var mı?</summary>
	public bool HasConnectionNotes(TalnoTo.Models.ProjectInfo project, string connectionName)
	{
		return Count(ConnectionFolder(project, connectionName)) > 0;
	}

	/// <summary>Bağlantının notlar klasörünü siler.</summary>
	public void DeleteConnectionFolder(TalnoTo.Models.ProjectInfo project, string connectionName)
	{
		string folder = ConnectionFolder(project, connectionName);
		if (System.IO.Directory.Exists(folder))
		{
			// This is a recursive delete that removes everything in the folder, not only .ezcode
			// files.
			System.IO.Directory.Delete(folder, true);
		}
	}

	/// <summary>
	/// Kök klasördeki, adı bir kimlik olan eski not dosyalarını yeni düzene taşır.
	/// Eski dosyalar göç klasörüne taşınır. Taşınan not sayısını döner.
	/// </summary>
	public int MigrateLegacyNotes(TalnoTo.Models.ProjectInfo project)
	{
		string root = NotesRoot(project);
		if (!System.IO.Directory.Exists(root))
		{
			return 0;
		}

		// Only .txt files whose base name parses as a Guid are legacy notes. Other .txt files in
		// the root are left alone.
		string[] legacy = System.IO.Directory.GetFiles(root, "*.txt")
			.Where(p => Guid.TryParse(System.IO.Path.GetFileNameWithoutExtension(p), out _))
			.ToArray();
		if (legacy.Length == 0)
		{
			return 0;
		}

		int migrated = 0;
		string migratedRoot = System.IO.Path.Combine(project.FolderPath, MigratedFolderName);
		// The migrated folder sits at the project root beside Notes, so moved files are never
		// scanned again as notes.
		System.IO.Directory.CreateDirectory(migratedRoot);

		foreach (string path in legacy)
		{
			var id = Guid.Parse(System.IO.Path.GetFileNameWithoutExtension(path));

			string folder = null;
			// A file named after the project id goes to the root, and one named after a connection
			// id goes to that connection's folder. Any other id leaves folder null, so nothing is
			// saved, but the file is still moved away.
			if (id == project.Id)
			{
				folder = root;
			}
			else
			{
				var conn = project.Connections.FirstOrDefault(c => c.Id == id);
				if (conn != null)
				{
					folder = ConnectionFolder(project, conn.Name);
				}
			}

			string text = System.IO.File.ReadAllText(path);
			// Blank files produce no note and are not counted, yet they are still moved to the
			// migrated folder.
			if (folder != null && !string.IsNullOrWhiteSpace(text))
			{
				// Save assigns a fresh id, and the legacy file's creation time becomes the note's
				// Created.
				Save(folder, new TalnoTo.Models.Note
				{
					Title = "Taşınan Not",
					Type = TalnoTo.Models.NoteType.Sql,
					Text = text,
					Created = System.IO.File.GetCreationTime(path),
				});
				migrated++;
			}

			string trash = System.IO.Path.Combine(migratedRoot, System.IO.Path.GetFileName(path));
			// File.Move does not overwrite, so an earlier file with the same name in the migrated
			// folder is deleted first.
			if (System.IO.File.Exists(trash))
			{
				System.IO.File.Delete(trash);
			}
			System.IO.File.Move(path, trash);
		}
		return migrated;
	}
}
