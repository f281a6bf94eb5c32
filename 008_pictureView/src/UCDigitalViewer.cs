/*
 * Renders one seven-bar character into an off-screen bitmap and shows it through a docked
 * PictureBox. DrawDigitInitialize must run first, once the client size is final: it derives six
 * corner points from the margin fractions and creates the bitmap and its Graphics, which every bar
 * method draws through. DrawDigit then clears the bitmap and fills one hexagonal bar per lit
 * segment, plus an optional dot. Nothing becomes visible until RefreshDigit hands the bitmap to
 * the PictureBox. The corner points are computed only once, so resizing later does not move the
 * bars.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace pictureView
{
    public class UCDigitalViewer : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Background colour, used only as the Clear colour in DrawDigit; the default Transparent
        /// leaves the bitmap see-through.
        /// </summary>
        public SolidBrush bgSbr = new SolidBrush(Color.Transparent);
        /// <summary>
        /// Foreground brush that fills every bar and the dot.
        /// </summary>
        public SolidBrush frSbr = new SolidBrush(Color.Red);

        /// <summary>
        /// Margins as fractions of the client height or width; the bars span what remains. With 0.2
        /// on every side, a 100x100 area puts the corners at x 20 and 80 and y 20 and 80.
        /// </summary>
        public double topRemender = 0.2;
        public double leftRemender = 0.2;
        public double rightRemender = 0.2;
        public double bottomRemender = 0.2;

        /// <summary>
        /// Set from DrawDigit's argument on each call; decides whether the dot is painted after the
        /// bars.
        /// </summary>
        bool bViewDPoint = false;
        /// <summary>
        /// Distance in pixels from the bottom-right corner rightwards to the dot centre;
        /// DPointRadius is the dot radius. Both are truncated to int when drawing.
        /// </summary>
        public double distanceFromDPointToBottomRight = 10;
        public double DPointRadius = 8;

        /// <summary>
        /// Bar thickness before clamping; each bar method halves it to get the hexagon's half
        /// thickness and first limits it to half the bar's length.
        /// </summary>
        public double widthOfDigitalBar = 10; //象素
        /// <summary>
        /// Pixels by which each bar tip is pulled back from its corner point, so that neighbouring
        /// bars do not touch.
        /// </summary>
        public double pixelOfEmptyBetweenTwoBars = 2; //象素

        int drawNum = 0;

        /// <summary>
        /// a-g 七条边起点
        /// </summary>
        Point pLeftTop = new Point();
        /// <summary>
        /// Together with pLeftTop, these are the four corners of the character box and the
        /// midpoints of its left and right sides; all stay at (0,0) until DrawDigitInitialize sets
        /// them.
        /// </summary>
        Point pLeftMedium = new Point();
        Point pLeftBottom = new Point();
        Point pRightTop = new Point();
        Point pRightMedium = new Point();
        Point pRightBottom = new Point();
        /// <summary>
        /// Drawing surface over btDrawArea; both stay null until DrawDigitInitialize runs, and
        /// every bar method returns early while either one is null.
        /// </summary>
        Graphics graphicObject = null;
        Bitmap btDrawArea = null;

        /// <summary>
        /// Shows btDrawArea; it is added to Controls by DrawDigitInitialize, not by the
        /// constructor.
        /// </summary>
        PictureBox picBox = new PictureBox();

        #region ComponentHost
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region CLASS_METHOD
        /// <summary>
        /// Applies only the designer layout; the corner points, bitmap and Graphics still need
        /// DrawDigitInitialize.
        /// </summary>
        public UCDigitalViewer()
        {
            // This call is required by the Form Designer.
            InitializeComponent();
        }

        private void UCDigitalViewer_Click(object sender, EventArgs e)
        {
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // UCDigitalViewer
            // 

            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            BackColor = System.Drawing.SystemColors.InactiveCaption;
            Name = "UCDigitalViewer";
            Size = new System.Drawing.Size(108, 103);
            Click += new System.EventHandler(UCDigitalViewer_Click);
            ResumeLayout(false);
        }

        public void DrawDigitInitialize()
        {
            // Example for a 100x100 client area with all margins 0.2: left top (20,20), right top
            // (80,20), both bottoms at y 80, and both middle points at y 20 + 60/2 = 50. Each call
            // adds picBox to Controls again, subscribes picBox_Click again, and replaces the
            // bitmap and Graphics with new ones sized to the current client area.
            try
            {
                int h = this.ClientSize.Height;
                int w = this.ClientSize.Width;

                pLeftTop.X = (int)(w * leftRemender);
                pLeftTop.Y = (int)(h * topRemender);

                pRightTop.X = (int)(w * (1 - rightRemender));
                pRightTop.Y = pLeftTop.Y;

                pLeftBottom.X = pLeftTop.X;
                pLeftBottom.Y = (int)(h * (1 - bottomRemender));

                pRightBottom.X = pRightTop.X;
                pRightBottom.Y = pLeftBottom.Y;

                pLeftMedium.X = pLeftTop.X;
                // Integer halving: with top 20 and bottom 81 the middle is 20 + 30 = 50, so the
                // lower half is one pixel taller than the upper half.
                pLeftMedium.Y = pLeftTop.Y + (pLeftBottom.Y - pLeftTop.Y) / 2;

                pRightMedium.X = pRightTop.X;
                pRightMedium.Y = pLeftMedium.Y;

                picBox.Dock = DockStyle.Fill;
                // Keeps the picture box behind any other child controls.
                picBox.SendToBack();
                picBox.Click += new EventHandler(picBox_Click);
                this.Controls.Add(picBox);
                // While disabled, the picture box receives no mouse input.
                picBox.Enabled = false;
                // A zero width or height makes the Bitmap constructor throw, and the catch then
                // leaves the bitmap and Graphics null, so later drawing produces nothing.
                btDrawArea = new Bitmap(w, h);
                graphicObject = Graphics.FromImage(btDrawArea);
            }
            catch (Exception ex)
            {
            }
        }

        private void UCDigitalViewer_MouseDown(object sender, MouseEventArgs e)
        {

        }

        private void picBox_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void picBox_Click(object sender, EventArgs e)
        {

        }

        public void RefreshDigit()
        {
            // Gives the picture box the btDrawArea bitmap object itself, and calls SendToBack
            // again so the box stays behind other child controls.
            try
            {
                picBox.Image = btDrawArea as Image;
                picBox.SendToBack();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 只能由刷新线程去调用
        /// </summary>
        public void DrawDigit(int digit, bool bDrawDPoint)
        {
            // Codes 0 to 9 draw digits and 10 to 15 the letters A, b, C, d, E, F. Code 16 lights
            // only the middle bar as a minus sign, and 17 leaves the character blank, so only the
            // dot can show. Any other code returns before Clear, leaving the previous picture and
            // settings unchanged. Before initialization graphicObject is null, so Clear throws and
            // the catch ends the call with nothing drawn.
            try
            {
                bool flag = (digit >= 0 && digit <= 17);
                if (!flag) return;
                drawNum = digit;
                bViewDPoint = bDrawDPoint;

                // Clears the whole bitmap first, so no bar from the previous character remains.
                graphicObject.Clear(bgSbr.Color);
                switch (digit)
                {
                    case 0:
                        drawD0();
                        break;
                    case 1:
                        drawD1();
                        break;
                    case 2:
                        drawD2();
                        break;
                    case 3:
                        drawD3();
                        break;
                    case 4:
                        drawD4();
                        break;
                    case 5:
                        drawD5();
                        break;
                    case 6:
                        drawD6();
                        break;
                    case 7:
                        drawD7();
                        break;
                    case 8:
                        drawD8();
                        break;
                    case 9:
                        drawD9();
                        break;
                    case 10:
                        drawDA();
                        break;
                    case 11:
                        drawDB();
                        break;
                    case 12:
                        drawDC();
                        break;
                    case 13:
                        drawDD();
                        break;
                    case 14:
                        drawDE();
                        break;
                    case 15:
                        drawDF();
                        break;
                    case 16:
                        drawNegative();
                        break;
                    case 17:
                        break;
                }

                // The dot is drawn after the bars, on top of them, and this also applies to code
                // 17.
                flag = bViewDPoint;
                if (flag)
                {
                    drawDPoint();
                }
            }
            catch (Exception ex)
            {

            }
        }

        #region drawBars
        /// <summary>
        /// 绘制负数符号
        /// </summary>
        private void drawNegative()
        {
            // The middle bar alone forms the minus sign.
            DrawGBar();
        }

        private void drawD0()
        {
            // Bar letters by position, as set by the bar methods' corner points: A top, B upper
            // left, C lower left, D bottom, E lower right, F upper right, G middle. Zero lights
            // every bar except G.
            DrawABar();
            DrawBBar();
            DrawCBar();
            DrawDBar();
            DrawEBar();
            DrawFBar();
        }

        private void drawD1()
        {
            // One is drawn with the two right-hand bars.
            DrawEBar();
            DrawFBar();
        }

        private void drawD2()
        {
            // Top, upper right, middle, lower left and bottom trace the 2.
            DrawABar();
            DrawFBar();
            DrawGBar();
            DrawCBar();
            DrawDBar();
        }

        private void drawD3()
        {
            DrawABar();
            DrawDBar();
            DrawEBar();
            DrawFBar();
            DrawGBar();
        }

        private void drawD4()
        {
            // Four is drawn with the upper left, both right-hand bars and the middle.
            DrawBBar();
            DrawEBar();
            DrawFBar();
            DrawGBar();
        }

        private void drawD5()
        {
            DrawABar();
            DrawBBar();
            DrawDBar();
            DrawEBar();
            DrawGBar();
        }

        private void drawD6()
        {
            DrawABar();
            DrawBBar();
            DrawCBar();
            DrawDBar();
            DrawEBar();
            DrawGBar();
        }

        private void drawD7()
        {
            // Seven is drawn with the top and the two right-hand bars.
            DrawABar();
            DrawEBar();
            DrawFBar();
        }

        private void drawD8()
        {
            // All seven bars are lit.
            DrawABar();
            DrawBBar();
            DrawCBar();
            DrawDBar();
            DrawEBar();
            DrawFBar();
            DrawGBar();
        }

        //9
        private void drawD9()
        {
            // Nine is the eight without the lower left bar.
            DrawABar();
            DrawBBar();
            DrawDBar();
            DrawEBar();
            DrawFBar();
            DrawGBar();
        }

        //A
        private void drawDA()
        {
            // A is the eight without the bottom bar.
            DrawABar();
            DrawBBar();
            DrawCBar();
            DrawEBar();
            DrawFBar();
            DrawGBar();
        }

        //b
        private void drawDB()
        {
            // A lower-case b: both left bars, bottom, lower right and middle.
            DrawBBar();
            DrawCBar();
            DrawDBar();
            DrawEBar();
            DrawGBar();
        }

        //C
        private void drawDC()
        {
            // C is drawn with the top, both left bars and the bottom.
            DrawABar();
            DrawBBar();
            DrawCBar();
            DrawDBar();
        }

        //d
        private void drawDD()
        {
            // A lower-case d: lower left, bottom, both right bars and middle.
            DrawCBar();
            DrawDBar();
            DrawEBar();
            DrawFBar();
            DrawGBar();
        }

        //E
        private void drawDE()
        {
            // E is the C with the middle bar added.
            DrawABar();
            DrawBBar();
            DrawCBar();
            DrawDBar();
            DrawGBar();
        }

        //F
        private void drawDF()
        {
            // F is the E without the bottom bar.
            DrawABar();
            DrawBBar();
            DrawCBar();
            DrawGBar();
        }

        /// <summary>
        /// 画点
        /// </summary>
        private void drawDPoint()
        {
            // The dot sits in the right margin, on the bottom line.
            if (btDrawArea == null || graphicObject == null)
            {
                return;
            }

            // With a 100x100 area and the defaults, the centre is (80 + 10, 80) = (90,80).
            int x = pRightBottom.X + (int)distanceFromDPointToBottomRight;
            int y = pRightBottom.Y;

            // FillEllipse takes a bounding box, so centre minus radius gives its top-left corner
            // and twice the radius its size: (82,72) and 16x16 for the example above.
            graphicObject.FillEllipse(frSbr, (int)(x - DPointRadius), (int)(y - DPointRadius), (int)(DPointRadius * 2), (int)(DPointRadius * 2));
        }

        /// <summary>
        /// 画 a条
        /// </summary>
        private void DrawABar()
        {
            // Top bar: a flat hexagon from the left top to the right top corner, with each tip
            // pulled in by the gap.
            if (btDrawArea == null || graphicObject == null)
            {
                return;
            }

            System.Drawing.Point[] pz = new System.Drawing.Point[6];
            pz[0].X = pLeftTop.X + (int)pixelOfEmptyBetweenTwoBars;
            pz[0].Y = pLeftTop.Y;

            // Bar length along x. Clamping the thickness to half of it keeps the pointed ends from
            // crossing. Example: a length of 60 keeps thickness 10, so widthHalf is 5 and the bar
            // spans y 15 to 25 around y 20.
            int width = pRightTop.X - pLeftTop.X; //向量
            int tmpWidth = (int)widthOfDigitalBar;
            if (tmpWidth * 2 > width)
            {
                tmpWidth = width / 2;
            }
            int widthHalf = tmpWidth / 2;

            // Vertex order: left tip, upper edge, right tip, lower edge. pz[0] and pz[3] are the
            // tips, and the other vertices lie widthHalf above or below the centre line.
            pz[1].X = pz[0].X + widthHalf;
            pz[1].Y = pz[0].Y - widthHalf;

            pz[3].X = pRightTop.X - (int)pixelOfEmptyBetweenTwoBars;
            pz[3].Y = pRightTop.Y;

            pz[2].X = pz[3].X - widthHalf;
            pz[2].Y = pz[3].Y - widthHalf;

            pz[4].X = pz[2].X;
            pz[4].Y = pz[3].Y + widthHalf;

            pz[5].X = pz[1].X;
            pz[5].Y = pz[4].Y;

            // White is filled first and the foreground over the same hexagon, so a translucent
            // foreground colour shows over white rather than over the background.
            graphicObject.FillPolygon(new SolidBrush(Color.White), pz);
            graphicObject.FillPolygon(frSbr, pz);
        }

        /// <summary>
        /// 画 b条
        /// </summary>
        private void DrawBBar()
        {
            // Upper-left vertical bar, from the left top corner down to the left middle point.
            if (btDrawArea == null || graphicObject == null)
            {
                return;
            }

            Point[] pz = new Point[6];
            pz[0].X = pLeftTop.X;
            pz[0].Y = pLeftTop.Y + (int)pixelOfEmptyBetweenTwoBars;

            // For vertical bars the length is the vertical span. Example: a client height of 30
            // gives top 6 and middle 15, so the length is 9, thickness 10 is cut to 4, and
            // widthHalf is 2.
            int width = pLeftMedium.Y - pLeftTop.Y;
            int tmpWidth = (int)widthOfDigitalBar;
            if (tmpWidth * 2 > width)
            {
                tmpWidth = width / 2;
            }
            int widthHalf = tmpWidth / 2;

            // Vertex order: top tip, right edge down to the bottom tip, then the left edge back
            // up. pz[1] and pz[2] lie widthHalf right of the side line, and pz[4] and pz[5] lie
            // widthHalf left of it, so the bar is centred on that line.
            pz[1].X = pz[0].X + widthHalf;
            pz[1].Y = pz[0].Y + widthHalf;

            pz[3].X = pLeftMedium.X;
            pz[3].Y = pLeftMedium.Y - (int)pixelOfEmptyBetweenTwoBars;

            pz[2].X = pz[3].X + widthHalf;
            pz[2].Y = pz[3].Y - widthHalf;

            pz[4].X = pz[3].X - widthHalf;
            pz[4].Y = pz[2].Y;

            pz[5].X = pz[4].X;
            pz[5].Y = pz[1].Y;

            graphicObject.FillPolygon(new SolidBrush(Color.White), pz);
            graphicObject.FillPolygon(frSbr, pz);
        }

        /// <summary>
        /// 画 c条
        /// </summary>
        private void DrawCBar()
        {
            // Lower-left bar, shaped like B, running from the left middle point to the left bottom
            // corner.
            if (btDrawArea == null || graphicObject == null)
            {
                return;
            }

            Point[] pz = new Point[6];
            pz[0].X = pLeftMedium.X;
            pz[0].Y = pLeftMedium.Y + (int)pixelOfEmptyBetweenTwoBars;

            // Measures the lower half, which integer halving can make one pixel longer than B's
            // span.
            int width = pLeftBottom.Y - pLeftMedium.Y;
            int tmpWidth = (int)widthOfDigitalBar;
            if (tmpWidth * 2 > width)
            {
                tmpWidth = width / 2;
            }
            int widthHalf = tmpWidth / 2;

            pz[1].X = pz[0].X + widthHalf;
            pz[1].Y = pz[0].Y + widthHalf;

            pz[3].X = pLeftBottom.X;
            pz[3].Y = pLeftBottom.Y - (int)pixelOfEmptyBetweenTwoBars;

            pz[2].X = pz[3].X + widthHalf;
            pz[2].Y = pz[3].Y - widthHalf;

            pz[4].X = pz[3].X - widthHalf;
            pz[4].Y = pz[2].Y;

            pz[5].X = pz[4].X;
            pz[5].Y = pz[1].Y;

            graphicObject.FillPolygon(new SolidBrush(Color.White), pz);
            graphicObject.FillPolygon(frSbr, pz);
        }

        /// <summary>
        /// 画 d条
        /// </summary>
        private void DrawDBar()
        {
            // Bottom bar, laid out like the top bar but along the bottom line.
            if (btDrawArea == null || graphicObject == null)
            {
                return;
            }

            Point[] pz = new Point[6];
            pz[0].X = pLeftBottom.X + (int)pixelOfEmptyBetweenTwoBars;
            pz[0].Y = pLeftBottom.Y;

            int width = pRightBottom.X - pLeftBottom.X;//向量
            int tmpWidth = (int)widthOfDigitalBar;
            if (tmpWidth * 2 > width)
            {
                tmpWidth = width / 2;
            }
            int widthHalf = tmpWidth / 2;

            pz[1].X = pz[0].X + widthHalf;
            pz[1].Y = pz[0].Y - widthHalf;

            pz[3].X = pRightBottom.X - (int)pixelOfEmptyBetweenTwoBars;
            pz[3].Y = pRightBottom.Y;

            pz[2].X = pz[3].X - widthHalf;
            pz[2].Y = pz[3].Y - widthHalf;

            pz[4].X = pz[2].X;
            pz[4].Y = pz[3].Y + widthHalf;

            pz[5].X = pz[1].X;
            pz[5].Y = pz[4].Y;

            graphicObject.FillPolygon(new SolidBrush(Color.White), pz);
            graphicObject.FillPolygon(frSbr, pz);
        }

        /// <summary>
        /// 画 e条
        /// </summary>
        private void DrawEBar()
        {
            // Lower-right bar, built like C but on the right side, from the right middle point to
            // the right bottom corner.
            if (btDrawArea == null || graphicObject == null)
            {
                return;
            }

            Point[] pz = new Point[6];
            pz[0].X = pRightMedium.X;
            pz[0].Y = pRightMedium.Y + (int)pixelOfEmptyBetweenTwoBars;

            int width = pRightBottom.Y - pRightMedium.Y;
            int tmpWidth = (int)widthOfDigitalBar;
            if (tmpWidth * 2 > width)
            {
                tmpWidth = width / 2;
            }
            int widthHalf = tmpWidth / 2;

            pz[1].X = pz[0].X + widthHalf;
            pz[1].Y = pz[0].Y + widthHalf;

            pz[3].X = pRightBottom.X;
            pz[3].Y = pRightBottom.Y - (int)pixelOfEmptyBetweenTwoBars;

            pz[2].X = pz[3].X + widthHalf;
            pz[2].Y = pz[3].Y - widthHalf;

            pz[4].X = pz[3].X - widthHalf;
            pz[4].Y = pz[2].Y;

            pz[5].X = pz[4].X;
            pz[5].Y = pz[1].Y;

            graphicObject.FillPolygon(new SolidBrush(Color.White), pz);
            graphicObject.FillPolygon(frSbr, pz);
        }

        /// <summary>
        /// 画 f条
        /// </summary>
        private void DrawFBar()
        {
            // Upper-right bar, built like B but on the right side, from the right top corner to
            // the right middle point.
            if (btDrawArea == null || graphicObject == null)
            {
                return;
            }

            Point[] pz = new Point[6];
            pz[0].X = pRightTop.X;
            pz[0].Y = pRightTop.Y + (int)pixelOfEmptyBetweenTwoBars;

            int width = pRightMedium.Y - pRightTop.Y;
            int tmpWidth = (int)widthOfDigitalBar;
            if (tmpWidth * 2 > width)
            {
                tmpWidth = width / 2;
            }
            int widthHalf = tmpWidth / 2;

            pz[1].X = pz[0].X + widthHalf;
            pz[1].Y = pz[0].Y + widthHalf;

            pz[3].X = pRightMedium.X;
            pz[3].Y = pRightMedium.Y - (int)pixelOfEmptyBetweenTwoBars;

            pz[2].X = pz[3].X + widthHalf;
            pz[2].Y = pz[3].Y - widthHalf;

            pz[4].X = pz[3].X - widthHalf;
            pz[4].Y = pz[2].Y;

            pz[5].X = pz[4].X;
            pz[5].Y = pz[1].Y;

            graphicObject.FillPolygon(new SolidBrush(Color.White), pz);
            graphicObject.FillPolygon(frSbr, pz);
        }

        /// <summary>
        /// 画 g条
        /// </summary>
        private void DrawGBar()
        {
            // Middle bar along the line through both middle points, built like A; it also serves
            // alone as the minus sign.
            if (btDrawArea == null || graphicObject == null)
            {
                return;
            }

            Point[] pz = new Point[6];
            pz[0].X = pLeftMedium.X + (int)pixelOfEmptyBetweenTwoBars;
            pz[0].Y = pLeftMedium.Y;

            int width = pRightMedium.X - pLeftMedium.X;//向量
            int tmpWidth = (int)widthOfDigitalBar;
            if (tmpWidth * 2 > width)
            {
                tmpWidth = width / 2;
            }
            int widthHalf = tmpWidth / 2;

            pz[1].X = pz[0].X + widthHalf;
            pz[1].Y = pz[0].Y - widthHalf;

            pz[3].X = pRightMedium.X - (int)pixelOfEmptyBetweenTwoBars;
            pz[3].Y = pRightMedium.Y;

            pz[2].X = pz[3].X - widthHalf;
            pz[2].Y = pz[3].Y - widthHalf;

            pz[4].X = pz[2].X;
            pz[4].Y = pz[3].Y + widthHalf;

            pz[5].X = pz[1].X;
            pz[5].Y = pz[4].Y;

            graphicObject.FillPolygon(new SolidBrush(Color.White), pz);
            graphicObject.FillPolygon(frSbr, pz);
        }
        #endregion

        #endregion

        /// <summary>
        /// Disposes the designer component container when disposing is true, then lets the base
        /// control dispose itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
