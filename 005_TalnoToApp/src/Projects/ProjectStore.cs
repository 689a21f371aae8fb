using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace TalnoTo.App.Projects;

/// <summary>
/// Proje klasörünü okur ve yazar: proje dosyası, simge ve notlar klasörü.
/// Bağlantı dizileri proje dosyasında SecretProtector ile şifreli tutulur.
/// </summary>
public class ProjectStore
{
	public const string ProjectFileName = "project.json";
	public const string IconFileName = "icon.png";
	public const string NotesFolderName = "Notes";
	public const int IconSize = 128;

	/// <summary>Klasörde proje dosyası var mı?</summary>
	public bool IsProjectFolder(string folder)
	{
		return !string.IsNullOrEmpty(folder) && File.Exists(Path.Combine(folder, ProjectFileName));
	}

	public TalnoTo.Models.ProjectInfo Load(string folder)
	{
		bool ignored;
		// This overload discards the upgraded flag, so the caller cannot tell whether the upgraded
		// project still needs saving.
		return Load(folder, out ignored);
	}

	/// <summary>
	/// Proje dosyasını okur ve gerekirse güncel biçime yükseltir.
	/// Dosya boşsa veya daha yeni bir biçimdeyse exception atar.
	/// </summary>
	public TalnoTo.Models.ProjectInfo Load(string folder, out bool upgraded)
	{
		TalnoTo.Models.ProjectInfo project = TalnoTo.CommonCode.JsonFile.Read<TalnoTo.Models.ProjectInfo>(Path.Combine(folder, ProjectFileName));
		if (project == null)
		{
			throw new InvalidDataException("Proje dosyası boş.");
		}
		// Only versions up to 2 are accepted, the version Save writes and Upgrade produces.
		if (project.SchemaVersion > 2)
		{
			throw new InvalidDataException("Bu proje daha yeni bir sorgulama tarafından oluşturuldu (biçim " + project.SchemaVersion + "). Daha yeni bir sorgulamanın sucee arastırılmamaktadır.");
		}
		if (project.Connections == null)
		{
			project.Connections = new List<TalnoTo.Models.ConnectionInfo>();
		}
		// FolderPath always comes from the folder actually opened, so a moved project folder still
		// resolves its icon and notes.
		project.FolderPath = folder;

		// The upgrade happens in memory only, and nothing is written here.
		upgraded = ProjectMigrator.Upgrade(project, DecryptedConnectionString);
		return project;
	}

	/// <summary>Projeyi klasörüne yazar.</summary>
	public void Save(TalnoTo.Models.ProjectInfo project)
	{
		if (string.IsNullOrEmpty(project.FolderPath))
		{
			throw new InvalidOperationException("Proje klasörü bilinmiyor.");
		}

		Directory.CreateDirectory(project.FolderPath);
		// Every save stamps the current version regardless of what was loaded.
		project.SchemaVersion = 2;
		TalnoTo.CommonCode.JsonFile.Write(Path.Combine(project.FolderPath, ProjectFileName), project);
	}

	/// <summary>Bir bağlantının bağlantı dizisini şifreler.</summary>
	public void SetConnectionString(TalnoTo.Models.ConnectionInfo connection, string plainConnectionString)
	{
		connection.EncryptedConnectionString = TalnoTo.CommonCode.SecretProtector.Protect(plainConnectionString);
	}

	/// <summary>Bir bağlantının bağlantı dizisini çözer; çözülemezse false döner.</summary>
	public bool TryGetConnectionString(TalnoTo.Models.ConnectionInfo connection, out string plainConnectionString)
	{
		return TalnoTo.CommonCode.SecretProtector.TryUnprotect(connection.EncryptedConnectionString, out plainConnectionString);
	}

	/// <summary>Projeye özel bir simge atar; simge proje klasörüne PNG olarak kaydedilir.</summary>
	public void SetIcon(TalnoTo.Models.ProjectInfo project, string sourceImagePath)
	{
		Directory.CreateDirectory(project.FolderPath);
		using (Image source = LoadImage(sourceImagePath))
		using (var icon = new Bitmap(IconSize, IconSize, PixelFormat.Format32bppArgb))
		using (Graphics g = Graphics.FromImage(icon))
		{
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.SmoothingMode = SmoothingMode.HighQuality;
			g.Clear(Color.Transparent);

			// Resim oranı korunarak ortalanır.
			float ratio = Math.Min((float)IconSize / source.Width, (float)IconSize / source.Height);
			// For example, a 256x128 source gives ratio = min(0.5, 1) = 0.5 and is drawn at 128x64
			// at (0, 32).
			float width = source.Width * ratio;
			float height = source.Height * ratio;
			g.DrawImage(source, (IconSize - width) / 2f, (IconSize - height) / 2f, width, height);

			// The icon is always written under the fixed name, which replaces any earlier icon.
			icon.Save(Path.Combine(project.FolderPath, IconFileName), ImageFormat.Png);
		}
		project.IconFile = IconFileName;
	}

	/// <summary>Projenin simgesini kaldırır; varsa dosyayı siler.</summary>
	public void ClearIcon(TalnoTo.Models.ProjectInfo project)
	{
		if (!string.IsNullOrEmpty(project.IconFile))
		{
			string path = Path.Combine(project.FolderPath, project.IconFile);
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}
		// IconFile is cleared even when no file was found to delete.
		project.IconFile = null;
	}

	/// <summary>Projenin simgesini yükler; simge yoksa null döner.</summary>
	public Image LoadIcon(TalnoTo.Models.ProjectInfo project)
	{
		if (string.IsNullOrEmpty(project.IconFile) || string.IsNullOrEmpty(project.FolderPath))
		{
			return null;
		}
		string path = Path.Combine(project.FolderPath, project.IconFile);
		if (!File.Exists(path))
		{
			return null;
		}
		return LoadImage(path);
	}

	/// <summary>
	/// Resim dosyasını belleğe okuyarak yükler; böylece dosya kilitli kalmaz.
	/// </summary>
	private static Image LoadImage(string path)
	{
		byte[] bytes = File.ReadAllBytes(path);
		// Image.FromStream needs its stream open for the image's lifetime. Copying into a new
		// Bitmap lets both the stream and the file be released.
		using (var stream = new MemoryStream(bytes))
		using (Image loaded = Image.FromStream(stream))
		{
			return new Bitmap(loaded);
		}
	}

	private string DecryptedConnectionString(TalnoTo.Models.ConnectionInfo connection)
	{
		string plain;
		// A failed decryption becomes null, so Upgrade leaves that connection's Database empty.
		return TryGetConnectionString(connection, out plain) ? plain : null;
	}
}
