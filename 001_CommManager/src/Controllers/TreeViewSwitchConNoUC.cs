/*
 * Hosts a TreeViewSwitch navigation tree inside a panel and drives a timed remote-read loop from
 * the selected tree node. The tree and the panel can arrive in either order through AddUIEle, and
 * SwitchToTreeView keeps the tree and shows it once the panel is known. SetLoopReadInterval reads
 * the node's Tag dictionary and lets SetReadCmdAndReadInterval build one parent read command with
 * function code 0x36 and choose the interval. It then fires one read and arms the timer, whose
 * ticks resend tabCmds. Replies arrive as EMsgType.ComCmdResult messages and are copied into the
 * "MemRemote" array, followed by change notices. Initial must run first, because it attaches the
 * tick handler.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using VelriFen.ModbusBase;
using System.Data;
using VelriFen.UCs;
using VelriFen.WorkFlow;
using Spring.Objects.Factory;
using VelriFen.ControllerFrame;
using VelriFen.Globals;
using System.Drawing;
using CommManager.CusCls;

namespace CommManager.Controllers
{
    /// <summary>
    /// SetLoopReadInterval rewrites tabCmds and para3, and every tick reads them, so ticks follow
    /// the most recent loop setup.
    /// </summary>
    public class TreeViewSwitchConNoUC : ControllerBase, IRebootReadLoop
    {

        /// <summary>
        /// Last tree passed to SwitchToTreeView. It is kept even when no panel exists yet.
        /// </summary>
        protected TreeViewSwitch tv = null;

        /// <summary>
        /// Panel registered through AddUIEle with GroupNo "tvPanel". The tree is shown only inside
        /// it.
        /// </summary>
        protected Panel tvPannel = null;

        protected LinkModel linkModel = null;
        
        protected LinkModelOftenLogic linkModelOftenLogic = null;
        
        protected object para3 = null;

        protected List<ModbusHostCmd> tabCmds = new List<ModbusHostCmd>();

        /// <summary>
        /// Windows Forms timer. SetReadCmdAndReadInterval and SetLoopReadInterval choose its
        /// interval per node, replacing the 3000 ms from Initial.
        /// </summary>
        public Timer tRemoteMonitor = new Timer();

        /// <summary>
        /// Attaches the tick handler. Calling this twice would attach the handler twice and send
        /// each command twice per tick.
        /// </summary>
        public override void Initial()
        {
            tRemoteMonitor.Interval = 3000;
            tRemoteMonitor.Tick += new EventHandler(tRemoteMonitor_Tick);
        }
        public virtual LinkModel LinkModel
        {
            get
            {
                // Fetched from the Spring context under "LinkModel" on first use and then cached.
                // It is null while the context or key is absent, and each later call tries again.
                if (linkModel == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("LinkModel"))
                    linkModel = (SpringIoc.Cxt["LinkModel"] as LinkModel);
                return linkModel;
            }
            set
            {
                linkModel = value;
            }
        }
        public virtual LinkModelOftenLogic LinkModelOftenLogic
        {
            get
            {
                // Same lazy lookup under "LinkModelOftenLogic".
                if (linkModelOftenLogic == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("LinkModelOftenLogic"))
                    linkModelOftenLogic = (SpringIoc.Cxt["LinkModelOftenLogic"] as LinkModelOftenLogic);
                return linkModelOftenLogic;
            }
            set
            {
                linkModelOftenLogic = value;
            }
        }
        /// <summary>
        /// Either arrival order works. A tree is stored, and shown if the panel is already known. A
        /// panel tagged "tvPanel" shows whichever tree was stored before it, or clears itself when
        /// none was.
        /// </summary>
        public override void AddUIEle(object ctrl, System.Collections.Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            if (ctrl is TreeViewSwitch)
            {
                SwitchToTreeView(ctrl as TreeViewSwitch);
            }
            else if (ctrl is Panel)
            {
                if (ctrlDic.Contains("GroupNo") && ctrlDic["GroupNo"].ToString() == "tvPanel")
                {
                    tvPannel = (Panel)ctrl;
                    SwitchToTreeView(tv);
                }
            }
        }
        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);
            try
            {
                // Detaches tv_AfterSelect from the removed tree. Exceptions from the cast or the
                // detach are ignored.
                if (ctrl is TreeViewSwitch)
                    ((TreeView)(ctrl as TreeViewSwitch)).AfterSelect -= new TreeViewEventHandler(tv_AfterSelect);
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Records the tree, then makes it the only child of tvPannel. With no panel it returns
        /// after storing, and a null tree empties the panel. On a real switch, the tree's
        /// controller bindings are parsed, the tree fills the panel, and node fonts are set from
        /// its Tag.
        /// </summary>
        public  void SwitchToTreeView(TreeViewSwitch tv)
        {
            try
            {
                this.tv = tv;
                if (tvPannel == null)
                    return;
               
                if (null == tv)
                {
                    tvPannel.Controls.Clear();
                }
                else
                {
                    // 已经在显示
                    if (tvPannel.Controls.Contains(this.tv))
                    { }
                    else
                    {

                        tvPannel.Controls.Clear();
                        tvPannel.Controls.Add(this.tv);


                        env.UIControllerBinder.GetCtrlDicAndParseController(tv);

                        tv.Dock = DockStyle.Fill;
                        tv.BringToFront();


                        Hashtable tag = tv.Tag as Hashtable;


                        // By default branch nodes get "宋体" at 9 points and leaves get the system
                        // menu font. Each default is replaced when the Tag holds a Font under the
                        // matching key.
                        Font parentFt = new Font("宋体", 9);
                        Font childFt = SystemFonts.MenuFont;
                        if (tag.Contains("树杈节点字体设置")
                            && tag["树杈节点字体设置"] is Font
                            )
                            parentFt = tag["树杈节点字体设置"] as Font;
                        if (tag.Contains("叶子节点字体设置")
                            && tag["叶子节点字体设置"] is Font)
                            childFt = tag["叶子节点字体设置"] as Font;
                        List<TreeViewNodeToUC> allNodes = tv.GetAllNodes("", "");
                        foreach (TreeViewNodeToUC node in allNodes)
                        {
                            // A node whose hidden parent is named "RootRoot" gets the branch font.
                            // Every other node gets the leaf font.
                            if (node.hiddenParent != null && node.hiddenParent.Name=="RootRoot")
                                node.NodeFont = parentFt;
                            else
                                node.NodeFont = childFt;
                        }


                        tv.Refresh();
                    }
                }
            }
            catch (Exception ee)
            {
            }
        }

        public override void MsgHandlerBody(CMsg msg)
        {
            switch (msg.MsgType)
            {
                // ClearIsochro and Isochro are consumed with no action, so they never reach the
                // base handler.
                case EMsgType.ClearIsochro:
                    {
                        break;
                    }
                case EMsgType.Isochro:
                    {
                        break;
                    }
                case EMsgType.Custom:
                    {
                        // On "VerChange", the tree registered as "naviTree" has its control
                        // dictionary refreshed and is shown again with its first node expanded. If
                        // that same tree is already in the panel, SwitchToTreeView leaves it as it
                        // is, so only the refreshed dictionary changes.
                        if (msg.MsgTypeStr == "VerChange")
                        {
                            if (SpringIoc.Cxt.ContainsObject("naviTree"))
                            {
                                TreeViewSwitch tv = SpringIoc.Cxt["naviTree"] as TreeViewSwitch;

                                env.UIControllerBinder.UpdateCtrlDic(tv);
                                SwitchToTreeView(tv);
                                if (tv.Nodes.Count > 0)
                                    tv.Nodes[0].Expand();

                            }
                        }
                        break;
                    }
                case EMsgType.ComCmdResult:
                    {
                        // An EMsgType.ComCmdResult message carries the sent command in Para and the result
                        // in RetPara. The reply is taken from MsgContent only when MsgContent is
                        // not a list of replies; otherwise it stays null.
                        ModbusHostCmd cmd = (ModbusHostCmd)msg.Para;
                        EModbusCmdResult cr = (EModbusCmdResult)msg.RetPara;
                        ModbusSlaveCmd retCmd = null;
                        if (!(msg.MsgContent is List<ModbusSlaveCmd>))
                            retCmd = (ModbusSlaveCmd)msg.MsgContent;
                        ComCmdResult(msg, cmd, cr, retCmd);
                        break;
                    }
                default:
                    {
                        base.MsgHandlerBody(msg);
                        break;
                    }
            }
        }
        /// <summary>
        /// Handles only function code 0x36. The reply's values are copied into "MemRemote" one
        /// child at a time. Then each controller named in msg.Para3 gets a synchronous change
        /// notice for addresses 0 to 65535. When Para3 is null, one general change message goes out
        /// instead.
        /// </summary>
        protected virtual void ComCmdResult(CMsg msg, ModbusHostCmd cmd, EModbusCmdResult result, ModbusSlaveCmd retCmd)
        {
          
            switch (cmd.fucCode)
            {
                case 0x36:
                    {
                        // Only an OK result goes on. Every other result returns without touching
                        // memory.
                        if (result != EModbusCmdResult.OK
                            && result != EModbusCmdResult.ERROR)
                        {

                            return;
                        }else if (result != EModbusCmdResult.OK)
                        {
                            return;
                        }
                        string ArrayName = "MemRemote";
                        int ii = 0;
                        foreach (ModbusHostCmd child in cmd.lsSubCmd)
                        {

                            Mems.SetUshortValues(
                                ArrayName,
                                child.memAddr,
                                0,
                                retCmd.addrCnt,
                                ii,
                                child.rwCountOrCnt
                                );

                            // Running sum of previous children's counts, given as each child's
                            // position in the reply. For example, children of 4 and 2 registers
                            // get positions 0 and 4.
                            ii += child.rwCountOrCnt;
                        }

                        if (msg.Para3 != null)
                        {
                            List<string> controllerNames = CCommon.StrSplitToList(msg.Para3.ToString(), ",");
                            // A Para3 that splits into no names returns without sending any
                            // notice.
                            if (controllerNames == null || controllerNames.Count <= 0)
                                return;
                            foreach (string name in controllerNames)
                            {

                                // Unregistered names are passed as a null controller.
                                SendMemChangeMsgSync2Controller(UIElePsr.ConsMmRange(ArrayName, 0, 65535),
                                      SpringIoc.Cxt.ContainsObject(name) ? SpringIoc.Cxt[name] as ControllerBase : null,
                                    null,
                                msg.Para3
                                     );
                            }
                        }
                        else
                        {
                            SendMemChangeMsg(UIElePsr.ConsMmRange(ArrayName, 0, 65535),
                             null,
                           msg.Para3
                            );
                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// Writes the node's "CurSelTreenode" Tag value into the memory address referenced by the
        /// UI key "CurSelTreenode" and announces the change. A missing Tag, a missing key or a
        /// value that is not a valid ushort writes 0. Without that UI reference nothing is written.
        /// </summary>
        public virtual void SelNode(TreeViewSwitch tv, TreeViewNodeToUC node)
        {
            ushort loopIndex = 0;
            Hashtable targetDic = node.Tag as Hashtable;
            if (null != targetDic && targetDic.Contains("CurSelTreenode"))
            {
                ushort.TryParse(targetDic["CurSelTreenode"].ToString(), out loopIndex);

            }
            MemAddress refAddr = GetAddrFrmUIRef("CurSelTreenode");
            if (refAddr != null)
            {
                Mems.SetAlignmentOrBitLenValue(refAddr, loopIndex);
                SendMemChangeMsg(refAddr);
            }
        }

        /// <summary>
        /// Forwards a tree selection to SelNode. The casts expect a TreeViewSwitch sender and
        /// TreeViewNodeToUC nodes.
        /// </summary>
        void tv_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeViewNodeToUC node = (TreeViewNodeToUC)e.Node;
            TreeViewSwitch tv = (TreeViewSwitch)sender;
            SelNode(tv, node);
        }
        /// <summary>
        /// Shortcut to the link model's MPTI. It throws if LinkModel resolves to null.
        /// </summary>
        protected VelriFen.ModbusBase.TransRel.IMPTIBase MPTI
        {
            get
            {
                return LinkModel.MPTI;
            }
        }
        /// <summary>
        /// Sends each command separately with para3. An exception stops the remaining sends of this
        /// tick and is logged.
        /// </summary>
        void tRemoteMonitor_Tick(object sender, EventArgs e)
        {
            try
            {
                foreach (ModbusHostCmd cmd in tabCmds)
                {
                    LinkModel.SendComReadCmd(cmd, para3);
                }
            }
            catch (Exception eee)
            {
                Log.WriteLogWithTime("tRemoteMonitor_Tick:" + eee.Message);
            }
        }
        /// <summary>
        /// Starts from a copy of the node's "ExAddrs" and adds four UI-referenced status addresses
        /// when needed, then packs everything into one 0x36 parent command. It also sets the timer
        /// interval to sendInterval on every path except one: with the global flag off, the "实时监控"
        /// and "监控回放" nodes keep the previous interval.
        /// </summary>
        protected virtual void SetReadCmdAndReadInterval(TreeViewNodeToUC node,int sendInterval)
        {
            tabCmds.Clear();
            // A copy of the Tag's "ExAddrs" list is appended to, so repeated calls start from the
            // same addresses each time.
            List<MemAddress> ExAddrs = UIElePsr.CopyLsAddrs((node.Tag as Hashtable)["ExAddrs"] as List<MemAddress>);
            bool luafbjxs = false;

            // The flag counts only when its address exists and GetAlignmentOrBitLenValue returns
            // true. Any non-zero u16 value then turns it on, and the status addresses are added
            // for every node.
            MemAddress luafbjxsRef = GetAddrFrmUIRef("全局报警量显示使能");
            if (luafbjxsRef != null && Mems.GetAlignmentOrBitLenValue(luafbjxsRef))
                luafbjxs = luafbjxsRef.addrValue.u16 == 0 ? false : true;
            
            MemAddress scaseaRef = GetAddrFrmUIRef("报警量地址范围");
            MemAddress zdybjlcsRef = GetAddrFrmUIRef("自定义报警量地址范围");
            

            MemAddress versionRef = GetAddrFrmUIRef("Module Version");
            MemAddress passwordStatusRef = GetAddrFrmUIRef("Password status");
            // CopyLsAddrs is given null when the Tag has no "ExAddrs" entry. A null result becomes
            // an empty list.
            if (ExAddrs == null)
                ExAddrs = new List<MemAddress>();
            {
                if (luafbjxs)
                {
                    tRemoteMonitor.Interval = sendInterval;
                    ExAddrs.Add(versionRef);
                    ExAddrs.Add(passwordStatusRef);
                    ExAddrs.Add(scaseaRef);
                    ExAddrs.Add(zdybjlcsRef);
                }
                else
                {
                    // With the flag off, the node name decides. The first two names add nothing,
                    // the other listed names add the four status addresses, and any other name
                    // only sets the interval.
                    switch (node.Name)
                    {
                        case "实时监控":
                        case "监控回放":
                            // no need to detect version
                            break;
                        case "主屏幕模拟":
                            ExAddrs.Add(versionRef);
                            ExAddrs.Add(passwordStatusRef);
                            ExAddrs.Add(scaseaRef);
                            ExAddrs.Add(zdybjlcsRef);
                            tRemoteMonitor.Interval = sendInterval;
                            break;
                        case "开关状态":
                        case "发动机显示":
                        case "电参量显示":
                        case "传感器校准":
                        case "电参量校准":
                        case "模块参数设置":
                            ExAddrs.Add(versionRef);
                            ExAddrs.Add(passwordStatusRef);
                            ExAddrs.Add(scaseaRef);
                            ExAddrs.Add(zdybjlcsRef);
                            tRemoteMonitor.Interval = sendInterval;
                            break;
                        default:
                            tRemoteMonitor.Interval = sendInterval;
                            break;

                    }
                }
                
            }
            // Drops references that GetAddrFrmUIRef did not find, so missing UI references are
            // left out of the command.
            ExAddrs.RemoveAll(m => m == null);

            if (ExAddrs != null && ExAddrs.Count > 0)
            {
                ModbusHostCmd mhc = MPTI.ConstructCmd(
                   0x36, 0, 0, true);
                tabCmds.Add(mhc);
                foreach (MemAddress addr in ExAddrs)
                {
                    int len = addr.Len;
                    // Bit-aligned entries ask for one unit. Every other entry asks for addr.Len.
                    if (addr.AddrType == MemAddress.AddressType.BitAlignment)
                    {
                        len = 1;
                    }
                    else if (addr.AddrType == MemAddress.AddressType.BitAlignment)
                    {
                        len = addr.Len / 16;
                    }

                    mhc.lsSubCmd.Add(MPTI.ConstructCmd(0x36, (ushort)addr.Addr, (ushort)len, true));
                }
            }
        }
        /// <summary>
        /// Entry point for a node change. It takes the channel's polling time from AppCfg and
        /// builds the commands and interval. It then applies the Tag options in this order:
        /// "EmptyReadCmd", "OpenTimer", "SampIntervalTimes", "AbsoluteTime", "CusPara". Exceptions
        /// are logged and end the setup at the point where they occurred.
        /// </summary>
        public virtual void SetLoopReadInterval(TreeViewNodeToUC node)
        {
            try
            {
                
                int dataChIndex = LinkModel.DataChIndex;
                // The default is 60 s. TryParse writes 0 when it fails, so a missing or bad config
                // value is set back to 60 s below.
                int sendInterval = 60 * 1000;
                // DataChIndex 1 selects the COM key, 2 selects the USB key, and any other value
                // selects the DTU key.
                if (dataChIndex == 1)
                    int.TryParse(AppCfg.GetValue("COM监控轮询时间"), out sendInterval);
                else if (dataChIndex == 2)
                    int.TryParse(AppCfg.GetValue("USB监控轮询时间"), out sendInterval);
                else
                    int.TryParse(AppCfg.GetValue("DTU监控轮询时间"), out sendInterval);
                if (sendInterval <= 0)
                    sendInterval = 60 * 1000;

                SetReadCmdAndReadInterval(node, sendInterval);

                Hashtable loopDic = node.Tag as Hashtable;
                if(null!=loopDic && loopDic.Contains("EmptyReadCmd")
                    && loopDic["EmptyReadCmd"].ToString()=="1")
                {
                    tabCmds.Clear();
                }
                bool openTimer = true;
                if (null != loopDic && loopDic.Contains("OpenTimer")
                      && loopDic["OpenTimer"].ToString() == "0")
                {
                    openTimer = false;
                }
                // Overrides the interval chosen by SetReadCmdAndReadInterval. For example, a 30000
                // ms base with "SampIntervalTimes" = "4" gives 120000 ms. Values that fail to
                // parse or are not positive are ignored.
                if (null != loopDic && loopDic.Contains("SampIntervalTimes"))
                {
                    int intervalTimes = 1;
                    if (int.TryParse(loopDic["SampIntervalTimes"].ToString(), out intervalTimes) && intervalTimes>0)
                        tRemoteMonitor.Interval = sendInterval * intervalTimes;
                }
                // Applied last, so it beats both earlier choices. For example, "500,1000,2000"
                // with DataChIndex 3 gives 2000 ms. Fewer than three numbers change nothing.
                if (null != loopDic && loopDic.Contains("AbsoluteTime"))
                {
                    List<ulong> times = CCommon.ConvertStrList2ULongList(
                        CCommon.StrSplitToList(loopDic["AbsoluteTime"].ToString(), ","));
                    if (null != times && times.Count >= 3)
                    {


                        if (dataChIndex == 1)
                            tRemoteMonitor.Interval = (int)times[0];
                        else if (dataChIndex == 2)
                            tRemoteMonitor.Interval = (int)times[1];
                        else
                            tRemoteMonitor.Interval = (int)times[2];
                    }
                }
                para3 = null;
                if (null != loopDic && loopDic.Contains("CusPara"))
                {
                    para3 = loopDic["CusPara"];
                }
                // ClearRestInstruction runs before the immediate first read, so it precedes every
                // command of the new loop.
                LinkModel.ClearRestInstruction();
                // With OpenTimer "0" neither the first read nor the timer runs, though the
                // commands stay built.
                if(openTimer)
                tRemoteMonitor_Tick(null, null);
                
                tRemoteMonitor.Enabled = openTimer;

            }
            catch (Exception eee)
            {
                Log.WriteLogWithTime("tabControl1_SelectedIndexChanged:" + eee.Message);
            }
        }

        /// <summary>
        /// Restarts the loop only for the argument "remote", and only when both "treeCon" and
        /// "naviTree" are registered. It calls SetLoopReadInterval on the controller registered as
        /// "treeCon", cast to TreeViewSwitchCon, not on this instance. The node passed is the
        /// tree's selected node, or null when nothing is selected or the node is not a
        /// TreeViewNodeToUC.
        /// </summary>
        public void RebootReadLoop(Object deviceInfo)
        {
            if (deviceInfo.ToString() == "remote" &&
                    SpringIoc.Cxt.ContainsObject("treeCon")
                    && SpringIoc.Cxt.ContainsObject("naviTree"))
            {
                TreeViewSwitchCon tc = SpringIoc.Cxt["treeCon"]
                as TreeViewSwitchCon;

                tc.SetLoopReadInterval(
                    (SpringIoc.Cxt["naviTree"] as TreeView).SelectedNode
                    as TreeViewNodeToUC);
            }
        }
        
    }
}
