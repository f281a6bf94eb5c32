/*
 * Scroll bar control that takes its range and position from a parameter list through LoadData;
 * MinBorder and MaxBorder are only passed on to CCommon.ChangeScrollbarRange.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using VelriFen.Real_Mem_Ctrl;
using VelriFen.Globals;

namespace VelriFen.UCs
{
    /// <summary>
    /// 横向滚动条，根据参数设定滚动范围与当前值
    /// </summary>
    public class HScrollImpMem : ScrollBarEx, ICtrlDataAccess
    {
        #region ICtrlDataAccess 成员
        /// <summary>
        /// 进行数据读取
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.List<ulong> GetData()
        {
            return null;
        }
        protected int minBorder = 100;
        public int MinBorder
        {
            get { return minBorder; }
            set { minBorder = value; }
        }

        protected int maxBorder = 9999;
        public int MaxBorder
        {
            get { return maxBorder; }
            set { maxBorder = value; }
        }

        /// <summary>
        /// 从参数读进数据并加载进行控制处理
        /// </summary>
        /// <param name="mems"></param>
        public void LoadData(CommonControlMem mems, CtrlAndMemOp CtrlMemOp, System.Collections.Generic.List<System.Collections.Generic.List<double>> paraLs)
        {
            // Only the first inner list is read, and only when it has exactly three entries: index
            // 0 is the position, and indexes 2 and 1 go to the range call. Any other shape leaves
            // the bar unchanged.
            if (paraLs.Count > 0 && paraLs[0].Count == 3)
            {
                CCommon.ChangeScrollbarRange(this, (int)paraLs[0][2], (int)paraLs[0][1], MaxBorder, MinBorder);
                // The position is checked against the range set just above and skipped if it falls
                // outside; the cast then truncates, so 12.7 becomes 12.
                if (paraLs[0][0] >= Minimum && paraLs[0][0] <= Maximum)
                {
                    Value = (int)paraLs[0][0];
                }
            }
        }
     #endregion
    }
}
