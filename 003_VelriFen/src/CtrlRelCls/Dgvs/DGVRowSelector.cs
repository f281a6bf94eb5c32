/*
 * Tracks the key value of the selected row in a DataGridView and announces it. Each new value,
 * from a cell click or a selection change, is saved to the configuration entry named by
 * RowSelAppCfg and starts a 100 ms timer. When the timer ticks, a Custom CMsg with MsgTypeStr set
 * to MsgStr and the id as content is broadcast through the environment's UIMsgInPipe. The message
 * reads selId at tick time, so several changes within one interval produce one message carrying
 * the last id.
 */
#region using
using System;
using System.Linq;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using WorkEnvironment = VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.WorkFlow;
using VelriFen.Globals;
using WeifenLuo.WinFormsUI.Docking;
#endregion
namespace VelriFen.CtrlRelCls.Dgvs
{
    public class DGVRowSelector
    {
        protected DataGridView dgv = null;
        protected string rowSelAppCfg = "";
        protected string keyName = "";
        protected string msgStr = "";
        /// <summary>
        /// Defers the broadcast; its own Tick handler stops it again.
        /// </summary>
        private System.Windows.Forms.Timer tCurSel = new System.Windows.Forms.Timer();
        protected bool bSetOnce = false;
        protected string selId = "";
        public DGVRowSelector() 
        {

        }
        public DataGridView Dgv
        {
            get { return dgv; }
            set 
            {
                dgv = value;
                Initial();
            }
        }
        public string RowSelAppCfg
        {
            get { return rowSelAppCfg; }
            set { rowSelAppCfg = value; }
        }
        public string KeyName
        {
            get { return keyName; }
            set { keyName = value; }
        }
        public string MsgStr
        {
            get { return msgStr; }
            set { msgStr = value; }
        }
        /// <summary>
        /// FindForm is called only here, so the dock-parent hook is made only if the grid is
        /// already on a form when Dgv is assigned.
        /// </summary>
        private void Initial()
        {
            if (dgv == null) return;
            tCurSel.Interval = 100;
            tCurSel.Tick +=new EventHandler(tCurSel_Tick);
            tCurSel.Enabled = false;
            dgv.CellMouseClick += new DataGridViewCellMouseEventHandler(dgv_CellMouseClick);
            dgv.SelectionChanged += new System.EventHandler(dgv_SelectionChanged);
            Form frm = dgv.FindForm();
            if (frm != null)
                frm.ParentChanged += new EventHandler(frm_ParentChanged);
        }
        void dgv_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                DockContent dc = dgv.FindForm() as DockContent;
                // Selection changes are ignored until SelId has been set once; after a dock parent
                // change frm_ParentChanged puts the saved id back.
                if (dc != null && dgv.SelectedRows.Count > 0 && bSetOnce)
                {
                    DataGridViewRow dgvr = dgv.SelectedRows[0];
                    string strSelId = dgvr.Cells[keyName].Value.ToString();
                    if (strSelId != null && strSelId != "")
                        SelId = strSelId;
                }
                else if (dgv.SelectedRows.Count < 1)
                    SelId = "";
            }
            catch (Exception ex)
            {
                WorkEnvironment.CWorkEnvRef.env.LogWraper.WriteLogWithTime("dataGridView1_SelectionChanged:" + ex.Message);
            }
            
        }
        /// <summary>
        /// Reassigning the same id reruns the setter, which saves it again and schedules a new
        /// broadcast.
        /// </summary>
        void frm_ParentChanged(object sender, EventArgs e)
        {
            SelId = SelId;
        }
        void dgv_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                // Clicks on a row or column header have index -1 and are ignored; a null key cell
                // throws, and the exception is swallowed.
                if (e.RowIndex < 0 || e.ColumnIndex < 0)
                    return;
                DataGridViewRow dgvr = dgv.Rows[e.RowIndex];
                string id = dgvr.Cells[keyName].Value.ToString();
                if (id != null && id != "")
                {
                    SelId = id;
                }
            }
            catch (Exception) { }
        }
        void tCurSel_Tick(object sender, EventArgs e)
        {
            tCurSel.Enabled = false;
            // An empty MsgStr sends no message, though the id was still saved.
            if (MsgStr == "")
                return;
            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.Custom;
            msg.MsgTypeStr = MsgStr;
            msg.MsgContent = selId;
            WorkEnvironment.CWorkEnvRef.env.UIMsgInPipe.BroadcastMsg(msg);
        }
        public string SelId
        {
            get { return selId; }
            set
            {
                // Records that an id exists, so later selection changes may replace it.
                bSetOnce = true;
                selId = value;
                if (rowSelAppCfg != "")
                    WorkEnvironment.CWorkEnvRef.env.AppCfg.SetValue(rowSelAppCfg, selId);
                tCurSel.Enabled = true;
            }
        }
        public DGVRowSelector(DataGridView dgv, string keyName, string msgStr, string rowSelAppCfg)
        {
            // Setting Dgv hooks the events at once. KeyName and MsgStr are read only when events
            // fire, so setting them afterwards is enough.
            this.Dgv = dgv;
            this.RowSelAppCfg = rowSelAppCfg;
            this.KeyName = keyName;
            this.MsgStr = msgStr;
        }
    }
}
