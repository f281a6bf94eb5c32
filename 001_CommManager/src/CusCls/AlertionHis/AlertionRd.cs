/*
 * Builds one history-alarm grid row from a byte sequence number and an array of ushort parameters.
 * AddColumns creates a byte "序号" column as the primary key. ValueToDataRow first copies the
 * parameters into the "MemHisEvent" memory and then writes the sequence number. The memory manager
 * and UI dictionary are looked up from shared globals, so subclasses can read values through them
 * while a row is filled.
 */
using System;
using System.Collections.Generic;
using VelriFen.CtrlRelCls;
using System.Data;
using VelriFen.Globals;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.ControllerFrame.Controllers.ConRefObj;
using VelriFen.ControllerFrame.Controllers;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using Spring.Objects.Factory;


namespace CommManager.CusCls.AlertionHis
{
    public class AlertionRd:DataObjForDataGridView, IAlertionRd
    {
        #region IAlertionRd 成员
        protected ushort[] alertionPara = null;
        public virtual ushort[] AlertionPara
        {
            get
            {
                return alertionPara;
            }
            set
            {
                alertionPara = value;
            }
        }
        protected byte xuhao =0;
       public virtual  byte Xuhao
        {
            get
            {
                return xuhao;
            }
            set
            {
                xuhao = value;
            }
        }
        #endregion
        CWorkEnvironment env = CWorkEnvRef.env;

        public override string ID
        {
            get
            {
                return xuhao.ToString ();
            }
            // A value that does not parse as a byte, such as "300" or "abc", leaves xuhao as it
            // was.
            set
            {
                byte v = 0;
                if (Byte.TryParse(value, out v))
                {
                    xuhao = v;
                }
            }
        }
        protected override void AddColumns(ref DataTable dt)
        {
           DataColumn dc0 = new DataColumn("序号", typeof(Byte));
           dt.Columns.Add(dc0);
           // As the primary key, a second row with the same sequence number cannot be added to the
           // same table.
           dt.PrimaryKey = new DataColumn[] { dc0 };
           // Any ID column already present is dropped, leaving 序号 as the row's key column.
           if (dt.Columns.Contains("ID")) dt.Columns.Remove("ID");
        }
        protected VelriFen.ControllerFrame.MemsManager mems = null;
        public virtual VelriFen.ControllerFrame.MemsManager Mems
        {
            get
            {
                // Each read fetches MemMan again when the Spring context has it. A value assigned
                // through the setter is only returned when the context lacks MemMan.
                if (SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("MemMan"))
                    mems = SpringIoc.Cxt.GetObject("MemMan") as VelriFen.ControllerFrame.MemsManager;
                return mems;
            }
            set
            {
                mems = value;
            }
        }
        public virtual UICntDic UIDic
        {
            get
            {
                return VelriFen.ControllerFrame.UICntDicRef.Dic;
            }
            // Assignments are discarded; reads always return the global UICntDicRef.Dic.
            set
            {
            }
        }
        public virtual void FillHisParaInTmpMem()
        {
            Mems.SetUshortValues("MemHisEvent", 0, alertionPara);
        }
        protected override void ValueToDataRow(ref DataRow dr, ResourceCulture res)
        {
            DataTable dt = dr.Table;
          
            List<string> ls = new List<string>();
            // The parameters are written to memory before any cell is filled, so values derived
            // from memory while this row is built belong to this record.
            FillHisParaInTmpMem();
            if (dt.Columns.Contains("序号"))
            {
                dr["序号"] = xuhao;
            }
        }
        
    }
}
