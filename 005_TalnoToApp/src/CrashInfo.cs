using System;

namespace TalnoTo.App {
	/// <summary>What the crash dialog is given to show.</summary>
	public sealed class CrashInfo {
		string details;

		/// <summary>
		/// False when the runtime was already terminating the process.
		/// </summary>
		bool canContinue;

		string summary;

		/// <summary>
		/// Not scrubbed, unlike Details and Summary.
		/// </summary>
		Exception exception;

		bool reportOffered;

		/// <summary>The full, scrubbed crash report.</summary>
		public string Details {
			get { return details; }
			set { details = value; }
		}

		/// <summary>Whether the application may carry on after this exception.</summary>
		public bool CanContinue {
			get { return canContinue; }
			set { canContinue = value; }
		}

		/// <summary>A one-line, scrubbed description of the failure.</summary>
		public string Summary {
			get { return summary; }
			set { summary = value; }
		}

		/// <summary>The exception that was caught.</summary>
		public Exception Exception {
			get { return exception; }
			set { exception = value; }
		}

		/// <summary>Whether the dialog offers to send a report.</summary>
		public bool ReportOffered {
			get { return reportOffered; }
			set { reportOffered = value; }
		}
	}
}
