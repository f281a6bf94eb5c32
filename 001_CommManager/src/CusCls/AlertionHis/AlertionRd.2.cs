/*
 * Describes one fault record for a grid: AddColumns names the display columns, and ValueToDataRow
 * writes the base values followed by one column per word of AlertionPara.
 */
using System;
using VelriFen.Globals;

namespace CommManager.CusCls.AlertionHis
{
    /// <summary>
    /// 读取故障记录使用的实体类
    /// 若需继承，则用override修饰某些必须的属性及方法；若虽继承属性，但是又要取得某个特定的子类型字段，
    ///     则需要一个特殊的私有变量来保存对应的类型的值（C#的这个方式没有覆盖原有对象，但可将一个变量隐藏到另外的对象中，是一种很费解的语言）
    /// </summary>
    public class AlertionRd : VelriFen.CtrlRelCls.DataObjForDataGridView, IAlertionRd
    {
        public virtual ushort[] AlertionPara { get; set; }
        public virtual byte Xuhao { get; set; }
        public override string ID { get; set; }
        public virtual VelriFen.ControllerFrame.MemsManager Mems { get; set; }
        public virtual VelriFen.ControllerFrame.UICntDic UIDic { get; set; }
        protected override void AddColumns(ref System.Data.DataTable dt)
        {
            // Each key maps to the column header shown in the grid.
            ColumnDefine["Xuhao"] = "序号";
            ColumnDefine["UnitAddr"] = "机组号";
            ColumnDefine["gzdm"] = "故障代码";
            ColumnDefine["gzbf"] = "故障部分";
            ColumnDefine["gztypeDesc"] = "故障类型";
            ColumnDefine["gzTime"] = "时间";
            ColumnDefine["BJhao"] = "报警号";
            ColumnDefine["KTTiaoJian"] = "开停条件";
        }
        /// <summary>
        /// 填充历史记录值到临时缓存中，以便随后进行解析
        /// </summary>
        virtual public void FillHisParaInTmpMem()
        {
        }


        protected override void ValueToDataRow(ref System.Data.DataRow dr, VelriFen.Globals.ResourceCulture res)
        {
            base.ValueToDataRow(ref dr, res);
            // A null AlertionPara makes Length throw. Each word goes to the column named by
            // ColumnDefine[index + "GZ"], so for word 2 the key is "2GZ" and ColumnDefine needs an
            // entry for it.
            for (UInt16 waveCount = 0; waveCount < this.AlertionPara.Length; waveCount++)
            {
                dr[ColumnDefine[(waveCount.ToString() + "GZ")]] = this.AlertionPara[waveCount].ToString();
            }
        }
    }
}
