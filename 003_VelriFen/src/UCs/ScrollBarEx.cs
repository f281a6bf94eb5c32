using System;
using System.Drawing;
using System.Windows.Forms;

namespace VelriFen.UCs
{
    /// <summary>
    /// Owner-drawn scroll bar: an arrow button at each end, the track between them and a thumb.
    /// Value runs from Minimum to Maximum inclusive. Setting Value in code only repaints;
    /// ValueChanged is raised by the user's arrow, track and thumb actions, or by calling
    /// OnValueChanged.
    /// </summary>
    public class ScrollBarEx : Control
    {
        /// <summary>
        /// The part of the bar a mouse press acts on.
        /// </summary>
        private enum HitPart
        {
            None,
            TopArrow,
            BottomArrow,
            TrackBefore,
            TrackAfter,
            Thumb
        }

        protected ScrollBarOrientation orientation = ScrollBarOrientation.Horizontal;
        /// <summary>
        /// Length of each arrow button along the bar: arrowWidth for a horizontal bar, arrowHeight
        /// for a vertical one. Both follow the bar's thickness, so the buttons stay square.
        /// </summary>
        protected int arrowHeight = 17;
        protected int arrowWidth = 17;
        protected int minimum = 0;
        protected int maximum = 100;
        protected int largeChange = 10;
        private int smallChange = 1;
        private int value = 0;

        private ScrollBarState thumbState = ScrollBarState.Normal;
        private ScrollBarArrowButtonState topArrowState = ScrollBarArrowButtonState.UpNormal;
        private ScrollBarArrowButtonState bottomArrowState = ScrollBarArrowButtonState.DownNormal;
        private HitPart pressedPart = HitPart.None;
        /// <summary>
        /// Distance from the thumb's start to the point where the drag began.
        /// </summary>
        private int dragOffset = 0;
        /// <summary>
        /// Repeats an arrow or track press while the button is held: first after 400 ms, then
        /// every 50 ms.
        /// </summary>
        private Timer repeatTimer = new Timer();

        public event EventHandler ValueChanged;

        public ScrollBarEx()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            repeatTimer.Tick += new EventHandler(repeatTimer_Tick);
            SetUpScrollBar();
        }

        protected override Size DefaultSize
        {
            get { return new Size(200, 17); }
        }

        #region 属性
        public ScrollBarOrientation Orientation
        {
            get { return orientation; }
            set
            {
                orientation = value;
                SetUpScrollBar();
                Invalidate();
            }
        }

        /// <summary>
        /// Raising Minimum above Maximum raises Maximum with it, and a Value below the new
        /// Minimum is moved up to it.
        /// </summary>
        public int Minimum
        {
            get { return minimum; }
            set
            {
                minimum = value;
                if (maximum < minimum)
                    maximum = minimum;
                if (this.value < minimum)
                    this.value = minimum;
                Invalidate();
            }
        }

        /// <summary>
        /// Lowering Maximum below Minimum lowers Minimum with it, and a Value above the new
        /// Maximum is moved down to it.
        /// </summary>
        public int Maximum
        {
            get { return maximum; }
            set
            {
                maximum = value;
                if (minimum > maximum)
                    minimum = maximum;
                if (this.value > maximum)
                    this.value = maximum;
                Invalidate();
            }
        }

        /// <summary>
        /// The step of a click on the track beside the thumb.
        /// </summary>
        public int LargeChange
        {
            get { return largeChange; }
            set
            {
                largeChange = value;
                Invalidate();
            }
        }

        /// <summary>
        /// A value outside Minimum..Maximum throws ArgumentOutOfRangeException, as ScrollBar does.
        /// </summary>
        public int Value
        {
            get { return value; }
            set
            {
                if (value < minimum || value > maximum)
                    throw new ArgumentOutOfRangeException("Value", value, "Value must lie between Minimum and Maximum.");
                this.value = value;
                Invalidate();
            }
        }
        #endregion

