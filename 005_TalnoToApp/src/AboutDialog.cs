using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.Strings;
using App.Ui;
using CidToolbox.LicenseClient;
using DevExpress.XtraEditors;
using TalnoTo.App.Modules;

namespace TalnoTo.App
{
    /// <summary>
    /// The About box: the product and its version, the licence state, where the settings are kept,
    /// and the plug-ins found with the state each is in.
    /// </summary>
    public class AboutDialog : XtraForm
    {
        public AboutDialog()
        {
            var title = new LabelControl { Name = "titleLabel", Text = LicenseSetup.DisplayName, Location = new Point(16, 14), Font = new Font(Font.FontFamily, 14f, FontStyle.Bold), AutoSize = true };
            var version = new LabelControl { Name = "versionLabel", Text = "Version " + ReportBuilder2.GetAppVersion(), Location = new Point(18, 48), AutoSize = true };
            var licence = new LabelControl { Name = "licenceLabel", Text = LicenseSetup.IsLicensed() ? LicenseGate.StatusText : StringTable.CachedString852(), Location = new Point(18, 70), AutoSize = false, Size = new Size(446, 34) };
            var profile = new LabelControl { Name = "profileLabel", Text = "Settings: " + (AppHost.ProfileRoot ?? "(not set up)"), Location = new Point(18, 106), AutoSize = false, Size = new Size(446, 18) };
            var plugins = new MemoEdit { Name = "pluginsMemo", Location = new Point(18, 130), Size = new Size(446, 150), TabStop = false, Properties = { ReadOnly = true }, Text = string.Join(Environment.NewLine, PluginLines()) };
            var ok = new SimpleButton { Name = "okButton", Text = "OK", Location = new Point(389, 292), Size = new Size(75, 26), DialogResult = DialogResult.OK };

            SuspendLayout();
            Controls.AddRange(new Control[] { title, version, licence, profile, plugins, ok });
            AcceptButton = ok;
            CancelButton = ok;
            AutoScaleDimensions = new SizeF(96f, 96f);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(480, 330);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "About " + LicenseSetup.DisplayName;
            Name = "AboutDialog";
            ResumeLayout(false);
        }

        /// <summary>One line per plug-in: modules, then database providers.</summary>
        private static List<string> PluginLines()
        {
            var lines = new List<string>();
            IEnumerable<ModuleInfo> modules = AppHost.ModuleManager != null ? AppHost.ModuleManager.Modules : Enumerable.Empty<ModuleInfo>();
            IEnumerable<ModuleInfo> providers = AppHost.ProviderCatalog != null ? AppHost.ProviderCatalog.Plugins : Enumerable.Empty<ModuleInfo>();
            foreach (ModuleInfo info in modules.Concat(providers))
            {
                lines.Add(info.DisplayName + " " + (info.Manifest != null ? info.Manifest.Version : string.Empty) + " - " + info.State + (string.IsNullOrEmpty(info.Error) ? string.Empty : ": " + info.Error));
            }
            if (lines.Count == 0)
            {
                lines.Add("No plug-ins were found.");
            }
            return lines;
        }
    }
}
