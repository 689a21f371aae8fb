using System;
using System.IO;

namespace TalnoTo.App.Reporting
{
    /// <summary>Stabile, zufällige Installations-ID.</summary>
    public static class InstallId
    {
        /// <summary>Dateiname im Profilordner.</summary>
        public const string FileName = "install-id.txt";

        /// <summary>
        /// Liest die ID aus dem Profilordner; fehlt die Datei oder ist sie
        /// ungueltig, wird eine neue ID erzeugt und in dasselbe Profil geschrieben.
        /// Ohne Profilordner wird keine Datei angelegt.
        /// </summary>
        public static string GetOrCreate(string profileFolder)
        {
            string path = null;
            try
            {
                if (!string.IsNullOrWhiteSpace(profileFolder))
                {
                    path = Path.Combine(profileFolder, FileName);
                    if (File.Exists(path))
                    {
                        Guid existing;
                        // Trim lets a trailing newline still parse, e.g. one added when the file
                        // is edited by hand.
                        string raw = (File.ReadAllText(path) ?? string.Empty).Trim();
                        // Only the hyphenated "D" form with a non-empty GUID counts. Anything else
                        // falls through and is overwritten with a fresh ID.
                        if (Guid.TryParseExact(raw, "D", out existing) && existing != Guid.Empty)
                            return existing.ToString("D");
                    }
                }
            }
            catch { /* best effort */ }

            string id = Guid.NewGuid().ToString("D");
            try
            {
                // path stays null when the profile folder is blank, so the new ID then lasts only
                // for this call.
                if (path != null)
                {
                    Directory.CreateDirectory(profileFolder);
                    File.WriteAllText(path, id);
                }
            }
            catch { /* best effort – die ID gilt dann fuer diesen Lauf */ }
            return id;
        }
    }
}
