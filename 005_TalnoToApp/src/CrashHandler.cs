using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace TalnoTo.App {
	/// <summary>Watches for an unhandled exception and puts up one dialog, unless there is already one up. WinForms calls ``ThreadException'' for exceptions thrown on the UI thread and ``UnhandledException'' only for terminal ones elsewhere, so both have to be caught or the usual background failure leaves the app closing without a word.</summary>
	public static class CrashHandler {
		/// <summary>
		/// 1 while a dialog is being handled, 0 otherwise; changed only through Interlocked.
		/// </summary>
		static int reporting;

		static bool installed;

		/// <summary>Environment variable that, when set, raises a test exception shortly after startup so the crash dialog can be looked at. ``SHOW'' throws on a worker thread; any other value throws on the UI thread.</summary>
		public const string TestVariable = "RENLEFEN_CRASHTEST";

		/// <summary>Shows the dialog and returns the user's choice.</summary>
		internal static Func<CrashInfo, CrashChoice> choiceProvider = ShowSync;

		/// <summary>Ends the process with the given exit code.</summary>
		internal static Action<int> exitAction = Environment.Exit;

		/// <summary>Whether the dialog should offer to send a report.</summary>
		internal static Func<bool> offerReport = delegate { return Settings.HostSettings.OfferCrashReport(global::App.Ui.AppHost.Hub); };

		static void TestBySimulating() {
			string mode = Environment.GetEnvironmentVariable(TestVariable);
			if (string.IsNullOrEmpty(mode)) {
				return;
			}
			EventHandler once = null;
			once = delegate {
				// Unsubscribed on the first idle, so one timer starts and the test fires about 4
				// seconds after the message loop first goes idle.
				Application.Idle -= once;
				System.Windows.Forms.Timer wait = new System.Windows.Forms.Timer();
				wait.Interval = 4000;
				wait.Tick += delegate {
					wait.Stop();
					wait.Dispose();
					DriveCrashTest(mode);
				};
				wait.Start();
			};
			Application.Idle += once;
		}

		static void DriveCrashTest(string mode) {
			if (string.Equals(mode, "SHOW", StringComparison.OrdinalIgnoreCase)) {
				//A worker thread rather than the UI one.
				Thread worker = new Thread(delegate() { throw new InvalidOperationException("Crash dialog test (set " + TestVariable + "=SHOW to repeat)."); });
				worker.Start();
				return;
			}
			throw new InvalidOperationException("Crash dialog test.");
		}

		/// <summary>Start watching. Safe to call more than once, before anything is shown.</summary>
		public static void Install() {
			if (installed) {
				return;
			}
			installed = true;
			// Sends UI-thread exceptions to ThreadException instead of ending the process;
			// WinForms throws if this is set after a window exists.
			Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
			Application.ThreadException += delegate(object sender, ThreadExceptionEventArgs e) { Handle(e.Exception, false, "UI thread"); };
			AppDomain.CurrentDomain.UnhandledException += delegate(object sender, UnhandledExceptionEventArgs e) {
				// ExceptionObject need not be an Exception, so it is wrapped and Handle always
				// gets one.
				Handle(e.ExceptionObject as Exception ?? new InvalidOperationException(Convert.ToString(e.ExceptionObject)), e.IsTerminating, "Unhandled exception");
			};
			//A Task nobody waits on is the other shape of a background exception. Logged and marked observed so it does not reappear as a crash at collection time.
			TaskScheduler.UnobservedTaskException += delegate(object sender, UnobservedTaskExceptionEventArgs e) {
				AppLog.Error("Crash", "Unobserved task exception", e.Exception);
				e.SetObserved();
			};
			TestBySimulating();
		}

		/// <summary>Handle one exception. ``terminating'' is true when the runtime has already decided the process is ending--then the dialog cannot offer to continue, because there is nothing left to continue into.</summary>
		/// <remarks>The crash report is scrubbed before the dialog shows it, not just in the file it is written to, since it can be copied from the dialog.</remarks>
		public static CrashChoice Handle(Exception exception, bool terminating, string source) {
			// Logged before the re-entry check, so every exception reaches the log even while a
			// dialog is already up.
			AppLog.Error("Crash", source + (terminating ? " (terminating)" : string.Empty), exception);
			if (Interlocked.CompareExchange(ref reporting, 1, 0) != 0) {
				return CrashChoice.Continue;
			}
			try {
				CrashInfo info = new CrashInfo();
				info.Details = BuildReport(exception, source, terminating);
				info.CanContinue = !terminating;
				info.Summary = Summarise(exception);
				info.Exception = exception;
				// offerReport is not consulted when no exception object was delivered.
				info.ReportOffered = exception != null && offerReport();
				CrashChoice choice;
				try {
					choice = choiceProvider(info);
				} catch (Exception shown) {
					//The dialog itself could not be shown--the report is already in the log file, and dying quietly is still better than hanging on a window that never appeared.
					AppLog.Error("Crash", "The crash dialog could not be shown", shown);
					choice = CrashChoice.Exit;
				}
				if (terminating || choice == CrashChoice.Exit) {
					AppLog.Info("Crash", "Exiting.");
					//Assistant sessions would otherwise outlive the exit that follows.
					try {
						App.Assistant.AssistantSession.KillAll();
					} catch (Exception) {
					}
					exitAction(1);
					// Returned for when exitAction does not end the process.
					return CrashChoice.Exit;
				}
				return choice;
			} finally {
				// Cleared in finally, so a later exception can show a dialog again even if this
				// one failed.
				Interlocked.Exchange(ref reporting, 0);
			}
		}

		/// <summary>``exception'' with the build, the time, the machine, which way of failing it was, and the full nested detail that an exception type name alone leaves out.</summary>
		public static string BuildReport(Exception exception, string source, bool terminating) {
			StringBuilder report = new StringBuilder();
			report.AppendLine("TalnoTo " + typeof(CrashHandler).Assembly.GetName().Version);
			report.AppendLine("Time:     " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss K"));
			report.AppendLine("System:   " + (Environment.OSVersion == null ? string.Empty : Environment.OSVersion.ToString()) + (Environment.Is64BitProcess ? ", 64-bit" : ", 32-bit") + ", .NET " + (Environment.Version == null ? string.Empty : Environment.Version.ToString()));
			report.AppendLine("Where:    " + source + (terminating ? " (terminating)" : string.Empty));
			if (AppLog.TodayFile != null) {
				report.AppendLine("Log:      " + AppLog.TodayFile);
			}
			report.AppendLine();
			report.AppendLine(exception == null ? "(no exception object was delivered)" : exception.ToString());
			return AppLog.Scrub(report.ToString());
		}

		static string Summarise(Exception exception) {
			string first = exception == null ? "The connection stopped unexpectedly." : exception.GetType().Name + ": " + exception.Message;
			//One line only.
			int newline = first.IndexOfAny(new char[] { '\r', '\n' });
			// Scrubbed after the cut, so only the first line is ever passed on.
			return AppLog.Scrub(newline < 0 ? first : first.Substring(0, newline));
		}

		/// <summary>Show the dialog on an STA thread, starting one and waiting for it when the caller is not on one.</summary>
		static CrashChoice ShowSync(CrashInfo info) {
			// A WinForms dialog needs an STA thread.
			if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA) {
				return RunDialog(info);
			}
			CrashChoice choice = CrashChoice.Exit;
			Exception failed = null;
			Thread staThread = new Thread(delegate() {
				try {
					choice = RunDialog(info);
				} catch (Exception inner) {
					failed = inner;
				}
			});
			staThread.SetApartmentState(ApartmentState.STA);
			staThread.Start();
			// Blocks the caller until the dialog is closed.
			staThread.Join();
			if (failed != null) {
				// Rethrown so Handle logs it and exits.
				throw failed;
			}
			return choice;
		}

		static CrashChoice RunDialog(CrashInfo info) {
			using (CrashDialog dialog = new CrashDialog(info)) {
				dialog.ShowDialog();
				return dialog.Choice;
			}
		}
	}
}
