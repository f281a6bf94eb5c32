using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace pictureView
{
    /// <summary>
    /// Oblique 3D frame for waterfall charts. The X axis runs right along the bottom of drawRct,
    /// the Y axis up from the same origin, and the Z axis slants up and to the right from the end
    /// of the X axis at originalPtAngle degrees. The first entry of each tick list sits at the
    /// origin end and the last at the far end, which is what the subclasses scale against.
    /// </summary>
    public class C3DPicViewer : C2DPicviewer
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Z ticks in order from zMin (on the bottom edge) to zMax (highest on screen). Each line
        /// runs from the Z axis back along the floor to the left edge.
        /// </summary>
        protected LinkedList<CCoordinatePos> zPointCoordinatePos = new LinkedList<CCoordinatePos>();
        /// <summary>
        /// Slant of the Z axis in degrees; the horizontal shift of a depth d (in screen pixels) is
        /// d / tan(originalPtAngle).
        /// </summary>
        protected double originalPtAngle = 45;
        /// <summary>
        /// Fraction of the drawRct height taken by the Z axis; the Y axis gets the rest.
        /// </summary>
        protected double zCoordinateLengthPercent = .5;
        protected double zCoordinateUnitPercent = .2;

        protected string zCoordinateName = "xxx";
        protected string zCoordinateUnitName = "xxx";
        protected string zCoordinatePrecisionStr = "0";
        protected string zCursorPrecisionStr = "0";
        protected CStringStyle zUnitStrStyle = new CStringStyle(System.Drawing.Color.Black, new
            System.Drawing.Font(new FontFamily("新宋体"), 8));

        /// <summary>
        /// Set by the first left click in AreaScale mode and cleared by the second click (or a
        /// right click). While it is set, moving the mouse draws the rubber band rctSelected from
        /// leftMouseClickPos to the mouse.
        /// </summary>
        protected bool bLeftMouseClicked = false;
        protected Point leftMouseClickPos = new Point();
        protected Rectangle rctSelected = new Rectangle();

        public C3DPicViewer()
        {
            InitializeComponent();
            // Room right of drawRct for the Z tick labels and the Z axis title, which the
            // subclasses draw beside the slanted axis.
            rightReminderOfDrawPart = 60;
            // The Y axis gets only part of the height, so it has half as many ticks.
            yCoordinateUnitPercent = .2;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // C3DPicViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DrawPartColor = System.Drawing.Color.White;
            this.Name = "C3DPicViewer";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormKeyDown);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.C3DPicViewer_MouseClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.C3DPicViewer_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.C3DPicViewer_MouseMove);
            this.ResumeLayout(false);
        }
        #endregion

        #region 坐标
        /// <summary>
        /// Rebuilds the three tick lists for the oblique frame. Example: drawRct 471 x 248 at 45
        /// degrees gives a Z axis 124 px high and 124 px wide, an X axis up to 347 px long and a Y
        /// axis up to 124 px high.
        /// </summary>
        public override void CalBackGround()
        {
            base.CalBackGround();
            if (drawRct.Width < 3 || drawRct.Height < 3)
                return;
            xPointCoordinatePos.Clear();
            yPointCoordinatePos.Clear();
            zPointCoordinatePos.Clear();

            double cot = 1 / Math.Tan(originalPtAngle / 180 * Math.PI);
            int zHeight = (int)(drawRct.Height * zCoordinateLengthPercent);
            int zWidth = (int)(zHeight * cot);
            int xLength = drawRct.Width - zWidth;
            int yLength = drawRct.Height - zHeight;
            originalPoint = new Point(drawRct.Left, drawRct.Bottom);

            // X ticks along the bottom edge; each line runs back along the floor parallel to Z.
            int deltaX = (int)(xLength * xCoordinateUnitPercent);
            for (int i = 0; deltaX > 0 && i <= xLength; i += deltaX)
            {
                CCoordinatePos pos = new CCoordinatePos();
                pos.start = new Point(drawRct.Left + i, drawRct.Bottom);
                pos.end = new Point(drawRct.Left + i + zWidth, drawRct.Bottom - zHeight);
                pos.distanceToOrigianalPoint = i;
                pos.coorStr = "";
                xPointCoordinatePos.AddLast(pos);
            }
            if (xPointCoordinatePos.Count == 0)
                return;
            int xEnd = xPointCoordinatePos.Last.Value.start.X;

            // Y ticks up the left edge; each line runs back along the left wall.
            int deltaY = (int)(yLength * yCoordinateUnitPercent);
            for (int i = 0; deltaY > 0 && i <= yLength; i += deltaY)
            {
                CCoordinatePos pos = new CCoordinatePos();
                pos.start = new Point(drawRct.Left, drawRct.Bottom - i);
                pos.end = new Point(drawRct.Left + zWidth, drawRct.Bottom - i - zHeight);
                pos.distanceToOrigianalPoint = -i;
                pos.coorStr = "";
                yPointCoordinatePos.AddLast(pos);
            }

            // Z ticks up the slanted axis from the end of the X axis; each line runs left across
            // the floor at that depth.
            int deltaZ = (int)(zHeight * zCoordinateUnitPercent);
            for (int i = 0; deltaZ > 0 && i <= zHeight; i += deltaZ)
            {
                int shift = (int)(i * cot);
                CCoordinatePos pos = new CCoordinatePos();
                pos.start = new Point(xEnd + shift, drawRct.Bottom - i);
                pos.end = new Point(drawRct.Left + shift, drawRct.Bottom - i);
                pos.distanceToOrigianalPoint = -i;
                pos.coorStr = "";
                zPointCoordinatePos.AddLast(pos);
            }
        }

        /// <summary>
        /// The grid of the floor and the left wall, then the solid X, Y and Z axes on top.
        /// </summary>
        protected override void DrawBackGroundContent(Graphics graphicsObject)
        {
            base.DrawBackGroundContent(graphicsObject);
            DrawCoordinateLine(zPointCoordinatePos.First, graphicsObject);
            if (xPointCoordinatePos.Count == 0 || yPointCoordinatePos.Count == 0 || zPointCoordinatePos.Count == 0)
                return;
            penForDrawing.Color = coordinateLineStyle.Color;
            penForDrawing.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            penForDrawing.Width = 1;
            graphicsObject.DrawLine(penForDrawing, xPointCoordinatePos.First.Value.start, xPointCoordinatePos.Last.Value.start);
            graphicsObject.DrawLine(penForDrawing, yPointCoordinatePos.First.Value.start, yPointCoordinatePos.Last.Value.start);
            graphicsObject.DrawLine(penForDrawing, zPointCoordinatePos.First.Value.start, zPointCoordinatePos.Last.Value.start);
        }

        /// <summary>
        /// True when the point lies on the floor (the X-Z parallelogram), edges included.
        /// </summary>
        protected virtual bool ContainsInXZ(Point pt)
        {
            if (xPointCoordinatePos.Count == 0 || zPointCoordinatePos.Count == 0)
                return false;
            int bottom = zPointCoordinatePos.First.Value.start.Y;
            int top = zPointCoordinatePos.Last.Value.start.Y;
            if (pt.Y > bottom || pt.Y < top)
                return false;
            int shift = (int)((bottom - pt.Y) / Math.Tan(originalPtAngle / 180 * Math.PI));
            return pt.X >= xPointCoordinatePos.First.Value.start.X + shift &&
                pt.X <= xPointCoordinatePos.Last.Value.start.X + shift;
        }
        #endregion

        #region 鼠标 键盘
        protected virtual void AddCursor_LeftMouseDown(object sender, MouseEventArgs e)
        {
        }

        protected virtual void AreaScale_LeftMouseDown(object sender, MouseEventArgs e)
        {
            leftMouseClickPos = e.Location;
            rctSelected = new Rectangle(e.Location, new Size());
        }

        /// <summary>
        /// Draws the rubber band on a copy of frImage, so each move starts from the clean frame.
        /// </summary>
        protected virtual void AreaScale_LeftMouseMove(object sender, MouseEventArgs e)
        {
            if (bLeftMouseClicked)
            {
                rctSelected = Rectangle.FromLTRB(Math.Min(e.X, leftMouseClickPos.X), Math.Min(e.Y, leftMouseClickPos.Y),
                    Math.Max(e.X, leftMouseClickPos.X), Math.Max(e.Y, leftMouseClickPos.Y));
                if (rctSelected.Width != 0 && rctSelected.Height != 0)
                {
                    Image img = (Image)frImage.Clone();
                    Graphics g = Graphics.FromImage(img);
                    penForDrawing.Color = cursorLineStyle.Color;
                    penForDrawing.DashStyle = cursorLineStyle.Style;
                    penForDrawing.Width = cursorLineStyle.Width;
                    g.DrawRectangle(penForDrawing, rctSelected);
                    g.Dispose();
                    ShowBoxImage(img);
                }
            }
        }

        /// <summary>
        /// Called on the second click with bLeftMouseClicked still set and rctSelected ending at
        /// that click.
        /// </summary>
        protected virtual void AreaScale_LeftMouseUp(object sender, MouseEventArgs e)
        {
        }

        protected virtual void RightMouseDown(object sender, MouseEventArgs e)
        {
            // A right click drops a half-made area selection.
            bLeftMouseClicked = false;
            DrawPic();
        }

        protected virtual void FormKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Arrow keys move the cursor, so they must reach KeyDown instead of moving the focus.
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

        private void C3DPicViewer_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (leftMousePurpose == ELeftMousePurpose.CursorValue)
                        AddCursor_LeftMouseDown(sender, e);
                }
                else if (e.Button == MouseButtons.Right)
                {
                    RightMouseDown(sender, e);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// In AreaScale mode the first left click anchors the box and the second applies it.
        /// </summary>
        private void C3DPicViewer_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left && leftMousePurpose == ELeftMousePurpose.AreaScale)
                {
                    if (bLeftMouseClicked)
                    {
                        rctSelected = Rectangle.FromLTRB(Math.Min(e.X, leftMouseClickPos.X), Math.Min(e.Y, leftMouseClickPos.Y),
                            Math.Max(e.X, leftMouseClickPos.X), Math.Max(e.Y, leftMouseClickPos.Y));
                        AreaScale_LeftMouseUp(sender, e);
                        bLeftMouseClicked = false;
                    }
                    else
                    {
                        AreaScale_LeftMouseDown(sender, e);
                        bLeftMouseClicked = true;
                    }
                }
            }
            catch (Exception)
            { }
        }

        private void C3DPicViewer_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.None && leftMousePurpose == ELeftMousePurpose.AreaScale)
                    AreaScale_LeftMouseMove(sender, e);
            }
            catch (Exception)
            { }
        }
        #endregion
    }
}
