/*
 * On a click, exports every page of the DataGridView stored in env.Vars["ExportDgv"] to a CSV file
 * chosen by the user. The base click handler runs first. With no grid stored, the click does
 * nothing. Any exception shows a translated error box and is logged with the handler's name.
 */
using System;
using System.Windows.Forms;
using VelriFen.Globals;
using VelriFen.WorkFlow;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// 把ExportDgv变量指定的DataGridView的所有页记录导出到Csv。
    /// 101223
    /// </summary>
    public class ExportDgv2Csv : ControlClickCon
    {
        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
            try
            {
                base.ControlClickCon_Click(sender, e);
                DataGridView dgv = null;
                // The is-check also rejects null, so only a real DataGridView proceeds.
                if (env.Vars.ContainsKey("ExportDgv") && env.Vars["ExportDgv"] != null && env.Vars["ExportDgv"] is DataGridView)
                    dgv = env.Vars["ExportDgv"] as DataGridView;

                if (dgv == null) return;


                string strFileName = "";
                // Nothing is written unless the save dialog returns OK; strFileName receives the
                // chosen path by ref.
                if (CCommon.GetSavePath("CSV文件(*.csv)|*.csv", ".csv", env.StrRes.GetString("导出列表"), ref strFileName) == DialogResult.OK)
                {
                    CCommon.ExportDgvAllPage2Csv(dgv, strFileName);
                    MessageBox.Show(env.StrRes.GetString("导出成功。"));
                }
            }
            catch (Exception eR)
            {
                // The message box appears before the log is written, so the log entry is made only
                // after the user closes the box.
                MessageBox.Show(env.StrRes.GetString("导出出错！"));
                env.LogWraper.WriteLogWithTime("ExportDgv2Csv_ControlClickCon_Click:" + eR.Message);
            }
        }
    }
}
