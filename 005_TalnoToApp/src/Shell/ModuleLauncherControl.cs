/*
 * Shows launcher entries as clickable tiles in a fixed three-column grid, grouped into captioned
 * sections, and reports the chosen entry through EntryChosen. Fill rebuilds every group from
 * scratch, recolours the tiles from the current palette, and returns a window size worked out from
 * the same tile constants that InitializeComponent gives the tile control. Each tile carries its
 * entry in Tag, which HandleTileClick reads back on a click. An empty list hides the tiles and
 * shows a message label instead.
 */
using System.Linq;

namespace TalnoTo.App.Shell
{
    /// <summary>Tile launcher: modules grouped into labelled sections,
    /// 3 columns.</summary>
    public class ModuleLauncherControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Sets the tile control's ColumnCount and drives the row count in Fill's size math, so the
        /// grid and the computed size stay consistent.
        /// </summary>
        public const int Columns = 3;

        /// <summary>
        /// TileSize, TileGap and Pad are passed to the tile control in InitializeComponent and also
        /// used in Fill's size formula, so changing one changes both the layout and the computed
        /// size.
        /// </summary>
        private const int TileSize = 100;
        private const int TileGap = 8;
        private const int Pad = 12;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.TileControl tileControl;
        private DevExpress.XtraEditors.LabelControl lblEmpty;

        public ModuleLauncherControl()
        {
            InitializeComponent();
        }

        /// <summary>Raised with the chosen entry when a tile is clicked.</summary>
        public event System.EventHandler<LauncherEntry> EntryChosen;

        /// <summary>Fills the tiles, one group per entry.GroupText (the
        /// ungrouped entries first, then the named sections). Returns the
        /// natural size the window should size itself to, capped in height.</summary>
        public System.Drawing.Size Fill(System.Collections.Generic.IList<LauncherEntry> entries)
        {
            // Colours are reapplied on every fill, so palette changes made since the last call
            // take effect.
            ApplyTileColors();

            // Clearing first makes repeated calls replace the tiles rather than add to them.
            tileControl.Groups.Clear();
            this.lblEmpty.Visible = entries.Count == 0;
            this.tileControl.Visible = entries.Count > 0;
            if (entries.Count == 0)
            {
                // The empty-message case returns a fixed size and skips the tile math below.
                return new System.Drawing.Size(300, 90);
            }

            int rows = 0;
            int groups = 0;
            // A null GroupText counts as the empty key. GroupBy keeps groups in order of first
            // appearance and OrderBy is stable, so the ungrouped section moves to the top while
            // named sections keep their input order. Example: entries in groups B, "", A give
            // sections "", B, A.
            foreach (var section in new System.Collections.Generic.List<System.Linq.IGrouping<string, LauncherEntry>>(entries
                         .GroupBy(e => e.GroupText ?? string.Empty))
                         .OrderBy(g => g.Key.Length == 0 ? 0 : 1))
            {
                // The ungrouped section is captioned with LauncherGroupOther rather than left
                // blank.
                var group = new DevExpress.XtraEditors.TileGroup { Text = section.Key.Length == 0 ? Messages.LauncherGroupOther : section.Key };
                foreach (LauncherEntry entry in section)
                {
                    var tile = new DevExpress.XtraEditors.TileItem
                    {
                        Text = entry.Text,
                        Tag = entry,
                        ItemSize = DevExpress.XtraEditors.TileItemSize.Medium,
                        TextAlignment = DevExpress.XtraEditors.TileItemContentAlignment.BottomCenter,
                        ImageAlignment = DevExpress.XtraEditors.TileItemContentAlignment.TopCenter,
                        ImageScaleMode = DevExpress.XtraEditors.TileItemImageScaleMode.NoScale
                    };
                    // An entry without an icon gets a text-only tile.
                    if (entry.Icon != null)
                    {
                        tile.ImageOptions.SvgImage = entry.Icon;
                        tile.ImageOptions.SvgImageSize = new System.Drawing.Size(36, 36);
                    }
                    tile.ItemClick +=
                        new DevExpress.XtraEditors.TileItemClickEventHandler(this.HandleTileClick);
                    group.Items.Add(tile);
                }
                tileControl.Groups.Add(group);
                groups++;
                // Ceiling division for each section: 7 entries in 3 columns give (7 + 2) / 3 = 3
                // rows. Every section starts its own rows.
                rows += ((section.Count() + Columns - 1) / Columns);
            }

            // With the constants above this is 12*2 + 3*100 + 2*8 + 6 = 346 pixels, the same on
            // every call.
            int width = Pad * 2 + Columns * TileSize + (Columns - 1) * TileGap + 6;
            // Each row adds a tile plus a gap, and each section adds 34 for its caption. Example:
            // sections of 3 and 7 entries give 4 rows and 2 groups, so 24 + 4*108 + 2*34 = 524.
            // The height is then capped at 560.
            int height = Pad * 2 + rows * (TileSize + TileGap) + groups * 34;
            return new System.Drawing.Size(width, System.Math.Min(height, 560));
        }

