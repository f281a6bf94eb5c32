using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace VelriFen.UCs
{
    /// <summary>
    /// An indicator lamp whose colour is picked by ColorIndex: 0 off (grey), 1 green, 2 red,
    /// 3 yellow (both). Any other index shows the lamp off.
    /// </summary>
    public class ColorSwitcher : Control
    {
        protected static readonly Color[] colors = new Color[] { Color.Gray, Color.LimeGreen, Color.Red, Color.Yellow };
        protected ushort colorIndex = 0;

        public ColorSwitcher()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
                | ControlStyles.SupportsTransparentBackColor, true);
        }

        protected override Size DefaultSize
        {
            get { return new Size(16, 16); }
        }

        public ushort ColorIndex
        {
            get { return colorIndex; }
            set
            {
                colorIndex = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle rect = ClientRectangle;
            rect.Width--;
            rect.Height--;
            if (rect.Width <= 0 || rect.Height <= 0)
                return;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (SolidBrush brush = new SolidBrush(colors[colorIndex < colors.Length ? colorIndex : 0]))
                e.Graphics.FillEllipse(brush, rect);
            e.Graphics.DrawEllipse(SystemPens.ControlDarkDark, rect);
        }
    }
}
