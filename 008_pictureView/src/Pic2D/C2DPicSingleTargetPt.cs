/*
 * Plots one series of (x, y) values as a polyline with optional circle or square markers over a
 * grid, and lets the user edit that series: in circle mode a point can be selected by clicking,
 * dragged with the left button, or nudged with the arrow keys, and each edit is written straight
 * into xArr and yArr. CalBackGround lays out the grid lines in pixels, CalPoint turns the current
 * x and y ranges into per-pixel scales, axis labels and the pts pixel array, and DrawContent
 * paints from those results, so CalPoint must run after any range or data change and before the
 * next DrawPic. Zoom methods, area selection, drags and key presses all follow that same order:
 * change the range or data, then CalPoint, then DrawPic. Listeners on pointEvent hear about the
 * selection each time DrawContent paints circle markers, and about value changes while a point is
 * dragged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace pictureView.Pic2D
{
    /// <summary>
    /// Keeps two ranges per axis: the current view range, which zooming and area selection change,
    /// and the original range, which DrawOriginal restores and which also bounds key and drag edits
    /// in x. Screen Y grows downward, so the y scale is stored as a negative value per pixel, and
    /// every y conversion in this class relies on that sign.
    /// </summary>
    public class C2DPicSingleTargetPt : C2DPicviewer
    {        
        /// <summary>
        /// Reference x range restored by DrawOriginal; XMinOriginal also floors the Left key for
        /// the first point, and XMaxOriginal caps the Right key and drags for the last point.
        /// </summary>
        protected double xMaxOriginal;
        protected double xMinOriginal;
        /// <summary>
        /// Current x view range read by CalPoint; zooming and area selection change it without
        /// touching the originals.
        /// </summary>
        protected double xMax;
        protected double xMin;
        
        /// <summary>
        /// AddPoints stores the caller's array references, so drags and arrow keys change the
        /// caller's arrays in place. An x edit is clamped between the neighbouring x values, so an
        /// ascending series stays ascending.
        /// </summary>
        public double[] xArr;
        public double[] yArr;

        /// <summary>
        /// Pixel position of each data point, rebuilt by CalPoint with length arrLen; drawing and
        /// hit tests read it, so it lags behind the arrays until CalPoint runs again.
        /// </summary>
        protected Point[] pts;
        /// <summary>
        /// Number of points in use; every loop uses it instead of the array lengths, so it must not
        /// exceed the length of either array.
        /// </summary>
        public int arrLen;

        /// <summary>
        /// Data units per pixel from the last CalPoint. xValuePerPixel is positive; yValuePerPixel
        /// is negative because the top grid line has the smaller pixel Y, which makes larger values
        /// plot higher.
        /// </summary>
        protected double xValuePerPixel;
        protected double yValuePerPixel;

        /// <summary>
        /// Designer disposal pattern: the component container is released only when disposing is
        /// true, and base disposal runs in both cases.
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
            // C2DPicSingleTargetPt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "C2DPicSingleTargetPt";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.C2DPicViewerXTime_Paint);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.C2DPicSingleTargetPt_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.C2DPicSingleTargetPt_KeyPress);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.C2DPicViewerXTime_MouseClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.C2DPicViewerXTime_MouseDown);
            this.MouseHover += new System.EventHandler(this.C2DPicViewerXTime_MouseHover);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.C2DPicViewerXTime_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.C2DPicViewerXTime_MouseUp);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.C2DPicSingleTargetPt_PreviewKeyDown);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Designer component container; Dispose checks it for null before releasing it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;        
        /// <summary>
        /// Current y view range, 0 to 10 until changed; AutomateScaleXY, zooming and area selection
        /// move it.
        /// </summary>
        protected double yMax = 10.0;
        protected double yMin = 0.0;
        /// <summary>
        /// Reference y range for DrawOriginal; unlike the x originals, setting these through their
        /// properties leaves the current yMax and yMin alone.
        /// </summary>
        protected double yMaxOriginal = 10.0;
        protected double yMinOriginal = 0.0;

        /// <summary>
        /// Fill colour for the highlighted point in circle mode.
        /// </summary>
        protected Color selectedItemColor = Color.Blue;

        /// <summary>
        /// Pixel position of the point under the last left press; a drag begins only after the
        /// mouse leaves the radius-sized square around it.
        /// </summary>
        private Point selectPT = new Point();

        /// <summary>
        /// Toggled by each left click: true between the first click of an area selection, which
        /// fixes its anchor, and the second, which applies it. A right press clears it.
        /// </summary>
        protected bool bLeftMouseClicked = false;

        /// <summary>
        /// Index of the highlighted point, or -1 when none has been clicked; the arrow keys act
        /// only when it is 0 or more, while DrawContent treats -1 as point 0.
        /// </summary>
        public int selectedPointIdx = -1;

        /// <summary>
        /// Index of the point being dragged, reset to -1 on each left press and set only when the
        /// press lands on a circle marker.
        /// </summary>
        protected int lastMouseDownHitPointIdx = -1;

        /// <summary>
        /// Backing delegate for the pointEvent accessors; null while nobody listens, which every
        /// raise site checks.
        /// </summary>
        private PointEventHandler h = null;

        /// <summary>
        /// Set when a press hits a point and cleared once the cursor leaves the initial hit square,
        /// so small jitters right after a click do not move the point.
        /// </summary>
        public bool bFirstMove = false;

        /// <summary>
        /// Anchor corner of the area selection, taken from the first left click.
        /// </summary>
        protected Point leftMouseClickPos = new Point();

        /// <summary>
        /// Gives the plot and its surround the system control colour, light grey solid grid lines,
        /// and no spare margin on the right or top.
        /// </summary>
        public C2DPicSingleTargetPt()
        {
            InitializeComponent();

            this.DrawPartBackColor = SystemColors.Control;
            this.DrawPartColor = SystemColors.Control;
            this.CoordinateLineStyle = new CLineStyle(Color.LightGray, System.Drawing.Drawing2D.DashStyle.Solid, 1);
            this.rightReminderOfDrawPart = 0;
            this.topReminderOfDrawPart = 0;
        }

        /// <summary>
        /// Builds both grid line lists in pixels from drawRct. The origin sits at the configured
        /// fraction of the width and height, and lines are added every unitWidth or unitHeight
        /// pixels outward from it in both directions until the edge is passed. With a 400-pixel
        /// wide area, origin fraction 0 and unit fraction 0.25, unitWidth is 100 and vertical lines
        /// sit at offsets 0, 100, 200, 300 and 400. The lists end up ordered left to right and top
        /// to bottom, which CalPoint and DrawContent rely on.
        /// </summary>
        public override void CalBackGround()
        {
            base.CalBackGround();
            // The lists are rebuilt from scratch on each layout pass, so lines from an earlier
            // size do not remain.
            xPointCoordinatePos.Clear();
            yPointCoordinatePos.Clear();
            originalPoint.X = drawRct.Left + (int)(drawRct.Width * originalPointXPercent);
            originalPoint.Y = drawRct.Top + (int)(drawRct.Height * originalPointYPercent);
            int unitWidth = (int)(drawRct.Width * xCoordinateUnitPercent);
            // Five pixels are taken off the height before scaling, so horizontal lines are spaced
            // slightly tighter than the full height would give.
            int unitHeight = (int)((drawRct.Height - 5) * yCoordinateUnitPercent);
            
            // Length of each grid line: the unit spacing times the whole number of units that fit,
            // for example 100 * floor(1 / 0.25) = 400, so any rounding remainder leaves the lines
            // slightly short of the full size.
            int widthPerUnit = unitWidth * (int)Math.Floor(1 / xCoordinateUnitPercent);
            int heightPerUnit = unitHeight * (int)Math.Floor(1 / yCoordinateUnitPercent);
            CCoordinatePos cdp;

            cdp = new CCoordinatePos();
            // Vertical lines run upward from the bottom edge; start always holds the bottom end,
            // which CalPoint and the label drawing use as the line's position.
            cdp.start = new Point(originalPoint.X, drawRct.Bottom);
            cdp.end = new Point(originalPoint.X, drawRct.Bottom - heightPerUnit);
            cdp.distanceToOrigianalPoint = 0;
            cdp.coorStr = "";
            cdp.lineStyle = new CLineStyle(Color.Black, System.Drawing.Drawing2D.DashStyle.Solid, 1);
            // The origin line is solid black and marks the y axis.
            xPointCoordinatePos.AddFirst(cdp);
                        
            int tmpRight = originalPoint.X - unitWidth;

            // Lines left of the origin are pushed to the front so the list stays in left-to-right
            // order; their offset from the origin is negative.
            while (tmpRight >= drawRct.Left)
            {
                cdp = new CCoordinatePos();
                cdp.start = new Point(tmpRight, drawRct.Bottom);
                cdp.end = new Point(tmpRight, drawRct.Bottom - heightPerUnit);
                cdp.distanceToOrigianalPoint = tmpRight - originalPoint.X;
                cdp.coorStr = ""; 
                cdp.lineStyle = null;
                xPointCoordinatePos.AddFirst(cdp);
                tmpRight -= unitWidth;
            }
            
            tmpRight = originalPoint.X + unitWidth;
            // Lines to the right are appended; a line exactly on the right edge is still included
            // because the test is inclusive.
            while (tmpRight <= drawRct.Right)
            {
                cdp = new CCoordinatePos();
                cdp.start = new Point(tmpRight, drawRct.Bottom);
                cdp.end = new Point(tmpRight, drawRct.Bottom - heightPerUnit);
                cdp.distanceToOrigianalPoint = tmpRight - originalPoint.X;
                cdp.coorStr = ""; 
                cdp.lineStyle = null;
                xPointCoordinatePos.AddLast(cdp);
                tmpRight += unitWidth;
            }

            // The rightmost line is solid black as the right border; if no line fits right of the
            // origin, this is the origin line itself.
            xPointCoordinatePos.Last.Value.lineStyle = new CLineStyle(Color.Black, System.Drawing.Drawing2D.DashStyle.Solid, 1);
            
            

            int tmpBottom;
            cdp = new CCoordinatePos();
            // Horizontal lines start at the left edge and extend widthPerUnit pixels to the right;
            // the origin line is solid black and marks the x axis.
            cdp.start = new Point(drawRct.Left, originalPoint.Y);
            cdp.end = new Point(drawRct.Left + widthPerUnit, originalPoint.Y);
            cdp.distanceToOrigianalPoint = 0;
            cdp.coorStr = "";
            cdp.lineStyle = new CLineStyle(Color.Black, System.Drawing.Drawing2D.DashStyle.Solid, 1);
            yPointCoordinatePos.AddFirst(cdp);


            tmpBottom = originalPoint.Y - unitHeight;
            // Lines above the origin, with smaller Y, go to the front, so the list runs top to
            // bottom.
            while (tmpBottom >= drawRct.Top)
            {
                cdp = new CCoordinatePos();
                cdp.start = new Point(drawRct.Left, tmpBottom);
                cdp.end = new Point(drawRct.Left + widthPerUnit, tmpBottom);
                cdp.distanceToOrigianalPoint = tmpBottom - originalPoint.Y;
                cdp.coorStr = "";
                cdp.lineStyle = null;
                yPointCoordinatePos.AddFirst(cdp);
                tmpBottom -= unitHeight;
            }

            tmpBottom = originalPoint.Y + unitHeight;
            while (tmpBottom <= drawRct.Bottom)
            {
                cdp = new CCoordinatePos();
                cdp.start = new Point(drawRct.Left, tmpBottom);
                cdp.end = new Point(drawRct.Left + widthPerUnit, tmpBottom);
                cdp.distanceToOrigianalPoint = tmpBottom - originalPoint.Y;
                cdp.coorStr = "";
                cdp.lineStyle = null;
                yPointCoordinatePos.AddLast(cdp);
                tmpBottom += unitHeight;
            }

            // The top and bottom lines are solid black borders; CalPoint treats First as the line
            // for yMax and Last as the line for yMin.
            yPointCoordinatePos.First.Value.lineStyle = new CLineStyle(Color.Black, System.Drawing.Drawing2D.DashStyle.Solid, 1);
            yPointCoordinatePos.Last.Value.lineStyle = new CLineStyle(Color.Black, System.Drawing.Drawing2D.DashStyle.Solid, 1);
        }

        /// <summary>
        /// Setting the original x maximum also moves the current xMax to it, so assigning the
        /// originals resets the x view; neither setter rebuilds points, so CalPoint and DrawPic
        /// must follow.
        /// </summary>
        public virtual double XMaxOriginal
        {
            get
            {
                return xMaxOriginal;
            }
            set
            {
                xMaxOriginal = value;
                xMax = xMaxOriginal;
            }
        }

        public virtual double XMinOriginal
        {
            get
            {
                return xMinOriginal;
            }
            set
            {
                xMinOriginal = value;
                xMin = xMinOriginal;
            }
        }
        
        /// <summary>
        /// Sets the current bound only; the plot changes after the next CalPoint and DrawPic.
        /// </summary>
        public virtual double XMax
        {
            get
            {
                return xMax;
            }
            set
            {
                xMax = value;
            }
        }

        public virtual double XMin
        {
            get { return xMin; }
            set { xMin = value; }
        }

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
        /// Stores the count and the array references without copying or checking them. pts is not
        /// rebuilt here, so CalPoint must run before the next draw, or drawing and hit tests keep
        /// using the previous pixel positions.
        /// </summary>
        public virtual void AddPoints(int arrLen,double[] xArr,double[] yArr)
        {
            try
            {
                this.arrLen = arrLen;
                this.xArr = xArr;
                this.yArr = yArr;
            }
            catch (Exception)
            {
            }
        }
 
        /// <summary>
        /// Sets yMaxOriginal and yMax to the largest of the first arrLen y values; yMin and the x
        /// range are left unchanged. For y values 3, 8 and 5 both become 8. With arrLen 0 nothing
        /// is found, and yMax is simply reset to the existing yMaxOriginal.
        /// </summary>
        public virtual void AutomateScaleXY()
        {            
            try
            {
                // NaN marks that no value has been seen yet, so the first element seeds the
                // maximum whatever its sign. NaN elements never win, because comparisons with NaN
                // are false, and a NaN seed is replaced by the next element.
                double maxValue=double.NaN;
                for (int i = 0; i < arrLen; i++)
                {
                    if (double.IsNaN(maxValue))
                    {
                        maxValue = yArr[i];
                    }
                    else if (yArr[i] > maxValue)
                    {
                        maxValue = yArr[i];
                    }

                }
                if (!double.IsNaN(maxValue))
                {
                    yMaxOriginal = (double)maxValue;
                }
                yMax = yMaxOriginal;
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Converts the current ranges into pixel scales, rewrites every grid label and rebuilds
        /// pts. The span is divided by the pixel distance between the outermost grid lines, not by
        /// the drawRct size, so the leftmost line reads xMin and the rightmost reads xMax. For x
        /// from 0 to 100 with outer lines at pixels 50 and 450, xValuePerPixel is 0.25, and a point
        /// at x = 40 lands at pixel 50 + 160 = 210.
        /// </summary>
        public override void CalPoint()
        {
            try
            {
                base.CalPoint();
                double xValueLength = xMax - xMin;
                // If the outer lines coincide, the integer denominator is 0 and the double
                // division yields infinity or NaN instead of throwing.
                xValuePerPixel = xValueLength / (xPointCoordinatePos.Last.Value.start.X - xPointCoordinatePos.First.Value.start.X);
                // First is the top line and Last the bottom, so the denominator is negative: with
                // lines at 20 and 220 and y from 0 to 10, yValuePerPixel is 10 / -200 = -0.05.
                yValuePerPixel = (yMax - yMin) / (yPointCoordinatePos.First.Value.start.Y - yPointCoordinatePos.Last.Value.start.Y);

                //把坐标的字符串修改成实际的用户需求的
                LinkedListNode<CCoordinatePos> linkednode = xPointCoordinatePos.First;
                while (linkednode != null)
                {
                    // Each label is the value at that line, measured from the leftmost line; the
                    // format falls back to two decimals when no precision string is set.
                    double tmpValueOfCoord = xMin + (linkednode.Value.start.X - xPointCoordinatePos.First.Value.start.X) * xValuePerPixel;                    
                    if (xCoordinatePrecisionStr != "") linkednode.Value.coorStr = tmpValueOfCoord.ToString(xCoordinatePrecisionStr);
                    else linkednode.Value.coorStr = tmpValueOfCoord.ToString("0.00");
                    linkednode = linkednode.Next;
                }
                // y labels are measured upward from the bottom line: with the numbers above, the
                // line at pixel 120 reads 0 + (120 - 220) * -0.05 = 5.
                linkednode = yPointCoordinatePos.Last;
                while (linkednode != null)
                {
                    double tmpValueOfCoord = yMin + (linkednode.Value.start.Y - yPointCoordinatePos.Last.Value.start.Y) * yValuePerPixel;
                    if (yCoordinatePrecisionStr != "") linkednode.Value.coorStr = tmpValueOfCoord.ToString(yCoordinatePrecisionStr);
                    else linkednode.Value.coorStr = tmpValueOfCoord.ToString("0.00");
                    linkednode = linkednode.Previous;
                }
                //重新计算点序列
                pts = new Point[arrLen];
                for (int i = 0; i < arrLen; i++)
                {
                    xValueLength = xArr[i] - xMin;
                    // The int cast truncates toward zero, and values outside the range give pixels
                    // outside the grid, which drawing later filters out with drawRctInflate.
                    pts[i].X = xPointCoordinatePos.First.Value.start.X + (int)(xValueLength / xValuePerPixel);
                    // Dividing by the negative yValuePerPixel moves larger values up from the
                    // bottom line: y = 5 gives 220 + 5 / -0.05 = 120.
                    pts[i].Y = yPointCoordinatePos.Last.Value.start.Y + (int)((yArr[i] - yMin) / yValuePerPixel);
                }
            }
            catch (Exception)
            {                
   
            }
        }

        /// <summary>
        /// Changing the colour does not trigger a repaint; it shows on the next redraw.
        /// </summary>
        public Color SelectedItemColor { get => selectedItemColor; set => selectedItemColor = value; }

        /// <summary>
        /// Paints labels, titles, the polyline and the markers on top of what the base draws, using
        /// pts and the labels from the last CalPoint. Any exception stops the rest of the painting,
        /// because the outer catch ends the method.
        /// </summary>
        protected override void DrawContent(Graphics graphicsObject)
        {
            try
            {
                base.DrawContent(graphicsObject);
            
                PointF pointsAxisBegin = new PointF();
            
                SizeF coordinateStrSize = new SizeF();
         
                sbrForDrawing.Color = coordinateStrStyle.Color;                
                LinkedListNode<CCoordinatePos> linkedNode;                        
            
                // x labels hang below the bottom edge: the first is left-aligned to its line, the
                // last is right-aligned so it stays inside the right border, and the rest are
                // centred.
                linkedNode = xPointCoordinatePos.First;   
                while (linkedNode != null)
                {
                    coordinateStrSize = graphicsObject.MeasureString(linkedNode.Value.coorStr, coordinateStrStyle.Font);
                    if (linkedNode == xPointCoordinatePos.First) graphicsObject.DrawString(linkedNode.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, linkedNode.Value.start.X, linkedNode.Value.start.Y);
                    else if (linkedNode == xPointCoordinatePos.Last) graphicsObject.DrawString(linkedNode.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, linkedNode.Value.start.X - coordinateStrSize.Width, linkedNode.Value.start.Y);
                    else graphicsObject.DrawString(linkedNode.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, linkedNode.Value.start.X - coordinateStrSize.Width / 2, linkedNode.Value.start.Y);
                    linkedNode = linkedNode.Next;
                }

                // The height of the last x label measured is reused to stack the axis name and the
                // picture name below the labels; it is zero if there were no x lines.
                float coordinateStrHeight = coordinateStrSize.Height;

                // y labels sit left of the plot, right-aligned to its edge; the top one hangs
                // below its line, the bottom one sits above its line, and the others are centred
                // on theirs.
                linkedNode = yPointCoordinatePos.First;
                while (linkedNode != null)
                {                    
                    coordinateStrSize = graphicsObject.MeasureString(linkedNode.Value.coorStr, coordinateStrStyle.Font);
                    if (linkedNode == yPointCoordinatePos.First) graphicsObject.DrawString(linkedNode.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, linkedNode.Value.start.X - coordinateStrSize.Width, linkedNode.Value.start.Y);
                    else if (linkedNode == yPointCoordinatePos.Last) graphicsObject.DrawString(linkedNode.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, linkedNode.Value.start.X - coordinateStrSize.Width, linkedNode.Value.start.Y - coordinateStrSize.Height);
                    else graphicsObject.DrawString(linkedNode.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, linkedNode.Value.start.X - coordinateStrSize.Width, linkedNode.Value.start.Y - coordinateStrSize.Height / 2);
                    linkedNode = linkedNode.Next;
                }
            
                sbrForDrawing.Color = xUnitStrStyle.Color;
                coordinateStrSize = graphicsObject.MeasureString(xCoordinateName, xUnitStrStyle.Font);
                graphicsObject.DrawString(xCoordinateName, xUnitStrStyle.Font, sbrForDrawing, drawRct.Right - coordinateStrSize.Width, drawRct.Bottom + coordinateStrHeight);
            
                sbrForDrawing.Color = yUnitStrStyle.Color;

                string tmpString = "";
                // The y title reads name/unit, or just the name when no unit is set.
                if (yCoordinateUnitName == "") tmpString = yCoordinateName;
                else tmpString = yCoordinateName + "/" + yCoordinateUnitName;
                coordinateStrSize = graphicsObject.MeasureString(tmpString, yUnitStrStyle.Font);                   
                // The title is shifted left by its own width, but never by more than the left
                // margin, so a title wider than the margin starts at the margin's outer edge and
                // overlaps the plot.
                graphicsObject.DrawString(tmpString, yUnitStrStyle.Font, sbrForDrawing, (float)(drawRct.Left - (coordinateStrSize.Width >= leftReminderOfDrawPart ? leftReminderOfDrawPart : coordinateStrSize.Width)), drawRct.Top - coordinateStrSize.Height);
            
                if (picName != "")
                {
                    sbrForDrawing.Color = picNameStrStyle.Color;
                    coordinateStrSize = graphicsObject.MeasureString(picName, picNameStrStyle.Font);
                    // The picture name starts at the horizontal centre of the plot, one and a half
                    // label heights below it; the text begins at the centre rather than being
                    // centred on it.
                    graphicsObject.DrawString(picName, picNameStrStyle.Font, sbrForDrawing, (drawRct.Left + drawRct.Right) / 2, (int)(drawRct.Bottom + coordinateStrHeight * 3 / 2));
                }

                penForDrawing.Color = picLineStyle.Color;
                penForDrawing.DashStyle = picLineStyle.Style;
                penForDrawing.Width = picLineStyle.Width;
                // A segment is drawn only when both of its ends lie inside drawRctInflate, so a
                // segment with one end out of view is left out entirely rather than clipped.
                for (int i = 0; i < arrLen - 1; i++)
                {
                    if (drawRctInflate.Contains(pts[i]) && drawRctInflate.Contains(pts[i + 1]))
                    {
                        graphicsObject.DrawLine(penForDrawing, pts[i], pts[i + 1]);
                    }
                }

                //绘制点
                switch (drawPointStyle.DrawPointType)
                {
                    case EDrawPointType.None:
                        break;
                    case EDrawPointType.Circle:
                        // Circle mode draws each visible point with a value box above it, then
                        // repaints the selected point in selectedItemColor, then reports the
                        // selection to listeners.
                        int radius = ((CDrawPointCircle)drawPointStyle).Radius;
                        int diameter = radius * 2;
                        for (int i = 0; i < arrLen; i++)
                        {
                            if (drawRctInflate.Contains(pts[i]))
                            {
                                sbrForDrawing.Color = drawPointStyle.Color;
                                graphicsObject.FillEllipse(sbrForDrawing, pts[i].X - radius, pts[i].Y - radius, diameter, diameter);

                                // The box shows x on the first line and y on the second; its
                                // bottom sits 8 pixels above the marker, with 2 pixels of padding
                                // on each side.
                                string coordStr = xArr[i].ToString(XCursorPrecisionStr) + "\r\n" + yArr[i].ToString(YCursorPrecisionStr);
                                                                
                                coordinateStrSize = graphicsObject.MeasureString(coordStr, CursorStrStyle.Font);                                
                                sbrForDrawing.Color = CursorBackGroundColor;
                                graphicsObject.FillRectangle(sbrForDrawing, pts[i].X - coordinateStrSize.Width / 2 - 2, pts[i].Y - radius - coordinateStrSize.Height - 4-8, coordinateStrSize.Width + 4, coordinateStrSize.Height + 4);
                                //画框线
                                Color tmpPenColor = penForDrawing.Color;
                                penForDrawing.Color = this.CursorStrStyle.Color;
                                graphicsObject.DrawRectangle(penForDrawing, pts[i].X - coordinateStrSize.Width / 2 - 2, pts[i].Y - radius - coordinateStrSize.Height - 4 - 8, coordinateStrSize.Width + 4, coordinateStrSize.Height + 4);
                                penForDrawing.Color = tmpPenColor;
                                //画字
                                sbrForDrawing.Color = CursorStrStyle.Color;
                                graphicsObject.DrawString(coordStr, CursorStrStyle.Font, sbrForDrawing, pts[i].X - coordinateStrSize.Width / 2, pts[i].Y - radius - coordinateStrSize.Height-2-8);
                            }
                        }

                        // The highlight skips the drawRctInflate test used above, so the selected
                        // marker is filled even when it lies outside the plot.
                        Color tmpBrushColor = sbrForDrawing.Color;
                        sbrForDrawing.Color = selectedItemColor;
                        //强制处理当没有选中任何点时,选中第一个点 2010-8-2
                        if (selectedPointIdx < 0)
                        {
                            // With an empty series pts has no element 0, so the index throws and
                            // the outer catch ends drawing before any event is raised.
                            graphicsObject.FillEllipse(sbrForDrawing, pts[0].X - radius, pts[0].Y - radius, diameter, diameter);
                        }
                        else
                        {
                            graphicsObject.FillEllipse(sbrForDrawing, pts[selectedPointIdx].X - radius, pts[selectedPointIdx].Y - radius, diameter, diameter);
                        }
                        sbrForDrawing.Color = tmpBrushColor;

                        //上报事件
                        if (h != null)
                        {
                            // Raised on every circle-mode paint, not only when the selection
                            // changes, so handlers can see the same index many times; the index
                            // and values are those of the highlighted point.
                            PointValueArgs sendArg = new PointValueArgs();
                            sendArg.type = EPointEventType.PointSelectedChanged;
                            sendArg.index = selectedPointIdx;
                            //处理没有选择任何点时的值 2010-8-2
                            if(selectedPointIdx<0)  sendArg.index=0;
                            sendArg.value = yArr[sendArg.index];
                            sendArg.xValue = xArr[sendArg.index];
                            h(this, sendArg);
                        }

                        break;
                    case EDrawPointType.Square:
                        // Square mode draws filled rectangles only, with no value boxes, no
                        // highlight and no event.
                        sbrForDrawing.Color = drawPointStyle.Color;
                        int halfH = ((CDrawPointSquare)drawPointStyle).HalfHeihgt;
                        int halfW = ((CDrawPointSquare)drawPointStyle).HalfWidth;
                        int h2 = halfH * 2;
                        int w2 = halfW * 2;
                        for (int i = 0; i < arrLen; i++)
                        {
                            if (drawRctInflate.Contains(pts[i]))
                            {
                                graphicsObject.FillRectangle(sbrForDrawing, pts[i].X - halfW, pts[i].Y - halfH, w2, h2);
                            }
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Zooms in on x by halving the span while keeping xMin fixed; the span is truncated to a
        /// whole number with a floor of 10. A span of 100 becomes 50, a span of 15 becomes 7 and is
        /// raised to 10, and a span already under 10 grows to 10.
        /// </summary>
        public override void MakeXBigger()
        {
            try
            {
                base.MakeXBigger();

                double intervalTime = xMax - xMin;
                int intervalTimeInt = (int)(intervalTime / 2);
                if (intervalTimeInt < 10) intervalTimeInt = 10;//最小间隔为10秒钟                                
                intervalTime = intervalTimeInt;
                xMax = xMin + intervalTime;
                CalPoint();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Zooms out on x by doubling the span from xMin, truncated to a whole number and capped at
        /// 3 * 365 * 24 * 3600 = 94,608,000. A span of 100 becomes 200.
        /// </summary>
        public override void MakeXSmaller()
        {
            try
            {
                base.MakeXSmaller();

                double intervalTime = xMax - xMin;
                int intervalTimeInt = (int)(intervalTime * 2);
                if (intervalTimeInt > 365 * 24 * 3600 * 3) intervalTimeInt = 365 * 24 * 3600 * 3;//最大间隔为3年                                
                intervalTime = intervalTimeInt;
                xMax = xMin + intervalTime;
                CalPoint();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// Calls the base first, then restores the ranges and rebuilds pts before DrawPic, so the
        /// redraw uses the restored scales.
        /// </summary>
        public override void DrawOriginal()
        {
            try
            {
                base.DrawOriginal();
                // Restores the x and y ranges to the values last set as originals, then redraws.
                xMax = xMaxOriginal;
                xMin = xMinOriginal;
                yMax = yMaxOriginal;
                yMin = yMinOriginal;
                CalPoint();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Zooms in on y by halving the span above yMin, with a floor of 0.000001 so the span never
        /// drops below that: 0 to 10 becomes 0 to 5.
        /// </summary>
        public override void MakeYBigger()
        {
            try
            {
                base.MakeYBigger();

                double intervalHeigth = (yMax - yMin) / 2;
                double intervalHeigthDouble = 0.000001;
                if (intervalHeigth < intervalHeigthDouble) intervalHeigth = intervalHeigthDouble;                
                yMax = yMin + intervalHeigth;
                CalPoint();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Zooms out on y by doubling yMax itself, capped at 1,024,000, while yMin stays where it
        /// is. With yMin 2 and yMax 10 the new yMax is 20, so the span grows from 8 to 18.
        /// </summary>
        public override void MakeYSmaller()
        {
            try
            {
                base.MakeYSmaller();

                double intervalHeigth =yMax * 2;
                double intervalHeigthDouble = 1024 * 1000;
                if (intervalHeigth > intervalHeigthDouble) intervalHeigth = intervalHeigthDouble;
                yMax = intervalHeigth;
                CalPoint();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Drags the point picked by the last left press in circle mode. The mouse position is
        /// turned back into data values with the inverse of the CalPoint formulas; x is clamped
        /// between the neighbouring points' x values and y between yMin and yMax, and the result is
        /// written into the arrays. Listeners get PointValueChanged before the redraw, and a grey
        /// square is then drawn at the cursor on a copy of the frame image.
        /// </summary>
        protected virtual void None_LeftMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                Point mouseHitPoint = e.Location;
                switch (drawPointStyle.DrawPointType)
                {
                    case EDrawPointType.None:
                        break;
                    case EDrawPointType.Circle:
                        sbrForDrawing.Color = cursorBackGroundColor;
                        int radius = ((CDrawPointCircle)drawPointStyle).Radius;
                        int diameter = radius * 2;

                        bool bNeedChange = false;
                        if (bFirstMove == true)
                        {
                            // While bFirstMove is set, nothing changes until the cursor leaves the
                            // square of half-side radius around the pressed point's pixel; after
                            // that, every move with a hit index updates the point.
                            if (lastMouseDownHitPointIdx >= 0 && !(mouseHitPoint.Y <= selectPT.Y + radius && mouseHitPoint.Y >= selectPT.Y - radius && mouseHitPoint.X <= selectPT.X + radius && mouseHitPoint.X >= selectPT.X - radius))
                            {
                                bNeedChange = true;
                                bFirstMove = false;
                            }
                        }
                        else if (lastMouseDownHitPointIdx >= 0) bNeedChange = true;

                        if (bNeedChange)
                        {
                            double x = xArr[lastMouseDownHitPointIdx];
                            double y = yArr[lastMouseDownHitPointIdx];
                            double xScaleMin = XMin;
                            double xScaleMax = XMax;
                            double yScaleMin = yMin;
                            double yScaleMax = yMax;
                            // The lower x limit is the previous point's x, or the current XMin for
                            // the first point; the upper limit is the next point's x, or
                            // XMaxOriginal for the last point. With neighbours at 10 and 30, a
                            // drag to x = 35 stops at 30.
                            if (lastMouseDownHitPointIdx - 1 >= 0)
                            {
                                xScaleMin = xArr[lastMouseDownHitPointIdx - 1];
                            }
                            if (lastMouseDownHitPointIdx + 1 < arrLen)
                            {
                                xScaleMax = xArr[lastMouseDownHitPointIdx + 1];
                            }
                            else xScaleMax = this.XMaxOriginal;
                            // Inverse of the CalPoint mapping: pixel offset from the leftmost grid
                            // line, times xValuePerPixel, plus XMin.
                            x = (mouseHitPoint.X - xPointCoordinatePos.First.Value.start.X) * xValuePerPixel + XMin;
                            if (x < xScaleMin) x = xScaleMin;
                            else if (x > xScaleMax) x = xScaleMax;
                            // Measured from the bottom line with the negative yValuePerPixel, so
                            // moving up increases y; Min and Max keep the clamp valid even if yMin
                            // exceeds yMax.
                            y = (mouseHitPoint.Y - yPointCoordinatePos.Last.Value.start.Y) * yValuePerPixel + yMin;
                            if (y < Math.Min(yScaleMin, yScaleMax)) y = Math.Min(yScaleMin, yScaleMax);
                            else if (y > Math.Max(yScaleMin, yScaleMax)) y = Math.Max(yScaleMin, yScaleMax);
                            yArr[lastMouseDownHitPointIdx] = y;
                            xArr[lastMouseDownHitPointIdx] = x;

                            if (h != null)
                            {
                                PointValueArgs sendArg = new PointValueArgs();
                                sendArg.type = EPointEventType.PointValueChanged;
                                sendArg.index = lastMouseDownHitPointIdx;
                                sendArg.value = y;
                                sendArg.xValue = x;
                                h(this, sendArg);
                            }
                            // The square is drawn on a clone of frImage taken after CalPoint and
                            // DrawPic, so it sits on top of the updated plot.
                            this.CalPoint();
                            this.DrawPic();
                            Image tmpFrImage = (Image)frImage.Clone();
                            Graphics tmpFrContainer = Graphics.FromImage(tmpFrImage);
                            // These pen changes do not reach the curve, because DrawContent sets
                            // the colour, dash style and width from picLineStyle before drawing
                            // lines.
                            penForDrawing.Color = Color.Gray;
                            penForDrawing.Width = 2;
                            tmpFrContainer.DrawRectangle(penForDrawing, mouseHitPoint.X - radius, mouseHitPoint.Y - radius, diameter, diameter);
                            FrImage = tmpFrImage;
                        }

                        break;
                    case EDrawPointType.Square:
                        sbrForDrawing.Color = cursorBackGroundColor;
                        int halfH = ((CDrawPointSquare)drawPointStyle).HalfHeihgt;
                        int halfW = ((CDrawPointSquare)drawPointStyle).HalfWidth;
                        int h2 = halfH * 2;
                        int w2 = halfW * 2;
                        break;
                }
            }
            catch (Exception)
            {
            }         
        }

        /// <summary>
        /// Hover feedback with no button held. In square mode, the first visible point whose marker
        /// contains the cursor gets a label with the y name, value and unit, drawn on a copy of the
        /// frame image. In both marker modes the copy is passed to FrImage on every move, even when
        /// nothing is hit.
        /// </summary>
        protected virtual void None_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                Point mouseHitPoint = e.Location;
                Image tmpFrImage = (Image)frImage.Clone();
                switch (drawPointStyle.DrawPointType)
                {
                    case EDrawPointType.None:
                        break;
                    case EDrawPointType.Circle:
                        sbrForDrawing.Color = cursorBackGroundColor;
                        int radius = ((CDrawPointCircle)drawPointStyle).Radius;
                        int diameter = radius * 2;
                        for (int i = 0; i < arrLen; i++)
                        {
                            if (drawRctInflate.Contains(pts[i]))
                            {
                                if (mouseHitPoint.X >= pts[i].X - radius && mouseHitPoint.X <= pts[i].X + radius && mouseHitPoint.Y >= pts[i].Y - radius && mouseHitPoint.Y <= pts[i].Y + radius)
                                {
                                    string s = "";
                                    Graphics tmpFrContainer = Graphics.FromImage(tmpFrImage);
                                    break;
                                }
                            }
                        }
                        FrImage = tmpFrImage;
                        break;
                    case EDrawPointType.Square:
                        sbrForDrawing.Color = cursorBackGroundColor;
                        int halfH = ((CDrawPointSquare)drawPointStyle).HalfHeihgt;
                        int halfW = ((CDrawPointSquare)drawPointStyle).HalfWidth;
                        int h2 = halfH * 2;
                        int w2 = halfW * 2;
                        for (int i = 0; i < arrLen; i++)
                        {
                            if (drawRctInflate.Contains(pts[i]))
                            {
                                if (mouseHitPoint.X >= pts[i].X - halfW && mouseHitPoint.X <= pts[i].X + halfW && mouseHitPoint.Y >= pts[i].Y - halfH && mouseHitPoint.Y <= pts[i].Y + halfH)
                                {
                                    string s = "";
                                    Graphics tmpFrContainer = Graphics.FromImage(tmpFrImage);
                                    s += yCoordinateName;
                                    // The colon separator appears only when a y name is set.
                                    s += yCoordinateName == "" ? "" : ":";
                                    s += yArr[i].ToString(yCursorPrecisionStr);
                                    s += yCoordinateUnitName;
                                    //画标注之前应该进行边界检查

                                    SizeF sizeTmp = tmpFrContainer.MeasureString(s, cursorStrStyle.Font);

                                    // The label box starts 3 pixels right of the point and sits 3
                                    // pixels above it.
                                    Rectangle rctTmp = new Rectangle(pts[i].X + 3, pts[i].Y - 3 - (int)sizeTmp.Height, (int)sizeTmp.Width, (int)sizeTmp.Height);
                                    //检查最顶点
                                    if (rctTmp.Top < this.ClientRectangle.Top) rctTmp.Y = rctTmp.Y - rctTmp.Height;
                                    // A box that would pass the control's right edge is moved left
                                    // by its own width, so it ends 3 pixels right of the point.
                                    if (rctTmp.Right > this.ClientRectangle.Right) rctTmp.X = rctTmp.X - rctTmp.Width;
                                    tmpFrContainer.FillRectangle(sbrForDrawing, rctTmp);
                                    sbrForDrawing.Color = cursorStrStyle.Color;
                                    tmpFrContainer.DrawString(s, cursorStrStyle.Font, sbrForDrawing, rctTmp.X, rctTmp.Y);
                                    break;
                                }
                            }
                        }
                        FrImage = tmpFrImage;
                        break;
                }
            }
            catch (Exception)
            {
            }            
        }

        /// <summary>
        /// A right press abandons a half-made area selection by clearing the click flag, then
        /// redraws.
        /// </summary>
        protected virtual void RightMouseDown(object sender,MouseEventArgs e)
        {
            bLeftMouseClicked = false;

            DrawPic();
        }
        
        /// <summary>
        /// Routes moves by button and leftMousePurpose. With no button held, None gives hover
        /// labels and AreaScale shows the selection rectangle between its two clicks; with the left
        /// button held and purpose None, the move drags a point. Right-button moves and other
        /// combinations do nothing.
        /// </summary>
        private void C2DPicViewerXTime_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (MouseButtons.None == e.Button)
                {
                    switch (leftMousePurpose)
                    {
                        case ELeftMousePurpose.None:
                            None_MouseMove(sender, e);
                            break;
                        case ELeftMousePurpose.CursorValue:
                            break;
                        case ELeftMousePurpose.AreaScale:
                            AreaScale_LeftMouseMove(sender, e);
                            break;
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {                    
                }
                else if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    switch (leftMousePurpose)
                    {
                        case ELeftMousePurpose.None:
                            None_LeftMouseMove(sender, e);
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }     
        

        private void C2DPicViewerXTime_MouseHover(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Applies the area selection on the second click: the rectangle from the anchor to the
        /// click is normalised, clipped to drawRct and, if not empty, turned into new x and y
        /// ranges. Pixels are measured from drawRct.Left and drawRct.Bottom with the current
        /// per-pixel scales.
        /// </summary>
        protected virtual void AreaScale_LeftMouseUp(object sender, MouseEventArgs e)
        {                        
            Rectangle tmpRect = new Rectangle();
            if (e.X < leftMouseClickPos.X)
            {
                tmpRect.X = e.X;
                tmpRect.Width = leftMouseClickPos.X - e.X;
            }
            else
            {
                tmpRect.X = leftMouseClickPos.X;
                tmpRect.Width = e.X - leftMouseClickPos.X;
            }
            if (e.Y < leftMouseClickPos.Y)
            {
                tmpRect.Y = e.Y;
                tmpRect.Height = leftMouseClickPos.Y - e.Y;
            }
            else
            {
                tmpRect.Y = leftMouseClickPos.Y;
                tmpRect.Height = e.Y - leftMouseClickPos.Y;
            }
            tmpRect.Intersect(this.drawRct);
            if ((tmpRect.Width > 0) && (tmpRect.Height > 0))
            {
                // xMax is computed before xMin because both use the old xMin. With drawRct.Left
                // 50, xMin 0, xValuePerPixel 0.25 and a box from 90 to 130, xMax becomes 20 and
                // xMin becomes 10.
                xMax = xMin + (tmpRect.Right - drawRct.Left) * xValuePerPixel;
                xMin = xMin + (tmpRect.Left - drawRct.Left) * xValuePerPixel;
                // The same order holds for y, which uses the negative yValuePerPixel: with Bottom
                // 220, yMin 0, -0.05 per pixel and a box from 120 to 200, yMax becomes 5 and yMin
                // becomes 1.
                yMax = (tmpRect.Top - drawRct.Bottom) * yValuePerPixel + yMin;
                yMin = (tmpRect.Bottom - drawRct.Bottom) * yValuePerPixel + yMin;
                CalPoint();
                DrawPic();
            }
        }
        
        /// <summary>
        /// Left clicks alternate through bLeftMouseClicked: the first starts an area selection and
        /// the second applies it. The flag flips on every left click whatever leftMousePurpose is,
        /// so a switch into AreaScale between clicks can make the next click act as the second.
        /// </summary>
        private void C2DPicViewerXTime_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
            
                if (MouseButtons.Left == e.Button)
                {
                    Point mouseHitPoint = e.Location;
                    if (bLeftMouseClicked)
                    {
                        switch (leftMousePurpose)
                        {
                            case ELeftMousePurpose.None:
                                break;
                            case ELeftMousePurpose.CursorValue:
                                break;
                            case ELeftMousePurpose.AreaScale:
                                AreaScale_LeftMouseUp(sender, e);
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
                                AreaScale_LeftMouseDown(sender, e);
                                break;
                        }
                        bLeftMouseClicked = true;
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    
                    Point mouseHitPoint = e.Location;

                }
            }
            catch (Exception)
            {
            }
           
        }

        private void C2DPicViewerXTime_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Custom accessors over the private delegate h; handlers run synchronously inside
        /// DrawContent and the drag handler.
        /// </summary>
        public event PointEventHandler pointEvent
        {
            add { h += value; }
            remove { h -= value; }
        }

        /// <summary>
        /// Hit-tests a left press in circle mode. The drag index is cleared first, so a press that
        /// misses every marker leaves nothing to drag, while selectedPointIdx keeps its last value
        /// and the highlight stays. The lowest-indexed visible point whose marker square contains
        /// the press wins; it becomes both selected and dragged, and its pixel is saved for the
        /// first-move threshold.
        /// </summary>
        protected virtual void None_LeftMouseDown(object sender, MouseEventArgs e)
        {            
            try
            {
                lastMouseDownHitPointIdx = -1;

                Point mouseHitPoint = e.Location;
                Image tmpFrImage = (Image)frImage.Clone();
                switch (drawPointStyle.DrawPointType)
                {
                    case EDrawPointType.None:
                        break;
                    case EDrawPointType.Circle:
                        sbrForDrawing.Color = cursorBackGroundColor;
                        int radius = ((CDrawPointCircle)drawPointStyle).Radius;
                        int diameter = radius * 2;
                        for (int i = 0; i < arrLen; i++)
                        {
                            if (drawRctInflate.Contains(pts[i]))
                            {
                                // The hit test uses the marker's bounding square, so presses in
                                // the corners outside the circle still count.
                                if (mouseHitPoint.X >= pts[i].X - radius && mouseHitPoint.X <= pts[i].X + radius && mouseHitPoint.Y >= pts[i].Y - radius && mouseHitPoint.Y <= pts[i].Y + radius)
                                {
                                    selectedPointIdx = i;
                                    lastMouseDownHitPointIdx = i;
                                    selectPT = pts[i];
                                    bFirstMove = true;
                                    // Redraws so the highlight follows the new selection.
                                    DrawPic();
                                    break;
                                }
                            }
                        }                        
                        break;
                    case EDrawPointType.Square:
                        sbrForDrawing.Color = cursorBackGroundColor;
                        int halfH = ((CDrawPointSquare)drawPointStyle).HalfHeihgt;
                        int halfW = ((CDrawPointSquare)drawPointStyle).HalfWidth;
                        int h2 = halfH * 2;
                        int w2 = halfW * 2;
                        for (int i = 0; i < arrLen; i++)
                        {
                            if (drawRctInflate.Contains(pts[i]))
                            {
                                if (mouseHitPoint.X >= pts[i].X - halfW && mouseHitPoint.X <= pts[i].X + halfW && mouseHitPoint.Y >= pts[i].Y - halfH && mouseHitPoint.Y <= pts[i].Y + halfH)
                                {
                                    break;
                                }
                            }
                        }     
                        break;                        
                }
            }
            catch (Exception)
            {
            }      
        }

        /// <summary>
        /// Only records the anchor; AreaScale_LeftMouseMove draws the rectangle and
        /// AreaScale_LeftMouseUp applies it.
        /// </summary>
        protected virtual void AreaScale_LeftMouseDown(object sender, MouseEventArgs e)
        {
            leftMouseClickPos = e.Location;
        }

        /// <summary>
        /// Shows the pending area selection as the mouse moves after the first click, using the
        /// same normalise-and-clip steps as AreaScale_LeftMouseUp.
        /// </summary>
        protected virtual void AreaScale_LeftMouseMove(object sender, MouseEventArgs e)
        {
            if (bLeftMouseClicked)
            {
                Rectangle tmpRect = new Rectangle();
                if (e.X < leftMouseClickPos.X)
                {
                    tmpRect.X = e.X;
                    tmpRect.Width = leftMouseClickPos.X - e.X;
                }
                else
                {
                    tmpRect.X = leftMouseClickPos.X;
                    tmpRect.Width = e.X - leftMouseClickPos.X;
                }
                if (e.Y < leftMouseClickPos.Y)
                {
                    tmpRect.Y = e.Y;
                    tmpRect.Height = leftMouseClickPos.Y - e.Y;
                }
                else
                {
                    tmpRect.Y = leftMouseClickPos.Y;
                    tmpRect.Height = e.Y - leftMouseClickPos.Y;
                }
                tmpRect.Intersect(this.drawRct);
                // Width and height are integers, so this accepts any rectangle at least one pixel
                // wide and high.
                if ((tmpRect.Width - 0 > 0.1) && (tmpRect.Height - 0 > 0.1))
                {
                    // Drawn on a clone so frImage keeps the plain frame and each move starts from
                    // it; the temporary Graphics is disposed before the image is handed to
                    // ShowBoxImage.
                    Image tmpFrImage = (Image)frImage.Clone();
                    Graphics tmpFrContainer = Graphics.FromImage(tmpFrImage);
                    penForDrawing.Color = cursorLineStyle.Color;
                    penForDrawing.DashStyle = cursorLineStyle.Style;
                    penForDrawing.Width = cursorLineStyle.Width;
                    tmpFrContainer.DrawRectangle(penForDrawing, tmpRect);
                    tmpFrContainer.Dispose();
                    ShowBoxImage(tmpFrImage);
                }
            }
        }

        /// <summary>
        /// Left presses reach the point hit test only when leftMousePurpose is None; right presses
        /// always go to RightMouseDown.
        /// </summary>
        private void C2DPicViewerXTime_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (MouseButtons.Left == e.Button)
                {
                    switch (leftMousePurpose)
                    {
                        case ELeftMousePurpose.None:
                            None_LeftMouseDown(sender, e);
                            break;
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    RightMouseDown(sender, e);
                }
            }
            catch (Exception)
            {
            }
            
        }

        private void C2DPicViewerXTime_MouseUp(object sender, MouseEventArgs e)
        {

        }

        

        private void C2DPicSingleTargetPt_KeyPress(object sender, KeyPressEventArgs e)
        {
            
        }

        private void C2DPicSingleTargetPt_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            Keys kData = e.KeyCode;
            
        }

        /// <summary>
        /// Arrow keys are reported as input keys, so the control gets KeyDown for them instead of
        /// the form using them to move focus.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {

            switch (keyData)
            {
                case Keys.Right:
                case Keys.Left:
                case Keys.Up:
                case Keys.Down:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Calling the base raises the KeyDown event, which is how the arrow-key handler below
        /// receives presses.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Moves the selected point by one data unit per key press, clamped per key, then rebuilds
        /// pts, redraws and marks the key handled. Nothing happens until a point has been clicked,
        /// since the default of -1 fails the check.
        /// </summary>
        private void C2DPicSingleTargetPt_KeyDown(object sender, KeyEventArgs e)
        {
            if (selectedPointIdx >= 0)
            {
                double tmpMaxValue;
                switch (e.KeyCode)
                {
                    case Keys.Up:
                        // Up is limited to the higher of the two neighbours if it is above the
                        // point, and otherwise to yMax. At either end, the
                        // single neighbour is the limit only if it is above the point, and
                        // otherwise the limit is yMax. With neighbours 3 and 7, a point at 6.5
                        // stops at 7.
                        if (selectedPointIdx - 1 >= 0 && selectedPointIdx + 1 < arrLen)
                            tmpMaxValue = Math.Max(yArr[selectedPointIdx - 1], yArr[selectedPointIdx + 1]) > yArr[selectedPointIdx] ? Math.Max(yArr[selectedPointIdx - 1], yArr[selectedPointIdx + 1]) : yMax;
                        else if (selectedPointIdx - 1 < 0)
                        {
                            if (yArr[selectedPointIdx + 1] > yArr[selectedPointIdx])
                                tmpMaxValue = yArr[selectedPointIdx + 1];
                            else tmpMaxValue = yMax;
                        }
                        else
                        {
                            if (yArr[selectedPointIdx - 1] > yArr[selectedPointIdx])
                                tmpMaxValue = yArr[selectedPointIdx - 1];
                            else tmpMaxValue = yMax;
                        }
                        // The step is one data unit whatever the zoom. When a neighbour equals the
                        // point, Up still uses yMax as the limit, because the test above is
                        // strictly greater.
                        yArr[selectedPointIdx]++;
                        if (yArr[selectedPointIdx] > tmpMaxValue) yArr[selectedPointIdx] = tmpMaxValue;
                        break;
                    case Keys.Down:
                        // Down mirrors Up: the limit is the lower neighbour, or yMin when that
                        // neighbour is not below the point.
                        if (selectedPointIdx - 1 >= 0 && selectedPointIdx + 1 < arrLen)
                            tmpMaxValue = Math.Min(yArr[selectedPointIdx - 1], yArr[selectedPointIdx + 1]) <= yArr[selectedPointIdx] ? Math.Min(yArr[selectedPointIdx - 1], yArr[selectedPointIdx + 1]) : yMin;
                        else if (selectedPointIdx - 1 < 0)
                        {
                            if (yArr[selectedPointIdx + 1] <= yArr[selectedPointIdx])
                                tmpMaxValue = yArr[selectedPointIdx + 1];
                            else tmpMaxValue = yMin;
                        }
                        else
                        {
                            if (yArr[selectedPointIdx - 1] <= yArr[selectedPointIdx])
                                tmpMaxValue = yArr[selectedPointIdx - 1];
                            else tmpMaxValue = yMin;
                        }
                        // With neighbours 3 and 7, a point at 3.5 goes to 2.5 and is raised back
                        // to 3; a neighbour equal to the point pins it, because the test above is
                        // less-or-equal.
                        yArr[selectedPointIdx]--;
                        if (yArr[selectedPointIdx] < tmpMaxValue) yArr[selectedPointIdx] = tmpMaxValue;
                        break;
                    case Keys.Left:
                        // Left is limited by the previous point's x, or XMinOriginal for the first
                        // point; Right by the next point's x, or XMaxOriginal for the last. With x
                        // values 0, 5 and 9, Right on the middle point gives 6, and on the last
                        // point it moves from 9 to at most XMaxOriginal.
                        if (selectedPointIdx - 1 >= 0) tmpMaxValue = xArr[selectedPointIdx - 1];
                        else tmpMaxValue = XMinOriginal;
                        xArr[selectedPointIdx]--;
                        if (xArr[selectedPointIdx] < tmpMaxValue) xArr[selectedPointIdx] = tmpMaxValue;
                        break;
                    case Keys.Right:
                        if (selectedPointIdx + 1 < arrLen) tmpMaxValue = xArr[selectedPointIdx + 1];
                        else tmpMaxValue = XMaxOriginal;
                        xArr[selectedPointIdx]++;
                        if (xArr[selectedPointIdx] > tmpMaxValue) xArr[selectedPointIdx] = tmpMaxValue;
                        break;
                }
                // Unlike a drag, a key move raises no PointValueChanged event.
                CalPoint();
                DrawPic();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Payload of pointEvent: index is the point, value its y and xValue its x; for
        /// PointSelectedChanged, an empty selection is reported as index 0.
        /// </summary>
        public class PointValueArgs : EventArgs
        {
            public EPointEventType type;
            public int index;
            public double value;
            public double xValue;
        }

        /// <summary>
        /// PointSelectedChanged comes from DrawContent in circle mode, and PointValueChanged comes
        /// from dragging.
        /// </summary>
        public enum EPointEventType
        {
            PointSelectedChanged,
            PointValueChanged,
        }

        public delegate void PointEventHandler(object sender, PointValueArgs e);
    }
}