        private void ApplyTileColors()
        {
            // Alpha 22 and 55 give a faint fill and border at rest. Hover raises them to 52 and
            // 110, which strengthens the accent tint under the pointer.
            System.Drawing.Color accent = global::App.Ui.ColorPalette.ControlForeground;
            this.tileControl.AppearanceItem.Normal.BackColor =
                System.Drawing.Color.FromArgb(22, accent);
            this.tileControl.AppearanceItem.Normal.BorderColor =
                System.Drawing.Color.FromArgb(55, accent);
            this.tileControl.AppearanceItem.Normal.ForeColor = accent;
            this.tileControl.AppearanceItem.Normal.Options.UseBackColor = true;
            this.tileControl.AppearanceItem.Normal.Options.UseBorderColor = true;
            this.tileControl.AppearanceItem.Normal.Options.UseForeColor = true;
            this.tileControl.AppearanceItem.Hovered.BackColor =
                System.Drawing.Color.FromArgb(52, accent);
            this.tileControl.AppearanceItem.Hovered.BorderColor =
                System.Drawing.Color.FromArgb(110, accent);
            this.tileControl.AppearanceItem.Hovered.ForeColor = accent;
            this.tileControl.AppearanceItem.Hovered.Options.UseBackColor = true;
            this.tileControl.AppearanceItem.Hovered.Options.UseBorderColor = true;
            this.tileControl.AppearanceItem.Hovered.Options.UseForeColor = true;
            this.tileControl.AppearanceGroupText.ForeColor = global::App.Ui.ColorPalette.ControlForegroundAdjusted;
            this.tileControl.AppearanceGroupText.Font =
                new System.Drawing.Font(UiFonts.Default,
                    8.5f, System.Drawing.FontStyle.Bold);
            this.tileControl.AppearanceGroupText.Options.UseForeColor = true;
            this.tileControl.AppearanceGroupText.Options.UseFont = true;
        }

        private void HandleTileClick(object sender, DevExpress.XtraEditors.TileItemEventArgs e)
        {
            // Tag holds the entry set in Fill. The checks skip tiles without an entry and the case
            // where nothing has subscribed.
            LauncherEntry entry = e.Item.Tag as LauncherEntry;
            if (entry != null && EntryChosen != null)
            {
                EntryChosen(this, entry);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.tileControl = new DevExpress.XtraEditors.TileControl();
            this.lblEmpty = new DevExpress.XtraEditors.LabelControl();
            this.SuspendLayout();
            // 
            // tileControl
            // 
            this.tileControl.AllowDrag = false;
            this.tileControl.AllowSelectedItem = false;
            this.tileControl.ColumnCount = Columns;
            this.tileControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tileControl.IndentBetweenGroups = 14;
            this.tileControl.IndentBetweenItems = TileGap;
            this.tileControl.ItemSize = TileSize;
            this.tileControl.Location = new System.Drawing.Point(0, 0);
            this.tileControl.MaxId = 0;
            this.tileControl.Name = "__tiles";
            this.tileControl.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.tileControl.Padding = new System.Windows.Forms.Padding(Pad);
            this.tileControl.ScrollMode = DevExpress.XtraEditors.TileControlScrollMode.ScrollButtons;
            this.tileControl.ShowGroupText = true;
            this.tileControl.Size = new System.Drawing.Size(360, 300);
            this.tileControl.TabIndex = 0;
            // 
            // lblEmpty
            // 
            this.lblEmpty.Location = new System.Drawing.Point(20, 20);
            this.lblEmpty.Name = "__empty";
            this.lblEmpty.Text = Messages.LauncherEmpty;
            this.lblEmpty.Visible = false;
            // 
            // ModuleLauncherControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lblEmpty);
            this.Controls.Add(this.tileControl);
            this.Name = "ModuleLauncherControl";
            this.Size = new System.Drawing.Size(360, 300);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
