/*
 * Saves the records of an alarm history grid to a text file and loads them back. The click's
 * command name picks export or import. The button's control dictionary names the grid through
 * DgvName, matched against the Name under which AddUIEle registered it, and can supply a file
 * filter. The file holds one Xuhao=words entry per record, with entries joined by ';' and words by
 * ','. Import replaces the grid's contents and sorts on the first column; failures in either
 * direction are only logged.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using VelriFen.Globals;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers;
using VelriFen;
using VelriFen.UCs;
using VelriFen.CtrlRelCls;
using VelriFen.WorkFlow;
using CommManager.CusCls.AlertionHis;

namespace CommManager.Controllers.LM
{
    public class DgvExImport : ControlClickCon
    {
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            if (ctrl is UCDGVPagableList)
            {
                if (ctrlDic.Contains("Name"))
                    dgvLss[ctrlDic["Name"].ToString()] = ctrl as UCDGVPagableList;
            }
        }

        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
            base.ControlClickCon_Click(sender, e);

            switch (this.commandName)
            {
                case "Export":
                    this.btnExportHisAlertion_Click(sender,e);
                    break;
                case "Import":
                    this.btnImportHisAlertion_Click(sender, e);
                    break;

            }
        }

        protected Dictionary<string, UCDGVPagableList> dgvLss = new Dictionary<string, UCDGVPagableList>();


        #region 导出遗闻栏数据

        private void btnExportHisAlertion_Click(object sender, EventArgs e)
        {
            Hashtable ctrlDic = null;
            if (ctrlDics.ContainsKey(sender))
                ctrlDic = ctrlDics[sender];
            else
                return;
            UCDGVPagableList dgv = null;
            if (ctrlDic.Contains("DgvName") && dgvLss.ContainsKey(ctrlDic["DgvName"].ToString()))
                dgv = dgvLss[ctrlDic["DgvName"].ToString()];
            else
                return;
            SaveFileDialog fdlg = new SaveFileDialog();
            fdlg.Filter = "Alertion files(*.alr)|*.alr";
            // A Filter entry in the button's dictionary replaces the default .alr filter; the
            // import dialog uses the same rule.
            if (ctrlDic.Contains("Filter"))
                fdlg.Filter = ctrlDic["Filter"].ToString();

            fdlg.RestoreDirectory = true;

            try
            {
                if (fdlg.ShowDialog() == DialogResult.OK)
                {
                    string alarmFileName = fdlg.FileName;
                    // An existing file is deleted and the whole file is written again.
                    if (System.IO.File.Exists(alarmFileName))
                        System.IO.File.Delete(alarmFileName);
                    string strExp = "";
                    string rexp = "";
                    // Every record in htForRecordObj is written, in that hashtable's enumeration
                    // order, and only Xuhao and AlertionPara are saved. Example: record 1 with
                    // [10,20] and record 2 with [5] give 1=10,20;2=5. An empty grid writes an
                    // empty file.
                    IEnumerator itr = dgv.htForRecordObj.Keys.GetEnumerator();
                    while (itr.MoveNext())
                    {
                        IAlertionRd al = (IAlertionRd)dgv.htForRecordObj[itr.Current];
                        rexp = CCommon.StrListToStr(CCommon.ushortArr2StrList(al.AlertionPara), ",");
                        if (strExp == "")
                            strExp = al.Xuhao + "=" + rexp;
                        else
                            strExp = strExp + ";" + al.Xuhao + "=" + rexp ;
                    }
                    System.IO.StreamWriter sr = new System.IO.StreamWriter(alarmFileName);
                    sr.Write(strExp);
                    sr.Close();
                }
            }
            catch (Exception myException)
            {
                env.LogWraper.WriteLogWithTime("btnExportHisAlertion_Click:" + myException.Message);
            }
        }
        #endregion

        #region 导入遗闻栏历史数据

        private void btnImportHisAlertion_Click(object sender, EventArgs e)
        {
            Hashtable ctrlDic = null;
            if (ctrlDics.ContainsKey(sender))
                ctrlDic = ctrlDics[sender];
            else
                return;
            UCDGVPagableList dgv = null;
            if (ctrlDic.Contains("DgvName") && dgvLss.ContainsKey(ctrlDic["DgvName"].ToString()))
                dgv = dgvLss[ctrlDic["DgvName"].ToString()];
            else
                return;
            OpenFileDialog fdlg = new OpenFileDialog();
            fdlg.Filter = "Alertion files(*.alr)|*.alr";
            if (ctrlDic.Contains("Filter"))
                fdlg.Filter = ctrlDic["Filter"].ToString();

            fdlg.RestoreDirectory = true;

            try
            {
                if (fdlg.ShowDialog() == DialogResult.OK)
                {
                    string alarmFileName = fdlg.FileName;
                    if (!System.IO.File.Exists(alarmFileName))
                    {
                        return;
                    }
                    System.IO.StreamReader sr = new System.IO.StreamReader(alarmFileName);
                    string str = sr.ReadToEnd();
                    sr.Close();
                    // An empty file returns before the grid is cleared, so the rows already shown
                    // stay.
                    if (str == null || str == "")
                        return;
                    List<string> lsStr = CCommon.StrSplitToList(str, ";");
                    // From here the grid is emptied and refilled entry by entry. If a value fails
                    // to parse, the exception ends the loop and the grid keeps only the entries
                    // added before it.
                    dgv.Clear();
                    foreach(String tStr in lsStr)
                    {
                        // Pieces without '=' are skipped.
                        if(!tStr.Contains("="))
                            continue;
                        IAlertionRd nv = CCommon.MakeACopy(dgv.RecordObj) as IAlertionRd;
                        // The number before the first '=' must fit in a byte (0 to 255). The words
                        // are parsed as ulong and converted to ushort by CCommon before being
                        // stored.
                        nv.Xuhao = byte.Parse(tStr.Substring(0, tStr.IndexOf("=")));
                        List<string> lsUl = CCommon.StrSplitToList(tStr.Substring(tStr.IndexOf("=") + 1), ",");
                        nv.AlertionPara = CCommon.ulongLs2ushortLs(CCommon.ConvertStrList2ULongList(lsUl)).ToArray();
                        dgv.AddObj(nv as IDataObjForDataGridView, true);
                    }
                    // Sorting on column 0 makes the displayed order independent of the order of
                    // entries in the file.
                    dgv.SortColum(0);
                }
            }
            catch (Exception myEx)
            {
                env.LogWraper.WriteLogWithTime("btnImportHisAlertion_Click:" + myEx.Message);
            }
        }
        #endregion
    }
}
