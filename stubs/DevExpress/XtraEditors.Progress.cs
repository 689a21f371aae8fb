// Stand-in for the DevExpress progress bar editor (not the vendor's code): a bar drawn from
// Properties.Minimum..Maximum, with the percentage written on it when PercentView/ShowTitle is set.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public partial class ProgressBarControl : Control
    {
        private int _position;

        public ProgressBarControl() : this(new RepositoryItemProgressBar()) { }

        internal ProgressBarControl(RepositoryItemProgressBar properties)
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            Properties = properties;
            Properties.PropertiesChanged += delegate { Invalidate(); };
            Height = 18;
        }

        public RepositoryItemProgressBar Properties { get; }

        /// <summary>The value shown, kept within Properties.Minimum..Maximum.</summary>
        public int Position
        {
            get => _position;
            set { _position = Math.Max(Properties.Minimum, Math.Min(Properties.Maximum, value)); Invalidate(); }
        }

        public object EditValue
        {
            get => _position;
            set => Position = value == null || value == DBNull.Value ? Properties.Minimum : Convert.ToInt32(value);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle bounds = new Rectangle(0, 0, Width - 1, Height - 1);
            e.Graphics.Clear(SystemColors.Window);
            int range = Math.Max(1, Properties.Maximum - Properties.Minimum);
            double share = (double)(_position - Properties.Minimum) / range;
            using (var fill = new SolidBrush(SystemColors.Highlight))
                e.Graphics.FillRectangle(fill, 1, 1, (int)((Width - 2) * share), Height - 2);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds);
            if (Properties.ShowTitle)
            {
                string title = Properties.PercentView ? (int)Math.Round(share * 100) + "%" : _position.ToString();
                TextRenderer.DrawText(e.Graphics, title, Font, bounds, SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }
    }
}