        public void OnValueChanged()
        {
            if (ValueChanged != null)
                ValueChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Thumb length along the track. The base bar uses a square thumb, as long as an arrow
        /// button.
        /// </summary>
        protected virtual int GetThumbSize()
        {
            return orientation == ScrollBarOrientation.Vertical ? arrowHeight : arrowWidth;
        }

        #region 布局
        /// <summary>
        /// The arrow buttons are as long as the bar is thick, but never longer than half the bar,
        /// so a short bar still has two whole buttons.
        /// </summary>
        private void SetUpScrollBar()
        {
            if (orientation == ScrollBarOrientation.Horizontal)
                arrowWidth = arrowHeight = Math.Max(0, Math.Min(Height, Width / 2));
            else
                arrowWidth = arrowHeight = Math.Max(0, Math.Min(Width, Height / 2));
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            SetUpScrollBar();
            base.OnSizeChanged(e);
        }

        private bool Horizontal
        {
            get { return orientation == ScrollBarOrientation.Horizontal; }
        }

        private int ArrowLength
        {
            get { return Horizontal ? arrowWidth : arrowHeight; }
        }

        private int TrackLength
        {
            get { return Math.Max(0, (Horizontal ? Width : Height) - 2 * ArrowLength); }
        }

        private int ThumbLength
        {
            get { return Math.Max(0, Math.Min(TrackLength, GetThumbSize())); }
        }

        /// <summary>
        /// Offset of the thumb from the start of the track. For example, track 200, thumb 20,
        /// range 0..90 and value 45 give 90.
        /// </summary>
        private int ThumbOffset
        {
            get
            {
                int range = maximum - minimum;
                if (range <= 0)
                    return 0;
                return (int)((long)(value - minimum) * (TrackLength - ThumbLength) / range);
            }
        }

        /// <summary>
        /// A rectangle along the bar from pos for len pixels, across its whole thickness.
        /// </summary>
        private Rectangle PartRect(int pos, int len)
        {
            return Horizontal ? new Rectangle(pos, 0, len, Height) : new Rectangle(0, pos, Width, len);
        }

        private Rectangle TopArrowRect
        {
            get { return PartRect(0, ArrowLength); }
        }

        private Rectangle BottomArrowRect
        {
            get { return PartRect(ArrowLength + TrackLength, ArrowLength); }
        }

        private Rectangle TrackRect
        {
            get { return PartRect(ArrowLength, TrackLength); }
        }

        private Rectangle ThumbRect
        {
            get { return PartRect(ArrowLength + ThumbOffset, ThumbLength); }
        }

        private HitPart HitTest(Point pt)
        {
            if (TopArrowRect.Contains(pt))
                return HitPart.TopArrow;
            if (BottomArrowRect.Contains(pt))
                return HitPart.BottomArrow;
            if (ThumbRect.Contains(pt))
                return HitPart.Thumb;
            if (TrackRect.Contains(pt))
            {
                int pos = Horizontal ? pt.X : pt.Y;
                return pos < ArrowLength + ThumbOffset ? HitPart.TrackBefore : HitPart.TrackAfter;
            }
            return HitPart.None;
        }
        #endregion

        #region 鼠标
        /// <summary>
        /// Moves the value by delta, kept inside the range, and raises ValueChanged only when it
        /// actually moved.
        /// </summary>
        private void StepValue(int delta)
        {
            int newValue = Math.Max(minimum, Math.Min(maximum, value + delta));
            if (newValue != value)
            {
                value = newValue;
                Invalidate();
                OnValueChanged();
            }
        }

        private void DoPressedPart()
        {
            switch (pressedPart)
            {
                case HitPart.TopArrow:
                    StepValue(-smallChange);
                    break;
                case HitPart.BottomArrow:
                    StepValue(smallChange);
                    break;
                case HitPart.TrackBefore:
                    StepValue(-largeChange);
                    break;
                case HitPart.TrackAfter:
                    StepValue(largeChange);
                    break;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!Enabled || e.Button != MouseButtons.Left)
                return;
            pressedPart = HitTest(e.Location);
            switch (pressedPart)
            {
                case HitPart.TopArrow:
                    topArrowState = ScrollBarArrowButtonState.UpPressed;
                    break;
                case HitPart.BottomArrow:
                    bottomArrowState = ScrollBarArrowButtonState.DownPressed;
                    break;
                case HitPart.Thumb:
                    thumbState = ScrollBarState.Pressed;
                    dragOffset = (Horizontal ? e.X : e.Y) - (ArrowLength + ThumbOffset);
                    Invalidate();
                    return;
                case HitPart.None:
                    return;
            }
            DoPressedPart();
            Invalidate();
            repeatTimer.Interval = 400;
            repeatTimer.Start();
        }

        private void repeatTimer_Tick(object sender, EventArgs e)
        {
            repeatTimer.Interval = 50;
            // A held track press stops once the thumb has reached the pointer.
            if ((pressedPart == HitPart.TrackBefore || pressedPart == HitPart.TrackAfter)
                && HitTest(PointToClient(Cursor.Position)) != pressedPart)
            {
                repeatTimer.Stop();
                return;
            }
            DoPressedPart();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!Enabled)
                return;
            if (pressedPart == HitPart.Thumb)
            {
                // The thumb start follows the pointer and is mapped back onto the range. For
                // example, free track 180, range 0..90 and thumb start 60 give 30.
                int free = TrackLength - ThumbLength;
                if (free <= 0)
                    return;
                int start = (Horizontal ? e.X : e.Y) - ArrowLength - dragOffset;
                int newValue = minimum + (int)Math.Round((double)start * (maximum - minimum) / free);
                StepValue(newValue - value);
                return;
            }
            if (pressedPart == HitPart.None)
            {
                SetStates(HitTest(e.Location));
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            repeatTimer.Stop();
            pressedPart = HitPart.None;
            SetStates(ClientRectangle.Contains(e.Location) ? HitTest(e.Location) : HitPart.None);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (pressedPart == HitPart.None)
                SetStates(HitPart.None);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            SetStates(HitPart.None);
        }

        /// <summary>
        /// Marks the part under the pointer hot and the rest normal, or everything disabled.
        /// </summary>
        private void SetStates(HitPart hot)
        {
            if (!Enabled)
            {
                thumbState = ScrollBarState.Disabled;
                topArrowState = ScrollBarArrowButtonState.UpDisabled;
                bottomArrowState = ScrollBarArrowButtonState.DownDisabled;
            }
            else
            {
                thumbState = hot == HitPart.Thumb ? ScrollBarState.Hot : ScrollBarState.Normal;
                topArrowState = hot == HitPart.TopArrow ? ScrollBarArrowButtonState.UpHot : ScrollBarArrowButtonState.UpNormal;
                bottomArrowState = hot == HitPart.BottomArrow ? ScrollBarArrowButtonState.DownHot : ScrollBarArrowButtonState.DownNormal;
            }
            Invalidate();
        }
        #endregion

        #region 绘制
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (SolidBrush trackBrush = new SolidBrush(Enabled ? Color.FromArgb(235, 235, 235) : SystemColors.Control))
                g.FillRectangle(trackBrush, ClientRectangle);
            DrawArrowButton(g, TopArrowRect, topArrowState, true);
            DrawArrowButton(g, BottomArrowRect, bottomArrowState, false);
            if (ThumbLength > 0 && maximum > minimum)
                DrawPart(g, ThumbRect, thumbState);
            base.OnPaint(e);
        }

