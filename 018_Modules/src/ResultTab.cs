/*
 * Holds one tab's key, caption, icon, lock flag and tag; setting Text or Locked makes the owning
 * strip repaint.
 */
using System.Drawing;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>
    /// One entry in a <see cref="ResultsTabStrip"/>, identified by <see cref="Key"/>.
    /// </summary>
    public sealed class ResultTab
    {
        public string Key { get; set; }

        private string _text;
        public string Text { get { return _text; } set { _text = value; if (tabStrip != null) tabStrip.Invalidate(); } }

        public string Icon { get; set; }

        private bool _locked;
        public bool Locked { get { return _locked; } set { _locked = value; if (tabStrip != null) tabStrip.Invalidate(); } }

        public object Tag { get; set; }

        internal Rectangle bounds;

        /// <summary>
        /// While this is null, changes to Text and Locked repaint nothing.
        /// </summary>
        internal ResultsTabStrip tabStrip;
    }
}
