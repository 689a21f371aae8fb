using System;
using System.Windows.Forms;

namespace TalnoTo.CustomControls
{
    /// <summary>A label whose whole text is one link; <see cref="LinkClicked"/> is a plain event.</summary>
    public class LinkText : LinkLabel
    {
        public new event EventHandler LinkClicked;

        protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);
            LinkClicked?.Invoke(this, e);
        }
    }
}
