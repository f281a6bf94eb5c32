/*
 * Tracks link health on a 500 ms Windows Forms timer and shows it through four status pictures
 * from the Spring context. Each tick refreshes the clock label and compares LinkModel.cmdLoopCount
 * with the last count seen. If the count moved, the link is marked as communicating. If it did not
 * move, one of the error, no-communication or link-break pictures is shown. When the link comes
 * back, restore work runs: module version and password are fetched asynchronously, then the
 * "连接即读列表" addresses are read over Modbus. The reply is written into Mems and a memory-change
 * message is sent. lastCmdCount, lastErrCount and commPauseCount carry state between ticks.
 */
using System;
using System.Collections.Generic;
using VelriFen.ControllerFrame.Controllers.ConRefObj;
using VelriFen.Globals;
using System.Windows.Forms;
using Spring.Context;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.CtrlRelCls;
using VelriFen.ControllerFrame;
using Spring.Objects.Factory;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.ModbusBase;

namespace CommManager.CusCls.CommState
{
    public class CommuStateTraceBase:IWork
    {
        #region 属性
        protected LinkModel linkModel = null;
        /// <summary>
        /// Resolved from the Spring context on the first read and cached. While the context lacks
        /// the object, the property returns null and retries on later reads.
        /// </summary>
        virtual public LinkModel LinkModel
        {
            get
            {
                if (linkModel == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("LinkModel"))
                    linkModel = SpringIoc.Cxt.GetObject("LinkModel") as LinkModel;
                return linkModel;
            }
            set { linkModel = value; }
        }
        protected LinkModelOftenLogic linkModelOftenLogic = null;
       virtual public LinkModelOftenLogic LinkModelOftenLogic
        {
            get
            {
                if (linkModelOftenLogic == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("LinkModelOftenLogic"))
                    linkModelOftenLogic = SpringIoc.Cxt.GetObject("LinkModelOftenLogic") as LinkModelOftenLogic;
                return linkModelOftenLogic;
            }
            set { linkModelOftenLogic = value; }
        }

        IApplicationContext Cxt
        {
            get
            {
                return SpringIoc.Cxt;
            }
        }
        #endregion
        /// <summary>
        /// This is the Windows Forms timer, so ticks and all indicator updates run on the UI
        /// thread.
        /// </summary>
        private Timer timer1 = new Timer();//刷新通信状态
        protected uint lastCmdCount = 0;
        protected uint lastErrCount = 0;
        /// <summary>
        /// Counts down once per idle tick from 7200 and is reset to 7200 whenever commands
        /// complete. 7200 - commPauseCount is therefore the number of idle ticks in the current
        /// pause.
        /// </summary>
        protected int commPauseCount = 7200;//中断后没数据计时变量，用于判断停止通信和恢复地址
        protected virtual void timer1_Tick(object sender, EventArgs e)
        {
            ToolStripStatusLabel lblTimeNow = Cxt.GetObject("lblTimeNow") as ToolStripStatusLabel;
            // The status-bar clock is refreshed on every tick, whether or not the link moved.
            lblTimeNow.Text = DateTime.Now.ToString("yyyy-MM-dd H:mm:ss");
            SyncLinkStatus();
        }
       
        protected virtual void SyncLinkStatus()
        {
            PictureBox lblComError = new PictureBox();
            PictureBox lblNoComunication = new PictureBox();
            PictureBox lblLinkBreak = new PictureBox();
            PictureBox ImgAni = new PictureBox();
            // The new PictureBox instances above are replaced by the objects registered under
            // these names, which are the boxes whose Visible flags are set below.
            lblLinkBreak = Cxt.GetObject("lblLinkBreak") as PictureBox;
            lblComError = Cxt.GetObject("lblComError") as PictureBox;
            ImgAni = Cxt.GetObject("ImgAni") as PictureBox;
            lblNoComunication = Cxt.GetObject("lblNoComunication") as PictureBox;
            // A changed loop count since the previous sync means commands completed, so the link
            // counts as alive.
            if (LinkModel.cmdLoopCount != lastCmdCount)
            {
                if (LinkModel.bIsCommunication == false)
                {
                    // A freshly opened channel triggers restore work at once. Its flag is cleared
                    // so this happens only once per opening.
                    if (LinkModel.DataChannel.BNewOpened)
                    {
                        LinkModel.DataChannel.BNewOpened = false;
                        WorkWhenRestoreComm();
                    }
                    else if ((LinkModel.DataChIndex == 1 && 7200 - commPauseCount >= 4) ||
                            (LinkModel.DataChIndex == 2 && 7200 - commPauseCount >= 4) ||
                          (LinkModel.DataChIndex == 3 && 7200 - commPauseCount >= 10))
                    {
                        // The pause must have lasted long enough. With 500 ms ticks, channel index
                        // 1 or 2 needs 4 idle ticks (7200 down to 7196, about 2 s) and index 3
                        // needs 10 (about 5 s). Any other index never triggers restore work on
                        // this path.
                        WorkWhenRestoreComm();
                    }
                }
                commPauseCount = 7200;
                LinkModel.bIsCommunication = true;
                lblComError.Visible = false;
                lblLinkBreak.Visible = false;
                lblNoComunication.Visible = false;
                ImgAni.Visible = true;
                lastCmdCount = LinkModel.cmdLoopCount;
            }
            else
            {
                commPauseCount--;
                // The count stops at 0, reached after 7200 idle ticks (one hour at 500 ms), so the
                // pause length cannot go past 7200.
                if (commPauseCount < 0) commPauseCount = 0;
                LinkModel.bIsCommunication = false;
                // An open channel with no progress shows either the error or the no-communication
                // picture. A missing or closed channel shows the link-break picture.
                if(LinkModel.DataChannel!=null && LinkModel.DataChannel.IsOpened)
                {
                    // Replies that came back wrong since the last tick are a communication error, none at all no communication.
                    lblComError.Visible = LinkModel.cmdErrCount != lastErrCount;
                    lastErrCount = LinkModel.cmdErrCount;
                    lblLinkBreak.Visible = false;
                    lblNoComunication.Visible = !lblComError.Visible;
                    ImgAni.Visible = false;
                }
                else
                {
                    lblComError.Visible = false;
                    lblLinkBreak.Visible = true;
                    lblNoComunication.Visible =false;
                    ImgAni.Visible = false;
                }
            }
        }

