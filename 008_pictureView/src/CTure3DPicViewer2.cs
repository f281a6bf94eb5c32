/*
 * Draws a waterfall-style 3D chart: each stored curve is a set of x/y samples stamped with a time,
 * drawn on a plane shifted up and sideways along a slanted time axis. AddPoints feeds AddNode,
 * which keeps dataList sorted by time. CalPoint turns the current x, y and time ranges into
 * per-pixel scales and caches each curve's pixel offsets. DrawContent then paints labels, curves
 * and an optional cursor. Zoom, pan, keyboard and mouse handlers change the range fields, set
 * bCalAll so every cached curve is rescaled, then call CalPoint before DrawPic.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace pictureView
{
    public class CTure3DPicViewer2:C3DPicViewer
    {
        /// <summary>
        /// Full x range the view can return to; DrawOriginal restores it and keyboard panning never
        /// goes past it.
        /// </summary>
        protected double xMaxOriginal=1000,xMinOriginal=0;
        /// <summary>
        /// Visible x range; CalPoint maps it across the x tick span, and samples outside it are
        /// neither scaled nor drawn.
        /// </summary>
        protected double xMax = 1000, xMin = 0;
        /// <summary>
        /// Top of the visible y range; the y axis always starts at zero, and samples above yMax are
        /// skipped.
        /// </summary>
        protected double yMax=10;
        /// <summary>
        /// Full time range; AddNode drops any curve whose time falls outside it.
        /// </summary>
        protected DateTime zMaxOriginal=DateTime.Now,zMinOriginal=DateTime.Now;
        /// <summary>
        /// Visible time window; DrawContent draws a curve only when zMin &lt;= time &lt; zMax.
        /// </summary>
        protected DateTime zMax = DateTime.Now, zMin = DateTime.Now;
        /// <summary>
        /// Value DrawOriginal restores to yMax; AutomateScaleXY sets it from the data.
        /// </summary>
        protected double yMaxOriginal = 10;
        /// <summary>
        /// Curves kept in ascending time order, each time at most once (AddNode enforces both).
        /// </summary>
        protected LinkedList<XYArrDataTimeData> dataList = new LinkedList<XYArrDataTimeData>();
        /// <summary>
        /// Data units per pixel along the x ticks, computed in CalPoint and reused by mouse and
        /// cursor mapping.
        /// </summary>
        protected double xValuePerPixel;
        /// <summary>
        /// yMax divided by the pixel span of the y ticks; its sign follows the tick order set by
        /// the base class.
        /// </summary>
        protected double yValuePerPixel;
        /// <summary>
        /// Seconds per pixel along the vertical span of the time ticks.
        /// </summary>
        protected double zValuePerPixel;
        /// <summary>
        /// When true, CalPoint rescales every curve, not just new ones; it is reset to false at the
        /// end of each CalPoint.
        /// </summary>
        protected bool bCalAll = false;
        /// <summary>
        /// Time picked by the cursor, in whole seconds, so it can equal a stored curve time
        /// exactly.
        /// </summary>
        protected DateTime zCursorValue=DateTime.Now;
        /// <summary>
        /// X value of the cursor; the y readout appears only when this equals a sample's x exactly.
        /// </summary>
        protected double xCursorValue=0;
        /// <summary>
        /// Curve whose time matched zCursorValue at the last cursor draw, or null; the arrow keys
        /// step from it.
        /// </summary>
        protected LinkedListNode<XYArrDataTimeData> cursorData=null;
        /// <summary>
        /// Releases designer components before the base class disposes the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CTure3DPicViewer2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CTure3DPicViewer2";
            this.Load += new System.EventHandler(this.CTure3DPicViewer2_Load);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Designer container released in Dispose; it stays null unless components are added to it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Sets default labels and styles, and sets a time range of exactly one day ending at
        /// construction time.
        /// </summary>
        public CTure3DPicViewer2()
        {
            InitializeComponent();
            zMaxOriginal = DateTime.Now;
            // The one-day window means AddNode accepts only curves stamped within the 24 hours
            // before construction, unless ZMinOriginal/ZMaxOriginal are changed.
            zMinOriginal = zMaxOriginal - new TimeSpan(1, 0, 0, 0);
            zMax = zMaxOriginal;
            zMin = zMinOriginal;
            zCoordinateName = "时间";
            zCoordinateUnitName = "(r/min)";
            picName = "瀑布图";
            xCoordinateName = "频率";
            xCoordinateUnitName = "(Hz)";
            yCoordinateName = "加速度幅值";
            yCoordinateUnitName = "(m/s2)";
            picLineStyle.Color = Color.Silver;
            picLineStyle.Width = 2f;
            cursorStrStyle.Color = Color.Blue;
        }

        #region 属性
        public double XMaxOriginal
        {
            get { return xMaxOriginal; }
            set { xMaxOriginal = value; }
        }
        public double XMinOriginal
        {
            get { return xMinOriginal; }
            set { xMinOriginal = value; }
        }
        public double XMax
        {
            get { return xMax; }
            set { xMax = value; }
        }
        public double XMin
        {
            get { return xMin; }
            set { xMin = value; }
        }
        public double YMax
        {
            get { return yMax; }
            set { yMax = value; }
        }
        public DateTime ZMaxOriginal
        {
            get { return zMaxOriginal; }
            set { zMaxOriginal = value; }
        }
        public DateTime ZMinOriginal
        {
            get { return zMinOriginal; }
            set { zMinOriginal = value; }
        }
        public DateTime ZMax
        {
            get { return zMax; }
            set { zMax = value; }
        }
        public DateTime ZMin
        {
            get { return zMin; }
            set { zMin = value; }
        }
        public double YMaxOriginal
        {
            get { return yMaxOriginal; }
            set { yMaxOriginal = value; }
        }
        #endregion

        #region 方法
        /// <summary>
        /// Sets yMaxOriginal and yMax to 2.5 times the largest peak over all stored curves. For
        /// example, peaks 2, 4 and 3 give a maximum of 4 and yMax = 10. An empty list leaves
        /// tempMax at 0, so yMax becomes 0. CalPoint is not called, so callers must rescale
        /// themselves.
        /// </summary>
        public virtual void AutomateScaleXY()
        {
            try
            {
                double tempMax=0;
                LinkedListNode<XYArrDataTimeData> pNode = dataList.First;
                while (pNode != null)
                {
                    // The first node seeds the maximum, so negative peaks are handled correctly.
                    if (pNode == dataList.First) tempMax = pNode.Value.yMax;
                    else if (tempMax < pNode.Value.yMax) tempMax = pNode.Value.yMax;
                    pNode = pNode.Next;
                }
                yMaxOriginal = tempMax*5/2;
                yMax = yMaxOriginal;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Deletes the curve stored under this exact time; if no curve has that time, nothing
        /// changes.
        /// </summary>
        public void RemovePoint(DateTime zValue)
        {
            try
            {
               RemoveNode(zValue);
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// Reports true for any argument; the list is not searched.
        /// </summary>
        public bool ContainsZValue(DateTime zValue)
        {
            try
            {
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Wraps two sample arrays and a time into a curve and inserts it. Only the first arrLen
        /// entries are used. The arrays are stored as references, not copied.
        /// </summary>
        public void AddPoints(int arrLen, DateTime zValue, double[] xArr, double[] yArr)
        {
            try
            {
                // Rejects a non-positive length or arrays shorter than arrLen, so the loops below
                // stay in bounds.
                if (arrLen <= 0 || xArr == null || xArr.Length < arrLen || yArr.Length < arrLen) return;
                // pts gets one slot per sample; CalPoint later fills it with pixel offsets
                // relative to the curve's baseline corner.
                XYArrDataTimeData TimeData = new XYArrDataTimeData();
                TimeData.arrLen = arrLen;
                TimeData.pts = new Point[arrLen];
                TimeData.xArr = xArr;
                TimeData.yArr = yArr;
                // Formatting and parsing back drops fractional seconds, so times compare equal at
                // whole-second resolution, matching the whole-second values produced by mouse
                // clicks and zooming.
                TimeData.zValue = DateTime.Parse(zValue.ToString("yyyy-MM-dd H:mm:ss"));
                TimeData.bHaveCaled = false;
                // Stores the curve's peak, which AutomateScaleXY reads; e.g. yArr {1, 5, 2} gives
                // 5.
                TimeData.yMax = yArr[0];
                for (int i = 1; i < arrLen; i++)
                {
                    if (TimeData.yMax < yArr[i]) TimeData.yMax = yArr[i];
                }
                AddNode(TimeData);
            }
            catch (Exception)
            {
            }
        }
        #region private方法
        /// <summary>
        /// Inserts a curve in ascending time order, replacing any curve with the same time. For
        /// stored times 10:00 and 10:05, a new curve at 10:03 stops the scan at 10:05 and is placed
        /// before it. A curve later than all others stops nothing and goes to the end.
        /// </summary>
        protected virtual void AddNode(XYArrDataTimeData newNode)//以时间为关键字，以由远及近从小到大排列
        {
            try
            {
                if (newNode == null) return;
                // Curves outside the full time range are ignored, so the list only holds times the
                // view can show.
                if (newNode.zValue < zMinOriginal || newNode.zValue > zMaxOriginal) return;
                // Removing first keeps the one-curve-per-time rule, so a repeated time replaces
                // the old data.
                RemoveNode(newNode.zValue);//先删除已存在的节点
                LinkedListNode<XYArrDataTimeData> pNode = dataList.First;
                while (pNode != null)//寻找插入点前节点的位置
                {
                    // The scan stops at the first strictly later node; equal times were already
                    // removed.
                    if (pNode.Value.zValue > newNode.zValue) break;
                    pNode = pNode.Next;
                }
                if (pNode == null)//未找到更晚的节点，将节点插入最后一位
                {
                    dataList.AddLast(newNode);
                }
                else //将节点插入至当前节点之前
                {
                    if (pNode == dataList.First)
                    {
                        dataList.AddFirst(newNode);
                    }
                    else
                    {
                        // Adding after the previous node is the same as inserting directly before
                        // pNode.
                        dataList.AddAfter(pNode.Previous, newNode);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Linear search by exact time; only the first match is removed, and the list holds at most
        /// one.
        /// </summary>
        protected virtual void RemoveNode(DateTime zValue)//以时间为关键字，从链表里删除指定节点
        {
            try
            {
                LinkedListNode<XYArrDataTimeData> pNode = dataList.First;
                while (pNode != null)
                {
                    if (pNode.Value.zValue == zValue)
                    {
                        dataList.Remove(pNode);
                        break;
                    }
                    pNode = pNode.Next;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
        /// <summary>
        /// Empties the list; the axis ranges and cursor fields keep their values.
        /// </summary>
        public void RemoveAllZValue()
        {
            try
            {
                if (dataList.Count > 0) dataList.Clear();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Recomputes the per-pixel scales and tick labels, then caches pixel offsets for curves
        /// not yet scaled, or for all of them when bCalAll is set. The base call has to run first
        /// because it lays out the tick positions these scales are read from.
        /// </summary>
        public override void CalPoint()
        {
            base.CalPoint();
            //计算横轴为xMin-xMax
            xValuePerPixel = (xMax - xMin)
                 / (xPointCoordinatePos.Last.Value.start.X - xPointCoordinatePos.First.Value.start.X);
            // Each x tick label is the data value at its pixel position. With xMin 0, xMax 1000
            // and ticks from pixel 100 to 600, there are 2 units per pixel, so a tick at 350 reads
            // 500.
            LinkedListNode<CCoordinatePos> pNode = xPointCoordinatePos.First;
            while (pNode != null)
            {
                double value = xMin + xValuePerPixel * (pNode.Value.start.X - xPointCoordinatePos.First.Value.start.X);
                pNode.Value.coorStr = value.ToString(xCoordinatePrecisionStr);
                pNode = pNode.Next;
            }
            yValuePerPixel = yMax / (yPointCoordinatePos.Last.Value.start.Y - yPointCoordinatePos.First.Value.start.Y);
            pNode = yPointCoordinatePos.First;
            while (pNode != null)
            {
                // The y axis starts at zero, so the label is just the scale times the tick's pixel
                // distance from the first tick.
                double value = yValuePerPixel * (pNode.Value.start.Y - yPointCoordinatePos.First.Value.start.Y);
                pNode.Value.coorStr = value.ToString(yCoordinatePrecisionStr);
                pNode = pNode.Next;
            }
            TimeSpan ts = zMax - zMin;
            // A 1-day window over a 200-pixel span gives 432 seconds per pixel. Only the two end
            // ticks get time labels.
            zValuePerPixel = ts.TotalSeconds / (zPointCoordinatePos.Last.Value.start.Y - zPointCoordinatePos.First.Value.start.Y);
            if (zPointCoordinatePos.First != null)
            {
                zPointCoordinatePos.First.Value.coorStr = zMin.ToString("yyyy-MM-dd H:mm:ss");
            }
            if (zPointCoordinatePos.Last != null)
            {
                zPointCoordinatePos.Last.Value.coorStr = zMax.ToString("yyyy-MM-dd H:mm:ss");
            }
            LinkedListNode<XYArrDataTimeData> tempNode = dataList.First;
            while (tempNode != null)
            {
                // The cached offsets stay valid until the ranges change. Handlers that change the
                // ranges set bCalAll so that stale offsets are recomputed.
                if (!tempNode.Value.bHaveCaled || bCalAll)
                {
                    for (int i = 0; i < tempNode.Value.arrLen; i++)
                    {
                        // Samples outside the view keep whatever offset they had; DrawContent
                        // applies the same test, so those entries are never read.
                        if (tempNode.Value.xArr[i] >= xMin && tempNode.Value.xArr[i] <= xMax&&tempNode.Value.yArr[i]<=yMax)
                        {
                            // The offset is relative to the curve's own baseline corner;
                            // DrawContent adds it to that corner.
                            tempNode.Value.pts[i].X = (int)((tempNode.Value.xArr[i] - xMin) / xValuePerPixel);
                            tempNode.Value.pts[i].Y = (int)(tempNode.Value.yArr[i] / yValuePerPixel);
                        }
                    }
                    tempNode.Value.bHaveCaled = true;
                }
                tempNode = tempNode.Next;
            }
            // Resetting here means a single range change costs one full rescale.
            bCalAll = false;
        }
        /// <summary>
        /// Draws tick labels, axis titles, the curves and, in cursor mode, a highlighted cursor
        /// plane with readouts. It relies on CalPoint having run for the current ranges.
        /// </summary>
        protected override void DrawContent(Graphics graphicsObject)
        {
            base.DrawContent(graphicsObject);
            //横轴坐标字体样式
            sbrForDrawing.Color = coordinateStrStyle.Color;
            // Not used below; size carries the last label's height forward.
            PointF pt = new PointF();//用于保存横轴坐标要标注的点
            SizeF size = new SizeF();//用于记录字符串绘制后的空间大小
            LinkedListNode<CCoordinatePos> tempNode = xPointCoordinatePos.First;
            while (tempNode != null)
            {
                size = graphicsObject.MeasureString(tempNode.Value.coorStr, coordinateStrStyle.Font);
                // The first x label starts at its tick; the other labels are centred on theirs.
                if (tempNode == xPointCoordinatePos.First)
                    graphicsObject.DrawString(tempNode.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, tempNode.Value.start.X,
                        tempNode.Value.start.Y);
                else if (tempNode == xPointCoordinatePos.Last)
                    graphicsObject.DrawString(tempNode.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, tempNode.Value.start.X - size.Width / 2,
                        tempNode.Value.start.Y);
                else
                    graphicsObject.DrawString(tempNode.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, tempNode.Value.start.X - size.Width / 2,
                    tempNode.Value.start.Y);
                tempNode = tempNode.Next;
            }
            // Height of the last x label; the axis title and chart name are placed that far below
            // the plot.
            float xValueHeight = size.Height;//再后面绘制横轴单位时会用到
            tempNode = yPointCoordinatePos.First;
            while (tempNode != null)
            {
                size = graphicsObject.MeasureString(tempNode.Value.coorStr, coordinateStrStyle.Font);
                // Y labels sit to the left of their ticks. The first label is lifted by its full
                // height, the others by half.
                if (tempNode == yPointCoordinatePos.First)
                    graphicsObject.DrawString(tempNode.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, tempNode.Value.start.X - size.Width, tempNode.Value.start.Y - size.Height);
                else if (tempNode == yPointCoordinatePos.Last)
                    graphicsObject.DrawString(tempNode.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, tempNode.Value.start.X - size.Width,
                        tempNode.Value.start.Y - size.Height / 2);
                else
                    graphicsObject.DrawString(tempNode.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, tempNode.Value.start.X - size.Width,
                        tempNode.Value.start.Y - size.Height / 2);
                tempNode = tempNode.Next;
            }
            if (zPointCoordinatePos.First != null)
            {
                size = graphicsObject.MeasureString(zPointCoordinatePos.First.Value.coorStr, coordinateStrStyle.Font);
                // Each time label is drawn in a frame rotated to the time axis angle.
                // ResetTransform keeps the rotation from affecting later drawing.
                graphicsObject.TranslateTransform(zPointCoordinatePos.First.Value.start.X, zPointCoordinatePos.First.Value.start.Y);
                graphicsObject.RotateTransform((float)-originalPtAngle);
                graphicsObject.DrawString(zPointCoordinatePos.First.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing, 4.0f, 4.0f);
                graphicsObject.ResetTransform();
            }
            if (zPointCoordinatePos.Last != null)
            {
                size = graphicsObject.MeasureString(zPointCoordinatePos.Last.Value.coorStr, coordinateStrStyle.Font);
                graphicsObject.TranslateTransform(zPointCoordinatePos.Last.Value.start.X, zPointCoordinatePos.Last.Value.start.Y);
                graphicsObject.RotateTransform((float)-originalPtAngle);
                // The end label is shifted left by its own width, so it ends at the last tick
                // instead of starting there.
                graphicsObject.DrawString(zPointCoordinatePos.Last.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing,
                    -(float)size.Width, (float)0);
                graphicsObject.ResetTransform();
            }
            //横坐标单位样式
            sbrForDrawing.Color = xUnitStrStyle.Color;
            // The x axis title is centred under the last x tick.
            size = graphicsObject.MeasureString(xCoordinateName + "/" + xCoordinateUnitName, xUnitStrStyle.Font);
            graphicsObject.DrawString(xCoordinateName + "/" + xCoordinateUnitName, xUnitStrStyle.Font, sbrForDrawing,
                xPointCoordinatePos.Last.Value.start.X - size.Width / 2, drawRct.Bottom + xValueHeight);
            //纵坐标单位样式
            sbrForDrawing.Color = yUnitStrStyle.Color;
            size = graphicsObject.MeasureString(yCoordinateName + "/" + yCoordinateUnitName, yUnitStrStyle.Font);
            // The y title is rotated to run upward, two text heights left of the last y tick.
            graphicsObject.TranslateTransform(yPointCoordinatePos.Last.Value.start.X-size.Height*2,
                yPointCoordinatePos.Last.Value.start.Y-10);
            graphicsObject.RotateTransform(-90);
            graphicsObject.DrawString(yCoordinateName + "/" + yCoordinateUnitName, yUnitStrStyle.Font, sbrForDrawing, 0, 0);
            graphicsObject.ResetTransform();
            //时间坐标单位样式
            sbrForDrawing.Color = zUnitStrStyle.Color;
            // The time axis name is placed near the midpoint of the time axis, nudged by a fixed
            // 40/20 pixels, and rotated with it.
            graphicsObject.TranslateTransform((zPointCoordinatePos.Last.Value.start.X + zPointCoordinatePos.First.Value.start.X) / 2+40,
                (zPointCoordinatePos.Last.Value.start.Y+zPointCoordinatePos.First.Value.start.Y)/2+20);
            graphicsObject.RotateTransform((float)-originalPtAngle);
            graphicsObject.DrawString(zCoordinateName, zUnitStrStyle.Font, sbrForDrawing, 0, 0);
            graphicsObject.ResetTransform();
            //中间文字样式
            if (picName != "")
            {
                sbrForDrawing.Color = picNameStrStyle.Color;
                size = graphicsObject.MeasureString(picName, picNameStrStyle.Font);
                graphicsObject.DrawString(picName, picNameStrStyle.Font, sbrForDrawing,
                    (drawRct.Left + drawRct.Right) / 2, (int)(drawRct.Bottom + xValueHeight * 3.0 / 2.0));
            }
            //曲线颜色，线型，线宽
            penForDrawing.Color = picLineStyle.Color;
            // All curves share one pen whose colour, dash style and width come from picLineStyle.
            penForDrawing.DashStyle = picLineStyle.Style;
            penForDrawing.Width = picLineStyle.Width;
            //绘图函数
            LinkedListNode<XYArrDataTimeData> linkNode = dataList.Last;
            // Curves are painted from the latest to the earliest. Each one is filled white after
            // it is drawn, so earlier curves cover the parts of later curves behind them.
            while (linkNode != null)
            {
                // The upper bound is exclusive, so a curve exactly at zMax is not drawn.
                if (linkNode.Value.zValue >= zMin && linkNode.Value.zValue < zMax)
                {
                    TimeSpan tspan = linkNode.Value.zValue - zMin;
                    // tsValue is the curve's distance along the time axis in pixels. The sideways
                    // shift is that distance divided by the tangent of the axis angle. At 45
                    // degrees, 100 pixels up means 100 pixels right; at 60 degrees it means about
                    // 57.
                    double tsValue = tspan.TotalSeconds / zValuePerPixel;
                    int dOffset = (int)(1 / Math.Tan(originalPtAngle / 180 * Math.PI) * Math.Abs(tsValue));
                    int Yoffset = (int)tsValue;
                    Point pt0 = new Point(0, 0);
                    pt0.X = xPointCoordinatePos.First.Value.start.X + dOffset;
                    pt0.Y = zPointCoordinatePos.First.Value.start.Y + Yoffset;
                    // The polygon uses slot 0 for the start of the baseline, then each visible
                    // sample, then the end of the baseline.
                    int comStart = 0;//绘制多边形端点开始坐标
                    // Two slots more than the samples leave room for both baseline ends even when
                    // every sample is visible.
                    Point[] arrReal = new Point[linkNode.Value.arrLen + 2];//多的那个坐标用于绘制开始点与结束点
                    arrReal[comStart] = pt0;
                    comStart++;
                    for (int i = 0; i < linkNode.Value.arrLen; i++)
                    {
                        if (linkNode.Value.xArr[i] >= xMin && linkNode.Value.xArr[i] <= xMax && linkNode.Value.yArr[i] <= yMax)
                        {
                            arrReal[comStart].X = pt0.X + linkNode.Value.pts[i].X;
                            arrReal[comStart].Y = pt0.Y + linkNode.Value.pts[i].Y;
                            comStart++;
                        }
                    }
                    // comStart >= 2 means at least one sample was visible; otherwise no polygon is
                    // drawn.
                    if (comStart >= 2)
                    {
                        // Both baseline ends drop from the first and last visible samples, closing
                        // the curve to its baseline.
                        arrReal[0] = new Point(arrReal[1].X, pt0.Y);
                        // Example: 5 samples with 3 visible fill slots 1 to 3. Slot 4 becomes the
                        // end of the baseline, and slots 5 and 6 repeat it so the padding adds no
                        // visible vertices.
                        arrReal[comStart] = new Point(arrReal[comStart - 1].X, pt0.Y);
                        comStart++;
                        for (int i = comStart; i < arrReal.Length; i++)
                        {
                            arrReal[i] = arrReal[comStart - 1];
                        }
                        // The pen's colour is set only before the loop. sbrForDrawing switches to
                        // white here for the fill, so later text colours are set again before use.
                        graphicsObject.DrawPolygon(penForDrawing, arrReal);
                        sbrForDrawing.Color = Color.White;
                        graphicsObject.FillPolygon(sbrForDrawing, arrReal);
                    }
                }
                linkNode = linkNode.Previous;
            }
            // The cursor is drawn only in cursor mode, and only while both its time and its x
            // value lie inside the visible ranges.
            if (leftMousePurpose == ELeftMousePurpose.CursorValue && zCursorValue >= zMin && zCursorValue <= zMax &&
                xCursorValue >= xMin && xCursorValue <= xMax)
            {
                string stringTime = zCoordinateName + ":" + zCursorValue.ToString("yyyy-MM-dd H:mm:ss");
                string stringXY = xCoordinateName + ":" + xCursorValue.ToString(xCursorPrecisionStr) + xCoordinateUnitName;
                // An exact time match is needed to show a y value; clicks and the arrow keys
                // produce whole-second times that can match.
                LinkedListNode<XYArrDataTimeData> tempNode1 = dataList.First;
                while (tempNode1 != null)
                {
                    if (tempNode1.Value.zValue == zCursorValue) break;
                    tempNode1 = tempNode1.Next;
                }
                if (tempNode1 != null)
                {
                    cursorData = tempNode1;
                    for (int i = 0; i < tempNode1.Value.arrLen; i++)
                    {
                        // A y line is added only for samples whose x equals the cursor exactly;
                        // the left/right keys snap the cursor onto sample x values.
                        if (tempNode1.Value.xArr[i] == xCursorValue && cursorData.Value.yArr[i] <= yMax)
                        {
                            stringXY += "\r\n" + yCoordinateName + ":" + cursorData.Value.yArr[i].ToString(yCursorPrecisionStr) + yCoordinateUnitName;
                        }
                    }
                }
                else
                {
                    cursorData = null;
                }
                // This is the same slant mapping used for the curves, but its baseline starts at
                // drawRct's left and bottom edges.
                TimeSpan tspan1 = zCursorValue - zMin;
                double tsValue1 = tspan1.TotalSeconds / zValuePerPixel;
                int dOffset1 = (int)(1 / Math.Tan(originalPtAngle / 180 * Math.PI) * Math.Abs(tsValue1));
                int Yoffset1 = (int)tsValue1;
                Point pt01 = new Point(0, 0);
                pt01.X = drawRct.Left+dOffset1;
                pt01.Y = drawRct.Bottom + Yoffset1;
                //绘制光标
                penForDrawing.Color = cursorLineStyle.Color;
                penForDrawing.DashStyle = cursorLineStyle.Style;
                penForDrawing.Width = 2;
                // Pixel offset of the cursor's x value from the left edge of the plane, used for
                // the vertical cursor line.
                double xoffset = (xCursorValue - xMin) / xValuePerPixel;
                Point pTemp1, pTemp2, pTemp3;
                // pTemp1, pTemp2 and pTemp3 are the upper-left, lower-right and upper-right
                // corners of the plane at the cursor time. They are spanned by the x and y tick
                // extents.
                pTemp1 = new Point(pt01.X, pt01.Y + (yPointCoordinatePos.Last.Value.start.Y - yPointCoordinatePos.First.Value.start.Y));
                pTemp2 = new Point(pt01.X + (xPointCoordinatePos.Last.Value.start.X - xPointCoordinatePos.First.Value.start.X), pt01.Y);
                pTemp3 = new Point(pTemp2.X, pTemp1.Y);
                //绘制此时的曲线
                if (tempNode1 != null && tempNode1.Value.zValue >= zMin && tempNode1.Value.zValue < zMax)
                {
                    // The matched curve is redrawn over the others with the cursor pen, using the
                    // same polygon layout as the main loop.
                    int comStart = 0;//绘制多边形端点开始坐标
                    Point[] arrReal = new Point[tempNode1.Value.arrLen + 2];//多的那个坐标用于绘制开始点与结束点
                    arrReal[comStart] = pt01;
                    comStart++;
                    for (int i = 0; i < tempNode1.Value.arrLen; i++)
                    {
                        if (tempNode1.Value.xArr[i] >= xMin && tempNode1.Value.xArr[i] <= xMax && tempNode1.Value.yArr[i] <= yMax)
                        {
                            arrReal[comStart].X = pt01.X + tempNode1.Value.pts[i].X;
                            arrReal[comStart].Y = pt01.Y + tempNode1.Value.pts[i].Y;
                            comStart++;
                        }
                    }
                    if (comStart >= 2)
                    {
                        arrReal[0] = new Point(arrReal[1].X, pt01.Y);
                        arrReal[comStart] = new Point(arrReal[comStart - 1].X, pt01.Y);
                        comStart++;
                        for (int i = comStart; i < arrReal.Length; i++)
                        {
                            arrReal[i] = arrReal[comStart - 1];
                        }
                        graphicsObject.DrawPolygon(penForDrawing, arrReal);
                        sbrForDrawing.Color = Color.White;
                        graphicsObject.FillPolygon(sbrForDrawing, arrReal);
                    }
                }
                //绘制其余线
                penForDrawing.Width = cursorLineStyle.Width;
                // The four sides outline the cursor plane, and pTemp4–pTemp5 mark the cursor's x
                // position on it.
                graphicsObject.DrawLine(penForDrawing, pt01, pTemp1);
                graphicsObject.DrawLine(penForDrawing, pt01, pTemp2);
                graphicsObject.DrawLine(penForDrawing, pTemp3, pTemp2);
                graphicsObject.DrawLine(penForDrawing, pTemp1, pTemp3);
                Point pTemp4 = new Point(pt01.X + (int)xoffset, pt01.Y);
                Point pTemp5 = new Point(pt01.X + (int)xoffset, pTemp1.Y);
                graphicsObject.DrawLine(penForDrawing, pTemp5, pTemp4);
                //绘制鼠标提示
                size = graphicsObject.MeasureString(stringXY, cursorStrStyle.Font);
                Rectangle rctTemp = new Rectangle(pTemp5.X, pTemp5.Y, (int)size.Width, (int)size.Height);
                // If the readout box would pass the plane's right edge, it is flipped to the left
                // of the cursor line.
                if (rctTemp.Right > pTemp3.X) rctTemp.X = rctTemp.X - rctTemp.Width;
                if (cursorBackGroundColor != Color.Transparent)
                {
                    sbrForDrawing.Color = cursorBackGroundColor;
                    graphicsObject.FillRectangle(sbrForDrawing, rctTemp);
                }
                sbrForDrawing.Color = cursorStrStyle.Color;
                graphicsObject.DrawString(stringXY, cursorStrStyle.Font, sbrForDrawing,
                    rctTemp.X, rctTemp.Y);
                size = graphicsObject.MeasureString(stringTime, cursorStrStyle.Font);
                // The time readout is anchored so its lower-right corner sits on the plane's
                // lower-right corner.
                rctTemp = new Rectangle((int)(pTemp2.X - size.Width), (int)(pTemp2.Y - size.Height), (int)size.Width, (int)size.Height);
                if (cursorBackGroundColor != Color.Transparent)
                {
                    sbrForDrawing.Color = cursorBackGroundColor;
                    graphicsObject.FillRectangle(sbrForDrawing, rctTemp);
                }
                sbrForDrawing.Color = cursorStrStyle.Color;
                graphicsObject.DrawString(stringTime, cursorStrStyle.Font, sbrForDrawing,
                    rctTemp.X, rctTemp.Y);
            }

        }
        /// <summary>
        /// Turns a click inside the x–time area into cursor values by reversing the drawing's slant
        /// mapping, then repaints.
        /// </summary>
        protected override void AddCursor_LeftMouseDown(object sender, MouseEventArgs e)
        {
            if (ContainsInXZ(e.Location))
            {
                // The time is rounded to whole seconds, so it can match stored curve times. The
                // pixel distance times seconds per pixel gives the offset from zMin.
                zCursorValue = zMin + new TimeSpan(0, 0, 0, (int)((e.Location.Y -
                    zPointCoordinatePos.First.Value.start.Y) * zValuePerPixel));
                // The horizontal slant at the click's height is removed before the x distance is
                // converted, matching the dOffset used when drawing.
                int dOffset = (int)((zPointCoordinatePos.First.Value.start.Y - e.Location.Y) *
                    (1 / Math.Tan(originalPtAngle / 180 * Math.PI)));
                xCursorValue = xMin + (e.Location.X - (drawRct.Left + dOffset)) * xValuePerPixel;
                // cursorData is refreshed during this repaint, so the arrow keys act on the newly
                // clicked curve.
                DrawPic();

            }
        }
        /// <summary>
        /// Moves the cursor with the arrow keys. Left/right snap it to neighbouring sample x
        /// values, and up/down step to a neighbouring curve time. If the cursor leaves the x view,
        /// the view pans by half its width.
        /// </summary>
        protected override void FormKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                switch (e.KeyCode)
                {
                    case Keys.Left:
                        if (cursorData != null)
                        {
                            // Scans from the end for the first sample below the cursor; with xArr
                            // in ascending order, that is the nearest lower sample.
                            for (int i = cursorData.Value.arrLen - 1; i >= 0; i--)
                            {
                                if (cursorData.Value.xArr[i] < xCursorValue)
                                {
                                    xCursorValue = cursorData.Value.xArr[i];
                                    break;
                                }
                            }
                        }
                        break;
                    case Keys.Right:
                        if (cursorData != null)
                        {
                            for (int i = 0; i < cursorData.Value.arrLen; i++)
                            {
                                if (cursorData.Value.xArr[i] > xCursorValue)
                                {
                                    xCursorValue = cursorData.Value.xArr[i];
                                    break;
                                }
                            }
                        }
                        break;
                    // With a matched curve, Up steps to the next later curve. Without one, it
                    // jumps to the first stored time after the cursor. Down mirrors this.
                    case Keys.Up:
                        if (cursorData != null)
                        {
                            if (cursorData.Next != null)
                            {
                                zCursorValue = cursorData.Next.Value.zValue;
                            }
                        }
                        else
                        {
                            LinkedListNode<XYArrDataTimeData> tempNode1 = dataList.First;
                            while (tempNode1 != null)
                            {
                                if (tempNode1.Value.zValue > zCursorValue)
                                {
                                    zCursorValue = tempNode1.Value.zValue;
                                    break;
                                }
                                tempNode1 = tempNode1.Next;
                            }
                        }
                        break;
                    case Keys.Down:
                        if (cursorData != null)
                        {
                            if (cursorData.Previous != null)
                            {
                                zCursorValue = cursorData.Previous.Value.zValue;
                            }
                        }
                        else
                        {
                            LinkedListNode<XYArrDataTimeData> tempNode1 = dataList.Last;
                            while (tempNode1 != null)
                            {
                                if (tempNode1.Value.zValue < zCursorValue)
                                {
                                    zCursorValue = tempNode1.Value.zValue;
                                    break;
                                }
                                tempNode1 = tempNode1.Previous;
                            }
                        }
                        break;
                }
                // Pans left by half the view width, stopping at xMinOriginal. Example: view
                // 200–400 with the cursor at 150 becomes 100–300; if xMinOriginal is 150, it
                // becomes 150–350 instead.
                if (xCursorValue < xMin)
                {
                    double length = xMax - xMin;
                    double delta = length / 2;
                    delta = xMin - delta;
                    if (delta < xMinOriginal)
                    {
                        xMin = xMinOriginal;
                        xMax = xMin + length;
                    }
                    else
                    {
                        xMin = delta;
                        xMax = xMin + length;
                    }
                    bCalAll = true;
                    CalPoint();
                }
                // Mirror of the left pan, clamped at xMaxOriginal; the width is preserved in both
                // branches.
                if (xCursorValue > xMax)
                {
                    double length = xMax - xMin;
                    double delta = length / 2;
                    delta = xMax + delta;
                    if (delta > xMaxOriginal)
                    {
                        xMax = xMaxOriginal;
                        xMin = xMax - length;
                    }
                    else
                    {
                        xMax = delta;
                        xMin = xMax - length;
                    }
                    bCalAll = true;
                    CalPoint();
                }
                DrawPic();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Zooms to a dragged rectangle in the x–time area. Both corners must be inside the area.
        /// Each corner is mapped back through the slant the same way as a click, then the ranges
        /// are ordered and rescaled.
        /// </summary>
        protected override void AreaScale_LeftMouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (bLeftMouseClicked && ContainsInXZ(new Point(rctSelected.Left, rctSelected.Top))
                    && ContainsInXZ(new Point(rctSelected.Right, rctSelected.Bottom)))
                {
                    // The top corner gives one x/time pair and the bottom corner the other; each
                    // corner uses its own slant offset.
                    double tempValue = rctSelected.Top - zPointCoordinatePos.First.Value.start.Y;
                    double dOffset = 1 / Math.Tan(originalPtAngle / 180 * Math.PI) * (-tempValue);
                    double tempXMin, tempXMax;
                    DateTime tempZMin, tempZMax;
                    tempXMin = xMin + (rctSelected.Left - (xPointCoordinatePos.First.Value.start.X + (int)dOffset)) * xValuePerPixel;
                    tempZMin = zMin + new TimeSpan(0, 0, 0, (int)(tempValue * zValuePerPixel));
                    tempValue = rctSelected.Bottom - zPointCoordinatePos.First.Value.start.Y;
                    dOffset = 1 / Math.Tan(originalPtAngle / 180 * Math.PI) * (-tempValue);
                    tempXMax = xMin + (rctSelected.Right - (xPointCoordinatePos.First.Value.start.X + (int)dOffset)) * xValuePerPixel;
                    tempZMax = zMin + new TimeSpan(0, 0, 0, (int)(tempValue * zValuePerPixel));
                    // The pairs are swapped when needed, so xMin <= xMax and zMin <= zMax
                    // whichever way the drag went.
                    if (tempXMin <= tempXMax)
                    {
                        xMin = tempXMin;
                        xMax = tempXMax;
                    }
                    else
                    {
                        xMin = tempXMax;
                        xMax = tempXMin;
                    }
                    if (tempZMin <= tempZMax)
                    {
                        zMin = tempZMin;
                        zMax = tempZMax;
                    }
                    else
                    {
                        zMin = tempZMax;
                        zMax = tempZMin;
                    }
                    // A zero-width selection is widened to 1 x unit or 10 seconds, keeping the
                    // per-pixel scales non-zero.
                    if (xMin == xMax) xMax = xMin + 1;
                    if (zMin == zMax) zMax = zMin + new TimeSpan(0, 0, 0, 10);
                    bCalAll = true;
                    CalPoint();
                    DrawPic();
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Halves the x span while keeping xMin, with a minimum span of 1 unit. For example, 0–1000
        /// becomes 0–500.
        /// </summary>
        public override void MakeXBigger()
        {
            try
            {
                base.MakeXBigger();
                double length = xMax - xMin;
                double delta = length / 2;
                if (delta < 1) delta = 1;
                xMax = xMin + delta;
                bCalAll = true;
                CalPoint();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Only forwards to the base class and repaints; the ranges are unchanged.
        /// </summary>
        public override void AreaScaleClicked()
        {
            try
            {
                base.AreaScaleClicked();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Doubles the x span while keeping xMin, capped at 1,024,000 units. For example, 0–500
        /// becomes 0–1000.
        /// </summary>
        public override void MakeXSmaller()
        {
            try
            {
                double length = xMax - xMin;
                double delta = length * 2;
                if (delta > 1024000) delta = 1024000;
                xMax = xMin + delta;
                bCalAll = true;
                CalPoint();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Restores every range to its original value and forces a full rescale.
        /// </summary>
        public override void DrawOriginal()
        {
            try
            {
                xMax = xMaxOriginal;
                xMin = xMinOriginal;
                yMax = yMaxOriginal;
                zMax = zMaxOriginal;
                zMin = zMinOriginal;
                bCalAll = true;
                CalPoint();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Halves yMax, never below 1E-6, so the y scale never reaches zero.
        /// </summary>
        public override void MakeYBigger()
        {
            try
            {
                double length = yMax;
                double delta = length / 2;
                if (delta < 1E-6) delta = 1E-6;
                yMax = delta;
                bCalAll = true;
                CalPoint();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Doubles yMax, capped at 1,024,000.
        /// </summary>
        public override void MakeYSmaller()
        {
            try
            {
                double length = yMax;
                double delta = length * 2;
                if (delta > 1024000) delta = 1024000;
                yMax = delta;
                bCalAll = true;
                CalPoint();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Halves the time span while keeping zMin, with a floor of 10 seconds. For example, 86,400
        /// seconds becomes 43,200.
        /// </summary>
        public override void ZBiggerClicked()
        {
            try
            {
                base.ZBiggerClicked();
                TimeSpan tspan = zMax - zMin;
                double seconds = tspan.TotalSeconds;
                double delta = seconds / 2;
                if (delta < 10) delta = 10;
                // Truncating to whole seconds keeps zMax on second boundaries.
                tspan = new TimeSpan(0, 0, 0, (int)delta);
                zMax = zMin + tspan;
                bCalAll = true;
                CalPoint();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Doubles the time span while keeping zMin, capped at three 365-day years.
        /// </summary>
        public override void ZSmallerClicked()
        {
            try
            {
                base.ZSmallerClicked();
                TimeSpan tspan = zMax - zMin;
                double seconds = tspan.TotalSeconds;
                double delta = seconds * 2;
                // The cap is 94,608,000 seconds, which fits in the int passed to TimeSpan.
                if (delta > 3 * 365 * 24 * 3600) delta = 3 * 365 * 24 * 3600;
                tspan = new TimeSpan(0, 0, 0, (int)delta);
                zMax = zMin + tspan;
                bCalAll = true;
                CalPoint();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Load handler wired up by InitializeComponent; it does nothing.
        /// </summary>
        private void CTure3DPicViewer2_Load(object sender, EventArgs e)
        {

        }

    }
}
