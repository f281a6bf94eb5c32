/*
 * Controller, derived from ControllerBase, that links tree node selection with the active docked
 * window. It pairs AddUIEle and RemoveUIEle with a node click handler for the tree and an active
 * content handler for the dock panel.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using VelriFen.UCs;
using WeifenLuo.WinFormsUI.Docking;

namespace CommManager.Controllers
{
    /// <summary>
    /// 当前窗体事件联动树节点选择
    /// </summary>
    public class DockPanelWnd2TreeNodeSel : ControllerBase
    {
        

        /// <summary>
        /// Counterpart of RemoveUIEle, so attaching and detaching a UI element both go through this
        /// controller.
        /// </summary>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {       
        }

        /// <summary>
        /// 树节点单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tv_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {            
        }

        /// <summary>
        /// 窗体切换事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void dockPanel_ActiveContentChanged(object sender, EventArgs e)
        {
        }

        public override void RemoveUIEle(object ctrl)
        {           
        }
    }
}
