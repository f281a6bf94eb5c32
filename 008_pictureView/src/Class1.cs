using System;
using System.Drawing;

namespace pictureView
{
    public class XYArrData
    {
        /// <summary>
        /// z轴数值
        /// </summary>
        public int zValue;

        /// <summary>
        /// This count is stored apart from xArr and yArr, so it must be kept in step with them by
        /// hand.
        /// </summary>
        public int arrLen = 0;

        public double[] xArr = null;
        public double[] yArr = null;
        public double yMax = 0;
        public Point[] pts = null;

        /// <summary>
        /// 是否已经初步计算过x，y值
        /// </summary>
        public bool bHaveCaled = false;
    }

    /// <summary>
    /// 比如文字
    /// </summary>
    public class CCoordinatePos
    {
        public Point start;
        public Point end;
        public String coorStr;
        public String coorStrEnd;
        public CLineStyle lineStyle;
        public int distanceToOrigianalPoint;
    }

    /// <summary>
    /// This has the same fields as XYArrData, except the z value is a DateTime for series keyed by
    /// time.
    /// </summary>
    public class XYArrDataTimeData
    {
        /// <summary>
        /// z轴数值
        /// </summary>
        public DateTime zValue;

        public int arrLen = 0;

        public double[] xArr = null;
        public double[] yArr = null;
        public double yMax = 0;
        public Point[] pts = null;

        /// <summary>
        /// 是否已经初步计算过x，y值
        /// </summary>
        public bool bHaveCaled = false;
    }

    /// <summary>
    /// Numbering starts at 1, so the default value 0 is not a valid quadrant.
    /// </summary>
    public enum EDrawOnWhichPart { TopLeft = 1, TopRight, BottomLeft, BottomRight };

    /// <summary>
    /// 加速度 原值 X图
    /// 加速度 幅值 Y图
    /// 加速度 倒频谱图 z图
    /// 加速度 包络谱图 W图
    /// 速度 原值 X图
    /// 速度 幅值 Y图
    /// 速度 倒频谱图 Z图
    /// 速度 包络谱图 W图
    /// 位移 幅值图
    /// </summary>
    public enum EQuShiTuType
    {
        /// <summary>
        /// Later members take consecutive values from 1, so inserting or reordering a member
        /// renumbers every member after it.
        /// </summary>
        JiaSuDuYXZ = 1,
        JiaSuDuFZ,
        JiaSuDuQD,
        JiaSuDuBXYZ,
        SuDuYXZ,
        SuDuFZ,
        SuDuQD,
        SuDuBXYZ,
        WyFZ
    };

    /// <summary>
    /// 【转速】【时间】
    /// </summary>
    public enum EPuBuTuZType { ZhuanSu = 1, ShiJian }

    /// <summary>
    /// 视图类型：加速度 速度 位移
    /// </summary>
    public enum EYViewType
    {
        /// <summary>
        /// 加速度
        /// </summary>
        Acc = 1,

        /// <summary>
        /// 速度
        /// </summary>
        Vel,

        /// <summary>
        /// 位移
        /// </summary>
        Disp,

        /// <summary>
        /// 不存在加速度 速度 位移三种的情况
        /// </summary>
        None
    };

    /// <summary>
    /// 鼠标点中图表的什么区间
    /// </summary>
    [FlagsAttribute]
    public enum ELeftMousePurpose
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,

        /// <summary>
        /// 鼠标作用是选择局部放大
        /// </summary>
        AreaScale = 1,

        /// <summary>
        /// 鼠标作用是选择某个点，然后查看详细数据
        /// </summary>
        CursorValue = 2,

        /// <summary>
        /// 鼠标作用是选择细化区域
        /// </summary>
        XiHua = 4,

        /// <summary>
        /// 鼠标作用是选择背频区域
        /// </summary>
        BeiPin = 8
    }

    public enum EDrawPointType
    {
        /// <summary>
        /// Zero is not a named member here, so a default or unset EDrawPointType value matches none
        /// of None, Square or Circle.
        /// </summary>
        None = 1,
        Square,
        Circle
    }

    /// <summary>
    /// Numbering starts at 0, so an unset ToolTipType value reads as DoubleClickToolTip, not
    /// NoToolTip.
    /// </summary>
    public enum ToolTipType
    {
        DoubleClickToolTip,
        ClickToTargetCursor,
        LeftMouseDownToDragCursor,
        ClickToDeTargetCursor,
        NoToolTip
    }
}
