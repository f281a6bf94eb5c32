/*
 * Saves the widths of a DataGridView's columns to one configuration entry and restores them from
 * it. The entry is a comma-separated list of name=width pairs, such as Name=120,Age=40. Widths are
 * restored when either the grid or the configuration key is assigned, and saved again on every
 * width change.
 */
#region using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using WorkEnvironment = VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.Globals;
#endregion
namespace VelriFen.CtrlRelCls.Dgvs
{
    public class DGVColWidthChecker:IDisposable
    {
        protected DataGridView dgv = null;
        protected string colWidthAppCfg = "";
        public DGVColWidthChecker()
        {

        }
        public DataGridView Dgv
        {
            get { return dgv; }
            set 
            {
                dgv = value;
                try
                {
                    // Restores before hooking the width event; InitialDgvWidth returns early until
                    // both the grid and the key are set.
                    InitialDgvWidth();
                    dgv.ColumnWidthChanged += new DataGridViewColumnEventHandler(dgv_ColumnWidthChanged);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Writes the width of every column, not just the changed one, and replaces the whole
        /// entry.
        /// </summary>
        void dgv_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            List<string> lstStr = new List<string>();
            foreach (DataGridViewColumn dgc in dgv.Columns)
            {
                lstStr.Add(dgc.Name + "=" + dgc.Width.ToString());
            }
            WorkEnvironment.CWorkEnvRef.env.AppCfg.SetValue(colWidthAppCfg, CCommon.StrListToStr(lstStr, ","));
        }
        public string ColWidthAppCfg
        {
            get { return colWidthAppCfg; }
            set
            {
                colWidthAppCfg = value;
                try
                {
                    InitialDgvWidth();
                }
                catch (Exception) { }
            }
        }
        protected void InitialDgvWidth()
        {
            if (dgv == null || colWidthAppCfg == "")
                return;
            // The list is read before any width is set, so the saves that width changes trigger
            // during the loop do not affect it.
            List<string> lstStr = CCommon.StrSplitToList(WorkEnvironment.CWorkEnvRef.env.AppCfg[colWidthAppCfg], ",");
            if (lstStr != null && lstStr.Count > 0)
            {
                foreach (string str in lstStr)
                {
                    // Entries with no =, with a width that is not an integer, or naming a column
                    // the grid lacks are skipped. The column name is the text before the first =.
                    if (!str.Contains("=")) continue;
                    int width = 30;
                    string col = str.Substring(0, str.IndexOf("="));
                    if (int.TryParse(str.Substring(str.IndexOf("=") + 1), out width))
                    {
                        if (dgv.Columns.Contains(col))
                            dgv.Columns[col].Width = width;
                    }
                }
            }
        }

        public DGVColWidthChecker(DataGridView dgv, string colWidthAppCfg)
        {
            // Dgv is set first, and the restore is skipped there because the key is still empty;
            // assigning the key then performs it.
            this.Dgv = dgv;
            this.ColWidthAppCfg = colWidthAppCfg;
        }

        public void Dispose()
        {
            if (dgv != null)
                dgv.ColumnWidthChanged -= new DataGridViewColumnEventHandler(dgv_ColumnWidthChanged);
        }
    }
}
