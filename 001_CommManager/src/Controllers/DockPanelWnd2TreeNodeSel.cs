/*
 * Keeps the tree selection in step with the windows shown in the dock panel. Node clicks record
 * which node last opened each FormName. When the active content changes, the names of the shown
 * FrmUCContainer windows are gathered. If the selected node does not refer to one of them, the
 * node for the first name is selected and its ancestor chain is made visible. The remembered
 * clicked node is preferred, then the first leaf node with that name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelriFen.UCs;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using WeifenLuo.WinFormsUI.Docking;
using CommManager.Frms;
using System.Collections;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.MemBaseEx;

namespace CommManager.Controllers
{
    public class DockPanelWnd2TreeNodeSel : ControllerBase
    {
        protected TreeViewSwitch tv = null;
        protected DockPanel dockPanel = null;
        /// <summary>
        /// Maps a FormName to the node last clicked for it; later clicks overwrite earlier ones.
        /// </summary>
        protected Hashtable nodeSelFrm = new Hashtable();
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            if (ctrl is TreeViewSwitch)
            {
                tv = ctrl as TreeViewSwitch;
                tv.NodeMouseClick += new TreeNodeMouseClickEventHandler(tv_NodeMouseClick);
            }
            else if (ctrl is DockPanel)
            {
                dockPanel = ctrl as DockPanel;
                dockPanel.ActiveContentChanged += new EventHandler(dockPanel_ActiveContentChanged);
            }
        }
        //  记录被主动点击的节点和FormName的对应关系
        void tv_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node != null && e.Node.Tag != null && e.Node.Tag is Hashtable
                && (e.Node.Tag as Hashtable).Contains("FormName"))
            {
                string cntName = UIElePsr.ParseIfStr("FormName", e.Node.Tag as Hashtable, Mems);
                if (cntName != "")
                    nodeSelFrm[cntName] = e.Node;
            }
        }
        // 当主wnd变化时，同步主wnd与Node状态；
        void dockPanel_ActiveContentChanged(object sender, EventArgs e)
        {
            if (dockPanel != null && tv != null
                && dockPanel.ActiveContent != null
                )
            {
                List<DockContent> lsCnts =
                    DockPanelReadLoopTrigger.GetActiveCnts(dockPanel);
                List<string> lsFormNames = new List<string>();
                foreach(DockContent content in lsCnts)
                    if(content is FrmUCContainer)
                        lsFormNames.Add(content.Name);

                if (lsFormNames.Count > 0)
                {
                    // When the selected node already names a shown window, the selection is left
                    // alone.
                    if (!(tv.SelectedNode != null && tv.SelectedNode.Tag != null
                        && tv.SelectedNode.Tag is Hashtable
                        && (tv.SelectedNode.Tag as Hashtable).Contains("FormName")
                        && lsFormNames.Contains(UIElePsr.ParseIfStr("FormName", tv.SelectedNode.Tag as Hashtable, Mems))
                        ))
                    {
                        // The first shown FrmUCContainer in pane order decides which node to
                        // select.
                        string cntToSel = lsFormNames[0];
                        TreeViewNodeToUC toSelNode = null;
                        if (nodeSelFrm.Contains(cntToSel))
                            toSelNode = nodeSelFrm[cntToSel] as TreeViewNodeToUC;
                        if (toSelNode == null)
                        {
                            // Fallback search: the first node with no children whose FormName
                            // matches.
                            List<TreeViewNodeToUC> nodes = tv.GetAllNodes("", "");
                            foreach (TreeViewNodeToUC node in nodes)
                            {
                                if (node.Tag != null && node.Tag is Hashtable && (node.Tag as Hashtable).Contains("FormName")
                                    && UIElePsr.ParseIfStr("FormName", node.Tag as Hashtable, Mems) == cntToSel
                                    && node.Nodes.Count <= 0)
                                {
                                    toSelNode = node;
                                    break;
                                }
                            }
                        }
                        if (toSelNode != null)
                        {
                            // 当选中时进行的处理；
                            List<TreeViewNodeToUC> pNodesToShow = new List<TreeViewNodeToUC>();
                            bool bShow = true;
                            // Walks upward through hiddenParent until it reaches the node named
                            // RootRoot, so every chain is expected to end there. RootRoot itself
                            // is not collected.
                            for (TreeViewNodeToUC node = toSelNode; node.Name != "RootRoot"; node = node.hiddenParent)
                            {
                                // If any node on the chain has a Vi setting that evaluates false,
                                // nothing is made visible and the selection does not change.
                                if (node.Tag != null && node.Tag is Hashtable
                                    && (node.Tag as Hashtable).Contains("Vi")
                                    && !UIElePsr.ParseVi(node.Tag as Hashtable, Mems, false))
                                {
                                    bShow = false;
                                    break;
                                }
                                pNodesToShow.Add(node);
                            }
                            if (bShow)
                            {
                                foreach (TreeViewNodeToUC pNode in pNodesToShow)
                                    if (pNode.Name != "RootRoot")
                                        pNode.Visible = true;
                                tv.SelectedNode = toSelNode;
                            }
                        }
                    }
                }
            }
        }

        public override void RemoveUIEle(object ctrl)
        {
            // Any removal detaches the panel handler; the tree's NodeMouseClick handler stays
            // attached.
            if (dockPanel != null)
                dockPanel.ActiveContentChanged -= new EventHandler(dockPanel_ActiveContentChanged);
        }
    }
}
