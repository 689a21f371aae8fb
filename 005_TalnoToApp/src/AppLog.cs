using System;
using System.IO;
using System.Linq;
using System.Text;
using App.Strings;
using TalnoTo.Mcp;

namespace TalnoTo.App {
	/// <summary>A small rolling diagnostic log--one file per day, pruned by count and total size. Everything it writes goes through ``TalnoTo.Mcp.McpScrubber'' first.</summary>
	public static class AppLog {
		/// <summary>How many daily logs to keep.</summary>
		public const int DefaultMaxFiles = 14;

		/// <summary>The most the logs may total on disk, in bytes.</summary>
		public const long DefaultMaxTotalBytes = 50L * 1024L * 1024L;

		const string filePrefix = "app-";

		/// <summary>
		/// Prune only ever considers files matching this pattern; anything else in the folder is
		/// left alone.
		/// </summary>
		const string filesPattern = "app-????????.log";

		static readonly object gate = new object();

		static string folder;

		static string lastWrittenDay;

		internal static int maxFiles = DefaultMaxFiles;

		internal static long maxTotalBytes = DefaultMaxTotalBytes;

		static string fileStemFormat {
			get { return StringTable.Text2(); }
		}

		static string fileLineTime {
			get { return StringTable.Text8(); }
		}

		static string levelInfo {
			get { return StringTable.Text4(); }
		}

		static string levelWarn {
			get { return StringTable.Text5(); }
		}

		static string levelError {
			get { return StringTable.Text6(); }
		}

		/// <summary>The folder the app logs to, or ``null'' until ``Initialize(String)'' is called.</summary>
		public static string Folder {
			get { return folder; }
		}

		/// <summary>The file logging should be going to today--local time, so a user reading the folder by the calendar finds it where they expect.</summary>
		public static string TodayFile {
			get {
				return folder == null ? null : Path.Combine(folder, filePrefix + DateTime.Now.ToString(fileStemFormat) + ".log");
			}
		}

		/// <summary>Set the folder to log into, and prune what is already there.</summary>
		public static void Initialize(string logFolder) {
			lock (gate) {
				folder = logFolder;
				lastWrittenDay = null;
			}
			// Pruned after leaving the lock; Prune takes no lock of its own.
			Prune();
		}

		/// <summary>Write a line at Info level.</summary>
		public static void Info(string source, string message) {
			Write(levelInfo, source, message, null);
		}

		/// <summary>Write a line at Warn level.</summary>
		public static void Warn(string source, string message) {
			Write(levelWarn, source, message, null);
		}

		/// <summary>Write a line at Error level, with the exception where there is one.</summary>
		public static void Error(string source, string message, Exception exception = null) {
			Write(levelError, source, message, exception);
		}

		/// <summary>``text'' with anything that looks like a credential blanked out. Applied to every line going to disk, and to the crash report, which can carry the SQL that was running.</summary>
		public static string Scrub(string text) {
			return McpScrubber.Scrub(text);
		}

		/// <summary>Delete old logs so there are at most ``maxFiles'' of them and at most ``maxTotalBytes''--whichever bites first. Never deletes today's. Best effort throughout; a log that cannot be deleted just waits for the next run.</summary>
		public static void Prune() {
			string dir = folder;
			if (string.IsNullOrEmpty(dir)) {
				return;
			}
			try {
				if (!Directory.Exists(dir)) {
					return;
				}
				string today = Path.GetFileName(TodayFile);
				//Newest first; ``app-yyyyMMdd.log'' sorts lexicographically in date order, so the file name is the timestamp.
				FileInfo[] files = new DirectoryInfo(dir).GetFiles(filesPattern).OrderByDescending(delegate(FileInfo f) { return f.Name; }, StringComparer.OrdinalIgnoreCase).ToArray();
				long total = 0;
				for (int i = 0; i < files.Length; i++) {
					bool isToday = string.Equals(files[i].Name, today, StringComparison.OrdinalIgnoreCase);
					// Today's file is added to the total even though it is never deleted, so its
					// size counts against the budget for older ones.
					total += files[i].Length;
					if (isToday) {
						continue;
					}
					if (i >= maxFiles || total > maxTotalBytes) {
						// A deleted file's size is taken back off, so older files are judged on
						// what stays. With a 50 MB cap and three 20 MB files, the third brings 60
						// MB, is deleted, and the total returns to 40 MB.
						total -= files[i].Length;
						try {
							files[i].Delete();
						} catch (IOException) {
						} catch (UnauthorizedAccessException) {
						}
					}
				}
			} catch (Exception) {
			}
		}

		static void Write(string level, string source, string message, Exception exception) {
			if (string.IsNullOrEmpty(folder)) {
				return;
			}
			try {
				StringBuilder line = new StringBuilder();
				// Built and scrubbed before taking the lock, so scrubbing does not hold up other
				// writers.
				line.Append(DateTime.Now.ToString(fileLineTime)).Append(' ').Append(level).Append(' ').Append(source).Append(": ").Append(Scrub(message));
				if (exception != null) {
					line.AppendLine().Append(Scrub(exception.ToString()));
				}
				string path;
				bool rolled;
				lock (gate) {
					string today = DateTime.Now.ToString(fileStemFormat);
					// Also true on the first write after Initialize, since lastWrittenDay starts
					// null, so that write prunes too.
					rolled = lastWrittenDay != today;
					Directory.CreateDirectory(folder);
					path = TodayFile;
					FileInfo existing = new FileInfo(path);
					// Once today's file reaches maxTotalBytes, further lines that day are dropped
					// without notice.
					if (existing.Exists && existing.Length >= maxTotalBytes) {
						return;
					}
					File.AppendAllText(path, line.AppendLine().ToString(), Encoding.UTF8);
					if (rolled) {
						// Recorded only after the append succeeded; a failed write leaves the day
						// unrecorded and the next write prunes again.
						lastWrittenDay = today;
					}
				}
				//A new day means one more file on disk; prune once the write has left the lock.
				if (rolled) {
					Prune();
				}
			} catch (Exception) {
			}
		}
	}
}
