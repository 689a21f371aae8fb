/*
 * Packs a project folder into one ZIP package and restores such a package into a destination
 * folder. Export writes a manifest, a copy of the project definition with stored connection
 * strings cleared, the icon and the notes subfolder. It can also add a passphrase-encrypted
 * secrets entry and, optionally, the remaining project files. Import checks the manifest version
 * and decrypts the secrets. It may give the project and its connections new Guids, then extracts
 * entries while skipping paths that leave the destination. Finally it saves through service.Store
 * and registers the folder with service.AddExisting.
 */
namespace TalnoTo.App.Projects
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Text;
    using CommonCode;
    using Models;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using global::App.Strings;

    /// <summary>
    /// Pakowanie projektu do pojedynczego pliku .ezsqlproj (ZIP) i rozpakowanie
    /// z opcjonalnym szyfrowaniem hasłem.
    ///
    /// Format pakietu (wersja 2):
    ///   manifest.json       metadane: wersja formatu, nazwa projektu, Id, daty, czy są hasła
    ///   project.json        definicja projektu (połączenia bez lokalnych stringów)
    ///   icon.png            ikona projektu (jeśli jest)
    ///   secrets.bin         opcjonalnie: szyfrowany słownik Id połączenia -> connection string
    ///   notes/...           notatki
    ///   files/...           (opcjonalnie) katalogi projektowe
    /// </summary>
    public static class ProjectPackage
    {
        /// <summary>Rozszerzenie pakietu projektu (ZIP z projektem).</summary>
        public const string Extension = ".ezsqlproj";

        /// <summary>Wersja formatu pakietu.</summary>
        public const int FormatVersion = 2;

        private const String ManifestName = "manifest.json";
        private const String ProjectJsonName = "project.json";
        private const String IconEntryName = "icon.png";
        private const String SecretsEntryName = "secrets.bin";
        /// <summary>
        /// Prefixes end with '/' because ZIP entry names use forward slashes; Export converts
        /// backslashes before adding a prefix and Import converts them back to
        /// Path.DirectorySeparatorChar.
        /// </summary>
        private const String NotesPrefix = "notes/";
        private const String FilesPrefix = "files/";

        /// <summary>
        /// Metadane pakietu umieszczane w manifest.json.
        /// </summary>
        public class Manifest
        {
            /// <summary>
            /// A new manifest starts at the current format; when read from JSON the stored value
            /// replaces it and ReadManifest compares it against FormatVersion.
            /// </summary>
            private int formatVersion = ProjectPackage.FormatVersion;
            private DateTime exportedUtc;
            private string projectName;
            private Guid projectId;
            private bool hasSecrets;
            private bool hasFiles;

            /// <summary>Wersja formatu pakietu.</summary>
            public int FormatVersion
            {
                get => formatVersion;
                set => formatVersion = value;
            }

            /// <summary>Data eksportu w UTC.</summary>
            public DateTime ExportedUtc
            {
                get => exportedUtc;
                set => exportedUtc = value;
            }

            /// <summary>Nazwa projektu w momencie eksportu.</summary>
            public string ProjectName
            {
                get => projectName;
                set => projectName = value;
            }

            /// <summary>Identyfikator projektu.</summary>
            public Guid ProjectId
            {
                get => projectId;
                set => projectId = value;
            }

            /// <summary>Czy pakiet zawiera (szyfrowane hasłem) connection stringi.</summary>
            public bool HasSecrets
            {
                get => hasSecrets;
                set => hasSecrets = value;
            }

            /// <summary>Czy pakiet zawiera katalogi projektowe (pliki/cache).</summary>
            public bool HasFiles
            {
                get => hasFiles;
                set => hasFiles = value;
            }
        }

        /// <summary>Co zrobić, gdy projekt o tym Id już istnieje.</summary>
        public enum ConflictMode
        {
            /// <summary>Nadpisz istniejący projekt.</summary>
            Replace,

            /// <summary>Zaimportuj jako nowy projekt z nowymi Id.</summary>
            ImportAsCopy
        }

        /// <summary>
        /// Pakuje projekt do pliku packageFile. Gdy passphrase nie jest pusty,
        /// connection stringi są szyfrowane tym hasłem.
        /// </summary>
        public static void Export(ProjectService service, ProjectInfo project, String packageFile,
            String passphrase, Boolean includeFiles)
        {
            // Any non-empty passphrase enables encryption; a null or empty one exports no
            // connection strings at all, since the secrets dictionary is filled only when encrypt
            // is true.
            Boolean encrypt = !String.IsNullOrEmpty(passphrase);

            if (File.Exists(packageFile))
                File.Delete(packageFile);

            // Serializujemy głęboką kopię i czyścimy EncryptedConnectionString
            // wyłącznie w kopii.
            ProjectInfo exported = JsonConvert.DeserializeObject<ProjectInfo>(
                JsonConvert.SerializeObject(project));

            // Keys are connection Ids formatted with StringTable.CachedString854(). Import parses
            // them back with Guid.Parse and matches them against the Ids as they were before
            // remapping.
            Dictionary<String, String> secrets = new Dictionary<String, String>();

            foreach (ConnectionInfo connection in project.Connections)
            {
                String connectionString;

                // Connection strings are read from the original project, not the cleared copy;
                // connections for which the store returns false are left out of the secrets.
                if (encrypt && service.Store.TryGetConnectionString(connection, out connectionString))
                    secrets[connection.Id.ToString(StringTable.CachedString854())] = connectionString;
            }

            // Only the deserialized copy is cleared, so the caller's ProjectInfo keeps its stored
            // connection strings.
            foreach (ConnectionInfo connection in exported.Connections)
                connection.EncryptedConnectionString = null;

            using (FileStream packageStream = File.Create(packageFile))
            using (ZipArchive package = new ZipArchive(packageStream, ZipArchiveMode.Create))
            {
                // HasSecrets records only that a passphrase was given, even when no connection
                // string was found; Import then looks for secrets.bin and decrypts it with the
                // passphrase it receives.
                Manifest manifest = new Manifest
                {
                    ExportedUtc = DateTime.UtcNow,
                    ProjectName = project.Name,
                    ProjectId = project.Id,
                    HasSecrets = encrypt,
                    HasFiles = includeFiles
                };

                WriteText(package, ManifestName, JsonConvert.SerializeObject(manifest, Formatting.Indented));
                // Enums are written as names and null members are omitted; Import reads the file
                // back with a StringEnumConverter.
                WriteText(package, ProjectJsonName, JsonConvert.SerializeObject(exported, new JsonSerializerSettings
                {
                    Formatting = Formatting.Indented,
                    NullValueHandling = NullValueHandling.Ignore,
                    Converters = { new StringEnumConverter() }
                }));

                // The icon is stored under the fixed entry name icon.png whatever its file name in
                // the project folder.
                if (!String.IsNullOrEmpty(project.IconFile) && File.Exists(Path.Combine(project.FolderPath, project.IconFile)))
                    package.CreateEntryFromFile(Path.Combine(project.FolderPath, project.IconFile), IconEntryName);

                String notesRoot = Path.Combine(project.FolderPath, StringTable.Text198());

                if (Directory.Exists(notesRoot))
                {
                    // Every file under the notes subfolder is taken recursively except those with
                    // Names.ProjectDbExtension, keeping its subfolder path below notes/.
                    foreach (String file in Directory.GetFiles(notesRoot, Wildcard.All, SearchOption.AllDirectories))
                    {
                        if (file.EndsWith(Names.ProjectDbExtension, StringComparison.OrdinalIgnoreCase))
                            continue;

                        String entryName = file.Substring(notesRoot.TrimEnd('\\').Length + 1).Replace('\\', '/');
                        package.CreateEntryFromFile(file, NotesPrefix + entryName);
                    }
                }

                if (encrypt)
                {
                    String json = JsonConvert.SerializeObject(secrets);
                    // The whole dictionary is serialized to JSON, UTF-8 encoded and encrypted as
                    // one blob, then written raw into secrets.bin.
                    byte[] cipher = PassphraseCrypto.Encrypt(Encoding.UTF8.GetBytes(json), passphrase);

                    using (Stream stream = package.CreateEntry(SecretsEntryName).Open())
                        stream.Write(cipher, 0, cipher.Length);
                }

                if (includeFiles)
                {
                    foreach (String file in Directory.GetFiles(project.FolderPath, Wildcard.All, SearchOption.AllDirectories))
                    {
                        // The folder path plus one separator is cut off. Example: FolderPath
                        // 'C:\P\' trims to 'C:\P' (length 4), so 'C:\P\sub\a.txt' gives
                        // 'sub\a.txt' and the entry 'files/sub/a.txt'.
                        String entryName = file.Substring(project.FolderPath.TrimEnd('\\').Length + 1).Replace('\\', '/');

                        // Skips what the package already holds: a root-level project.json or
                        // icon.png, relative paths starting with notes/, and files with
                        // Names.ProjectDbExtension; matching is by name only.
                        if (IsExportedSeparately(entryName))
                            continue;

                        package.CreateEntryFromFile(file, FilesPrefix + entryName);
                    }
                }
            }
        }

        private static Boolean IsExportedSeparately(String entryName)
        {
            return entryName.Equals(ProjectJsonName, StringComparison.OrdinalIgnoreCase)
                || entryName.Equals(IconEntryName, StringComparison.OrdinalIgnoreCase)
                || entryName.StartsWith(NotesPrefix, StringComparison.OrdinalIgnoreCase)
                || entryName.EndsWith(Names.ProjectDbExtension, StringComparison.OrdinalIgnoreCase);
        }

        private static void WriteText(ZipArchive package, String entryName, String text)
        {
            // UTF8Encoding(false) writes the text without a byte-order mark.
            using (StreamWriter writer = new StreamWriter(package.CreateEntry(entryName).Open(), new UTF8Encoding(false)))
                writer.Write(text);
        }

        /// <summary>
        /// Odczytuje manifest pakietu bez rozpakowywania (bez hasła).
        /// </summary>
        public static Manifest ReadManifest(String packageFile)
        {
            // Reading the manifest needs no passphrase, so a caller can check HasSecrets before
            // asking for one.
            using (ZipArchive package = ZipFile.OpenRead(packageFile))
            {
                ZipArchiveEntry entry = package.GetEntry(ManifestName);

                if (entry == null)
                    throw new InvalidDataException("Pakiet projektu nie zawiera " + ManifestName + ".");

                Manifest manifest = JsonConvert.DeserializeObject<Manifest>(ReadText(entry));

                // A higher FormatVersion, or a manifest that parses to null, is rejected; equal
                // and lower versions pass.
                if (manifest == null || manifest.FormatVersion > FormatVersion)
                    throw new InvalidDataException("Pakiet pochodzi z nowszej wersji TalnoTo i nie może zostać zaimportowany.");

                return manifest;
            }
        }

        /// <summary>
        /// Importuje pakiet do katalogu destinationFolder.
        /// </summary>
        public static ProjectInfo Import(ProjectService service, String packageFile, String passphrase,
            String destinationFolder, ConflictMode mode)
        {
            // ReadManifest opens and closes the archive on its own, so a newer-format package
            // throws before anything is written.
            Manifest manifest = ReadManifest(packageFile);
            Dictionary<String, String> secrets = new Dictionary<string, string>();

            using (ZipArchive package = ZipFile.OpenRead(packageFile))
            {
                // If HasSecrets is set but secrets.bin is absent, the dictionary stays empty and
                // every connection ends up with no connection string.
                if (manifest.HasSecrets)
                {
                    ZipArchiveEntry secretsEntry = package.GetEntry(SecretsEntryName);

                    if (secretsEntry != null)
                    {
                        byte[] cipher;

                        using (MemoryStream buffer = new MemoryStream())
                        {
                            using (Stream stream = secretsEntry.Open())
                                stream.CopyTo(buffer);

                            cipher = buffer.ToArray();
                        }

                        // A null passphrase is passed to Decrypt as an empty string.
                        String json = Encoding.UTF8.GetString(PassphraseCrypto.Decrypt(cipher, passphrase ?? String.Empty));
                        secrets = JsonConvert.DeserializeObject<Dictionary<String, String>>(json);
                    }
                }

                ZipArchiveEntry projectEntry = package.GetEntry(ProjectJsonName);
                ProjectInfo project = JsonConvert.DeserializeObject<ProjectInfo>(ReadText(projectEntry),
                    new StringEnumConverter());

                if (project == null)
                    throw new InvalidDataException("Pakiet projektu nie zawiera poprawnych definicji projektu.");

                // In Replace mode the map stays empty and remap returns every Id unchanged; in
                // ImportAsCopy the project and each connection get fresh Guids.
                Dictionary<Guid, Guid> idMap = new Dictionary<Guid, Guid>();

                if (mode == ConflictMode.ImportAsCopy)
                {
                    idMap[project.Id] = Guid.NewGuid();

                    foreach (ConnectionInfo connection in project.Connections)
                        idMap[connection.Id] = Guid.NewGuid();
                }

                Func<Guid, Guid> remap = oldId => idMap.ContainsKey(oldId) ? idMap[oldId] : oldId;

                Directory.CreateDirectory(destinationFolder);

                // Replace deletes the existing notes subfolder first, so notes missing from the
                // package do not survive; other files in the destination stay and are overwritten
                // only by matching entries.
                if (mode == ConflictMode.Replace && Directory.Exists(Path.Combine(destinationFolder, StringTable.Text198())))
                    Directory.Delete(Path.Combine(destinationFolder, StringTable.Text198()), true);

                // Keys must parse as Guids; Guid.Parse throws on any other key.
                Dictionary<Guid, String> connectionStrings = secrets.ToDictionary(
                    pair => Guid.Parse(pair.Key),
                    pair => pair.Value);

                // Apply po Id-remap, żeby secrets.bin nadal trafiał do właściwego połączenia.
                foreach (ConnectionInfo connection in project.Connections)
                {
                    // The secret is looked up by the Id before remapping. A found string is
                    // re-protected with SecretProtector for local storage; connections without one
                    // get null.
                    Guid originalId = connection.Id;
                    connection.Id = remap(originalId);

                    String connectionString;

                    connection.EncryptedConnectionString = connectionStrings.TryGetValue(originalId, out connectionString)
                        ? SecretProtector.Protect(connectionString)
                        : null;
                }

                project.Id = remap(project.Id);

                if (mode == ConflictMode.ImportAsCopy)
                    project.Name = project.Name + MsgProject.CopySuffix;

                project.FolderPath = Path.GetFullPath(destinationFolder);

                foreach (ZipArchiveEntry entry in package.Entries)
                {
                    if (entry.FullName == IconEntryName)
                    {
                        Extract(entry, Path.Combine(destinationFolder, IconEntryName));
                    }
                    else if (entry.FullName.StartsWith(NotesPrefix) && entry.Name.Length > 0)
                    {
                        // Entries with an empty Name are directory entries and are skipped; the
                        // relative path is resolved under the notes subfolder with GetFullPath.
                        String relative = entry.FullName.Substring(NotesPrefix.Length).Replace('/', Path.DirectorySeparatorChar);
                        String notesRoot = Path.GetFullPath(Path.Combine(destinationFolder, StringTable.Text198()));
                        String destination = Path.GetFullPath(Path.Combine(notesRoot, relative));

                        // Only destinations strictly inside notesRoot are extracted. An entry such
                        // as 'notes/../x.txt' resolves outside the root and is silently skipped.
                        if (destination.StartsWith(notesRoot + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                        {
                            // Pliki, których nazwa jest Id, dostają nazwę z nowym Id.
                            if (relative.IndexOf(Path.DirectorySeparatorChar) < 0 && entry.Name.EndsWith(Names.ProjectDbExtension, StringComparison.OrdinalIgnoreCase)
                                && Guid.TryParse(Path.GetFileNameWithoutExtension(entry.Name), out Guid old))
                            {
                                // Only a top-level note file named as a Guid plus
                                // Names.ProjectDbExtension is renamed through remap, so in
                                // ImportAsCopy it follows the new Id; other files keep their
                                // names.
                                destination = Path.Combine(notesRoot, remap(old).ToString(StringTable.CachedString854()) + Names.ProjectDbExtension);
                            }

                            Extract(entry, destination);
                        }
                    }
                    else if (entry.FullName.StartsWith(FilesPrefix) && entry.Name.Length > 0)
                    {
                        String relative = entry.FullName.Substring(FilesPrefix.Length).Replace('/', Path.DirectorySeparatorChar);
                        String destination = Path.GetFullPath(Path.Combine(destinationFolder, relative));
                        // filesRoot ends with one separator, so a sibling folder sharing the
                        // destination's name as a prefix does not pass the test; paths escaping
                        // the destination are skipped.
                        String filesRoot = Path.GetFullPath(destinationFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

                        if (destination.StartsWith(filesRoot, StringComparison.OrdinalIgnoreCase))
                            Extract(entry, destination);
                    }
                }

                // IconFile is kept only when a file of that name exists in the destination. The
                // icon entry is always extracted as icon.png, so any other name survives only if
                // it arrived through files/.
                if (String.IsNullOrEmpty(project.IconFile) || !File.Exists(Path.Combine(destinationFolder, project.IconFile)))
                    project.IconFile = null;

                // The project is saved before AddExisting reads the folder, and the method returns
                // what AddExisting gives back rather than the object built here.
                service.Store.Save(project);

                return service.AddExisting(destinationFolder);
            }
        }

        private static String ReadText(ZipArchiveEntry entry)
        {
            using (StreamReader reader = new StreamReader(entry.Open(), Encoding.UTF8))
                return reader.ReadToEnd();
        }

        private static void Extract(ZipArchiveEntry entry, String destination)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(destination));
            // Parent directories are created first and an existing file is overwritten.
            entry.ExtractToFile(destination, true);
        }
    }
}
