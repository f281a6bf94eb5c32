/*
 * Connects a navigation tree to a split layout. The tree fills the left panel, and selecting a
 * node shows that node's related user control, either in a bordered panel or directly in the right
 * splitter panel. AddUIEle collects the header label, tree, panels and split container as the
 * binder hands them over, and SwitchToTreeView installs the tree once the left panel is known.
 * Selection runs from tv_AfterSelect into SelNode, which updates the header, writes the node's
 * value to the "CurSelTreenode" address, sends a memory-change message and switches the read loop.
 * A "VerChange" message swaps in a fresh tree from the IoC context and reselects the previously
 * selected node by its text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using VelriFen.ControllerFrame;
using VelriFen.WorkFlow;
using VelriFen.UCs;
using VelriFen.Globals;

using CommManager.CusCls;

namespace CommManager.Controllers
{
    public class TreeViewSwitchCon2 : ControllerBase ,IRebootReadLoop
    {
        #region 重写
        public override void Initial()
        {
           
        }
        protected Label lblHeader = null;
        protected TreeViewSwitch tv = null;
        protected UCBorderClrPannel pannel = null;
        protected SplitterPanel tvPannel = null;
        protected SplitterPanel rightPannel = null;
        protected SplitContainer rightSplitContainer = null;
        /// <summary>
        /// Takes the node as object so it can be queued through BeginInvoke with a WorkBody
        /// delegate. It hides the node's control on every call but adds it to the bordered panel
        /// only once, so SelNode must make it visible afterwards.
        /// </summary>
        protected void AddCtrl2Panel(object para )
        {
            TreeViewNodeToUC node = para as TreeViewNodeToUC;

            if (node.RelateUC == null) return;
            node.RelateUC.Visible = false;

            if (!pannel.Controls.Contains(node.RelateUC))
            {
                if (node.RelateUC is UCBaseController)
                {
                    (node.RelateUC as UCBaseController).BackColor = Color.Transparent;
                }

                pannel.Controls.Add(node.RelateUC);
                pannel.BHoriMiddle = true;
            }

          
        }
        private bool bInitialedPanelCnt = false;
        /// <summary>
        /// Waits in a one-second polling loop until AddUIEle has set both pannel and tv, so it must
        /// not run on the thread that delivers AddUIEle. It then queues each node's control onto
        /// the panel's thread, 100 ms apart.
        /// </summary>
        protected void InitialPanelCnt(object para )
        {
            if (bInitialedPanelCnt) return;
            // The flag is set before the wait, so a second call returns at once even while the
            // first is still waiting.
            bInitialedPanelCnt = true;

            while (pannel == null || tv == null)
            {
                System.Threading.Thread.Sleep(1000);

            }

            List<TreeViewNodeToUC> nodesRelateUC = tv.GetAllNodes("", "");
            foreach (TreeViewNodeToUC node in nodesRelateUC)
            {
                System.Threading.Thread.Sleep(100);
                pannel.BeginInvoke(new WorkBody(AddCtrl2Panel), node);
            }
        }

        /// <summary>
        /// Controls can arrive in any order. If the tree comes before the left panel,
        /// SwitchToTreeView only stores it, and the Left panel branch below installs the stored
        /// tree.
        /// </summary>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);

            if (ctrl is Label)
                lblHeader = ctrl as Label;
            else if (ctrl is TreeViewSwitch)
            {
                SwitchToTreeView(ctrl as TreeViewSwitch);
            }
            else if (ctrl is UCBorderClrPannel )
                pannel = ctrl as UCBorderClrPannel;
            else if (ctrl is SplitterPanel)
            {
                // Only a SplitterPanel tagged Pos=Left hosts the tree. Any other SplitterPanel,
                // including one with no Pos entry, becomes the right panel, and a later one
                // replaces an earlier one.
                if (ctrlDic.Contains("Pos") && ctrlDic["Pos"].ToString()== "Left")
                {
                    tvPannel  = ctrl as SplitterPanel;
                    SwitchToTreeView(tv);
                }
                else
                    rightPannel = ctrl as SplitterPanel;
            }
            else if (ctrl is SplitContainer )
            {
                rightSplitContainer = ctrl as SplitContainer;
            }
        }

        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);

            try
            {

                // Exceptions from detaching the handler are swallowed, so removal never fails
                // here.
                if (ctrl is TreeViewSwitch)
                    ((ctrl as TreeViewSwitch) as TreeView).AfterSelect -= new TreeViewEventHandler(tv_AfterSelect);
            }
            catch (System.Exception ex)
            {
            }
        }
        /// <summary>
        /// Stores the tree even when tvPannel is still null. A null tree clears the left panel, the
        /// header and the bordered panel. If the tree is already in the left panel, nothing else
        /// happens, so the handler is attached only once per install. Any exception is swallowed,
        /// which can leave a switch partly applied.
        /// </summary>
        public void SwitchToTreeView(TreeViewSwitch tv)
        {
            
            try
            {
                this.tv = tv;
                if (tvPannel == null) return;
                if (tv == null)
                {
                    tvPannel.Controls.Clear();

                    if(lblHeader !=null)
                    lblHeader.Text = "";

                    if (pannel != null)
                        pannel.Controls.Clear();
                }
                else
                {
                    if (!tvPannel.Controls.Contains(this.tv))
                    {
                        tvPannel.Controls.Clear();
                        tvPannel.Controls.Add(this.tv);

                        env.UIControllerBinder.GetCtrlDicAndParseController(tv);
                        tv.Dock = DockStyle.Fill;
                        ((TreeView)tv).AfterSelect += new TreeViewEventHandler(tv_AfterSelect);
                        tv.BringToFront();

                        // The tree's Tag must be a Hashtable; otherwise the catch below ends the
                        // switch before fonts and related controls are set.
                        Hashtable hashTv = tv.Tag as Hashtable;

                        //设置字体,
                        Font f = new Font("宋体", 9f);
                        Font fChild = SystemFonts.MenuFont;
                        // Nodes whose hiddenParent is named RootRoot get the first configured
                        // font, defaulting to 9 pt. All other nodes get the second, defaulting to
                        // the system menu font.
                        if (hashTv.Contains("树杈节点字体设置") && hashTv["树杈节点字体设置"] is Font)
                            f = hashTv["树杈节点字体设置"] as Font;
                        if (hashTv.Contains("叶子节点字体设置") && hashTv["叶子节点字体设置"] is Font)
                            fChild = hashTv["叶子节点字体设置"] as Font;

                        List<TreeViewNodeToUC> nodesRelateUC = tv.GetAllNodes("", "");
                        foreach (TreeViewNodeToUC node in nodesRelateUC)
                            if (node.hiddenParent != null && node.hiddenParent.Name == "RootRoot")
                                node.NodeFont = f;
                            else
                                node.NodeFont = fChild;

                        tv.Refresh();

                        // A node's RelateUC is replaced only when its tag yields a UserControl;
                        // otherwise the node keeps whatever control it already had.
                        foreach (TreeViewNodeToUC node in nodesRelateUC)
                        {
                            Hashtable ht = node.Tag as Hashtable;
                            object uc = CCommon.GetObjInHtReNull("RelateUC", ht);
                            if (uc != null && uc is UserControl)
                                node.RelateUC = uc as UserControl;
                        }
                        if (lblHeader != null)
                            lblHeader.Text = "";

                        if (pannel != null)
                            pannel.Controls.Clear();
                    }
                }
            }
            catch (System.Exception ex)
            {
            }
        }
        /// <summary>
        /// MemChanged is consumed here without reaching the base handler. Types not listed below go
        /// to the base handler.
        /// </summary>
        public override void MsgHandlerBody(CMsg msg)
        {
            switch (msg.MsgType)
            {
                case EMsgType.LanguageChanged:
                    {
                        // Does nothing when no node is selected; assumes the header label exists.
                        TreeViewNodeToUC node =(TreeViewNodeToUC) tv.SelectedNode;
                        if (node == null)
                            break;
                        // PanelHeader, when not empty, is the resource key in place of the node
                        // text.
                        if (node.PanelHeader != "")
                            lblHeader.Text = StrRes.GetString(node.PanelHeader);
                        else
                            lblHeader.Text = StrRes.GetString (node.Text);

                        break;
                    }
                case EMsgType.MemChanged:
                    {
                        break;
                    }

                case EMsgType.Custom:
                    if (msg.MsgTypeStr == "VerChange")
                    {
                        //更新树控件
                        if (SpringIoc.Cxt.ContainsObject("naviTree"))
                        {
                            // The new tree must be a TreeViewSwitch; a null here would throw on
                            // the next line.
                            TreeViewSwitch tvNew = (SpringIoc.Cxt["naviTree"] as TreeViewSwitch);
                            env.UIControllerBinder.UpdateCtrlDic(tvNew);
                            SwitchToTreeView(tvNew);
                            if (tvNew.Nodes.Count > 0)
                                tvNew.Nodes[0].Expand();
                            // n is captured before the fallback selection below. If nothing was
                            // selected, the fallback node becomes selected but strNodeName stays
                            // "" and the search for the old node is skipped.
                            TreeNode n = tvNew.SelectedNode;
                            if ((n == null))
                            {
                                if(tvNew.SelectedNodes.Count > 0)
                                tvNew.SelectedNode = tvNew.SelectedNodes[0] ;
                            }
                            string strNodeName = (n == null) ? "" : n.Text;
                            if (strNodeName != "")
                            {
                                // Each node whose text matches is tested in turn. The first one
                                // whose whole path up to RootRoot passes the visibility check is
                                // revealed with its ancestors and selected.
                                List<TreeViewNodeToUC> nodesRelateUC = tvNew.GetAllNodes("", strNodeName);
                                foreach (TreeViewNodeToUC nd in nodesRelateUC)
                                {
                                    ///-----------------设置选中指定节点------------------
                                    List <TreeViewNodeToUC> parentNodes= new List<TreeViewNodeToUC>();
                                    bool bVisible = true;
                                    TreeViewNodeToUC node = nd;
                                    // Every candidate's hiddenParent chain must end at a node
                                    // named RootRoot. A node carrying a "Vi" entry for which
                                    // ParseVi returns false hides the whole candidate.
                                    while (node.Name != "RootRoot")
                                    {
                                        if (node.Tag != null && node.Tag is Hashtable && (node.Tag as Hashtable).Contains("Vi")&&
                                           !this.UIElePsr.ParseVi(node.Tag as Hashtable, this.Mems,false))
                                        {
                                            bVisible = false;
                                            break;
                                        }

                                        node = node.hiddenParent;
                                        // The list ends with RootRoot itself, which is why the
                                        // reveal loop skips that name.
                                        parentNodes.Add(node);

                                    }
                                    if (bVisible)
                                    {
                                        foreach (TreeViewNodeToUC parent in parentNodes)
                                            if (parent.Name != "RootRoot")
                                                parent.Visible = true;
                                        nd.Visible = true;
                                        tvNew.SelectedNode = nd;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    break;
                default:
                    base.MsgHandlerBody(msg);
                    break;
            }
        }

        /// <summary>
        /// Hides every bordered-panel child except the node's control, then publishes the node's
        /// selection value before showing the control.
        /// </summary>
        public virtual void SelNode(TreeViewSwitch tv, TreeViewNodeToUC node)
        {
            if (node.PanelHeader != "")
                lblHeader.Text = StrRes.GetString(node.PanelHeader);
            else
                lblHeader.Text = StrRes.GetString(((TreeNode)node).Text);

            foreach (Control ctrl in pannel.Controls)
                if (ctrl != node.RelateUC)
                    ctrl.Visible = false;


            ushort iVal = 0;

            Hashtable ht = node.Tag as Hashtable;
            if (ht != null && ht.Contains("CurSelTreenode"))
            {
                // A missing key or unparsable text leaves 0. For example, "3" gives 3, while
                // "70000" is outside the ushort range, so TryParse fails and 0 is written.
                ushort.TryParse(ht["CurSelTreenode"].ToString(), out iVal);
            }

            VelriFen.ControllerFrame.MemAddress ma = this.GetAddrFrmUIRef("CurSelTreenode");
          
            // The memory write and the change message happen only when this controller has a UI
            // reference named CurSelTreenode.
            if (ma != null)
            {

                Mems.SetAlignmentOrBitLenValue (ma,(ulong)iVal );
    
                this.SendMemChangeMsg((MemAddress)ma, null, null, null);
            }

            if (node.RelateUC != null)
            {
                bool isRightPannel = false;
                // "DirectRightPanel" equal to "1" docks the control straight into the right panel
                // and bypasses the bordered panel. Any other value brings the split container
                // forward and uses the bordered panel.
                if (ht != null && ht.Contains("DirectRightPanel") && ht["DirectRightPanel"].ToString() == "1")
                    isRightPannel = true;
                if (isRightPannel)
                {
                    if (rightPannel != null && !rightPannel.Controls.Contains(node.RelateUC))
                    {
                        node.RelateUC.Dock = DockStyle.Fill;
                        rightPannel.Controls.Add(node.RelateUC);
                    }

                    node.RelateUC.BringToFront();
                }
                else
                {
                    if (rightSplitContainer != null)
                    {
                        rightSplitContainer.BringToFront();
                    }
                    AddCtrl2Panel(node);
                    node.RelateUC.Visible = true;
                    node.RelateUC.BringToFront();

                }
                 

            }

           // The node's tag Hashtable is passed on as the description of the read loop to switch
           // to.
           if (ReadLooper != null && node.Tag != null && node.Tag is Hashtable && node.Tag is Hashtable)
               ReadLooper.Switch2ReadLoop(node.Tag as Hashtable );

        }

        protected IReadLooper readLooper = null;
        /// <summary>
        /// Resolved lazily from the IoC context under "ReadLooper" and cached once found. While it
        /// is absent, every get repeats the lookup and returns null. The setter overrides the
        /// lookup.
        /// </summary>
        public virtual IReadLooper ReadLooper
        {
            get
            {
                if (readLooper == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("ReadLooper"))
                    readLooper = SpringIoc.Cxt["ReadLooper"] as IReadLooper;
                return readLooper;
            }
            set { readLooper = value; }
        }

        #endregion

        #region 事件
        /// <summary>
        /// The sender is cast with as, so a sender that is not a TreeViewSwitch reaches SelNode as
        /// null.
        /// </summary>
        private void tv_AfterSelect(object sender, TreeViewEventArgs e)
        {


            TreeViewNodeToUC node = (TreeViewNodeToUC)e.Node;
            TreeViewSwitch tv = sender as TreeViewSwitch;



            SelNode(tv, node);
         
        }
        #endregion

        #region IRebootReadLoop 成员

        /// <summary>
        /// Acts only when deviceInfo's text is "remote", and deviceInfo must be non-null. It passes
        /// the navigation tree's selected node to the separate tree controller so that controller
        /// can set its read interval.
        /// </summary>
        public void RebootReadLoop(object deviceInfo)
        {
            if (deviceInfo.ToString() == "remote")
            {
                if ( SpringIoc.Cxt.ContainsObject ("treeCon") && SpringIoc.Cxt.ContainsObject("naviTree"))
                {
                    TreeViewSwitchCon treeCon = SpringIoc.Cxt["treeCon"] as TreeViewSwitchCon;
                    treeCon.SetLoopReadInterval(((SpringIoc.Cxt["naviTree"])as TreeView).SelectedNode  as TreeViewNodeToUC);
                }
            }
        }

        #endregion
    }

   
   
}
