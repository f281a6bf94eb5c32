/*
 * Sets up pageable list grids for history views and keeps their column layout in AppCfg. On
 * registration each grid gets its string resources, a large page size and a record object created
 * by reflection from the RecordObj type name. It also restores saved column widths and, where its
 * dictionary names them, gains a context menu, search and row selection. Grid events arrive with
 * the inner DataGridView as sender, so dgvLss maps that back to the wrapper and ctrlDics supplies
 * the wrapper's settings. Width changes are saved, visible columns are reapplied on each new data
 * source, and a double-click opens a form on the selected record.
 */
using System;
using System.Collections.Generic;
using VelriFen.ControllerFrame;
using System.Collections;
using System.Windows.Forms;
using VelriFen.Globals;
using VelriFen.UCs;
using VelriFen.CtrlRelCls;
using VelriFen.CtrlRelCls.Dgvs;
using VelriFen.WorkFlow;

namespace CommManager.Controllers.LM
{
    public class DgvLsHisView : ControllerBase
    {
        public override void Initial()
        {
            base.Initial();
        }

        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            if (ctrl is UCDGVPagableList)
            {
                UCDGVPagableList dgv = ctrl as UCDGVPagableList;
                dgv.res = env.StrRes;
                dgv.bOpenCulture = true;
                dgv.pager.pageSize = 10000;
                // Without RecordObj, a plain DataObjForDataGridView is used. AlarmRdRead and
                // DgvExImport copy this object for every new row and cast it to IAlertionRd, so
                // grids used by them need a type here that implements IAlertionRd.
                if (ctrlDic.Contains("RecordObj"))
                    dgv.RecordObj = CCommon.ReflectionObj(ctrlDic["RecordObj"].ToString()) as IDataObjForDataGridView;
                else
                    dgv.RecordObj = new DataObjForDataGridView();
                // Keyed by the inner DataGridView because that is the sender of the grid events
                // handled below.
                dgvLss[dgv.dataGridView1] = dgv;
                dgv.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;//设置表头高度不可调整
                dgv.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;//用于水平滚动条
                dgv.dataGridView1.CellMouseDoubleClick += new DataGridViewCellMouseEventHandler(dataGridView1_CellMouseDoubleClick);
                dgv.dataGridView1.DataSourceChanged += new EventHandler(dataGridView1_DataSourceChangedAlarm);
                dgv.dataGridView1.ColumnWidthChanged += new DataGridViewColumnEventHandler(dataGridView1_ColumnWidthChanged);
                // The width handler is attached before the saved widths are applied, so any width
                // the restore changes fires it and stores the list back under the same key.
                if (ctrlDic.Contains("ColumnsWidth") && AppCfg.Contains(ctrlDic["ColumnsWidth"].ToString()))
                    DataGridViewOp.CoorColumnWidth(dgv.dataGridView1, CCommon.StrSplitToList(AppCfg[ctrlDic["ColumnsWidth"].ToString()], ","));
                dgv.pager.InitialBind(1);
                // The grid's context menu comes up on its rows with the row's record and the grid
                // published (dgvContextMenuer) for its items, which are bound as the page's controls
                // are (ExportDgv2Csv, ExportSingleDgvRow2Csv).
                if (dgv.ContextMenuStrip != null)
                {
                    new dgvContextMenuer(dgv, dgv.ContextMenuStrip, GlobalVariableEnum.FrmData.ToString());
                    env.UIControllerBinder.GetCtrlDicAndParseController(dgv.ContextMenuStrip);
                }
                // The grid's search (the button and the box named on its form, the filter, the
                // AppCfg key keeping the text) and its row select (the AppCfg key keeping the key
                // of the selected row).
                Form frm = dgv.FindForm();
                // Search is set up only when there is a form and both SearchBtn and SearchTxt
                // entries exist. SearchFmtStr and FilterAppCfg are then read as well, and both
                // named controls are searched for anywhere on the form.
                if (frm != null && ctrlDic.Contains("SearchBtn") && ctrlDic.Contains("SearchTxt"))
                    new BtnSearchDgvLst(frm.Controls.Find(ctrlDic["SearchBtn"].ToString(), true)[0] as Button,
                        frm.Controls.Find(ctrlDic["SearchTxt"].ToString(), true)[0] as TextBox, dgv,
                        ctrlDic["SearchFmtStr"].ToString(), ctrlDic["FilterAppCfg"].ToString());
                if (ctrlDic.Contains("RowSelAppCfg"))
                    new DGVRowSelector(dgv.dataGridView1, dgv.dtOriginal.PrimaryKey[0].ColumnName, "", ctrlDic["RowSelAppCfg"].ToString());
            }
        }
        private void dataGridView1_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            UCDGVPagableList dgv = null;
            if (dgvLss.ContainsKey(sender))
                dgv = dgvLss[sender];
            else
                return;
            Hashtable ctrlDic = null;
            if (ctrlDics.ContainsKey(dgv))
                ctrlDic = ctrlDics[dgv];
            else
                return;
            if (ctrlDic.Contains("ColumnsWidth"))
            {
                // Stored as a comma-separated list under the key named by ColumnsWidth, the same
                // form AddUIEle reads back.
                List<string> lsWidth = DataGridViewOp.GetColumnWidth(sender as DataGridView);
                env.AppCfg.SetValue(ctrlDic["ColumnsWidth"].ToString(), CCommon.StrListToStr(lsWidth, ","));
            }
        }

        private void dataGridView1_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            UCDGVPagableList dgv = null;
            if (dgvLss.ContainsKey(sender))
                dgv = dgvLss[sender];
            else
                return;
            Hashtable ctrlDic = null;
            if (ctrlDics.ContainsKey(dgv))
                ctrlDic = ctrlDics[dgv];
            else
                return;
            List<IDataObjForDataGridView> curObjs = dgv.GetCurObjs(); 
            // Only the first selected object is passed on, placed in env.Vars under the FrmData
            // name, the same slot the context menu uses. Each double-click creates a new form by
            // reflection from FormType and shows it owned by the main form.
            if (curObjs.Count > 0 && ctrlDic.Contains("FormType"))
            {
                Form frm = CCommon.ReflectionObj(ctrlDic["FormType"].ToString()) as Form;
                env.Vars[GlobalVariableEnum.FrmData.ToString()] = curObjs[0];
                frm.Show(env.MFrm);
            }
        }

        protected Dictionary<object, UCDGVPagableList> dgvLss = new Dictionary<object, UCDGVPagableList>();

        public override void MsgHandlerBody(CMsg msg)
        {
            switch(msg.MsgType)
            {
                // An UpdateUIComm message is handed to every registered control as a
                // UCBaseController; other message types are ignored.
                case EMsgType.UpdateUIComm:
                    {
                        IEnumerator itr = ctrlDics.Keys.GetEnumerator();
                        while (itr.MoveNext())
                        {
                            (itr.Current as UCBaseController).MsgHandlerBody(msg);
                        }
                    }; break;
            }
        }

        private void dataGridView1_DataSourceChangedAlarm(object sender, EventArgs e)
        {
            try
            {
                UCDGVPagableList dgv = null;
                if (dgvLss.ContainsKey(sender))
                    dgv = dgvLss[sender];
                else
                    return;
                Hashtable ctrlDic = null;
                if (ctrlDics.ContainsKey(dgv))
                    ctrlDic = ctrlDics[dgv];
                else
                    return;
                // Visible columns are reapplied each time the data source changes. A ColumnsViLs
                // value that is not a List<string> is passed as null.
                if (ctrlDic.Contains("ColumnsViLs"))
                    DataGridViewOp.CoorColumnVi(sender as DataGridView, ctrlDic["ColumnsViLs"] as List<string>);
            }
            catch (Exception myException)
            {
                env.LogWraper.WriteLogWithTime("dataGridView1_DataSourceChangedAlarm:" + myException.Message);
            }
        }
    }
}
