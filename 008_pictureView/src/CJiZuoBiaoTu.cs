/*
 * Draws a polar chart inside a WinForms control: each data item's y is an angle in degrees and its
 * y2 is a magnitude plotted as distance from the centre. CalBackGround lays out the drawing
 * rectangle, the origin, the outer radius and a grid of ring-and-spoke nodes in coordinatePos.
 * DrawBackGroundContent draws rings, spokes and angle labels from that grid, and DrawContent draws
 * ring values, data points, connecting lines and cursor labels. CalPoint turns data into pixel
 * positions from y2Max and maxR, so it must run after CalBackGround and before drawing; the zoom
 * methods change y2Max, then call CalPoint and DrawPic. Mouse clicks and arrow keys set
 * xCursorValue or pick among the cursor labels kept in cursorList.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
namespace pictureView
{
    /// <summary>
    /// Rotation and direction (clockWiseRotationAngel, bClockWise) are applied through
    /// RotationClockValue2Real wherever a set angle becomes a screen angle: grid nodes, data
    /// points, cursor lines and click matching.
    /// </summary>
    public class CJiZuoBiaoTu : CFalse3DPicViewer2
    {
        /// <summary>
        /// Disposes the designer components only on an explicit Dispose call, not from a finalizer,
        /// then lets the base class release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Wires the mouse and key handlers; the MouseMove and MouseClick handlers are empty, so
        /// only MouseDown and KeyDown do any work.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CJiZuoBiaoTu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CJiZuoBiaoTu";
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CJiZuoBiaoTu_MouseMove);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.CJiZuoBiaoTu_MouseClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CJiZuoBiaoTu_MouseDown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CJiZuoBiaoTu_KeyDown);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Magnitude per pixel of radius, set in CalPoint as y2Max / maxR; a y2 value divided by it
        /// gives its distance from the origin in pixels.
        /// </summary>
        protected double y2ValuePerPixel;// 记录一个像素上压电电压的改变幅值

        /// <summary>
        /// Ring spacing as a fraction of maxR; CalBackGround makes (int)(1/rPercent) rings, so 0.2
        /// gives five rings at 20%, 40%, 60%, 80% and 100% of maxR.
        /// </summary>
        protected double rPercent = 0.2;//3个参数
        /// <summary>
        /// Spoke spacing as a fraction of a full turn; 0.1 gives (int)(1/0.1) = 10 spokes, 36
        /// degrees apart.
        /// </summary>
        protected double oPercent = 0.1;
        /// <summary>
        /// Subtracted from every set angle in RotationClockValue2Real, so a positive value turns
        /// the whole plot clockwise on screen.
        /// </summary>
        protected double clockWiseRotationAngel = 0;//以水平向右为角度0，以逆时针为角度增加方向
        /// <summary>
        /// When true, set angles grow clockwise on screen instead of counterclockwise.
        /// </summary>
        protected bool bClockWise = false;//极坐标角度是顺时针，还是逆时钟
        /// CPolorisCoordinate用于装载极坐标的辅助线上的点坐标
        public class CPolorisCoordinate
        {
            /// <summary>
            /// Screen position of this grid node, with rotation and direction already applied.
            /// </summary>
            public System.Drawing.Point pt;
            /// <summary>
            /// Set angle in degrees before rotation; the spoke label shows this value.
            /// </summary>
            public double o;
            /// <summary>
            /// Ring index times the ring spacing, i.e. this node's fraction of maxR; DrawContent
            /// multiplies it by y2Max for the ring label.
            /// </summary>
            public double rPercent;
            /// <summary>
            /// Distance of the node from the origin in pixels.
            /// </summary>
            public double r;
            public Color color = Color.Red;

            public CPolorisCoordinate()
            {
            }
        }
        /// CPolorisCoordinateList用于装载相似的辅坐标点组
        public class CPolorisCoordinateList
        {
            /// <summary>
            /// Nodes of one spoke from the innermost ring outwards, so First has the smallest
            /// radius and Last lies on the outer ring.
            /// </summary>
            public  LinkedList<CPolorisCoordinate> list = new LinkedList<CPolorisCoordinate>();
            /// <summary>
            /// Only lists with this flag set get ring value labels in DrawContent; CalBackGround
            /// sets it for the spoke at set angle 0 alone.
            /// </summary>
            public bool visualCoor = false;
            /// <summary>
            /// When null, drawing falls back to the inherited coordinateLineStyle.
            /// </summary>
            public  CLineStyle coordinateLineStyle = null;

            public CPolorisCoordinateList()
            {
            }
        }
        // 极坐标辅坐标点集
        protected LinkedList<CPolorisCoordinateList> coordinatePos = new LinkedList<CPolorisCoordinateList>();
        
        /// <summary>
        /// Radius of the outer circle in pixels, set by CalBackGround; CalPoint and the cursor
        /// lines both scale to it.
        /// </summary>
        protected int maxR=0;
        protected CStringStyle rCoordinateStrStyle = new CStringStyle(Color.Red, new System.Drawing.Font("宋体", 8));
        /// <summary>
        /// Rebuilt on every DrawContent pass: the items whose y equals xCursorValue, in ascending
        /// y2 order; the Up and Down keys step through it.
        /// </summary>
        protected LinkedList<XYYData> cursorList = new LinkedList<XYYData>();
        /// <summary>
        /// Cursor whose label was hit by the last click inside drawRct; null when that click missed
        /// every label.
        /// </summary>
        protected LinkedListNode<XYYData> currentSelCursor = null;
        /// <summary>
        /// Set angle of the cursor; DrawContent draws cursors only for values in [0,360), so the
        /// starting value of -1 shows none.
        /// </summary>
        protected double xCursorValue = -1;
        public CJiZuoBiaoTu()
        {
            // 该调用是 Windows.Forms 窗体设计器所必需的。
            InitializeComponent();
            
            // Title and axis names; the yCoordinate pair describes the angle and the y2Coordinate
            // pair the magnitude, and both are joined into the unit text drawn at the top right of
            // drawRct.
            picName = "极坐标图";
            xCoordinateName = "转速";
            xCoordinateUnitName = "r/min";
            yCoordinateName = "相位";
            yCoordinateUnitName = "度";
            y2CoordinateName = "加速度幅值";
            y2CoordinateUnitName = "m/s2";

            // The bottom margin of 40 leaves room for the title, which DrawContent draws 3 pixels
            // below drawRct.
            rightReminderOfDrawPart = 20;
            leftReminderOfDrawPart = 20;

            topReminderOfDrawPart = 20;
            bottomReminderOfDrawPart = 40;

            yUnitStrStyle.Color = Color.Blue;
            cursorBackGroundColor = Color.LightGray;
        }
        /// <summary>
        /// 绝对半径最大值的占用百分比
        /// </summary>
        public double RPercent
        {
            get { return rPercent; }
            set { rPercent = value; }
        }
        public double OPercent
        {
            get { return oPercent; }
            set { oPercent = value; }
        }
        /// <summary>
        /// 角度顺时针旋转的角度,目前只支持90度的整倍数，如果***取消修改
        /// </summary>
        public double ClockWiseRotationAngel
        {
            get { return clockWiseRotationAngel; }
            set { clockWiseRotationAngel = value; }
        }
        public bool BClockWise
        {
            get { return bClockWise; }
            set { bClockWise = value; }
        }
        /// <summary>
        /// Multiplies by pi/180 to turn degrees into radians, e.g. 90 gives about 1.5708.
        /// </summary>
        protected double ConvertToPi(double o)//角度转换为弧度
        {
            return 0.017453292519943295 * o;
        }

        //用于计算背景
        public override void CalBackGround()
        {
            int H = ClientRectangle.Height;//画图控件的当前高度
            int W = ClientRectangle.Width;//画图控件当前宽度
            
            // The four 0/1 combinations give the whole client area to one region and zero size to
            // the other three; e.g. (0,0) means no left column and no top row, so rightBottomRct
            // gets everything.
            if (divisionPointXPercent == 0 && divisionPointYPercent == 0)
            {
                leftTopRct.X = 0;
                leftTopRct.Y = 0;
                leftTopRct.Width = 0;
                leftTopRct.Height = 0;
                leftBottomRct.X = 0;
                leftBottomRct.Y = 0;
                leftBottomRct.Width = 0;
                leftBottomRct.Height = 0;
                rightTopRct.X = 0;
                rightTopRct.Y = 0;
                rightTopRct.Width = 0;
                rightTopRct.Height = 0;
                rightBottomRct.X = 0;
                rightBottomRct.Y = 0;
                rightBottomRct.Width = W;
                rightBottomRct.Height = H;
            }
            else if (divisionPointXPercent == 0 && divisionPointYPercent == 1)
            {
                leftTopRct.X = 0;
                leftTopRct.Y = 0;
                leftTopRct.Width = 0;
                leftTopRct.Height = 0;
                leftBottomRct.X = 0;
                leftBottomRct.Y = 0;
                leftBottomRct.Width = 0;
                leftBottomRct.Height = 0;
                rightTopRct.X = 0;
                rightTopRct.Y = 0;
                rightTopRct.Width = W;
                rightTopRct.Height = H;
                rightBottomRct.X = 0;
                rightBottomRct.Y = 0;
                rightBottomRct.Width = 0;
                rightBottomRct.Height = 0;
            }
            else if (divisionPointXPercent == 1 && divisionPointYPercent == 0)
            {
                leftTopRct.X = 0;
                leftTopRct.Y = 0;
                leftTopRct.Width = 0;
                leftTopRct.Height = 0;
                leftBottomRct.X = 0;
                leftBottomRct.Y = 0;
                leftBottomRct.Width = W;
                leftBottomRct.Height = H;
                rightTopRct.X = 0;
                rightTopRct.Y = 0;
                rightTopRct.Width = 0;
                rightTopRct.Height = 0;
                rightBottomRct.X = 0;
                rightBottomRct.Y = 0;
                rightBottomRct.Width = 0;
                rightBottomRct.Height = 0;
            }
            else if (divisionPointXPercent == 1 && divisionPointYPercent == 1)
            {
                leftTopRct.X = 0;
                leftTopRct.Y = 0;
                leftTopRct.Width = W;
                leftTopRct.Height = H;
                leftBottomRct.X = 0;
                leftBottomRct.Y = 0;
                leftBottomRct.Width = 0;
                leftBottomRct.Height = 0;
                rightTopRct.X = 0;
                rightTopRct.Y = 0;
                rightTopRct.Width = 0;
                rightTopRct.Height = 0;
                rightBottomRct.X = 0;
                rightBottomRct.Y = 0;
                rightBottomRct.Width = 0;
                rightBottomRct.Height = 0;
            }
            else
            {
                // Any other split truncates to whole pixels: W=400, H=300 with 0.5 and 0.5 give
                // xLen 200 and yLen 150, so each region is 200x150.
                int xLen = (int)(W * divisionPointXPercent);
                int yLen = (int)(H * divisionPointYPercent);
                //左上部信息显示区域
                leftTopRct.X = 0;
                leftTopRct.Y = 0;
                leftTopRct.Width = xLen;
                leftTopRct.Height = yLen;
                //左下部信息显示区域
                leftBottomRct.X = 0;
                leftBottomRct.Y = yLen;
                leftBottomRct.Width = xLen;
                leftBottomRct.Height = H - yLen;
                //右上部信息显示区域
                rightTopRct.X = xLen;
                rightTopRct.Y = 0;
                rightTopRct.Width = W - xLen;
                rightTopRct.Height = yLen;
                //右下部信息显示区域
                rightBottomRct.X = xLen;
                rightBottomRct.Y = yLen;
                rightBottomRct.Width = W - xLen;
                rightBottomRct.Height = H - yLen;
            }

            // drawRct is the chosen region minus its margins: a 400x300 region with margins left
            // 20, right 20, top 20 and bottom 40 gives a 360x240 rectangle starting 20 pixels in
            // from the region's top-left corner. A value not listed here leaves drawRct as it was.
            switch (drawOnWhichPart)
            {
                case EDrawOnWhichPart.TopLeft:
                    drawRct.X = leftTopRct.Left + (int)(leftReminderOfDrawPart);
                    drawRct.Y = leftTopRct.Top + (int)(topReminderOfDrawPart);
                    drawRct.Width = leftTopRct.Width - (int)(leftReminderOfDrawPart + rightReminderOfDrawPart);
                    drawRct.Height = leftTopRct.Height - (int)(topReminderOfDrawPart + bottomReminderOfDrawPart);
                    break;
                case EDrawOnWhichPart.TopRight:
                    drawRct.X = rightTopRct.Left + (int)(leftReminderOfDrawPart);
                    drawRct.Y = rightTopRct.Top + (int)(topReminderOfDrawPart);
                    drawRct.Width = rightTopRct.Width - (int)(leftReminderOfDrawPart + rightReminderOfDrawPart);
                    drawRct.Height = rightTopRct.Height - (int)(topReminderOfDrawPart + bottomReminderOfDrawPart);
                    break;
                case EDrawOnWhichPart.BottomLeft:
                    drawRct.X = leftBottomRct.Left + (int)(leftReminderOfDrawPart);
                    drawRct.Y = leftBottomRct.Top + (int)(topReminderOfDrawPart);
                    drawRct.Width = leftBottomRct.Width - (int)(leftReminderOfDrawPart + rightReminderOfDrawPart);
                    drawRct.Height = leftBottomRct.Height - (int)(topReminderOfDrawPart + bottomReminderOfDrawPart);
                    break;
                case EDrawOnWhichPart.BottomRight:
                    drawRct.X = rightBottomRct.Left + (int)(leftReminderOfDrawPart);
                    drawRct.Y = rightBottomRct.Top + (int)(topReminderOfDrawPart);
                    drawRct.Width = rightBottomRct.Width - (int)(leftReminderOfDrawPart + rightReminderOfDrawPart);
                    drawRct.Height = rightBottomRct.Height - (int)(topReminderOfDrawPart + bottomReminderOfDrawPart);
                    break;
            }
            // The grid is rebuilt from scratch on each call, so the nodes match the current size,
            // spacing and rotation settings.
            coordinatePos.Clear();
            maxR = 0;
            // Half the shorter side keeps the outer circle inside drawRct; 360x240 gives maxR 120.
            if (drawRct.Width <= drawRct.Height)
            {
                maxR = (drawRct.Width) / 2;
            }
            else
            {
                maxR = (drawRct.Height) / 2;
            }
            // The origin is the centre of drawRct; for Left 20 and Width 360 its X is 200.
            originalPoint.X = drawRct.Left + (drawRct.Width) / 2;
            originalPoint.Y = drawRct.Top + (drawRct.Height) / 2;
            //1、计算半径的辅坐标
            double r=maxR*rPercent;
            //2、计算角度的辅坐标
            double a=360*oPercent;
            // Both counts truncate 1/percent: rPercent 0.3 gives 3 rings, the outermost at 0.9 of
            // maxR, so a spacing that doesn't divide 1 leaves the outermost ring short of maxR.
            int rTimes=(int)(1 /rPercent);
            int oTimes = (int)(1 / oPercent);
            int i,j;
            // Spoke i sits at set angle a*i, e.g. 0, 36 … 324 for the default 0.1; i stays below
            // oTimes, so no spoke is made at 360.
            for (i = 0; i < oTimes; ++i)
            {
                CPolorisCoordinateList list = new CPolorisCoordinateList();
                // j starts at 1, so the radii are r, 2r … rTimes*r; maxR 120 with spacing 0.2
                // gives 24, 48, 72, 96 and 120.
                for (j = 1; j <= rTimes; ++j)//半径不能为0
                {
                    CPolorisCoordinate coor = new CPolorisCoordinate();
                    coor.o = a * i;
                    coor.rPercent = rPercent * j;
                    coor.r=r*j;
                    //以水平向右为角度0
                    double angle = RotationClockValue2Real(coor.o);
                    coor.pt=GetXYByRadiusAndAngel(coor.r, angle);
                    list.list.AddLast(coor);
                }
                // Only the first spoke (set angle 0) is marked for ring labels and drawn solid
                // red, 1 pixel wide; the others use the inherited line style.
                if (i == 0)
                {
                    list.visualCoor = true;
                    list.coordinateLineStyle = new CLineStyle(Color.Red, System.Drawing.Drawing2D.DashStyle.Solid, 1.0f);
                }
                coordinatePos.AddLast(list);
            }
        }
        /// <summary>
        /// 通过半径求得坐标
        /// </summary>
        /// <param name="r"></param>
        /// <param name="angle">注意，它是真正的角度，不是顺增加</param>
        /// <returns></returns>
        protected Point GetXYByRadiusAndAngel(double r, double angle)
        {
            Point pt=new Point();
            // Exact right angles are placed without trigonometry, so the point lands exactly on
            // the axis; screen Y grows downward, hence the minus sign for upward offsets.
            if (angle == 0 || angle == 360)
            {
                pt.X = originalPoint.X + (int)r;
                pt.Y = originalPoint.Y;
            }
            else if (angle == 90)
            {
                pt.X = originalPoint.X ;
                pt.Y = originalPoint.Y - (int)r;
            }
            else if (angle == 180)
            {
                pt.X = originalPoint.X - (int)r;
                pt.Y = originalPoint.Y;
            }
            else if (angle == 270)
            {
                pt.X = originalPoint.X ;
                pt.Y = originalPoint.Y + (int)r;
            }
            else
            {
                // Other angles truncate the cos and sin offsets toward zero: r=100 at 45 degrees
                // gives 70 right and 70 up, since 70.71 truncates to 70.
                pt.X = originalPoint.X + (int)(r * Math.Cos(ConvertToPi(angle)));
                pt.Y = originalPoint.Y - (int)(r * Math.Sin(ConvertToPi(angle)));
            }
            return pt;
        }
        /// <summary>
        /// 将设定的角度转化为真正的角度，ori为设定好的角度，以水平向右为角度0
        /// </summary>
        /// <param name="ori"></param>
        /// <returns></returns>
        protected double RotationClockValue2Real(double ori)
        {
            // This first value is always overwritten by one of the branches below.
            double angle1 = ori+clockWiseRotationAngel;//千万别弄错角度
            // Counterclockwise: (ori - rotation + 360) % 360, so ori 30 with rotation 90 gives
            // 300. Clockwise: (720 - rotation - ori) % 360, so the same inputs give 240. With both
            // inputs in [0,360) the result is in [0,360); larger inputs can make the C# remainder
            // negative.
            if (!bClockWise)
            {
                angle1 = (-clockWiseRotationAngel + ori + 360) % 360;
            }
            else
            {
                angle1 = (-clockWiseRotationAngel - ori + 720) % 360;
            }
            return angle1;
        }
        //绘制背景(一些参考坐标)
        protected override void DrawBackGroundContent(Graphics graphicsObject)
        {
            // The shared pen starts with the inherited grid style, used for all rings.
            DrawBackGroudColor(graphicsObject);
            //1、绘制极坐标的辅助线
            LinkedListNode<CPolorisCoordinateList> current = coordinatePos.First;

            penForDrawing.Color = coordinateLineStyle.Color;
            penForDrawing.DashStyle = coordinateLineStyle.Style;
            penForDrawing.Width = coordinateLineStyle.Width;
            //先画圆圈
            LinkedListNode<CPolorisCoordinate> current3;
            // Rings come from the first spoke's nodes only, one circle per node radius, so each
            // ring is drawn once.
            if (current != null)
            {
                current3 = current.Value.list.First;
                while (current3 != null)
                {
                    int r = (int)current3.Value.r;
                    graphicsObject.DrawEllipse(penForDrawing, originalPoint.X - r, originalPoint.Y - r, 2 * r, 2 * r);
                    current3 = current3.Next;
                }
            }
            //再画线
            while (current != null)
            {
                // Each spoke runs from the origin to its last, outermost node; an empty node list
                // or a spoke at set angle 360 ends the loop.
                current3 = current.Value.list.Last;

                if (current3 == null || current3.Value.o == 360)
                {
                    break;
                }
                // A spoke's own style wins over the inherited one; the pen is set on each pass
                // because every spoke shares it.
                if (current.Value.coordinateLineStyle != null)
                {
                    penForDrawing.Color = current.Value.coordinateLineStyle.Color;
                    penForDrawing.DashStyle = current.Value.coordinateLineStyle.Style;
                    penForDrawing.Width = current.Value.coordinateLineStyle.Width;
                }
                else
                {
                    penForDrawing.Color = coordinateLineStyle.Color;
                    penForDrawing.DashStyle = coordinateLineStyle.Style;
                    penForDrawing.Width = coordinateLineStyle.Width;
                }
                // With no rotation and counterclockwise angles, maxR 120 puts the end of the
                // set-angle-0 spoke 120 pixels right of the origin.
                graphicsObject.DrawLine(penForDrawing, originalPoint, current3.Value.pt);
                //开始下一个循环
                string strAngle = current3.Value.o.ToString(yCoordinatePrecisionStr);
                SizeF sF = graphicsObject.MeasureString(strAngle, cursorStrStyle.Font);
                float x = current3.Value.pt.X;
                float y = current3.Value.pt.Y;
                if (current3.Value.o >= 0 && current3.Value.o <= 90)
                {
                    y -= sF.Height;
                }
                if (current3.Value.o > 90 && current3.Value.o <= 180)
                {
                    x -= sF.Width;
                    y -= sF.Height;
                }
                if (current3.Value.o > 180 && current3.Value.o <= 270)
                {
                    x -= sF.Width;
                }
                sbrForDrawing.Color = coordinateStrStyle.Color;
                graphicsObject.DrawString(strAngle,
                    coordinateStrStyle.Font, sbrForDrawing,
                    x, y);
                current = current.Next;
            }
            
        }
        public override void AutomateScaleXY()
        {
            try
            {

                //1、获取最大值，最小值
                double maxY2 = 0;
                double minY2 = 0;

                LinkedListNode<XYYData> current;
                current = xyyDataList.First;

                // Despite its name, minY2 ends up holding the largest y2: it starts at the first
                // item and is raised whenever a later one is larger.
                while (current != null)
                {
                    if (current == xyyDataList.First)
                    {
                        minY2 = current.Value.y2;
                    }
                    else
                    {
                        if (minY2 < current.Value.y2) minY2 = current.Value.y2;
                    }
                    current = current.Next;
                }
                // The scale is 1.5 times that largest value, so the farthest point sits at two
                // thirds of maxR; a largest y2 of 4 gives y2Max 6. An empty list gives 0, and any
                // exception is swallowed.
                y2MaxOriginal = minY2*3/2;
                y2Max = y2MaxOriginal;
            }
            catch (Exception) { }
        }
        //计算用于画图的点
        public override void CalPoint()
        {
            //在y方向上，最大值和最小值的差绘制在图像的最高和最低点上
            y2ValuePerPixel = y2Max / maxR;

            // With y2Max 6 and maxR 120 the scale is 0.05 per pixel, so y2 3 at screen angle 0
            // lands 60 pixels right of the origin.
            LinkedListNode<XYYData> current = xyyDataList.First;
            while (current != null)
            {
                // Items with an angle outside [0,360) or a magnitude outside [0,y2Max] are skipped
                // and keep whatever pt2 they had; the drawing loops in DrawContent run their own
                // range tests.
                if (!(current.Value.y >= 0 && current.Value.y < 360 && current.Value.y2 >= 0 && current.Value.y2 <= y2Max))
                {
                    current = current.Next;
                    continue;
                }

                // The data angle is converted with RotationClockValue2Real, so grid rotation and
                // direction move the plotted points with the grid.
                double angle=ConvertToPi(RotationClockValue2Real(current.Value.y));
                // Offsets are truncated to whole pixels, and Y is subtracted because screen Y
                // grows downward.
                current.Value.pt2.X = originalPoint.X + (int)((current.Value.y2 )/ y2ValuePerPixel * Math.Cos(angle));
                current.Value.pt2.Y = originalPoint.Y - (int)((current.Value.y2)/ y2ValuePerPixel * Math.Sin(angle));

                current = current.Next;
            }
        }
        /// <summary>
        /// 极坐标x轴辅助线的风格
        /// </summary>
        public virtual CStringStyle RCoordinateStrStyle
        {
            get { return rCoordinateStrStyle; }
            set { rCoordinateStrStyle = value; }
        }

        public override void DrawOriginal()
        {
            try
            {

                // Restores the scale saved in y2MaxOriginal and y2MinOriginal, then recomputes the
                // points and redraws; exceptions are swallowed.
                y2Max = y2MaxOriginal;
                y2Min = y2MinOriginal;
                CalPoint();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }

        public override void MakeYBigger()
        {
            try
            {

                // Halving y2Max moves every magnitude twice as far from the origin, e.g. 6 becomes
                // 3; the floor of 0.000001 keeps the scale above zero.
                double newYMax = y2Max / 2;
                if (newYMax < 0.000001) newYMax = 0.000001;
                y2Max = newYMax;
                CalPoint();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }

        public override void MakeYSmaller()
        {
            try
            {

                // Doubling y2Max pulls points toward the centre, e.g. 6 becomes 12, capped at
                // 1024000.
                double newYMax = y2Max * 2;
                if (newYMax > 1024000) newYMax = 1024000;
                y2Max = newYMax;
                CalPoint();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }

        protected override void DrawContent(Graphics graphicsObject)
        {
            //一、辅助线绘制
            LinkedListNode<CPolorisCoordinateList> current = coordinatePos.First;
            
            while (current != null)
            {
                // Only spokes with visualCoor set get ring labels; CalBackGround sets it for the
                // first spoke alone.
                if (!current.Value.visualCoor)
                {
                    current = current.Next;
                    continue;
                }

                LinkedListNode<CPolorisCoordinate> current3 = current.Value.list.First;
                
                while (current3 != null)
                {
                    if (current.Value.coordinateLineStyle != null)
                    {
                        penForDrawing.Color = current.Value.coordinateLineStyle.Color;
                        penForDrawing.DashStyle = current.Value.coordinateLineStyle.Style;
                        penForDrawing.Width = current.Value.coordinateLineStyle.Width;
                    }
                    else
                    {
                        penForDrawing.Color = coordinateLineStyle.Color;
                        penForDrawing.DashStyle = coordinateLineStyle.Style;
                        penForDrawing.Width = coordinateLineStyle.Width;
                    }
                    // Each node shows the magnitude its ring stands for, its fraction times y2Max,
                    // with the text's top-left corner on the node: the third ring at 0.2 spacing
                    // with y2Max 6 reads 3.6.
                    string strAngle = (current3.Value.rPercent * y2Max).ToString(y2CoordinatePrecisionStr);
                    sbrForDrawing.Color = rCoordinateStrStyle.Color;
                    graphicsObject.DrawString(strAngle,
                      rCoordinateStrStyle.Font, sbrForDrawing,
                      current3.Value.pt.X, current3.Value.pt.Y);

                    current3 = current3.Next;
                    
                }
                current = current.Next;
            }
            //在左上角要显示单位
            string strUnit = "名称:("+yCoordinateName + "," + y2CoordinateName + ")\r\n"
                + "单位:(" + yCoordinateUnitName + "," + y2CoordinateUnitName + ")";
            // The unit text is right-aligned to drawRct's right edge, at its top.
            SizeF sizeF = graphicsObject.MeasureString(strUnit, yUnitStrStyle.Font);

            sbrForDrawing.Color = yUnitStrStyle.Color;
            graphicsObject.DrawString(strUnit,
                yUnitStrStyle.Font, sbrForDrawing, drawRct.Right - sizeF.Width, drawRct.Top);
            //显示曲线名字
            if (picName != "")
            {
                // The title is centred under drawRct, 3 pixels below it, inside the bottom margin.
                sbrForDrawing.Color = picNameStrStyle.Color;
                sizeF = graphicsObject.MeasureString(picName, picNameStrStyle.Font);
                graphicsObject.DrawString(picName,
                    picNameStrStyle.Font, sbrForDrawing,
                    (drawRct.Left + drawRct.Right) / 2 - sizeF.Width / 2, drawRct.Bottom + 3);
            }
            //二、绘制点集
            LinkedListNode<XYYData> current2 = xyyDataList.First;
            
            // The style object must be of the class that matches DrawPointType, or the cast in
            // that case throws.
            switch (drawPointStyle.DrawPointType)
            {
                case EDrawPointType.None:
                    break;
                case EDrawPointType.Circle:
                    // Circle markers are 2*Radius across and centred on pt2, e.g. radius 3 gives a
                    // 6x6 disc starting 3 pixels left of and above the point.
                    int hDraw = ((CDrawPointCircle)drawPointStyle).Radius;
                    int Len = hDraw * 2;
                    sbrForDrawing.Color = drawPointStyle.Color;
                    while (current2 != null)
                    {
                        if (!(current2.Value.y >= 0 && current2.Value.y <= 360 && current2.Value.y2 >= 0 && current2.Value.y2 <= y2Max))
                        {
                            current2 = current2.Next;
                            continue;
                        }
                        graphicsObject.FillEllipse(sbrForDrawing, current2.Value.pt2.X - hDraw,
                            current2.Value.pt2.Y - hDraw, Len, Len);
                        current2 = current2.Next;
                    }
                    break;
                case EDrawPointType.Square:
                    // Square markers span twice the half sizes around pt2, e.g. half width 2 and
                    // half height 3 give a 4x6 rectangle.
                    int hHeightDraw = ((CDrawPointSquare)drawPointStyle).HalfHeihgt;
                    int thWidthDraw = ((CDrawPointSquare)drawPointStyle).HalfWidth;
                    int fhHeightLen = hHeightDraw *2;
                    int fhWidthLen = thWidthDraw * 2;
                    sbrForDrawing.Color = drawPointStyle.Color;
                    while (current2 != null)
                    {
                        if (!(current2.Value.y >= 0 && current2.Value.y <= 360 && current2.Value.y2 >= 0 && current2.Value.y2 <= y2Max))
                        {
                            current2 = current2.Next;
                            continue;
                        }
                        graphicsObject.FillRectangle(sbrForDrawing, current2.Value.pt2.X - thWidthDraw,
                            current2.Value.pt2.Y - hHeightDraw, fhWidthLen, fhHeightLen);
                        current2 = current2.Next;
                    }
                    break;
                default :
                    break;

            }
            // 3、绘制实际线
            penForDrawing.DashStyle = picLineStyle.Style;
            penForDrawing.Color = picLineStyle.Color;
            penForDrawing.Width = picLineStyle.Width;     
            
            // A segment joins each item to the next one in list order only when both are in range,
            // so an out-of-range item breaks the line instead of being bridged.
            current2 = xyyDataList.First;
            while (current2 != null)
            {
                if (!(current2.Value.y >= 0 && current2.Value.y <= 360 && current2.Value.y2 >= 0 && current2.Value.y2 <= y2Max && 
                    current2.Next != null && current2.Next.Value.y >= 0 && current2.Next.Value.y <= 360
                    && current2.Next.Value.y2 >= 0 && current2.Next.Value.y2 <= y2Max))
                {
                    current2 = current2.Next;
                    continue;
                }

                graphicsObject.DrawLine(penForDrawing, current2.Value.pt2, current2.Next.Value.pt2);

                current2 = current2.Next;
            }
            //光标
            if (leftMousePurpose == ELeftMousePurpose.CursorValue && xCursorValue >= 0 && xCursorValue < 360)
            {
                // Cursor items are those whose y equals xCursorValue exactly and whose y2 is
                // within y2Max; the click and key handlers copy xCursorValue from an item's y, so
                // exact equality can match.
                current2 = xyyDataList.First;
                cursorList.Clear();
                while (current2 != null)
                {
                    if (current2.Value.y == xCursorValue && current2.Value.y2 <= y2Max)
                    {
                        // Insertion keeps cursorList sorted by ascending y2: each item goes before
                        // the first entry with an equal or larger y2, or at the end.
                        if (cursorList.Count <= 0)
                            cursorList.AddFirst(current2.Value);
                        else
                        {
                            LinkedListNode<XYYData> getPosNode = cursorList.First;
                            while (getPosNode != null)
                            {
                                if (getPosNode.Value.y2 >= current2.Value.y2)
                                {
                                    break;
                                }
                                getPosNode = getPosNode.Next;
                            }
                            if (getPosNode != null)
                            {
                                cursorList.AddBefore(getPosNode, current2.Value);
                            }
                            else
                            {
                                cursorList.AddLast(current2.Value);
                            }
                        }
                    }
                    current2 = current2.Next;
                }
                LinkedListNode<XYYData> current3 = cursorList.First;
                while (current3 != null)
                {
                    XYYData cursorData = current3.Value;
                    xCursorValue = cursorData.y;
                    string xCursorPosStrValue = "(" + xCursorValue.ToString(yCursorPrecisionStr) + ","
                        + cursorData.y2.ToString(y2CursorPrecisionStr) + ")";
                    SizeF sF = graphicsObject.MeasureString(xCursorPosStrValue, cursorStrStyle.Font);
                    // The label box starts at the data point and takes the measured size of the
                    // text.
                    Rectangle rct = new Rectangle(cursorData.pt2, new Size((int)sF.Width, (int)sF.Height));
                    double x;
                    double y;
                    // The cursor line always runs from the origin to the outer circle at the data
                    // angle, turned by rotation and direction as the points are.
                    double realCursor = RotationClockValue2Real(xCursorValue);
                    // Right angles are placed exactly; other angles use cos and sin to find the
                    // point on the circle of radius maxR.
                    if (realCursor == 0)
                    {
                        x = originalPoint.X + maxR;
                        y = originalPoint.Y;
                    }
                    else if (realCursor == 90)
                    {
                        x = originalPoint.X;
                        y = originalPoint.Y - maxR;
                    }
                    else if (realCursor == 180)
                    {
                        x = originalPoint.X - maxR;
                        y = originalPoint.Y;

                    }
                    else if (realCursor == 270)
                    {
                        x = originalPoint.X;
                        y = originalPoint.Y + maxR;

                    }
                    else
                    {
                        double angle = ConvertToPi(realCursor);
                        x = originalPoint.X + maxR * Math.Cos(angle);
                        y = originalPoint.Y - maxR * Math.Sin(angle);
                        // In the open ranges (90,180) and (270,360) the label is lifted by its own
                        // height.
                        if ((realCursor > 90 && realCursor < 180)
                            || (realCursor > 270 && realCursor < 360))
                            rct.Y -= (int)sF.Height;

                    }
                    penForDrawing.Color = cursorLineStyle.Color;
                    penForDrawing.DashStyle = cursorLineStyle.Style;
                    penForDrawing.Width = cursorLineStyle.Width;
                    // The cursor line uses the cursor line style and ends at the computed point,
                    // truncated to whole pixels.
                    graphicsObject.DrawLine(penForDrawing, originalPoint, new Point((int)(x), (int)(y)));

                    // A transparent background colour skips the fill, so only the text is drawn
                    // over the plot.
                    if (cursorBackGroundColor != Color.Transparent)
                    {
                        sbrForDrawing.Color = cursorBackGroundColor;
                        graphicsObject.FillRectangle(sbrForDrawing, rct);
                    }
                    sbrForDrawing.Color = cursorStrStyle.Color;
                    graphicsObject.DrawString(xCursorPosStrValue, cursorStrStyle.Font, sbrForDrawing, rct.X, rct.Y);
                    // Text and box are stored on the item so that a later click can hit-test
                    // cursor labels without redrawing.
                    cursorData.cursorMsg = xCursorPosStrValue;
                    cursorData.cursorRct = rct;

                    current3 = current3.Next;
                }
   
            }
        }

        public override void AddCursorClicked()
        {
            try
            {
                // Runs the base cursor handling, then redraws; exceptions are swallowed.
                base.AddCursorClicked();
                DrawPic();
            }
            catch (Exception)
            {
            }
        }

        //求出 [0,360)之间的值含0不含360
        protected double GetAngleOfTwoPts(Point original,Point pt)
        {
            // Uses the vector from original to pt with Y flipped so that up is positive: a point
            // 10 right and 10 above gives 45, one 10 left and 10 below gives 225.
            double angle=0;
            int orignalX=pt.X-original.X;
            int orignalY = original.Y - pt.Y;
            // Vertical case: a point above gives 90, and one below, or the same point, gives 270.
            if(orignalX==0)//X轴方向没有分量，tga不存在
            {
                if(pt.Y<original.Y)
                {
                    angle=90;
                }
                else
                {
                    angle=270;
                }
            }
            else if(orignalY==0)//Y轴方向没分量，tga==0
            {
                if (pt.X > original.X)//X轴正方向有分量
                {
                    angle=0;
                }
                else
                {
                    angle=180;
                }

            }
            else//要根据坐标区域来进行计算
            {
                angle = Math.Atan((double)orignalY * 1.0 / (double)orignalX)/Math.PI *180.0;
                if(angle>0&&orignalX<0&&orignalY<0)//-180
                {
                    angle+=180;
                }
                else if(angle<0&&orignalX<0&&orignalY>0)//+180
                {
                    angle+=180;

                }
                else if (angle < 0 && orignalX > 0 && orignalY < 0)//+360
                {
                    angle =angle + 360;
                }

            }
            return angle;
        }

        //添加光标
        protected virtual void AddCursor_LeftMouseDown(object sender, MouseEventArgs e)
        {

            // Clicks outside drawRct are ignored.
            if (drawRct.Contains(e.Location))
            {
                currentSelCursor = null;
                // First checks whether the click hit one of the cursor labels stored by
                // DrawContent; the first matching label in cursorList wins.
                if (cursorList.Count > 0)
                {
                    currentSelCursor = cursorList.First;
                    while(currentSelCursor!=null)
                    {
                        if( currentSelCursor.Value.cursorRct.Contains(e.Location))
                            break;
                        currentSelCursor = currentSelCursor.Next;
                    }
                }
                if(currentSelCursor!=null)//选中光标
                {
                    // The highlight is drawn on a copy of frImage, filled green-yellow with a
                    // border and the label text redrawn, and the copy is assigned through FrImage;
                    // the selection stays in currentSelCursor for the Up and Down keys.
                    Image img1 = (Image)frImage.Clone();
                    Graphics g = Graphics.FromImage(img1);
                    sbrForDrawing.Color = Color.GreenYellow;
                    g.FillRectangle(sbrForDrawing, currentSelCursor.Value.cursorRct);
                    penForDrawing.Color = cursorStrStyle.Color;
                    g.DrawRectangle(penForDrawing, currentSelCursor.Value.cursorRct);
                    sbrForDrawing.Color = cursorStrStyle.Color;
                    g.DrawString(currentSelCursor.Value.cursorMsg, cursorStrStyle.Font, sbrForDrawing, currentSelCursor.Value.cursorRct.X, currentSelCursor.Value.cursorRct.Y);
                    FrImage = img1;
                }
                else
                {
                    // A click that misses every label starts a new cursor: its screen angle is
                    // compared with each item's rotated angle.
                    xCursorValue = GetAngleOfTwoPts(originalPoint, e.Location);
                    //在图象上寻找xmin时跟xCursorValue最接近的那个点
                    double xMinDis = double.NaN;
                    LinkedListNode<XYYData> current = xyyDataList.First;
                    XYYData tloXData = null;
                    if (current != null)
                    {
                        // The distance is a plain difference with no wrap-around, so 359 and 1
                        // count as 358 apart; on a tie the earlier item wins.
                        xMinDis = Math.Abs(RotationClockValue2Real(current.Value.y) - xCursorValue);
                        tloXData = current.Value;
                        current = current.Next;
                    }
                    while (current != null)
                    {
                        double curDis = Math.Abs(RotationClockValue2Real(current.Value.y) - xCursorValue);
                        if (curDis < xMinDis)
                        {
                            xMinDis = curDis;
                            tloXData = current.Value;
                        }
                        current = current.Next;
                    }
                    if (tloXData != null)
                    {
                        // xCursorValue takes the item's set angle, not the screen angle, because
                        // DrawContent matches cursors on y. With no data it keeps the click angle
                        // and nothing is redrawn.
                        xCursorValue = tloXData.y;
                        DrawPic();
                    }
                }

            }
        }

        private void CJiZuoBiaoTu_MouseClick(object sender, MouseEventArgs e)
        {

        }

        private void CJiZuoBiaoTu_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // Only the left button does anything, and only when leftMousePurpose is
                // CursorValue; exceptions from the cursor handling are swallowed.
                if (e.Button == MouseButtons.Left)
                {
                    switch (leftMousePurpose)
                    {
                        case ELeftMousePurpose.None:
                            break;
                        case ELeftMousePurpose.CursorValue:
                            AddCursor_LeftMouseDown(sender, e);
                            break;
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                }
            }
            catch (Exception)
            {
            } 
        }

        private void CJiZuoBiaoTu_MouseMove(object sender, MouseEventArgs e)
        {

        }
        protected override bool IsInputKey(Keys keyData)
        {
            // Arrow keys are reported as input keys, so the control gets them in KeyDown instead
            // of having them used to move focus.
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
        private void CJiZuoBiaoTu_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                switch (e.KeyCode)
                {
                    // Left moves the cursor to the nearest larger set angle: with items at 0, 36
                    // and 72 and the cursor on 36 it goes to 72; at the largest angle nothing
                    // changes.
                    case Keys.Left:
                        {
                            LinkedListNode<XYYData> current = xyyDataList.First;//在图象上寻找xmin时跟xCursorValue最接近的那个点
                            double xMinDis = double.NaN; XYYData tloXData = null;
                            while (current != null)
                            {
                                if (current.Value.y > xCursorValue)
                                {
                                    if (double.IsNaN(xMinDis))
                                    {
                                        xMinDis = Math.Abs(current.Value.y - xCursorValue);
                                        tloXData = current.Value;
                                    }
                                    else  if (xMinDis > Math.Abs(current.Value.y - xCursorValue))
                                    {
                                        xMinDis =Math.Abs( current.Value.y - xCursorValue);
                                        tloXData = current.Value;

                                    }
                                }
                                current = current.Next;
                            }
                            if (tloXData != null)
                            {
                                xCursorValue = tloXData.y;
                                DrawPic();
                            }
                        }
                        break;
                    // Right moves to the nearest smaller set angle, 36 to 0 in the same example;
                    // neither key wraps around the circle.
                    case Keys.Right:
                        {
                            LinkedListNode<XYYData> current = xyyDataList.First;//在图象上寻找xmin时跟xCursorValue最接近的那个点
                            double xMinDis = double.NaN; XYYData tloXData = null;
                            while (current != null)
                            {
                                if (current.Value.y < xCursorValue)
                                {
                                    if (double.IsNaN(xMinDis))
                                    {
                                        xMinDis = Math.Abs(current.Value.y - xCursorValue);
                                        tloXData = current.Value;
                                    }
                                    else  if (xMinDis > Math.Abs(current.Value.y - xCursorValue))
                                    {
                                        xMinDis = Math.Abs(current.Value.y - xCursorValue);
                                        tloXData = current.Value;

                                    }
                                }
                                current = current.Next;
                            }
                            if (tloXData != null)
                            {
                                xCursorValue = tloXData.y;
                                DrawPic();
                            }
                        }
                        break;
                    // Up selects the next label in cursorList, which is ordered by ascending y2,
                    // so it moves to a larger magnitude; it needs a label already chosen by a
                    // click.
                    case Keys.Up:
                        if (currentSelCursor != null && currentSelCursor.Next!=null)
                        {
                            currentSelCursor = currentSelCursor.Next;
                            Image img1 = (Image)frImage.Clone();
                            Graphics g = Graphics.FromImage(img1);
                            sbrForDrawing.Color = Color.GreenYellow;
                            g.FillRectangle(sbrForDrawing, currentSelCursor.Value.cursorRct);
                            penForDrawing.Color = cursorStrStyle.Color;
                            g.DrawRectangle(penForDrawing, currentSelCursor.Value.cursorRct);
                            sbrForDrawing.Color = cursorStrStyle.Color;
                            g.DrawString(currentSelCursor.Value.cursorMsg, cursorStrStyle.Font, sbrForDrawing, currentSelCursor.Value.cursorRct.X, currentSelCursor.Value.cursorRct.Y);
                            FrImage = img1;
                        }
                        break;
                    // Down steps to the previous label, with a smaller y2, and highlights it the
                    // same way on a copy of frImage.
                    case Keys.Down:
                        if (currentSelCursor != null && currentSelCursor.Previous != null)
                        {
                            currentSelCursor = currentSelCursor.Previous;
                            Image img1 = (Image)frImage.Clone();
                            Graphics g = Graphics.FromImage(img1);
                            sbrForDrawing.Color = Color.GreenYellow;
                            g.FillRectangle(sbrForDrawing, currentSelCursor.Value.cursorRct);
                            penForDrawing.Color = cursorStrStyle.Color;
                            g.DrawRectangle(penForDrawing, currentSelCursor.Value.cursorRct);
                            sbrForDrawing.Color = cursorStrStyle.Color;
                            g.DrawString(currentSelCursor.Value.cursorMsg, cursorStrStyle.Font, sbrForDrawing, currentSelCursor.Value.cursorRct.X, currentSelCursor.Value.cursorRct.Y);
                            FrImage = img1;
                        }
                        break;
                    default:
                        break;

                }
            }
            catch (Exception)
            {
            }
        }
    }
}
