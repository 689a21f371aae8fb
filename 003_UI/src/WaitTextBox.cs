using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace TalnoTo.CustomControls
{
    /// <summary>Raised once typing has paused for <see cref="WaitTextBox.WaitTime"/>.</summary>
    public delegate void OnTextWaitEnded(string text, int length);

    /// <summary>Raised at once when the user confirms the text with Enter.</summary>
    public delegate void OnTextSecured(string text);

    /// <summary>A text box that reports its text once typing pauses (debounced), or at once on Enter.</summary>
    public class WaitTextBox : UserControl
    {
        private readonly Timer _waitTimer = new Timer();
        private float _waitTime;

        public WaitTextBox()
        {
            InnerEdit = new TextEdit { Dock = DockStyle.Fill };
            InnerEdit.TextChanged += InnerEdit_TextChanged;
            InnerEdit.KeyDown += InnerEdit_KeyDown;
            Controls.Add(InnerEdit);
            _waitTimer.Tick += WaitTimer_Tick;
            WaitTime = 0.5f;
        }

        public event OnTextWaitEnded TextWaitEnded;
        public event OnTextSecured TextSecured;
        public event KeyEventHandler KeyDowned;

        public TextEdit InnerEdit { get; }

        /// <summary>Seconds of pause after the last change before <see cref="TextWaitEnded"/>; 0 reports every change.</summary>
        public float WaitTime
        {
            get => _waitTime;
            set
            {
                _waitTime = Math.Max(0, value);
                _waitTimer.Interval = Math.Max(1, (int)(_waitTime * 1000));
            }
        }

        /// <summary>The edited text; setting it counts as typing.</summary>
        public override string Text
        {
            get => InnerEdit.Text;
            set => InnerEdit.Text = value;
        }

        private void InnerEdit_TextChanged(object sender, EventArgs e)
        {
            _waitTimer.Stop();
            if (_waitTime > 0)
                _waitTimer.Start();
            else
                TextWaitEnded?.Invoke(Text, Text.Length);
        }

        private void WaitTimer_Tick(object sender, EventArgs e)
        {
            _waitTimer.Stop();
            TextWaitEnded?.Invoke(Text, Text.Length);
        }

        private void InnerEdit_KeyDown(object sender, KeyEventArgs e)
        {
            KeyDowned?.Invoke(this, e);
            if (e.Handled || e.KeyCode != Keys.Enter) return;
            _waitTimer.Stop();
            e.SuppressKeyPress = true;
            TextSecured?.Invoke(Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _waitTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
