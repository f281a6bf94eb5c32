/*
 * On a click, writes the column names and values of the single DataGridViewRow stored in
 * env.Vars["ExportGridRow"] to a CSV file chosen by the user. The row is turned into a name/value
 * dictionary before the save dialog opens, and it is exported only if the dialog returns OK.
 * Exceptions show a translated error box and are logged.
 */
using System;
using System.Windows.Forms;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using System.Collections.Generic;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// 导出单个Dgvr的col name/value到csv.
    /// 110322
    /// </summary>
    public class ExportSingleDgvRow2Csv : ControlClickCon
    {
        /// <summary>
        /// Kept as a field but reset at the start of every click, so a row from an earlier click is
        /// never reused.
        /// </summary>
        DataGridViewRow dgvr = null;
        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
            try
            {
                base.ControlClickCon_Click(sender, e);
                dgvr = null;
                if (env.Vars.ContainsKey("ExportGridRow"))
                    dgvr = env.Vars["ExportGridRow"] as DataGridViewRow;
                // A missing key, or a value that is not a DataGridViewRow, leaves dgvr null and
                // ends the click quietly.
                if (dgvr == null) return;

                Dictionary<string,string> resultLs = CCommon.Dgvr2KeyValues(dgvr);

                string strFileName = "";
                if (CCommon.GetSavePath("CSV文件(*.csv)|*.csv", ".csv", env.StrRes.GetString("导出条目"), ref strFileName) == DialogResult.OK)
                {
                    // The pair count is passed as the column count, with true as the last
                    // argument.
                    int colCount = resultLs.Count;
                    CCommon.ExportKeyValue2Csv(resultLs,strFileName, colCount, true);
                }
            }
            catch (Exception eR)
            {
                MessageBox.Show(env.StrRes.GetString("导出出错！"));
                env.LogWraper.WriteLogWithTime("ExportSingleDgvRow2Csv_ControlClickCon_Click:" + eR.Message);
            }
        }
    }
}
