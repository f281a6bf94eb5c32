/*
 * Plots two value series, y and y2, against a shared integer x axis, with y labels and title on
 * the left and y2 on the right, and lets the user zoom and inspect the data. CalPoint turns the
 * current x, y and y2 ranges into per-pixel ratios, tick label strings and screen points stored on
 * each XYYData, and DrawContent then draws from those cached points. The zoom, restore,
 * area-select and arrow-key handlers change the ranges, then call CalPoint and DrawPic in that
 * order. The mouse handlers rely on the ratios from the last CalPoint to turn pixels back into
 * values. Cursor placement, keyboard stepping and zoom all share xCursorValue, bLeftMouseClicked
 * and leftMouseClickPos.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace pictureView
{
    public class CBoTeTu : CFalse3DPicViewer2
    {
        protected double xValuePerPixel;//像素与xvalue的换算比例
        protected double yValuePerPixel;//像素与yvalue的换算比例
        /// <summary>
        /// All three ratios are refreshed only by CalPoint. The y and y2 ratios are negative,
        /// because the value grows upward while screen Y grows downward.
        /// </summary>
        protected double y2ValuePerPixel;//像素与y2value的换算比例

        /// <summary>
        /// Set from a mouse position or by arrow keys. DrawContent then moves it onto the x of the
        /// nearest data point.
        /// </summary>
        protected int xCursorValue = 0;//游标xvalue
        /// <summary>
        /// Toggles on each left click. In AreaScale mode, true means the first corner is recorded
        /// and the next click finishes the zoom.
        /// </summary>
        protected bool bLeftMouseClicked = false;//左鼠标按键，用于指示有没有追加游标

        /// <summary>
        /// Turn off drawing of the y line and the y entry in the cursor readout. Points are still
        /// drawn for any series that is in range.
        /// </summary>
        protected bool bYVisible=true;
        protected bool bY2Visible=true;
        /// <summary>
        /// Setting either flag redraws at once. Any exception from the redraw is swallowed, so the
        /// flag may change without a visible update.
        /// </summary>
        public virtual bool BYVisible 
        {   
            get 
            {   
                return this.bYVisible;  
            }  
            set 
            {  
                 try
                {
                    this.bYVisible = value;
                    DrawPic(); 
                }
                catch (Exception)
                {}
            }   
        } 
        public virtual bool BY2Visible 
        {   
            get 
            {   
                return this.bY2Visible;  
            }  
            set 
            {  
                 try
                {
                    this.bY2Visible = value;
                    DrawPic(); 
                }
                catch (Exception)
                {}
            }   
        }
        
        /// <summary>
        /// First corner of the area-zoom rectangle, in control pixels.
        /// </summary>
        protected System.Drawing.Point leftMouseClickPos;//鼠标左键点击第一次的位置

        /// <summary>
        /// Sets the axis names, units and chart title drawn by DrawContent, and reserves a 40-pixel
        /// right margin that DrawContent uses when placing the y2 title.
        /// </summary>
        public CBoTeTu()
        {
            InitializeComponent();
            xCoordinateName = "转速";
            xCoordinateUnitName= "(r/min)";
            yCoordinateName = "相位";
            yCoordinateUnitName = "度";
            y2CoordinateName = "加速度幅值";
            y2CoordinateUnitName = "(m/s2)";
            picName = "波特图";
            rightReminderOfDrawPart = 40;
            
        }
        private System.ComponentModel.IContainer components = null;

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
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CBoTeTu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CBoTeTu";
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CBoTeTu_MouseMove);
            this.MouseClick+= new System.Windows.Forms.MouseEventHandler(this.CBoTeTu_MouseClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CBoTeTu_MouseDown);
            this.KeyDown+=new System.Windows.Forms.KeyEventHandler(this.CBoTeTu_KeyDown);
            this.ResumeLayout(false);

        }
        #endregion

        public override void CalPoint()
        {
            ///
            /// 计算当下情况下xyyDataList里每个点在viewer中的位置或坐标即像素
            /// 坐标刻度位置
            ///
            base.CalPoint();
            // Value per pixel across the plot width. For example, xMin 0, xMax 3000 over 300
            // pixels gives 10.
            xValuePerPixel = (xMax - xMin) * 1.0 / (drawRct.Right - drawRct.Left);
            // Top minus Bottom is negative. For example, yMin 0, yMax 180, Top 20 and Bottom 200
            // give -1, so y 90 maps to pixel Y 110.
            yValuePerPixel = (yMax - yMin) / (drawRct.Top - drawRct.Bottom);
            y2ValuePerPixel = (y2Max - y2Min) / (drawRct.Top - drawRct.Bottom);

            // Each x tick label is the value at that tick's pixel, cut to an integer. With 10 per
            // pixel, a tick 150 pixels right of Left reads xMin + 1500.
            LinkedListNode<CCoordinatePos> pCoorPos = xPointCoordinatePos.First;
            while (pCoorPos != null)
            {
                int valueti = xMin + (int)(xValuePerPixel * (pCoorPos.Value.start.X - drawRct.Left));
                pCoorPos.Value.coorStr = valueti.ToString();
                pCoorPos = pCoorPos.Next;
            }
            // Walks the y ticks bottom-up. Each tick row gets two labels: coorStr from the y range
            // for the left side, and coorStrEnd from the y2 range for the right side.
            pCoorPos = yPointCoordinatePos.Last;
            while (pCoorPos != null)
            {
                double valueti = yMin + (pCoorPos.Value.start.Y - drawRct.Bottom) * yValuePerPixel;
                // An empty precision string falls back to two decimals.
                if (yCoordinatePrecisionStr != "")
                    pCoorPos.Value.coorStr =  valueti.ToString(yCoordinatePrecisionStr);
                else
                    pCoorPos.Value.coorStr = valueti.ToString("0.00");

                valueti = y2Min + (pCoorPos.Value.start.Y - drawRct.Bottom) * y2ValuePerPixel;
                if (y2CoordinatePrecisionStr != "")
                    pCoorPos.Value.coorStrEnd = valueti.ToString(y2CoordinatePrecisionStr);
                else
                    pCoorPos.Value.coorStrEnd = valueti.ToString("0.00");

                pCoorPos = pCoorPos.Previous;
            }

            // A value outside its current range leaves its cached pixel unchanged. DrawContent
            // repeats the same range checks, so those leftover pixels are never drawn.
            LinkedListNode<XYYData> pTwoDimData = xyyDataList.First;
            while (pTwoDimData != null)
            {
                XYYData pXYYData = pTwoDimData.Value;
                if (pXYYData.x >= xMin && pXYYData.x <= xMax)
                {
                    // Inverse of the tick formula. pt and pt2 share one X, so both series line up
                    // at the same x.
                    pXYYData.pt.X = (int)((pXYYData.x - xMin) / xValuePerPixel) + drawRct.Left;
                    pXYYData.pt2.X = pXYYData.pt.X;
                    if (pXYYData.y >= yMin && pXYYData.y <= yMax)
                    {
                        pXYYData.pt.Y = (int)((pXYYData.y - yMin) / yValuePerPixel) + drawRct.Bottom;
                    }
                    if (pXYYData.y2 >= y2Min && pXYYData.y2 <= y2Max)
                    {
                        pXYYData.pt2.Y = (int)((pXYYData.y2 - y2Min) / y2ValuePerPixel) + drawRct.Bottom;
                    }
                }

                pTwoDimData = pTwoDimData.Next;
            }
        }

        /// <summary>
        /// Draws axis labels and titles, then points, then the y and y2 polylines, then the cursor
        /// line and readout, all from pixels cached by the last CalPoint.
        /// </summary>
        protected override void DrawContent(Graphics graphicsObject)
        {
            base.DrawContent(graphicsObject);
            
            string strToDraw;
            PointF pt = new PointF();
            SizeF szf = new SizeF();
            sbrForDrawing.Color = this.coordinateStrStyle.Color;

            // The first x label is left-aligned at its tick, the last is right-aligned, and the
            // rest are centred.
            LinkedListNode<CCoordinatePos> pCoorPos = xPointCoordinatePos.First;
            //当前x坐标也有大小，所以要减去其宽度或高度的一半
            while (pCoorPos != null)
            {
                szf = graphicsObject.MeasureString(pCoorPos.Value.coorStr, this.coordinateStrStyle.Font);
                if (pCoorPos == xPointCoordinatePos.First)
                    graphicsObject.DrawString(pCoorPos.Value.coorStr, this.coordinateStrStyle.Font, sbrForDrawing, pCoorPos.Value.start.X, pCoorPos.Value.start.Y);
                else if (pCoorPos == xPointCoordinatePos.Last)
                    graphicsObject.DrawString(pCoorPos.Value.coorStr, this.coordinateStrStyle.Font, sbrForDrawing, pCoorPos.Value.start.X - szf.Width, pCoorPos.Value.start.Y);
                else
                    graphicsObject.DrawString(pCoorPos.Value.coorStr, this.coordinateStrStyle.Font, sbrForDrawing, pCoorPos.Value.start.X - szf.Width / 2f, pCoorPos.Value.start.Y);
                pCoorPos = pCoorPos.Next;
            }

            // szf still holds the size of the last x label measured. That height becomes the row
            // height below the axis for the x title and the chart name. It is 0 if there are no x
            // ticks.
            float xUnitHeight = szf.Height;

            pCoorPos = yPointCoordinatePos.First;
            //坐标值写在绘图区左边
            while (pCoorPos != null)
            {
                // Left labels end at the tick's start X. The first has its top at the tick, the
                // last has its bottom at the tick, and the rest are vertically centred.
                szf = graphicsObject.MeasureString(pCoorPos.Value.coorStr, this.coordinateStrStyle.Font);
                if (pCoorPos == yPointCoordinatePos.First)
                    graphicsObject.DrawString(pCoorPos.Value.coorStr, this.coordinateStrStyle.Font, sbrForDrawing, pCoorPos.Value.start.X - szf.Width, pCoorPos.Value.start.Y);
                else if (pCoorPos == yPointCoordinatePos.Last)
                    graphicsObject.DrawString(pCoorPos.Value.coorStr, this.coordinateStrStyle.Font, sbrForDrawing, pCoorPos.Value.start.X - szf.Width, pCoorPos.Value.start.Y - szf.Height);
                else
                    graphicsObject.DrawString(pCoorPos.Value.coorStr, this.coordinateStrStyle.Font, sbrForDrawing, pCoorPos.Value.start.X - szf.Width, pCoorPos.Value.start.Y - szf.Height / 2f);
                pCoorPos = pCoorPos.Next;
            }
            pCoorPos = yPointCoordinatePos.First;
            //坐标值写在绘图区右边
            while (pCoorPos != null)
            {
                // The y2 labels start at the tick's end X, on the right edge, with the same
                // vertical alignment rules as the left labels.
                szf = graphicsObject.MeasureString(pCoorPos.Value.coorStrEnd, this.coordinateStrStyle.Font);
                if (pCoorPos == yPointCoordinatePos.First)
                    graphicsObject.DrawString(pCoorPos.Value.coorStrEnd, this.coordinateStrStyle.Font, sbrForDrawing, pCoorPos.Value.end.X, pCoorPos.Value.end.Y);
                else if (pCoorPos == yPointCoordinatePos.Last)
                    graphicsObject.DrawString(pCoorPos.Value.coorStrEnd, this.coordinateStrStyle.Font, sbrForDrawing, pCoorPos.Value.end.X, pCoorPos.Value.end.Y - szf.Height);
                else
                    graphicsObject.DrawString(pCoorPos.Value.coorStrEnd, this.coordinateStrStyle.Font, sbrForDrawing, pCoorPos.Value.end.X, pCoorPos.Value.end.Y - szf.Height / 2f);
                pCoorPos = pCoorPos.Next;
            }

            sbrForDrawing.Color = this.xUnitStrStyle.Color;
            szf = graphicsObject.MeasureString(xCoordinateName + "/" + xCoordinateUnitName, this.xUnitStrStyle.Font);
            // The x title is centred on the plot's right edge, one label row below the plot.
            graphicsObject.DrawString(xCoordinateName + "/" + xCoordinateUnitName, this.xUnitStrStyle.Font, sbrForDrawing, drawRct.Right - szf.Width / 2.0f, drawRct.Bottom + xUnitHeight);
            szf = graphicsObject.MeasureString(yCoordinateName + "/" + yCoordinateUnitName, this.yUnitStrStyle.Font);
            // The y title is shifted left by its width, but never by more than
            // leftReminderOfDrawPart, so it stays within the left margin.
            graphicsObject.DrawString(yCoordinateName + "/" + yCoordinateUnitName, this.yUnitStrStyle.Font, sbrForDrawing, drawRct.Left - (float)(szf.Width >= leftReminderOfDrawPart ? leftReminderOfDrawPart : szf.Width),
                drawRct.Top - szf.Height);
            szf = graphicsObject.MeasureString(y2CoordinateName + "/" + y2CoordinateUnitName, this.yUnitStrStyle.Font);
            // The y2 title starts at Right and is pulled left only by the part wider than
            // rightReminderOfDrawPart. For example, a 60-pixel title with margin 40 starts at
            // Right-20.
            graphicsObject.DrawString(y2CoordinateName + "/" + y2CoordinateUnitName, this.yUnitStrStyle.Font, sbrForDrawing, drawRct.Right - (float)(szf.Width >= rightReminderOfDrawPart ? szf.Width - rightReminderOfDrawPart : 0),
                drawRct.Top - szf.Height);
            if (picName != "")
            {
                sbrForDrawing.Color = this.picNameStrStyle.Color;
                szf = graphicsObject.MeasureString(picName, this.picNameStrStyle.Font);
                // The chart name starts at the horizontal centre and sits one and a half label
                // rows below the plot.
                graphicsObject.DrawString(picName, this.picNameStrStyle.Font, sbrForDrawing, (drawRct.Left + drawRct.Right) / 2, (int)(drawRct.Bottom + xUnitHeight * 1.5));
            }

            LinkedListNode<XYYData> pTwoDimData = xyyDataList.First;

            // One marker is drawn per series per point, and only when both x and that series'
            // value are inside the current ranges.
            switch (drawPointStyle.DrawPointType)
            {
                case EDrawPointType.None:
                    break;
                case EDrawPointType.Circle:
                    {
                        // A cast to the concrete style class, so drawPointStyle must be a
                        // CDrawPointCircle whenever its type is Circle. The same holds for
                        // CDrawPointSquare below.
                        int radius = ((CDrawPointCircle)drawPointStyle).Radius;
                        int dRadius = radius *2;
                        sbrForDrawing.Color = drawPointStyle.Color;
                        while (pTwoDimData != null)
                        {
                            XYYData pXYData = pTwoDimData.Value;
                            if (pXYData.x >= xMin && pXYData.x <= xMax)
                            {
                                if (pXYData.y >= yMin && pXYData.y <= yMax)
                                    graphicsObject.FillEllipse(sbrForDrawing, pXYData.pt.X - radius, pXYData.pt.Y - radius, dRadius, dRadius);
                                if (pXYData.y2 >= y2Min && pXYData.y2 <= y2Max)
                                    graphicsObject.FillEllipse(sbrForDrawing, pXYData.pt2.X - radius, pXYData.pt2.Y - radius, dRadius, dRadius);
                            }
                            pTwoDimData = pTwoDimData.Next;
                        }
                        break;
                    }
                case EDrawPointType.Square:
                    {
                        int hheight = ((CDrawPointSquare)drawPointStyle).HalfHeihgt;
                        int hwidth = ((CDrawPointSquare)drawPointStyle).HalfWidth;
                        int height = hheight * 2;
                        int width = hwidth * 2;

                        sbrForDrawing.Color = drawPointStyle.Color;
                        while (pTwoDimData != null)
                        {
                            XYYData pXYData = pTwoDimData.Value;
                            if (pXYData.x >= xMin && pXYData.x <= xMax)
                            {
                                if (pXYData.y >= yMin && pXYData.y <= yMax)
                                    graphicsObject.FillRectangle(sbrForDrawing, pXYData.pt.X - hwidth, pXYData.pt.Y - hheight, width, height);
                                if (pXYData.y2 >= y2Min && pXYData.y2 <= y2Max)
                                    graphicsObject.FillRectangle(sbrForDrawing, pXYData.pt2.X - hwidth, pXYData.pt2.Y - hheight, width, height);
                            }
                            pTwoDimData = pTwoDimData.Next;
                        }
                    }
                    break;
            }
            LinkedListNode<XYYData> pTwoDimDataLast;
            pTwoDimDataLast = null;
            // Segments join neighbouring list nodes, so the polyline follows list order. A segment
            // is skipped unless both ends are inside the x and y ranges. No line is clipped at the
            // edge.
            if (bYVisible)
            {
                penForDrawing.Color = this.yPicLineStyle.Color;
                penForDrawing.DashStyle = this.yPicLineStyle.Style;
                penForDrawing.Width = this.yPicLineStyle.Width;
                pTwoDimData = xyyDataList.First;
                pTwoDimDataLast = null;
                while (pTwoDimData != null)
                {
                    // Holds the next node, despite its name.
                    pTwoDimDataLast = pTwoDimData.Next;
                    if (pTwoDimDataLast != null)
                    {
                        XYYData pXYYData = pTwoDimData.Value;
                        XYYData pXYYDataLast = pTwoDimDataLast.Value;
                        if (pXYYData.x >= xMin && pXYYData.x <= xMax && pXYYDataLast.x >= xMin && pXYYDataLast.x <= xMax)
                        {
                            if (pXYYData.y >= yMin && pXYYData.y <= yMax && pXYYDataLast.y >= yMin && pXYYDataLast.y <= yMax)
                            {
                                graphicsObject.DrawLine(penForDrawing, pXYYData.pt, pXYYDataLast.pt);
                            }
                        }
                    }
                    pTwoDimData = pTwoDimData.Next;
                }
            }

            // Same rules as the y polyline, using pt2 and the y2 range.
            if (this.bY2Visible)
            {
                penForDrawing.Color = this.y2PicLineStyle.Color;
                penForDrawing.DashStyle = this.y2PicLineStyle.Style;
                penForDrawing.Width = this.y2PicLineStyle.Width;
                pTwoDimData = xyyDataList.First;
                pTwoDimDataLast = null;
                while (pTwoDimData != null)
                {
                    pTwoDimDataLast = pTwoDimData.Next;
                    if (pTwoDimDataLast != null)
                    {
                        XYYData pXYYData = pTwoDimData.Value;
                        XYYData pXYYDataLast = pTwoDimDataLast.Value;
                        if (pXYYData.x >= xMin && pXYYData.x <= xMax && pXYYDataLast.x >= xMin && pXYYDataLast.x <= xMax)
                        {
                            if (pXYYData.y2 >= y2Min && pXYYData.y2 <= y2Max && pXYYDataLast.y2 >= y2Min && pXYYDataLast.y2 <= y2Max)
                            {
                                graphicsObject.DrawLine(penForDrawing, pXYYData.pt2, pXYYDataLast.pt2);
                            }
                        }
                    }
                    pTwoDimData = pTwoDimData.Next;
                }
            }

            // The readout appears only in CursorValue mode, with the cursor inside the visible x
            // range.
            if (leftMousePurpose == ELeftMousePurpose.CursorValue && xCursorValue >= xMin && xCursorValue <= xMax)
            {//注：一个xValue可能对应两个二维点数据，一个向上一个向下，但是指标游标都是对着向上的画
                // Finds the first node with x greater than the cursor, which assumes the list is
                // in ascending x.
                pTwoDimData = xyyDataList.First;
                while (pTwoDimData != null)
                {
                    if (pTwoDimData.Value.x > xCursorValue)
                        break;
                    pTwoDimData = pTwoDimData.Next;
                }
                // If no node lies beyond the cursor, the last node is used. Otherwise the node
                // before it wins unless the following node is strictly closer. For example, with
                // nodes 100 and 200, a cursor at 160 picks 200 and a cursor at 150 picks 100.
                if (pTwoDimData == null)
                    pTwoDimData = xyyDataList.Last;
                else if (pTwoDimData != xyyDataList.First)
                {
                    if (Math.Abs(pTwoDimData.Value.x - xCursorValue) >= Math.Abs(pTwoDimData.Previous.Value.x - xCursorValue))
                        pTwoDimData = pTwoDimData.Previous;
                }
                if (pTwoDimData != null)
                {
                    // Snaps the shared cursor to the chosen point. Later arrow-key steps and
                    // redraws start from this data x.
                    xCursorValue = pTwoDimData.Value.x;
                    strToDraw = xCoordinateName + ":" + xCursorValue.ToString() + xCoordinateUnitName;
                    if (bYVisible)
                    {
                        if (pTwoDimData.Value.y >= yMin && pTwoDimData.Value.y <= yMax)
                            strToDraw = strToDraw + "\r\n" + yCoordinateName + ":" + pTwoDimData.Value.y.ToString(this.yCursorPrecisionStr) + yCoordinateUnitName;
                    }
                    if (bY2Visible)
                    {
                        if (pTwoDimData.Value.y2 >= y2Min && pTwoDimData.Value.y2 <= y2Max)
                            strToDraw = strToDraw + "\r\n" + y2CoordinateName + ":" + pTwoDimData.Value.y2.ToString(this.y2CursorPrecisionStr) + y2CoordinateUnitName;
                    }
                    Rectangle rect = new Rectangle();
                    // Cursor pixel from its value, using the same formula as the data points.
                    rect.X = (int)((xCursorValue - xMin) / xValuePerPixel) + drawRct.Left;
                    rect.Y = drawRct.Top+2;

                    penForDrawing.Color = this.cursorLineStyle.Color;
                    penForDrawing.DashStyle = this.cursorLineStyle.Style;
                    penForDrawing.Width = this.cursorLineStyle.Width;
                    graphicsObject.DrawLine(penForDrawing, rect.X, drawRct.Top, rect.X, drawRct.Bottom);
                    // The readout box starts one pixel right of the cursor line, 2 pixels below
                    // the top.
                    rect.X = rect.X + 1;
                    szf = graphicsObject.MeasureString(strToDraw, this.cursorStrStyle.Font);
                    rect.Width = (int)szf.Width;
                    rect.Height = (int)szf.Height;
                    // If the box would cross the right edge, it flips to the left of the line. For
                    // example, a 120-pixel box at X 700 with Right 750 moves to X 578.
                    if (rect.Right > drawRct.Right)
                        rect.X = rect.X - rect.Width - 2;
                    // The background is filled only for a non-transparent color, so a transparent
                    // setting leaves the plot visible under the text.
                    if (cursorBackGroundColor != System.Drawing.Color.Transparent)
                    {
                        sbrForDrawing.Color = this.cursorBackGroundColor;
                        graphicsObject.FillRectangle(sbrForDrawing,rect);
                    }
                    sbrForDrawing.Color = this.cursorStrStyle.Color;
                    graphicsObject.DrawString(strToDraw, this.cursorStrStyle.Font, sbrForDrawing, rect.X, rect.Y);
                }
            }

        }


        /// <summary>
        /// 波形图或频谱图x轴放大2倍。注：放大倍数不应超过10为宜
        /// </summary>
        public override void MakeXBigger()
        {
            try
            {
                // Halves the x span with xMin held, never below 1. For example, 0 to 3000 becomes
                // 0 to 1500.
                base.MakeXBigger();
                int tempdiff;
                tempdiff = xMax - xMin;
                tempdiff = tempdiff / 2;
                if (tempdiff < 1)
                    tempdiff = 1;
                xMax = xMin + tempdiff;
                CalPoint();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }
        public override void MakeXSmaller()
        {
            try
            {
                // Doubles the x span with xMin held, capped at 1024000. It is not limited to the
                // original range.
                int tempdiff;
                tempdiff = xMax - xMin;
                tempdiff = tempdiff * 2;
                if (tempdiff > 1024000)
                    tempdiff = 1024000;
                xMax = xMin + tempdiff;
                CalPoint();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Restores all six bounds saved as the *Original values, then recomputes and redraws.
        /// </summary>
        public override void DrawOriginal()
        {
            try
            {
                xMax = xMaxOriginal;
                xMin = xMinOriginal;
                yMax = yMaxOriginal;
                yMin = yMinOriginal;
                y2Max = y2MaxOriginal;
                y2Min = y2MinOriginal;
                CalPoint();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Halves both spans with their minimums held. The y span keeps at least 0.000001, and the
        /// y2 span at least 1.
        /// </summary>
        public override void MakeYBigger()
        {
            try
            {
                double tempdiff;
                tempdiff = yMax - yMin;
                tempdiff = tempdiff / 2;
                if (tempdiff < 0.000001)
                    tempdiff = 0.000001;
                yMax = yMin + tempdiff;

                tempdiff = y2Max - y2Min;
                tempdiff = tempdiff / 2;
                if (tempdiff < 1)
                    tempdiff = 1;
                y2Max = y2Min + tempdiff;

                CalPoint();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }
        
        /// <summary>
        /// Doubles both the y and y2 spans with their minimums held, each capped at 1024000.
        /// </summary>
        public override void MakeYSmaller()
        {
            try
            {
                double tempdiff;
                tempdiff = yMax - yMin;
                tempdiff = tempdiff * 2;
                if (tempdiff > 1024000)
                    tempdiff = 1024000;
                yMax = yMin + tempdiff;

                tempdiff = y2Max - y2Min;
                tempdiff = tempdiff * 2;
                if (tempdiff > 1024000)
                    tempdiff = 1024000;
                y2Max = y2Min + tempdiff;

                CalPoint();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns true for the four arrow keys, so they reach CBoTeTu_KeyDown instead of being
        /// used by Windows Forms to move focus. All other keys go to the base rule.
        /// </summary>
        protected override bool IsInputKey(System.Windows.Forms.Keys keyData)
        {
            ///
            /// 时域图和频谱图键盘控制光标的移动，所以要重写该方法，这是必须的，
            ///
            bool bInputKey = true;
            switch (keyData)
            {
                case Keys.Right:
                case Keys.Left:
                case Keys.Up:
                case Keys.Down:
                    break;
                default:
                    bInputKey = false;
                    break;
            }
            if (bInputKey)
                return true;
            else
                return base.IsInputKey(keyData);
        }


        /// <summary>
        /// Area zoom takes two separate clicks, not a drag. The first click records the corner, the
        /// mouse then moves with no button held, and the second click applies the zoom. The flag
        /// toggles on every left click in any mode.
        /// </summary>
        private void CBoTeTu_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    if(bLeftMouseClicked)
                    {
                        switch (this.leftMousePurpose)
                        {
                            case ELeftMousePurpose.None:
                                break;
                            case ELeftMousePurpose.CursorValue:
                                break;
                            case ELeftMousePurpose.AreaScale:
                                this.AreaScale_LeftMouseUp(sender,e);
                                break;
                        }
                        bLeftMouseClicked = false;
                    }
                    else
                    {
                        switch (this.leftMousePurpose)
                        {
                            case ELeftMousePurpose.None:
                                break;
                            case ELeftMousePurpose.CursorValue:
                                break;
                            case ELeftMousePurpose.AreaScale:
                                this.AreaScale_LeftMouseDown(sender, e);
                                break;
                        }
                        bLeftMouseClicked = true;
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Cancels a pending area selection and redraws.
        /// </summary>
        protected virtual void RightMouseDown(object sender, MouseEventArgs e)
        {

            bLeftMouseClicked = false;
            DrawPic();
        }

        public override void AddCursorClicked()
        {
            try
            {
                base.AddCursorClicked();
                DrawPic();
            }
            catch (Exception)
            {
            }

        }
        protected virtual void AddCursor_LeftMouseDown(object sender, MouseEventArgs e)
        {
            // Turns a pixel into an x value with the last CalPoint ratio. For example, Left 50,
            // xMin 0, 10 per pixel and a click at X 80 give 300. The redraw then snaps it to a
            // data point.
            xCursorValue = (int)((e.X - drawRct.Left) * xValuePerPixel + xMin);
            DrawPic();
        }
        protected virtual void AreaScale_LeftMouseDown(object sender, MouseEventArgs e)
        {
            leftMouseClickPos = e.Location;
        }
        /// <summary>
        /// Draws the rubber-band rectangle while waiting for the second click.
        /// </summary>
        protected virtual void AreaScale_LeftMouseMove(object sender, MouseEventArgs e)
        {
            if (bLeftMouseClicked)
            {
                // Builds a rectangle with positive width and height from the two corners,
                // whichever way the mouse moved, then clips it to the plot.
                Rectangle rect = new Rectangle();
                //判断x是不是大于左键点击位置，如果不是，就重新安排rect
                if (e.X >= leftMouseClickPos.X)
                {
                    rect.X = leftMouseClickPos.X;
                    rect.Width = e.X - leftMouseClickPos.X;
                }
                else
                {
                    rect.X = e.X;
                    rect.Width = leftMouseClickPos.X - e.X;
                }
                //判断y是不是大于左键点击位置，如果不是，就重新安排rect
                if (e.Y >= leftMouseClickPos.Y)
                {
                    rect.Y = leftMouseClickPos.Y;
                    rect.Height = e.Y - leftMouseClickPos.Y;
                }
                else
                {
                    rect.Y = e.Y;
                    rect.Height = leftMouseClickPos.Y - e.Y;
                }
                rect.Intersect(drawRct);
                if ((rect.Width != 0) && (rect.Height != 0))
                {
                    // Draws on a copy, so frImage stays clean and each move starts from the
                    // unmarked chart. The copy is handed to ShowBoxImage.
                    Image frImage = (Image)this.frImage.Clone();
                    Graphics g1 = Graphics.FromImage(frImage);

                    penForDrawing.Color = this.cursorLineStyle.Color;
                    penForDrawing.DashStyle = this.cursorLineStyle.Style;
                    penForDrawing.Width = this.cursorLineStyle.Width;
                    g1.DrawRectangle(penForDrawing, rect);
                    g1.Dispose();

                    ShowBoxImage(frImage);
                }
            }
            
        }
        protected virtual void AreaScale_LeftMouseUp(object sender, MouseEventArgs e)
        {
            //向左移动一点的话，rect不会真的显示的
            Rectangle rect = new Rectangle();
            //判断x是不是大于左键点击位置，如果不是，就重新安排rect
            if (e.X >= leftMouseClickPos.X)
            {
                rect.X = leftMouseClickPos.X;
                rect.Width = e.X - leftMouseClickPos.X;
            }
            else
            {
                rect.X = e.X;
                rect.Width = leftMouseClickPos.X - e.X;
            }
            //判断y是不是大于左键点击位置，如果不是，就重新安排rect
            if (e.Y >= leftMouseClickPos.Y)
            {
                rect.Y = leftMouseClickPos.Y;
                rect.Height = e.Y - leftMouseClickPos.Y;
            }
            else
            {
                rect.Y = e.Y;
                rect.Height = leftMouseClickPos.Y - e.Y;
            }
            // A zero-area selection after clipping changes nothing.
            rect.Intersect(drawRct);
            if ((rect.Width > 0) && (rect.Height > 0))
            {
                // xMax is computed before xMin, because both formulas need the old xMin. For
                // example, Left 50, xMin 0, 10 per pixel and a rect from 100 to 150 give xMax
                // 1000, then xMin 500.
                xMax = (int)((rect.Right - drawRct.Left) * xValuePerPixel + xMin);
                xMin = (int)((rect.Left - drawRct.Left) * xValuePerPixel + xMin);
                // With the negative ratio, the rect's Top maps to the larger value. yMax must be
                // set before yMin, for the same reason as x.
                yMax =  (rect.Top - drawRct.Bottom) * yValuePerPixel + yMin;
                yMin =  (rect.Bottom - drawRct.Bottom) * yValuePerPixel + yMin;

                // Also uses the old y2Min first, so the y2 zoom covers the same pixel band as y.
                y2Max = (rect.Top - drawRct.Bottom) * y2ValuePerPixel + y2Min;
                y2Min = (rect.Bottom - drawRct.Bottom) * y2ValuePerPixel + y2Min;

                CalPoint();
                DrawPic();
            }
        }

        /// <summary>
        /// Arrow keys step the cursor to the neighbouring point and pan the view if needed. This
        /// runs in any left-mouse mode.
        /// </summary>
        private void CBoTeTu_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                LinkedListNode<XYYData> plist;
                int nlength;
                int nmidnum;
                switch (e.KeyCode)
                {
                    case Keys.Left:
                    case Keys.Up:
                        //搜索
                        plist = xyyDataList.Last;
                        // Scans from the end for the nearest point left of the cursor. If none
                        // exists, the cursor goes to the first point.
                        while (plist != null)
                        {
                            if (plist.Value.x < xCursorValue)
                            {
                                xCursorValue = plist.Value.x;
                                break;
                            }
                            plist = plist.Previous;
                        }
                        if (plist == null && xyyDataList.First != null)
                            xCursorValue = xyyDataList.First.Value.x;
                        break;
                    case Keys.Right:
                    case Keys.Down:
                        // Scans from the start for the nearest point right of the cursor. If none
                        // exists, it goes to the last point.
                        plist = xyyDataList.First;
                        while (plist != null)
                        {
                            if (plist.Value.x > xCursorValue)
                            {
                                xCursorValue = plist.Value.x;
                                break;
                            }
                            plist = plist.Next;
                        }
                        if (plist == null && xyyDataList.Last != null)
                            xCursorValue = xyyDataList.Last.Value.x;
                        break;
                }
                //xCursorValue在x轴之外，平移x轴坐标
                if (xCursorValue < xMin)
                {
                    // If the cursor left the view, the view pans by half its span with the width
                    // kept, but never past the original bounds. For example, 1000 to 2000 with the
                    // cursor at 900 becomes 500 to 1500.
                    nlength = xMax - xMin;
                    nmidnum = nlength / 2;
                    nmidnum = xMin - nmidnum;
                    if (nmidnum < xMinOriginal)
                    {
                        xMin = xMinOriginal;
                        xMax = xMin + nlength;
                    }
                    else
                    {
                        xMin = nmidnum;
                        xMax = xMin + nlength;
                    }
                    CalPoint();
                }
                // The mirror pan to the right, clamped so xMax never passes xMaxOriginal.
                if (xCursorValue > xMax)
                {
                    nlength = xMax - xMin;
                    nmidnum = nlength / 2;
                    nmidnum = xMax + nmidnum;
                    if (nmidnum > xMaxOriginal)
                    {
                        xMax = xMaxOriginal;
                        xMin = xMax - nlength;
                    }
                    else
                    {
                        xMax = nmidnum;
                        xMin = xMax - nlength;
                    }
                    CalPoint();
                }
                // Redraws even when no pan happened, so the readout follows the new cursor.
                DrawPic();
            }
            catch (Exception)
            { }
        }

        public override void CalBackGround()
        {
            base.CalBackGround();
        }

        /// <summary>
        /// A left press in CursorValue mode places the cursor here. Area zoom is handled by the
        /// click handler instead. A right press cancels any selection.
        /// </summary>
        private void CBoTeTu_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    switch (this.leftMousePurpose)
                    {
                        case ELeftMousePurpose.None:
                            break;
                        case ELeftMousePurpose.CursorValue:
                            this.AddCursor_LeftMouseDown(sender, e);
                            break;
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    RightMouseDown(sender, e);
                }
            }
            catch (Exception)
            { }
        }

        private void CBoTeTu_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // The rubber band is drawn only while no button is held, which fits the
                // click-move-click selection.
                if (e.Button == MouseButtons.None)
                {
                    switch (this.leftMousePurpose)
                    {
                        case ELeftMousePurpose.None:
                            break;
                        case ELeftMousePurpose.CursorValue:
                            break;
                        case ELeftMousePurpose.AreaScale:
                            this.AreaScale_LeftMouseMove(sender, e);
                            break;
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                }

            }
            catch (Exception)
            { }

        }

    }
}
