/*
 * Plots timestamped values as markers joined by lines, with time in seconds on the x axis and
 * doubles on the y axis, inside drawRct. AddPoints stores the arrays and rescales y. CalPoint
 * turns the current ranges into per-pixel scales, axis label texts and the pts screen positions,
 * which DrawContent and the mouse handlers read, so the zoom methods follow each range change with
 * CalPoint and then DrawPic. Hovering with no button pressed shows a value box for the marker
 * under the cursor. Area zoom is click based: a first left click sets an anchor, button-free moves
 * draw a dashed box, a second click zooms, and a right press cancels.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace pictureView
{
    public partial class C2DPicViewerXTime : C2DPicviewer
    {
        /// <summary>
        /// Full x range set through XMaxOriginal/XMinOriginal; DrawOriginal copies it back into
        /// xMax/xMin to undo zooming.
        /// </summary>
        protected DateTime xMaxOriginal;
        protected DateTime xMinOriginal;
        /// <summary>
        /// Visible x range; CalPoint maps xMin to drawRct.Left and xMax to drawRct.Right.
        /// </summary>
        protected DateTime xMax;
        protected DateTime xMin;
        /// <summary>
        /// xArr and yArr are the caller's arrays held by reference and paired by index; only the
        /// first arrLen entries are read.
        /// </summary>
        protected DateTime[] xArr;
        protected double[] yArr;
        /// <summary>
        /// Screen position of each sample, index-aligned with xArr/yArr and rebuilt by CalPoint; it
        /// is stale after AddPoints until CalPoint runs.
        /// </summary>
        protected Point[] pts;
        protected int arrLen;
        /// <summary>
        /// Seconds of time per horizontal pixel, e.g. a 1-day range (86400 s) over 800 pixels gives
        /// 108.
        /// </summary>
        protected double xValuePerPixel;
        /// <summary>
        /// Y units per vertical pixel; negative because drawRct.Top is above drawRct.Bottom on
        /// screen, e.g. range 0..10 with Top 20 and Bottom 420 gives 10 / -400 = -0.025.
        /// </summary>
        protected double yValuePerPixel;

        public C2DPicViewerXTime()
        {
            InitializeComponent();
            // Round-trips Now through text with no fractional seconds, truncating it to a whole
            // second as every x setter does; the default range is the 24 hours up to now.
            xMaxOriginal = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd H:mm:ss"));
            xMinOriginal = xMaxOriginal - new TimeSpan(1, 0, 0, 0);
            xMax = xMaxOriginal;
            xMin = xMinOriginal;
            drawPointStyle = new CDrawPointSquare(2, 2);

            // Default chart title, drawn below the x axis labels when it is not empty.
            picName = "趋势图";
            originalPointXPercent = 0.0;
            originalPointYPercent = 1.0;
        }

        public virtual DateTime XMaxOriginal
        {
            get { return xMaxOriginal; }
            set
            {
                // Same whole-second truncation as the constructor, e.g. 12:00:05.7 becomes
                // 12:00:05; the visible xMax is reset too, so the next CalPoint uses the new
                // bound.
                xMaxOriginal = DateTime.Parse(value.ToString("yyyy-MM-dd H:mm:ss"));
                xMax = xMaxOriginal;
            }
        }
        public virtual DateTime XMinOriginal
        {
            get { return xMinOriginal; }
            set
            {
                // Resets xMin as well, so setting both originals gives the full range at the next
                // CalPoint without calling DrawOriginal.
                xMinOriginal = DateTime.Parse(value.ToString("yyyy-MM-dd H:mm:ss"));
                xMin = xMinOriginal;
            }
        }
        public virtual DateTime XMax
        {
            get { return xMax; }
            set
            {
                // Changes only the visible bound; nothing here recalculates, so CalPoint and
                // DrawPic must follow for the chart to change.
                xMax = DateTime.Parse(value.ToString("yyyy-MM-dd H:mm:ss"));
            }
        }
        public virtual DateTime XMin
        {
            get { return xMin; }
            set
            {
                xMin = DateTime.Parse(value.ToString("yyyy-MM-dd H:mm:ss"));
            }
        }

        /// <summary>
        /// No check keeps YMin below YMax; CalPoint divides by their difference, so equal values
        /// give a zero yValuePerPixel.
        /// </summary>
        public virtual double YMax
        {
            get { return yMax; }
            set { yMax = value; }
        }
        public virtual double YMin
        {
            get { return yMin; }
            set { yMin = value; }
        }

        /// <summary>
        /// YMaxOriginal is also overwritten by AutomateScaleXY whenever data is added.
        /// </summary>
        public virtual double YMaxOriginal
        {
            get { return yMaxOriginal; }
            set { yMaxOriginal = value; }
        }
        public virtual double YMinOriginal
        {
            get { return yMinOriginal; }
            set { yMinOriginal = value; }
        }

        
        /// <summary>
        /// Keeps the caller's arrays rather than copies and truncates each timestamp to whole
        /// seconds in place, so the caller's xArr is modified. arrLen must not exceed either
        /// array's length; an out-of-range index throws, the catch ends the method, and earlier
        /// entries stay truncated with no rescaling. Neither CalPoint nor DrawPic is called here.
        /// </summary>
        public virtual void AddPoints(int arrLen, DateTime[] xArr, double[] yArr)
        {
            try
            {
                this.arrLen = arrLen;
                this.xArr = xArr;
                this.yArr = yArr;
                for (int i = 0; i < arrLen; ++i)
                {
                    this.xArr[i] = DateTime.Parse(this.xArr[i].ToString("yyyy-MM-dd H:mm:ss"));
                }

                // Rescales only y from the new data; the x range stays as set through the
                // properties.
                AutomateScaleXY();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Sets the original and visible y top to 1.5 times the largest of the first arrLen values,
        /// e.g. a maximum of 8 gives 12. With no data, or a result at or below yMin, yMaxOriginal
        /// keeps its value, but yMax is still reset to it, which undoes any y zoom.
        /// </summary>
        public virtual void AutomateScaleXY()
        {
            try
            {
                // This local shadows the yMax field; NaN marks that no sample has been seen yet,
                // so the first value seeds the maximum whatever its sign.
                double yMax = double.NaN;
                for (int i = 0; i < arrLen; ++i)
                {
                    if (double.IsNaN(yMax))
                    {
                        yMax = yArr[i];
                    }
                    else if (yArr[i] > yMax)
                    {
                        yMax = yArr[i];
                    }
                }
                // Example: yMin 0 and a maximum of -2 give -3, which is not above 0, so the old
                // top stays.
                if (!double.IsNaN(yMax) && (yMax * 3) / 2 > yMin)
                {
                    yMaxOriginal = (yMax * 3) / 2;
                }
                this.yMax = yMaxOriginal;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Must run after any range or data change and before DrawContent or the hover code, since
        /// they read pts, the per-pixel scales and the label texts filled here.
        /// </summary>
        public override void CalPoint()
        {
            try
            {
                // Runs first; the code below reads drawRct and the two label lists as the base
                // class leaves them.
                base.CalPoint();
                TimeSpan ts = xMax - xMin;
                xValuePerPixel = ts.TotalSeconds / (drawRct.Right - drawRct.Left);
                yValuePerPixel = (yMax - yMin) / (drawRct.Top - drawRct.Bottom);
                LinkedListNode<CCoordinatePos> item = xPointCoordinatePos.First;
                LinkedListNode<CCoordinatePos> tmp = item;
                while (tmp != null)
                {
                    // Only the first and last x ticks get a date text; middle ticks get an empty
                    // string, which DrawContent still measures and draws as nothing.
                    if (tmp == xPointCoordinatePos.First || tmp == xPointCoordinatePos.Last)
                    {
                        // Pixel offset times seconds per pixel, truncated to whole seconds, e.g.
                        // 400 px at 108 s/px is 43200 s, 12 hours after xMin.
                        ts = new TimeSpan(0, 0, 0, (int)((tmp.Value.start.X - drawRct.Left) * xValuePerPixel));
                        tmp.Value.coorStr = (xMin + ts).ToString("yyyy-MM-dd H:mm:ss");
                    }
                    else
                    {
                        tmp.Value.coorStr = "";
                    }
                    tmp = tmp.Next;
                }
                LinkedListNode<CCoordinatePos> item2 = yPointCoordinatePos.Last;
                tmp = item2;
                while (tmp != null)
                {
                    // Inverse of the pts mapping: start.Y 220 with Bottom 420, yMin 0 and -0.025
                    // per pixel gives 0 + (-200)(-0.025) = 5.
                    double yval = yMin + (tmp.Value.start.Y - drawRct.Bottom) * yValuePerPixel;
                    // An empty precision string falls back to two decimals.
                    if (yCoordinatePrecisionStr != "")
                        tmp.Value.coorStr = yval.ToString(yCoordinatePrecisionStr);
                    else
                        tmp.Value.coorStr = yval.ToString("0.00");
                    tmp = tmp.Previous;
                }

                // Reallocated on each call, so pts has exactly arrLen entries for the current
                // data.
                pts = new Point[arrLen];
                for (int i = 0; i < arrLen; ++i)
                {
                    ts = xArr[i] - xMin;
                    // Example: a sample 3 hours (10800 s) after xMin at 108 s/px lands 100 px
                    // right of drawRct.Left; the int cast truncates toward zero.
                    pts[i].X = drawRct.Left + (int)(ts.TotalSeconds / xValuePerPixel);
                    // Dividing by the negative scale moves larger values up, e.g. 5 at -0.025 per
                    // pixel is 200 px above Bottom.
                    pts[i].Y = drawRct.Bottom + (int)((yArr[i] - yMin) / yValuePerPixel);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Relies on CalPoint having filled pts and the label texts; markers and lines come after
        /// the labels, so they paint over them.
        /// </summary>
        protected override void DrawContent(Graphics graphicsObject)
        {
            try
            {
                // Base drawing comes first, so everything below is painted on top of it.
                base.DrawContent(graphicsObject);
                PointF p = new PointF();
                SizeF sz = new SizeF();
                sbrForDrawing.Color = coordinateStrStyle.Color;
                LinkedListNode<CCoordinatePos> item = xPointCoordinatePos.First;
                while (item != null)
                {
                    sz = graphicsObject.MeasureString(item.Value.coorStr, coordinateStrStyle.Font);
                    // First x label starts at its tick, last ends at its tick, and others are
                    // centered on theirs, keeping the end labels within the axis width.
                    if (item == xPointCoordinatePos.First)
                        graphicsObject.DrawString(item.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, item.Value.start.X, item.Value.start.Y);
                    else if (item == xPointCoordinatePos.Last)
                        graphicsObject.DrawString(item.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, 
                            item.Value.start.X - sz.Width, item.Value.start.Y);
                    else
                        graphicsObject.DrawString(item.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, 
                            item.Value.start.X - sz.Width / 2, item.Value.start.Y);
                    item = item.Next;
                }
                // Height of the last measured x label, reused to place the axis name and title
                // below the labels; zero if the x list is empty.
                float coordinateStrHeight = sz.Height;
                item = yPointCoordinatePos.First;
                while(item != null)
                {
                    sz = graphicsObject.MeasureString(item.Value.coorStr, coordinateStrStyle.Font);
                    // Y labels end at their tick; the first label's top is at its tick, the last
                    // label's bottom is at its tick, and others are vertically centered.
                    if (item == yPointCoordinatePos.First)
                        graphicsObject.DrawString(item.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, 
                            item.Value.start.X - sz.Width, item.Value.start.Y);
                    else if (item == yPointCoordinatePos.Last)
                        graphicsObject.DrawString(item.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, 
                            item.Value.start.X - sz.Width, item.Value.start.Y - sz.Height);
                    else
                        graphicsObject.DrawString(item.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, 
                            item.Value.start.X - sz.Width, item.Value.start.Y - sz.Height / 2);
                    item = item.Next;
                }
                
                sbrForDrawing.Color = xUnitStrStyle.Color;
                sz = graphicsObject.MeasureString(xCoordinateName, xUnitStrStyle.Font);
                // Axis name is right-aligned at drawRct.Right, one label height below the bottom
                // edge so it sits under the tick labels.
                graphicsObject.DrawString(xCoordinateName, xUnitStrStyle.Font, sbrForDrawing,
                    drawRct.Right - sz.Width, drawRct.Bottom + coordinateStrHeight);
                sbrForDrawing.Color = yUnitStrStyle.Color;
                string yCoordinateFullName = "";
                if (yCoordinateUnitName == "")
                    yCoordinateFullName = yCoordinateName;
                else
                    yCoordinateFullName = yCoordinateName + "/" + yCoordinateUnitName;
                sz = graphicsObject.MeasureString(yCoordinateFullName, yUnitStrStyle.Font);
                // Shifted left by the name width but never more than leftReminderOfDrawPart, so a
                // longer name starts at that margin and runs right over the plot.
                graphicsObject.DrawString(yCoordinateFullName, yUnitStrStyle.Font, sbrForDrawing,
                    (float)(drawRct.Left - ((sz.Width >= leftReminderOfDrawPart) ? leftReminderOfDrawPart : sz.Width)), drawRct.Top - sz.Height);
                if (picName != "")
                {
                    sbrForDrawing.Color = picNameStrStyle.Color;
                    sz = graphicsObject.MeasureString(picName, picNameStrStyle.Font);
                    // The title's left edge, not its center, is at the horizontal middle of
                    // drawRct, 1.5 label heights below the bottom.
                    graphicsObject.DrawString(picName, picNameStrStyle.Font, sbrForDrawing,
                    (drawRct.Left + drawRct.Right) / 2, (int)(drawRct.Bottom + coordinateStrHeight * 3 / 2));
                }
                // The cast in each case assumes DrawPointType matches the concrete style class.
                switch (drawPointStyle.DrawPointType)
                {
                    case EDrawPointType.None:
                        break;
                    case EDrawPointType.Circle:
                        {
                            sbrForDrawing.Color = drawPointStyle.Color;
                            int rds = ((CDrawPointCircle)drawPointStyle).Radius;
                            int drds = rds * 2;
                            for (int i = 0; i < arrLen; ++i)
                            {
                                // Points outside drawRct after zooming are skipped rather than
                                // clipped.
                                if (drawRct.Contains(pts[i]))
                                {
                                    // Bounds start one radius up and left, so the circle is
                                    // centered on the sample.
                                    graphicsObject.FillEllipse(sbrForDrawing, pts[i].X - rds, pts[i].Y - rds, drds, drds);
                                }
                            }
                            break;
                        }
                    case EDrawPointType.Square:
                        {
                            sbrForDrawing.Color = drawPointStyle.Color;
                            int HalfHeight = ((CDrawPointSquare)drawPointStyle).HalfHeihgt;
                            int HalfWidth = ((CDrawPointSquare)drawPointStyle).HalfWidth;
                            int Height = HalfHeight * 2;
                            int Width = HalfWidth * 2;
                            for (int i = 0; i < arrLen; ++i)
                            {
                                if (drawRct.Contains(pts[i]))
                                {
                                    // Bounds start one half-size up and left, so the square is
                                    // centered on the sample.
                                    graphicsObject.FillRectangle(sbrForDrawing, pts[i].X - HalfWidth, pts[i].Y - HalfHeight, Width, Height);
                                }
                            }
                            break;
                        }
                    default:
                        break;
                }
                penForDrawing.Color = picLineStyle.Color;
                penForDrawing.DashStyle = picLineStyle.Style;
                penForDrawing.Width = picLineStyle.Width;
                // A segment is drawn only when both ends are inside drawRct, so a segment crossing
                // the edge after zooming is left out entirely.
                for (int i = 0; i < arrLen - 1; ++i)
                {
                    if (drawRct.Contains(pts[i]) && drawRct.Contains(pts[i + 1]))
                    {
                        graphicsObject.DrawLine(penForDrawing, pts[i], pts[i + 1]);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Zooms x in by halving the span while xMin stays fixed, e.g. 1 day (86400 s) becomes 12
        /// hours; a 15 s span gives 7, raised to the 10 s floor.
        /// </summary>
        public override void MakeXBigger()
        {
            try
            {
                base.MakeXBigger();
                TimeSpan ts = xMax - xMin;
                int newTS = (int)(ts.TotalSeconds / 2.0);
                if (newTS < 10) newTS = 10;
                ts = new TimeSpan(0, 0, 0, newTS);
                xMax = xMin + ts;
                CalPoint();
                DrawPic();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Zooms x out by doubling the span from xMin, e.g. 86400 s to 172800 s, capped at three
        /// 365-day years (94,608,000 s), which still fits in an int.
        /// </summary>
        public override void MakeXSmaller()
        {
            try
            {
                base.MakeXSmaller();
                TimeSpan ts = xMax - xMin;
                int newTS = (int)(ts.TotalSeconds * 2.0);
                if (newTS > 60 * 60 * 24 * 365 * 3) newTS = 60 * 60 * 24 * 365 * 3;
                ts = new TimeSpan(0, 0, 0, newTS);
                xMax = xMin + ts;
                CalPoint();
                DrawPic();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Restores the original ranges, yMin too, so an area zoom is undone.
        /// </summary>
        public override void DrawOriginal()
        {
            try
            {
                base.DrawOriginal();
                xMax = xMaxOriginal;
                xMin = xMinOriginal;
                yMax = yMaxOriginal;
                yMin = yMinOriginal;
                // CalPoint must follow the restore so pts and labels match the original ranges
                // before DrawPic.
                CalPoint();
                DrawPic();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Halves the span by moving only yMax, with yMin as the fixed bottom. The floor keeps the
        /// span from reaching zero and breaking the divisions in CalPoint.
        /// </summary>
        public override void MakeYBigger()
        {
            try
            {
                base.MakeYBigger(); 
                // Example: yMin 2 and yMax 10 give a new top of 6.
                double newY = yMin + (yMax - yMin) / 2.0;
                if (newY < yMin + 0.000001) newY = yMin + 0.000001;
                yMax = newY;
                CalPoint();
                DrawPic();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Zooms y out by doubling yMax itself rather than the span, e.g. yMin 5 and yMax 10 give a
        /// top of 20 and a span of 15; the top is capped at 1024000.
        /// </summary>
        public override void MakeYSmaller()
        {
            try
            {
                base.MakeYSmaller();
                double newY = yMax * 2.0;
                if (newY > 1024000.0) newY = 1024000.0;
                yMax = newY;
                CalPoint();
                DrawPic();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Finds the first visible sample whose marker box contains the cursor and draws a two-line
        /// time/value box beside it on a copy of frImage. For Circle and Square styles the copy is
        /// assigned to FrImage whether or not a sample was hit; with style None nothing is drawn.
        /// </summary>
        protected virtual void None_MouseMove(object sender, MouseEventArgs e)
        {
             try
            {
                Point mousePos = e.Location;
                // Works on a clone so frImage itself is not drawn on.
                Image _img = (Image)frImage.Clone();
                switch (drawPointStyle.DrawPointType)
                {
                    case EDrawPointType.None:
                        break;
                    case EDrawPointType.Circle:
                        {
                            sbrForDrawing.Color = cursorBackGroundColor;
                            int rds = ((CDrawPointCircle)drawPointStyle).Radius;
                            int drds = rds * 2;
                            for (int i = 0; i < arrLen; ++i)
                            {
                                // The hit test uses the marker's bounding square, so points in its
                                // corners outside the circle still count.
                                if (drawRct.Contains(pts[i]) && (mousePos.X >= pts[i].X - rds && mousePos.X <= pts[i].X + rds && mousePos.Y <= pts[i].Y + rds && mousePos.Y >= pts[i].Y - rds))
                                {
                                    string str = "";
                                    Graphics g = Graphics.FromImage(_img);
                                    str = xCoordinateName + ":" + this.xArr[i].ToString("yyyy-MM-dd H:mm:ss") + xCoordinateUnitName + "\r\n";
                                    str += yCoordinateName + ":" + this.yArr[i].ToString(yCursorPrecisionStr) + yCoordinateUnitName;
                                    SizeF strArea = g.MeasureString(str, cursorStrStyle.Font);
                                    // The box sits 3 px right of and above the sample, e.g. sample
                                    // (300,50) and text 120x30 give (303,17,120,30).
                                    Rectangle rct = new Rectangle(pts[i].X + 3, pts[i].Y - 3 - (int)strArea.Height, (int)strArea.Width, (int)strArea.Height);
                                    // Flips below when the box would go above the control, e.g.
                                    // sample Y 20 gives top -13, moved down by 30 to 17; the next
                                    // line flips it left past the right edge the same way.
                                    if (rct.Top < this.ClientRectangle.Top) rct.Y = rct.Y + rct.Height;
                                    if (rct.Right > this.ClientRectangle.Right) rct.X = rct.X - rct.Width;
                                    g.FillRectangle(sbrForDrawing, rct);
                                    // The brush is left in the text color; the case sets it back
                                    // to the background color on the next call.
                                    sbrForDrawing.Color = cursorStrStyle.Color;
                                    g.DrawString(str, cursorStrStyle.Font, sbrForDrawing, rct.X, rct.Y);
                                    // Only the first matching sample gets a box.
                                    break;
                                }
                            }
                            FrImage = _img;
                            break;
                        }
                    case EDrawPointType.Square:
                        {
                            sbrForDrawing.Color = cursorBackGroundColor;
                            int HalfHeight = ((CDrawPointSquare)drawPointStyle).HalfHeihgt;
                            int HalfWidth = ((CDrawPointSquare)drawPointStyle).HalfWidth;
                            int Height = HalfHeight * 2;
                            int Width = HalfWidth * 2;
                            for (int i = 0; i < arrLen; ++i)
                            {
                                // Same hit test and box placement as the Circle case, using the
                                // square's half-sizes.
                                if (drawRct.Contains(pts[i]) && (mousePos.X >= pts[i].X - HalfWidth && mousePos.X <= pts[i].X + HalfWidth && mousePos.Y <= pts[i].Y + HalfHeight && mousePos.Y >= pts[i].Y - HalfHeight))
                                {
                                    string str = "";
                                    Graphics g = Graphics.FromImage(_img);
                                    str = xCoordinateName + ":" + this.xArr[i].ToString("yyyy-MM-dd H:mm:ss") + xCoordinateUnitName + "\r\n";
                                    str += yCoordinateName + ":" + this.yArr[i].ToString(yCursorPrecisionStr) + yCoordinateUnitName;
                                    SizeF strArea = g.MeasureString(str, cursorStrStyle.Font);
                                    Rectangle rct = new Rectangle(pts[i].X + 3, pts[i].Y - 3 - (int)strArea.Height, (int)strArea.Width, (int)strArea.Height);
                                    if (rct.Top < this.ClientRectangle.Top) rct.Y = rct.Y + rct.Height;
                                    if (rct.Right > this.ClientRectangle.Right) rct.X = rct.X - rct.Width;
                                    g.FillRectangle(sbrForDrawing, rct);
                                    sbrForDrawing.Color = cursorStrStyle.Color;
                                    g.DrawString(str, cursorStrStyle.Font, sbrForDrawing, rct.X, rct.Y);
                                    break;
                                }
                            }
                            FrImage = _img;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Cancels a pending area selection so the next left click starts a new anchor, then
        /// redraws the chart.
        /// </summary>
        protected virtual void RightMouseDown(object sender, MouseEventArgs e)
        {
            bLeftMouseClicked = false;
            DrawPic();
        }
        
        private void C2DPicViewerXTime_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                // Only button-free moves are handled; the selection box follows the cursor between
                // two clicks, not during a drag.
                if (e.Button == MouseButtons.None)
                {
                    switch (leftMousePurpose)
                    {
                        case ELeftMousePurpose.None://检查是否有绘图点
                            this.None_MouseMove(sender, e);
                            break;
                        case ELeftMousePurpose.CursorValue:
                            break;
                        case ELeftMousePurpose.AreaScale:
                            this.AreaScale_LeftMouseMove(sender, e);
                            break;
                        default:
                            break;
                    }
                }
                else if (e.Button == MouseButtons.Right)
                { 
                }
            }
            catch (Exception ex)
            {
            }
        }
        private void C2DPicViewerXTime_MouseHover(object sender, EventArgs e)
        {
            
        }
        /// <summary>
        /// Applies the area zoom on the second left click: normalizes anchor and current point into
        /// a rectangle, clips it to drawRct, and maps its edges back to data values with the
        /// current scales.
        /// </summary>
        protected virtual void AreaScale_LeftMouseUp(object sender, MouseEventArgs e)
        {
            //范围修改和尺寸调整

            Rectangle rct = new Rectangle();
            if (e.X >= leftMouseClickPos.X)
            {
                rct.X = leftMouseClickPos.X;
                rct.Width = e.X - leftMouseClickPos.X;
            }
            else
            {
                rct.X = e.X;
                rct.Width = leftMouseClickPos.X - e.X;
            }
            if (e.Y >= leftMouseClickPos.Y)
            {
                rct.Y = leftMouseClickPos.Y;
                rct.Height = e.Y - leftMouseClickPos.Y;
            }
            else
            {
                rct.Y = e.Y;
                rct.Height = leftMouseClickPos.Y - e.Y;
            }

            // A selection wholly outside drawRct becomes empty here and is ignored.
            rct.Intersect(drawRct);
            if (rct.Width > 0 && rct.Height > 0)
            {
                // xMax must be computed before xMin moves, since both offsets are measured from
                // the old xMin. Example: Left 40, 108 s/px, box from 140 to 240 px give xMin
                // +10800 s and xMax +21600 s.
                xMax = xMin + new TimeSpan(0, 0, 0, (int)((rct.Right - drawRct.Left) * xValuePerPixel));
                xMin = xMin + new TimeSpan(0, 0, 0, (int)((rct.Left - drawRct.Left) * xValuePerPixel));
                // Same order for y, yMax first from the old yMin. Example: Bottom 420, -0.025 per
                // pixel, yMin 0, box top 220 and bottom 320 give yMax 5 and yMin 2.5.
                yMax = (rct.Top - drawRct.Bottom) * yValuePerPixel + yMin;
                yMin = (rct.Bottom - drawRct.Bottom) * yValuePerPixel + yMin;
                CalPoint();
                DrawPic();
            }
        }
        /// <summary>
        /// Left clicks alternate with bLeftMouseClicked: the first records the area anchor and sets
        /// the flag, the second applies the zoom and clears it; the flag toggles whatever
        /// leftMousePurpose is.
        /// </summary>
        private void C2DPicViewerXTime_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (bLeftMouseClicked)
                    {
                        switch (leftMousePurpose)
                        {
                            case ELeftMousePurpose.None:
                                break;
                            case ELeftMousePurpose.CursorValue:
                                break;
                            case ELeftMousePurpose.AreaScale:
                                this.AreaScale_LeftMouseUp(sender, e);
                                break;
                            default:
                                break;
                        }
                        bLeftMouseClicked = false;
                    }
                    else
                    {
                        switch (leftMousePurpose)
                        {
                            case ELeftMousePurpose.None:
                                break;
                            case ELeftMousePurpose.CursorValue:
                                break;
                            case ELeftMousePurpose.AreaScale:
                                this.AreaScale_LeftMouseDown(sender, e);
                                break;
                            default:
                                break;
                        }
                        bLeftMouseClicked = true;
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                }
            }
            catch (Exception ex)
            {
            }
        }
        private void C2DPicViewerXTime_Paint(object sender, PaintEventArgs e)
        {
        }
        /// <summary>
        /// Runs the same marker hit test as hovering for a left press; the loop stops at the first
        /// hit and nothing is drawn.
        /// </summary>
        protected virtual void None_LeftMouseDown(object sender, MouseEventArgs e)
        {
             try
            {
                Point mousePos = e.Location;
                Image _img = (Image)frImage.Clone();
                switch (drawPointStyle.DrawPointType)
                {
                    case EDrawPointType.None:
                        break;
                    case EDrawPointType.Circle:
                        {
                            sbrForDrawing.Color = cursorBackGroundColor;
                            int rds = ((CDrawPointCircle)drawPointStyle).Radius;
                            int drds = rds * 2;
                            for (int i = 0; i < arrLen; ++i)
                            {
                                if (drawRct.Contains(pts[i]) && (mousePos.X >= pts[i].X - rds && mousePos.X <= pts[i].X + rds && mousePos.Y <= pts[i].Y + rds && mousePos.Y >= pts[i].Y - rds))
                                {
                                    break;
                                }
                            }
                            break;
                        }
                    case EDrawPointType.Square:
                        {
                            sbrForDrawing.Color = cursorBackGroundColor;
                            int HalfHeight = ((CDrawPointSquare)drawPointStyle).HalfHeihgt;
                            int HalfWidth = ((CDrawPointSquare)drawPointStyle).HalfWidth;
                            int Height = HalfHeight * 2;
                            int Width = HalfWidth * 2;
                            for (int i = 0; i < arrLen; ++i)
                            {
                                if (drawRct.Contains(pts[i]) && (mousePos.X >= pts[i].X - HalfWidth && mousePos.X <= pts[i].X + HalfWidth && mousePos.Y <= pts[i].Y + HalfHeight && mousePos.Y >= pts[i].Y - HalfHeight))
                                {
                                    break;
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Records the anchor corner for the area box; only the first click of a pair reaches here.
        /// </summary>
        protected virtual void AreaScale_LeftMouseDown(object sender, MouseEventArgs e)
        {
            leftMouseClickPos = e.Location;
        }
        /// <summary>
        /// While the anchor is set, draws the selection box between anchor and cursor, using the
        /// same normalize-and-clip steps as AreaScale_LeftMouseUp.
        /// </summary>
        protected virtual void AreaScale_LeftMouseMove(object sender, MouseEventArgs e)
        {
            if (bLeftMouseClicked)//画上虚线框体
            {
                Rectangle rct = new Rectangle();
                if (e.X >= leftMouseClickPos.X)
                {
                    rct.X = leftMouseClickPos.X;
                    rct.Width = e.X - leftMouseClickPos.X;
                }
                else 
                {
                    rct.X = e.X;
                    rct.Width = leftMouseClickPos.X - e.X;
                }
                if (e.Y >= leftMouseClickPos.Y)
                {
                    rct.Y = leftMouseClickPos.Y;
                    rct.Height = e.Y - leftMouseClickPos.Y;
                }
                else
                {
                    rct.Y = e.Y;
                    rct.Height = leftMouseClickPos.Y - e.Y;
                }

                rct.Intersect(drawRct);
                if (rct.Width != 0 && rct.Height != 0)
                {
                    // The box is drawn on a clone rather than on frImage and handed to
                    // ShowBoxImage.
                    Image _img = (Image)frImage.Clone();
                    Graphics g = Graphics.FromImage(_img);
                    penForDrawing.Color = cursorLineStyle.Color;
                    penForDrawing.DashStyle = cursorLineStyle.Style;
                    penForDrawing.Width = cursorLineStyle.Width;
                    g.DrawRectangle(penForDrawing, rct);
                    g.Dispose();
                    ShowBoxImage(_img);
                }
            }
        }

        /// <summary>
        /// A right press cancels area selection; a left press with no purpose set goes to the hit
        /// test. Area zoom itself is driven by MouseClick.
        /// </summary>
        private void C2DPicViewerXTime_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    switch (leftMousePurpose)
                    {
                        case ELeftMousePurpose.None://检查是否有绘图点
                            this.None_LeftMouseDown(sender, e);
                            break;
                        default:
                            break;
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    this.RightMouseDown(sender, e);
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void C2DPicViewerXTime_MouseUp(object sender, MouseEventArgs e)
        {
        }

    }
}
