/*
 * Draws a control whose client area is split into four quadrants at fractional division points,
 * with an inset drawing rectangle placed in one chosen quadrant, and renders it in two image
 * layers. On each resize it creates a new background bitmap, then computes the layout
 * (CalBackGround), paints the background with an optional gradient and border and then the part
 * colors (DrawBackGround), lets a subclass compute coordinates (CalPoint), and finally clones the
 * background into a frame that DrawContent paints on (DrawPic). The frame is shown by assigning
 * FrImage, which stores it as drawImage and runs the Paint handler at once through CreateGraphics;
 * ordinary Paint events draw that same image. Subclasses override the virtual hooks and share the
 * layout rectangles, images and brush through protected fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using System.Drawing.Drawing2D;

namespace pictureView
{
    public partial class CPicViewerBackGround : UserControl
    {
        #region 数据成员需要重载
        #region 界面要素常量
        protected GraphicsState bgGraphicState;
        protected GraphicsState frGraphicState;
        #endregion
        #endregion
        #region 数据成员
        #region 界面要素常量
        /// <summary>
        /// Fractions of the client width and height at which CalBackGround splits the quadrants;
        /// the default 1,1 hands the whole client area to the top-left quadrant.
        /// </summary>
        protected double divisionPointXPercent = 1;
        protected double divisionPointYPercent = 1;
        /// <summary>
        /// Chooses the quadrant that receives drawRct and the quadrant background fill.
        /// </summary>
        protected EDrawOnWhichPart drawOnWhichPart = EDrawOnWhichPart.TopLeft;

        /// <summary>
        /// Pixel insets of drawRct inside the chosen quadrant. X and Y truncate each value on its
        /// own, but the width and height truncate the sum, so margins of 10.6 and 10.6 shift X by
        /// 10 and shrink the width by 21.
        /// </summary>
        protected double topReminderOfDrawPart = 20;
        protected double leftReminderOfDrawPart = 40;
        protected double rightReminderOfDrawPart = 10;
        protected double bottomReminderOfDrawPart = 40;

        /// <summary>
        /// Fill colors for drawRct and for the whole chosen quadrant; a value equal to
        /// Color.Transparent skips that fill in DrawBackGroudColor.
        /// </summary>
        protected Color drawPartColor = Color.WhiteSmoke;
        protected Color drawPartBackColor = Color.White;
        protected bool bVisualMsg = false;

        protected EDrawOnWhichPart msgAtWhichPart = EDrawOnWhichPart.TopRight;
        protected string msgStr = "";

        /// <summary>
        /// Quadrant rectangles and the inset drawing area, all recomputed by CalBackGround from the
        /// current client size.
        /// </summary>
        protected Rectangle leftTopRct = new Rectangle();
        protected Rectangle leftBottomRct = new Rectangle();
        protected Rectangle rightTopRct = new Rectangle();
        protected Rectangle rightBottomRct = new Rectangle();
        protected Rectangle drawRct = new Rectangle();
        protected Rectangle drawRctInflate = new Rectangle();

        /// <summary>
        /// bgImage is the background layer, frImage the latest frame cloned from it, and drawImage
        /// whatever the Paint handler currently draws.
        /// </summary>
        protected Image bgImage = null;
        protected Image frImage = null;
        protected Image drawImage = null;

        /// <summary>
        /// Shared brush: DrawBackGroudColor switches its color for each fill and puts the earlier
        /// color back afterwards, so other drawing code keeps the color it set.
        /// </summary>
        protected SolidBrush sbrForDrawing = new SolidBrush(Color.LightSkyBlue);
        protected Pen penForDrawing = new Pen(Color.Black, 1);

        protected int picNameVerticalDistance = 0;
        protected int picNameHorizontalDistance = 0;
        protected bool bViewCursor = false;
        
        /// <summary>
        /// Border and gradient settings read by DrawBackGround; they only take effect while
        /// openLinearGradient is true and BackColor is not transparent, and radius 0 means square
        /// corners.
        /// </summary>
        protected Color borderColor= Color.Transparent;
        protected int borderWidth = 1;
        protected bool openLinearGradient = false;
        protected Color fromColor = SystemColors.Control;
        protected Color toColor = SystemColors.ControlLightLight;
        protected LinearGradientMode linearGradientMode = LinearGradientMode.Vertical;
        protected int radius=0;
        #endregion

        #region 子控件
        #endregion
        #endregion
        #region 代理
        /// <summary>
        /// Signature used to queue BroadcastMsgRoute through BeginInvoke.
        /// </summary>
        private delegate void delInvokeDelay(Control ctrl, Control parent);
        #endregion
        #region 构造函数
        public CPicViewerBackGround()
        {
            InitializeComponent();


            // InitializeComponent has already set the 571x308 design size, so a client-sized ARGB
            // bitmap is the usual result; the 400x800 bitmap covers a zero-sized client area.
            // Nothing is painted into it here; CPicViewerBackGround_SizeChanged does that.
            if (bgImage == null && ClientRectangle.Height > 0 && ClientRectangle.Width > 0)
                bgImage = new Bitmap(ClientRectangle.Width, ClientRectangle.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            else
                bgImage = new Bitmap(400, 800);
        }
        #endregion
        #region 属性
        /// <summary>
        /// divisionPointXPercent：属性
        /// </summary>
        public double DivisionPointXPercent
        {
            get { return divisionPointXPercent; }
            // Setting a division fraction does not recompute the layout; the new value takes
            // effect at the next CalBackGround call, such as on a resize.
            set { divisionPointXPercent = value; }
        }
        /// <summary>
        /// divisionPointYPercent：属性
        /// </summary>
        public double DivisionPointYPercent
        {
            get { return divisionPointYPercent; }
            set { divisionPointYPercent = value; }
        }
        /// <summary>
        /// drawOnWhichPart：属性
        /// </summary>
        public EDrawOnWhichPart DrawOnWhichPart
        {
            get { return drawOnWhichPart; }
            set { drawOnWhichPart = value; }
        }
        /// <summary>
        /// topReminderOfDrawPart：属性
        /// </summary>
        public double TopReminderOfDrawPart
        {
            get { return topReminderOfDrawPart; }
            set { topReminderOfDrawPart = value; }
        }
        /// <summary>
        /// leftReminderOfDrawPart：属性
        /// </summary>
        public double LeftReminderOfDrawPart
        {
            get { return leftReminderOfDrawPart; }
            set { leftReminderOfDrawPart = value; }
        }
        /// <summary>
        /// rightReminderOfDrawPart：属性
        /// </summary>
        public double RightReminderOfDrawPart
        {
            get { return rightReminderOfDrawPart; }
            set { rightReminderOfDrawPart = value; }
        }
        /// <summary>
        /// bottomReminderOfDrawPart：属性
        /// </summary>
        public double BottomReminderOfDrawPart
        {
            get { return bottomReminderOfDrawPart; }
            set { bottomReminderOfDrawPart = value; }
        }
        /// <summary>
        /// drawPartColor：属性
        /// </summary>
        public Color DrawPartColor
        {
            get { return drawPartColor; }
            set { drawPartColor = value; }
        }
        /// <summary>
        /// drawPartBackColor：属性
        /// </summary>
        public Color DrawPartBackColor
        {
            get { return drawPartBackColor; }
            set { drawPartBackColor = value; }
        }
        /// <summary>
        /// bVisualMsg：属性
        /// </summary>
        public bool BVisualMsg
        {
            get { return bVisualMsg; }
            set { bVisualMsg = value; }
        }
        /// <summary>
        /// msgAtWhichPart：属性
        /// </summary>
        public EDrawOnWhichPart MsgAtWhichPart
        {
            get { return msgAtWhichPart; }
            set { msgAtWhichPart = value; }
        }
        /// <summary>
        /// msgStr：属性
        /// </summary>
        public string MsgStr
        {
            get { return msgStr; }
            set { msgStr = value; }
        }
        #endregion
        #region 接口实现
        public int PicNameVerticalDistance
        {
            get { return picNameVerticalDistance; }
            set { picNameVerticalDistance = value; }
        }

        public int PicNameHorizontalDistance
        {
            get { return picNameHorizontalDistance; }
            set { picNameHorizontalDistance = value; }
        }

        public bool BViewCursor
        {
            get { return bViewCursor; }
            set { bViewCursor = value; }
        }
        #endregion
        #region 成员方法
        #region 计算内部坐标
        /// <summary>
        /// Empty hook called on each resize after the background is drawn and before DrawPic, so a
        /// subclass can derive coordinates from the fresh drawRct before any content is painted.
        /// </summary>
        public virtual void CalPoint()
        {
        }//end CalPoint
        #endregion

        #region 内容绘制
        /// <summary>
        /// Makes each frame by cloning the background, so bgImage stays untouched and repeated
        /// calls all start from the same background.
        /// </summary>
        public virtual void DrawPic()
        {
            if (bgImage == null)
                return;

            frImage = (Image)bgImage.Clone();

            Graphics graphicsObject;
            graphicsObject = Graphics.FromImage(frImage);

            DrawContent(graphicsObject);

            // The Graphics is released before the frame is handed to FrImage, so every drawing
            // call on it has finished by the time it is shown.
            graphicsObject.Dispose();

            FrImage = frImage;
        }

        /// <summary>
        /// Empty hook: subclasses paint their picture here onto the Graphics of the cloned frame.
        /// </summary>
        protected virtual void DrawContent(Graphics graphicsObject)
        {
        }//end DrawContent

        /// <summary>
        /// Write-only. A non-null image becomes drawImage and is painted at once by calling the
        /// Paint handler directly with a Graphics from CreateGraphics, without waiting for a paint
        /// message. A null value leaves the current image in place, and any exception is swallowed.
        /// </summary>
        protected virtual Image FrImage
        {
            set
            {
                try
                {
                    if (value != null)
                    {
                        drawImage = value;
                        Graphics g = CreateGraphics();
                        CPicViewerBackGround_Paint(new object(), new PaintEventArgs(g, this.ClientRectangle));
                        g.Dispose();
                    }
                }
                catch (Exception e)
                {
                }//end try
            }//end set
        }//end  FrImage

        private Image boxImage = null;
        /// <summary>
        /// Shows a copy of the frame with the zoom box drawn on it, and releases the copy shown before it (never the
        /// frame itself), so each mouse move of an area zoom leaves no image behind.
        /// </summary>
        protected void ShowBoxImage(Image img)
        {
            FrImage = img;
            // The new image is already stored as drawImage before the earlier one is disposed, so
            // the Paint handler never reaches an image that has been disposed.
            if (boxImage != null && boxImage != frImage)
                boxImage.Dispose();
            boxImage = img;
        }
        #endregion

        #region 窗体事件处理
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
        }//end OnGotFocus

        /// <summary>
        /// Rebuilds both layers whenever the size changes. The order matters: the quadrants must
        /// exist before DrawBackGround fills them, and the background must be finished before
        /// DrawPic clones it. A zero width or height skips everything and keeps the previous
        /// images. Exceptions anywhere in the chain are swallowed, leaving whatever was drawn up to
        /// that point.
        /// </summary>
        private void CPicViewerBackGround_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                if (ClientRectangle.Width > 0 && ClientRectangle.Height > 0)
                {
                    // A new, fully transparent bitmap of the client size replaces the old
                    // background, so layout and background start from scratch.
                    bgImage = new Bitmap(ClientRectangle.Width, ClientRectangle.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                    CalBackGround();
                    DrawBackGround();
                    CalPoint();
                    DrawPic();

                }
            }
            catch (Exception exp)
            {
            }

        }//end CPicViewerBackGround_SizeChanged
        protected override void OnPaint(PaintEventArgs e) 
        {
           
            base.OnPaint(e);
        }//end OnPaint

        #endregion
        #region 绘制相关
        /// <summary>
        /// Splits the client area into four quadrants at the division fractions, then places
        /// drawRct inside the quadrant chosen by drawOnWhichPart, inset by the four margins.
        /// </summary>
        public virtual void CalBackGround()
        {
            int height = ClientRectangle.Height;
            int width = ClientRectangle.Width;


            // Each of the four corner cases hands the whole client area to a single quadrant and
            // makes the other three all-zero rectangles at the origin.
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
                rightBottomRct.Width = width;
                rightBottomRct.Height = height;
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
                rightTopRct.Width = width;
                rightTopRct.Height = height;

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
                leftBottomRct.Width = width;
                leftBottomRct.Height = height;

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
                leftTopRct.Width = width;
                leftTopRct.Height = height;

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
                // Example: a width of 571 at 0.5 gives divisionPointX 285 after truncation, so the
                // left quadrants are 285 wide and the right ones 286; the two widths always add up
                // to the client width.
                int divisionPointX = (int)(width * divisionPointXPercent);
                int divisionPointY = (int)(height * divisionPointYPercent);
                leftTopRct.X = 0;
                leftTopRct.Y = 0;
                leftTopRct.Width = divisionPointX;
                leftTopRct.Height = divisionPointY;

                leftBottomRct.X = 0;
                leftBottomRct.Y = divisionPointY;
                leftBottomRct.Width = divisionPointX;
                leftBottomRct.Height = height - divisionPointY;

                rightTopRct.X = divisionPointX;
                rightTopRct.Y = 0;
                rightTopRct.Width = width - divisionPointX;
                rightTopRct.Height = divisionPointY;

                rightBottomRct.X = divisionPointX;
                rightBottomRct.Y = divisionPointY;
                rightBottomRct.Width = width - divisionPointX;
                rightBottomRct.Height = height - divisionPointY;
            }

            // With the defaults (the whole 571x308 client area in the top-left quadrant, margins
            // left 40, top 20, right 10, bottom 40), drawRct becomes (40, 20, 521, 248). If
            // drawOnWhichPart names a zero-size quadrant, or the quadrant is smaller than its
            // margins, the width or height comes out negative.
            switch (drawOnWhichPart)
            {
                case EDrawOnWhichPart.TopLeft:
                    {
                        drawRct.X = leftTopRct.Left + (int)leftReminderOfDrawPart;
                        drawRct.Y = leftTopRct.Top + (int)topReminderOfDrawPart;
                        drawRct.Width = leftTopRct.Width - (int)(leftReminderOfDrawPart + rightReminderOfDrawPart);
                        drawRct.Height = leftTopRct.Height - (int)(topReminderOfDrawPart + bottomReminderOfDrawPart);
                    } break;
                case EDrawOnWhichPart.TopRight:
                    {
                        drawRct.X = rightTopRct.Left + (int)leftReminderOfDrawPart;
                        drawRct.Y = rightTopRct.Top + (int)topReminderOfDrawPart;
                        drawRct.Width = rightTopRct.Width - (int)(leftReminderOfDrawPart + rightReminderOfDrawPart);
                        drawRct.Height = rightTopRct.Height - (int)(topReminderOfDrawPart + bottomReminderOfDrawPart);
                    } break;
                case EDrawOnWhichPart.BottomLeft:
                    {
                        drawRct.X = leftBottomRct.Left + (int)leftReminderOfDrawPart;
                        drawRct.Y = leftBottomRct.Top + (int)topReminderOfDrawPart;
                        drawRct.Width = leftBottomRct.Width - (int)(leftReminderOfDrawPart + rightReminderOfDrawPart);
                        drawRct.Height = leftBottomRct.Height - (int)(topReminderOfDrawPart + bottomReminderOfDrawPart);
                    } break;
                case EDrawOnWhichPart.BottomRight:
                    {
                        drawRct.X = rightBottomRct.Left + (int)leftReminderOfDrawPart;
                        drawRct.Y = rightBottomRct.Top + (int)topReminderOfDrawPart;
                        drawRct.Width = rightBottomRct.Width - (int)(leftReminderOfDrawPart + rightReminderOfDrawPart);
                        drawRct.Height = rightBottomRct.Height - (int)(topReminderOfDrawPart + bottomReminderOfDrawPart);
                    } break;

            }
            // Rectangle is a struct, so this is an independent copy and Inflate grows only
            // drawRctInflate: (40, 20, 521, 248) becomes (35, 15, 531, 258).
            drawRctInflate = drawRct;
            drawRctInflate.Inflate(5, 5);
        }

        /// <summary>
        /// Makes the parent repaint immediately, so a control with a transparent BackColor shows
        /// the parent's current pixels; exceptions are swallowed.
        /// </summary>
        private void BroadcastMsgRoute(Control ctrl, Control parent)
        {
            try
            {
                parent.Invalidate();
                parent.Update();
                parent.Refresh();
            }
            catch (Exception e)
            {
            }
            
        }//end BroadcastMsgRoute
        /// <summary>
        /// Paints the background layer into bgImage. With a transparent BackColor it asks the
        /// parent to repaint and starts from a blank bitmap; otherwise it draws over the existing
        /// bitmap, first the optional gradient and border, then DrawBackGroundContent.
        /// </summary>
        public virtual void DrawBackGround()
        {
            if (bgImage == null)
                return;
            if (BackColor == Color.Transparent)
            {
                if (Parent != null)
                {
                    // BeginInvoke queues the parent refresh on the UI thread, so it runs after the
                    // current handler returns instead of in the middle of this drawing.
                    delInvokeDelay delInvoke = new delInvokeDelay(BroadcastMsgRoute);
                    BeginInvoke(delInvoke, new object[] { this, Parent });
                }
                // Replaced by an empty bitmap of the same size, so nothing from an earlier
                // background shows through.
                bgImage = new Bitmap(bgImage.Width, bgImage.Height,System.Drawing.Imaging.PixelFormat.Format32bppArgb);    
            }

            Graphics graphicsObject;
            graphicsObject = Graphics.FromImage(bgImage);

            // For an opaque BackColor the bitmap is not cleared first, so repeated calls, such as
            // those from the BorderColor setter, paint over the previous result.
            if (BackColor != Color.Transparent)
            {
                //绘制背景
                if (openLinearGradient )
                {
                    Pen pen = new Pen(borderColor, borderWidth);
                    Rectangle rect = new Rectangle(
                        this.ClientRectangle.Left,
                        this.ClientRectangle.Top,
                        this.ClientRectangle.Width, this.ClientRectangle.Height);
                    // Deflated by borderWidth on every side: with borderWidth 2 on a 571x308
                    // client area, rect becomes (2, 2, 567, 304).
                    rect.Inflate(- borderWidth, - borderWidth);

                    if (openLinearGradient)
                    {
                        RoundRectOperator.LinearGradientRoundRect(
                            graphicsObject, FromColor, ToColor, LinearGradientMode, rect, radius);
                    }
                    // A nonzero radius strokes the rounded path built by RoundRectOperator; radius
                    // 0 strokes a plain rectangle.
                    if (radius != 0)
                    {
                        GraphicsPath path = RoundRectOperator.CreateRoundRectPath(rect, radius);
                        graphicsObject.DrawPath(pen, path);
                    }
                    else
                        graphicsObject.DrawRectangle(pen, rect);
                }//end if 

            }//end if

            // Runs for both transparent and opaque backgrounds, after the gradient and border, so
            // the part fills are painted on top of them.
            DrawBackGroundContent(graphicsObject);
            graphicsObject.Dispose();
        }//end DrawBackGroud

        /// <summary>
        /// Fills the chosen quadrant with drawPartBackColor and then drawRct with drawPartColor, so
        /// the drawing area lies on top of the quadrant fill.
        /// </summary>
        protected virtual void DrawBackGroudColor(Graphics graphicsObject)
        {
            Color colorOriginal = sbrForDrawing.Color;

            // The test is Color equality, which also compares the color name, so a zero-alpha
            // color built with FromArgb still goes through the fill and simply leaves nothing
            // visible.
            if (DrawPartBackColor != Color.Transparent)
            {
                sbrForDrawing.Color = drawPartBackColor;
                switch (drawOnWhichPart)
                {
                    case EDrawOnWhichPart.TopLeft:
                        {
                            graphicsObject.FillRectangle(sbrForDrawing,
                                leftTopRct.X, leftTopRct.Y, leftTopRct.Width, leftTopRct.Height);
                        } break;
                    case EDrawOnWhichPart.TopRight:
                        {
                            graphicsObject.FillRectangle(sbrForDrawing,
                                rightTopRct.X, rightTopRct.Y, rightTopRct.Width, rightTopRct.Height);
                        } break;
                    case EDrawOnWhichPart.BottomLeft:
                        {
                            graphicsObject.FillRectangle(sbrForDrawing,
                                leftBottomRct.X, leftBottomRct.Y, leftBottomRct.Width, leftBottomRct.Height);
                        } break;
                    case EDrawOnWhichPart.BottomRight:
                        {
                            graphicsObject.FillRectangle(sbrForDrawing,
                                rightBottomRct.X, rightBottomRct.Y, rightBottomRct.Width, rightBottomRct.Height);
                        } break;
                }

            }

            if (DrawPartColor != Color.Transparent)
            {
                sbrForDrawing.Color = drawPartColor;
                graphicsObject.FillRectangle(sbrForDrawing,
                    drawRct.X, drawRct.Y, drawRct.Width, drawRct.Height);
            }//end if

            sbrForDrawing.Color = colorOriginal;
        }//end DrawBackGroudColor

        /// <summary>
        /// The default background content is only the part colors; an override that wants to keep
        /// them calls this base method.
        /// </summary>
        protected virtual void DrawBackGroundContent(Graphics graphicsObject)
        {
            DrawBackGroudColor(graphicsObject);
        }//end DrawBackGroundContent
        #endregion
        #endregion

        private void CPicViewerBackGround_Load(object sender, EventArgs e)
        {

        }

        private void CPicViewerBackGround_MouseMove(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Draws the current frame unscaled at the top-left corner; nothing appears until a frame
        /// has been assigned through FrImage. The lock is taken on the image object itself, so it
        /// only excludes code that locks the same instance.
        /// </summary>
        private void CPicViewerBackGround_Paint(object sender, PaintEventArgs e)
        {
            if (drawImage != null)
            {
                lock (drawImage)
                {
                    e.Graphics.DrawImage(drawImage, 0, 0);
                }
            }

        }

        #region 属性
        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
                // The border is part of the background: both are drawn again.
                DrawBackGround();
                DrawPic();
            }
        }
        public int BorderWidth
        {
            get
            {
                return borderWidth;
            }
            set
            {
                borderWidth = value;
                // A change in width alters both the pen and how far the rectangle is deflated, so
                // the background is redrawn and then cloned into a new frame.
                DrawBackGround();
                DrawPic();
            }
        }
        /// <summary>
        /// Unlike BorderColor and BorderWidth, this setter and the gradient color, mode and radius
        /// setters only store the value; the change shows at the next DrawBackGround, for example
        /// after a resize.
        /// </summary>
        public bool OpenLinearGradient
        {
            get
            {
                return openLinearGradient;
            }
            set
            {
                openLinearGradient = value;
            }
        }
        public Color FromColor
        {
            get
            {
                return fromColor;
            }
            set
            {
                fromColor = value;
            }
        }
        public Color ToColor
        {
            get
            {
                return toColor;
            }
            set
            {
                toColor = value;
            }
        }
        public LinearGradientMode LinearGradientMode
        {
            get
            {
                return linearGradientMode;
            }
            set
            {
                linearGradientMode = value;
            }
        }
        /// <summary>
        /// Serves as the corner radius for both the gradient fill and the border; the gradient
        /// helper fills a plain rectangle when the radius is 0 or less.
        /// </summary>
        public int Radius
        {
            get
            {
                return radius;
            }
            set
            {
                radius = value;
            }
        }
        #endregion
    }

}
