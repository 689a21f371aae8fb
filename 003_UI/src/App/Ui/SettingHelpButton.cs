using System;
using System.Windows.Forms;

namespace App.Ui
{
    /// <summary>A small "?" button beside a setting: hovering or clicking it shows the setting's help.</summary>
    public class SettingHelpButton : Button
    {
        private readonly ToolTip _tip = new ToolTip { AutoPopDelay = 30000, InitialDelay = 300 };

        public SettingHelpButton()
        {
            Text = "?";
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            TabStop = false;
        }

        public SettingHelpButton(string title, string help) : this()
        {
            HelpTitle = title;
            HelpText = help;
        }

        public string HelpTitle
        {
            get => _tip.ToolTipTitle;
            set => _tip.ToolTipTitle = value ?? string.Empty;
        }

        public string HelpText
        {
            get => _tip.GetToolTip(this);
            set
            {
                _tip.SetToolTip(this, value);
                AccessibleDescription = value;
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (!string.IsNullOrEmpty(HelpText))
                _tip.Show(HelpText, this, 0, Height, _tip.AutoPopDelay);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _tip.Dispose();
            base.Dispose(disposing);
        }
    }
}
