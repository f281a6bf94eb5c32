/*
 * Supplies a context menu for the rows of a pageable grid list and, before it opens, publishes
 * what was right-clicked into the environment's shared Vars. The clicked row is selected, and the
 * first current object goes under globalVarKeyStr and ExportObj. The grid and the row go under
 * ExportDgv and ExportGridRow, so menu commands can read them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using WorkEnvironment = VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.Globals;
using VelriFen.UCs;

namespace VelriFen.CtrlRelCls.Dgvs
{
    public class dgvContextMenuer
    {
        protected UCDGVPagableList dgv = null;
        protected string globalVarKeyStr = "";
        protected ContextMenuStrip cxtMenuStrip = null;

        public dgvContextMenuer()
        { }
        /// <summary>
        /// Hooks both grid events at construction.
        /// </summary>
        public dgvContextMenuer(UCDGVPagableList dgv, 
            ContextMenuStrip cxtMenuStrip,
            string globalVarKeyStr)
        {
            this.cxtMenuStrip = cxtMenuStrip;
            this.globalVarKeyStr = globalVarKeyStr;
            this.dgv = dgv;
            this.dgv.dataGridView1.CellContextMenuStripNeeded += new DataGridViewCellContextMenuStripNeededEventHandler(dgv_CellContextMenuStripNeeded);
            this.dgv.dataGridView1.CellMouseUp += new DataGridViewCellMouseEventHandler(dgv_CellMouseUp);
        }

        /// <summary>
        /// Mono's grid never raises CellContextMenuStripNeeded: there a right click on a cell asks for
        /// the menu the same way and shows it.
        /// </summary>
        void dgv_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || Type.GetType("Mono.Runtime") == null)
                return;
            DataGridViewCellContextMenuStripNeededEventArgs args = new DataGridViewCellContextMenuStripNeededEventArgs(e.ColumnIndex, e.RowIndex);
            dgv_CellContextMenuStripNeeded(sender, args);
            if (args.ContextMenuStrip != null)
                args.ContextMenuStrip.Show(Control.MousePosition);
        }

        /// <summary>
        /// The range test excludes header cells, whose index is -1. For those, both object entries
        /// are cleared and no menu is given, while ExportDgv and ExportGridRow keep their earlier
        /// values.
        /// </summary>
        void dgv_CellContextMenuStripNeeded(object sender, DataGridViewCellContextMenuStripNeededEventArgs e)
        {
            try
            {
                if (e.RowIndex < dgv.dataGridView1.Rows.Count && e.RowIndex > -1)
                {
                    // A right click does not select a row by itself, so the clicked row is
                    // selected before the current objects are read.
                    dgv.dataGridView1.Rows[e.RowIndex].Selected = true;
                    List<IDataObjForDataGridView> lstOfSelObj = dgv.GetCurObjs();
                    if (lstOfSelObj != null && lstOfSelObj.Count > 0)
                    {
                        WorkEnvironment.CWorkEnvRef.env.Vars[globalVarKeyStr] =
                            lstOfSelObj[0];
                        WorkEnvironment.CWorkEnvRef.env.Vars["ExportObj"] =
                    lstOfSelObj[0];
                    }
                    else
                    {
                        // With no current object both entries are cleared, so menu commands do not
                        // act on an earlier object.
                        WorkEnvironment.CWorkEnvRef.env.Vars[globalVarKeyStr] = null;
                        WorkEnvironment.CWorkEnvRef.env.Vars["ExportObj"] = null;
                    }
                    // A null menu leaves e.ContextMenuStrip untouched, so the grid shows whatever
                    // menu it would otherwise use.
                    if (cxtMenuStrip != null)
                        e.ContextMenuStrip = cxtMenuStrip;
                    WorkEnvironment.CWorkEnvRef.env.Vars["ExportDgv"] = dgv.dataGridView1;
                    WorkEnvironment.CWorkEnvRef.env.Vars["ExportGridRow"] = dgv.dataGridView1.Rows[e.RowIndex];
                }
                else
                {
                    WorkEnvironment.CWorkEnvRef.env.Vars[globalVarKeyStr] = null;
                    WorkEnvironment.CWorkEnvRef.env.Vars["ExportObj"] = null;
                }
            }
            catch (Exception ex)
            {
                WorkEnvironment.CWorkEnvRef.env.LogWraper.WriteLogWithTime("dataGridView1_CellContextMenuStripNeeded:" + ex.Message);
            }
        }
    }
}