        protected virtual void WorkWhenRestoreComm()
        {
            // Restore work is skipped when LinkModelOftenLogic cannot be resolved from the
            // context.
            if (LinkModelOftenLogic != null)
                LinkModelOftenLogic.GetModuleVerAndPwdForSwitchingAsyn(this.LinkModel, afterRefreshVerAndPwd);
        }

        protected virtual void afterRefreshVerAndPwd(object para, object retPara)
        {
            // Runs as the callback of the version and password request and does nothing when the
            // read-on-connect list is absent. Only list elements implementing IToMemAddr are read.
            if (UICntDicRef.Dic.Contains("连接即读列表"))
            {
                List<object> ls = UICntDicRef.Dic["连接即读列表"] as List<object>;
                List<MemAddress> memLs = new List<MemAddress>();
                foreach (object ele in ls)
                    if (ele is IToMemAddr) memLs.Add((ele as IToMemAddr).ToMemAddr());
                // memLs is passed as the callback parameter, so comCmdPostProcessor receives the
                // address list that was requested.
                LinkModelOftenLogic.SendCommonModbusReadWriteCmds(this.LinkModel, memLs, comCmdPostProcessor, false, memLs);
            }
        }

        protected virtual void comCmdPostProcessor(object para, object retPara)
        {
            // retPara is expected as { host command, result, slave reply }. Shorter arrays are
            // ignored, and only an OK result with a List<MemAddress> parameter is applied.
            object[] rets = (object[])retPara;
            if (rets.Length < 3) return;
            ModbusHostCmd hostCmd = (ModbusHostCmd)rets[0];
            EModbusCmdResult result = (EModbusCmdResult)rets[1];
            ModbusSlaveCmd recCmd = (ModbusSlaveCmd)rets[2];
            if (result == EModbusCmdResult.OK && para is List<MemAddress>)
            {
                List<MemAddress> memLs = para as List<MemAddress>;
                // memLs_ForSend is taken before ReadAddrsPreSort runs on memLs, and the change
                // message below is built from it.
                List<MemAddress> memLs_ForSend = CWorkEnvRef.env.GeneralRefCon.UIElePsr.CopyLsAddrs(memLs);
                if (recCmd != null && recCmd.addrCnt != null && recCmd.addrCnt.Length > 0
                     && memLs != null && memLs.Count > 0)
                {
                    //将读出来的读入连接列表但是没有被加入UI的条目的值设到Mems里
                    UInt16[] vals = recCmd.addrCnt;
                    int pos = 0;
                    //重新排序发过去的读片段地址，主要是为了保持和指令组织中发送命令的读地址序列一致。
                    LinkModelOftenLogic.ReadAddrsPreSort(memLs);
                    // Reply words are handed out in sorted address order. For example, lengths 2
                    // and 3 take vals[0..1] and vals[2..4]. The loop stops once pos reaches the
                    // reply length.
                    foreach (MemAddress lsMemAddr in memLs)
                    {
                        if (pos >= recCmd.addrCnt.Length)
                            break;
                        CWorkEnvRef.env.GeneralRefCon.Mems.SetUshortValues(lsMemAddr.MemName, lsMemAddr.Addr, 0, vals, pos, lsMemAddr.Len);
                        pos += lsMemAddr.Len;
                    }
                    //发送通知去处理相应控件
                    CWorkEnvRef.env.GeneralRefCon.SendMemChangeMsg(CWorkEnvRef.env.GeneralRefCon.UIElePsr.ConsMmRangeFromMemAddr(memLs_ForSend), null, null, null);
                }
            }
        }
        #region IWork 成员

        public virtual void Work(params object[] paras)
        {
            // One sync runs immediately so the indicators are set before the first tick, 500 ms
            // later.
            SyncLinkStatus();
            timer1.Interval = 500;
            timer1.Tick += new EventHandler(timer1_Tick);
            timer1.Enabled = true;
        }

        #endregion
    }
}
