using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RadiationDoseTracker.Forms
{
    /// <summary>
    /// Bar that shows a value as a share of Minimum..Maximum with the percentage written over it.
    /// The value may pass Maximum (a threshold used above 100%): the bar is then full and the label
    /// shows the real percentage.
    /// </summary>
    public class PercentageBar : Control
    {
        private int _minimum;
        private int _maximum = 100;
        private int _value;
        private Color _progressBarColor = SystemColors.Highlight;
        private Color _labelColor = SystemColors.ControlText;

        public PercentageBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        [DefaultValue(0)]
        public int Minimum
        {
            get { return _minimum; }
            set { _minimum = value; Invalidate(); }
        }

        [DefaultValue(100)]
        public int Maximum
        {
            get { return _maximum; }
            set { _maximum = value; Invalidate(); }
        }

        [DefaultValue(0)]
        public int Value
        {
            get { return _value; }
            set { _value = value; Invalidate(); }
        }

        public Color ProgressBarColor
        {
            get { return _progressBarColor; }
            set { _progressBarColor = value; Invalidate(); }
        }

        public Color LabelColor
        {
            get { return _labelColor; }
            set { _labelColor = value; Invalidate(); }
        }

        /// <summary>
        /// Share of the range reached, in percent; 0 when the range is empty.
        /// </summary>
        private int Percentage
        {
            get
            {
                if (_maximum <= _minimum)
                    return 0;
                return (int) Math.Round((_value - _minimum) * 100d / (_maximum - _minimum));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle bounds = ClientRectangle;
            e.Graphics.Clear(BackColor);

            // The filled part stops at the edge once the value passes Maximum.
            int share = Math.Max(0, Math.Min(100, Percentage));
            int filled = bounds.Width * share / 100;
            using (var brush = new SolidBrush(_progressBarColor))
                e.Graphics.FillRectangle(brush, bounds.X, bounds.Y, filled, bounds.Height);
            ControlPaint.DrawBorder(e.Graphics, bounds, SystemColors.ControlDark, ButtonBorderStyle.Solid);

            TextRenderer.DrawText(e.Graphics, Percentage + "%", Font, bounds, _labelColor,
                                  TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
