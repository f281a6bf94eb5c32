/*
 * Draws a switch symbol on the CPicViewerBackGround base: two contact circles on a horizontal line
 * near the bottom of drawRct, and a blade between them. The blade lies flat when BSwitchOn is true
 * and slants upward when it is false. Setting BSwitchOn redraws at once, and the base drawing
 * always runs last to draw the frame, even after a failed draw.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace LControllerCommonCls.UCs
{
    public class UCSwitcher : pictureView.CPicViewerBackGround
    {
        private System.ComponentModel.IContainer components = null;

        public UCSwitcher()
        {
            InitializeComponent();
            //可调节画图的用意是，有可能上层directtc我会用多个那么要隐藏其一部分来区别，同时又要放置显示信息说明本身用处
            this.DrawOnWhichPart = pictureView.EDrawOnWhichPart.TopLeft;
            this.TopReminderOfDrawPart= 1.0;
            this.LeftReminderOfDrawPart = 1.0;
            this.BottomReminderOfDrawPart = 1.0;
            this.RightReminderOfDrawPart = 1.0;
        }

        protected bool bSwitchOn = false;
        public bool BSwitchOn
        {
            get
            {
                return this.bSwitchOn;
            }
            set
            {
                this.bSwitchOn = value;
                // Draws the frame again, so the symbol follows the state as soon as it is set.
                this.DrawPic();
            }
        }



        protected override void DrawContent(Graphics graphicsObject)
        {
            // 在此处放置绘制代码
            try
            {
                // The width is split into quarters, putting the circle centres at 1/4 and 3/4, and
                // the height into fifths, putting the contacts one fifth above the bottom. E.g. a
                // 29 x 26 rect gives 7 and 5, with centres at x 7 and 21.
                int sHorizontal = drawRct.Width / 4;
                int sVertical = drawRct.Height / 5;
                int vRound1 = drawRct.Left + sHorizontal;
                int hRound1 = drawRct.Bottom - sVertical;
                // The integer division runs first, so a fifth of 5 gives radius 2 (5/3=1, times
                // 2), not 3.
                int rRound = sVertical / 3 * 2;
                int rRoundDouble = rRound * 2;
                Rectangle rc = new Rectangle(vRound1 - rRound, hRound1 - rRound, rRoundDouble, rRoundDouble); 
                graphicsObject.DrawEllipse(penForDrawing, rc);

                graphicsObject.DrawLine(penForDrawing, drawRct.Left , hRound1, vRound1-rRound , hRound1);
                rc = new Rectangle(drawRct.Left+sHorizontal*3 - rRound, hRound1 - rRound, rRoundDouble, rRoundDouble); 
                graphicsObject.DrawEllipse(penForDrawing, rc);

                graphicsObject.DrawLine(penForDrawing, drawRct.Right, hRound1, drawRct.Left + sHorizontal*3 + rRound, hRound1);
                if (bSwitchOn)
                {
                    graphicsObject.DrawLine(penForDrawing, vRound1 + rRound, hRound1, drawRct.Left + sHorizontal * 3 - rRound, hRound1);
                }
                else
                {
                    // The open blade starts at the top of the left circle and ends above the right
                    // centre, four fifths up from the bottom.
                    graphicsObject.DrawLine(penForDrawing, vRound1, hRound1-rRound, drawRct.Left + sHorizontal * 3, drawRct.Bottom - sVertical*4);
                }

            }
            catch (System.Exception)
            {
                
            }
            finally
            {
                //随便怎么样，还是要执行底层画图，主要将外框画好。
                base.DrawContent(graphicsObject);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "UCSwitcher";
            this.Size = new System.Drawing.Size(29, 26);
            this.ResumeLayout(false);
        }
     
    }
}