        private static Color StateColor(ScrollBarState state)
        {
            switch (state)
            {
                case ScrollBarState.Hot:
                    return Color.FromArgb(190, 215, 245);
                case ScrollBarState.Pressed:
                case ScrollBarState.Active:
                    return Color.FromArgb(120, 160, 215);
                case ScrollBarState.Disabled:
                    return SystemColors.ControlLight;
                default:
                    return Color.FromArgb(200, 200, 200);
            }
        }

        private static void DrawPart(Graphics g, Rectangle rect, ScrollBarState state)
        {
            if (rect.Width <= 1 || rect.Height <= 1)
                return;
            rect.Inflate(-1, -1);
            using (SolidBrush brush = new SolidBrush(StateColor(state)))
                g.FillRectangle(brush, rect);
            g.DrawRectangle(SystemPens.ControlDark, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
        }

        /// <summary>
        /// The Up states belong to the left/top button and the Down states to the right/bottom
        /// one; each maps onto the plain ScrollBarState of the same name.
        /// </summary>
        private void DrawArrowButton(Graphics g, Rectangle rect, ScrollBarArrowButtonState state, bool first)
        {
            ScrollBarState plain = (ScrollBarState)((int)state % 5);
            DrawPart(g, rect, plain);
            if (rect.Width < 6 || rect.Height < 6)
                return;
            // A triangle pointing away from the track, a third of the button in size.
            int cx = rect.X + rect.Width / 2, cy = rect.Y + rect.Height / 2;
            int s = Math.Max(2, Math.Min(rect.Width, rect.Height) / 4);
            Point[] pts;
            if (Horizontal)
                pts = first
                    ? new Point[] { new Point(cx - s / 2 - 1, cy), new Point(cx + s / 2, cy - s), new Point(cx + s / 2, cy + s) }
                    : new Point[] { new Point(cx + s / 2 + 1, cy), new Point(cx - s / 2, cy - s), new Point(cx - s / 2, cy + s) };
            else
                pts = first
                    ? new Point[] { new Point(cx, cy - s / 2 - 1), new Point(cx - s, cy + s / 2), new Point(cx + s, cy + s / 2) }
                    : new Point[] { new Point(cx, cy + s / 2 + 1), new Point(cx - s, cy - s / 2), new Point(cx + s, cy - s / 2) };
            g.FillPolygon(plain == ScrollBarState.Disabled ? SystemBrushes.GrayText : SystemBrushes.ControlText, pts);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                repeatTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
