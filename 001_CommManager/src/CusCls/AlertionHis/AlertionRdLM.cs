/*
 * Extends the history-alarm row with six text columns for generator line-to-line voltages and
 * phase currents. After the base row fill has placed the record's parameters in memory, each cell
 * gets the text that the LabelViewSign controller produces from a named "RecordOrd_…显示" dictionary
 * in UIDic. The six cells are filled the same way: look up the dictionary, format it, then store
 * the text only if the column exists.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using VelriFen.CtrlRelCls;
using System.Data;
using VelriFen.Globals;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.ControllerFrame.Controllers.ConRefObj;
using VelriFen.ControllerFrame.Controllers;
using System.Windows.Forms;
using System.Collections;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.MemBaseEx.ControllersLocal;
using Spring.Objects.Factory;


namespace CommManager.CusCls.AlertionHis
{
    public class AlertionRdLM : AlertionRd
    {
        protected override void AddColumns(ref DataTable dt)
        {
            base.AddColumns(ref dt);
            dt.Columns.Add("发电机L1-L2", typeof(String));
            dt.Columns.Add("发电机L2-L3", typeof(String));
            dt.Columns.Add("发电机L3-L1", typeof(String));
            dt.Columns.Add("发电机电流L1", typeof(String));
            dt.Columns.Add("发电机电流L2", typeof(String));
            dt.Columns.Add("发电机电流L3", typeof(String));
        }
        protected override void ValueToDataRow(ref DataRow dr, ResourceCulture res)
        {
            // This must run first because it copies AlertionPara into MemHisEvent and sets 序号
            // before the display texts below are produced.
            base.ValueToDataRow(ref dr, res);
            Hashtable ht = null;
            String str = "";
            List<string> ls = new List<string>();
            // The label controller is taken from the Spring context for every row.
            LabelViewSign lblCon = SpringIoc.Cxt.GetObject("LabelViewSign") as LabelViewSign;
          
           
            ht = UIDic["RecordOrd_GenVoltLL12显示"] as Hashtable;
            str = lblCon.GetTextFromCtrlDic(ht);
            // A table without this column simply skips the value; the text has already been
            // computed.
            if (dt.Columns.Contains("发电机L1-L2"))
            {
                dr["发电机L1-L2"] = str;
            }
            ht = UIDic["RecordOrd_GenVoltLL23显示"] as Hashtable;
            str = lblCon.GetTextFromCtrlDic(ht);
            if (dt.Columns.Contains("发电机L2-L3"))
            {
                dr["发电机L2-L3"] = str;
            }
            ht = UIDic["RecordOrd_GenVoltLL31显示"] as Hashtable;
            str = lblCon.GetTextFromCtrlDic(ht);
            if (dt.Columns.Contains("发电机L3-L1"))
            {
                dr["发电机L3-L1"] = str;
            }
            ht = UIDic["RecordOrd_GenCurrL1显示"] as Hashtable;
            str = lblCon.GetTextFromCtrlDic(ht);
            if (dt.Columns.Contains("发电机电流L1"))
            {
                dr["发电机电流L1"] = str;
            }
            ht = UIDic["RecordOrd_GenCurrL2显示"] as Hashtable;
            str = lblCon.GetTextFromCtrlDic(ht);
            if (dt.Columns.Contains("发电机电流L2"))
            {
                dr["发电机电流L2"] = str;
            }
            ht = UIDic["RecordOrd_GenCurrL3显示"] as Hashtable;
            str = lblCon.GetTextFromCtrlDic(ht);
            if (dt.Columns.Contains("发电机电流L3"))
            {
                dr["发电机电流L3"] = str;
            }
        }

    }
}
