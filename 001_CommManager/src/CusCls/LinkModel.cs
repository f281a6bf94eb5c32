/*
 * Sends Modbus host commands to a controller over one of three channels and reports the results to
 * the UI pipe: the serial port (index 1), USB (index 2) or the DCC channel (any other index).
 * Start loads the COM settings, the channel index and the slave address from AppCfg. It then hooks
 * each channel's resolver to resolveRecvBuff and starts the DCC and USB channels before choosing
 * the active one; Stop saves the COM settings and closes or stops them. SendComReadCmd wraps
 * commands in messages for the base class's ExeInstruction or ExeInstructionPrior. ProcessEachMsg
 * handles each message by type and sends every exchange through SendEachCmd, which keeps the busy,
 * cancel and counter state. The CoordinatePara message runs a calibration: it reads the old
 * correction coefficients, computes new ones from reference and measured values, and writes back
 * those that pass the range checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelriFen.ModbusBase;
using VelriFen.ModbusBase.TransRel;
using VelriFen.QForA;
using VelriFen;
using VelriFen.Globals;
using System.Threading;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.WorkFlowNew;
using System.Net;
using LControllerCommonCls.CusCls;

namespace CommManager.CusCls
{
    /// <summary>
    /// Channels, counters and settings keys are public, mutable state. The key properties name
    /// AppCfg entries and UI memory references, so changing one before Start changes where values
    /// are read from and written to.
    /// </summary>
    public class LinkModel : GeneralProcessFlowEnv
    {
        /// <summary>
        /// Protocol helper used in three places: resolving received bytes (resolveRecvBuff),
        /// picking retry and delay values (SendEachCmd) and building calibration commands
        /// (CoordinatePara). Nothing in this class assigns it, so it must be set before a channel
        /// delivers data or a command is sent.
        /// </summary>
        public IMPTIBase MPTI = null;

        public bool bIsCommunication = false;

        /// <summary>
        /// Counts commands whose request got a valid reply in SendEachCmd; broadcasts and failed
        /// exchanges are not counted.
        /// </summary>
        public uint cmdLoopCount = 0;
        /// <summary>
        /// Exchanges whose reply came back wrong (bytes that made no valid frame); CommuStateTraceBase shows them.
        /// </summary>
        public uint cmdErrCount = 0;
        /// <summary>
        /// Set by resolveRecvBuff when any bytes arrive and cleared by SendEachCmd just before each
        /// request-response exchange. After a failed exchange it tells a garbled reply, which is
        /// counted in cmdErrCount, apart from no reply at all.
        /// </summary>
        protected bool bRecvBytes = false;
        /// <summary>
        /// MPTI's resolver, noting that the exchange got bytes back.
        /// </summary>
        protected int resolveRecvBuff(VelriFen.NetWork.CusByteArray recvBuffer, object para, ref object retObj)
        {
            if (recvBuffer.Length > 0)
                bRecvBytes = true;
            // The return value and retObj come straight from MPTI; this wrapper only records that
            // bytes arrived.
            return MPTI.resolveRecvBuffForNetAndCom(recvBuffer, para, ref retObj);
        }

        #region 通讯通道参数


        /// <summary>
        /// Starts at 1 (serial) until Start loads the stored index.
        /// </summary>
        protected int dataChIndex = 1;
        /// <summary>
        /// Assign through this property rather than the field so that persisting, UI mirroring and
        /// the channel switch all happen. Any integer is accepted: 1 selects the serial port, 2
        /// USB, and anything else (0, 3, -1) the DCC channel.
        /// </summary>
        public int DataChIndex
        {
            get { return dataChIndex; }
            set
            {
                dataChIndex = value;
                // Persisting under DataChIndexPersistent lets the next Start restore this choice.
                env.AppCfg.SetValue(DataChIndexPersistent, dataChIndex.ToString());

                // The index is also written to the UI memory cell named by DataChIndexAddrsRef,
                // followed by a change message so bound views update. Without that reference or
                // without Mems, it is only persisted.
                MemAddress addr = (MemAddress)env.GeneralRefCon.GetAddrFrmUIRef(DataChIndexAddrsRef);
                if (addr != null && env.GeneralRefCon.Mems != null)
                {
                    env.GeneralRefCon.Mems.SetAlignmentOrBitLenValue(addr, (ulong)dataChIndex);
                    env.GeneralRefCon.SendMemChangeMsg(addr);
                }

                // Only the reference changes; the previously active channel is neither closed nor
                // stopped here.
                if (dataChIndex == 1)
                {
                    DataChannel = SerialPort;
                }
                else if (dataChIndex == 2)
                {
                    DataChannel = USBDataCh;
                }
                else
                {
                    DataChannel = DCCChannel;
                }
            }
        }

        /// <summary>
        /// UI reference name that GeneralRefCon resolves to the memory cell mirroring the channel
        /// index.
        /// </summary>
        protected string dataChIndexAddrsRef = "DataChIndexRef";
        public string DataChIndexAddrsRef
        {
            get { return dataChIndexAddrsRef; }
            set { dataChIndexAddrsRef = value; }
        }

        /// <summary>
        /// AppCfg key holding the channel index; Start reads it and the DataChIndex setter writes
        /// it.
        /// </summary>
        protected string dataChIndexPersistent = "DataChIndex";
        public string DataChIndexPersistent
        {
            get { return dataChIndexPersistent; }
            set { dataChIndexPersistent = value; }
        }

        /// <summary>
        /// Channel that SendEachCmd uses for every send. It stays null until Start or the
        /// DataChIndex setter picks one.
        /// </summary>
        protected IDataChannel dataChannel = null;
        public IDataChannel DataChannel
        {
            get 
            { 
                return dataChannel; 
            }
            set 
            { 
                dataChannel = value; 
            }
        }

        protected CSeialPortModbus serialPort = new CSeialPortModbus();
        public CSeialPortModbus SerialPort
        {
            get { return serialPort; }
            set { serialPort = value; }
        }
        /// <summary>
        /// AppCfg key for the COM settings string: Start builds ComParas from it and Stop writes
        /// ComParas.ToString() back.
        /// </summary>
        protected string comParaPersistent = "COMPara";
        public string COMParaPersistent
        {
            get { return comParaPersistent; }
            set { comParaPersistent = value; }
        }
        /// <summary>
        /// Start replaces this with an object parsed from AppCfg and gives that same object to
        /// SerialPort.comPara, so a value set through ComParas before Start is overwritten.
        /// </summary>
        protected CComParas comParas = new CComParas();
        public CComParas ComParas
        {
            get { return comParas; }
            set { comParas = value; }
        }
        protected IDataChannel dccChannel = new DCCUserDataChannel();
        public IDataChannel DCCChannel
        {
            get { return dccChannel; }
            set { dccChannel = value; }
        }

        /// <summary>
        /// When true, ServerIP returns ipAddr as entered; when false, it resolves a host name
        /// chosen through dsn.
        /// </summary>
        public bool isIpOrDsn = true;
        /// <summary>
        /// ipAddr, dccPort, dccUserName, dccPwd and dsn are refilled from AppCfg by
        /// LoadDCCLinkOption during Start, replacing these initial values.
        /// </summary>
        public string ipAddr = "";
        public string dsn = "";
        public string dsnIP = "";
        public string dccPort = "9009";
        public string dccUserName = "";
        public string dccPwd = "";


        protected IWorkFlow wkRemoteModuleData = null;
        public virtual IWorkFlow WKRemoteModuleData
        {
            get
            {
                // The lookup in the Spring context under the fixed name runs only while the field
                // is null. A missing object is therefore searched for again on every read, and a
                // value set through the setter is never replaced.
                if (wkRemoteModuleData == null)
                {
                    if (SpringIoc.Cxt != null)
                    {
                        if (SpringIoc.Cxt.ContainsObject("WKRemoteModuleData"))
                        {
                            wkRemoteModuleData = SpringIoc.Cxt["WKRemoteModuleData"] as IWorkFlow;
                        }
                    }
                }
                return wkRemoteModuleData;
            }
            set { wkRemoteModuleData = value; }
        }


        protected USBDataChannel usbDataCh = new USBDataChannel();
        public USBDataChannel USBDataCh
        {
            get { return usbDataCh; }
            set { usbDataCh = value; }
        }

        /// <summary>
        /// Fills the DCC link fields from AppCfg; Start calls it before starting the DCC channel.
        /// </summary>
        protected void LoadDCCLinkOption()
        {
            if (env.AppCfg.Contains("IPORDSN"))
                isIpOrDsn = env.AppCfg["IPORDSN"] == "1";

            ipAddr = env.AppCfg.GetValue("IP地址");
            dccPort = env.AppCfg.GetValue("端口号");
            dccUserName = env.AppCfg.GetValue("用户名");
            dccPwd = env.AppCfg.GetValue("密码");
            string s = env.AppCfg.GetValue("defaultDNS");
            if (s != null)
            {
                // The stored marker string is swapped for its localized text from StrRes, so dsn
                // holds the same string that ServerIP later compares against.
                if (s == "连接到厂家数据中心")
                {
                    dsn = ((ResourceCulture)env.StrRes).GetString("连接到厂家数据中心");
                }
                else
                {
                    dsn = s;
                }
            }
        }

        /// <summary>
        /// Resolves the server address on every read. It returns ipAddr in IP mode, and otherwise
        /// the first address DNS gives for the DSNP host, or an empty string.
        /// </summary>
        public string ServerIP
        {
            get
            {
                try
                {
                    if (isIpOrDsn)
                    {
                        return ipAddr;
                    }
                    
                    string dnsCfg = "";
                    if (dsn == "")
                    {
                        return "";
                    }
                    else
                    {
                        // Only a dsn equal to the localized resource string maps to a host name,
                        // read from the DSNP entry; any other non-empty dsn leaves dnsCfg unset.
                        if (dsn == ((ResourceCulture)env.StrRes).GetString("连接到厂家数据中心"))
                        {
                            dnsCfg = env.AppCfg.GetValue("DSNP");
                        }
                    }


                    if (CDataValidator.IsDNSName(dnsCfg))
                    {
                        // When the lookup returns addresses, the first one in the returned order
                        // is given as text. A lookup that throws ends in the catch below, which
                        // returns an empty string.
                        IPAddress[] ipV4Arr = Dns.GetHostAddresses(dnsCfg);
                        if (ipV4Arr != null && ipV4Arr.Length > 0)
                            return (ipV4Arr[0]).ToString();
                         return "";
                    }
                    else
                        return "";
                }
                catch(Exception ex)
                {
                    return "";
                }
            }
        }
        #endregion

        /// <summary>
        /// Channels are wired up and started before the active one is chosen. base.Start runs in
        /// finally, so the worker starts even if config parsing throws. A missing or non-numeric
        /// DataChIndex keeps the current index.
        /// </summary>
        public override void Start()
        {
            try
            {
                // The COM settings are parsed first so that SerialPort gets the loaded values
                // further down.
                comParas = new CComParas(env.AppCfg[COMParaPersistent]);
                int tmpChIndex;
                // Going through the setter writes the index back to AppCfg and UI memory and
                // already selects DataChannel here; for example, a stored "2" selects USBDataCh.
                DataChIndex = int.TryParse(env.AppCfg.GetValue(DataChIndexPersistent), out tmpChIndex) ? tmpChIndex : dataChIndex;

                #region Slave Comm Module ID of Host
                ushort tmpSlaveAddr = 0;
                // A missing or non-numeric SlaveModuleID keeps the current address. A parsed one
                // goes through the setter, which mirrors it to UI memory and writes it back to
                // AppCfg.
                if (ushort.TryParse(env.AppCfg[SlaveModuleIDPersistent], out tmpSlaveAddr))
                    CurrentCommModuleAddr = tmpSlaveAddr;
                #endregion

                //此处退回到原始方法，解析接收到的数据，不可使用UI优化方法，因为该方法当前不知道分辨串口还是网口数据
                SerialPort.resolver = resolveRecvBuff;
                // SerialPort gets the same CComParas instance that Stop later serializes, so
                // settings changed on the port are the ones saved.
                SerialPort.comPara = comParas;

                // Loads the IP/DSN choice and credentials into the fields before the DCC channel
                // is started.
                LoadDCCLinkOption();
                //此处退回到原始方法，解析接收到的数据，不可使用UI优化方法，因为该方法当前不知道分辨串口还是网口数据
                DCCChannel.resolver = resolveRecvBuff;
                ((DCCUserDataChannel)DCCChannel).Start();

                // The remote-module workflow is started only if the Spring context supplies one.
                if (WKRemoteModuleData != null)
                    WKRemoteModuleData.Start();

                /**< 启动USB通道 */
                //此处退回到原始方法，解析接收到的数据，不可使用UI优化方法，因为该方法当前不知道分辨串口还是网口数据
                USBDataCh.resolver = resolveRecvBuff;
                USBDataCh.Start();

                // Each channel marks itself newly opened, so the link state re-reads the controller on
                // whichever channel is chosen and opened later (USB: USBPortCon).
                SerialPort.AfterOpened += new afterProcess(dataChannel_AfterOpened);
                USBDataCh.AfterOpened += new afterProcess(dataChannel_AfterOpened);
                DCCChannel.AfterOpened += new afterProcess(dataChannel_AfterOpened);

                // The active channel is chosen again after the AfterOpened handlers are attached,
                // using the index set above.
                if (DataChIndex == 1)
                    DataChannel = SerialPort;
                else if (DataChIndex == 2)
                {
                    DataChannel = USBDataCh;
                }
                else
                    DataChannel = DCCChannel;
            }
            catch (Exception ex)
            {
            }
            finally
            {
                base.Start();
            }
        }


        /// <summary>
        /// para is the channel that was opened, so the flag is set on that channel whether or not
        /// it is the active one.
        /// </summary>
        void dataChannel_AfterOpened(object para, object retPara)
        {
            ((IDataChannel)para).BNewOpened = true;
        }

        public override void Stop()
        {
            // The base flow is stopped before any channel is closed. The remaining steps share one
            // try block, so an exception at any step skips all the steps after it.
            base.Stop();
            try
            {
                // COM settings are saved first, so a later failure while closing channels does not
                // lose them.
                env.AppCfg[COMParaPersistent] = comParas.ToString();
                if (SerialPort.IsOpened)
                    SerialPort.Close();
                if (USBDataCh.IsOpened)
                    USBDataCh.Close();
                // The serial receive buffer is cleared whether or not the port was open.
                SerialPort.ClearRecvBuffer();

                if (WKRemoteModuleData != null)
                    WKRemoteModuleData.Stop();
                ((DCCUserDataChannel)DCCChannel).Stop();
                USBDataCh.Stop();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// One name serves both as the AppCfg key and as the UI reference for the slave-address
        /// memory cell.
        /// </summary>
        protected string slaveModuleIDPersistent = "SlaveModuleID";
        public string SlaveModuleIDPersistent
        {
            get { return slaveModuleIDPersistent; }
            set { slaveModuleIDPersistent = value; }
        }

        protected ushort _CurrentCommModuleAddr = 0;

        public ushort CurrentCommModuleAddr
        {
            get
            {
                // When the UI memory cell is found and its value can be read, that value wins and
                // refreshes the cache; otherwise the last value set or loaded is returned.
                MemAddress addr = (MemAddress)env.GeneralRefCon.GetAddrFrmUIRef(SlaveModuleIDPersistent);
                if (addr != null)
                {
                    if (env.GeneralRefCon.Mems.GetAlignmentOrBitLenValue(addr))
                        _CurrentCommModuleAddr = addr.addrValue.u16;
                }
                return _CurrentCommModuleAddr;
            }
            set
            {
                // The value is cached, mirrored to UI memory with a change message, and then saved
                // to AppCfg. Without a memory reference or Mems, only the cache and AppCfg change.
                _CurrentCommModuleAddr = value;
                MemAddress addr = (MemAddress)env.GeneralRefCon.GetAddrFrmUIRef(SlaveModuleIDPersistent);
                if (addr != null && env.GeneralRefCon.Mems != null)
                {
                    env.GeneralRefCon.Mems.SetAlignmentOrBitLenValue(addr, (ulong)value);
                    env.GeneralRefCon.SendMemChangeMsg(addr);
                }
                env.AppCfg[SlaveModuleIDPersistent] = _CurrentCommModuleAddr.ToString();
            }
        }


        #region 发送指令

        protected string exeDir = "";
        public string ExeDir
        {
            get
            {
                // The path is looked up on first read and then cached in exeDir.
                if (exeDir == "")
                    exeDir = CCommon.GetExeDirPath();
                return exeDir;
            }
        }

        /// <summary>
        /// Sends one command on DataChannel and returns OK, Break or UserCanceled. Only a
        /// successful request-response exchange writes retCmd; every other outcome leaves the
        /// caller's value. Every message handler below goes through here, so the busy flag, the
        /// cancel flag and the counters change per command, not per message.
        /// </summary>
        protected EModbusCmdResult SendEachCmd(ModbusHostCmd cmd, ref object retCmd)
        {
            EModbusCmdResult result = EModbusCmdResult.OK;

            // Commands marked for the default slave take CurrentCommModuleAddr cut to its low
            // byte; for example, 0x0102 becomes 0x02.
            if (cmd.bDefaultSlaveAddr)
                cmd.slaveAddr = (byte)CurrentCommModuleAddr;

            // These defaults (1, 20 and 50) stay in force unless MPTI changes them; the middle
            // value is also the pause before a broadcast send.
            int sendRetryCount = 1, delayBetweenPackAndRecvStart = 20, retryDelayTime = 50;

            // The retry settings file follows the channel: ComCmdCfg.xml for 1, USBCmdCfg.xml for
            // 2 and DTUCOMCmdCfg.xml otherwise, all looked up in the executable's folder.
            string cmdConditionCfg = "DTUCOMCmdCfg.xml";
            if (DataChIndex == 1)
                cmdConditionCfg = "ComCmdCfg.xml";
            else if (DataChIndex == 2)
                cmdConditionCfg = "USBCmdCfg.xml";

            cmdConditionCfg =  ExeDir + "\\" + cmdConditionCfg;

            MPTI.GetHostCmdTryConditions(cmd, cmdConditionCfg, DataChIndex, env.AppCfg,
                ref sendRetryCount, ref delayBetweenPackAndRecvStart, ref retryDelayTime);

            // Clearing the cancel flag before sending means only a cancel raised during this
            // command is reported as Cancelled at the end. bIsBusy stays true until the command
            // ends.
            DataChannel.bOpCanceled = false;
            DataChannel.bIsBusy = true;
            object retObj = null;
            //广播包，不需要响应
            if (!cmd.bHaveResponse)
            {
                // A broadcast on an open channel waits the delay and sends without reading a
                // reply; the result stays OK unless SendData throws.
                if (DataChannel.IsOpened)
                {
                    try
                    {
                        Thread.Sleep(delayBetweenPackAndRecvStart);
                        DataChannel.SendData(cmd.Bag2Bytes());
                    }
                    catch (Exception ex)
                    {
                        result = EModbusCmdResult.Break;
                    }
                }
                else
                {
                    // A closed USB or DCC channel is not opened for a broadcast, and the command
                    // ends as Break.
                    if (dataChIndex != 1)
                    {
                        result = EModbusCmdResult.Break;
                    }
                    else
                    {
                        try
                        {
                            // For a broadcast on a closed serial port, the port is opened just for
                            // this send and then closed again. A failed open or send gives Break
                            // and leaves the port closed.
                            if (!DataChannel.Open())
                                result = EModbusCmdResult.Break;
                            Thread.Sleep(delayBetweenPackAndRecvStart);
                            DataChannel.SendData(cmd.Bag2Bytes());
                            DataChannel.Close();
                        }
                        catch (Exception ex)
                        {
                            result = EModbusCmdResult.Break;
                            DataChannel.Close();
                        }
                    }
                }
            }
            else
            {
                // The open state is read once here. A closed serial port is opened on demand and,
                // unlike on the broadcast path, stays open after the exchange.
                bool bIsOpened = DataChannel.IsOpened;
                // An unopened USB or network channel fails at once, and is no longer busy.
                if (!bIsOpened && dataChIndex != 1)
                {
                    DataChannel.bIsBusy = false;
                    return EModbusCmdResult.Break;
                }
                if (!bIsOpened)
                    DataChannel.Open();
                try
                {
                    // Checking IsOpened again catches an Open above that did not succeed; such a
                    // command ends as Break without sending anything.
                    if (DataChannel.IsOpened)
                    {
                        DateTime tm = DateTime.Now;
                        // Reset right before the exchange so that only bytes received for this
                        // command can set it.
                        bRecvBytes = false;
                        // On success the parsed reply replaces retCmd and cmdLoopCount grows; on
                        // failure retCmd keeps its incoming value.
                        if (QForAComOp.SendCmdAndWaitResponse(DataChannel, cmd.Bag2Bytes(), sendRetryCount,
                            delayBetweenPackAndRecvStart, retryDelayTime, cmd, ref retObj))
                        {
                            retCmd = retObj;
                            cmdLoopCount++;
                        }
                        else
                        {
                            result = EModbusCmdResult.Break;
                            // Bytes arrived but made no valid reply, so this counts as an error;
                            // an exchange that got no bytes at all does not.
                            if (bRecvBytes)
                                cmdErrCount++;
                        }
                    }
                    else
                    {
                        result = EModbusCmdResult.Break;
                    }
                }
                catch (Exception ex)
                {
                    result = EModbusCmdResult.Break;
                }
            }

            // A cancel raised while this command ran overrides any result, OK included, and the
            // flag is cleared so the next command starts clean.
            if (DataChannel.bOpCanceled)
            {
                DataChannel.bOpCanceled = false;
                result = EModbusCmdResult.UserCanceled;
            }

            DataChannel.bIsBusy = false;
            return result;
        }
        #endregion
        /// <summary>
        /// 通讯模块工作进程的消息响应函数
        /// </summary>
        /// <param name="msg"></param>
        protected override void ProcessEachMsg(IMsg msg)
        {
            // Each case casts MsgContent to the type its sender put there. Any exception, a failed
            // cast included, ends the case early without a reply, and base.ProcessEachMsg still
            // runs in the finally block.
            try
            {

                switch (msg.MsgType)
                {
                    // The result goes back on the message itself. If a UI pipe exists, it is also
                    // broadcast as ComCmdResult together with the reply (null when the send
                    // failed) and the command.
                    case EMsgType.ComCmd:
                        {
                            ModbusHostCmd cmd = (ModbusHostCmd)msg.MsgContent;
                            object retObj = null;
                            EModbusCmdResult  result = SendEachCmd(cmd, ref retObj);
                            msg.RetPara = result;
                            //触发UIMsg(数据改变，包括成功的写，比如547H，比如泵油角时间)
                            if (env.UIMsgInPipe != null)
                            {
                                CMsg sendMsg = new CMsg();

                                sendMsg.MsgContent = retObj;
                                sendMsg.MsgType = EMsgType.ComCmdResult;
                                sendMsg.Para = cmd;
                                sendMsg.RetPara = msg.RetPara;
                                env.UIMsgInPipe.BroadcastMsg(sendMsg);
                            }
                        }
                        break;
                    // Nothing is broadcast here; RetPara carries { original content, result, reply
                    // }, and the reply is null when the send failed.
                    case EMsgType.ComCmdNeedPostProccess:
                        {
                            ModbusHostCmd cmd = (ModbusHostCmd)msg.MsgContent;
                            DateTime tm = DateTime.Now;
                            object retObj = null;
                            EModbusCmdResult result = SendEachCmd(cmd, ref retObj);
                            msg.RetPara = new object[3] { msg.MsgContent, result, retObj }; 
                        }
                        break;
                    // The UI is notified first with the command as received. The function code is
                    // then set to 0x72 on that same object, so the caller's command changes too.
                    case EMsgType.MsgActiveSingle:
                        {
                            ModbusHostCmd cmd = (ModbusHostCmd)msg.MsgContent;
                            object retObj = null;
                            EModbusCmdResult result = EModbusCmdResult.OK;
                            CMsg noticeMsg = new CMsg();
                            noticeMsg.MsgType = EMsgType.MsgActiveSingle;
                            noticeMsg.MsgContent = cmd;
                            env.UIMsgInPipe.BroadcastMsg(noticeMsg);

                            cmd.fucCode = 0x72;
                            result = SendEachCmd(cmd, ref retObj);
                            // A cancelled command sends no readback. Otherwise the same message
                            // object is retyped to MsgActiveSingleReadBack, given the result and
                            // broadcast.
                            if (result != EModbusCmdResult.UserCanceled)
                            {
                                msg.RetPara = result;
                                msg.MsgType = EMsgType.MsgActiveSingleReadBack;
                                env.UIMsgInPipe.BroadcastMsg((CMsg)msg);
                            }
                        }
                        break;
                    case EMsgType.WriteAliceCmd:
                        {
                            ModbusHostCmd cmd = (ModbusHostCmd)msg.MsgContent;
                            object retObj = null;
                            EModbusCmdResult result = EModbusCmdResult.OK;
                            msg.RetPara = EModbusCmdResult.OK;

                            // The startup plugin is told not to block (false) before the 0x71 read
                            // and to block again (true) afterwards, also when SendEachCmd throws
                            // (the read then ends as Break).
                            CMsg aMsg = new CMsg();
                            aMsg.MsgType = EMsgType.SignalSwitchesBtn;
                            aMsg.MsgContent = false;
                            env.UIMsgInPipe.BroadcastMsg(aMsg);

                            // The function code is overwritten to 0x71 on the caller's command
                            // object.
                            cmd.fucCode = 0x71;
                            try
                            {
                                result = SendEachCmd(cmd, ref retObj);
                            }
                            catch (Exception)
                            {
                                result = EModbusCmdResult.Break;
                            }

                            CMsg bMsg = new CMsg();
                            bMsg.MsgType = EMsgType.SignalSwitchesBtn;
                            bMsg.MsgContent = true;
                            env.UIMsgInPipe.BroadcastMsg(bMsg);

                            // The incoming message is reused as the readback: RetPara holds the
                            // result and Para the reply, which is null if the read failed.
                            msg.MsgType = EMsgType.WriteAliceCmdReadBack;
                            msg.RetPara = result;
                            msg.Para = retObj;
                            if (env.UIMsgInPipe != null)
                                env.UIMsgInPipe.BroadcastMsg((CMsg)msg);
                        }
                        break;
                     // retObj is shared across the loop, and SendEachCmd sets it only on success,
                     // so it holds the reply of the last command that succeeded.
                     case EMsgType.ComCmds:
                        {
                            List<ModbusHostCmd> cmdList = (List<ModbusHostCmd>)msg.MsgContent;
                            object retObj = null;
                            EModbusCmdResult resultItem = EModbusCmdResult.OK;

                            //依次执行命令，有一个命令失败则不再继续执行
                            for(int idx = 0; idx < cmdList.Count ;idx ++ )
                            {
                                resultItem= SendEachCmd(cmdList[idx], ref retObj);
                                if (resultItem != EModbusCmdResult.OK)
                                {
                                    break;
                                }
                            }
                            // The broadcast carries the result that ended the loop; only when
                            // every command succeeded does it also carry the last reply and the
                            // last command. For example, with three commands where the second
                            // breaks, the third is never sent and the broadcast holds Break and no
                            // content.
                            CMsg sendMsg = new CMsg();
                            sendMsg.MsgType = EMsgType.ComCmds;
                            sendMsg.RetPara = resultItem;
                            if (resultItem == EModbusCmdResult.OK)
                            {
                                sendMsg.MsgContent = retObj;
                                sendMsg.Para = cmdList[cmdList.Count-1];
                            }
                            if (env.UIMsgInPipe != null)
                                env.UIMsgInPipe.BroadcastMsg(sendMsg);
                        }
                        break;
                    case EMsgType.ComCmdsOrdinal:
                        {
                            List<ModbusHostCmd> cmdList = (List<ModbusHostCmd>)msg.MsgContent;
                            object retObj = null;
                            List<object> retObjList = new List<object>();
                            EModbusCmdResult resultItem = EModbusCmdResult.OK;
                            List<EModbusCmdResult> resultList = new List<EModbusCmdResult>();
                            //依次执行命令，有一个命令失败则不再继续执行
                            for (int idx = 0; idx < cmdList.Count; idx++)
                            {
                                resultItem = SendEachCmd(cmdList[idx], ref retObj);
                                if (resultItem != EModbusCmdResult.OK)
                                {
                                    break;
                                }

                                resultList.Add(resultItem);
                                retObjList.Add(retObj);
                            }
                            // RetPara is { content, last result, last reply, results, replies }.
                            // The lists hold only successful commands: with four commands where
                            // the third fails, both lists have 2 entries, slot 1 is Break and slot
                            // 2 still holds the second command's reply.
                            msg.RetPara = new object[5]{msg.MsgContent, resultItem  , retObj , resultList , retObjList };
                        
                        }
                        break;
                    // Unlike ComCmds, every command in the list is sent whatever the earlier
                    // results, and each one gets its own ComCmdResult broadcast.
                    case EMsgType.SendCmdListReadEach:
                        {
                            
                            List<ModbusHostCmd> cmdList = (List<ModbusHostCmd>)msg.MsgContent;
                            object retObj = null;
                            EModbusCmdResult resultItem = EModbusCmdResult.OK;
                            CMsg sendMsg = null;
                            foreach(var cmd in cmdList)
                            {
                                resultItem = SendEachCmd(cmd, ref retObj);
                                sendMsg = new CMsg();
                                sendMsg.MsgType = EMsgType.ComCmdResult;
                                sendMsg.RetPara = resultItem;
                                sendMsg.MsgContent = retObj;
                                sendMsg.Para = cmd;
                                if (env.UIMsgInPipe != null)
                                    env.UIMsgInPipe.BroadcastMsg(sendMsg);
                            }
                        }
                        break;
                    // Only items arriving with coResult 0 take part. All old coefficients are read
                    // in one 0x36 request, a new coefficient is computed per item, and the
                    // accepted ones are written in one 0x38 request. result reports the whole flow
                    // (1 read failed, 3 write failed, 4 nothing to read or write), each item's
                    // coResult reports its own outcome, and alignResultCode stays 0.
                    case EMsgType.CoordinatePara://网口校准
                        {
                            List<JiaoZhunFlowEle> jzfList = (List<JiaoZhunFlowEle>)msg.MsgContent;
                            object retObj = null;

                            EModbusCmdResult alignResult = EModbusCmdResult.OK;

                            ModbusSlaveCmd cmd = new ModbusSlaveCmd();
                            int alignResultCode = 0;

                            #region 获取老的修正系数

                            int iCurrOilPaCurvIdx = 0;//当前油压曲线配置表地址

                            List<double> ysVal = null;
                            List<double> xsVal = null;
                            double curVal, coodiVal;
                            int iElecCurvType = 0;//电参量曲线配置表类型

                            #endregion

                            int result = 0;

                            
                            // A 0x36 container collects one single-word sub-read per eligible
                            // item, so word k of the reply belongs to the k-th item with coResult
                            // 0.
                            ModbusHostCmd getAjustCmd = MPTI.ConstructCmd(0x36,
                                    0x0000, 0x0000, true, null);//构造读命令

                            //构造读校准用的3号修正命令
                            foreach (JiaoZhunFlowEle jzfItem in jzfList)
                            {
                                if(jzfItem.coResult != 0)
                                    continue;
                                getAjustCmd.lsSubCmd.Add( MPTI.ConstructCmd(0x03,
                                    (ushort)jzfItem.coodiParaAddr, 0x0001, false, null));
                            }
                                    
                            // With no eligible item, nothing is sent and the flow ends with result
                            // 4 and Break.
                            if (getAjustCmd.lsSubCmd.Count == 0)
                            {
                                result = 4;
                                alignResult = EModbusCmdResult.Break;
                            }
                            else
                            {
                                alignResult = SendEachCmd(getAjustCmd, ref retObj);//读修正数据

                                // k walks the reply words. It advances once for each item that was
                                // read, including items that drop out with continue, and never for
                                // items skipped at the top of the loop.
                                int k = 0;
                                if (alignResult == EModbusCmdResult.OK)  //发送成功，接收成功
                                {
                                    cmd = (ModbusSlaveCmd)retObj;
                                    List<ushort> cfgPosList = new List<ushort>();
                                    for (int j = 0; j < jzfList.Count ;j++ )
                                    {
                                        if(jzfList[j].coResult != 0)
                                            continue;
                                        
                                        ushort defaultCoPara = 0;
                                        // The fallback coefficient comes from the AppCfg entry
                                        // CoParaName + "_DefaultCoPara", and is 0 if that entry is
                                        // missing or not a number. It is the value checked and
                                        // written when the old coefficient or the measured value
                                        // is 0.
                                        ushort.TryParse(env.AppCfg.GetValue(jzfList[j].CoParaName + "_DefaultCoPara"), out defaultCoPara);

                                        if (cmd.addrCnt[k] != 0 && jzfList[j].curValue != 0)//老的修正系数不为0，读回的校准点值也不为0
                                        {
                                            jzfList[j].uOldCoPara = cmd.addrCnt[k];
                                            #region 校准计算
                                           
                                            if (jzfList[j].coordiType == "电参量校准")//电参量校准
                                            {
                                                // New coefficient = old × reference / measured. For
                                                // example, old 10000 with reference 220 and measured
                                                // 200 gives 11000. A ratio above 65535 is held at
                                                // 65535, so the 1000–60000 check below rejects it.
                                                defaultCoPara = (ushort)Math.Min(cmd.addrCnt[k] * 1.0 * jzfList[j].coodiValue / jzfList[j].curValue, ushort.MaxValue);
                                            }
                                            else if (jzfList[j].coordiType == "附加电池校准")//附加电池校准
                                            {
                                                // Battery calibration subtracts 0.7 from both values
                                                // first: old 10000, reference 12.7 and measured 12.2
                                                // give 10000 × 12.0 / 11.5 = 10434.78, which the
                                                // cast cuts to 10434.
                                                defaultCoPara = (ushort)Math.Min(cmd.addrCnt[k] * 1.0 * (jzfList[j].coodiValue - 0.7) / (jzfList[j].curValue - 0.7), ushort.MaxValue);
                                            }

                                            else//可选传感器
                                            {
                                                // Sensor items first read the curve-table index at
                                                // addrOfCfgSensorCurveType and, for a configurable
                                                // sensor, also the sensor type. Word 0 of the reply
                                                // is the index and word 1 the type.
                                                iCurrOilPaCurvIdx = 0;

                                                ModbusHostCmd getCurCfgCmd = MPTI.ConstructCmd(0x36,
                                                0x0000, 0x0000, true, null);//构造新的校正用的命令
                                                getCurCfgCmd.lsSubCmd.Add(MPTI.ConstructCmd(0x36,
                                                (ushort)jzfList[j].addrOfCfgSensorCurveType, 0x0001, true, null));

                                                if (jzfList[j].coordiType == "可配置传感器")
                                                {
                                                    // With no sensor-type address set, the curve-type
                                                    // address is used, so both sub-reads target the same
                                                    // word.
                                                    if (jzfList[j].addrOfCfgSensorType == 0)
                                                        jzfList[j].addrOfCfgSensorType = jzfList[j].addrOfCfgSensorCurveType;
                                                    getCurCfgCmd.lsSubCmd.Add(MPTI.ConstructCmd(0x36,
                                                    (ushort)jzfList[j].addrOfCfgSensorType, 0x0001, true, null));
                                                }
                                                EModbusCmdResult CurCfgCmdResult = SendEachCmd(getCurCfgCmd, ref retObj);
                                                // A failed read marks the item 6; k still advances
                                                // so that later items keep their reply words.
                                                if (CurCfgCmdResult != EModbusCmdResult.OK)//读当前校准的关联值曲线配置表地址失败
                                                {
                                                    jzfList[j].coResult = 6;
                                                    k++;
                                                    continue;
                                                }

                                                iCurrOilPaCurvIdx = ((ModbusSlaveCmd)retObj).addrCnt[0];
                                                // A table index of 0 marks the item 7, and no
                                                // coefficient is computed for it.
                                                if (iCurrOilPaCurvIdx == 0)
                                                {
                                                    jzfList[j].coResult = 7;
                                                    k++;
                                                    continue;
                                                }

                                                // "油压传感器" gives curve type 1, "温度传感器" 2 and "燃油传感器"
                                                // 3; a configurable sensor takes the type word read
                                                // back, and any other name keeps 1.
                                                iElecCurvType = 1;
                                                if (jzfList[j].coordiType == "油压传感器")
                                                {
                                                    iElecCurvType = 1;
                                                }
                                                else if (jzfList[j].coordiType == "温度传感器")
                                                {
                                                    iElecCurvType = 2;
                                                }
                                                else if (jzfList[j].coordiType == "燃油传感器")
                                                {
                                                    iElecCurvType = 3;
                                                }
                                                else if (jzfList[j].coordiType == "可配置传感器")
                                                {
                                                    iElecCurvType = ((ModbusSlaveCmd)retObj).addrCnt[1];
                                                }

                                                // When the index matches one of the item's custom
                                                // curve indices for its type, the 32-word custom
                                                // curve block at addrOfCusSensorCurve is read
                                                // instead. If that read fails, the item is marked 12
                                                // and the branches below fall back to the built-in
                                                // tables.
                                                if (((iCurrOilPaCurvIdx == jzfList[j].cusFuelLevelCurveIndex1) && (iElecCurvType == 3)) ||
                                                    ((iCurrOilPaCurvIdx == jzfList[j].cusOilPaCurveIndex1) && (iElecCurvType == 1)) ||
                                                    ((iCurrOilPaCurvIdx == jzfList[j].cusTempCurveIndex1) && (iElecCurvType == 2)) ||
                                                    ((iCurrOilPaCurvIdx == jzfList[j].cusFuelLevelCurveIndex2) && (iElecCurvType == 3)) ||
                                                    ((iCurrOilPaCurvIdx == jzfList[j].cusOilPaCurveIndex2) && (iElecCurvType == 1)) ||
                                                    ((iCurrOilPaCurvIdx == jzfList[j].cusTempCurveIndex2) && (iElecCurvType == 2)))
                                                {
                                                    getCurCfgCmd.lsSubCmd.Clear();
                                                    getCurCfgCmd.lsSubCmd.Add(MPTI.ConstructCmd(0x36,
                                                    (ushort)jzfList[j].addrOfCusSensorCurve, 0x0020, true, null));
                                                    CurCfgCmdResult = SendEachCmd(getCurCfgCmd, ref retObj);
                                                    if (CurCfgCmdResult != EModbusCmdResult.OK)//读当前校准的关联值曲线数据
                                                    {
                                                        jzfList[j].coResult = 12;
                                                    }
                                                }

                                                ysVal = null;
                                                xsVal = null;

                                                // Custom set 1 takes words 0–7 as the Y points and
                                                // 8–15 as the X points; set 2 takes words 16–23 and
                                                // 24–31.
                                                if (((iCurrOilPaCurvIdx == jzfList[j].cusFuelLevelCurveIndex1) && (iElecCurvType == 3) 
                                                    || (iCurrOilPaCurvIdx == jzfList[j].cusOilPaCurveIndex1) && (iElecCurvType == 1) 
                                                    || (iCurrOilPaCurvIdx == jzfList[j].cusTempCurveIndex1) && (iElecCurvType == 2))
                                                    && jzfList[j].coResult != 12)
                                                {
                                                    ushort[] arrTemp = new ushort[8];
                                                    Array.Copy(((ModbusSlaveCmd)retObj).addrCnt, 0, arrTemp, 0, 8);
                                                    ysVal = (CCommon.ushortArrToDoubleArr(arrTemp)).ToList();

                                                    Array.Copy(((ModbusSlaveCmd)retObj).addrCnt, 8, arrTemp, 0, 8);
                                                    xsVal = (CCommon.ushortArrToDoubleArr(arrTemp)).ToList();
                                                }
                                                else if (((iCurrOilPaCurvIdx == jzfList[j].cusFuelLevelCurveIndex2) && (iElecCurvType == 3)
                                                    || (iCurrOilPaCurvIdx == jzfList[j].cusOilPaCurveIndex2) && (iElecCurvType == 1)
                                                    || (iCurrOilPaCurvIdx == jzfList[j].cusTempCurveIndex2) && (iElecCurvType == 2))
                                                    && jzfList[j].coResult != 12)
                                                {
                                                    ushort[] arrTemp = new ushort[8];
                                                    Array.Copy(((ModbusSlaveCmd)retObj).addrCnt, 16, arrTemp, 0, 8);
                                                    ysVal = (CCommon.ushortArrToDoubleArr(arrTemp)).ToList();

                                                    Array.Copy(((ModbusSlaveCmd)retObj).addrCnt, 24, arrTemp, 0, 8);
                                                    xsVal = (CCommon.ushortArrToDoubleArr(arrTemp)).ToList();
                                                }
                                                else if (iElecCurvType == 1)
                                                {
                                                    ysVal = (CCommon.ushortArrToDoubleArr(((List<ushort>)(jzfList[j].ysOilPa[iCurrOilPaCurvIdx])).ToArray())).ToList();
                                                    xsVal = (CCommon.ushortArrToDoubleArr(((List<ushort>)(jzfList[j].xsOilPa[iCurrOilPaCurvIdx])).ToArray())).ToList();
                                                }
                                                else if (iElecCurvType == 2)
                                                {
                                                    ysVal = (CCommon.ushortArrToDoubleArr(((List<ushort>)(jzfList[j].ysTemp[iCurrOilPaCurvIdx])).ToArray())).ToList();
                                                    xsVal = (CCommon.ushortArrToDoubleArr(((List<ushort>)(jzfList[j].xsTemp[iCurrOilPaCurvIdx])).ToArray())).ToList();
                                                }
                                                else if (iElecCurvType == 3)
                                                {
                                                    ysVal = (CCommon.ushortArrToDoubleArr(((List<ushort>)(jzfList[j].ysOilLevel[iCurrOilPaCurvIdx])).ToArray())).ToList();
                                                    xsVal = (CCommon.ushortArrToDoubleArr(((List<ushort>)(jzfList[j].xsOilLevel[iCurrOilPaCurvIdx])).ToArray())).ToList();
                                                }

                                                // The measured and reference values are both mapped
                                                // from Y to X on the chosen curve. A NaN result ends
                                                // the item with 8 for the measured value or 9 for
                                                // the reference value.
                                                curVal = DataProcessor.GetLinearXFromY(jzfList[j].curValue, ysVal, xsVal);
                                                if (Double.IsNaN(curVal))
                                                {
                                                    jzfList[j].coResult = 8;
                                                    k++;
                                                    continue;
                                                }
                                                coodiVal = DataProcessor.GetLinearXFromY(jzfList[j].coodiValue, ysVal, xsVal);
                                                if (Double.IsNaN(coodiVal))
                                                {
                                                    jzfList[j].coResult = 9;
                                                    k++;
                                                    continue;
                                                }
                                                // Casting to ushort drops the fraction, and a ratio
                                                // above 65535 is held at 65535, so the 1000–60000
                                                // check below rejects it.
                                                defaultCoPara = (ushort)Math.Min(cmd.addrCnt[k] * 1.0 * coodiVal / curVal, ushort.MaxValue);
                                            }
                                            #endregion
                                        }

                                        // These checks run after the calculation and in this
                                        // order, so a later one overwrites an earlier one. An item
                                        // with an old coefficient of 0 first gets 1, and the range
                                        // check on its fallback can then replace that with 5, 10
                                        // or 11.
                                        if (cmd.addrCnt[k] == 0)
                                        {
                                            jzfList[j].coResult = 1;
                                        }
                                        if(cmd.addrCnt[k] != 0 && jzfList[j].curValue == 0)
                                        {
                                            jzfList[j].coResult = 2;
                                        }
                                        // Only a coefficient in 1000–60000 is stored as
                                        // uNewCoPara. For items marked 1 or 2 that value is the
                                        // configured fallback, so it is what gets written below.
                                        if (defaultCoPara == 0)//计算出的新校准系数为0
                                        {
                                            jzfList[j].coResult = 5;
                                        }
                                        else if (defaultCoPara < 1000)//计算出的新校准系数小于1000
                                        {
                                            jzfList[j].coResult = 10;
                                        }
                                        else if (defaultCoPara > 60000)
                                        {
                                            jzfList[j].coResult = 11;
                                        }
                                        else
                                            jzfList[j].uNewCoPara = defaultCoPara;
                                        k++;
                                    }

                                    #region 将有有效新系数的项写到仪器中
                                    if (alignResult == EModbusCmdResult.OK)
                                    {
                                        ModbusHostCmd writeCoCmd = MPTI.ConstructCmd(0x38,
                                            0x0000, 0x0000, true, null);

                                        for (int j = 0; j < jzfList.Count; j++)
                                        {
                                            // Items marked 0, 1 or 2 are written: 0 with the
                                            // computed coefficient, 1 and 2 with the configured
                                            // fallback. Anything above 2 is left out.
                                            if(jzfList[j].coResult > 2)
                                            {
                                                continue;
                                            }

                                            ModbusHostCmd CmdItem = MPTI.ConstructCmd(0x00,
                                                (ushort)jzfList[j].coodiParaAddr, jzfList[j].uNewCoPara, false, null);

                                            // Whatever ConstructCmd put into rwCountOrCnt, which
                                            // receives uNewCoPara in the count position, is moved
                                            // into memCnt as the single data word, and the count
                                            // becomes 1.
                                            CmdItem.memCnt = new ushort[1] { (CmdItem.rwCountOrCnt) };
                                            CmdItem.rwCountOrCnt = 1;
                                            writeCoCmd.lsSubCmd.Add(CmdItem);
                                        }

                                        // If every item was rejected, nothing is written and the
                                        // flow reports 4 with Break.
                                        if (writeCoCmd.lsSubCmd.Count > 0)
                                        {
                                            alignResult = SendEachCmd(writeCoCmd, ref retObj);
                                            // Only Break maps to 3; a cancelled write leaves
                                            // result at 0 while alignResult is UserCanceled.
                                            if (alignResult == EModbusCmdResult.Break)
                                            {
                                                result = 3;//发送命令失败
                                            }
                                        }
                                        else
                                        {
                                            alignResult = EModbusCmdResult.Break;
                                            result = 4;
                                        }  
                                    }
                                    #endregion
                                }
                                else
                                {
                                    // The read of the old coefficients failed or was cancelled, so
                                    // no item is computed or written.
                                    result = 1;
                                    alignResult = EModbusCmdResult.Break;
                                }
                            }
                            // RetPara is { items, flow result, last reply, result code,
                            // alignResultCode }, and the items list carries each item's coResult
                            // and uNewCoPara.
                            msg.RetPara = new object[5]{msg.MsgContent,  alignResult, retObj , result , alignResultCode };
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                base.ProcessEachMsg(msg);
            }
        }

        /// <summary>
        /// Throttle latch for non-priority sends: it is set once the queue passes 100 and cleared
        /// only after it drops below 20.
        /// </summary>
        bool bMsgQueueGreatThan100 = false;
        /// <summary>
        /// Non-priority shortcut with no filter and no post processor.
        /// </summary>
        public virtual void SendComReadCmd(ModbusHostCmd readCmd, object para3 = null)
        {
            SendComReadCmd(readCmd, false, null, para3);
        }

        /// <summary>
        /// 发送一条协议包
        /// </summary>
        /// <param name="readCmd">协议包，如读取FR0C的协议包</param>
        /// <param name="filterObj">过滤器对象，包含一个DelMSGFilter的委托，外部本不可调用，按规定返回true</param>
        /// <param name="postProcessor">发送后回调函数，处理FR0C函数在内的COM1返回数据的函数</param>
        public virtual void SendComReadCmd(ModbusHostCmd readCmd, bool bPrior, 
            object filterObj = null, object para3 = null , afterProcess PostProcessor = null)
        {
            CMsg msgData = new CMsg();
            msgData.MsgType = EMsgType.ComCmd;
            msgData.MsgContent = readCmd;
            msgData.FilterPara = filterObj;
            msgData.Para3 = para3;
            msgData.PostProcessor = PostProcessor;

            // Priority messages go to ExeInstructionPrior and bypass the throttle entirely.
            if (bPrior)
                ExeInstructionPrior(msgData);
            else
            {
                // While the latch is set, each call is dropped. The call that sees fewer than 20
                // only clears the latch and is dropped too, so queueing resumes with the next
                // call. For example, counts of 101, 60, 19 and 18 drop the first three calls and
                // queue the fourth.
                if(MsgCount > 100)
                    bMsgQueueGreatThan100 = true;
                if (bMsgQueueGreatThan100)
                {
                    if (MsgCount < 20)
                    {
                        bMsgQueueGreatThan100 = false;
                    }
                }
                else
                    ExeInstruction(msgData);
            }
        }
    }
}
