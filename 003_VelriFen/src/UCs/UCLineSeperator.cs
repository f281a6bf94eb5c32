/*
 * Draws a one-pixel light steel blue line through the middle of the drawing area inherited from
 * CPicViewerBackGround, either across it or down it depending on Orientation. The constructor sets
 * all four ReminderOfDrawPart values to 1. DrawContent draws the line first and then always passes
 * on to the base drawing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using pictureView;

namespace VelriFen.UCs
{
    public class UCLineSeperator : pictureView.CPicViewerBackGround
    {
        protected Orientation orientation = Orientation.Horizontal;

        public UCLineSeperator()
        {
            this.InitializeComponent();
            this.TopReminderOfDrawPart = 1;
            this.LeftReminderOfDrawPart = 1;
            this.BottomReminderOfDrawPart = 1;
            this.RightReminderOfDrawPart = 1;
        }
        
        public Orientation Orientation
        {
            get
            {
                return this.orientation;
            }
            set
            {
                this.orientation = value;
            }
        }

        protected override void DrawContent(Graphics graphicsObject)
        {
            // Any exception while drawing the line is swallowed. The finally block still runs
            // base.DrawContent, so the base painting happens whether or not the line was drawn.
            try
            {
                penForDrawing.Color = Color.LightSteelBlue;
                penForDrawing.Width = 1;

                int  iLeft,  iTop;

                iLeft = drawRct.Left;
                // The horizontal line sits half the height up from the bottom. With Top 0 and
                // Height 27, Bottom is 27 and integer division gives 13, so the line is at y = 14.
                iTop = drawRct.Bottom - drawRct.Height / 2;
                if (this.orientation == Orientation.Horizontal)
                {
                    graphicsObject.DrawLine(penForDrawing, iLeft, iTop, iLeft + drawRct.Width, iTop);
                }
                else
                {
                    // The vertical line spans Top to Bottom at the horizontal middle. With Left 0
                    // and Width 150 it is drawn at x = 75.
                    graphicsObject.DrawLine(penForDrawing,
                        drawRct.Left + drawRct.Width / 2, drawRct.Top,
                        drawRct.Left + drawRct.Width / 2, drawRct.Bottom);
                }
            }
            catch (Exception )
            {
            }
            finally
            {
                base.DrawContent(graphicsObject);
            }
        }


        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // UCLineSeperator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "UCLineSeperator";
            this.Size = new System.Drawing.Size(150, 27);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
