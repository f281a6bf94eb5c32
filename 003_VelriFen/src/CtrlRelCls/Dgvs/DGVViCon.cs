/*
 * Controller that groups UI elements by their DgvName parameter and gives each group one
 * DGVColViCheck. The grid element supplies the two configuration keys and the grid itself, and any
 * other Control becomes the click trigger for the column popup. Elements without a non-empty
 * DgvName are ignored and are not registered with the base class.
 */
#region using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
#endregion
namespace VelriFen.CtrlRelCls.Dgvs
{
    public class DGVViCon:ControllerBase
    {
        protected Dictionary<string, DGVColViCheck> viDics = new Dictionary<string, DGVColViCheck>();
        public DGVViCon()
        {
        }
        public override void AddUIEle(object ctrl, System.Collections.Hashtable ctrlDic)
        {
            string dgvName="";
            if (ctrlDic.Contains("DgvName") && ctrlDic["DgvName"] != null && ctrlDic["DgvName"].ToString() != "")
                dgvName = ctrlDic["DgvName"].ToString();
            if (dgvName == "") return;
            base.AddUIEle(ctrl, ctrlDic);
            DGVColViCheck colCheck = null;
            if (viDics.ContainsKey(dgvName))
                colCheck = viDics[dgvName];
            else
            {
                colCheck = new DGVColViCheck();
                viDics.Add(dgvName, colCheck);
            }
            // Keys are set before Dgv. The grid and its trigger may be added in either order
            // because both land on the same checker. An element that is not a Control is
            // registered but changes nothing on the checker.
            if (ctrl is DataGridView)
            {
                colCheck.columnsAppcfg = ctrlDic["ColumnsAppcfgKey"].ToString();
                colCheck.columnViAppcfg = ctrlDic["ColumnViAppcfgKey"].ToString();
                colCheck.Dgv = ctrl as DataGridView;
            }
            else if (ctrl is Control)
            {
                colCheck.ClickCtrl = ctrl as Control;
            }
        }
        /// <summary>
        /// Disposing unhooks both handlers but leaves the checker in viDics.
        /// </summary>
        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);
            System.Collections.Hashtable paramDic = null;
            if (ctrlDics.ContainsKey(ctrl))
                paramDic = ctrlDics[ctrl];
            if (paramDic == null) return;
            string dgvName="";
            if (paramDic.Contains("DgvName") && paramDic["DgvName"] != null && paramDic["DgvName"].ToString() != "")
                dgvName = paramDic["DgvName"].ToString();
            if (dgvName == "") return;
            DGVColViCheck colCheck = null;
            if (viDics.ContainsKey(dgvName))
                colCheck= viDics[dgvName];
            if (colCheck != null)
                colCheck.Dispose();
        }
    }
}
