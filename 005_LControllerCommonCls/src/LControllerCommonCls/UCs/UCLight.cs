/*
 * Draws a small indicator light as two filled circles. The outer colour fills the whole drawing
 * rectangle, and the inner colour fills a circle 2 pixels smaller on each side, leaving a thin
 * rim. Setting either colour property redraws at once. The drawing area and its margins come from
 * the inherited picture viewer.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;


namespace LControllerCommonCls.UCs
{
    public partial class UCLight: pictureView.CPicViewerBackGround
    {
        protected Color clrOuterRing = Color.White;
        protected Color clrInnerRing = Color.Red;
        SolidBrush foreBrush = new SolidBrush(Color.White);

        public UCLight()
        {
            InitializeComponent();
            this.DrawOnWhichPart = pictureView.EDrawOnWhichPart.TopLeft;
            this.TopReminderOfDrawPart = 1;
            this.LeftReminderOfDrawPart = 1;
            this.BottomReminderOfDrawPart = 1;
            this.RightReminderOfDrawPart = 1;
        }

        [CategoryAttribute("外观"), DescriptionAttribute("外圈颜色")]
        public Color ClrOuterRing
        {
            get { return clrOuterRing; }
            // DrawPic draws the frame again, so a colour change shows at design time and at run time.
            set { clrOuterRing = value; this.DrawPic(); }
        }
        [CategoryAttribute("外观"), DescriptionAttribute("内圈颜色")]
        public Color ClrInnerRing
        {
            get { return clrInnerRing; }
            set { clrInnerRing = value; this.DrawPic(); }
        }

        protected override void DrawContent(Graphics graphicsObject)
        {
            try
            {
                // One brush is reused for both fills by switching its colour. With a 25×21
                // drawRct, the inner ellipse is 21×17.
                foreBrush.Color = clrOuterRing;
                graphicsObject.FillEllipse(foreBrush, this.drawRct);
                foreBrush.Color = clrInnerRing;
                Rectangle rct = this.drawRct;
                rct.Inflate(-2, -2);
                graphicsObject.FillEllipse(foreBrush, rct);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs in finally so the base drawing still happens when a fill throws; the
                // exception itself is dropped.
                base.DrawContent(graphicsObject);
            }
        }

    }
}
