/*
 * Keeps one client link to a DCC data-centre server alive and tracks the DTUs it reports. Open
 * turns link options into an address, port and credentials and asks dccAnalyserForC to connect.
 * Network events, logon replies and server bags come back as messages that ProcessEachMsg hands to
 * ProcessMsgInternal, which moves curLinkState through 断开, 等待连接状态, 等待登录状态 and 正常连接.
 * AfterProcessMsgQueue runs after each queue pass and, while waiting, reopens the link or logs on
 * again when the timers run out. DTU records live in dtuList, the monitored IDs in dtuids, and
 * changes are passed on to frmMsgBroadcastor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Collections;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.WorkFlow;
using PeldeZa.CusClass.DCCLink;

using VelriFen.Globals;
using VelriFen.NetWork;
using System.Data;
using PeldeZa.CusClass;


namespace CommManager.CusCls.General {
    /// <summary>
    /// Takes messages through BroadcastMsg and serves DTU records by ID through GetDTUInfo.
    /// </summary>
    public class DCCClientOnlineKeeper : GeneralProcessFlowEnv, IMsgBroadCastor, PeldeZa.UCs.IGetDTUInfo {
        /// <summary>
        /// Holds the localized text for the last Open attempt; on success it keeps the "connecting"
        /// text.
        /// </summary>
        public string openError = "断开";

        /// <summary>
        /// 连接属性
        /// </summary>
        private LinkOptions linkOpt = new LinkOptions();
        /// <summary>
        /// Receives everything meant for the form; most paths dereference it without a null check,
        /// so it must be set before link or DTU messages arrive.
        /// </summary>
        public IMsgBroadCastor frmMsgBroadcastor = null;

        /// <summary>
        /// 断开 means no reconnection is wanted; only the two waiting states drive the retries in
        /// AfterProcessMsgQueue.
        /// </summary>
        protected enum DCCClientLinkState {
            断开,
            等待连接状态,
            等待登录状态,
            正常连接
        }

        /// <summary>
        /// 当前连接状态
        /// </summary>
        protected DCCClientLinkState curLinkState = DCCClientLinkState.断开;

        /// <summary>
        /// 连接之后状态等待时间秒数
        /// </summary>
        public int linkStatusWaitSecs = 22;

        /// <summary>
        /// 登录延时秒数
        /// </summary>
        public int relogWaitSecs = 5;

        /// <summary>
        /// 重新连接时间间隔
        /// </summary>
        public int relinkInterval = 10;

        /// <summary>
        /// Prefixes every log line written by EnterStatus and LogonDC.
        /// </summary>
        public String linkName = "";

        /// <summary>
        /// When true, DTU messages are passed on only for IDs listed in dtuids.
        /// </summary>
        public bool bAutoManaDTU = true;

        /// <summary>
        /// Time of the last real state change; EnterStatus leaves it alone when the state is
        /// entered again.
        /// </summary>
        private DateTime dtLastStatus = DateTime.Now;

        /// <summary>
        /// Time of the last EnterStatus call, even one that re-enters the same state.
        /// </summary>
        private DateTime dtEnStatus = DateTime.Now;

        /// <summary>
        /// Maps a DTU ID string to its DTUInfoForDC; every access locks the table itself.
        /// </summary>
        public Hashtable dtuList = new Hashtable();


        /// <summary>
        /// Must be set before Open, Close or any state change, because those use it without a null
        /// check.
        /// </summary>
        public dccAnalyserForClient dccAnalyserForC = null;

        protected Object lockObjOfDTUIDs = new Object();


        /// <summary>
        /// IDs the user has chosen to monitor, guarded by lockObjOfDTUIDs.
        /// </summary>
        public List<string> dtuids = new List<string>();


        public string dccUserName = "";   //公司登录名

        public string dccPwd = "";  //公司密码
        /// <summary>
        /// An error while loading the options is only logged, and base.Start runs in every case.
        /// </summary>
        public override void Start() {
            try {
                linkOpt.LoadFromAppCfg(env.AppCfg, env.StrRes);
            } catch (Exception e) {
                env.LogWraper.WriteLogWithTime("DCCClientOnlineKeeper_Start:" + e.Message);
            } finally {
                base.Start();
            }
        }

        /// <summary>
        /// Returns false when a check fails, and on any exception, such as a failed DNS lookup or a
        /// port that is not numeric; true means only that a connect request was passed to
        /// dccAnalyserForC.
        /// </summary>
        public bool Open() {
          
            try {
                // Runs before any check, so the keeper enters 等待连接状态 even when a check below
                // fails, and AfterProcessMsgQueue calls Open again once its waits have passed.
                EnterLinkStatus();
                // Reloads the options on every call, so changes made since Start take effect here.
                linkOpt.LoadFromAppCfg(env.AppCfg, env.StrRes);
                String addr = "";
                openError = ((ResourceCulture)env.StrRes).GetString("正在连接...");
                Boolean isFactoryDcc = false;
                String dsn = "";

                // isIpOrDsn selects a literal IP address; otherwise a domain name is resolved.
                if (linkOpt.isIpOrDsn) {
                    if (!CDataValidator.IsIP(linkOpt.ipAddr)) {
                        openError = ((ResourceCulture)env.StrRes).GetString("IP地址不符合要求");
                        return false;
                    }
                    addr = linkOpt.ipAddr;
                } else {
                    if (linkOpt.dsn == "") {
                        openError = ((ResourceCulture)env.StrRes).GetString("域名不能为空");
                        return false;
                    }

                    // Choosing the localized factory entry replaces the domain, port and
                    // credentials with the "P" keys from the app config.
                    if (linkOpt.dsn == ((ResourceCulture)env.StrRes).GetString("连接到厂家数据中心")) {
                        isFactoryDcc = true;
                        dsn = env.AppCfg.GetValue("DSNP");
                    } else
                        dsn = linkOpt.dsn;

                   

                    if (CDataValidator.IsDNSName(dsn)) {
                        IPAddress[] ia = null;
                        // Only the first resolved address is used.
                        ia = Dns.GetHostAddresses(dsn);
                        if (ia != null && ia.Length > 0)
                            addr = ia[0].ToString();
                        else {
                            openError = ((ResourceCulture)env.StrRes).GetString("此域名不存在");
                            return false;
                        }
                    } else {
                        openError = ((ResourceCulture)env.StrRes).GetString("非有效域名");
                        return false;
                    }
                }

                String port = linkOpt.dccPort;
                int inport = -1;

                // The non-short-circuit & has the same result as && here, because both sides are
                // plain booleans.
                if (!linkOpt.isIpOrDsn & isFactoryDcc) {
                    port = env.AppCfg.GetValue("端口号P");
                }

                if (port == "") {
                    openError = ((ResourceCulture)env.StrRes).GetString("Please input tcp port.");
                    return false;
                }

                // int.Parse throws on text that is not a number, and the outer catch turns that
                // into false.
                inport = int.Parse(port);

                // Accepts 1 to 65534 inclusive, so for example 65535 is rejected.
                if (inport <= 0 || inport > 65534) {
                    openError = ((ResourceCulture)env.StrRes).GetString("Please input legal tcp port.(1~65534)");
                    return false;
                }


                // Stores the credentials in fields because the logon steps in ProcessMsgInternal
                // and AfterProcessMsgQueue log on later with these values.
                if (!linkOpt.isIpOrDsn & isFactoryDcc) {
                    dccUserName = env.AppCfg.GetValue("用户名P");
                    dccPwd = env.AppCfg.GetValue("密码P");
                } else {
                    dccUserName = linkOpt.dccUserName;
                    dccPwd = linkOpt.dccPwd;
                }


                // addr is non-empty on every path that reaches here, so this only adds a guard
                // before the cast to UInt16, which is safe within the checked range.
                if (addr != "" && inport > 0) {
                    dccAnalyserForC.OpenLinkToServer(addr, (UInt16)inport);
                }

                return true;
            } catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Entering 断开 first stops the automatic reconnect, because the reconnect handlers skip 断开;
        /// the network link is then closed if it is up.
        /// </summary>
        public void Close() {
            OutLinkStatus();
            if (dccAnalyserForC.IsConnected)
                dccAnalyserForC.CloseLinkToServer();
        }


        /// <summary>
        /// Feeds the message back into this keeper's own instruction handling, so bags and DTU
        /// events raised below go through ProcessMsgInternal.
        /// </summary>
        public virtual void BroadcastMsg(CMsg msg) {
            this.ExeInstruction(msg);
        }

        /// <summary>
        /// Reports logon state, not the socket: it is true only in 正常连接, while
        /// dccAnalyserForC.IsConnected may already be true during 等待登录状态.
        /// </summary>
        public bool IsConnected {
            get {
                return curLinkState == DCCClientLinkState.正常连接 ? true : false;
            }
        }

        /// <summary>
        /// Sends the change as a message so that ProcessMsgInternal makes it, in the same place as
        /// every other state change.
        /// </summary>
        public void EnterLinkStatus() {
            CMsg linkmsg = new CMsg();
            linkmsg.MsgType = EMsgType.KeepDCCOnLineTimerEnable;
            linkmsg.MsgTypeStr = "EnterLinkStatus";
            this.ExeInstruction(linkmsg);
        }

        public void OutLinkStatus() {
            CMsg linkmsg = new CMsg();
            linkmsg.MsgType = EMsgType.KeepDCCOnLineTimerEnable;
            linkmsg.MsgTypeStr = "OutLinkStatus";
            this.ExeInstruction(linkmsg);
        }

        /// <summary>
        /// Writes the old state and then the new state, each with the socket flag, so every
        /// transition shows in the log.
        /// </summary>
        private void EnterStatus(DCCClientLinkState s) {
            env.LogWraper.WriteLogWithTime(this.linkName + ":" + curLinkState.ToString() + ":" + dccAnalyserForC.IsConnected.ToString());
            // Re-entering the same state restarts only dtEnStatus. This lets AfterProcessMsgQueue
            // space out logon retries while still measuring how long the wait has lasted overall.
            if (curLinkState != s)
                dtLastStatus = DateTime.Now;
            curLinkState = s;
            dtEnStatus = System.DateTime.Now;
            env.LogWraper.WriteLogWithTime(this.linkName + ":" + curLinkState.ToString() + ":" + dccAnalyserForC.IsConnected.ToString());
        }

        /// <summary>
        /// Handles link events, logon results and DTU changes; anything not matched goes to the
        /// form when a broadcaster is set.
        /// </summary>
        protected virtual void ProcessMsgInternal(CMsg msg) {
            switch (msg.MsgType) {
                case EMsgType.rcvedDCCBag:
                    ProcessDCCBag((DCCProtocalBag)msg.MsgContent);
                    break;
                case EMsgType.UIDTUModified:
                case EMsgType.addDTU_fromDCC:
                case EMsgType.delDTU_fromDCC:
                    DTUInfoForDC _dtuInfo = (DTUInfoForDC)msg.MsgContent;
                    // The break inside the lock leaves the whole switch, so with auto management a
                    // message for an unmonitored DTU is dropped.
                    lock (lockObjOfDTUIDs) {
                        if (bAutoManaDTU) {
                            if (!dtuids.Contains(_dtuInfo.ID))
                                break;
                            // Rewrites the type, so the form sees a DTU added by the server as an
                            // update to a DTU it already lists.
                            if (msg.MsgType == EMsgType.addDTU_fromDCC)
                                msg.MsgType = EMsgType.UIDTUModified;
                            // A server-side delete of a monitored DTU goes through DelMonitorDTU,
                            // which removes the ID from dtuids and broadcasts its own delete
                            // message. Monitor locks are re-entrant, so taking lockObjOfDTUIDs
                            // again there does not block.
                            if (msg.MsgType == EMsgType.delDTU_fromDCC)
                                DelMonitorDTU(_dtuInfo.ID);
                            else
                                frmMsgBroadcastor.BroadcastMsg(msg);
                        } else {
                            frmMsgBroadcastor.BroadcastMsg(msg);
                        }
                    }
                    break;
                // With the socket still up, only the logon is redone; with it down, the whole link
                // is reopened. In 断开 both branches do nothing.
                case EMsgType.异断连接DCC:

                    if (dccAnalyserForC.IsConnected)     //如果网络已经连上
                    {
                        if (curLinkState == DCCClientLinkState.断开)
                            break;
                        EnterStatus(DCCClientLinkState.等待登录状态);

                        LogonDC(dccUserName, dccPwd);
                        frmMsgBroadcastor.BroadcastMsg(msg);
                    } else {
                        if (curLinkState == DCCClientLinkState.断开)
                            break;
                        Open();

                        frmMsgBroadcastor.BroadcastMsg(msg);
                    }
                    break;
                case EMsgType.断开与DCC的连接:
                    // Para must hold an exittype; connexit always reopens, and any other value
                    // follows the same path as 异断连接DCC.
                    exittype s = (exittype)msg.Para;
                    if (s == exittype.connexit) {
                        if (curLinkState == DCCClientLinkState.断开)
                            break;

                        Open();

                        frmMsgBroadcastor.BroadcastMsg(msg);
                    } else {
                        if (dccAnalyserForC.IsConnected)     //如果网络已经连上
                        {
                            if (curLinkState == DCCClientLinkState.断开)
                                break;
                            EnterStatus(DCCClientLinkState.等待登录状态);
                            LogonDC(dccUserName, dccPwd);

                            frmMsgBroadcastor.BroadcastMsg(msg);
                        } else {
                            if (curLinkState == DCCClientLinkState.断开)
                                break;
                            Open();

                            frmMsgBroadcastor.BroadcastMsg(msg);
                        }
                    }
                    break;

                case EMsgType.logonResult:
                    byte ret = (byte)msg.MsgContent;
                    msg.MsgType = EMsgType.异断连接DCC;
                    // The message goes on to base.ProcessEachMsg under the rewritten type 異断连接DCC.
                    DCCClientLinkState macrostatus = curLinkState;
                    // A zero reply to the logon bag means success. Any other reply, while still
                    // waiting for logon, restarts the wait: AfterProcessMsgQueue logs on again
                    // after relogWaitSecs.
                    if (ret == 0) {
                        // The state is set before EnterStatus, so EnterStatus sees no change and
                        // keeps the earlier dtLastStatus.
                        curLinkState = DCCClientLinkState.正常连接;

                        CMsg stackmsg = new CMsg();
                        stackmsg.MsgType = EMsgType.logonDCCOK;
                        stackmsg.MsgTypeStr = "LogonDCCOK";
                        frmMsgBroadcastor.BroadcastMsg(stackmsg);
                        EnterStatus(DCCClientLinkState.正常连接);

                    } else {
                        if (curLinkState == DCCClientLinkState.等待登录状态) {
                            EnterStatus(DCCClientLinkState.等待登录状态);
                        }
                    }
                    break;

                // OutLinkStatus and EnterLinkStatus share one message type and are told apart by
                // MsgTypeStr; any other string changes nothing.
                case EMsgType.KeepDCCOnLineTimerEnable:
                    if (msg.MsgTypeStr == "OutLinkStatus") {
                        EnterStatus(DCCClientLinkState.断开);
                    } else
                        if (msg.MsgTypeStr == "EnterLinkStatus") {
                            EnterStatus(DCCClientLinkState.等待连接状态);
                        }
                    break;
                default:
                    if (frmMsgBroadcastor != null)
                        frmMsgBroadcastor.BroadcastMsg(msg);
                    break;
            }
        }

        /// <summary>
        /// Any exception from handling is discarded, and base processing runs for every message in
        /// every case.
        /// </summary>
        protected override void ProcessEachMsg(IMsg msg) {
            try {
                ProcessMsgInternal((CMsg)msg);
            } catch (Exception) {

            } finally {
                base.ProcessEachMsg(msg);
            }
        }

        /// <summary>
        /// Acts on one server bag by its type byte, then always forwards the raw bag to the form as
        /// rcvedDCCBag.
        /// </summary>
        protected virtual void ProcessDCCBag(DCCProtocalBag bag) {

            switch (bag.MsgType) {
                case 0x10:  //ClientToDesDTUReq
                    CMsg msgctor = new CMsg();
                    msgctor.MsgType = EMsgType.getBrknumRES;
                    msgctor.MsgContent = bag;
                    BroadcastMsg(msgctor);
                    break;

                // Types 0x11 and 0x12 only set the online flag of a DTU that is already known;
                // unknown IDs are ignored.
                case 0x11:
                    DTUInfoForDC dtu = GetDTUInfo(bag.DTUID);
                    if (dtu != null) {
                        lock (dtu)
                            dtu.BIsOnline = true;
                        UpdateUIDTU(dtu);
                    }
                    break;
                case 0x12:
                    DTUInfoForDC dtuoffline = GetDTUInfo(bag.DTUID);
                    if (dtuoffline != null) {
                        lock (dtuoffline)
                            dtuoffline.BIsOnline = false;
                        UpdateUIDTU(dtuoffline);
                    }
                    break;
                case 0x14:
                    break;
                case 0x15:
                    DTUInfoForDC _dtu = null;
                    // A first content byte of 0 removes the DTU; any other value carries a full
                    // status record that creates or updates the entry.
                    if (bag.Cnt[0] == 0) {
                        _dtu = GetDTUInfo(bag.DTUID);
                        if (_dtu != null) {
                            DelDTU_Internal(_dtu);

                            CMsg m = new CMsg();
                            m.MsgType = EMsgType.delDTU_fromDCC;
                            m.MsgContent = _dtu;
                            this.BroadcastMsg(m);
                        }
                    } else {
                        CMsg m = new CMsg();
                        _dtu = GetDTUInfo(bag.DTUID);
                        if (_dtu == null) {
                            _dtu = new DTUInfoForDC();
                            _dtu.ID = bag.DTUID;
                            _dtu.Alias = bag.DTUAlias;
                            AddDTU_Internal(_dtu);
                            m.MsgType = EMsgType.addDTU_fromDCC;
                        } else
                            m.MsgType = EMsgType.UIDTUModified;

                        // Only the value 1 means online; every other non-zero value means offline.
                        if (bag.Cnt[0] == 1)
                            _dtu.BIsOnline = true;
                        else
                            _dtu.BIsOnline = false;

                        // Offsets in Cnt as read below: 1 IP, 7 logon seconds, 12 and 16 user byte
                        // counts, 20 logoff seconds, 24 and 28 byte counts, 32 type (16 bytes), 48
                        // IO text (35 bytes), 83 and 84 flags, and 85 onward GPS.
                        Int32 i = 1;
                        if (_dtu.BIsOnline) {
                            // The first time, an endpoint with port 0 is made; after that only the
                            // address is replaced, so any port already set is kept.
                            IPAddress ipa = new IPAddress(new byte[] { bag.Cnt[i], bag.Cnt[i + 1], bag.Cnt[i + 2], bag.Cnt[i + 3] });
                            if (_dtu.IpAddress == null)
                                _dtu.IpAddress = new IPEndPoint(ipa, 0);
                            else
                                _dtu.IpAddress.Address = ipa;
                            i += 4;
                        } else {
                            // The four address bytes are skipped when the DTU is offline, so the
                            // offsets stay the same either way.
                            i += 4;
                        }

                        _dtu.Alias = bag.DTUAlias;

                        // The alias length field is skipped and not read.
                        i += 2;  /*+别名长度*/

                        /*登录时间*/
                        UInt32 _seconds = BitConverter.ToUInt32(bag.Cnt, i);
                        // Splits the seconds into hours, minutes and seconds before adding them to
                        // the fixed base date in the code; for example 3725 seconds gives
                        // TimeSpan(1, 2, 5).
                        _dtu.DtLatestLogonTime = new DateTime(1970, 1, 1, 0, 0, 0) + new TimeSpan((Int32)(_seconds / 3600), (Int32)(_seconds % 3600) / 60, (Int32)(_seconds % 3600) % 60);
                        i += 4;

                        // The count of commands that got no reply is skipped.
                        i++; /*+上一次未收到响应的命令条数*/

                        _dtu.AllRcvedUserBytes = BitConverter.ToUInt32(bag.Cnt, i);
                        i += 4;
                        _dtu.AllSentUserBytes = BitConverter.ToUInt32(bag.Cnt, i);
                        i += 4;

                        /*退出时间*/
                        _seconds = BitConverter.ToUInt32(bag.Cnt, i);
                        _dtu.DtLatestLogoff = new DateTime(1970, 1, 1, 0, 0, 0) + new TimeSpan((Int32)(_seconds / 3600), (Int32)(_seconds % 3600) / 60, (Int32)(_seconds % 3600) % 60);
                        i += 4;

                        _dtu.AllSendToBytes = BitConverter.ToUInt32(bag.Cnt, i);
                        i += 4;
                        _dtu.AllRcvedFromBytes = BitConverter.ToUInt32(bag.Cnt, i);
                        i += 4;

                        //DTU类型
                        Byte[] _asc = new Byte[16];
                        // The 16-byte type field is copied out and turned into a string by
                        // StrHelper.AscArr2Str.
                        Array.Copy(bag.Cnt, i, _asc, 0, 16);

                        _dtu.DTUType = StrHelper.AscArr2Str(_asc);
                        i += 16;

                        //IO信息
                        _asc = new Byte[35];
                        Array.Copy(bag.Cnt, i, _asc, 0, 35);

                        String ioinfo = StrHelper.AscArr2Str(_asc);

                        // The comma-separated IO text is split so that its fields can be read as
                        // four pairs of port status and value.
                        List<String> ios = CCommon.StrSplitToList(ioinfo, ",", StringSplitOptions.None);

                        // Four status and value pairs are read only when exactly 8 fields are
                        // present; otherwise the IO fields keep their old values. A value that
                        // fails to parse is set to 0 by TryParse.
                        if (ios.Count == 8) {
                            Int32 tos = 0;
                            _dtu.IO0PortStatus = ios[tos];
                            tos++;
                            double.TryParse(ios[tos], out _dtu.IO0Value);
                            tos++;
                            _dtu.IO1PortStatus = ios[tos];
                            tos++;
                            double.TryParse(ios[tos], out _dtu.IO1Value);
                            tos++;
                            _dtu.IO2PortStatus = ios[tos];
                            tos++;
                            double.TryParse(ios[tos], out _dtu.IO2Value);
                            tos++;
                            _dtu.IO3PortStatus = ios[tos];
                            tos++;
                            double.TryParse(ios[tos], out _dtu.IO3Value);
                            tos++;
                        }
                        i += 35;

                        // Only a byte equal to 1 counts as true for these two flags.
                        _dtu.BHasLogon = (bag.Cnt[i] == 1 ? true : false);
                        i++;
                        _dtu.BHasLogOff = (bag.Cnt[i] == 1 ? true : false);
                        i++;



                        // Any bytes left after offset 85 up to CntLen are taken as GPS text; if
                        // none are left, the old GPS value is kept.
                        if (i < bag.CntLen) {
                            _asc = new Byte[bag.CntLen - i];
                            Array.Copy(bag.Cnt, i, _asc, 0, bag.CntLen - i);

                            _dtu.GPS = StrHelper.AscArr2Str(_asc);  //GPS
                        }

                        m.MsgContent = _dtu;
                        BroadcastMsg(m);
                    }
                    break;

                // Registers a DTU the first time it is reported; a known ID is left unchanged.
                case 0x19:
                    DTUInfoForDC dtuReg = GetDTUInfo(bag.DTUID);
                    if (dtuReg == null) {
                        dtuReg = new DTUInfoForDC();
                        dtuReg.ID = bag.DTUID;
                        dtuReg.Alias = bag.DTUAlias;
                        AddDTU_Internal(dtuReg);
                        CMsg m = new CMsg();
                        m.MsgContent = dtuReg;
                        m.MsgType = EMsgType.addDTU_fromDCC;
                        this.BroadcastMsg(m);
                    }
                    break;
                case 0x1f:
                    // Wraps the bag in a DTUCommand and passes it on for the command handlers.
                    DTUCommand dtcmd = new DTUCommand(bag);
                    CMsg cmdmsg = new CMsg();
                    cmdmsg.MsgType = EMsgType.透传DCC存储转发过来;
                    cmdmsg.MsgContent = dtcmd;
                    this.BroadcastMsg(cmdmsg);
                    break;
                case 0x1c:   //删除DTU
                    DTUInfoForDC _todeldtu = GetDTUInfo(bag.DTUID);
                    if (_todeldtu != null) {
                        DelDTU_Internal(_todeldtu);

                        CMsg m = new CMsg();
                        m.MsgContent = _todeldtu;
                        m.MsgType = EMsgType.delDTU_fromDCC;
                        this.BroadcastMsg(m);
                    }
                    break;
                case 0x1e:   //修改DTU别名                       
                    DTUInfoForDC _dtutomodifydtu = GetDTUInfo(bag.DTUID);
                    if (_dtutomodifydtu != null) {
                        // The alias is changed only when the server's first content byte is 0.
                        if (bag.Cnt[0] == (Byte)0)     //修改成功
                        {
                            lock (_dtutomodifydtu)
                                _dtutomodifydtu.Alias = bag.DTUAlias;
                            UpdateUIDTU(_dtutomodifydtu);
                        }
                    }
                    break;
                case 0x30:  //登录相关的
                    CMsg logonmsg = new CMsg();
                    logonmsg.MsgType = EMsgType.logonResult;
                    // The first content byte becomes the logon reply that the logonResult case
                    // checks.
                    logonmsg.MsgContent = (byte)bag.Cnt[0];
                    this.BroadcastMsg(logonmsg);
                    break;
                case 0x13:
                    break;
                case 0x16:
                    break;

                case 0x17:
                    break;

                case 0x18:
                    break;

                case 0x1a:
                    break;

                case 0x1b:

                    break;

                case 0x1d:
                    break;
                default:


                    break;
            }
            // Every bag reaches the form, including the types that the switch does nothing with.
            CMsg m1 = new CMsg();


            m1.MsgType = EMsgType.rcvedDCCBag;
            m1.MsgContent = bag;
            //窗体显示

            if (frmMsgBroadcastor != null)
                frmMsgBroadcastor.BroadcastMsg(m1);

        }

        /// <summary>
        /// Runs after each pass over the message queue and drives reconnects and logon retries from
        /// the two timestamps.
        /// </summary>
        protected override void AfterProcessMsgQueue() {
            try {


                // Reopens when a waiting state has lasted more than linkStatusWaitSecs since it
                // began and more than relinkInterval since the last EnterStatus. With the
                // defaults, that means over 22 seconds and over 10 seconds.
                if (((curLinkState == DCCClientLinkState.等待连接状态 || curLinkState == DCCClientLinkState.等待登录状态) &&
                    (DateTime.Now - dtLastStatus).TotalSeconds > linkStatusWaitSecs) && (DateTime.Now - dtEnStatus).TotalSeconds > relinkInterval) {
                    Open();
                } else
                    if (curLinkState == DCCClientLinkState.等待登录状态 && (DateTime.Now - dtEnStatus).TotalSeconds > relogWaitSecs) {
                        EnterStatus(DCCClientLinkState.等待登录状态);
                        LogonDC(dccUserName, dccPwd);
                    }

            } catch (Exception e) {
                env.LogWraper.WriteLogWithTime("DCCOnlineKeeper_AfterProcessMsgQueue:" + e.Message);
            } finally {
                base.AfterProcessMsgQueue();
            }
        }

        /// <summary>
        /// Returns null when the ID is not in dtuList.
        /// </summary>
        public DTUInfoForDC GetDTUInfo(string dtuid) {
            DTUInfoForDC dtu = null;
            lock (dtuList) {
                if (dtuList.Contains(dtuid)) dtu = (DTUInfoForDC)dtuList[dtuid];
            }
            return dtu;
        }

        private void AddDTU_Internal(DTUInfoForDC dtuInfo) {
            lock (dtuList) {
                // Replaces any entry that has the same ID.
                dtuList[dtuInfo.ID] = dtuInfo;
            }
        }

        /// <summary>
        /// Copies only the alias, validity and heartbeat settings into the stored record; an ID
        /// that is not stored is ignored.
        /// </summary>
        private void UpdateDTU_Internal(DTUInfoForDC dtuInfo) {
            lock (dtuList) {

                DTUInfoForDC dtu = (DTUInfoForDC)dtuList[dtuInfo.ID];
                if (dtu != null) {
                    dtu.Alias = dtuInfo.Alias;
                    dtu.BIsValid = dtuInfo.BIsValid;
                    dtu.BHBEnabled = dtuInfo.BHBEnabled;
                    dtu.HBIntervals = dtuInfo.HBIntervals;
                    dtu.HBTimeout = dtuInfo.HBTimeout;
                }
            }
        }

        /// <summary>
        /// Removes by the record's ID, so a different object with the same ID also removes the
        /// stored entry.
        /// </summary>
        private void DelDTU_Internal(DTUInfoForDC dtuInfo) {
            lock (dtuList) {
                if (dtuList.Contains(dtuInfo.ID))
                    dtuList.Remove(dtuInfo.ID);
            }
        }

        /// <summary>
        /// Goes through this keeper's own queue, so the auto-management filter in
        /// ProcessMsgInternal applies before the form sees the change.
        /// </summary>
        public void UpdateUIDTU(DTUInfoForDC dtuInfo) {

            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.UIDTUModified;
            msg.MsgContent = dtuInfo;
            BroadcastMsg(msg);
        }

        /// <summary>
        /// A duplicate ID does nothing. A new ID is listed, announced to the form with a record
        /// that holds only the ID, and is asked for status at once if the socket is up.
        /// </summary>
        public virtual void AddMonitorDTU(String dtuID) {
            if (!dtuids.Contains(dtuID)) {
                lock (lockObjOfDTUIDs) {
                    dtuids.Add(dtuID);
                }
                DTUInfoForDC dtuInfo = new DTUInfoForDC();
                dtuInfo.ID = dtuID;
                CMsg msg = new CMsg();
                msg.MsgType = EMsgType.addDTU_fromDCC;
                msg.MsgContent = dtuInfo;

                frmMsgBroadcastor.BroadcastMsg(msg);

                // When the socket is down, no status request is sent here for the new ID.
                if (dccAnalyserForC.IsConnected) {
                    GetDTUStatusAndMonitorIt(dtuID);
                }
            }
        }

        public afterProcess afterDelMonitorDTU;

        /// <summary>
        /// Removing an ID that is not listed still broadcasts the delete and runs the callback.
        /// </summary>
        public virtual void DelMonitorDTU(String dtuID) {
            lock (lockObjOfDTUIDs) {
                if (dtuids.Contains(dtuID)) {
                    dtuids.Remove(dtuID);
                }
            }

            DTUInfoForDC dtuInfo = new DTUInfoForDC();
            dtuInfo.ID = dtuID;
            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.delDTU_fromDCC;
            msg.MsgContent = dtuInfo;
            frmMsgBroadcastor.BroadcastMsg(msg);

            // The callback receives the ID and a null second argument.
            if (afterDelMonitorDTU != null)
                afterDelMonitorDTU(dtuID, null);
        }

        /// <summary>
        /// Builds a 50-byte logon bag: the type at byte 0, the user name from byte 1 in a 19-byte
        /// field, and the password from byte 20 in a 20-byte field. The bytes from 40 to 49 stay
        /// zero.
        /// </summary>
        public virtual void LogonDC(String userName, String pwd) {
            DCCProtocalBag bag = new DCCProtocalBag();


            bag.MsgType = 0x30;
            bag.CntLen = 50;  //username[19], pwd[20]
            bag.Cnt = new Byte[bag.CntLen];
            Int32 i = 0;
            bag.Cnt[i] = 2;  //登录类型
            i++;

            // A null name or password is sent as an empty string, so its field is all zeros.
            String ss = userName;
            if (ss == null)
                ss = "";
            // Names over 18 characters are cut to 18 so that the terminator still fits in the
            // field; for example "abc" fills bytes 1 to 3, and byte 4 is 0.
            if (ss.Length > 18) {
                Array.Copy(StrHelper.Str2AscArr(ss), 0, bag.Cnt, i, 18);
                bag.Cnt[i + 18] = 0;

            } else {
                Array.Copy(StrHelper.Str2AscArr(ss), 0, bag.Cnt, i, ss.Length);
                bag.Cnt[i + ss.Length] = 0;
            }

            i = i + 19;



            ss = pwd;
            if (ss == null)
                ss = "";
            // Passwords are cut to 19 characters, and the terminator is written at offset 20 plus
            // the length used.
            if (ss.Length > 19) {
                Array.Copy(StrHelper.Str2AscArr(ss), 0, bag.Cnt, i, 19);
                bag.Cnt[i + 19] = 0;
            } else {
                Array.Copy(StrHelper.Str2AscArr(ss), 0, bag.Cnt, i, ss.Length);
                bag.Cnt[i + ss.Length] = 0;
            }
            i = i + 20;

            // The whole content, padding included, is encrypted in place before it is sent.
            GeneralEncryptor.Encrypt(bag.Cnt, 0, bag.CntLen);

            if (dccAnalyserForC != null) {
                dccAnalyserForC.SendToDCCServer(bag);
            }
            env.LogWraper.WriteLogWithTime(this.linkName + ":" + "logon");
        }

        /// <summary>
        /// Sends the status request before the monitor request, so the server is asked for the
        /// DTU's current state before it starts reporting changes.
        /// </summary>
        public virtual void GetDTUStatusAndMonitorIt(String dtuid) {
            //1.先获取状态
            DCCProtocalBag bag = new DCCProtocalBag();
            bag.MsgType = 0x16;
            bag.DTUID = dtuid;
            if (dccAnalyserForC != null)
                dccAnalyserForC.SendToDCCServer(bag);
            //2.再监控
            DCCProtocalBag bagmonitor = new DCCProtocalBag();
            bagmonitor.MsgType = 0x13;
            bagmonitor.DTUID = dtuid;
            if (dccAnalyserForC != null)
                dccAnalyserForC.SendToDCCServer(bagmonitor);

        }

        /// <summary>
        /// Sends only the status request of type 0x16; a null or empty ID sends nothing.
        /// </summary>
        public virtual void SendDCMonitorDTUInfo(String dtuid) {
            if (dtuid != null && dtuid != "") {
                DCCProtocalBag bag = new DCCProtocalBag();
                bag.MsgType = 0x16;
                bag.DTUID = dtuid;
                if (dccAnalyserForC != null)
                    dccAnalyserForC.SendToDCCServer(bag);
            }
        }
    }
}
