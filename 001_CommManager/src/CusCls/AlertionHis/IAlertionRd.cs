/*
 * Record contract for the alarm history grids: readers and importers set Xuhao and AlertionPara on
 * copies of the grid's record object.
 */
using VelriFen.Globals;
using CommManager.CusCls.AlertionHis;
using VelriFen.CtrlRelCls;

namespace CommManager.CusCls.AlertionHis
{
    public interface IAlertionRd
    {
        ushort[] AlertionPara { get; set; }
        byte Xuhao { get; set; }
        /// <summary>
        /// 将值转换到临时内存区域buffer，用于提供读取遗闻数据，避免和内存区域的实际数据混在一起
        /// </summary>
        void FillHisParaInTmpMem();
    }
}
