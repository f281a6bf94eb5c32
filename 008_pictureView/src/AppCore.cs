/*
 * Holds the data and cursor state for one plotted curve, plus two event-argument types used by the
 * picture control. YDataInfo pairs the X and Y value arrays with derived client-area points, the Y
 * value range, X cursor state, a line style and a number format string for the Y cursor readout.
 * PicMouseEventArgs wraps an ordinary mouse event and adds an axis range. ToolTipEventArgs carries
 * a tooltip together with its kind.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace pictureView
{
    /// <summary>
    /// 曲线数据信息类
    /// </summary>
    public class YDataInfo
    {
        /// <summary>
        /// 数据ID
        /// </summary>
        public string yID;

        /// <summary>
        /// 数据个数
        /// </summary>
        public int arrLen;
        /// <summary>
        /// Y轴数据信息
        /// </summary>
        public double[] yArr;
        /// <summary>
        /// X轴数据信息
        /// </summary>
        public double[] xArr;

        public Point[] pts = null; //trace 数据点的点列表，坐标是取整后的客户区坐标，用于Y游标的计算和显示

        #region YCursor 变量

        public bool bCalPoint = false; // 标识点列数据是否已经计算

        public double yMax = 0;     // Y轴数据最大值
        public double yMin = 0;     // Y轴数据最小值
        /// <summary>
        /// Both start outside any real position: NaN compares false with every value, and -1 is not
        /// a valid array index.
        /// </summary>
        public double xCursorValue = Double.NaN;  // X游标实际值
        public int xCursorIndex = -1;  // X游标位置索引

        public CLineStyle picLineStyle = null; // 点列线型类

        public string yCursorPrecisionStr = ""; // yCursor的显示精度字符串，如 要显示d位小数，则是"0.dddddddd"

        #endregion YCursor 变量

    }
    /// <summary>
    /// Pic控件的鼠标事件参数
    /// </summary>
    public class PicMouseEventArgs : MouseEventArgs
    {
        /// <summary>
        /// Only button, clicks, position and wheel delta come from the wrapped event; the axis
        /// range fields keep their defaults until the caller assigns them.
        /// </summary>
        public PicMouseEventArgs(MouseEventArgs e)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
        }

        /// <summary>
        /// Defaults give a 0 to 10 range on both axes.
        /// </summary>
        public double xMin = 0;
        public double xMax = 10;
        public double yMin = 0;
        public double yMax = 10;
    }

    public class ToolTipEventArgs : EventArgs
    {
        public ToolTipEventArgs(ToolTipType type, ToolTip toolTip)
        {
            this.type = type;
            this.toolTip = toolTip;
        }

        public ToolTipType type = ToolTipType.DoubleClickToolTip;

        public ToolTip toolTip = null;
    }

}
