/*
 * Draws a 3D waterfall chart in which each curve is a pair of X/Y arrays tagged with an integer Z
 * value, laid out along a slanted Z axis and drawn as a white-filled outline. AddPoints wraps
 * incoming arrays into XYArrData entries. AddNode keeps them in dataList, either sorted by Z
 * within the original Z range or appended with a sliding Z window of width zLength. CalPoint turns
 * the current xMin/xMax, yMax and zMin/zMax window into per-pixel scales, tick labels and cached
 * pixel offsets (pts), and DrawContent places each curve at its Z origin from those values. Zoom,
 * pan, selection and cursor handlers change the window, set bCalAll so every curve is remapped,
 * and then call CalPoint and DrawPic in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace pictureView
{
    public partial class CTure3DPicViewer : C3DPicViewer
    {
        #region 变量
        //保存X坐标对应的值
        protected double xValuePerPixel;
        /// <summary>
        /// Value units per screen pixel along the Y ticks, set in CalPoint as yMax over the pixel
        /// span between the first and last Y tick; its sign follows the tick order, and dividing
        /// yArr by it yields the Y part of pts.
        /// </summary>
        protected double yValuePerPixel;
        /// <summary>
        /// Z value per pixel, from (zMax - zMin) over the vertical span of the Z ticks; used to
        /// place curve origins, to turn clicks and selections back into Z values, and to position
        /// the cursor plane.
        /// </summary>
        protected double zValuePerPixel;
        #endregion

        #region 属性
        //X坐标的值的上限
        protected double xMaxOriginal = 1000;
        //X坐标的值的下限
        protected double xMinOriginal = 0;

        //X坐标的值的上限，值在WaterFall类中未改变
        protected double xMax = 1000;
        //X坐标的值的下限，值在WaterFall类中未改变
        protected double xMin = 0;
        //Y坐标的值的上限
        protected double yMax = 1000;
        //Z坐标的值的上限
        protected int zMaxOriginal = 6000;
        //Z坐标的值的下限
        protected int zMinOriginal = 0;
        //Z坐标的值的上限
        protected int zMax = 6000;
        //Z坐标的值的下限
        protected int zMin = 0;
        //是否正在旋转
        protected bool bIsRotate = false;
        //Z坐标值范围 为了感官效果，不为原始数据 单位为转速 
        protected int zLength = 1000;
        //存储绘图所需数据的链表
        protected LinkedList<XYArrData> dataList = new LinkedList<XYArrData>();
        //Y坐标的值的上限
        protected double yMaxOriginal = 0;

        //重新计算每个点的坐标
        protected bool bCalAll = false;
        //游标指向的Z轴值
        protected int zCursorValue = 0;
        //游标指向的X轴值
        protected double xCursorValue = 0;
        #endregion

        #region 内部变量
        //游标指向的坐标数据
        protected LinkedListNode<XYArrData> cursorData = null;
        #endregion

        /// <summary>
        /// Sets the default captions: Z is rotation speed in r/min, X is frequency in Hz, Y is
        /// acceleration amplitude in m/s2, and the title reads waterfall chart; curve outlines
        /// default to 2-pixel silver and cursor text to blue.
        /// </summary>
        public CTure3DPicViewer()
            : base()
        {
            InitializeComponent();
            zCoordinateName = "转速";
            zCoordinateUnitName = "(r/min)";

            picName = "瀑布图";
            xCoordinateName = "频率";
            xCoordinateUnitName = "(Hz)";

            yCoordinateName = "加速度幅值";
            yCoordinateUnitName = "(m/s2)";

            // picLineStyle supplies the pen for every curve outline in DrawContent, while the
            // cursor's matched curve uses cursorLineStyle instead.
            picLineStyle.Color = Color.Silver;
            picLineStyle.Width = 2;

            cursorStrStyle.Color = Color.Blue;
        }

        #region 属性

        /// <summary>
        /// Upper X bound for the whole data set: DrawOriginal restores xMax to it, and keyboard
        /// panning in FormKeyDown stops xMax at it.
        /// </summary>
        public virtual double XMaxOriginal
        {
            get { return xMaxOriginal; }
            set { xMaxOriginal = value; }
        }

        public virtual double XMinOriginal
        {
            get { return xMinOriginal; }
            set { xMinOriginal = value; }
        }

        /// <summary>
        /// Current visible X window; the setter only stores the value, so the new window applies on
        /// the next CalPoint, and curves already mapped are remapped only when bCalAll is set.
        /// </summary>
        public virtual double XMax
        {
            get { return xMax; }
            set { xMax = value; }
        }

        public virtual double XMin
        {
            get { return xMin; }
            set { xMin = value; }
        }

        /// <summary>
        /// Top of the visible amplitude range; samples above it are neither mapped in CalPoint nor
        /// drawn, and MakeYBigger and MakeYSmaller halve or double it.
        /// </summary>
        public virtual double YMax
        {
            get { return yMax; }
            set { yMax = value; }
        }

        /// <summary>
        /// In rotate mode AddNode discards curves whose Z lies outside ZMinOriginal..ZMaxOriginal;
        /// DrawOriginal restores the Z window to this pair.
        /// </summary>
        public virtual int ZMaxOriginal
        {
            get { return zMaxOriginal; }
            set { zMaxOriginal = value; }
        }

        public virtual int ZMinOriginal
        {
            get { return zMinOriginal; }
            set { zMinOriginal = value; }
        }

        /// <summary>
        /// Visible Z window; in non-rotate mode AddNode raises zMax to the newest curve's Z and
        /// sets zMin to zMax - zLength.
        /// </summary>
        public virtual int ZMax
        {
            get { return zMax; }
            set { zMax = value; }
        }

        public virtual int ZMin
        {
            get { return zMin; }
            set { zMin = value; }
        }

        /// <summary>
        /// Chooses AddNode's mode: true keeps dataList sorted by Z and bounded by the original Z
        /// range, false appends each curve and slides the Z window.
        /// </summary>
        public virtual bool BIsRotate
        {
            get { return bIsRotate; }
            set { bIsRotate = value; }
        }

        /// <summary>
        /// Width of the sliding Z window in non-rotate mode; with the default 1000, a curve
        /// arriving at Z 6500 above the current zMax gives a window of 5500..6500.
        /// </summary>
        public virtual int ZLength
        {
            get { return zLength; }
            set { zLength = value; }
        }
        #endregion

        #region 公有方法

        //重绘前，自动设置Y轴的上限为数据中最髙点
        public virtual void AutomateScaleXY()
        {
            // Scans every stored curve for the largest per-curve peak and sets both yMaxOriginal
            // and yMax to 2.5 times it, which leaves headroom above the tallest curve; a peak of 4
            // gives 10, and an empty list gives 0.
            try
            {
                double dbTemp = 0;
                LinkedListNode<XYArrData> nodeTemp = dataList.First;
                while (nodeTemp != null)
                {
                    // The first node seeds the running maximum, so an all-negative data set yields
                    // its real maximum rather than 0.
                    if (nodeTemp == dataList.First)
                        dbTemp = nodeTemp.Value.yMax;
                    else
                    {
                        if (dbTemp < nodeTemp.Value.yMax)
                            dbTemp = nodeTemp.Value.yMax;
                    }
                    nodeTemp = nodeTemp.Next;
                }
                // Nothing is recalculated here; the new yMax takes effect on the next CalPoint.
                yMaxOriginal = dbTemp * 5 / 2;
                yMax = yMaxOriginal;
            }
            catch (Exception ex)
            { }
        }
        /// <summary>
        /// Entry point for a new curve. Only the first arrLen samples are read, and xArr and yArr
        /// are kept by reference, so later changes by the caller show up when the curve is next
        /// mapped.
        /// </summary>
        public void AddPoints(int arrLen, int zValue, double[] xArr, double[] yArr)
        {
            try
            {
                // Rejects a non-positive length, a null X array and arrays shorter than arrLen.
                if (arrLen <= 0 || xArr == null || !(xArr.Length >= arrLen) ||
                    !(yArr.Length >= arrLen)) return;
                XYArrData newNode = new XYArrData();
                newNode.arrLen = arrLen;
                // pts will hold pixel offsets from the curve's origin; CalPoint fills them because
                // bHaveCaled starts false.
                newNode.pts = new Point[arrLen];
                newNode.xArr = xArr;
                newNode.yArr = yArr;
                newNode.zValue = zValue;
                newNode.bHaveCaled = false;
                // Per-curve peak over the first arrLen samples, read later by AutomateScaleXY;
                // yArr {1, 3, 2} gives 3.
                newNode.yMax = yArr[0];
                for (int i = 1; i < arrLen; i++)
                {
                    if (newNode.yMax < yArr[i])
                        newNode.yMax = yArr[i];
                }
                AddNode(newNode);
            }
            catch (Exception ex)
            { }
        }
        /// <summary>
        /// Stores a curve in dataList so that each Z value has at most one curve: RemoveNode drops
        /// the previous curve at the same Z before the new one is placed.
        /// </summary>
        protected virtual void AddNode(XYArrData newNode)//解决转速顺序问题
        {
            try
            {
                if (newNode == null) return;
                if (bIsRotate)
                {
                    // Rotate mode ignores curves outside the original Z range instead of widening
                    // it.
                    if (newNode.zValue < zMinOriginal || newNode.zValue > zMaxOriginal)
                        return;

                    RemoveNode(newNode.zValue);

                    // Finds the first node with a larger Z; inserting before it keeps the list
                    // ascending, so adding 1500 to 1000, 2000, 3000 stops at 2000.
                    LinkedListNode<XYArrData> nodeTemp = dataList.First;
                    while (nodeTemp != null)
                    {
                        if (nodeTemp.Value.zValue > newNode.zValue)
                            break;
                        nodeTemp = nodeTemp.Next;
                    }
                    // When no larger Z exists, the new curve belongs at the tail.
                    if (nodeTemp == null)
                        dataList.AddLast(newNode);
                    else
                    {
                        if (nodeTemp == dataList.First)
                            dataList.AddFirst(newNode);
                        else
                        {
                            // Adding after the predecessor is the same as inserting directly
                            // before nodeTemp.
                            dataList.AddAfter(nodeTemp.Previous, newNode);
                        }
                    }
                }
                else
                {
                    // Non-rotate mode appends at the tail whatever the Z value, so list order is
                    // arrival order.
                    RemoveNode(newNode.zValue);
                    dataList.AddLast(newNode);
                    // Only a Z above the current zMax moves the window: zMax follows the newest
                    // curve and zMin trails it by zLength. With zMax 6000, zLength 1000 and a new
                    // curve at 6200, the window becomes 5200..6200.
                    if (dataList.Last.Value.zValue > zMax)
                    {
                        zMax = dataList.Last.Value.zValue;
                        zMin = zMax - zLength;
                        // Removes leading nodes below the new zMin and stops at the first one in
                        // range, so curves are dropped only from the head of the list.
                        LinkedListNode<XYArrData> nodeTemp1 = dataList.First;
                        while (nodeTemp1 != null)
                        {
                            if (nodeTemp1.Value.zValue < zMin)
                            {
                                // The walker advances before the removal because a node taken out
                                // of a LinkedList no longer links to its neighbours.
                                LinkedListNode<XYArrData> nodeTemp2 = nodeTemp1;
                                nodeTemp1 = nodeTemp1.Next;
                                dataList.Remove(nodeTemp2);
                            }
                            else
                                break;
                        }
                    }
                }

            }
            catch (Exception ex)
            { }
        }
        //删去Z坐标为zValue的点
        protected virtual void RemoveNode(int zValue)
        {
            // Walks the list and removes a node whose Z matches; AddNode calls it before every
            // insertion to keep one curve per Z.
            try
            {
                LinkedListNode<XYArrData> nodeTemp = dataList.First;
                while (nodeTemp != null)
                {
                    if (nodeTemp.Value.zValue == zValue)
                    {
                        dataList.Remove(nodeTemp);
                    }
                    nodeTemp = nodeTemp.Next;
                }
            }
            catch (Exception ex)
            { }
        }
        //清除保存的数据
        public void RemoveAllZValue()
        {
            try
            {
                // Only curve data is cleared; the axis windows keep their current values.
                if (dataList.Count > 0)
                    dataList.Clear();
            }
            catch (Exception ex)
            { }
        }
        #endregion

        /// <summary>
        /// The amplitude limit that DrawOriginal restores; it starts at 0 and is set by
        /// AutomateScaleXY or through this property.
        /// </summary>
        public double YMaxOriginal
        {
            get { return yMaxOriginal; }
            set { yMaxOriginal = value; }
        }

        //计算一些需要的数据
        public override void CalPoint()
        {
            // The base call comes first because everything below reads tick positions from
            // xPointCoordinatePos, yPointCoordinatePos and zPointCoordinatePos, and the divisions
            // assume each list's first and last ticks differ.
            base.CalPoint();
            // X value per pixel is the visible X range over the pixel width between the first and
            // last X tick; 0..1000 Hz across ticks 500 pixels apart gives 2 Hz per pixel.
            xValuePerPixel = (xMax - xMin) / (xPointCoordinatePos.Last.Value.start.X - xPointCoordinatePos.First.Value.start.X);

            LinkedListNode<CCoordinatePos> node = xPointCoordinatePos.First;
            while (node != null)
            {
                // Each tick label is the X value at that tick's offset from the first tick,
                // formatted with xCoordinatePrecisionStr.
                double dbTemp = xMin + xValuePerPixel * (node.Value.start.X - xPointCoordinatePos.First.Value.start.X);
                node.Value.coorStr = dbTemp.ToString(xCoordinatePrecisionStr);
                node = node.Next;
            }

            // The Y scale has no lower-bound term, so the first Y tick is labelled 0 and the last
            // is labelled yMax.
            yValuePerPixel = yMax / (yPointCoordinatePos.Last.Value.start.Y - yPointCoordinatePos.First.Value.start.Y);
            node = yPointCoordinatePos.First;
            while (node != null)
            {
                double dbTemp = yValuePerPixel * (node.Value.start.Y - yPointCoordinatePos.First.Value.start.Y);
                node.Value.coorStr = dbTemp.ToString(yCoordinatePrecisionStr);
                node = node.Next;
            }

            // Multiplying by 1.0 forces floating division of the integer Z range; the Z axis is
            // measured in vertical pixels, so the vertical span of the Z ticks is used.
            zValuePerPixel = (zMax - zMin) * 1.0 / (zPointCoordinatePos.Last.Value.start.Y - zPointCoordinatePos.First.Value.start.Y);
            node = zPointCoordinatePos.First;
            while (node != null)
            {
                double dbTemp = zMin + zValuePerPixel * (node.Value.start.Y - zPointCoordinatePos.First.Value.start.Y);
                node.Value.coorStr = dbTemp.ToString(zCoordinatePrecisionStr);
                node = node.Next;
            }

            // Maps samples to pixel offsets only for curves not yet mapped, unless bCalAll asks
            // for every curve after a window change.
            LinkedListNode<XYArrData> nodeTemp = dataList.First;
            while (nodeTemp != null)
            {
                if (!nodeTemp.Value.bHaveCaled || bCalAll)
                {
                    for (int i = 0; i < nodeTemp.Value.arrLen; i++)
                    {
                        // Samples outside the X window or above yMax keep their previous pts
                        // values; DrawContent applies the same test, so those offsets are never
                        // drawn.
                        if (nodeTemp.Value.xArr[i] >= xMin && nodeTemp.Value.xArr[i] <= xMax &&
                            nodeTemp.Value.yArr[i] <= yMax)
                        {
                            // Offsets are relative to the curve's origin: with xMin 100 and 2 Hz
                            // per pixel, a sample at 300 Hz lands 100 pixels to the right.
                            nodeTemp.Value.pts[i].X = (int)((nodeTemp.Value.xArr[i] - xMin) / xValuePerPixel);
                            nodeTemp.Value.pts[i].Y = (int)(nodeTemp.Value.yArr[i] / yValuePerPixel);
                        }
                    }
                    nodeTemp.Value.bHaveCaled = true;
                }
                nodeTemp = nodeTemp.Next;
            }
            // Cleared so that later calls remap only newly added curves.
            bCalAll = false;
        }

        public override void AreaScaleClicked()
        {
            try
            {
                // Runs the base handling, then repaints; exceptions from either are swallowed.
                base.AreaScaleClicked();
                DrawPic();
            }
            catch (Exception ex)
            { }
        }

        //重载DrawContent
        protected override void DrawContent(Graphics graphicsObject)
        {
            // The base drawing comes first; this override adds tick labels, axis captions, the
            // title, the curves and the cursor on top, in that order.
            base.DrawContent(graphicsObject);

            #region 显示坐标
            PointF po = new PointF();
            SizeF sfTemp = new SizeF();
            sbrForDrawing.Color = coordinateStrStyle.Color;

            LinkedListNode<CCoordinatePos> node = xPointCoordinatePos.First;
            while (node != null)
            {
                // X labels are centred under their ticks, except the first, which starts at its
                // tick.
                sfTemp = graphicsObject.MeasureString(node.Value.coorStr, coordinateStrStyle.Font);
                if (node == xPointCoordinatePos.First)
                    graphicsObject.DrawString(node.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing,
                        node.Value.start.X, node.Value.start.Y);
                else if (node == xPointCoordinatePos.Last)
                    graphicsObject.DrawString(node.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing,
                        node.Value.start.X - sfTemp.Width / 2, node.Value.start.Y);
                else
                    graphicsObject.DrawString(node.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing,
                        node.Value.start.X - sfTemp.Width / 2, node.Value.start.Y);
                node = node.Next;
            }

            // The height of the last X label is kept to space the X caption and the title.
            float sfHeight = sfTemp.Height;
            node = yPointCoordinatePos.First;
            while (node != null)
            {
                sfTemp = graphicsObject.MeasureString(node.Value.coorStr, coordinateStrStyle.Font);
                // Y labels are right-aligned to the left of their ticks; the first sits fully
                // above its tick, and the rest are vertically centred on it.
                if (node == yPointCoordinatePos.First)
                    graphicsObject.DrawString(node.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing,
                        (float)node.Value.start.X - sfTemp.Width, (float)node.Value.start.Y - sfTemp.Height);
                else if (node == yPointCoordinatePos.Last)
                    graphicsObject.DrawString(node.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing,
                        (float)node.Value.start.X - sfTemp.Width, (float)node.Value.start.Y - sfTemp.Height / 2);
                else
                    graphicsObject.DrawString(node.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing,
                        (float)node.Value.start.X - sfTemp.Width, (float)node.Value.start.Y - sfTemp.Height / 2);
                node = node.Next;
            }

            node = zPointCoordinatePos.First;
            while (node != null)
            {
                sfTemp = graphicsObject.MeasureString(node.Value.coorStr, coordinateStrStyle.Font);
                // The first Z label is shifted right by one text height and up by one; the others
                // start at their tick point.
                if (node == zPointCoordinatePos.First)
                    graphicsObject.DrawString(node.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing,
                        (float)node.Value.start.X + sfTemp.Height, (float)node.Value.start.Y - sfTemp.Height);
                else if (node == zPointCoordinatePos.Last)
                    graphicsObject.DrawString(node.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing,
                        node.Value.start.X, node.Value.start.Y);
                else
                    graphicsObject.DrawString(node.Value.coorStr, coordinateStrStyle.Font, sbrForDrawing,
                        node.Value.start.X, node.Value.start.Y);
                node = node.Next;
            }
            #endregion

            #region 显示单位
            sbrForDrawing.Color = xUnitStrStyle.Color;
            sfTemp = graphicsObject.MeasureString(xCoordinateName + "/" + xCoordinateUnitName,
                xUnitStrStyle.Font);
            // The X caption is centred on the last X tick, one label height below the plot
            // rectangle.
            graphicsObject.DrawString(xCoordinateName + "/" + xCoordinateUnitName, xUnitStrStyle.Font,
                sbrForDrawing, xPointCoordinatePos.Last.Value.start.X - sfTemp.Width / 2, drawRct.Bottom + sfHeight);

            sbrForDrawing.Color = yUnitStrStyle.Color;
            sfTemp = graphicsObject.MeasureString(yCoordinateName + "/" + yCoordinateUnitName,
                yUnitStrStyle.Font);
            // The Y caption is drawn rotated. The origin moves two text heights left of the last Y
            // tick and the axes turn by -90 degrees. ResetTransform then restores the plain
            // transform before anything else is drawn.
            graphicsObject.TranslateTransform(yPointCoordinatePos.Last.Value.start.X - sfTemp.Height * 2,
                yPointCoordinatePos.Last.Value.start.Y - 10);
            graphicsObject.RotateTransform(-90);
            graphicsObject.DrawString(yCoordinateName + "/" + yCoordinateUnitName,
                yUnitStrStyle.Font, sbrForDrawing, 0, 0);
            graphicsObject.ResetTransform();

            sbrForDrawing.Color = zUnitStrStyle.Color;
            // The Z caption sits 40 pixels right of and 20 below the midpoint of the Z axis, and
            // it is rotated by -originalPtAngle so that it runs along the slanted axis.
            graphicsObject.TranslateTransform((zPointCoordinatePos.Last.Value.start.X +
                zPointCoordinatePos.First.Value.start.X) / 2 + 40, (zPointCoordinatePos.Last.Value.start.Y
                + zPointCoordinatePos.First.Value.start.Y) / 2 + 20);
            graphicsObject.RotateTransform((float)(-originalPtAngle));
            graphicsObject.DrawString(zCoordinateName + "/" + zCoordinateUnitName,
                zUnitStrStyle.Font, sbrForDrawing, 0, 0);
            graphicsObject.ResetTransform();
            #endregion

            #region 显示图名
            if (picName != "")
            {
                sbrForDrawing.Color = picNameStrStyle.Color;
                sfTemp = graphicsObject.MeasureString(picName, picNameStrStyle.Font);
                // By default the title is centred horizontally and placed 1.5 label heights above
                // the client bottom. A positive offset measures from the left or top edge, and a
                // negative one from the right or bottom edge, so -120 puts it 120 pixels left of
                // the right edge.
                int x = this.ClientRectangle.Width / 2 - (int)(sfTemp.Width / 2);
                int y = (int)(this.ClientRectangle.Bottom - sfHeight * 3 / 2);
                if (PicNameHorizontalDistance != 0)
                {
                    if (PicNameHorizontalDistance > 0)
                        x = this.ClientRectangle.Left + PicNameHorizontalDistance;
                    else
                        x = this.ClientRectangle.Right + PicNameHorizontalDistance;
                }
                if (PicNameVerticalDistance != 0)
                {
                    if (PicNameVerticalDistance > 0)
                        y = this.ClientRectangle.Top + PicNameVerticalDistance;
                    else
                        y = this.ClientRectangle.Bottom + PicNameVerticalDistance;
                }
                graphicsObject.DrawString(picName, picNameStrStyle.Font, sbrForDrawing,
                    x, y);
            }
            #endregion

            penForDrawing.Color = picLineStyle.Color;
            penForDrawing.DashStyle = picLineStyle.Style;
            penForDrawing.Width = picLineStyle.Width;
            // Curves are painted from the tail of the list to the head, and each is filled white
            // after its outline, so a curve painted later covers the parts of earlier ones inside
            // its area; in rotate mode, lower Z values end up in front.
            LinkedListNode<XYArrData> nodeTemp = dataList.Last;
            while (nodeTemp != null)
            {
                // zMax is included here, as in the cursor test below.
                if (nodeTemp.Value.zValue >= zMin && nodeTemp.Value.zValue <= zMax)
                {
                    // Pixel distance of this curve from zMin along the Z axis. The origin also
                    // moves right by that distance times the cotangent of originalPtAngle, with
                    // Math.Abs keeping the shift positive: at 45 degrees a 100-pixel step shifts
                    // 100 pixels, and at 60 degrees about 57.
                    double dbTemp = (nodeTemp.Value.zValue - zMin) / zValuePerPixel;
                    int xTemp = (int)(1 / Math.Tan(originalPtAngle / 180 * Math.PI) *
                        Math.Abs(dbTemp));
                    Point ornPoint = new Point();
                    ornPoint.X = xPointCoordinatePos.First.Value.start.X + xTemp;
                    ornPoint.Y = zPointCoordinatePos.First.Value.start.Y + (int)dbTemp;
                    int pArrCount = 0;
                    // The two extra slots hold the baseline points that close the polygon down to
                    // the curve's origin line.
                    Point[] pArr = new Point[nodeTemp.Value.arrLen + 2];
                    pArr[pArrCount++] = ornPoint;
                    for (int i = 0; i < nodeTemp.Value.arrLen; i++)
                    {
                        if (nodeTemp.Value.xArr[i] >= xMin && nodeTemp.Value.xArr[i] <= xMax &&
                            nodeTemp.Value.yArr[i] <= yMax)
                        {
                            pArr[pArrCount].X = ornPoint.X + nodeTemp.Value.pts[i].X;
                            pArr[pArrCount].Y = ornPoint.Y + nodeTemp.Value.pts[i].Y;
                            pArrCount++;
                        }
                    }
                    // A curve is drawn only if at least one sample passed the window test, because
                    // slot 0 holds the origin.
                    if (pArrCount >= 2)
                    {
                        // Slot 0 becomes the baseline point under the first visible sample, and
                        // the slot after the last sample becomes the baseline point under that
                        // sample, so the outline drops to the baseline at both ends.
                        pArr[0] = new Point(pArr[1].X, ornPoint.Y);
                        pArr[pArrCount] = new Point(pArr[pArrCount - 1].X, ornPoint.Y);
                        pArrCount++;
                        // Unused trailing slots repeat the closing point instead of keeping
                        // default (0,0) entries, so the fixed-size array adds no extra vertices.
                        for (int i = pArrCount; i < pArr.Length; i++)
                            pArr[i] = pArr[pArrCount - 1];
                        graphicsObject.DrawPolygon(penForDrawing, pArr);
                        sbrForDrawing.Color = Color.White;
                        graphicsObject.FillPolygon(sbrForDrawing, pArr);
                    }
                }
                nodeTemp = nodeTemp.Previous;
            }

            #region 显示游标
            // The cursor shows only in cursor mode and only while both cursor values lie inside
            // the visible X and Z windows.
            if (leftMousePurpose == ELeftMousePurpose.CursorValue &&
                zCursorValue >= zMin && zCursorValue <= zMax && xCursorValue >= xMin &&
                xCursorValue <= xMax)
            {
                string strZCoordAndValue = zCoordinateName + ":" + zCursorValue.ToString(zCursorPrecisionStr) +
                    zCoordinateUnitName;
                string strXCoordAndValue = xCoordinateName + ":" + xCursorValue.ToString(xCursorPrecisionStr) +
                    xCoordinateUnitName;
                // Looks for the curve whose Z equals the cursor Z exactly; the match is kept in
                // cursorData, which the arrow keys in FormKeyDown use on the next key press.
                nodeTemp = dataList.First;
                while (nodeTemp != null)
                {
                    if (nodeTemp.Value.zValue == zCursorValue)
                        break;
                    nodeTemp = nodeTemp.Next;
                }
                if (nodeTemp != null)
                {
                    cursorData = nodeTemp;
                    for (int i = 0; i < nodeTemp.Value.arrLen; i++)
                    {
                        // The amplitude line is added only when a sample's X equals the cursor X
                        // exactly, which holds after arrow-key steps because they copy values from
                        // xArr.
                        if (nodeTemp.Value.xArr[i] == xCursorValue &&
                            cursorData.Value.yArr[i] <= yMax)
                        {
                            strXCoordAndValue += "\r\n" + yCoordinateName + ":" +
                                cursorData.Value.yArr[i].ToString(yCursorPrecisionStr) + yCoordinateUnitName;
                        }
                    }
                }
                else
                {
                    cursorData = null;
                }

                // Uses the same slanted placement as the curves, measured from the plot
                // rectangle's left-bottom corner instead of the first tick, to find the corner of
                // the cursor plane.
                double dbTemp = (zCursorValue - zMin) / zValuePerPixel;
                int xTemp = (int)(1 / Math.Tan(originalPtAngle / 180 * Math.PI) *
                    Math.Abs(dbTemp));
                Point plhPoint = new Point(0, 0);//零点对应坐标
                plhPoint.X = drawRct.Left + xTemp;
                plhPoint.Y = drawRct.Bottom + (int)dbTemp;
                penForDrawing.Color = cursorLineStyle.Color;
                penForDrawing.DashStyle = cursorLineStyle.Style;
                penForDrawing.Width = 2;

                double dbXCoordLength = (xCursorValue - xMin) / xValuePerPixel;
                // The cursor plane is a rectangle as tall as the Y axis and as wide as the X axis,
                // standing at the cursor's Z position; pBRPoint is its far corner.
                Point pTop = new Point(plhPoint.X, plhPoint.Y
                    + yPointCoordinatePos.Last.Value.start.Y - yPointCoordinatePos.First.Value.start.Y);
                Point pRight = new Point(plhPoint.X + xPointCoordinatePos.Last.Value.start.X - xPointCoordinatePos.First.Value.start.X,
                    plhPoint.Y);
                Point pBRPoint = new Point(pRight.X, pTop.Y);

                // The matched curve is redrawn with the cursor pen at width 2 over its plain copy,
                // using the same polygon construction as the main loop.
                if (nodeTemp != null && nodeTemp.Value.zValue >= zMin && nodeTemp.Value.zValue <= zMax)
                {
                    int pArrCount = 0;
                    Point[] pArr = new Point[nodeTemp.Value.arrLen + 2];
                    pArr[pArrCount++] = plhPoint;
                    for (int i = 0; i < nodeTemp.Value.arrLen; i++)
                    {
                        if (nodeTemp.Value.xArr[i] >= xMin && nodeTemp.Value.xArr[i] <= xMax &&
                            nodeTemp.Value.yArr[i] <= yMax)
                        {
                            pArr[pArrCount].X = plhPoint.X + nodeTemp.Value.pts[i].X;
                            pArr[pArrCount].Y = plhPoint.Y + nodeTemp.Value.pts[i].Y;
                            pArrCount++;
                        }
                    }
                    if (pArrCount >= 2)
                    {
                        pArr[0] = new Point(pArr[1].X, plhPoint.Y);
                        pArr[pArrCount] = new Point(pArr[pArrCount - 1].X, plhPoint.Y);
                        pArrCount++;
                        for (int i = pArrCount; i < pArr.Length; i++)
                            pArr[i] = pArr[pArrCount - 1];
                        graphicsObject.DrawPolygon(penForDrawing, pArr);
                        sbrForDrawing.Color = Color.White;
                        graphicsObject.FillPolygon(sbrForDrawing, pArr);
                    }
                }
                // Draws the frame of the cursor plane, then a vertical line at the cursor's X
                // offset within it.
                penForDrawing.Width = cursorLineStyle.Width;
                graphicsObject.DrawLine(penForDrawing, plhPoint, pTop);
                graphicsObject.DrawLine(penForDrawing, plhPoint, pRight);
                graphicsObject.DrawLine(penForDrawing, pBRPoint, pRight);
                graphicsObject.DrawLine(penForDrawing, pTop, pBRPoint);

                Point pTempTop, pTempButtom;
                pTempTop = new Point(plhPoint.X + (int)dbXCoordLength, plhPoint.Y);
                pTempButtom = new Point(plhPoint.X + (int)dbXCoordLength, pTop.Y);
                graphicsObject.DrawLine(penForDrawing, pTempButtom, pTempTop);

                sfTemp = graphicsObject.MeasureString(strXCoordAndValue, cursorStrStyle.Font);
                Rectangle rctTemp = new Rectangle(pTempButtom.X, pTempButtom.Y,
                    (int)sfTemp.Width, (int)sfTemp.Height);
                // The X/Y readout starts at the end of the vertical line at pTop's height and
                // moves to the line's left when it would cross the plane's right edge.
                if (rctTemp.Right > pBRPoint.X)
                    rctTemp.X = rctTemp.X - rctTemp.Width;
                // A transparent cursorBackGroundColor skips the background box.
                if (cursorBackGroundColor != Color.Transparent)
                {
                    sbrForDrawing.Color = cursorBackGroundColor;
                    graphicsObject.FillRectangle(sbrForDrawing, rctTemp);
                }
                sbrForDrawing.Color = cursorStrStyle.Color;
                graphicsObject.DrawString(strXCoordAndValue, cursorStrStyle.Font, sbrForDrawing,
                    rctTemp.X, rctTemp.Y);

                sfTemp = graphicsObject.MeasureString(strZCoordAndValue, cursorStrStyle.Font);
                // The Z readout is right-aligned on the plane's base corner pRight and sits one
                // text height above it.
                rctTemp = new Rectangle((int)(pRight.X - sfTemp.Width),
                    (int)(pRight.Y - sfTemp.Height), (int)sfTemp.Width,
                    (int)sfTemp.Height);
                if (cursorBackGroundColor != Color.Transparent)
                {
                    sbrForDrawing.Color = cursorBackGroundColor;
                    graphicsObject.FillRectangle(sbrForDrawing, rctTemp);
                }
                sbrForDrawing.Color = cursorStrStyle.Color;
                graphicsObject.DrawString(strZCoordAndValue, cursorStrStyle.Font, sbrForDrawing,
                    rctTemp.X, rctTemp.Y);
            }
            #endregion
        }

        //鼠标左键单击的响应函数，根据做键单击的目的进行不同的响应
        protected override void AddCursor_LeftMouseDown(object sender, MouseEventArgs e)
        {
            //四舍五入确保对应程序中计算
            if (ContainsInXZ(e.Location))
            {
                // Inverts the Z mapping: the vertical distance from the first Z tick times
                // zValuePerPixel, truncated toward zero, gives the cursor Z, which often matches
                // no stored curve until Up or Down snaps to one.
                zCursorValue = zMin + (int)((e.Location.Y - zPointCoordinatePos.First.Value.start.Y)
                    * zValuePerPixel);
                // Removes the sideways shift that the slanted Z axis adds at the click's height,
                // mirroring the origin offset used when drawing curves.
                int x = (int)((zPointCoordinatePos.First.Value.start.Y - e.Location.Y)*
                    (1 / Math.Tan(originalPtAngle / 180 * Math.PI)));
                // X is measured from drawRct.Left plus that shift; with xMin 0, 2 Hz per pixel and
                // a click 150 pixels right of the shifted origin, xCursorValue is 300.
                xCursorValue = xMin + (e.Location.X - (drawRct.Left + x)) * xValuePerPixel;
                DrawPic();
            }
        }

        //响应键盘事件
        protected override void FormKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Arrow keys work on the curve matched during the last paint: Left and Right step
                // through its X samples, and Up and Down move to the neighbouring curve in list
                // order.
                switch (e.KeyCode)
                {
                    case Keys.Left:
                        // Scanning backward from the last sample takes the first X below the
                        // cursor; if there is none, the cursor stays where it is.
                        if (cursorData != null)
                            for (int i = cursorData.Value.arrLen - 1; i >= 0; i--)
                                if (cursorData.Value.xArr[i] < xCursorValue)
                                {
                                    xCursorValue = cursorData.Value.xArr[i];
                                    break;
                                }
                        break;
                    case Keys.Right:
                        // Scanning forward from the first sample takes the first X above the
                        // cursor.
                        if (cursorData != null)
                            for (int i = 0; i < cursorData.Value.arrLen; i++)
                                if (cursorData.Value.xArr[i] > xCursorValue)
                                {
                                    xCursorValue = cursorData.Value.xArr[i];
                                    break;
                                }
                        break;
                    case Keys.Up:
                        if (cursorData != null)
                        {
                            // At the last curve in the list, the Z cursor does not move.
                            if (cursorData.Next != null)
                            {
                                zCursorValue = cursorData.Next.Value.zValue;
                            }
                            else
                            { }
                        }
                        else//找到Z坐标比zCursorValue大的数据，0为开始坐标会有问题
                        {
                            // Without a matched curve, the cursor jumps to the first stored Z
                            // larger than the cursor Z; with curves at 1000 and 1500 and a cursor
                            // at 1234, it goes to 1500.
                            LinkedListNode<XYArrData> node = dataList.First;
                            while (node != null)
                            {
                                if (node.Value.zValue > zCursorValue)
                                {
                                    zCursorValue = node.Value.zValue;
                                    break;
                                }
                                node = node.Next;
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
                            else
                            { }
                        }
                        else//找到Z坐标比zCursorValue小的数据
                        {
                            // Searches from the tail for the first stored Z below the cursor.
                            LinkedListNode<XYArrData> node = dataList.Last;
                            while (node != null)
                            {
                                if (node.Value.zValue < zCursorValue)
                                {
                                    zCursorValue = node.Value.zValue;
                                    break;
                                }
                                node = node.Previous;
                            }
                        }
                        break;
                }

                //防止游标超出边界
                if (xCursorValue < xMin)
                {
                    // When the cursor has stepped below xMin, the window shifts left by half its
                    // width, keeping that width and stopping at xMinOriginal: 200..600 becomes
                    // 0..400, and 300..700 with xMinOriginal 200 becomes 200..600.
                    double dbTemp = xMax - xMin;
                    double dbXMin = dbTemp / 2;
                    dbXMin = xMin - dbXMin;
                    if (dbXMin < xMinOriginal)
                    {
                        xMin = xMinOriginal;
                        xMax = xMin + dbTemp;
                    }
                    else
                    {
                        xMin = dbXMin;
                        xMax = xMin + dbTemp;
                    }
                    // xMin changed, so every curve must be remapped; bCalAll is set before
                    // CalPoint.
                    bCalAll = true;
                    CalPoint();
                }

                //防止游标超出边界
                if (xCursorValue > xMax)
                {
                    // Mirror case: the window shifts right by half its width, capped at
                    // xMaxOriginal, so 200..600 becomes 400..800.
                    double dbTemp = xMax - xMin;
                    double dbXMax = dbTemp / 2;
                    dbXMax = xMax + dbXMax;
                    if (dbXMax > xMaxOriginal)
                    {
                        xMax = xMaxOriginal;
                        xMin = xMax - dbTemp;
                    }
                    else
                    {
                        xMax = dbXMax;
                        xMin = xMax - dbTemp;
                    }
                    bCalAll = true;
                    CalPoint();
                }

                // Repaints after any key, including keys not handled above.
                DrawPic();
            }
            catch (Exception ex)
            {
            }
        }

        //响应左键弹起消息，根据做键单击的目的进行不同的响应，针对局部放大
        protected override void AreaScale_LeftMouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                // Zooms only when a left-button selection has both its top-left and bottom-right
                // corners inside the X-Z area.
                if (bLeftMouseClicked && ContainsInXZ(new Point(rctSelected.Left, rctSelected.Top)) &&
                    ContainsInXZ(new Point(rctSelected.Right, rctSelected.Bottom)))
                {
                    // For each corner, the vertical offset from the first Z tick gives the Z
                    // value, and the slanted-axis shift at that height is removed before X is
                    // converted; the top-left corner yields one X/Z pair and the bottom-right
                    // corner the other.
                    double dbTemp = rctSelected.Top - zPointCoordinatePos.First.Value.start.Y;
                    double xTemp = 1 / Math.Tan(originalPtAngle / 180 * Math.PI) * -dbTemp;
                    double xMinTemp = xMin + (rctSelected.Left - (xPointCoordinatePos.First.Value.start.X + (int)xTemp)) * xValuePerPixel;
                    int zMinTemp = zMin + (int)(dbTemp * zValuePerPixel);
                    dbTemp = rctSelected.Bottom - zPointCoordinatePos.First.Value.start.Y;
                    xTemp = 1 / Math.Tan(originalPtAngle / 180 * Math.PI) * -dbTemp;
                    double xMaxTemp = xMin + (rctSelected.Right - (xPointCoordinatePos.First.Value.start.X + (int)xTemp)) * xValuePerPixel;
                    int zMaxTemp = zMin + (int)(dbTemp * zValuePerPixel);
                    // The pairs are sorted into min and max, because which corner gives the
                    // smaller value depends on the axis directions.
                    if (xMinTemp <= xMaxTemp)
                    {
                        xMin = xMinTemp;
                        xMax = xMaxTemp;
                    }
                    else
                    {
                        xMin = xMaxTemp;
                        xMax = xMinTemp;
                    }

                    if (zMinTemp <= zMaxTemp)
                    {
                        zMin = zMinTemp;
                        zMax = zMaxTemp;
                    }
                    else
                    {
                        zMin = zMaxTemp;
                        zMax = zMinTemp;
                    }
                    // Equal bounds would give a zero range and a zero per-pixel scale for CalPoint
                    // to divide by, so the range is widened to one unit.
                    if (xMin == xMax)
                        xMax = xMin + 1;
                    if (zMin == zMax)
                        zMax = zMin + 1;
                    bCalAll = true;
                    CalPoint();
                    DrawPic();
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Attached to KeyDown in InitializeComponent and left empty; arrow-key handling is in the
        /// FormKeyDown override.
        /// </summary>
        private void CTure3DPicViewer_KeyDown(object sender, KeyEventArgs e)
        {
        }

        //放大X轴
        public override void MakeXBigger()
        {
            try
            {
                // Halves the visible X range while keeping xMin fixed, never going below 1 unit:
                // 0..1000 becomes 0..500, and 100..101.5 becomes 100..101.
                base.MakeXBigger();
                double dbTemp = xMax - xMin;
                double xTemp = dbTemp / 2;
                if (xTemp < 1)
                    xTemp = 1;
                xMax = xMin + xTemp;
                bCalAll = true;
                CalPoint();
                DrawPic();
            }
            catch (Exception ex)
            { }
        }

        public override void MakeXSmaller()
        {
            try
            {
                // Doubles the X range from xMin, capped at 1024000, so 0..500 becomes 0..1000.
                double dbTemp = xMax - xMin;
                double xTemp = dbTemp * 2;
                if (xTemp > 1024000)
                    xTemp = 1024000;
                xMax = xMin + xTemp;
                bCalAll = true;
                CalPoint();
                DrawPic();
            }
            catch (Exception ex)
            { }
        }

        //画图还原
        public override void DrawOriginal()
        {
            try
            {
                // Restores every window to its original bounds; yMax returns to yMaxOriginal,
                // which is 0 until AutomateScaleXY or the YMaxOriginal property sets it.
                xMax = xMaxOriginal;
                xMin = xMinOriginal;
                yMax = yMaxOriginal;
                zMax = zMaxOriginal;
                zMin = zMinOriginal;
                bCalAll = true;
                CalPoint();
                DrawPic();
            }
            catch (Exception ex)
            { }
        }

        //放大Y轴
        public override void MakeYBigger()
        {
            try
            {
                // Halves yMax with a floor of 0.000001 so the Y scale stays non-zero; 10 becomes
                // 5.
                double dbTemp = yMax;
                double dbyMax = dbTemp / 2;
                if (dbyMax < 0.000001)
                    dbyMax = 0.000001;
                yMax = dbyMax;
                bCalAll = true;
                CalPoint();
                DrawPic();
            }
            catch (Exception ex)
            { }
        }

        //缩小Y轴
        public override void MakeYSmaller()
        {
            try
            {
                // Doubles yMax, capped at 1024000.
                double dbTemp = yMax;
                double dbyMax = dbTemp * 2;
                if (dbyMax > 1024000)
                    dbyMax = 1024000;
                yMax = dbyMax;
                bCalAll = true;
                CalPoint();
                DrawPic();
            }
            catch (Exception ex)
            { }
        }

        //放大Z轴
        public override void ZBiggerClicked()
        {
            try
            {
                // Halves the Z range from zMin. The integer division truncates first, so a range
                // of 5 becomes 2, and a range of 1 is raised to the floor of 1.
                base.ZBiggerClicked();
                int zTemp = zMax - zMin;
                double dbZMax = zTemp / 2;
                if (dbZMax < 1)
                    dbZMax = 1;
                zMax = zMin + (int)dbZMax;
                bCalAll = true;
                CalPoint();
                DrawPic();
            }
            catch (Exception ex)
            { }
        }

        //缩小Z轴
        public override void ZSmallerClicked()
        {
            try
            {
                // Doubles the Z range from zMin, capped at 1024000 units.
                base.ZSmallerClicked();
                int zTemp = zMax - zMin;
                double dbZMax = zTemp * 2.0;
                if (dbZMax > 1024000)
                    dbZMax = 1024000;
                zMax = zMin + (int)dbZMax;
                bCalAll = true;
                CalPoint();
                DrawPic();
            }
            catch (Exception ex)
            { }
        }
    }
}
