/*
 * Controls which columns of a DataGridView are shown and in what order, using two comma-separated
 * configuration entries. The entry named by columnViAppcfg lists the visible columns in display
 * order, and the one named by columnsAppcfg lists every column the user may pick. Both lists are
 * read once, on first need, and kept in memory; the visible list is applied again each time the
 * grid's data source changes. Clicking ClickCtrl opens a popup with one checkbox per pickable
 * column, and each toggle edits the visible list, reapplies it to the grid and writes it back to
 * the configuration. Dispose unhooks the two event handlers.
 */
#region using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using VelriFen.Globals;
using VelriFen.ControllerFrame;
using WorkEnvironment = VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.WorkFlow;
using VelriFen.UCs.General2;
using VelriFen.UCs.PopupCtrl;
#endregion
namespace VelriFen.CtrlRelCls.Dgvs
{
    public class DGVColViCheck : IDisposable
    {
        protected DataGridView dgv = null;
        public string columnsAppcfg = "";
        public string columnViAppcfg = "";
        /// <summary>
        /// Visible column names in display order; null until LoadColumnViCnt first runs.
        /// </summary>
        private List<string> colViLs = null;
        /// <summary>
        /// Names offered as checkboxes in the popup.
        /// </summary>
        private List<string> colVis = null;
        protected Control clickCtrl = null;
        public DGVColViCheck()
        {

        }
        /// <summary>
        /// Only hooks DataSourceChanged; columns are not rearranged until the data source next
        /// changes or a checkbox is toggled.
        /// </summary>
        public DataGridView Dgv
        {
            get { return dgv; }
            set
            {
                dgv = value;
                try
                {
                    dgv.DataSourceChanged += new EventHandler(dgv_DataSourceChanged);
                }
                catch (Exception) { }
            }
        }
        void dgv_DataSourceChanged(object sender, EventArgs e)
        {
            coorColVi();
        }
        /// <summary>
        /// The null test makes this a one-time load: configuration keys changed after the first
        /// call are not reread, and later calls work from the in-memory colViLs with any edits made
        /// to it.
        /// </summary>
        protected void LoadColumnViCnt()
        {
            if (colViLs == null)
            {
                string s1 = WorkEnvironment.CWorkEnvRef.env.AppCfg[columnViAppcfg];
                colViLs = CCommon.StrSplitToList(s1, ",");
                string s2 = WorkEnvironment.CWorkEnvRef.env.AppCfg[columnsAppcfg];
                colVis = CCommon.StrSplitToList(s2, ",");
            }
        }
        protected void coorColVi()
        {
            LoadColumnViCnt();
            /// 2014-11-13 add
            string fmtStr = "";
            // An optional DateTimeFmtStr entry in the grid's Tag hashtable sets the display format
            // of every column whose ValueType is DateTime.
            if (Dgv.Tag != null && Dgv.Tag is System.Collections.Hashtable)
            {
                System.Collections.Hashtable hstb = Dgv.Tag as System.Collections.Hashtable;
                if (hstb.Contains("DateTimeFmtStr") && hstb["DateTimeFmtStr"].ToString() != "")
                    fmtStr = hstb["DateTimeFmtStr"].ToString();
            }
            if (fmtStr != "")
            {
                foreach (DataGridViewColumn dgvc in Dgv.Columns)
                {
                    if (dgvc.ValueType == typeof(DateTime))
                        dgvc.DefaultCellStyle.Format = fmtStr;
                }
            }
            /// end 2014-11-13
            foreach (DataGridViewColumn dgvc in Dgv.Columns)
            {
                // Hides every column that is not in the list; the loop below shows the listed ones
                // again.
                if (!colViLs.Contains(dgvc.Name))
                    dgvc.Visible = false;
            }
            // DisplayIndex follows the list order. For example, with the list "B,A", B shows
            // first and A second. Names with no matching column are skipped.
            int dispIdx = 0;
            for (int j = 0; j < colViLs.Count; j++)
            {
                if (Dgv.Columns.Contains(colViLs[j]))
                {
                    Dgv.Columns[colViLs[j]].Visible = true;
                    Dgv.Columns[colViLs[j]].DisplayIndex = dispIdx++;
                }
            }
        }
        public Control ClickCtrl
        {
            get { return clickCtrl; }
            set
            {
                clickCtrl = value;
                try
                {
                    clickCtrl.Click += new EventHandler(clickCtrl_Click);
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Each stage runs in its own try and logs a tagged message on failure, so one failed step
        /// does not stop the later ones.
        /// </summary>
        private void clickCtrl_Click(object sender, EventArgs e)
        {
            LoadColumnViCnt();
            CheckBoxListPanel chkPanel = null;
            try
            {
                chkPanel = new CheckBoxListPanel();
                chkPanel.chkCnts = new List<CheckBoxListPanel.CheckBoxCnt>();
                chkPanel.CheckChanged += new EventHandler<CheckBoxListPanel.CheckBoxSelEventArgs>(chkPanel_CheckChanged);
            }
            catch (Exception ex)
            {
                WorkEnvironment.CWorkEnvRef.env.LogWraper.WriteLogWithTime("chkPanel_new:" + ex.Message);
            }
            try
            {
                // The checkbox caption comes from the string resources by column name, and the box
                // starts checked when the column is currently visible.
                foreach (string key in colVis)
                {
                    CheckBoxListPanel.CheckBoxCnt cnt = new CheckBoxListPanel.CheckBoxCnt();
                    cnt.id = key.ToString();
                    cnt.txt = WorkEnvironment.CWorkEnvRef.env.StrRes.GetString(key);
                    if (colViLs.Contains(key))
                        cnt.bChecked = true;
                    else cnt.bChecked = false;
                    chkPanel.chkCnts.Add(cnt);
                }
            }
            catch (Exception ex)
            {
                WorkEnvironment.CWorkEnvRef.env.LogWraper.WriteLogWithTime("chkbox_intial:" + ex.Message);
            }
            try
            {
                chkPanel.InitialCheckBox(null);
            }
            catch (Exception ex)
            {
                WorkEnvironment.CWorkEnvRef.env.LogWraper.WriteLogWithTime("chkPanel_intial:" + ex.Message);
            }
            Popup PoPup = null;
            try
            {
                PoPup = new Popup(chkPanel);
            }
            catch (Exception ex)
            {
                WorkEnvironment.CWorkEnvRef.env.LogWraper.WriteLogWithTime("Popup_new:" + ex.Message);
            }
            // Follows the system's combo box animation setting: slide down on show and up on hide,
            // or no animation.
            if (System.Windows.Forms.SystemInformation.IsComboBoxAnimationEnabled)
            {
                PoPup.ShowingAnimation = PopupAnimations.Slide | PopupAnimations.TopToBottom;
                PoPup.HidingAnimation = PopupAnimations.Slide | PopupAnimations.BottomToTop;
            }
            else
            {
                PoPup.ShowingAnimation = PoPup.HidingAnimation = PopupAnimations.None;
            }
            try
            {
                // Shows the popup anchored to the control that was clicked.
                PoPup.Show(sender as Control);
            }
            catch (Exception ex)
            {
                WorkEnvironment.CWorkEnvRef.env.LogWraper.WriteLogWithTime("popup_SHOW:" + ex.Message);
            }
        }
        public DGVColViCheck(DataGridView dgv, Control clickCtrl,
            string columnsAppcfg, string columnViAppcfg)
        {
            this.columnsAppcfg = columnsAppcfg;
            this.columnViAppcfg = columnViAppcfg;
            this.Dgv = dgv;
            this.ClickCtrl = clickCtrl;
        }
        /// <summary>
        /// Acts only when the box state differs from the list, so a repeated event changes nothing.
        /// A newly checked column is appended and takes the last display position. The list is
        /// reapplied before it is saved.
        /// </summary>
        void chkPanel_CheckChanged(object sender, CheckBoxListPanel.CheckBoxSelEventArgs e)
        {
            bool bChecked = e.chkBox.Checked;
            string key = e.state.id;
            if (bChecked && !colViLs.Contains(key))
            {
                colViLs.Add(key);
                coorColVi();
                WorkEnvironment.CWorkEnvRef.env.AppCfg[columnViAppcfg] = CCommon.StrListToStr(colViLs, ",");
            }
            if (!bChecked && colViLs.Contains(key))
            {
                colViLs.Remove(key);
                coorColVi();
                WorkEnvironment.CWorkEnvRef.env.AppCfg[columnViAppcfg] = CCommon.StrListToStr(colViLs, ",");
            }
        }
        /// <summary>
        /// Removing a newly built delegate works because delegates with the same target and method
        /// compare equal.
        /// </summary>
        public void Dispose()
        {
            if (ClickCtrl != null)
                ClickCtrl.Click -= new EventHandler(clickCtrl_Click);
            if (Dgv != null)
                Dgv.DataSourceChanged -= new EventHandler(dgv_DataSourceChanged);
        }
    }
}
