/*
 * Controller that attaches column-width persistence to grids. It keeps one DGVColWidthChecker for
 * each DgvName value found in an element's parameter hashtable. Elements without a non-empty
 * DgvName are ignored and are not registered with the base class.
 */
#region using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VelriFen.Globals;
using VelriFen.ControllerFrame;
#endregion
namespace VelriFen.CtrlRelCls.Dgvs
{
    public class DGVColWidthCon:ControllerBase
    {
        protected Dictionary<string, DGVColWidthChecker> widthDics = new Dictionary<string, DGVColWidthChecker>();
        public DGVColWidthCon()
        {
        }
        public override void AddUIEle(object ctrl, System.Collections.Hashtable ctrlDic)
        {
            string dgvName = "";
            if (ctrlDic.Contains("DgvName") && ctrlDic["DgvName"] != null && ctrlDic["DgvName"].ToString() != "")
                dgvName = ctrlDic["DgvName"].ToString();
            if (dgvName == "") return;
            base.AddUIEle(ctrl, ctrlDic);
            DGVColWidthChecker colCheck = null;
            if (widthDics.ContainsKey(dgvName))
                colCheck = widthDics[dgvName];
            else
            {
                colCheck = new DGVColWidthChecker();
                widthDics.Add(dgvName, colCheck);
            }
            // Only grids configure the checker, and they need a ColWidthAppCfgKey entry. The key
            // is set before Dgv, so a new checker restores the widths once both are present. Other
            // elements just create or reuse the checker.
            if (ctrl is DataGridView)
            {
                colCheck.ColWidthAppCfg = ctrlDic["ColWidthAppCfgKey"].ToString();
                colCheck.Dgv = ctrl as DataGridView;
            }
            
        }
        /// <summary>
        /// Disposing unhooks the width handler, but the checker stays in widthDics under its name.
        /// </summary>
        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);
            System.Collections.Hashtable paramDic = null;
            if (ctrlDics.ContainsKey(ctrl))
                paramDic = ctrlDics[ctrl];
            if (paramDic == null) return;
            string dgvName = "";
            if (paramDic.Contains("DgvName") && paramDic["DgvName"] != null && paramDic["DgvName"].ToString() != "")
                dgvName = paramDic["DgvName"].ToString();
            if (dgvName == "") return;
            DGVColWidthChecker colCheck = null;
            if (widthDics.ContainsKey(dgvName))
                colCheck= widthDics[dgvName];
            if (colCheck != null)
                colCheck.Dispose();
        }
    }
}
