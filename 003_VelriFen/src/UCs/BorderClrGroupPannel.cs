using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using VelriFen.CtrlRelCls;

namespace VelriFen.UCs
{
    /// <summary>
    /// Group box drawn by hand: an optional gradient fill, a border of BorderColor and
    /// BorderWidth, and the caption in TextColor. With BBasePaint on, the stock group box is
    /// drawn instead.
    /// </summary>
    public class BorderClrGroupPannel : GroupBox
    {
        protected bool bBasePaint = true;
        protected Color borderColor = SystemColors.ControlDark;
        protected int borderWidth = 1;
        protected bool openLinearGradient = false;
        protected Color fromColor = SystemColors.Control;
        protected Color toColor = SystemColors.ControlLightLight;
        protected LinearGradientMode linearGradientMode = LinearGradientMode.Vertical;
        protected Color textColor = SystemColors.ControlText;

        public BorderClrGroupPannel()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        #region 属性
        public bool BBasePaint
        {
            get { return bBasePaint; }
            set { bBasePaint = value; Invalidate(); }
        }
        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; Invalidate(); }
        }
        public int BorderWidth
        {
            get { return borderWidth; }
            set { borderWidth = value; Invalidate(); }
        }
        public bool OpenLinearGradient
        {
            get { return openLinearGradient; }
            set { openLinearGradient = value; Invalidate(); }
        }
        public Color FromColor
        {
            get { return fromColor; }
            set { fromColor = value; Invalidate(); }
        }
        public Color ToColor
        {
            get { return toColor; }
            set { toColor = value; Invalidate(); }
        }
        public LinearGradientMode LinearGradientMode
        {
            get { return linearGradientMode; }
            set { linearGradientMode = value; Invalidate(); }
        }
        public Color TextColor
        {
            get { return textColor; }
            set { textColor = value; Invalidate(); }
        }
        #endregion

        /// <summary>
        /// The border runs through the middle of the caption line, and the caption sits on it 8
        /// pixels from the left with the border line cut away behind it, as on a stock group box.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (bBasePaint)
            {
                base.OnPaint(e);
                return;
            }
            Graphics g = e.Graphics;
            if (openLinearGradient && Width > 0 && Height > 0)
                RoundRectOperator.LinearGradientRoundRect(g, fromColor, toColor, linearGradientMode, ClientRectangle, 0);
            else
                using (SolidBrush back = new SolidBrush(BackColor))
                    g.FillRectangle(back, ClientRectangle);

            Size txtSize = TextRenderer.MeasureText(g, Text, Font);
            Rectangle txtRect = new Rectangle(8, 0, Text == "" ? 0 : txtSize.Width, txtSize.Height);
            int top = txtSize.Height / 2;
            if (borderWidth > 0)
            {
                // The caption area is cut out of the border, so the line stops at the text.
                g.SetClip(txtRect, CombineMode.Exclude);
                using (Pen pen = new Pen(borderColor, borderWidth))
                {
                    float half = borderWidth / 2f;
                    g.DrawRectangle(pen, half, top + half, Width - borderWidth, Height - top - borderWidth);
                }
                g.ResetClip();
            }
            if (Text != "")
                TextRenderer.DrawText(g, Text, Font, txtRect, textColor, TextFormatFlags.Left | TextFormatFlags.Top);
        }
    }
}
