/*
 * Lets a toolstrip be torn off its ToolStripPanel into a floating tool window, and docked back by
 * moving that window over the panel. Ending a drag below the panel floats the strip in a new
 * window at the cursor. Each later move of the loaded window is tested against the panel's screen
 * area, and a hit returns the strip to the panel and disposes the window. ToolStripPanel must be
 * set before dragging.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace VelriFen.UCs.DragToolStrip
{
    public class FloatToolstrip : ToolStrip
    {
        #region Hidden Attributes

        private ToolStripPanel tsPanel;

        /// <summary>
        /// Current floating host window, or null while docked; isFloating reads only this.
        /// </summary>
        private ToolStripFloatWindow floatForm;

        #endregion

        #region Constructors&Destructors

        public FloatToolstrip()
        {
            // 绑定EndDrag事件
            this.EndDrag += MyToolStrip_EndDrag;
            this.SizeChanged +=MyToolStrip_SizeChanged;
        }

        #endregion

        #region Properties

        public ToolStripFloatWindow FloatForm
        {
            get
            {
                return floatForm;
            }
            set
            {
                // Assigning here, not to the field, attaches the window's move and close handlers.
                floatForm = value;
                if (floatForm != null)
                {
                    // 绑定floatForm LocationChange事件和floatForm_LocationChanged
                    floatForm.LocationChanged += new EventHandler(floatForm_LocationChanged);
                    floatForm.FormClosing += new FormClosingEventHandler(floatForm_FormClosing);
                }
            }
        }
        #endregion

        #region Overrided Methods
        /// <summary>
        /// Showing or hiding the strip does the same to its floating window, and showing also
        /// brings that window to the front.
        /// </summary>
        protected override void SetVisibleCore(bool visible)
        {
            if (floatForm != null)
            {
                floatForm.Visible = visible;
                if (visible)
                    floatForm.BringToFront();
            }
            base.SetVisibleCore(visible);
        }

        #endregion

        #region Events

        /// <summary>
        /// 响应窗体关闭事件，隐藏ToolStrip。
        /// </summary>
   
        private void floatForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user close only hides the strip and keeps the window alive; other close reasons
            // pass through.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                this.Visible = false;
                e.Cancel = true;
            }
        }

        private void floatForm_LocationChanged(object sender, EventArgs e)
        {
            if (floatForm == null)
            {
                return;
            }

            // Moves raised before the window's Load event has run are ignored.
            if (floatForm.HasCreated)
            {
                // 获取应该在的位置，此Point的坐标均为屏幕坐标
                Point mousePoint = new Point(floatForm.Location.X,floatForm.Location.Y);
                // tsPanel左上角坐标
                Point panelLocation = tsPanel.PointToScreen(Point.Empty);
                Point panelTR;
                // The hit area is at least 20 pixels tall, so an empty or collapsed panel can
                // still be docked into.
                if (tsPanel.Height > 20)
                {
                 panelTR = new Point(panelLocation.X + tsPanel.Width, panelLocation.Y + tsPanel.Height);
                }
                else
                {
                    panelTR = new Point(panelLocation.X + tsPanel.Width, panelLocation.Y + 20);
                }
                // The window's top-left must fall inside the panel area shifted up 25 pixels; e.g.
                // a panel at screen (0,100) sized 400x25 accepts window tops with X 1..399 and Y
                // 76..99.
                if (mousePoint.X > panelLocation.X && mousePoint.X < panelTR.X && mousePoint.Y > panelLocation.Y-25 && mousePoint.Y < panelTR.Y-25)
                {
                    // Re-parents the strip into the panel at the window's position, then disposes
                    // the window and clears the field so isFloating becomes false.
                    floatForm.Controls.Remove(this);
                    tsPanel.SuspendLayout();
                    tsPanel.Controls.Add(this);
                    this.Location = tsPanel.PointToClient(mousePoint);
                    tsPanel.ResumeLayout();
                    floatForm.Dispose();
                    floatForm = null;
                }
            }
          
            }
          

        

        public bool isFloating
        {
            get { return floatForm != null; }
        }

        public ToolStripPanel ToolStripPanel
        {
            get
            {
                return tsPanel;
            }
            set
            {
                tsPanel = value;
            }
        }

        private void MyToolStrip_EndDrag(object sender, EventArgs e)
        {
            if (tsPanel == null)
            {
                MessageBox.Show("请先设置ToolStripPanel属性");
                return;
            }

            Point mPosition=System.Windows.Forms.Cursor.Position;
            // 得到鼠标释放时的坐标
            int mDragX = mPosition.X;
            int mDragY = mPosition.Y;

            // Only a release below the panel's bottom edge, in the panel parent's coordinates,
            // floats the strip; anywhere else leaves it docked.
            if (tsPanel.Parent.PointToClient(mPosition).Y > tsPanel.Bottom)
            {
                // 创建一个Float Window，用于放置ToolStrip

                ToolStripFloatWindow newFloatForm = new ToolStripFloatWindow();
                tsPanel.Controls.Remove(this);
                newFloatForm.Controls.Add(this);
                this.Left = 0;
                this.Top = 0;

                FloatForm = newFloatForm;
                Point location = new Point(mDragX, mDragY);
                newFloatForm.Show(tsPanel.ParentForm);
                newFloatForm.Location = location;
                // Sizes the window to the strip's client area plus 25 pixels of extra height.
                newFloatForm.SetBounds(location.X, location.Y, this.ClientSize.Width, this.ClientSize.Height + 25);
            }
        }
        /// <summary>
        /// Keeps a floating window as wide as the strip's client area; height is left unchanged.
        /// </summary>
        private void MyToolStrip_SizeChanged(Object sender,EventArgs e)
        {
            if (isFloating)
            {
                floatForm.Width = this.ClientSize.Width;
            }
        }
        #endregion

    }

    // 那个Float Window什么都不做
    public class ToolStripFloatWindow : Form
    {
        /// <summary>
        /// True once the window's Load event has run; FloatToolstrip ignores moves until then.
        /// </summary>
        public bool HasCreated
        {
            get
            {
                return hasCreated;
            }
        }
        private bool hasCreated = false;

        public ToolStripFloatWindow()
        {
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ToolStripFloatWindow";
            ShowIcon = false;
            ShowInTaskbar = false;
            Load += new EventHandler(ToolStripFloatWindow_Load);
        }
        void ToolStripFloatWindow_Load(object sender, EventArgs e)
        {
            hasCreated = true;
        }
    }
}
