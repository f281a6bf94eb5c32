/*
 * Holds a list of (x, y, y2) samples for a two-series viewer built on C2DPicviewer, kept sorted by
 * ascending x with at most one sample per x. AddPoint builds each sample and hands it to AddNode,
 * which first calls RemoveNode to drop any sample at the same x and then inserts the new one in
 * order. AutomateScaleXY scans the list to set the Y and Y2 upper limits, and RemoveAll empties
 * the list and then calls CalPoint and DrawPic. Axis ranges, names, format strings and line styles
 * are properties over protected fields, and only the two line-style setters redraw on assignment.
 * AddPoint, AutomateScaleXY, RemoveAll, AddNode, RemoveNode and the line-style setters catch and
 * discard any exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace pictureView {
    /// <summary>
    /// 假3D显示器
    /// </summary>
    public class CFalse3DPicViewer2 : C2DPicviewer {
        /// <summary>
        /// Y2坐标名称
        /// </summary>
        protected string y2CoordinateName = "xxx";

        public virtual string Y2CoordinateName {
            get { return y2CoordinateName; }
            set { y2CoordinateName = value; }
        }

        /// <summary>
        /// Y2坐标单位名称
        /// </summary>
        protected string y2CoordinateUnitName = "xxx";

        public virtual string Y2CoordinateUnitName {
            get { return y2CoordinateUnitName; }
            set { y2CoordinateUnitName = value; }
        }

        /// <summary>
        /// X显示数据的最大值
        ///
        /// 越界了的话，变换到0重新显示
        /// </summary>
        protected int xMaxOriginal = 6000;

        /// <summary>
        /// Setting this or XMinOriginal only stores the value; nothing in this class redraws or
        /// rescales in response.
        /// </summary>
        public virtual int XMaxOriginal {
            get { return xMaxOriginal; }
            set { xMaxOriginal = value; }
        }

        /// <summary>
        /// X显示数据的最小值
        ///
        /// 越界了的话，变换到0重新显示
        /// </summary>
        protected int xMinOriginal = 0;

        public virtual int XMinOriginal {
            get { return xMinOriginal; }
            set { xMinOriginal = value; }
        }

        /// <summary>
        /// X轴坐标显示的最大值
        ///
        /// 越界的话，不需要变换坐标，只需要ReDraw就行
        /// </summary>
        protected int xMax = 6000;

        public virtual int XMax {
            get { return xMax; }
            set { xMax = value; }
        }

        /// <summary>
        /// X轴坐标显示的最小值
        ///
        /// 越界的话，不需要变换坐标，只需要ReDraw就行
        /// </summary>
        protected int xMin = 0;

        public virtual int XMin {
            get { return xMin; }
            set { xMin = value; }
        }

        /// <summary>
        /// CY最大值
        /// </summary>
        protected double yMax = 10;

        public virtual double YMax {
            get { return yMax; }
            set { yMax = value; }
        }

        /// <summary>
        /// CY最小值
        /// </summary>
        protected double yMin = 0;

        public virtual double YMin {
            get { return yMin; }
            set { yMin = value; }
        }

        /// <summary>
        /// CY2最大值
        /// </summary>
        protected double y2Max = 10;

        public virtual double Y2Max {
            get { return y2Max; }
            set { y2Max = value; }
        }

        /// <summary>
        /// CY2最小值
        /// </summary>
        protected double y2Min = 0;

        public virtual double Y2Min {
            get { return y2Min; }
            set { y2Min = value; }
        }

        /// <summary>
        /// 用于记录(x,y,y2)数据
        /// </summary>
        protected LinkedList<XYYData> xyyDataList = new LinkedList<XYYData>();

        /// <summary>
        /// 添加点
        /// </summary>
        public virtual void AddPoint(int x, double y, double y2) {
            try {
                // The cap is checked before AddNode removes a duplicate x, so once the list holds
                // XMaxAccount samples even a replacement for an existing x is dropped.
                if (xyyDataList.Count >= xMaxAccount) return;
                // Only x, y and y2 are filled here; xDt, pt, pt2, cursorRct and cursorMsg keep
                // their initial values.
                XYYData xyyData = new XYYData();
                xyyData.x = x;
                xyyData.y = y;
                xyyData.y2 = y2;
                AddNode(xyyData);
            } catch (Exception) {
            }
        }

        /// <summary>
        /// 自动设置XY轴
        /// </summary>
        public virtual void AutomateScaleXY() {
            try {
                // Seeded with 0 but overwritten by the first node, so all-negative data still
                // yields its true maximum; an empty list skips the loop and both upper limits
                // become 0.
                double yMaxTemp = 0;
                double y2MaxTemp = 0;
                LinkedListNode<XYYData> pStart = xyyDataList.First;
                while (pStart != null) {
                    if (pStart == xyyDataList.First) {
                        yMaxTemp = pStart.Value.y;
                        y2MaxTemp = pStart.Value.y2;
                    } else {
                        if (yMaxTemp < pStart.Value.y) yMaxTemp = pStart.Value.y;
                        if (y2MaxTemp < pStart.Value.y2) y2MaxTemp = pStart.Value.y2;
                    }
                    pStart = pStart.Next;
                }
                // Adds half the peak as headroom: a peak y of 8 gives 8 * 3 / 2 = 12, computed in
                // double so nothing is truncated, while a negative peak of -4 gives -6. Both the
                // default and current maximum are set; minimums, X ranges and the picture are left
                // unchanged.
                yMaxOriginal = yMaxTemp * 3 / 2;
                yMax = yMaxOriginal;
                y2MaxOriginal = y2MaxTemp * 3 / 2;
                y2Max = y2MaxOriginal;
            } catch (Exception) {
            }
        }

        /// <summary>
        /// 清空所有数据
        /// </summary>
        public virtual void RemoveAll() {
            try {
                xyyDataList.Clear();

                // Runs after Clear, so CalPoint and then DrawPic work against the emptied list.
                CalPoint();
                DrawPic();
            } catch (Exception) {
            }
        }

        /// <summary>
        /// 设置节点
        /// </summary>
        protected virtual void AddNode(XYYData newNode) {
            try {
                if (newNode == null) return;
                // Removing any sample with the same x first keeps x unique, so a repeated x
                // replaces the old y and y2 instead of adding a second node.
                RemoveNode(newNode.x);

                LinkedListNode<XYYData> pStart = xyyDataList.First;
                // Stops at the first node whose x is larger, and the new node goes just before it
                // to keep ascending order. For example, with x = 1, 3, 5, inserting 4 stops at 5,
                // inserting 0 stops at 1, and inserting 7 runs off the end.
                while (pStart != null) {
                    if (pStart.Value.x > newNode.x) break;
                    pStart = pStart.Next;
                }

                // Null means no larger x exists (7 above), so the node is appended; stopping at
                // the first node means every x is larger (0 above).
                if (pStart == null) {
                    xyyDataList.AddLast(newNode);
                } else if (pStart == xyyDataList.First) {
                    xyyDataList.AddFirst(newNode);
                } else {
                    // Inserting after the predecessor is the same as inserting before pStart; for
                    // 4 above it lands between 3 and 5.
                    xyyDataList.AddAfter(pStart.Previous, newNode);
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// 移除节点
        /// </summary>
        protected virtual void RemoveNode(int x) {
            try {
                // Linear scan that stops at the first match, which is the only one because AddNode
                // keeps x unique; an x not present leaves the list unchanged.
                LinkedListNode<XYYData> pStart = xyyDataList.First;
                while (pStart != null) {
                    if (pStart.Value.x == x) {
                        xyyDataList.Remove(pStart);
                        break;
                    }
                    pStart = pStart.Next;
                }
            } catch (Exception) {
            }
        }

        /// <summary>
        /// 最大数据量
        /// </summary>
        protected int xMaxAccount = 18000;

        /// <summary>
        /// Upper bound on stored samples, enforced only in AddPoint; lowering it does not trim
        /// samples already held.
        /// </summary>
        public int XMaxAccount {
            get { return xMaxAccount; }
            set { xMaxAccount = value; }
        }

        /// <summary>
        /// 默认的Y最大值
        /// </summary>
        protected double yMaxOriginal = 10;

        /// <summary>
        /// AutomateScaleXY overwrites this together with YMax, and likewise Y2MaxOriginal together
        /// with Y2Max.
        /// </summary>
        public double YMaxOriginal {
            get { return yMaxOriginal; }
            set { yMaxOriginal = value; }
        }

        /// <summary>
        /// 默认的Y最小值
        /// </summary>
        protected double yMinOriginal = 0;

        public double YMinOriginal {
            get { return yMinOriginal; }
            set { yMinOriginal = value; }
        }

        /// <summary>
        /// 默认的Y2最大值
        /// </summary>
        protected double y2MaxOriginal = 10;

        public double Y2MaxOriginal {
            get { return y2MaxOriginal; }
            set { y2MaxOriginal = value; }
        }

        /// <summary>
        /// 默认的Y2最小值
        /// </summary>
        protected double y2MinOriginal = 0;

        public double Y2MinOriginal {
            get { return y2MinOriginal; }
            set { y2MinOriginal = value; }
        }

        /// <summary>
        /// Y线型
        /// </summary>
        protected CLineStyle yPicLineStyle = new CLineStyle(Color.Red, System.Drawing.Drawing2D.DashStyle.Solid, 1f);

        /// <summary>
        /// Assigning a new style calls DrawPic at once, unlike the plain setters in this class;
        /// Y2PicLineStyle does the same.
        /// </summary>
        public virtual CLineStyle YPicLineStyle {
            get { return yPicLineStyle; }
            set {
                try {
                    yPicLineStyle = value;
                    DrawPic();
                } catch (Exception) {
                }
            }
        }

        /// <summary>
        /// Y2线型
        /// </summary>
        protected CLineStyle y2PicLineStyle = new CLineStyle(Color.RoyalBlue, System.Drawing.Drawing2D.DashStyle.Solid, 1f);

        public virtual CLineStyle Y2PicLineStyle {
            get { return y2PicLineStyle; }
            set {
                try {
                    y2PicLineStyle = value;
                    DrawPic();
                } catch (Exception) {
                }
            }
        }

        /// <summary>
        /// Y2坐标精度格式串
        /// </summary>
        protected string y2CoordinatePrecisionStr = "0.00";

        public virtual string Y2CoordinatePrecisionStr {
            get { return y2CoordinatePrecisionStr; }
            set { y2CoordinatePrecisionStr = value; }
        }

        /// <summary>
        /// Y2游标精度格式串
        /// </summary>
        protected string y2CursorPrecisionStr = "0.00";

        public virtual string Y2CursorPrecisionStr {
            get { return y2CursorPrecisionStr; }
            set { y2CursorPrecisionStr = value; }
        }

        /// <summary>
        /// CD
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer container only when called with disposing set, then always lets
        /// the base class release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public CFalse3DPicViewer2() {
            InitializeComponent();
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion// 组件设计器生成的代码
    }

    /// <summary>
    /// One sample: AddPoint sets x, y and y2, while xDt, the two points, cursorRct and cursorMsg
    /// are only stored here and start at their initial values.
    /// </summary>
    public class XYYData {
        public int x;
        public DateTime xDt;
        public double y;
        public double y2;

        /// <summary>
        /// Point is a struct, so new Point() is (0, 0), the same value it would have if left
        /// unassigned.
        /// </summary>
        public Point pt = new Point();
        public Point pt2 = new Point();
        public Rectangle cursorRct;
        public string cursorMsg = "";

        public XYYData() {

        }
    }
}
