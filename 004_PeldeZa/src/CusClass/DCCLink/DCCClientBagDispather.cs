/*
 * Runs the client side of a link to a DCC server as a message-driven state machine: raw protocol
 * bags arrive as rcvedDCCBag messages, ProcessDCCBag decodes them into DTU records kept in
 * dtuList, and the resulting add, modify and delete messages are filtered against the monitored ID
 * list before being forwarded to frmMsgBroadcastor. Connection events drive curLinkState: when the
 * analyser reports it is connected, a logon bag is sent; a logonResult (real, or synthesized after
 * logTime seconds by AfterProcessMsgQueue) either enters 登录成功 and re-requests status for every
 * monitored DTU, or closes the link. A break while logged on because of an exception starts a
 * bounded series of delayed reconnects on thread-pool threads. dtuList is guarded by locking the
 * Hashtable itself, and dtuids by lockObjOfDTUIDs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VelriFen.WorkFlow;
using System.Net;
using VelriFen.Globals;
using VelriFen.NetWork;
using System.Threading;
using PeldeZa.UCs;

namespace PeldeZa.CusClass.DCCLink
{
    /// <summary>
    /// Messages handled here come in through ProcessEachMsg; outgoing bags go through
    /// dccAnalyserForC, and results for the user interface go to frmMsgBroadcastor.
    /// </summary>
    public class DCCClientBagDispather : GeneralProcessFlow,IMsgBroadCastor,IGetDTUInfo
    {
        #region 属性
        public IMsgBroadCastor frmMsgBroadcastor = null;  /// 界面，用于处理消息广播

        //连接状态 20120722 增加登录功能，连接成功后，与DCC登录成功后，才能算这里的“状态已连接”
        protected DCCClientLinkState curLinkState = DCCClientLinkState.断开;

        /// <summary>
        /// Reconnect attempts left while in the 异断重连 states; each queued attempt decrements it, and
        /// at zero the next failure ends in BreakAfterLogon.
        /// </summary>
        protected int tryTimeAfterExBroken = 2;
        /// <summary>
        /// Attempt budget loaded when a logged-on session breaks with exittype.exception; with 10,
        /// the first attempt is queued at once and 9 remain in tryTimeAfterExBroken.
        /// </summary>
        public int exceptionBreakRelinkTimes = 10;

        /// <summary>
        /// Delay in seconds before each reconnect attempt; with the default 2 the worker thread
        /// sleeps 2000 ms.
        /// </summary>
        public int relinkInterval = 2;

       

        /// <summary>
        /// DTU ID to DTUInfoForDC; every read or write in this class locks on this Hashtable
        /// itself.
        /// </summary>
        public Hashtable dtuList = new Hashtable();
        
        /// <summary>
        /// Transport that opens, closes and sends to the DCC server; reconnects reuse its
        /// lastConnIP and port.
        /// </summary>
        public dccAnalyserForClient dccAnalyserForC = null;

        /// <summary>
        /// The check is against the enum's numeric order, so the two 异断重连 states (3 and 4) also
        /// count as connected, as well as 登录成功 (2).
        /// </summary>
        public bool IsConnected
        {
			get {
				if (curLinkState >= DCCClientLinkState.登录成功) return true;
				else return false;
			}
		}
		
        /// <summary>
        /// Guards dtuids; it is a separate object from dtuList, so the two collections are locked
        /// independently.
        /// </summary>
        protected object lockObjOfDTUIDs = new object();
        /// <summary>
        /// When true, DTU add, modify and delete messages are forwarded only for IDs present in
        /// dtuids; when false, all of them pass through.
        /// </summary>
        public bool bAutoManaDTU = true;  // 这个之后，不用下面的bmonitor，就是要用userid的这方法来控制自动监控轮询。
        //所有已经添加监控的设备列表
        public List<String> dtuids = new List<string>();
        /// <summary>
        /// Credentials sent by AfterConnected each time the transport connects, including on
        /// automatic reconnects.
        /// </summary>
        public String dccUserName = "";
        public String dccPwd = "";

        /// <summary>
        /// Seconds allowed for a logon reply after dtSendLogonTime before AfterProcessMsgQueue
        /// declares the logon failed.
        /// </summary>
        public int logTime = 10;

        /// <summary>
        /// Set by AfterConnected just before the logon bag is sent, and read for the logon timeout.
        /// </summary>
        protected DateTime dtSendLogonTime = DateTime.Now;

        #endregion

        #region 枚举
        
        /// <summary>
        /// Values 3 and 4 mark the automatic reconnect cycle that follows an exception break after
        /// logon; values 0 and 1 are the user-initiated path.
        /// </summary>
        protected enum DCCClientLinkState
        {
            断开=0, 连接状态=1, 登录成功=2,异断重连_断开=3,异断重连_连接状态=4
        }
        
        #endregion

#region service

        /// <summary>
        /// Every message built in this class, including UIDTUModified and add/delete notices, is
        /// passed through here to the inherited ExeInstruction rather than straight to the user
        /// interface.
        /// </summary>
        public virtual void BroadcastMsg(CMsg msg)
        {
            ExeInstruction(msg);
        }

        /// <summary>
        /// Ends the session for good: resets to 断开, marks every known DTU offline and pushes a
        /// modify notice for each while holding the dtuList lock, then forwards msg to the user
        /// interface.
        /// </summary>
        protected void BreakAfterLogon(CMsg msg)
        {
            this.curLinkState = DCCClientLinkState.断开;
            IEnumerator ienm;
            DTUInfoForDC did;
            lock (dtuList)
            {
                ienm = dtuList.Keys.GetEnumerator();
                while (ienm.MoveNext())
                {
                    did = (DTUInfoForDC)dtuList[ienm.Current];
                    did.BIsOnline = false;
                    UpdateUIDTU(did);
                }
            }
            if (frmMsgBroadcastor != null) frmMsgBroadcastor.BroadcastMsg(msg);
        }

        /// <summary>
        /// Runs on a thread-pool thread so the sleep does not block message processing; it
        /// reconnects to the last address and port the analyser used.
        /// </summary>
        protected void LinkToServerAfterWait2Secs(object para)
        {
            Thread.Sleep(relinkInterval * 1000);
            this.dccAnalyserForC.OpenLinkToServer(this.dccAnalyserForC.lastConnIP, this.dccAnalyserForC.port);
        }
        
        /// <summary>
        /// 执行处理消息。该方法应该在派生类中重载。设计该方法为异步方法，不要在该方法中执行耗时的同步过程。
        /// </summary>
        /// <param name="msg"></param>    lock(dtuid),只是锁了一个变量而已，不同的变量锁到的是不同的id，所以无法实现不同变量间的互斥

        protected virtual void ProcessMsgInternal(CMsg msg)
        {

            // Cases that return are handled entirely here; cases that break, such as udpSended,
            // fall to the forwarding at the end of the method.
            switch (msg.MsgType)
            {
                case EMsgType.rcvedDCCBag:
                    ProcessDCCBag((DCCProtocalBag)msg.MsgContent);
                    return;
                case EMsgType.udpSended:
                    break;
                // All three DTU notices share one path, and the decision is made under
                // lockObjOfDTUIDs so dtuids cannot change mid-decision.
                case EMsgType.addDTU_fromDCC:
                case EMsgType.delDTU_fromDCC:
                case EMsgType.UIDTUModified:
                    #region m
                    DTUInfoForDC tmpdtu = (DTUInfoForDC)msg.MsgContent;
                    lock (lockObjOfDTUIDs)
                    {
                        if (this.bAutoManaDTU)
                        {
                            // IDs not being monitored are dropped silently. An add for a monitored
                            // ID is renamed to UIDTUModified, because AddMonitorDTU has already
                            // announced the add.
                            if (!this.dtuids.Contains(tmpdtu.ID)) return;
                            if (msg.MsgType == EMsgType.addDTU_fromDCC) msg.MsgType = EMsgType.UIDTUModified;
                            // A delete from the server goes through DelMonitorDTU, which removes
                            // the ID and sends its own delete notice and callback, so the original
                            // message is not forwarded.
                            if (msg.MsgType == EMsgType.delDTU_fromDCC) DelMonitorDTU(tmpdtu.ID);
                            else frmMsgBroadcastor.BroadcastMsg(msg);
                        }
                        else
                        {
                            frmMsgBroadcastor.BroadcastMsg(msg);
                        }
                    }
                    #endregion
                    return;
                // Raised when the transport's connection state changes. If the analyser is
                // connected and the state is 断开 or 异断重连_断开, the code moves to the matching 连接状态
                // and sends the logon; in any other state the event is ignored.
                case EMsgType.异断连接DCC:
                    if (this.dccAnalyserForC.IsConnected)
                    {
                        if (curLinkState == DCCClientLinkState.断开 ||
                            curLinkState == DCCClientLinkState.异断重连_断开)
                        {
                            if (curLinkState == DCCClientLinkState.断开) curLinkState = DCCClientLinkState.连接状态;
                            if (curLinkState == DCCClientLinkState.异断重连_断开) curLinkState = DCCClientLinkState.异断重连_连接状态;
                            AfterConnected(new object[] { dccUserName, dccPwd, this.dtuids });
                        }
                    }
                    else
                    {
                        // Transport not connected: on the user path the failure is only reported,
                        // and during a reconnect cycle another delayed attempt is queued until the
                        // budget runs out.
                        if (curLinkState == DCCClientLinkState.断开)
                        {
                            if (frmMsgBroadcastor != null) frmMsgBroadcastor.BroadcastMsg(msg);
                        }
                        else if (curLinkState == DCCClientLinkState.异断重连_断开)
                        {
                            if (tryTimeAfterExBroken > 0)
                            {
                                tryTimeAfterExBroken--;
                                ThreadPool.QueueUserWorkItem(new WaitCallback(LinkToServerAfterWait2Secs), null);
                            }
                            else
                            {
                                // The type is rewritten before BreakAfterLogon forwards it, so the
                                // user interface sees a disconnect rather than a connect event.
                                msg.MsgType = EMsgType.断开与DCC的连接;
                                BreakAfterLogon(msg);
                            }
                        }
                    }
                    return;
                case EMsgType.断开与DCC的连接:
                    // A disconnect before logon completes returns to 断开 and is reported under the
                    // 异断连接DCC type; disconnects in 断开 or 异断重连_断开 fall through every branch and are
                    // dropped.
                    if (curLinkState == DCCClientLinkState.连接状态)
                    {
                        this.curLinkState = DCCClientLinkState.断开;
                        msg.MsgType = EMsgType.异断连接DCC;
                        if (frmMsgBroadcastor != null) frmMsgBroadcastor.BroadcastMsg(msg);
                    }
                    else if (curLinkState == DCCClientLinkState.异断重连_连接状态)
                    {
                        if(tryTimeAfterExBroken > 0)
                        {
                            curLinkState = DCCClientLinkState.异断重连_断开;
                            tryTimeAfterExBroken --;
                            ThreadPool.QueueUserWorkItem(new WaitCallback(LinkToServerAfterWait2Secs), null);
                        }
                        else
                        {
                            BreakAfterLogon(msg);
                        }
                    }
                    else if (curLinkState == DCCClientLinkState.登录成功)
                    {
                        // Only a break whose Para is exittype.exception starts automatic
                        // reconnection; any other exit type ends the session through
                        // BreakAfterLogon.
                        if ((exittype)msg.Para == exittype.exception)
                        {
                            bool locked =false ;
                            try
                            {
                                // Same offline marking as BreakAfterLogon, but the state then
                                // moves to 异断重连_断开 instead of 断开, so IsConnected stays true during
                                // the retries.
                                Monitor.Enter(this.dtuList, ref locked);
                                IEnumerator ienm = dtuList.Keys.GetEnumerator();
                                DTUInfoForDC did = null;
                                while (ienm.MoveNext())
                                {
                                    did = (DTUInfoForDC)dtuList[ienm.Current];
                                    did.BIsOnline = false;
                                    UpdateUIDTU(did);
                                }
                            }
                            finally
                            {
                                if (locked) Monitor.Exit(this.dtuList); 
                            }
                            curLinkState = DCCClientLinkState.异断重连_断开;
                            // One attempt is queued on the next line, so the budget is reduced by
                            // one first; the total number of attempts equals
                            // exceptionBreakRelinkTimes.
                            tryTimeAfterExBroken = this.exceptionBreakRelinkTimes - 1;
                            ThreadPool.QueueUserWorkItem(new WaitCallback(LinkToServerAfterWait2Secs), null);
                        }
                        else
                        {
                            BreakAfterLogon(msg);
                        }
                    }
                    return;
                // MsgContent is a single byte where 0 means success; it arrives from a 0x30 bag or
                // is synthesized as 1 by the logon timeout. Results in any state other than the
                // two 连接状态 values are dropped.
                case EMsgType.logonResult:
                    byte Result = (byte)msg.MsgContent;
                    // The type is rewritten before the checks, so whatever is forwarded below
                    // reaches the user interface as a connection event carrying the result byte.
                    msg.MsgType = EMsgType.异断连接DCC;
                    if (this.curLinkState == DCCClientLinkState.连接状态 || this.curLinkState == DCCClientLinkState.异断重连_连接状态)
                    {
                        DCCClientLinkState lastLinkState = curLinkState;
                        if (Result == 0)
                        {
                            this.curLinkState = DCCClientLinkState.登录成功;
                            CMsg logonDCCOKmsg = new CMsg();
                            logonDCCOKmsg.MsgType = EMsgType.logonDCCOK;
                            logonDCCOKmsg.MsgTypeStr = "LogonDCCOK";
                            this.frmMsgBroadcastor.BroadcastMsg(logonDCCOKmsg);
                            // Re-requests status for every monitored DTU after each successful
                            // logon, so monitoring resumes after a reconnect; null and empty IDs
                            // are skipped.
                            foreach (String dtuid in dtuids)
                            {
                                if (dtuid != null && dtuid != "")
                                {
                                    GetDTUStatusAndMonitorIt(dtuid);
                                }
                            }
                        }
                        else
                        {
                            // A rejected logon returns to 断开 and closes the transport if it is
                            // still open.
                            this.curLinkState = DCCClientLinkState.断开;
                            if(this.dccAnalyserForC.IsConnected) dccAnalyserForC.CloseLinkToServer();

                        }
                        // On the user path the result is always forwarded; during a reconnect
                        // cycle only a failure is reported, through BreakAfterLogon, and a success
                        // stays silent.
                        if (lastLinkState == DCCClientLinkState.连接状态)
                        {
                            if (this.frmMsgBroadcastor != null) frmMsgBroadcastor.BroadcastMsg(msg);
                        }
                        else if (lastLinkState == DCCClientLinkState.异断重连_连接状态)
                        {
                            if (Result != 0)
                            {
                                BreakAfterLogon(msg);
                            }
                        }
                    }
                    return;
            }
            // Reached by udpSended and by any message type without a case above.
            if(frmMsgBroadcastor != null) frmMsgBroadcastor.BroadcastMsg(msg);//以上的语句都是内部处理，没有丢出来作为widget的id 20120731
        }

        /// <summary>
        /// Exceptions from handling one message are discarded, so the base class's per-message
        /// processing in finally still runs and later messages are not blocked.
        /// </summary>
        protected override void ProcessEachMsg(IMsg msg)
        {
            try
            {
                ProcessMsgInternal((CMsg)msg);
            }
            catch (Exception )
            { 
            }
            finally
            {
                base.ProcessEachMsg(msg);
            }
        }

        /// <summary>
        /// 解析处理DCC报文。
        /// </summary>
        /// <param name="bag"></param>
        protected virtual void ProcessDCCBag(DCCProtocalBag bag)
        {
            CMsg msg;
            // Every case ends in break, so each bag, whatever its type, also reaches the raw
            // forwarding after the switch.
            switch (bag.MsgType)
            {
                case 0x10:// 获取断网号码请求DCC_RES
                    msg = new CMsg();
                    msg.MsgType = EMsgType.getBrknumRES;
                    msg.MsgContent = bag;
                    BroadcastMsg(msg);
                    break;
                case 0x11:// DTU上线消息DCC_RES
                    // Online and offline notices update only DTUs already in dtuList; unknown IDs
                    // are ignored.
                    DTUInfoForDC tdev = GetDTUInfo(bag.DTUID);
                    if (tdev != null)
                    {
                        lock (tdev)
                        {
                            tdev.BIsOnline = true;
                        }
                        UpdateUIDTU(tdev);
                    }
                    break;
                case 0x12:// DTU下线消息DCC_RES
                    tdev = GetDTUInfo(bag.DTUID);
                    if (tdev != null)
                    {
                        lock (tdev)
                        {
                            tdev.BIsOnline = false;
                        }
                        UpdateUIDTU(tdev);
                    }
                    break;
                case 0x14:// DTU状态修改DCC_RES
                default:
                    break;
                case 0x15://DTU状态回报DCC_RES
                    // Content byte 0 is a status: 0 means the DTU is gone, 1 means online, and any
                    // other value is parsed as offline.
                    tdev = null;
                    bool bnewUnit = false;
                    if (bag.Cnt[0] == 0)
                    {
                        tdev = GetDTUInfo(bag.DTUID);
                        if (tdev != null)
                        {
                            DelDTU_Internal(tdev);
                            msg = new CMsg();
                            msg.MsgType = EMsgType.delDTU_fromDCC;
                            msg.MsgContent = tdev;
                            BroadcastMsg(msg);
                        }
                    }
                    else
                    {
                        //状态回报的固定部分共85字节，之后为可选的GPS信息
                        if (bag.Cnt.Length < 85) break;
                        // An unknown DTU is created and announced as an add, and a known one as a
                        // modify; either notice then passes the dtuids filter in
                        // ProcessMsgInternal.
                        msg = new CMsg();
                        tdev = GetDTUInfo(bag.DTUID);
                        if (tdev == null)
                        {
                            tdev = new DTUInfoForDC();
                            tdev.ID = bag.DTUID;
                            tdev.Alias = bag.DTUAlias;
                            AddDTU_Internal(tdev);
                            msg.MsgType = EMsgType.addDTU_fromDCC;
                        }
                        else msg.MsgType = EMsgType.UIDTUModified;
                        if (bag.Cnt[0] == (byte)1) tdev.BIsOnline = true;
                        else tdev.BIsOnline = false;
                        int tt;
                        tt = 1;//一处强行跳过。
                        // Bytes 1 to 4 hold the IPv4 address and are skipped when the DTU is
                        // offline, so the following offsets are the same either way. An existing
                        // endpoint keeps its port and only has its address replaced.
                        if (tdev.BIsOnline)
                        {
                            IPAddress ip = new IPAddress(new byte[] { bag.Cnt[tt], bag.Cnt[tt + 1], bag.Cnt[tt + 2], bag.Cnt[tt + 3] });
                            if (tdev.IpAddress == null) tdev.IpAddress = new IPEndPoint(ip, 0);
                            else tdev.IpAddress.Address = ip;
                            tt = tt + 4;
                        }
                        else
                        {
                            tt = tt + 4;
                        }
                        tdev.Alias = bag.DTUAlias;
                        // Offsets from here: 2 bytes skipped to 7, logon time at 7, 1 byte skipped
                        // to 12, received and sent user byte counts at 12 and 16, logoff time at
                        // 20, send-to and received-from counts at 24 and 28, type text 32 to 47,
                        // IO text 48 to 82, and the two flags at 83 and 84. That totals the 85
                        // bytes checked above.
                        tt = tt + 2;
                        UInt32 tl = BitConverter.ToUInt32(bag.Cnt, tt);
                        // The UInt32 is read in the machine's byte order as seconds after
                        // 1970-01-01 and split into hours, minutes and seconds; for example, 3661
                        // gives 1 h 1 min 1 s, which is 01:01:01 on that day.
                        tdev.DtLatestLogonTime = new DateTime(1970, 1, 1, 0, 0, 0) + new TimeSpan((int)(tl / 3600), (int)((tl % 3600) / 60), (int)((tl % 3600) % 60));
                        tt = tt + 4;//yyyy，
                        tt = tt + 1;
                        tdev.AllRcvedUserBytes = BitConverter.ToUInt32(bag.Cnt, tt);
                        tt = tt + 4;
                        tdev.AllSentUserBytes = BitConverter.ToUInt32(bag.Cnt, tt);
                        tt = tt + 4;
                        tl = BitConverter.ToUInt32(bag.Cnt, tt);
                        tdev.DtLatestLogoff = new DateTime(1970, 1, 1, 0, 0, 0) + new TimeSpan((int)(tl / 3600), (int)((tl % 3600) / 60), (int)((tl % 3600) % 60));
                        tt = tt + 4;//yyyy，
                        tdev.AllSendToBytes = BitConverter.ToUInt32(bag.Cnt, tt);
                        tt = tt + 4;
                        tdev.AllRcvedFromBytes = BitConverter.ToUInt32(bag.Cnt, tt);
                        tt = tt + 4;
                        byte[] asciixx = new byte[16] ;
                        Array.Copy(bag.Cnt, tt, asciixx, 0, 16);
                        tdev.DTUType = StrHelper.AscArr2Str(asciixx);
                        tt = tt + 16;

                        byte[] tbd = new byte[35];
                        Array.Copy(bag.Cnt, tt, tbd, 0, 35);
                        string ttbd = StrHelper.AscArr2Str(tbd);
                        // The 35 ASCII bytes must split into exactly 8 comma fields, as status and
                        // value pairs for IO0 to IO3; any other count leaves the IO fields
                        // unchanged. A value that fails to parse is set to 0 by double.TryParse.
                        List<String> ttbdarr = CCommon.StrSplitToList(ttbd, ",", StringSplitOptions.None);
                        if (ttbdarr.Count == 8)
                        {
                            int tti = 0;
                            tdev.IO0PortStatus =ttbdarr[tti];
                            tti++;
                            double.TryParse(ttbdarr[tti], out tdev.IO0Value);
                            tti++;
                            tdev.IO1PortStatus = ttbdarr[tti];
                            tti++;
                            double.TryParse(ttbdarr[tti], out tdev.IO1Value);
                            tti++;
                            tdev.IO2PortStatus = ttbdarr[tti];
                            tti++;
                            double.TryParse(ttbdarr[tti], out tdev.IO2Value);
                            tti++;
                            tdev.IO3PortStatus = ttbdarr[tti];
                            tti++;
                            double.TryParse(ttbdarr[tti], out tdev.IO3Value);
                            tti++;
                        }
                        tt = tt + 35;

                        tdev.BHasLogon = bag.Cnt[tt] == 1 ? true : false;
                        tt++;
                        tdev.BHasLogOff = bag.Cnt[tt] == 1 ? true : false;
                        tt++;
                        
                        // Any bytes past offset 85, up to the smaller of CntLen and the array
                        // length, are GPS text; for example, CntLen 100 gives 15 GPS bytes, and
                        // CntLen 85 gives none, leaving GPS unchanged.
                        int cntEnd = Math.Min((int)bag.CntLen, bag.Cnt.Length);
                        if (tt < cntEnd)
                        {
                            byte[] gb;
                            gb = new byte[cntEnd - tt];
                            Array.Copy(bag.Cnt, tt, gb, 0, cntEnd - tt);
                            tdev.GPS = StrHelper.AscArr2Str(gb);
                        }
                        //====================
                        msg.MsgContent = tdev;
                        BroadcastMsg(msg);

                    }
                    break;
                case 0x19:// DC对服务器进行对时
                    // Only registers a DTU not yet known and announces it as an add; a known DTU
                    // is left unchanged.
                    tdev = GetDTUInfo(bag.DTUID);
                    if (tdev == null)
                    {
                        tdev = new DTUInfoForDC();
                        tdev.ID = bag.DTUID;
                        tdev.Alias = bag.DTUAlias;
                        this.AddDTU_Internal(tdev);
                        msg = new CMsg();
                        msg.MsgContent = tdev;
                        msg.MsgType = EMsgType.addDTU_fromDCC;
                        BroadcastMsg(msg);
                    }
                    break;
                case 0x1f:
                    DTUCommand cmd = new DTUCommand(bag);
                    msg = new CMsg();
                    msg.MsgType = EMsgType.透传DCC存储转发过来;
                    msg.MsgContent = cmd;
                    BroadcastMsg(msg);
                    break;
                case 0x1c:// DC托管删除某台设备DCC_RES
                    tdev = GetDTUInfo(bag.DTUID);
                    if (tdev != null)
                    {
                        DelDTU_Internal(tdev);
                        msg = new CMsg();
                        msg.MsgContent = tdev;
                        msg.MsgType = EMsgType.delDTU_fromDCC;
                        BroadcastMsg(msg);
                    }
                    break;
                case 0x1e:// 修改DC托管设备某台设备DCC_RES
                    tdev = GetDTUInfo(bag.DTUID);
                    // The alias is updated only when content byte 0 is 0.
                    if (tdev != null && bag.Cnt[0] == (byte)0)
                    {
                        lock (tdev)
                        {
                            tdev.Alias = bag.DTUAlias;
                        }
                        UpdateUIDTU(tdev);
                    }
                    break;
                case 0x30:// 不在线发送的DCC来的消息
                    // The first content byte becomes the logonResult that ProcessMsgInternal's
                    // state machine consumes.
                    CMsg t=new CMsg();
                    t.MsgType=EMsgType.logonResult;
                    t.MsgContent=(byte)bag.Cnt[0];
                    BroadcastMsg(t);         
                    break;
            }
//          广播到数据分发中心，供报文监视展示
            CMsg  lastmsg=new CMsg();
            // The raw bag is forwarded straight to the user interface here, because the
            // rcvedDCCBag case in ProcessMsgInternal returns without forwarding.
            lastmsg.MsgType=EMsgType.rcvedDCCBag;
            lastmsg.MsgContent=bag;
           if(frmMsgBroadcastor != null) frmMsgBroadcastor.BroadcastMsg(lastmsg);
        }                

        /// <summary>
        /// Logon timeout check, run after the message queue is processed. While either 连接状态 value
        /// holds, more than logTime whole seconds since the logon was sent produces a failing
        /// logonResult of 1. With logTime 10, 10.9 s truncates to 10 and does not fire, but 11 s
        /// does.
        /// </summary>
        protected override void AfterProcessMsgQueue()
        {
            try
            {
                if (curLinkState == DCCClientLinkState.连接状态 || curLinkState == DCCClientLinkState.异断重连_连接状态)
                {
                    int i = (int)(DateTime.Now - dtSendLogonTime).TotalSeconds;
                    if (i > logTime)
                    {
                        CMsg m = new CMsg();
                        m.MsgType = EMsgType.logonResult;
                        m.MsgContent = (byte)1;
                        BroadcastMsg(m);
                    }
                }
            }
            catch (Exception )
            {
            }
            finally
            {
                // Runs even if the timeout check throws, so the base class's end-of-queue
                // processing is not skipped.
                base.AfterProcessMsgQueue();
            }
        }
                #endregion


        #region others


        #region DealDTU
        //通过获得lock dtulist这个东西，实现对数据结构的都写互斥。
        public DTUInfoForDC GetDTUInfo(String dtuid)
        {
            // Returns null when the ID is absent; the lock is released only if Monitor.Enter
            // actually acquired it.
            DTUInfoForDC ret=null;
            bool locked = false;
            try
            {
                Monitor.Enter(dtuList, ref locked);
                if (dtuList.Contains(dtuid)) ret = (DTUInfoForDC)dtuList[dtuid];
            }
            finally
            {
                if (locked) Monitor.Exit(dtuList); 
            }
            return ret;
        }

        void AddDTU_Internal(DTUInfoForDC dtuInfo)
        {
            bool locked = false;
            try
            {
                Monitor.Enter(this.dtuList, ref locked);
                // The indexer both inserts and replaces, so a second record with the same ID
                // overwrites the first.
                dtuList[dtuInfo.ID] = dtuInfo;
            }
            finally
            {
                if (locked) Monitor.Exit(this.dtuList); 
            }
        }
        void UpdateDTU_Internal(DTUInfoForDC dtuInfo)
        {
            DTUInfoForDC dtuData;
            bool locked = false;
            try
            {
                Monitor.Enter(this.dtuList, ref locked);
                // The Hashtable indexer gives null for a missing key, so an unknown ID changes
                // nothing. Only the alias, validity and heartbeat settings are copied onto the
                // stored record.
                dtuData = (DTUInfoForDC)this.dtuList[dtuInfo.ID];
                if (dtuData != null)
                {
                    dtuData.Alias = dtuInfo.Alias;
                    dtuData.BIsValid = dtuInfo.BIsValid;
                    dtuData.BHBEnabled = dtuInfo.BHBEnabled;
                    dtuData.HBIntervals = dtuInfo.HBIntervals;
                    dtuData.HBTimeout = dtuInfo.HBTimeout;
                }
            }
            finally
            {
                if (locked) Monitor.Exit(this.dtuList); 
            }
        }
        void DelDTU_Internal(DTUInfoForDC dtuInfo)
        {
            bool locked = false;
            try
            {
                Monitor.Enter(this.dtuList, ref locked);
                // Removing an absent ID is a no-op.
                if (this.dtuList.Contains(dtuInfo.ID)) this.dtuList.Remove(dtuInfo.ID);
            }
            finally
            {
                if (locked) Monitor.Exit(this.dtuList); 
            }
        }
        /// <summary>
        /// Wraps the record as UIDTUModified and sends it through BroadcastMsg, so the same dtuids
        /// filtering applies as for server notices.
        /// </summary>
        public void UpdateUIDTU(DTUInfoForDC dtuInfo)
        {
            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.UIDTUModified;
            msg.MsgContent = dtuInfo;
            BroadcastMsg(msg);
        }
        #endregion

        //处理监视设备列表
        public virtual void AddMonitorDTU(string dtuID)
        {
            // Only new IDs are processed. The announced record is a placeholder carrying just the
            // ID, and its status is requested at once only if the transport is connected;
            // otherwise the request waits for the loop after logon success.
            if (!this.dtuids.Contains(dtuID))
            {
                bool locked = false;
                try
                {
                    Monitor.Enter(this.lockObjOfDTUIDs, ref locked);
                    this.dtuids.Add(dtuID);
                }
                finally
                {
                    if (locked) Monitor.Exit(this.lockObjOfDTUIDs); 
                }
                DTUInfoForDC tdev = new DTUInfoForDC();
                tdev.ID = dtuID;
                CMsg msg=new CMsg();
                msg.MsgType=EMsgType.addDTU_fromDCC;
                msg.MsgContent=tdev;
                this.frmMsgBroadcastor.BroadcastMsg(msg);
                if (this.dccAnalyserForC.IsConnected)
                {
                    GetDTUStatusAndMonitorIt(dtuID);
                }
            }
        }

        /// <summary>
        /// The ID is removed under lockObjOfDTUIDs, but the delete notice and the
        /// afterDelMonitorDTU callback are sent even if the ID was not monitored.
        /// </summary>
        public virtual void DelMonitorDTU(string dtuID)
        {
            bool locked = false ;
            try
            {
                Monitor.Enter(this.lockObjOfDTUIDs, ref locked);
                if (dtuids.Contains(dtuID))
                {
                    this.dtuids.Remove(dtuID);                    
                }
            }
            finally
            {
                if (locked) Monitor.Exit(this.lockObjOfDTUIDs); 
            }
            DTUInfoForDC tdev = new DTUInfoForDC();
            tdev.ID = dtuID;
            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.delDTU_fromDCC;
            msg.MsgContent = tdev;
            frmMsgBroadcastor.BroadcastMsg(msg);
            if (this.afterDelMonitorDTU != null) afterDelMonitorDTU(dtuID,null);//spliter 是  广播范围更广，而它是面向的特定的事件 20120731
        }

        /// <summary>
        /// Called with the removed ID and null after every DelMonitorDTU.
        /// </summary>
        public afterProcess afterDelMonitorDTU;


        #region 登录DCC ，重登录DCC 20121022
        /// <summary>
        /// Builds the 50-byte logon content: byte 0 is 0x02; bytes 1 to 19 hold the user name, cut
        /// to 18 characters and followed by a 0 byte; bytes 20 to 39 hold the password, cut to 19
        /// characters and followed by a 0 byte; the remaining bytes stay 0. For example, user "abc"
        /// fills bytes 1 to 3 and byte 4 is 0. The whole buffer is encrypted before sending.
        /// </summary>
        public virtual void LogonDC(string userName, string pwd)
        {
            DCCProtocalBag t = new DCCProtocalBag();
            t.MsgType = 0x30;
            t.CntLen = 50;
            t.Cnt = new byte[t.CntLen];
            int tt = 0;
            t.Cnt[tt] = 0x02;
            tt++;
            String st = userName;
            if (st == null) st = "";
            if (st.Length > 18)
            {
                Array.Copy(StrHelper.Str2AscArr(st), 0, t.Cnt, tt, 18);
                t.Cnt[tt + 18] = 0x00;
            }
            else
            {
                Array.Copy(StrHelper.Str2AscArr(st), 0, t.Cnt, tt, st.Length);
                t.Cnt[tt + st.Length] = 0x00;
            }

            tt = tt + 19;
            st = pwd;
            if (st == null) st = "";
            if (st.Length > 19)
            {
                Array.Copy(StrHelper.Str2AscArr(st), 0, t.Cnt, tt, 19);
                t.Cnt[tt + 19] = 0x00;
            }
            else
            {
                Array.Copy(StrHelper.Str2AscArr(st), 0, t.Cnt, tt, st.Length);
                t.Cnt[tt + st.Length] = 0x00;
            }
            tt = tt + 20;
            GeneralEncryptor.Encrypt(t.Cnt, 0, t.CntLen);
            if(this.dccAnalyserForC != null) this.dccAnalyserForC.SendToDCCServer(t);
        }

        //以前是一次设计，固定时间循环请求状态，这个设计，不方便客户端，客户可以在自己的系统中自己安排请求设备状态，注册设备监控信息的时间；
        public virtual void GetDTUStatusAndMonitorIt(string dtuid)
        {
            DCCProtocalBag t;
            t = new DCCProtocalBag();
            t.MsgType = 0x16;
            t.DTUID = dtuid;
            if (this.dccAnalyserForC != null) this.dccAnalyserForC.SendToDCCServer(t);
            t = new DCCProtocalBag();
            t.MsgType = 0x13;
            t.DTUID = dtuid;
            if (this.dccAnalyserForC != null) this.dccAnalyserForC.SendToDCCServer(t);
        }

        public virtual void SendDCMonitorDTUInfo(string dtuid)//以前是一次设计，固定时间循环请求状态，这个设计，不方便客户端，客户可以在自己的系统中自己安排请求设备状态的时间；
        {
            // Sends only the 0x16 bag, and nothing for a null or empty ID.
            if (dtuid != null && dtuid !="")
            {
                DCCProtocalBag t;
                t = new DCCProtocalBag();
                t.MsgType = 0x16;
                t.DTUID=dtuid;
                if(this.dccAnalyserForC != null) this.dccAnalyserForC.SendToDCCServer(t);
            }
        }

        
        /// <summary>
        /// Expects an object array of user name, password and monitored ID list; it stamps
        /// dtSendLogonTime before sending, so the logon timeout counts from this point.
        /// </summary>
        protected virtual void AfterConnected(object para)
        {
            object[] paras = (object[])para;
            string userName = paras[0].ToString();
            string pwd = paras[1].ToString();
            List<String> dtids = (List<String>)paras[2];
            dtSendLogonTime = DateTime.Now;
            this.LogonDC(userName, pwd);
            
        }
        #endregion


        #endregion


    }
}
