/*
 * Drives a navigation tree that swaps the content shown in a side panel and sets up the Modbus
 * polling for whichever node is selected. AddUIEle collects the header label, tree, content panel
 * and splitter panels as the UI framework hands them over, and SwitchToTreeView attaches the tree
 * once its panel is known. Selecting a node runs SelNode, which shows the node's control and then
 * SetLoopReadInterval. That method builds one function-54 read command into tabCmds and programs
 * the tRemoteMonitor timer, whose ticks send the command through LinkModel. Replies come back as
 * ComCmdResult messages, which copy the data into the "MemRemote" memory block and announce the
 * change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelriFen.UCs;
using System.Windows.Forms;
using VelriFen.ModbusBase;
using VelriFen.ModbusBase.TransRel;
using System.Threading;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame;
using Spring.Objects.Factory;
using CommManager.CusCls;
using System.Drawing;
using VelriFen;
using System.Data;


namespace CommManager.Controllers
{
    public class TreeViewSwitchCon : VelriFen.ControllerFrame.ControllerBase,
        CusCls.IRebootReadLoop
    {
        /// <summary>
        /// Sets the default poll period of 3000 ms and attaches the tick handler once.
        /// SetLoopReadInterval later overrides the interval for each selected node.
        /// </summary>
        public override void Initial()
        {
            tRemoteMonitor.Interval = 3000;
            tRemoteMonitor.Tick += new EventHandler(tRemoteMonitor_Tick);
        }

        public virtual CommManager.CusCls.LinkModel LinkModel
        {
            get
            {
                // The model is looked up in the Spring context lazily and cached after the first
                // hit. It stays null, and the lookup is retried on every access, while the context
                // is missing or has no "LinkModel" object.
                if (linkModel == null
                    && VelriFen.ControllerFrame.SpringIoc.Cxt != null &&
                    VelriFen.ControllerFrame.SpringIoc.Cxt.ContainsObject("LinkModel"))
                    linkModel = VelriFen.ControllerFrame.SpringIoc.Cxt["LinkModel"] as CommManager.CusCls.LinkModel;
                return linkModel;
            }
            set
            {
                // An assigned value takes precedence, because the getter only consults the context
                // while the field is null.
                linkModel = value;
            }
        }


        public virtual CommManager.CusCls.LinkModelOftenLogic LinkModelOftenLogic
        {
            get
            {
                // This uses the same lazy, cached Spring lookup as LinkModel, keyed by
                // "LinkModelOftenLogic".
                if (linkModelOftenLogic == null
                    && VelriFen.ControllerFrame.SpringIoc.Cxt != null &&
                    VelriFen.ControllerFrame.SpringIoc.Cxt.ContainsObject("LinkModelOftenLogic"))
                    linkModelOftenLogic = VelriFen.ControllerFrame.SpringIoc.Cxt["LinkModelOftenLogic"] as CommManager.CusCls.LinkModelOftenLogic;
                return linkModelOftenLogic;
            }
            set
            {
                linkModelOftenLogic = value;
            }
        }

        /// <summary>
        /// Docks a node's related control into the content panel in a hidden state; SelNode decides
        /// when it becomes visible. Nodes without a related control are ignored.
        /// </summary>
        protected void AddCtrl2Panel(object para)
        {
            TreeViewNodeToUC curNode = para as TreeViewNodeToUC;
            if (curNode.RelateUC == null)
                return;

            // The control is hidden before the add, so attaching it never shows a page that is not
            // selected.
            curNode.RelateUC.Visible = false;

            Form form = new Form();
            // The Contains check makes repeated calls for the same node harmless, so both SelNode
            // and InitialPanelCnt can call this.
            if (!pannel.Controls.Contains(curNode.RelateUC))
            {
                if (curNode.RelateUC is UCBaseController)
                {
                    VelriFen.UCs.UCBaseController ucb = curNode.RelateUC as VelriFen.UCs.UCBaseController;
                    ucb.BackColor = Color.Transparent;
                }
                pannel.Controls.Add(curNode.RelateUC);
                pannel.BHoriMiddle = true;
            }
        }

        /// <summary>
        /// Preloads every node's control into the content panel, one node at a time. It runs at
        /// most once per controller, and the flag is set before waiting so a second call returns at
        /// once.
        /// </summary>
        protected void InitialPanelCnt(object para)
        {
            if (bInitialedPanelCnt)
                return;
            bInitialedPanelCnt = true;
            // Polls once per second until AddUIEle has supplied both the content panel and the
            // tree. Calling this on the thread that is meant to deliver them would block it.
            while (pannel == null || tv == null)
            {
                Thread.Sleep(1000);
            }

            List<TreeViewNodeToUC> Nodelist =
                tv.GetAllNodes("", "");
            foreach (TreeViewNodeToUC node in Nodelist)
            {
                Thread.Sleep(100);
                // BeginInvoke queues AddCtrl2Panel onto the panel's owning thread, because
                // Controls may only be changed there. The 100 ms sleep spaces the posts so the UI
                // thread is not flooded.
                pannel.BeginInvoke(new WorkBody(AddCtrl2Panel), new object[] { node });
            }
        }

        /// <summary>
        /// Routes each control the framework reports into the matching field, chosen by its runtime
        /// type. The base class sees the control first.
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
            else if (ctrl is UCBorderClrPannel)
            {
                pannel = ctrl as UCBorderClrPannel;
            }
            else if (ctrl is SplitterPanel)
            {
                // A splitter panel whose "Pos" entry is "Left" hosts the tree; any other splitter
                // panel becomes the direct right-hand target used by DirectRightPanel nodes.
                if (ctrlDic.Contains("Pos")
                    && ctrlDic["Pos"].ToString() == "Left")
                {
                    tvPannel = ctrl as SplitterPanel;
                    // A tree may have arrived before its panel, and SwitchToTreeView only stored
                    // it then. Re-running it here attaches that tree now that tvPannel exists.
                    SwitchToTreeView(tv);
                }
                else
                {
                    rightPannel = ctrl as SplitterPanel;
                }
            }
            else if (ctrl is SplitContainer)
            {
                rightSplitContainer = ctrl as SplitContainer;
            }
        }

        public override void RemoveUIEle(Object ctrl)
        {
            // Constructing a new delegate for the same method and instance is enough for -= to
            // detach the handler added in SwitchToTreeView.
            base.RemoveUIEle(ctrl);
            try
            {
                if (ctrl is TreeViewSwitch)
                {
                    (ctrl as TreeViewSwitch).AfterSelect -= new TreeViewEventHandler(tv_AfterSelect);
                }
            } catch(Exception e)
            { }
        }

        /// <summary>
        /// Makes the given tree the current navigation tree. Passing null clears the tree panel,
        /// the header and the content panel. Any exception is swallowed, so a failure leaves the UI
        /// partly updated with no report.
        /// </summary>
        public void SwitchToTreeView(TreeViewSwitch tv)
        {

            try
            {
               
            // The tree is stored before the panel check, so AddUIEle can finish attaching it
            // later.
            this.tv = tv;
            if (tvPannel == null)
                return;
            if (tv == null)
            {
                tvPannel.Controls.Clear();
                if (lblHeader != null)
                    lblHeader.Text = "";
                if (pannel != null)
                    pannel.Controls.Clear();
            }
            else
            {
                // If this tree is already in the panel, nothing is rebuilt, which avoids adding a
                // second AfterSelect subscription.
                if (tvPannel.Controls.Contains(this.tv))
                {
                }
                else
                {

                    tvPannel.Controls.Clear();
                    tvPannel.Controls.Add(this.tv);

                    // The framework parses the tree's own configuration and controllers before the
                    // nodes are styled and read below.
                    env.UIControllerBinder.GetCtrlDicAndParseController(
                        tv);
                    tv.Dock = DockStyle.Fill;
                    tv.AfterSelect += new TreeViewEventHandler(tv_AfterSelect);
                    tv.BringToFront();

                    // The tree's Tag is expected to be a Hashtable of settings. Each font entry
                    // only replaces its default when it is present and really holds a Font.
                    Hashtable htTVCfg = tv.Tag as Hashtable;
                    Font fnt1 = new Font("宋体", 9);
                    Font fnt2 = SystemFonts.MenuFont;
                    if (htTVCfg.Contains("树杈节点字体设置") && htTVCfg["树杈节点字体设置"] is Font)
                        fnt1 = htTVCfg["树杈节点字体设置"] as Font;
                    if (htTVCfg.Contains("叶子节点字体设置") && htTVCfg["叶子节点字体设置"] is Font)
                        fnt2 = htTVCfg["叶子节点字体设置"] as Font;
                    List<TreeViewNodeToUC> lsTVN =
                tv.GetAllNodes("", "");

                    // Nodes whose hidden parent is the "RootRoot" node are top-level branches and
                    // get the first font; every deeper node gets the second font.
                    foreach (TreeViewNodeToUC node in lsTVN)
                        if ((node.hiddenParent) != null && (node.hiddenParent as TreeNode).Name == "RootRoot")
                            node.NodeFont = fnt1;
                        else
                            node.NodeFont = fnt2;

                    tv.Refresh();
                    foreach (TreeViewNodeToUC node in lsTVN)
                    {
                        if ((node as TreeNode).Name == "模块版本")
                        {

                        }
                        // Each node's Tag Hashtable may name a "RelateUC". Only a UserControl is
                        // accepted as the page for that node; anything else leaves RelateUC
                        // unchanged.
                        Hashtable ht = (node as TreeNode).Tag as Hashtable;
                        object objRelateUC = CCommon.GetObjInHtReNull("RelateUC", ht);
                        if (objRelateUC != null && objRelateUC is UserControl)
                            node.RelateUC = objRelateUC as UserControl;

                    }

                    // After a switch nothing is selected yet, so the header and the content panel
                    // are emptied until the next AfterSelect.
                    if (lblHeader != null)
                        lblHeader.Text = "";
                    if (pannel != null)
                        pannel.Controls.Clear();
                }
            }
            } catch(Exception e)
            { }
        }

        /// <summary>
        /// TickBase does nothing if no node is selected or if lblHeader is unset.
        /// </summary>
        public override void MsgHandlerBody(CMsg msg)
        {

            // Handles only language changes, version changes and command results here. Every other
            // message type goes to the base handler.
            switch (msg.MsgType)
            {

                case EMsgType.LanguageChanged:
                    // On a language change, the selected node's header is translated again.
                    // PanelHeader is used when it is non-empty, otherwise the node's Text.
                    TreeViewNodeToUC selNode = tv == null ? null :
                    (TreeViewNodeToUC)((TreeView)tv).SelectedNode;
                    if (selNode == null || lblHeader == null)
                        break;
                    if (selNode.PanelHeader != "")
                        lblHeader.Text =
                             StrRes.GetString(selNode.PanelHeader);
                    else
                        lblHeader.Text =
                            StrRes.GetString(selNode.Text);
                    if (tv != null)
                    {
                    }
                    break;
                case EMsgType.HostControllerAppear:
                    break;
                case EMsgType.Custom:
                    // "VerChange" reloads the "naviTree" object from the Spring context, rebinds
                    // it, makes it current and then tries to restore a visible selection with the
                    // same text.
                    if (msg.MsgTypeStr == "VerChange")
                    {
                        if (VelriFen.ControllerFrame.SpringIoc.Cxt.ContainsObject("naviTree"))
                        {
                           
                            TreeViewSwitch tmpTv = VelriFen.ControllerFrame.SpringIoc.Cxt["naviTree"] as TreeViewSwitch;
                            env.UIControllerBinder.UpdateCtrlDic(tmpTv);
                            SwitchToTreeView(tmpTv);
                            if (tmpTv.Nodes.Count > 0)
                                tmpTv.Nodes[0].Expand();
                            // sn is read before the fallback selection below. When nothing was
                            // selected, seltext is therefore empty and the text search is skipped.
                            TreeNode sn = tmpTv.SelectedNode;
                            if (sn == null)
                            {
                                if (tmpTv.SelectedNodes.Count > 0)
                                    tmpTv.SelectedNode = tmpTv.SelectedNodes[0] as TreeNode;
                            }
                                
                            string seltext = sn == null ? "" : sn.Text;
                            if (seltext != "")
                            {
                                // Candidates are all nodes matching the previous selection's text.
                                // The first one whose whole ancestor chain passes its "Vi"
                                // visibility rule is shown and selected.
                                List<TreeViewNodeToUC> lsTVN =
                        tmpTv.GetAllNodes("", seltext);

                                foreach (TreeViewNodeToUC node in lsTVN)
                                {
                                    List<TreeViewNodeToUC> parents = new List<TreeViewNodeToUC>();
                                    bool bShown = true;
                                    TreeViewNodeToUC tpNode = node;
                                    // Walks up through hiddenParent to "RootRoot". Any node on the
                                    // way whose Tag has a "Vi" entry that ParseVi rejects against
                                    // Mems hides this candidate.
                                    while (tpNode.Name != "RootRoot")
                                    {
                                        if (tpNode.Tag != null && tpNode.Tag is Hashtable
                                            && (tpNode.Tag as Hashtable).Contains("Vi")
                                            &&
                                            !UIElePsr.ParseVi(tpNode.Tag as Hashtable,
                                                Mems, false)
                                            )
                                        {
                                            bShown = false;
                                            break;
                                        }
                                        tpNode = tpNode.hiddenParent;
                                        parents.Add(tpNode);
                                    }
                                    if (bShown)
                                    {
                                        // Each ancestor collected on the walk is made visible,
                                        // except the "RootRoot" node itself, so the chosen node
                                        // can actually be displayed.
                                        foreach (TreeViewNodeToUC pa in parents)
                                            if ((pa as TreeNode).Name != "RootRoot")
                                                pa.Visible = true;
                                        node.Visible = true;
                                        tmpTv.SelectedNode = node;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    break;
                case EMsgType.ComCmdResult:
                    // Para holds the command that was sent, RetPara the result code, and
                    // MsgContent the reply. retCmd stays null when the reply is a list.
                    ModbusHostCmd cmd = msg.Para as ModbusHostCmd;
                    EModbusCmdResult result =
                        (EModbusCmdResult)msg.RetPara;
                    ModbusSlaveCmd retCmd = null;
                    if (!(msg.MsgContent is List<ModbusSlaveCmd>))
                        retCmd =
                            (ModbusSlaveCmd)msg.MsgContent;
                    ComCmdResult(msg,cmd, result, retCmd);
                    break;
                default:
                    base.MsgHandlerBody(msg);
                    break;
            }
        }

        /// <summary>
        /// Handles only successful function-code-54 replies, which are the reads built in
        /// SetReadCmdAndReadInterval. Other codes and failures are ignored here.
        /// </summary>
        protected virtual void ComCmdResult(CMsg msg,ModbusHostCmd cmd,
            EModbusCmdResult result,ModbusSlaveCmd retCmd)
        {
            byte fucCode = cmd.fucCode;
            if (fucCode == 54)
            {
                if (result == EModbusCmdResult.OK)
                {
                    string mbName = "MemRemote";
                    int subIndex = 0;
                    // The reply holds the values of all sub-reads back to back. subIndex is each
                    // sub-read's offset into that reply. For example, sub-reads of 2 and 3 words
                    // are written from offsets 0 and 2, each to its own memAddr in "MemRemote".
                    foreach (ModbusHostCmd sub in cmd.lsSubCmd)
                    {
                        Mems.SetUshortValues(mbName, sub.memAddr, 0, retCmd.addrCnt, subIndex, sub.rwCountOrCnt);
                        subIndex += sub.rwCountOrCnt;
                    }
                    // When the message carries a Para3 list of controller names, each named
                    // controller is notified synchronously. Otherwise a general change message
                    // covering "MemRemote" 0 to 65535 is sent.
                    if (msg.Para3 != null)
                    {
                        List<string> lsCLIs = CCommon.StrSplitToList(msg.Para3.ToString(), ",");
                        // An empty name list returns without any notification.
                        if (lsCLIs == null || lsCLIs.Count <= 0)
                            return;
                        foreach (string li in lsCLIs)
                        {
                            SendMemChangeMsgSync2Controller(
                                UIElePsr.ConsMmRange(mbName, 0, 65535),
                                SpringIoc.Cxt.ContainsObject(li) ? SpringIoc.Cxt[li] as ControllerBase : null
                                );
                        }
                    } else
                    {
                        SendMemChangeMsg(
                            UIElePsr.ConsMmRange(mbName, 0, 65535)
                            );
                    }
                }
            }
        }

        /// <summary>
        /// Shows the page for a selected node and restarts polling for it. It requires lblHeader
        /// and pannel to be set.
        /// </summary>
        public virtual void SelNode(TreeViewSwitch tv, TreeViewNodeToUC node)
        {
            if (node.PanelHeader != "")
                lblHeader.Text =
            StrRes.GetString(node.PanelHeader);
            else
                lblHeader.Text =
            StrRes.GetString(node.Text);

            // Every other control in the content panel is hidden. The node's own control is left
            // as it is and is shown further down.
            foreach (Control childCtl in pannel.Controls)
            {
                if (childCtl == node.RelateUC)
                    continue;

                childCtl.Visible = false;
            }

            #region 写当前的树节点
            // Publishes the node's "CurSelTreenode" id to the memory address bound to the
            // "CurSelTreenode" UI reference. The id is 0 when the entry is absent or does not
            // parse as a ushort, and nothing is written if no such address exists.
            ushort treeId = 0;
            Hashtable htTag = (node as TreeNode).Tag as Hashtable;
            if (htTag != null && htTag.Contains("CurSelTreenode"))
            {
                ushort.TryParse(htTag["CurSelTreenode"].ToString(), out treeId);
            }
            MemAddress memAddr = GetAddrFrmUIRef("CurSelTreenode");
            if (memAddr != null)
            {
                Mems.SetAlignmentOrBitLenValue(memAddr, treeId);
                SendMemChangeMsg(memAddr);

            }
            #endregion

            if (node.RelateUC != null)
            {
                bool bDrectRightPanel = false;
                // A "DirectRightPanel" value of "1" places the page straight into the right
                // splitter panel, filling it, instead of into the content panel.
                if (htTag != null && htTag.Contains("DirectRightPanel")
                    &&
                    htTag["DirectRightPanel"].ToString() == "1")
                    bDrectRightPanel = true;

                if (bDrectRightPanel)
                {
                    if (rightPannel != null)

                        if (!rightPannel.Controls.Contains(node.RelateUC))
                        {
                            node.RelateUC.Dock = DockStyle.Fill;
                            rightPannel.Controls.Add(node.RelateUC);
                        }
                    node.RelateUC.BringToFront();
                } 
                else
                {
                    // Otherwise the splitter that holds the content panel is raised first, so the
                    // page added next is not covered.
                    if (rightSplitContainer != null)
                    {
                        rightSplitContainer.BringToFront();
                    }
                    AddCtrl2Panel(node);
                    node.RelateUC.Visible = true;
                    node.RelateUC.BringToFront();
                }
            }

            // Polling is reconfigured on every selection, including one that has no related
            // control.
            SetLoopReadInterval(node);

        }

        /// <summary>
        /// Runs for each selection change in a tree attached by SwitchToTreeView.
        /// </summary>
        void tv_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeViewNodeToUC node = e.Node as TreeViewNodeToUC;
            TreeViewSwitch rectv = sender as TreeViewSwitch;

            SelNode(rectv, node);
        }


        /// <summary>
        /// Needs LinkModel to be resolvable. The interface builds the Modbus commands used for
        /// polling.
        /// </summary>
        protected IMPTIBase MPTI
        {
            get
            {
                return LinkModel.MPTI;
            }
        }

        /// <summary>
        /// Sends every command in tabCmds, passing along the node's CusPara value. An exception
        /// stops the remaining sends for this tick and is only logged.
        /// </summary>
        void tRemoteMonitor_Tick(object sender, EventArgs e)
        {
            try
            {
                foreach (ModbusHostCmd tabCmd in tabCmds)
                {
                    LinkModel.SendComReadCmd(tabCmd, para3);

                }
            }
            catch (Exception ee)
            {
                Log.WriteLogWithTime("tRemoteMonitor_Tick:" + ee.Message);
            }
        }
        /// <summary>
        /// Rebuilds tabCmds for a node and sets the base timer interval. The node's Tag must be a
        /// Hashtable; an exception here ends in SetLoopReadInterval's catch.
        /// </summary>
        protected virtual void SetReadCmdAndReadInterval(TreeViewNodeToUC node, int sendInterval)
        {

            tabCmds.Clear();

            // The node's "ExAddrs" list is copied so the additions below do not change the list
            // stored in the node's Tag.
            List<VelriFen.ControllerFrame.MemAddress> lsExMas = UIElePsr.CopyLsAddrs(((node as TreeNode).Tag as Hashtable)["ExAddrs"] as List<VelriFen.ControllerFrame.MemAddress>);

            bool bDisplayAllAlarm = false;
            MemAddress memAddr = GetAddrFrmUIRef("全局报警量显示使能");
            // When the global alarm-display flag reads as non-zero, the version, password,
            // alarm-range and custom-alarm-range addresses are polled on every node.
            if (memAddr != null && Mems.GetAlignmentOrBitLenValue(memAddr))
                bDisplayAllAlarm = memAddr.addrValue.u16 != 0 ? true : false;

            MemAddress memAddrAlarmRange = GetAddrFrmUIRef("报警量地址范围");
            MemAddress memAddrAlarmRangeCustom = GetAddrFrmUIRef("自定义报警量地址范围");
            MemAddress memAddrModuleVersion = GetAddrFrmUIRef("Module Version");
            MemAddress memAddrPasswordStatus = GetAddrFrmUIRef("Password status");
            if (lsExMas == null)
                lsExMas = new List<MemAddress>();
            if (bDisplayAllAlarm)
            {
                tRemoteMonitor.Interval = sendInterval;
                string nodeName = (node as TreeNode).Name;
                // GetAddrFrmUIRef can return null for any of these. Null entries are removed
                // before the read is built below.
                lsExMas.Add(memAddrModuleVersion);
                lsExMas.Add(memAddrPasswordStatus);
                lsExMas.Add(memAddrAlarmRange);
                lsExMas.Add(memAddrAlarmRangeCustom);

            }
            else
            {
                // Without that flag, only the listed pages add those four addresses. "实时监控" and
                // "监控回放" leave the interval at whatever it was before.
                switch ((node as TreeNode).Name)
                {
                    case "实时监控":
                    case "监控回放":
                        break;
                    case "主屏幕模拟":
                        lsExMas.Add(memAddrModuleVersion);
                        lsExMas.Add(memAddrPasswordStatus);
                        lsExMas.Add(memAddrAlarmRange);
                        lsExMas.Add(memAddrAlarmRangeCustom);

                        tRemoteMonitor.Interval = sendInterval;
                        break;
                    case "开关状态":
                    case "发动机显示":
                    case "电参量显示":
                    case "传感器校准":
                    case "电参量校准":
                    case "模块参数设置":
                        lsExMas.Add(memAddrModuleVersion);
                        lsExMas.Add(memAddrPasswordStatus);
                        lsExMas.Add(memAddrAlarmRange);
                        lsExMas.Add(memAddrAlarmRangeCustom);

                        tRemoteMonitor.Interval = sendInterval;
                        break;
                    default:
                        tRemoteMonitor.Interval = sendInterval;
                        break;
                }
            }
            // Null removal happens after all additions, so unresolved UI references drop out here.
            lsExMas.RemoveAll(m => m == null);
            if (lsExMas != null && lsExMas.Count > 0)
            {
                // One parent function-54 command carries one sub-read per address. An empty list
                // produces no command, so the timer then sends nothing.
                ModbusHostCmd comRemoteRead = MPTI.ConstructCmd((byte)54,
                  0, 0, true);

                tabCmds.Add(comRemoteRead);
                foreach (MemAddress memAddrEx in lsExMas)
                {
                    // A sub-read normally requests Len registers. A BitAlignment address requests
                    // 1.
                    int cnt = memAddrEx.Len;
                    if (memAddrEx.AddrType == MemAddress.AddressType.BitAlignment)
                        cnt = 1;
                    else if (memAddrEx.AddrType == MemAddress.AddressType.BitAlignment)
                        cnt = memAddrEx.Len / 16;
                    comRemoteRead.lsSubCmd.Add(
                        MPTI.ConstructCmd((byte)54,
                            (ushort)memAddrEx.Addr, (ushort)cnt, true));
                }
            }
        }
        /// <summary>
        /// Chooses the poll period from configuration by data channel: 1 uses the COM key, 2 the
        /// USB key, and any other value the DTU key. It then applies the node's overrides and
        /// starts or stops the timer.
        /// </summary>
        public virtual void SetLoopReadInterval(TreeViewNodeToUC node)
        {
            try
            {
                // If the config value will not parse, TryParse leaves 0, and the 60000 ms
                // default is used instead.
                int sendInterval = 60000;
                if (LinkModel.DataChIndex == 1)
                    int.TryParse(AppCfg.GetValue("COM监控轮询时间"),
                        out sendInterval);
                    
                else if (LinkModel.DataChIndex == 2)
                    int.TryParse(AppCfg.GetValue("USB监控轮询时间"),
    out sendInterval);
                else
                    int.TryParse(AppCfg.GetValue("DTU监控轮询时间"),
    out sendInterval);
                if (sendInterval <= 0)
                    sendInterval = 60000;
                // The base interval is set first so that the node settings below can override it.
                SetReadCmdAndReadInterval(node, sendInterval);
                Hashtable ht = (node as TreeNode).Tag as Hashtable;
                if (ht != null && ht.Contains("EmptyReadCmd")
                    && ht["EmptyReadCmd"].ToString() == "1")
                {
                    // "EmptyReadCmd" = "1" keeps the timer settings but discards the built reads.
                    tabCmds.Clear();
                }

                bool bOpen = true;
                if (ht != null && ht.Contains("OpenTimer")
                    && ht["OpenTimer"].ToString() == "0")
                {
                    bOpen = false;
                }

                if (ht != null && ht.Contains("SampIntervalTimes"))
                {
                    int times = 1;
                    // "SampIntervalTimes" multiplies the base period, for example 2000 ms × 3 =
                    // 6000 ms. A non-numeric or non-positive value is ignored.
                    if (int.TryParse(ht["SampIntervalTimes"].ToString(), out times) && times>0)
                        tRemoteMonitor.Interval = sendInterval * times;
                }

                if (ht != null && ht.Contains("AbsoluteTime"))
                {
                    // "AbsoluteTime" needs at least three comma-separated values, one per channel
                    // in COM, USB, other order. It overrides any multiplied interval; for example,
                    // "1000,2000,5000" on channel 2 gives 2000 ms.
                    List<ulong> lsTm=
                        CCommon.ConvertStrList2ULongList(CCommon.StrSplitToList(ht["AbsoluteTime"].ToString(), ","));
                    if (lsTm != null && lsTm.Count >= 3)
                    {
                        if (LinkModel.DataChIndex == 1)
                            tRemoteMonitor.Interval = (int)lsTm[0];
                        else if (LinkModel.DataChIndex == 2)
                            tRemoteMonitor.Interval = (int)lsTm[1];
                        else
                            tRemoteMonitor.Interval = (int)lsTm[2];
                            
                    }
                }

                // para3 is reset before each selection, so a value from the previous node is never
                // carried over.
                para3 = null;
                if (ht != null && ht.Contains("CusPara"))
                {

                    // para3 stays null when this node has no "CusPara".
                    para3 = ht["CusPara"];
                }

                // Instructions still waiting in the link model are cleared before the new reads
                // start.
                LinkModel.ClearRestInstruction();
                if (bOpen)
                {
                    // One immediate send means a newly selected page gets data without waiting a
                    // full interval.
                    tRemoteMonitor_Tick(null, null);
                }

                // "OpenTimer" = "0" both skips the immediate send and disables the timer.
                tRemoteMonitor.Enabled = bOpen;
            }
            catch (Exception e)
            {
                Log.WriteLogWithTime("tabControl1_SelectedIndexChanged:" + e.Message);
            }
        }

        /// <summary>
        /// Only a "remote" device restarts polling. It uses the "treeCon" controller and "naviTree"
        /// tree from the Spring context, which need not be this instance, and re-applies the read
        /// loop for the tree's current selection.
        /// </summary>
        public void RebootReadLoop(object deviceInfo)
        {
            if (deviceInfo.ToString() == "remote" &&
                SpringIoc.Cxt.ContainsObject("treeCon") && SpringIoc.Cxt.ContainsObject("naviTree"))
            {
                TreeViewSwitchCon con = SpringIoc.Cxt["treeCon"] as TreeViewSwitchCon;
                con.SetLoopReadInterval((SpringIoc.Cxt["naviTree"] as TreeView).SelectedNode as TreeViewNodeToUC);
            }
        }

        protected Label lblHeader = null;
        protected TreeViewSwitch tv = null;
		protected UCBorderClrPannel pannel = null;
        protected Panel tvPannel = null;//treeview的panel
        protected Panel rightPannel = null;
        protected SplitContainer rightSplitContainer = null;

        /// <summary>
        /// These hold the values the lazy properties above cache or that are assigned to them.
        /// </summary>
        protected CommManager.CusCls.LinkModel linkModel = null;
        protected CommManager.CusCls.LinkModelOftenLogic linkModelOftenLogic = null;
        /// <summary>
        /// This guards InitialPanelCnt so that it runs only once.
        /// </summary>
        private bool bInitialedPanelCnt = false;
        /// <summary>
        /// Holds the selected node's "CusPara" value, which every tick passes to SendComReadCmd.
        /// </summary>
        protected object para3 = null;
        /// <summary>
        /// 轮询读命令集合
        /// </summary>
        protected List<ModbusHostCmd> tabCmds = new List<ModbusHostCmd>();
        /// <summary>
        /// 轮询读取计时器
        /// </summary>
        public System.Windows.Forms.Timer tRemoteMonitor = new System.Windows.Forms.Timer();


    }
}
