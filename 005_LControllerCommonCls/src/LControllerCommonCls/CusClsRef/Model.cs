/*
 * Holds the shared state of the controller application and runs its communication work on a
 * message queue. The state covers the memory images, channel settings, USB/DFU upgrade settings
 * and UI helpers. Public methods such as SendComReadCmd, WriteCfg and ReadCfg wrap Modbus commands
 * in CMsg objects and post them with ExeInstruction or ExeInstructionPrior. ProcessEachMsg later
 * takes each message by type and sends its commands through SendEachCmd. SendEachCmd uses the
 * current dataChannel, counts missed replies in noResponseTimes and reports busy and connection
 * state through env.frmMsgBroadcastor. MPTI and dataChannel must be set before commands are
 * processed. The config-file methods save writable Flash words as "address,value;" text and load
 * such text back into Mems.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.IO;

using System.IO.Ports;
using System.Threading;
using AppCommonClassLibrary.AppCommonClass;
using VelriFen.ModbusBase;
using VelriFen.ModbusBase.TransRel;
using VelriFen.WorkFlow;
using VelriFen.QForA;
using VelriFen.Globals;
using LControllerCommonCls.CusCls;
using VelriFen.Real_Mem_Ctrl;
using LControllerCommonCls.WorkFlow;
using VelriFen.CtrlRelCls;
using USBOperation;
using DFUOperation;

namespace LControllerCommonCls.CusClsRef
{
    /// <summary>
    /// 机芯控制器(Ⅰ型)系统模型类，属于数据模型层次，一般仅供内部引用。供全局使用。<para> </para>
    /// <para>note:本类应该依赖于控件基本操作管理类:CtrlAndMemOp和通讯管理类：ModbusProtocolImp。都是管理类。</para>
    /// <para>日期：2013-10-11。版本号：1.0.0.0</para>
    /// </summary>
    public class Model:GeneralProcessFlowLocal
    {
        #region IModel 成员
        public bool m_OptCanDetach = false;
        public bool m_OptCanDnload;
        public bool m_OptCanManifestTolerant;
        public bool m_OptCanUpload;
        public bool m_OptCanAccel = false;
        public uint m_NbAlternates;
        public DateTime startTime;
        public DateTime endTime;
        public TimeSpan elapsedTime;
        #endregion
        /// <summary>
        /// USB设备扫描管理类
        /// </summary>
        public FRUSBDeviceManager usbDeMan = new FRUSBDeviceManager();
        /// <summary>
        /// 表示控制器是否在工况中。如果是，则不能进行控制器设置相关操作。
        /// </summary>
        public bool bInTempTesting = false;
        #region   测试过程中出现的数据记录相关
        /// <summary>
        /// 数据记录器
        /// </summary>
        public CLogFileAutoPaging logData = new CLogFileAutoPaging();
        /// <summary>
        /// 上次系统时间
        /// </summary>
        public string lastSaveTime = "";
        /// <summary>
        /// 系统时间差
        /// </summary>
        public int saveInterval = 1000;
        public bool syncSaveData = false;

        #endregion

        /// <summary>
        /// 数据模型MPTI后，用该类实例
        /// </summary>
        public IMPTIBase MPTI = null;
        /// <summary>
        /// 用于界面控制的功能函数类
        /// </summary>
        public FrmUCFuncs UIFuncs = new FrmUCFuncs();

        /// <summary>
        /// Backing field for MemTmp. It stays null until MemTmp is first read, and is then built
        /// from Mems.
        /// </summary>
        private CommonControlMem memTmp = null;
        /// <summary>
        /// 界面控件和内存的交互管理对象
        /// </summary>
        public CtrlAndMemOp CtrlMemOp = new CtrlAndMemOp();
        /// <summary>
        /// 内存对象
        /// </summary>
        public CommonControlMem Mems = new CommonControlMem();
        /// <summary>
        /// 内存对象的父类，通常是 set as null
        /// </summary>
        public CommonControlMem MemsParent = null;
        /// <summary>
        /// flash内存名称
        /// </summary>
        public string FlashMemName = "Flash";
        /// <summary>
        /// flash扩展参数存储区的名称
        /// </summary>
        public string FlashExMemName = "FlashEx";
        /// <summary>
        /// flash扩展参数存储区使用情况的起始地址
        /// </summary>
        public ushort FlashExAddr = 900;
        /// <summary>
        /// flash中厂家系数存储区首地址
        /// </summary>
        public ushort FlashFacAddr = 901;
        /// <summary>
        /// RAM内存名称
        /// </summary>
        public string RAMMemName = "RAM";
        /// <summary>
        /// 系统状态寄存器内存名称
        /// </summary>
        public string StatusRegs = "StatusRegs";
        /// <summary>
        /// 日志对应的内存名称
        /// </summary>
        public string LogReg = "LogReg";
        /// <summary>
        /// 配置文件操作类
        /// </summary>
        public SimpleCfgFile memCfgFile = new SimpleCfgFile(false);
        /// <summary>
        /// SaveCfg reads saved values through this proxy's address indexer, one word per address.
        /// </summary>
        public ControllerMemOPProxy MemProxy = new ControllerMemOPProxy();

        #region 通讯管理
        /// <summary>
        /// 当前启用的通讯通道,值为0，表示没有使用通讯通道,1:表示串口,2:表示USB,3:表示已存在的DCC个人数据通道,
        //4:表示GPRS南京数据中心,5:表示济南数据中心,6:表示济南MODBUS中心
        /// </summary>
        public int DataChIndex = 1;
        /// <summary>
        /// 当前数据通道对象
        /// </summary>
        public IDataChannel dataChannel = null;
        /// <summary>
        /// modbus通讯的串行口实例
        /// </summary>
        public CSeialPortModbus serialPort=new CSeialPortModbus();
        /// <summary>
        /// 通讯串口的通讯参数
        /// </summary>
        public CComParas comParas = new CComParas();
        /// <summary>
        /// DCC协议的用户模式数据通道的实例
        /// </summary>
        public DCCUserDataChannel dccChannel = new DCCUserDataChannel();
        /// <summary>
        /// DCC连接时的连接类型：ipaddr, dsncode
        /// </summary>
        public bool isIpOrDsn = true;
        /// <summary>
        /// 用户输入的用于连接DCC数据中心的某个IP地址
        /// </summary>
        public string ipAddr = "";
        /// <summary>
        /// DCC连接时的数据源代码
        /// </summary>
        public string dsn = "";
        /// <summary>
        /// 数据源对应的IP地址
        /// </summary>
        public string dsnIP = "";
        /// <summary>
        /// 数据中心对应的端口号
        /// </summary>
        public string dccPort = "";
        /// <summary>
        /// 使用dcc进行数据联网时的用户名
        /// </summary>
        public string dccUserName = "";
        /// <summary>
        /// 使用dcc进行数据联网时的用户密码
        /// </summary>
        public string dccPwd = "";

        /// <summary>
        /// 用于USB虚拟串口数据交换的设备通道
        /// </summary>
        public USBDataChannel usbDataCh = new USBDataChannel();
        /// <summary>
        /// 当前的所有可操作USB设备
        /// </summary>
        public Dictionary<string, DeviceViewItem> dicCurUSBs = new Dictionary<string, DeviceViewItem>();
        /// <summary>
        /// USB要连接的设备对应的vid值
        /// </summary>
        public int usbVid = 0;
        /// <summary>
        /// USB要连接的设备对应的pid值
        /// </summary>
        public int usbPid = 0;

        public string lastUSBDevPath = "";
        #endregion
        #region DFU升级相关
        /// <summary>
        /// DFU升级时，可操作的DFU设备列表
        /// </summary>
        public Dictionary<string, DeviceViewItem> dicCurUpgradeUSBs = new Dictionary<string, DeviceViewItem>();

        public string lastUpgradeUSBDevPath = "";
        /// <summary>
        /// DFU升级时，USB设备对应的GUID串
        /// </summary>
        public string upgradeDFU_GUID = "{ 0x3fe809ab, 0xfb91, 0x4cb5, { 0xa6, 0x43, 0x69, 0x67, 0x0d, 0x52,0x36,0x6e } }";
        /// <summary>
        /// APP升级时，对应的guid串
        /// </summary>
        public string upgradeAPP_GUID = "{ 0xcb979912, 0x5029, 0x420a, { 0xae, 0xb1, 0x34, 0xfc, 0x0a, 0x7d,0x57,0x26 } }";
        /// <summary>
        /// 前当待操作的DFU设备名称
        /// </summary>
        public   String m_CurrDFUName = "";
        /// <summary>
        /// DFU设备描述
        /// </summary>
        public USB100.USB_DEVICE_DESCRIPTOR m_DeviceDesc = new USB100.USB_DEVICE_DESCRIPTOR();
        public STDFU.DFU_FUNCTIONAL_DESCRIPTOR m_CurrDevDFUDesc = new STDFU.DFU_FUNCTIONAL_DESCRIPTOR();
        /// <summary>
        /// DFU设备对应的Guid串
        /// </summary>
        public STDFUPRTINC.GUID GUID_DFU = new STDFUPRTINC.GUID();
        /// <summary>
        /// 当前操作的控制器对应的GUID
        /// </summary>
        public STDFUPRTINC.GUID GUID_APP = new STDFUPRTINC.GUID();
        public IntPtr m_pMapping = IntPtr.Zero;
        /// <summary>
        /// 当前的设备系列
        /// </summary>
        public int STM32Serie = 0;
        /// <summary>
        /// 当前DFU设备的读保护特性支持
        /// </summary>
        public bool SupportROP = false;
        /// <summary>
        /// 当前DFU设备是否已启用读保护
        /// </summary>
        public bool ReadProtected = false;
        /// <summary>
        /// 待下载的文件名
        /// </summary>
        public string m_DownFileName = "";
        /// <summary>
        /// 升级备份文件的文件名：自动备份存储在当前程序目录下的UpLoadFirmware目录下
        /// </summary>
        public  string m_UpFileName="";
        /// <summary>
        /// 当前的传输优化选项
        /// </summary>
        public int m_TransferOptimized = 0;
        /// <summary>
        /// 缓存的图像对应的指针
        /// </summary>
        public IntPtr m_BufferedImage = IntPtr.Zero;
        /// <summary>
        /// 当前待执行的操作
        /// </summary>
        public uint m_OperationCode=0;
        /// <summary>
        /// 选择的目标设备代码
        /// </summary>
        public int TargetSel = 0;
        /// <summary>
        /// 是否在下载之后校验
        /// </summary>
        public bool bUpgradeVerify = true;
        /// <summary>
        /// 下载的程序文件版本是否正确
        /// </summary>
        public bool bVersionCorrect = false;
        #endregion
        #region 系统管理
        /// <summary>
        /// 标识哪些模块当前可以使用的，值是模块类型对应的描述
        /// </summary>
        public Dictionary<ulong, string> SupportModules = new Dictionary<ulong, string>();
        /// <summary>
        /// 当前正在连接的模块类型
        /// </summary>
        public ushort CurConnectedModuleType = 0xFFFF;
        /// <summary>
        /// 系统自检时无响应次数，大于5时200ms轮询一次，小于等于5时80ms一次
        /// </summary>
        public int noResponseTimes = 6;
        /// <summary>
        /// 主站通讯地址
        /// </summary>
        public byte CurrentCommModuleAddr = 1;
        /// <summary>
        /// 控制器当前对应的类型的名称
        /// </summary>
        public string curModuleTypeName = "LXC6320";

        public List<  ComboBox> ddlLoadRecords = new List<ComboBox> ();
        #endregion

        /// <summary>
        /// 标志位，显示当前是否正在进行修改机芯操作（一个参数对应一个通讯命令）
        /// </summary>
        public bool bIsCommunication = false;
        /// <summary>
        /// Latch used by SendComReadCmd. It is set when the queue holds more than 100 messages, and
        /// cleared only when a call sees fewer than 20. While it is set, non-priority read commands
        /// are not queued.
        /// </summary>
        bool bMsgQueueGreatThan100 = false;

        public bool BtnPressed = false;
        public int afterBtnCount = 0;
        /// <summary>
        /// Set to Environment.TickCount each time a ComCmd message is processed, just before its
        /// command is sent.
        /// </summary>
        public int sendBntTickCount = 0;
        public ushort valueBeforeBtn = 0;

        /// <summary>
        /// Default operator role when nothing else sets it.
        /// </summary>
        public EOPRole CurrentOpRole = EOPRole.工程师;
        /// <summary>
        /// UI switch控制管理类
        /// </summary>
        public TabCtrlVisibleManager tabMan = new TabCtrlVisibleManager();
        /// <summary>
        /// 默认配置文件名
        /// </summary>
        public string cfgFileName = "默认";

        /// <summary>
        /// 文件备份文件名
        /// </summary>
        public string bakeupFileName = "";
        /// <summary>
        /// 相关的类型初始化
        /// </summary>
        public Model()
        {
            // Serial parameters default to two stop bits; the other values in comParas keep their
            // own defaults.
            comParas.stopBit = StopBits.Two;
            // SaveCfg reads the saved words through MemProxy, so it proxies the Flash area.
            MemProxy.ProxyMemName = FlashMemName;
        }

        /// <summary>
        /// 临时使用的内存对应的实例
        /// </summary>
        public CommonControlMem MemTmp
        {
            // Built on first access and reused afterwards, so every reader shares the same
            // instance rather than getting a fresh copy of Mems.
            get
            {
                if (memTmp == null)
                {
                    memTmp = Mems.MakeACoreCopy();
                }
                return memTmp;
            }
        }

        #region 数据通道
        void  dataChannel_AfterOpened(object para, object retPara)
        {
        }
        #endregion

        /// <summary>
        /// Runs the base shutdown first, then closes the serial and USB channels if open, clears
        /// the serial receive buffer and stops the DCC and USB workflows.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            // Any exception in the channel shutdown is swallowed. The steps after the failing one
            // are then skipped without notice.
            try
            {
                if (serialPort.IsOpened)
                    serialPort.Close();
                if (usbDataCh.IsOpened)
                    usbDataCh.Close();

                serialPort.ClearRecvBuffer();
                ((CWorkFlow)dccChannel).Stop();

                ((CWorkFlow)usbDataCh).Stop();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns true only when recvData is a byte array that passes CCommon.CRCValidate;
        /// sendData is not examined.
        /// </summary>
        private bool validateRecvObj(object sendData, object recvData)
        {
            try
            {
                byte[] recvBytes = (byte[])recvData;
                if (CCommon.CRCValidate(recvBytes))
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                // Any exception gives false, including a failed cast when recvData is not a byte
                // array.
                return false;
            }
        }

        #region 数据交互处理区
        /// <summary>
        /// 发送命令控制串
        /// </summary>
        /// <param name="cmd">命令串对象</param>
        /// <param name="retCmd">返回的从机命令</param>
        /// <returns></returns>
        protected EModbusCmdResult SendEachCmd(ModbusHostCmd cmd,ref object retCmd)
        {
            // The result stays OK unless a failure below lowers it to ERROR or Break, or a cancel
            // turns it into UserCanceled.
            EModbusCmdResult optRet = EModbusCmdResult.OK;
            // These defaults are passed by ref to MPTI.GetHostCmdTryConditions. They apply only if
            // that call leaves them unchanged.
            int trys = 1;
            int intervalAfterSend = 20;
            int timeoutMillisecond = 50;
            // Commands flagged to use the default slave address are sent to CurrentCommModuleAddr,
            // which is 1 unless changed.
            if (cmd.bDefaultSlaveAddr)
                cmd.slaveAddr = CurrentCommModuleAddr;
            // This local hides the field of the same name. DataChIndex 1 (serial) picks
            // ComCmdCfg.xml, 2 (USB) picks USBCmdCfg.xml, and any other value keeps
            // DTUCOMCmdCfg.xml.
            string cfgFileName = "DTUCOMCmdCfg.xml";
            if (DataChIndex == 1)
                cfgFileName = "ComCmdCfg.xml";
            else if (DataChIndex == 2)
                cfgFileName = "USBCmdCfg.xml";

            // Needs MPTI to be set. It fills the retry count, the pause after sending and the
            // reply timeout for this command from the chosen file.
            MPTI.GetHostCmdTryConditions(cmd, cfgFileName, DataChIndex, env.AppCfgFile, ref trys, ref intervalAfterSend, ref timeoutMillisecond);
            // The cancel flag is cleared here, so a true value at the end of this method means a
            // cancel arrived during this call.
            dataChannel.bOpCanceled = false; //清除数据中断标志
            dataChannel.bIsBusy = true;
            //有界面主窗体启动busy按钮
            CMsg busyBtnBusy = new CMsg();
            busyBtnBusy.MsgType = EMsgType.IsBusy;
            busyBtnBusy.MsgContent = dataChannel.bIsBusy;
            // Busy is announced as true before any sending; the broadcaster is used here without a
            // null check.
            env.frmMsgBroadcastor.BroadcastMsg(busyBtnBusy);

            object recvCmdOri = null;
            ushort srcID = 0xFFFF;
            // Commands that expect no reply are written once, with no retry and no wait for an
            // answer.
            if (!cmd.bHaveResponse)
            {//对于不需要返回的命令，直接发送
                if (dataChannel.IsOpened)
                {
                    try
                    {
                        //有些命令发出去之后要至少间隔一段时间才能接着发，间隔时间通过xml文件配置
                        Thread.Sleep(intervalAfterSend);
                        // The pause before this write keeps the configured gap between consecutive
                        // commands.
                        dataChannel.SendData(cmd.Bag2Bytes());
                    }
                    catch (Exception ex)
                    {
                        //发送不成功报btnbusy有误
                        optRet = EModbusCmdResult.ERROR;
                    }
                }
                else
                {//对于通讯通道处没有打开的，或者通道为无的状态，直接提示发送失败
                    // For serial, a closed port is opened, used and closed again for this one
                    // send; a failed open or send gives ERROR and leaves the port closed.
                    if (DataChIndex == 1)
                    {//如果是COM端口，那么则尝试再打开
                        try
                        {
                            if (!dataChannel.Open())
                                optRet = EModbusCmdResult.ERROR;
                            Thread.Sleep(intervalAfterSend);
                            dataChannel.SendData(cmd.Bag2Bytes());
                            dataChannel.Close();
                        }
                        catch (Exception ex)
                        {
                            optRet = EModbusCmdResult.ERROR;
                            dataChannel.Close();
                        }
                    }
                    else
                        optRet = EModbusCmdResult.ERROR;
                }
            }
            else
            {
                // Remembers whether the channel was already open, so that only a channel opened by
                // this call is closed again afterwards.
                bool bPreviouslyOpened = dataChannel.IsOpened;
                // A closed USB or network channel is not reopened. The call reports connection
                // failure, sets the miss counter to 6, clears busy and returns ERROR at once.
                if (!bPreviouslyOpened && DataChIndex != 1)
                {
                    busyBtnBusy = new CMsg();
                    busyBtnBusy.MsgType = EMsgType.MsgConnectFailed;
                    env.frmMsgBroadcastor.BroadcastMsg(busyBtnBusy);
                    noResponseTimes = 6;
                    dataChannel.bIsBusy = false;
                    busyBtnBusy = new CMsg();
                    busyBtnBusy.MsgType = EMsgType.IsBusy;
                    busyBtnBusy.MsgContent = dataChannel.bIsBusy;
                    env.frmMsgBroadcastor.BroadcastMsg(busyBtnBusy);
                    return EModbusCmdResult.ERROR;
                }
                if (!bPreviouslyOpened)
                {
                    // Only a serial channel reaches this open; whether it worked is checked
                    // through IsOpened just below.
                    dataChannel.Open();
                }
                try
                {
                    if (dataChannel.IsOpened)
                    {
                        // Sends with the configured retries, gap and timeout. On true, recvCmdOri
                        // holds the slave's reply, and retCmd is assigned only on this path.
                        if (QForAComOp.SendCmdAndWaitResponse(dataChannel, cmd.Bag2Bytes(), trys, intervalAfterSend, timeoutMillisecond, cmd, ref recvCmdOri))
                        {//发送成功并有回应
                            retCmd = recvCmdOri;
                            //有界面主窗体则启动busy按钮
                            if (noResponseTimes > 5)
                            {
                                // Connection OK is broadcast only when the counter shows the link
                                // was in the failed state (more than 5 misses). This gives one
                                // notice per recovery, not one per reply.
                                CMsg busyBtnLink = new CMsg();
                                busyBtnLink.MsgType = EMsgType.MsgConnectOK;
                                env.frmMsgBroadcastor.BroadcastMsg(busyBtnLink);
                                
                            }
                            // A reply resets the miss counter, so the next failure notice needs
                            // six more consecutive misses.
                            noResponseTimes = 0;
                        }
                        else
                        {//发送失败无回应
                            // No reply within the retries counts as Break, not ERROR.
                            optRet = EModbusCmdResult.Break;
                            int preNoResponseTimes = noResponseTimes;
                            noResponseTimes++;
                            // && binds tighter than ||, so a closed channel always triggers the
                            // notice. Otherwise the notice needs a broadcaster and one of two
                            // counter steps. Starting from 0, misses 1 to 5 stay silent, the sixth
                            // (5→6) and seventh (6→7) each broadcast failure, and later misses
                            // stay silent. From the initial value 6, the first miss (6→7)
                            // broadcasts.
                            if ((preNoResponseTimes <= 5 && noResponseTimes > 5 || (preNoResponseTimes == 6 && noResponseTimes == 7)) && env.frmMsgBroadcastor != null || !(dataChannel.IsOpened))
                            {//若至少通讯超时六次才回复失败状态1、2。           
                                busyBtnBusy = new CMsg();
                                busyBtnBusy.MsgType = EMsgType.MsgConnectFailed;
                                env.frmMsgBroadcastor.BroadcastMsg(busyBtnBusy);
                            }
                        }
                    }
                    else
                    {
                        // The serial port could not be opened. Setting the counter to 6 makes the
                        // next successful reply broadcast connection OK.
                        optRet = EModbusCmdResult.ERROR;
                        noResponseTimes = 6;
                        busyBtnBusy = new CMsg();
                        busyBtnBusy.MsgType = EMsgType.MsgConnectFailed;
                        env.frmMsgBroadcastor.BroadcastMsg(busyBtnBusy);
                    }
                }
                catch (Exception ex)
                {
                    // An exception during the exchange is treated as no reply; the miss counter is
                    // not changed on this path.
                    optRet = EModbusCmdResult.Break;
                }
                if (!bPreviouslyOpened)
                {
                    // Closes only a serial port that this call opened; a port that was open before
                    // stays open.
                    dataChannel.Close();
                }
            }
            if (dataChannel.bOpCanceled)
            {
                dataChannel.bOpCanceled = false;   //清除操作取消标志
                // A cancel overrides whatever result the exchange produced.
                optRet = EModbusCmdResult.UserCanceled;
            }
            // The busy flag and the busy notice are reset here, as on the early return for an
            // unopened non-serial channel.
            dataChannel.bIsBusy = false;
            //有界面主窗体启动busy按钮
            busyBtnBusy = new CMsg();
            busyBtnBusy.MsgType = EMsgType.IsBusy;
            busyBtnBusy.MsgContent = dataChannel.bIsBusy;
            env.frmMsgBroadcastor.BroadcastMsg(busyBtnBusy);
            return optRet;
        }

        /// <summary>
        /// Handles one queued message by MsgType and sends its commands through SendEachCmd. Any
        /// exception is swallowed, and the base handler always runs afterwards in finally. Types
        /// not listed fall through to the base handler only.
        /// </summary>
        protected override void ProcessEachMsg(IMsg msg)
        {
            try
            {
                switch (msg.MsgType)
                {
                    //进行单个ModbusCmd命令的操作
                    case EMsgType.ComCmd:
                        {
                            // Single command: the result goes into msg.RetPara. A ComCmdResult
                            // notice then carries the reply in MsgContent and the request in Para.
                            ModbusHostCmd readCmd = (ModbusHostCmd)msg.MsgContent;
                            sendBntTickCount = Environment.TickCount;
                            object retCmdObj = null;
                            EModbusCmdResult readCmdRet = SendEachCmd(readCmd, ref retCmdObj);
                            msg.RetPara = readCmdRet;
                            if (env.frmMsgBroadcastor != null)
                            {
                                CMsg readbackMsg = new CMsg();
                                readbackMsg.MsgContent = retCmdObj;
                                readbackMsg.MsgType = EMsgType.ComCmdResult;
                                readbackMsg.Para = readCmd;
                                readbackMsg.RetPara = msg.RetPara;
                                env.frmMsgBroadcastor.BroadcastMsg(readbackMsg);
                            }
                        break;
                        }
                    case EMsgType.ComCmdNeedPostProccess:
                        // Nothing is broadcast here. The poster reads msg.RetPara as an array of
                        // request, result and reply.
                        ModbusHostCmd genCmd = (ModbusHostCmd)msg.MsgContent;
                        object genRetCmdObj = null;

                        EModbusCmdResult genRet = SendEachCmd(genCmd, ref genRetCmdObj);
                        msg.RetPara = new object[] { msg.MsgContent, genRet, genRetCmdObj };
                        break;
                    case EMsgType.ComCmds:
                        {//依次发送命令列表，失败即停止，并广播最终结果
                            List<ModbusHostCmd> cmdList = (List<ModbusHostCmd>)msg.MsgContent;
                            object listRetObj = null;
                            EModbusCmdResult listRet = EModbusCmdResult.OK;
                            // listRetObj keeps the reply of the last command that succeeded. The
                            // loop stops at the first result that is not OK.
                            foreach (ModbusHostCmd listCmd in cmdList)
                            {
                                listRet = SendEachCmd(listCmd, ref listRetObj);
                                if (listRet != EModbusCmdResult.OK)
                                    break;
                            }
                            CMsg listMsg = new CMsg();
                            listMsg.MsgType = EMsgType.ComCmds;
                            listMsg.RetPara = listRet;
                            // On success the notice carries the last reply and the last command;
                            // on failure it carries only the result. An empty list leaves the
                            // result OK, and indexing Count - 1 then throws into the outer catch,
                            // so nothing is broadcast.
                            if (listRet == EModbusCmdResult.OK)
                            {
                                listMsg.MsgContent = listRetObj;
                                listMsg.Para = cmdList[cmdList.Count - 1];
                            }
                            if (env.frmMsgBroadcastor != null)
                                env.frmMsgBroadcastor.BroadcastMsg(listMsg);
                            break;
                        }
                    case EMsgType.SendCmdListReadLast:
                        {//依次发送命令列表，全部成功时广播最后一条命令的回读结果
                            List<ModbusHostCmd> cmdList = (List<ModbusHostCmd>)msg.MsgContent;
                            object listRetObj = null;
                            EModbusCmdResult listRet = EModbusCmdResult.OK;
                            foreach (ModbusHostCmd listCmd in cmdList)
                            {
                                listRet = SendEachCmd(listCmd, ref listRetObj);
                                if (listRet != EModbusCmdResult.OK)
                                    break;
                            }
                            // Nothing is broadcast on failure. An empty list throws at the Count -
                            // 1 index, as in the ComCmds case.
                            if (listRet == EModbusCmdResult.OK)
                            {
                                CMsg listMsg = new CMsg();
                                listMsg.MsgType = EMsgType.ComCmdResult;
                                listMsg.RetPara = listRet;
                                listMsg.MsgContent = listRetObj;
                                listMsg.Para = cmdList[cmdList.Count - 1];
                                if (env.frmMsgBroadcastor != null)
                                    env.frmMsgBroadcastor.BroadcastMsg(listMsg);
                            }
                            break;
                        }
                    case EMsgType.SendCmdListReadEach:
                        {//依次发送命令列表，每条命令都广播回读结果
                            List<ModbusHostCmd> cmdList = (List<ModbusHostCmd>)msg.MsgContent;
                            object listRetObj = null;
                            EModbusCmdResult listRet = EModbusCmdResult.OK;
                            // Unlike the other list cases, this loop does not stop on failure.
                            // Because SendEachCmd assigns the reply only on success, a failed
                            // command's notice carries the previous successful reply, or null if
                            // there was none.
                            foreach (ModbusHostCmd listCmd in cmdList)
                            {
                                listRet = SendEachCmd(listCmd, ref listRetObj);
                                CMsg listMsg = new CMsg();
                                listMsg.MsgType = EMsgType.ComCmdResult;
                                listMsg.RetPara = listRet;
                                listMsg.MsgContent = listRetObj;
                                listMsg.Para = listCmd;
                                if (env.frmMsgBroadcastor != null)
                                    env.frmMsgBroadcastor.BroadcastMsg(listMsg);
                            }
                            break;
                        }
                    case EMsgType.MsgActiveSingle:
                        {
                            // The command is broadcast before sending, and its function code is
                            // then forced to 0x72 whatever the poster set. Callers such as
                            // WriteCfg depend on this override.
                            ModbusHostCmd mdCmd = (ModbusHostCmd)msg.MsgContent;
                            object mdRetCmdObj = null;
                            EModbusCmdResult mdCmdRet = EModbusCmdResult.OK;
                            CMsg displayStoneGray = new CMsg();
                            displayStoneGray.MsgType = EMsgType.MsgActiveSingle;
                            displayStoneGray.MsgContent = mdCmd;
                            env.frmMsgBroadcastor.BroadcastMsg(displayStoneGray);
                            mdCmd.fucCode = 0x72;
                            mdCmdRet = SendEachCmd(mdCmd, ref mdRetCmdObj);
                            // Unless the user cancelled, the same message is retyped as
                            // MsgActiveSingleReadBack and rebroadcast with the result. This cast
                            // requires the queued message to be a CMsg.
                            if (mdCmdRet != EModbusCmdResult.UserCanceled)
                            {
                                msg.RetPara = mdCmdRet;
                                msg.MsgType = EMsgType.MsgActiveSingleReadBack;
                                env.frmMsgBroadcastor.BroadcastMsg((CMsg)msg);
                            }
                            break;
                        }
                    case EMsgType.WriteAliceCmd:
                        {
                            ModbusHostCmd aliceCmd = (ModbusHostCmd)msg.MsgContent;
                            object aliceRetCmdObj = null;
                            EModbusCmdResult aliceCmdRet = EModbusCmdResult.OK;
                            msg.RetPara = EModbusCmdResult.OK;
                            CMsg displayStoneGray = new CMsg();
                            // The switch buttons are disabled before sending and enabled again
                            // afterwards; both notices are sent even if the command fails or
                            // throws (it then ends as ERROR).
                            displayStoneGray.MsgType = EMsgType.SignalSwitchesBtn;
                            displayStoneGray.MsgContent = false;
                            env.frmMsgBroadcastor.BroadcastMsg(displayStoneGray);
                            // The function code is forced to 0x71 whatever the poster set;
                            // ReadCfg's 54 is replaced here.
                            aliceCmd.fucCode = 0x71;
                            try
                            {
                                aliceCmdRet = SendEachCmd(aliceCmd, ref aliceRetCmdObj);
                            }
                            catch (Exception)
                            {
                                aliceCmdRet = EModbusCmdResult.ERROR;
                            }
                            displayStoneGray = new CMsg();
                            displayStoneGray.MsgType = EMsgType.SignalSwitchesBtn;
                            displayStoneGray.MsgContent = true;
                            env.frmMsgBroadcastor.BroadcastMsg(displayStoneGray);
                            // The incoming message is reused as the readback notice, with the
                            // result in RetPara and the reply in Para.
                            msg.MsgType = EMsgType.WriteAliceCmdReadBack;
                            msg.RetPara = aliceCmdRet;
                            msg.Para = aliceRetCmdObj;
                            if (env.frmMsgBroadcastor != null)
                                env.frmMsgBroadcastor.BroadcastMsg((CMsg)msg);
                            break;
                        }
                    case EMsgType.CoordinatePara:
                        {//模块校准流程ModbusHostCmd
                            // Calibration: read the current coefficients, compute new ones, write
                            // them back and mirror them into Mems. The outcome is packed into
                            // msg.RetPara.
                            List<JiaoZhunFlowEle> corrects = (List<JiaoZhunFlowEle>)msg.MsgContent;
                            object retCmdObj = null;
                            EModbusCmdResult cmdRet = EModbusCmdResult.OK;
                            ModbusSlaveCmd retCmd = new ModbusSlaveCmd();

                            int coIndex = 0;
                            int errorCode = 0;
                            int errorIndex = 0;
                            // One 0x36 command carries a one-word function-3 read at coodiParaAddr
                            // + 50 for each item whose coResult is 0. Items already flagged are
                            // not read.
                            ModbusHostCmd correctCmd = MPTI.ConstructCmd(0x36, 0, 0, true);
                            foreach (JiaoZhunFlowEle jel in corrects)
                            {
                                if (jel.coResult == 0)
                                    correctCmd.lsSubCmd.Add(MPTI.ConstructCmd(3, (ushort)(jel.coodiParaAddr + 50), 1, false));
                            }
                            cmdRet = SendEachCmd(correctCmd, ref retCmdObj);
                            if (cmdRet == EModbusCmdResult.OK)
                            {
                                // The reply's addrCnt holds the read values in the same order as
                                // the sub-reads.
                                retCmd = (ModbusSlaveCmd)retCmdObj;
                                //处理读取到的系数
                                List<ushort> lsNewCoVals = new List<ushort>();
                                int readIndex = -1;
                                for (coIndex = 0; coIndex < corrects.Count; coIndex++)
                                {
                                    if (corrects[coIndex].coResult != 0)
                                        continue;
                                    ushort newCorrectValue = 0;
                                    // The fallback coefficient comes from the app config key
                                    // "<CoParaName>_DefaultCoPara"; a missing or unparsable value
                                    // leaves 0.
                                    ushort.TryParse(env.AppCfgFile.GetValue(corrects[coIndex].CoParaName+"_DefaultCoPara"), out newCorrectValue);
                                    // The read above holds only the items whose coResult was 0,
                                    // so readIndex counts those items alone.
                                    readIndex++;
                                    // The coefficient read from the controller is kept so the old
                                    // value can be mirrored into Mems after a write.
                                    corrects[coIndex].uOldCoPara = retCmd.addrCnt[readIndex];
                                    if (retCmd.addrCnt[readIndex] != 0 && corrects[coIndex].curValue != 0)
                                    {
                                        // New coefficient = old × target / current, truncated to
                                        // ushort and held at 65535, not wrapped. Example: old 1000,
                                        // target 220, current 200 gives 1100. An old value of 0 or
                                        // a current value of 0 keeps the configured default.
                                        newCorrectValue = (ushort)Math.Min(retCmd.addrCnt[readIndex] * 1.0d * corrects[coIndex].coodiValue / corrects[coIndex].curValue, ushort.MaxValue);
                                    }
                                    // Result codes set here: 1 means the stored coefficient read
                                    // as 0, and 2 means the current reading is 0. Either way the
                                    // default value is kept.
                                    if (retCmd.addrCnt[readIndex] == 0)
                                    {//表示控制器还没有读到该值
                                        corrects[coIndex].coResult = 1;
                                    }
                                    if(retCmd.addrCnt[readIndex] != 0 && corrects[coIndex].curValue == 0)
                                    {//系数读到了，但是查询当前参数为0
                                        corrects[coIndex].coResult = 2;
                                    }

                                    // A final value of 0 marks the item 5 and overrides 1 or 2.
                                    // Example: stored 0 and no configured default ends as 5;
                                    // stored 0 with default 500 stays 1 with new value 500.
                                    if (newCorrectValue == 0)
                                    {
                                        corrects[coIndex].coResult = 5;
                                    }
                                    else
                                        corrects[coIndex].uNewCoPara = newCorrectValue;
                                }
                                if (cmdRet == EModbusCmdResult.OK)
                                {
                                    #region 计算系数并写入
                                    ModbusHostCmd writeCmd = MPTI.ConstructCmd(0x72, 0, 0, true);
                                    for (coIndex = 0; coIndex < corrects.Count; coIndex++)
                                    {
                                        // Items with coResult 0, 1 or 2 are all written; only
                                        // values above 2 are skipped. So items flagged 1 or 2
                                        // receive their default.
                                        if (corrects[coIndex].coResult > 2)
                                            continue;
                                        ModbusHostCmd singleCmd=MPTI.ConstructCmd(0, (ushort)corrects[coIndex].coodiParaAddr, corrects[coIndex].uNewCoPara, false);
                                        // ConstructCmd placed the value in rwCountOrCnt. It is
                                        // moved into memCnt as a one-word payload, and the count
                                        // becomes 1.
                                        singleCmd.memCnt = new ushort[]{singleCmd.rwCountOrCnt};
                                        singleCmd.rwCountOrCnt = 1;
                                        writeCmd.lsSubCmd.Add(singleCmd);
                                    }
                                    if (writeCmd.lsSubCmd.Count > 0)
                                    {
                                        cmdRet = SendEachCmd(writeCmd, ref retCmdObj);
                                        // A timeout gives error code 3. Other failures keep error
                                        // code 0 and report only through cmdRet.
                                        if (cmdRet == EModbusCmdResult.Break)
                                            errorCode = 3;
                                        else if (cmdRet == EModbusCmdResult.OK)
                                        {
                                            List<MemRange> lsChangedMemRanges = new List<MemRange>();
                                            // Runs over every item, including those not written.
                                            // The Flash image gets the old coefficient and FlashEx
                                            // the new one, and one changed-range notice then
                                            // covers both.
                                            for (coIndex = 0; coIndex < corrects.Count; coIndex++)
                                            {
                                                Mems.SetAlignmentValue(FlashMemName, corrects[coIndex].coodiParaAddr, corrects[coIndex].uOldCoPara);
                                                Mems.SetAlignmentValue(FlashExMemName, corrects[coIndex].coodiParaAddr, corrects[coIndex].uNewCoPara);
                                                lsChangedMemRanges.AddRange(CtrlMemOp.ConsMmRange(FlashMemName, corrects[coIndex].coodiParaAddr, corrects[coIndex].coodiParaAddr));
                                                lsChangedMemRanges.AddRange(CtrlMemOp.ConsMmRange(FlashExMemName, corrects[coIndex].coodiParaAddr, corrects[coIndex].coodiParaAddr));
                                            }
                                            UIFuncs.SendMemChangedMsg(lsChangedMemRanges);
                                        }
                                    }
                                    else
                                    {
                                        // Nothing qualified for writing, reported as Break with
                                        // error code 4.
                                        cmdRet = EModbusCmdResult.Break;
                                        errorCode = 4;
                                    }
                                    #endregion
                                }
                            }
                            else
                            {
                                // The coefficient read failed, so no values are computed: error
                                // code 1.
                                errorCode = 1;
                                cmdRet = EModbusCmdResult.Break;
                            }
                            // errorIndex is never changed from 0 in this handler. retCmdObj is the
                            // reply of the last command that succeeded.
                            msg.RetPara = new object[] { msg.MsgContent, cmdRet, retCmdObj, errorCode, errorIndex };
                            break;
                        }

                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Runs after every message type, including those that threw.
                base.ProcessEachMsg(msg);
            }
        }
        
        /// <summary>
        /// 向底层投递一个读功能码小于125（不带子命令）的modbus通讯协议命令，且需要返回结果。
        /// </summary>
        /// <param name="readCmd">待读取的命令串对象</param>
        public void SendComReadCmd(ModbusHostCmd readCmd)
        {
            // Posts the command without priority, so it is subject to the queue-length latch.
            SendComReadCmd(readCmd, false);
        }

        /// <summary>
        /// 向底层投递一个读功能码小于125（不带子命令）的modbus通讯协议命令，且需要返回结果。
        /// </summary>
        /// <param name="readCmd">待读取的命令串对象</param>
        /// <param name="bPrior">是否为优先级</param>
        public void SendComReadCmd(ModbusHostCmd readCmd, bool bPrior)
        {
            CMsg cmd = new CMsg();
            cmd.MsgType = EMsgType.ComCmd;
      

            cmd.MsgContent = readCmd;
            // Priority commands bypass the queue-length check entirely.
            if (bPrior)
                ExeInstructionPrior(cmd);
            else
            {
                // Example: at 101 queued messages the latch is set and this read is dropped.
                // Further reads are dropped until a call sees fewer than 20. That call clears the
                // latch but is dropped too, and the next call is queued again.
                if (MsgCount > 100) bMsgQueueGreatThan100 = true;
                if (bMsgQueueGreatThan100)
                {
                    if (MsgCount < 20)
                    {
                        bMsgQueueGreatThan100 = false;
                    }
                }
                else
                    ExeInstruction(cmd);
            }
        }

        #endregion

        #region xp config file read and save
        /// <summary>
        /// 将当前控制器的配置信息保存到用户选择的配置文件中
        /// </summary>
        /// <returns>
        /// 成功，返回0
        /// 失败 返回 <para>    0:成功</para>
        /// <para>    1:操作异常</para>
        /// <para>    2:用户取消操作 </para>
        /// </returns>
        public int SaveCfg()
        {
            try
            {
                
                // Returns 0 after writing, 2 if the dialog is cancelled, and 1 on any exception.
                SaveFileDialog saveDlg = new SaveFileDialog();
                saveDlg.Filter = "ValleLor Controller files(*.cfg)|*.cfg";
                saveDlg.FilterIndex = 1;
                saveDlg.AddExtension = true;
                saveDlg.RestoreDirectory = true;
                if (saveDlg.ShowDialog() == DialogResult.OK)
                {
                    string strXPPath = saveDlg.FileName.ToString();
                    // The check is case-sensitive, so a name ending in ".CFG" gets ".cfg" added,
                    // giving "name.CFG.cfg".
                    if(Path.GetExtension(strXPPath)!=".cfg")
                        strXPPath= strXPPath+".cfg";
                    //如果文件存在则先删除
                    if (File.Exists(strXPPath)) File.Delete(strXPPath);
                    StreamWriter XPFileWriter = new StreamWriter(strXPPath);
                    string dataContent = "";
                    // Reads the Flash space through env.model, which is assumed here to be this
                    // same model.
                    MemSpace memFlash = (MemSpace)env.model.Mems.memDic[env.model.FlashMemName];
                    if (memFlash != null)
                    {
                        // Every address from 0 to memLen - 1 that passes addrInCfgFileRange is
                        // written as "address,value;" plus CRLF, for example "12,300;". The value
                        // comes from MemProxy, which proxies Flash.
                        for (int i = 0; i < memFlash.memLen; i++)
                            if (addrInCfgFileRange(i))
                                dataContent = dataContent + i.ToString() + "," + MemProxy[i].ToString() + ";\r\n";
                    }
                    //写参数文件
                    XPFileWriter.Write(dataContent);
                    XPFileWriter.Close();
                    return 0;
                }
                   
                return 2;
            }
            catch (Exception)
            {
                return 1;
            }
        }

        /// <summary>
        /// 返回指定地址对应的参数是否需要存储在配置文件中
        /// </summary>
        /// <param name="addr">待判断的控制器内存地址</param>
        /// <returns>返回true表示需要保存，返回false表示无需保存</returns>
        public bool addrInCfgFileRange(int addr)
        {
            // True if the address is valid and writable in Flash, or valid and writable in
            // FlashEx, or equals FlashExAddr (900 by default) whatever its writability.
            if (((Mems.IsValid(FlashMemName, addr) && Mems.CanWrite(FlashMemName, addr))
                            || (Mems.IsValid(FlashExMemName, addr) && Mems.CanWrite(FlashExMemName, addr))
                            || addr == FlashExAddr))
                return true;
            else
                return false;
        }

        /// <summary>
        /// 从对应的配置文件中获取模块类型信息
        /// </summary>
        public ushort GetModuleTypeFromCfgFile(string filePath)
        {
            // Address 196 is read as the module type. A missing file, a missing entry or an empty
            // result gives 0xffff, the same value CurConnectedModuleType starts with.
            Dictionary<int, ushort> dicResult = GetAddrAndValuePairFromCfgFile(filePath);
            if (dicResult.ContainsKey(196))
                return dicResult[196];
            return 0xffff;
        }

        /// <summary>
        /// 从对应配置文件中获取地址与值对
        /// </summary>
        /// <param name="filePath">配置文件的路径</param>
        /// <returns>一个字典对象，如果获取失败返回的个数为0</returns>
        public Dictionary<int, ushort> GetAddrAndValuePairFromCfgFile(string filePath)
        {
            Dictionary<int, ushort> dicResult = new Dictionary<int, ushort>();
            string strXPPath = filePath;
            // A missing file gives an empty dictionary rather than an exception.
            if (File.Exists(strXPPath))
            {
                StreamReader XPFileReader = new StreamReader(strXPPath);
                string rawStr = XPFileReader.ReadToEnd();
                XPFileReader.Close();
                // Line breaks are dropped before splitting on ';'. For example, "12,300;\r\n13,5;"
                // becomes the pieces "12,300", "13,5" and an empty last piece.
                rawStr = rawStr.Replace("\r\n", "");
                string[] addrValueStrs = rawStr.Split(";".ToCharArray());
                foreach (string addrValueStr in addrValueStrs)
                {
                    string[] addrAndValue = addrValueStr.Split(",".ToCharArray());
                    // Pieces without exactly one comma, such as the empty last piece, are skipped.
                    if (addrAndValue != null && addrAndValue.Length == 2)
                    {
                        int intAddr = -1;
                        ushort us_value = 0;
                        // Non-numeric addresses and values outside 0 to 65535 are skipped;
                        // negative addresses are accepted here.
                        if (int.TryParse(addrAndValue[0], out intAddr) && ushort.TryParse(addrAndValue[1], out us_value))
                        {
                            // A repeated address makes Add throw. Nothing here catches it, so the
                            // exception reaches the caller.
                            dicResult.Add(intAddr, us_value);
                        }
                    }
                }
            }
            return dicResult;
        }

        /// <summary>
        /// 将配置文件中的内容读入到当前控制器的内存共享区域中
        /// </summary>
        /// <param name="filePath">配置文件</param>
        /// <returns>成功返回true，失败返回false</returns>
        public bool LoadCfgFromFile(string filePath, bool bBroadcast = true)
        {
            try
            {
                // An empty result, from a missing file or from no valid pairs, returns false. A
                // duplicate address throws and is caught below, also giving false.
                Dictionary<int, ushort> dicResult = GetAddrAndValuePairFromCfgFile(filePath);
                if (dicResult.Count > 0)
                {
                    //设置值
                    System.Collections.IEnumerator itr = dicResult.GetEnumerator();
                    while (itr.MoveNext())
                    {
                        KeyValuePair<int, ushort> item = (KeyValuePair<int, ushort>)itr.Current;
                        // Negative addresses and those outside the config range are ignored. The
                        // rest are written into the Flash image even if they are valid only in
                        // FlashEx.
                        if (item.Key >= 0 && addrInCfgFileRange(item.Key))
                        {
                            Mems.SetUshortValue(FlashMemName, item.Key, item.Value);
                        }
                    }
                    //广播显示变化的值
                    if (bBroadcast)
                        UIFuncs.SendFlashMemChangedMsg(0, 1023);
                }//配置文件的条数至少要多余0
                else
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 将上位机程序当前控制器的配置数据写到控制器中
        /// </summary>
        public void WriteCfg()
        {
            try
            {
                // Builds one function-56 command with a sub-frame per Flash write range. Each
                // range is inclusive, so 10..19 sends 10 words starting at 10.
                ModbusHostCmd writeCmd = MPTI.ConstructCmd(56, 0, 0, true);
                writeCmd.fucCode = 56;
                MemSpace memFlash = (MemSpace)env.model.Mems.memDic[env.model.FlashMemName];
                // A Flash space that is present but null stops here without sending anything.
                if (memFlash == null) return;
                //读参数配置的批数
                foreach (KeyValuePair<int, int> readRange in memFlash.lsWriteRange)
                {
                    ModbusHostCmd writeCmdFrame = MPTI.ConstructCmd(56, 0, 0, true);
                    writeCmdFrame.memAddr = (ushort)readRange.Key;
                    writeCmdFrame.rwCountOrCnt = (ushort)(readRange.Value - readRange.Key + 1);
                    writeCmdFrame.memCnt = Mems.GetUshortValues(FlashMemName, readRange.Key, writeCmdFrame.rwCountOrCnt);
                    writeCmd.lsSubCmd.Add(writeCmdFrame);
                }
                //如果FlashExInforeg数值不为0,表示还有扩展存储区，需要将其保存
                ulong flashExVal = 0;
                // The word at FlashExAddr is read to decide whether the FlashEx ranges are also
                // sent; a value of 0 means no extended area.
                if (Mems.GetAlignmentValue(FlashMemName, FlashExAddr, ref flashExVal) && flashExVal > 0)
                {

                    // FlashEx ranges are added only when the word at FlashExAddr is non-zero. The
                    // values still come from the Flash image at the same addresses.
                    MemSpace memFlashEx = (MemSpace)env.model.Mems.memDic[FlashExMemName];
                    if (memFlashEx != null)
                    {
                        //读参数配置的批数
                        foreach (KeyValuePair<int, int> readRange in memFlashEx.lsWriteRange)
                        {
                            ModbusHostCmd writeCmdFrame = MPTI.ConstructCmd(56, 0, 0, true);
                            writeCmdFrame.memAddr = (ushort)readRange.Key;
                            writeCmdFrame.rwCountOrCnt = (ushort)(readRange.Value - readRange.Key + 1);
                            writeCmdFrame.memCnt = Mems.GetUshortValues(FlashMemName, readRange.Key, writeCmdFrame.rwCountOrCnt);
                            writeCmd.lsSubCmd.Add(writeCmdFrame);
                        }
                    }
                }
                // Posted as MsgActiveSingle, so ProcessEachMsg resets the function code to 0x72
                // before sending and broadcasts a MsgActiveSingleReadBack with the result.
                // Exceptions here are swallowed, and nothing is posted then.
                CMsg cmd = new CMsg();
                cmd.MsgType = EMsgType.MsgActiveSingle;
                cmd.MsgContent = writeCmd;
                ExeInstruction(cmd);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Queues a read of every Flash read range. Nothing here stores the reply in Mems; it is
        /// only broadcast.
        /// </summary>
        public virtual void ReadCfg()
        {
            try
            {
                // The outer code 54 is replaced with 0x71 when ProcessEachMsg handles the
                // WriteAliceCmd message posted below.
                ModbusHostCmd readCmd = MPTI.ConstructCmd(0, 0, 0, true);
                readCmd.fucCode = 54;
                MemSpace memFlash = (MemSpace)env.model.Mems.memDic[env.model.FlashMemName];
                if (memFlash == null) return;
                //读参数配置的批数
                foreach (KeyValuePair<int, int> readRange in memFlash.lsReadRange)
                {
                    ModbusHostCmd readCmdFrame = MPTI.ConstructCmd(0, 0, 0, true);
                    readCmdFrame.fucCode = 3;
                    // Each range is read 50 addresses higher, the same offset the calibration read
                    // uses. For example, range 0..99 reads 100 words starting at 50.
                    readCmdFrame.memAddr = (ushort)(readRange.Key+50);
                    readCmdFrame.rwCountOrCnt = (ushort)(readRange.Value - readRange.Key + 1);
                    readCmd.lsSubCmd.Add(readCmdFrame);
                }
                // As WriteAliceCmd, this disables the switch buttons while sending and enables
                // them again afterwards. The reply then comes back in the Para of a
                // WriteAliceCmdReadBack notice.
                CMsg cmd = new CMsg();
                cmd.MsgType = EMsgType.WriteAliceCmd;
                cmd.MsgContent = readCmd;
                ExeInstruction(cmd);
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
    }
}
