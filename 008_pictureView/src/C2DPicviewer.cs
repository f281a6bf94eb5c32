/*
 * A WinForms control derived from CPicViewerBackGround that lays out and draws a 2D coordinate
 * grid inside drawRct. CalBackGround turns the percentage settings into an origin pixel and into
 * two linked lists of line segments, built by stepping outward from the origin by a fixed pixel
 * interval. DrawBackGroundContent then draws both lists with the shared penForDrawing through
 * DrawCoordinateLine, so CalBackGround must run before drawing for the lines to match the current
 * rectangle. Axis-name setters redraw at once through DrawPic, while other settings only take
 * effect on the next layout. Several operations are empty virtual hooks, and LeftMousePurpose
 * records the active left-mouse mode.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using System.Collections.Generic;

namespace pictureView
{
    /// <summary>
    /// C2DPicViewer 的摘要说明。
    /// </summary>
    public class C2DPicviewer : CPicViewerBackGround
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public double autoKeepIntervalOnYChange = 0.625;

        public C2DPicviewer()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The owned components container is released only on an explicit Dispose (disposing
            // true); the base cleanup runs in both cases.
            if (disposing && components != null)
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
            // C2DPicviewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DrawPartColor = System.Drawing.Color.Black;
            this.Name = "C2DPicviewer";
            this.Load += new System.EventHandler(this.C2DPicviewer_Load);
            this.ResumeLayout(false);

        }
        #endregion

        #region 相关操作
        /// <summary>
        /// Empty virtual hooks that do nothing here; subclasses override them to zoom or redraw.
        /// </summary>
        public virtual void MakeXBigger(){}

        public virtual void MakeXSmaller(){}

        public virtual void DrawOriginal()
        {
        }
        #endregion

        #region 属性
        /// <summary>
        /// Fraction of drawRct width, measured from Left, where CalBackGround places the origin;
        /// the default 0 puts it on the left edge. Setting it does not redraw.
        /// </summary>
        public double OriginalPointXPercent
        {
            get { return originalPointXPercent; }
            set { originalPointXPercent = value; }
        }

        /// <summary>
        /// Fraction of drawRct height, measured from Top; the default 1 gives Top + Height, which
        /// is drawRct.Bottom, so the x axis sits at the bottom.
        /// </summary>
        public double OriginalPointYPercent
        {
            get { return originalPointYPercent; }
            set { originalPointYPercent = value; }
        }

        /// <summary>
        /// Spacing between lines as a fraction of (Width - 1); for example 0.1 with Width 401 gives
        /// 40 px between x lines.
        /// </summary>
        public double XCoordinateUnitPercent
        {
            get { return xCoordinateUnitPercent; }
            set { xCoordinateUnitPercent = value; }
        }
        public double YCoordinateUnitPercent
        {
            get { return yCoordinateUnitPercent; }
            set { yCoordinateUnitPercent = value; }
        }
        /// <summary>
        /// The new name is stored before DrawPic runs, and any exception from DrawPic is swallowed,
        /// so the value is kept even if the redraw fails.
        /// </summary>
        public string XCoordinateName
        {
            get { return xCoordinateName; }
            set
            {
                try
                {
                    xCoordinateName = value;
                    DrawPic();
                }
                catch { }
            }
        }
        /// <summary>
        /// Same store-then-redraw pattern as XCoordinateName, with redraw errors ignored.
        /// </summary>
        public string XCoordinateUnitName
        {
            get { return xCoordinateUnitName; }
            set
            {
                try 
                {
                    xCoordinateUnitName = value;
                    DrawPic();
                }
                catch { }
            }
        }
        public string YCoordinateName
        {
            get { return yCoordinateName; }
            set 
            {
                try
                {
                    yCoordinateName = value;
                    DrawPic();
                }
                catch { }
            }
        }
        public string YCoordinateUnitName
        {
            get { return yCoordinateUnitName; }
            set 
            {
                try
                {
                    yCoordinateUnitName = value;
                    DrawPic();
                }
                catch { }
            }
        }

        /// <summary>
        /// The getter prefers the style object's color and falls back to the plain field only when
        /// the style is null. The setter writes only into the style, so with a null style an
        /// assignment is dropped.
        /// </summary>
        public System.Drawing.Color CoordinateFontColor
        {
            get 
            {
                if (coordinateStrStyle != null)
                    return coordinateStrStyle.Color;
                else
                    return coordinateFontColor; 
            }
            set 
            {
                if (coordinateStrStyle != null)
                    coordinateStrStyle.Color = value;
            }
        }

        /// <summary>
        /// Same pattern as CoordinateFontColor, backed by coordinateLineStyle and the
        /// coordinateLineColor fallback.
        /// </summary>
        public System.Drawing.Color CoordinateLineColor
        {
            get 
            {
                if (coordinateLineStyle != null)
                    return coordinateLineStyle.Color;
                else
                    return coordinateLineColor;
            }
            set 
            {
                if (coordinateLineStyle != null)
                    coordinateLineStyle.Color = value;
            }
        }

        /// <summary>
        /// Same pattern, backed by cursorLineStyle with cursorLineColor as the fallback.
        /// </summary>
        public System.Drawing.Color CursorLineColor
        {
            get
            {
                if (cursorLineStyle != null)
                    return cursorLineStyle.Color;
                else
                    return cursorLineColor;
            }
            set
            {
                if (cursorLineStyle != null)
                    cursorLineStyle.Color = value;
            }
        }
        /// <summary>
        /// Same pattern, backed by cursorStrStyle with cursorFontColor as the fallback.
        /// </summary>
        public System.Drawing.Color CursorFontColor
        {
            get
            {
                if (cursorStrStyle != null)
                    return cursorStrStyle.Color;
                else
                    return cursorFontColor;
            }
            set
            {
                if (cursorStrStyle != null)
                    cursorStrStyle.Color = value;
            }
        }
        public string PicName
        {
            get { return picName; }
            set { picName = value; }
        }

        public CDrawPointStyle DrawPointStyle
        {
            get { return drawPointStyle; }
            set { drawPointStyle = value; }
        }
        /// <summary>
        /// Style properties hand out and accept the object reference itself, so changes made
        /// through the returned object affect this control directly.
        /// </summary>
        public CStringStyle CoordinateStrStyle
        {
            get { return coordinateStrStyle; }
            set { coordinateStrStyle = value; }
        }
        /// <summary>
        /// DrawCoordinateLine reads this object's Color, Style and Width for every grid line that
        /// has no style of its own.
        /// </summary>
        public CLineStyle CoordinateLineStyle
        {
            get { return coordinateLineStyle; }
            set { coordinateLineStyle = value; }
        }
        public CStringStyle XUnitStrStyle
        {
            get { return xUnitStrStyle; }
            set { xUnitStrStyle = value; }
        }
        public CStringStyle YUnitStrStyle
        {
            get { return yUnitStrStyle; }
            set { yUnitStrStyle = value; }
        }
        public CStringStyle PicNameStrStyle
        {
            get { return picNameStrStyle; }
            set { picNameStrStyle = value; }
        }
        public CStringStyle CursorStrStyle
        {
            get { return cursorStrStyle; }
            set { cursorStrStyle = value; }
        }
        public CLineStyle CursorLineStyle
        {
            get { return cursorLineStyle; }
            set { cursorLineStyle = value; }
        }
        /// <summary>
        /// Length of each x tick as a fraction of drawRct height; with Height 400 the default .015
        /// gives (int)6 px.
        /// </summary>
        public double XCoordinateLinePercent
        {
            get { return xCoordinateLinePercent; }
            set { xCoordinateLinePercent = value; }
        }
        /// <summary>
        /// Length of each horizontal line as a fraction of drawRct width; the default 1 makes them
        /// span the full width.
        /// </summary>
        public double YCoordinateLinePercent
        {
            get { return yCoordinateLinePercent; }
            set { yCoordinateLinePercent = value; }
        }
        #endregion 属性
        //double
        protected double originalPointXPercent = 0;
        protected double originalPointYPercent = 1;
        protected double xCoordinateUnitPercent = .1;
        protected double yCoordinateUnitPercent = .1;
        //string
        protected string xCoordinateName = "xxx";
        protected string xCoordinateUnitName = "xxx";
        protected string yCoordinateName = "xxx";
        protected string yCoordinateUnitName = "xxx";
        //color
        protected System.Drawing.Color coordinateFontColor = System.Drawing.Color.Black;
        protected System.Drawing.Color coordinateLineColor = System.Drawing.Color.Black;
        protected System.Drawing.Color cursorLineColor = System.Drawing.Color.Red;
        protected System.Drawing.Color cursorFontColor = System.Drawing.Color.Red;

        protected string picName = "xxx";
        protected CDrawPointStyle drawPointStyle = new CDrawPointStyle();

        /// <summary>
        /// Pixel position of the origin, recomputed by every CalBackGround.
        /// </summary>
        protected Point originalPoint = new Point();
        /// <summary>
        /// Vertical segments ordered left to right: the origin line goes in first, left ticks are
        /// pushed to the front and right ticks to the back.
        /// </summary>
        protected LinkedList<CCoordinatePos> xPointCoordinatePos = new LinkedList<CCoordinatePos>();
        /// <summary>
        /// Horizontal segments ordered top to bottom on screen, built the same way around the
        /// origin line.
        /// </summary>
        protected LinkedList<CCoordinatePos> yPointCoordinatePos = new LinkedList<CCoordinatePos>();

        /// <summary>
        /// Each style creates its own Font instance.
        /// </summary>
        protected CStringStyle coordinateStrStyle = new CStringStyle(System.Drawing.Color.Black, new
            System.Drawing.Font(new FontFamily("新宋体"), 8));
        protected CLineStyle coordinateLineStyle = new CLineStyle(System.Drawing.Color.LightSkyBlue,
            System.Drawing.Drawing2D.DashStyle.DashDot, 1f);
        protected CStringStyle xUnitStrStyle = new CStringStyle(System.Drawing.Color.Black, new
            System.Drawing.Font(new FontFamily("新宋体"), 8));
        protected CStringStyle yUnitStrStyle = new CStringStyle(System.Drawing.Color.Black, new
            System.Drawing.Font(new FontFamily("新宋体"), 8));
        protected CStringStyle picNameStrStyle = new CStringStyle(System.Drawing.Color.Black, new
            System.Drawing.Font(new FontFamily("新宋体"), 12));
        protected CStringStyle cursorStrStyle = new CStringStyle(System.Drawing.Color.Black, new
            System.Drawing.Font(new FontFamily("新宋体"), 10));
        protected CLineStyle cursorLineStyle = new CLineStyle(System.Drawing.Color.Red,
            System.Drawing.Drawing2D.DashStyle.Solid, 1f);

        /// <summary>
        /// Numeric format strings; "0.00" means two decimal places.
        /// </summary>
        protected string xCoordinatePrecisionStr = "0.00";
        protected string yCoordinatePrecisionStr = "0.00";
        protected string xCursorPrecisionStr = "0.00";
        protected string yCursorPrecisionStr = "0.00";

        /// <summary>
        /// Public fields that are also exposed through XCoordinateLinePercent and
        /// YCoordinateLinePercent.
        /// </summary>
        public double xCoordinateLinePercent = .015;
        public double yCoordinateLinePercent = 1;
        /// <summary>
        /// Default curve style; the PicLineStyle getter recreates an equal one if this becomes
        /// null.
        /// </summary>
        protected CLineStyle picLineStyle = new CLineStyle(Color.Red, System.Drawing.Drawing2D.DashStyle.Solid, 1f);
        protected System.Drawing.Color cursorBackGroundColor = Color.Transparent;

        /// <summary>
        /// Walks from tmpNode to the end of the list and draws one segment per node. The shared
        /// penForDrawing is reconfigured for every node, so afterwards it keeps the settings of the
        /// last line drawn, and later drawing must set the pen itself.
        /// </summary>
        protected virtual void DrawCoordinateLine(LinkedListNode<CCoordinatePos> tmpNode, System.Drawing.Graphics graphicsObject)
        {
            while (tmpNode != null)
            {
                // CalBackGround always stores null here, so nodes use the shared axis style unless
                // some other code assigns a per-line style.
                if (tmpNode.Value.lineStyle != null)
                {
                    //for drawing special line
                    penForDrawing.Color = tmpNode.Value.lineStyle.Color;
                    penForDrawing.DashStyle = tmpNode.Value.lineStyle.Style;
                    penForDrawing.Width = tmpNode.Value.lineStyle.Width;
                }
                else
                {
                    //将坐标轴上的，共有的领出，坐标轴的风格颜色什么的都是一样的嘛！
                    penForDrawing.Color = coordinateLineStyle.Color;
                    penForDrawing.DashStyle = coordinateLineStyle.Style;
                    penForDrawing.Width = coordinateLineStyle.Width;
                }
                graphicsObject.DrawLine(penForDrawing, tmpNode.Value.start, tmpNode.Value.end);
                tmpNode = tmpNode.Next;
            }
        }

        /// <summary>
        /// Starts as None; AddCursorClicked, AreaScaleClicked and the LeftMousePurpose setter
        /// change it.
        /// </summary>
        protected ELeftMousePurpose leftMousePurpose = ELeftMousePurpose.None;
        protected CDrawPointStyle cursorPointStyle = new CDrawPointStyle();
        /// <summary>
        /// Read through BXLogViewed; no member here sets it to true.
        /// </summary>
        protected bool bIsLogCoordinate = false;

        #region 重要画画步骤的具体实现
        /// <summary>
        /// Rebuilds the origin and both segment lists from drawRct after the base layout step.
        /// </summary>
        public override void CalBackGround()
        {
            base.CalBackGround();
            // Below 3 px in either direction it returns before clearing, so the lists from the
            // previous layout remain.
            if (drawRct.Width < 3 || drawRct.Height < 3)
                return;
            xPointCoordinatePos.Clear();
            yPointCoordinatePos.Clear();
            // Example: Left 10, Width 401 and X percent 0 give X 10; Top 5, Height 300 and Y
            // percent 1 give Y 305.
            originalPoint.X = drawRct.Left + (int)(drawRct.Width * originalPointXPercent);
            originalPoint.Y = drawRct.Top + (int)(drawRct.Height * originalPointYPercent);
            // For Width 401 and 0.1 this gives (int)(400 * 0.1) = 40. If it truncates to 0, the
            // loop conditions on deltaX > 0 skip all ticks instead of looping forever, leaving
            // only the origin line.
            int deltaX = (int)((drawRct.Width - 1) * xCoordinateUnitPercent);
            CCoordinatePos coordinatePosTmp = new CCoordinatePos();
            // The origin's vertical line spans the full height, unlike the short ticks.
            coordinatePosTmp.start = new Point(originalPoint.X, drawRct.Bottom);
            coordinatePosTmp.end = new Point(originalPoint.X, drawRct.Top);
            coordinatePosTmp.distanceToOrigianalPoint = 0;
            coordinatePosTmp.coorStr = "";
            coordinatePosTmp.lineStyle = null;
            xPointCoordinatePos.AddFirst(coordinatePosTmp);
            // With the origin at X 10 and delta 40, the first candidate is -30, which is below
            // Left, so no left ticks are added.
            for (int i = originalPoint.X - deltaX; deltaX > 0 && i >= drawRct.Left; i -= deltaX)
            {
                coordinatePosTmp = new CCoordinatePos();
                coordinatePosTmp.start = new Point(i, drawRct.Bottom);
                // The tick rises from Bottom by xCoordinateLinePercent of the height.
                coordinatePosTmp.end = new Point(i, drawRct.Bottom - (int)(drawRct.Height * xCoordinateLinePercent));
                // This value is negative for ticks left of the origin and positive to the right.
                coordinatePosTmp.distanceToOrigianalPoint = i - originalPoint.X;
                coordinatePosTmp.coorStr = "";
                coordinatePosTmp.lineStyle = null;
                xPointCoordinatePos.AddFirst(coordinatePosTmp);
            }
            // Continuing the example with Right 411, ticks land at 50, 90 and so on up to 410,
            // which is 10 ticks; Right itself is allowed.
            for (int i = originalPoint.X + deltaX; deltaX > 0 && i <= drawRct.Right; i += deltaX)
            {
                coordinatePosTmp = new CCoordinatePos();
                coordinatePosTmp.start = new Point(i, drawRct.Bottom);
                coordinatePosTmp.end = new Point(i, drawRct.Bottom - (int)(drawRct.Height * xCoordinateLinePercent));
                coordinatePosTmp.distanceToOrigianalPoint = i - originalPoint.X;
                coordinatePosTmp.coorStr = "";
                coordinatePosTmp.lineStyle = null;
                xPointCoordinatePos.AddLast(coordinatePosTmp);
            }

            // For Height 300 and 0.1 this gives (int)(299 * 0.1) = 29.
            int deltaY = (int)((drawRct.Height - 1) * yCoordinateUnitPercent);
            coordinatePosTmp = new CCoordinatePos();
            // The origin's horizontal line always spans the full width.
            coordinatePosTmp.start = new Point(drawRct.Left, originalPoint.Y);
            coordinatePosTmp.end = new Point(drawRct.Right, originalPoint.Y);
            coordinatePosTmp.distanceToOrigianalPoint = 0;
            coordinatePosTmp.coorStr = "";
            coordinatePosTmp.lineStyle = null;
            yPointCoordinatePos.AddFirst(coordinatePosTmp);
            // Moves up the screen, so the distances are negative. With the origin at 305 and Top
            // 5, lines fall at 276, 247 and so on down to 15, which is 10 lines, each added at the
            // front.
            for (int i = originalPoint.Y - deltaY; deltaY > 0 && i >= drawRct.Top; i -= deltaY)
            {
                coordinatePosTmp = new CCoordinatePos();
                coordinatePosTmp.start = new Point(drawRct.Left, i);
                // With the default yCoordinateLinePercent of 1, each line spans the whole width
                // and forms a grid line, not a tick.
                coordinatePosTmp.end = new Point(drawRct.Left + (int)(drawRct.Width * yCoordinateLinePercent), i);
                coordinatePosTmp.distanceToOrigianalPoint = i - originalPoint.Y;
                coordinatePosTmp.coorStr = "";
                coordinatePosTmp.lineStyle = null;
                yPointCoordinatePos.AddFirst(coordinatePosTmp);
            }
            // With the origin on Bottom, the first candidate (334 in the example) already exceeds
            // Bottom, so nothing is added below.
            for (int i = originalPoint.Y + deltaY; deltaY > 0 && i <= drawRct.Bottom; i += deltaY)
            {
                coordinatePosTmp = new CCoordinatePos();
                coordinatePosTmp.start = new Point(drawRct.Left, i);
                coordinatePosTmp.end = new Point(drawRct.Left + (int)(drawRct.Width * yCoordinateLinePercent), i);
                coordinatePosTmp.distanceToOrigianalPoint = i - originalPoint.Y;
                coordinatePosTmp.coorStr = "";
                coordinatePosTmp.lineStyle = null;
                yPointCoordinatePos.AddLast(coordinatePosTmp);
            }

        }
        /// <summary>
        /// Base content is drawn first, then the vertical lines, then the horizontal ones, so
        /// horizontal lines paint over vertical ones where they cross.
        /// </summary>
        protected override void DrawBackGroundContent(System.Drawing.Graphics graphicsObject)
        {
            base.DrawBackGroundContent(graphicsObject);
            DrawCoordinateLine(xPointCoordinatePos.First, graphicsObject);
            DrawCoordinateLine(yPointCoordinatePos.First, graphicsObject);
        }
        #endregion

        private void C2DPicviewer_Load(object sender, System.EventArgs e)
        {

        }
        /// <summary>
        /// Format strings for axis and cursor values. The Y and cursor variants declare
        /// DefaultValue("0.00") for the designer; this one does not.
        /// </summary>
        public virtual string XCoordinatePrecisionStr
        {
            get { return xCoordinatePrecisionStr; }
            set { xCoordinatePrecisionStr = value; }
        }
        [System.ComponentModel.DefaultValue("0.00")]
        public virtual string YCoordinatePrecisionStr
        {
            get { return yCoordinatePrecisionStr; }
            set { yCoordinatePrecisionStr = value; }
        }
        [System.ComponentModel.DefaultValue("0.00")]
        public virtual string XCursorPrecisionStr
        {
            get { return xCursorPrecisionStr; }
            set { xCursorPrecisionStr = value; }
        }
        [System.ComponentModel.DefaultValue("0.00")]
        public virtual string YCursorPrecisionStr
        {
            get { return yCursorPrecisionStr; }
            set { yCursorPrecisionStr = value; }
        }
        /// <summary>
        /// The getter never returns null: it recreates the default red solid 1 px style when the
        /// field was cleared.
        /// </summary>
        public virtual CLineStyle PicLineStyle
        {
            get
            {
                if (picLineStyle == null)
                    picLineStyle = new CLineStyle(Color.Red, System.Drawing.Drawing2D.DashStyle.Solid, 1f);
                return picLineStyle;
            }
            set { picLineStyle = value; }
        }
        public virtual Color CursorBackGroundColor
        {
            get { return cursorBackGroundColor; }
            set { cursorBackGroundColor = value; }
        }
        #region 功能函数
        public virtual void MakeYBigger() { }
        public virtual void MakeYSmaller() { } //缩小pic

        /// <summary>
        /// Switches the left mouse button to cursor mode; the mode stays until another call or the
        /// LeftMousePurpose setter changes it.
        /// </summary>
        public virtual void AddCursorClicked()
        {
            leftMousePurpose = ELeftMousePurpose.CursorValue;
        }//添加游标，左键游标有效.
        /// <summary>
        /// Empty virtual hooks for subclasses.
        /// </summary>
        public virtual void BeiPinClicked() { }
        public virtual void XiHuaClicked() { }

        /// <summary>
        /// Switches the left mouse button to area-scale mode.
        /// </summary>
        public virtual void AreaScaleClicked()
        {
            leftMousePurpose = ELeftMousePurpose.AreaScale;
        }//区域放大，左键画方案起作用.
        public virtual void ZBiggerClicked() { }
        public virtual void ZSmallerClicked() { }
        /// <summary>
        /// All four comparisons are inclusive, so a point exactly on Right or Bottom, one past the
        /// last pixel of a Rectangle, also counts as inside.
        /// </summary>
        protected virtual bool drawRctContaints(Point pt)
        {
            if (drawRct.Left <= pt.X && drawRct.Right >= pt.X && drawRct.Top <= pt.Y && drawRct.Bottom >= pt.Y)
                return true;
            else
                return false;
        }

        public CDrawPointStyle CursorPointStyle
        {
            get { return cursorPointStyle; }
            set { cursorPointStyle = value; }
        }
        #endregion

        /// <summary>
        /// Empty virtual hook for subclasses.
        /// </summary>
        public virtual void XLogViewClicked()
        {
        }
        public ELeftMousePurpose LeftMousePurpose
        {
            get { return leftMousePurpose; }
            set { leftMousePurpose = value; }
        }

        /// <summary>
        /// The setter discards the assigned value, so only code that writes bIsLogCoordinate
        /// directly changes what the getter returns.
        /// </summary>
        public bool BXLogViewed
        {
            get { return bIsLogCoordinate; }
            set { }
        }
    }
}
