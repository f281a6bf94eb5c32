/*
 * Starts and runs the read poll for one switch. Work judges the serial mode and, when the shared
 * JudgeContinueResult instance already holds the same mode and switch ID, passes a command
 * straight to MsgHandlerBody with State 0; otherwise it gives that instance a message with State
 * JudgeContinueFlag through SetTasks and sends an InitTypeRequest write wrapped in a
 * HostCmd_PreReadInverse. MsgHandlerBody sends the message's command, then either switches into
 * the read loop or reports a conflict for a JudgeContinueFlag message, or passes the result to
 * ComCmdResult. ReadLooperEDG turns a reply of 12 or more words into a
 * SingleListRemoteMonitorResult and sends it back through CommManagerCallBack.
 * DockPanelReadLoopTrigger posts delegates through CommManagerCallBack when the dock panel changes
 * and to restart reading.
 */
using System;
using System.Collections.Generic;
using VelriFen.ControllerFrame;
using VelriFen.ModbusBase;
using System.Collections;
using VelriFen.Globals;
using CommManager.CusCls;
using VelriFen.WorkFlow;
using VelriFen.Web;
using System.Diagnostics;
using CommManager.Frms.Reporting;
using VelriFen.EntityCommonClass;
using WeifenLuo.WinFormsUI.Docking;

namespace CommManager.Controllers
{
    /// <summary>
    /// The base ParseReadAddrs returns null, ConsRemoteCmds does nothing and ComCmdResult is empty,
    /// so read addresses, commands and result handling come only from overrides such as
    /// ReadLooperEDG.
    /// </summary>
    public class ReadLooperBase : ControllerBase, IReadLooper, IWork1Para
    {
        public ReadLooperBase()
            : base()
        {
        }
        /// <summary>
        /// 完备读轮询器应使用的参数
        /// </summary>
        public virtual LinkModel LinkModel { get; set; }
        public virtual LinkModelOftenLogic LinkModelOftenLogic { get; set; }
        /// <summary>
        /// Its SetTimePara entry is passed to the ComCmd call in MsgHandlerBody and to
        /// GetHostCmdTryConditions in ReadLooperEDG.
        /// </summary>
        public virtual SimpleCfgFile AppCfg { get; set; }
        private void tRemoteMonitor_Tick(object sender, EventArgs e)
        { }

        /// <summary>
        /// 返回REAd的轮询地址,控制器集按不同的分段调用
        /// </summary>
        /// <param name="loopDic">子类型特定的数据</param>
        /// <returns></returns>
        protected virtual List<MemAddress> ParseReadAddrs(System.Collections.Hashtable loopDic)
        {
            return null;
        }
        /// <summary>
        /// 配置远程命令，配置其成功后的处理方法。可以在此处做通讯重试次数的配置
        /// </summary>
        /// <param name="loopDic">用作记录的Hash表</param>
        /// <param name="addrs">读地址数组</param>
        protected virtual void ConsRemoteCmds(System.Collections.Hashtable loopDic, List<MemAddress> addrs)
        {
            return;
        }
        /// <summary>
        /// 切换到远程调节器
        /// </summary>
        /// <param name="loopDic">后续读所用的参数</param>
        public virtual void Switch2ReadLoop(Hashtable loopDic)
        {
            // Registers the text for the JudgeContinueFlag state: 0 and 1 have fixed texts and any
            // other value gets the unclear text. Work registers the same mapping.
            this.SetMsgProcessEvent(JudgeContinueFlag, (state) =>
            {
                switch ((int)state)
                {
                    case 0:
                        return "正常进入";
                    case 1:
                        return "冲突排斥";
                    default:
                        return "状态不明确";
                }
            });
            // Addresses are parsed first because ConsRemoteCmds receives the list; with the base
            // ParseReadAddrs it receives null.
            List<MemAddress> addrs = this.ParseReadAddrs(loopDic);

            this.ConsRemoteCmds(loopDic, addrs);


            // The notice is sent only after both hooks have run.
            this.CommManagerCallBack("\n继电器切换为远程监测--[" + SwitchID() + "]", "开启监测,激励更新状态,轮询开始");
        }

        /// <summary>
        /// 消息处理主体
        /// 系统自带的是一个线性过程，所以目前是同步发送的；目前看不需要异步发送
        /// <para>状态机的起始状态应为HostCmd的结果</para>
        /// 轮询改造成了状态机
        /// </summary>
        /// <param name="msg"></param>
        public override void MsgHandlerBody(VelriFen.WorkFlow.CMsg msg)
        {
            ModbusHostCmd cmd = (ModbusHostCmd)msg.Context;
            // The try count and timeout are overwritten on every message, so values set when the
            // command was built do not apply here.
            cmd.TryTimes = 1;
            cmd.ResponseTimeout = 2000;
            EModbusCmdResult result = this.MPTI.ComCmd(cmd, ModbusSlaveCmd.AllPurposeDumpCmd, this.AppCfg.GetByKey("SetTimePara"));
            // retCmd is read from the command after ComCmd returns, not from its return value.
            ModbusSlaveCmd retCmd = cmd.RetCmd;
            Debug.Assert(cmd == msg.Context);

            // A message whose State equals JudgeContinueFlag returns here and never reaches
            // ComCmdResult; Work's direct path uses State 0, so it reaches ComCmdResult unless
            // JudgeContinueFlag is itself 0.
            if ((msg.State is int) && ((int)msg.State) == JudgeContinueFlag)
            {
                // Context holds the ModbusHostCmd, so the check result is taken from the shared
                // JudgeContinueResult instance.
                JudgeContinueResult jc = JudgeContinueResult.GetInstance();
                // Only a Success result starts the loop, with the LoopDic held by the shared
                // instance; any other result only sends the conflict notice.
                if (jc.JSResult == JudgeContinueState.Success)
                    Switch2ReadLoop(jc.LoopDic);
                else
                {
                    this.CommManagerCallBack("\n继电器切换为远程监测--[" + SwitchID() + "]", "冲突,不开启轮询");
                }
                return;
            }

            ComCmdResult(msg, cmd, result, retCmd);
        }

        /// <summary>
        /// 完成通讯一次后的回调
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="result"></param>
        /// <param name="retCmd"></param>
        protected virtual void ComCmdResult(CMsg msg, ModbusHostCmd cmd, EModbusCmdResult result, ModbusSlaveCmd retCmd)
        { }
        /// <summary>
        /// 正常轮询的工作函数
        /// 不直接继承IWork是因为当前可能把PreJud的处理从WorkBase中独立出来
        /// </summary>
        /// <param name="para"></param>
        public virtual void Work(object para)
        {
            int baudRate;
            VelriFen.NetWork.CommportsList myCommportsList = new VelriFen.NetWork.CommportsList();
            myCommportsList.Initialize();

            // The serial mode found here decides below whether the stored judgement can be reused.
            CommReinitMod mode = myCommportsList.JudgeSerialMod(out baudRate);
            this.SetMsgProcessEvent(JudgeContinueFlag, (state) =>
            {
                switch ((int)state)
                {
                    case 0:
                        return "正常进入";
                    case 1:
                        return "冲突排斥";
                    default:
                        return "状态不明确";
                }
            });
            ModbusHostCmd cmd = new HostCmd_PreReadInverse();
            // The direct path needs both the stored mode and the stored ID to match this switch.
            if (JudgeContinueResult.GetInstance().OperResult.OperationMod == mode
                && JudgeContinueResult.GetInstance().ID == SwitchID())
            {
                switch (mode)
                {
                    // ModRange_FirstIntervalMS gets an empty RetMap; ModRange_RTU_CRC16_Single and
                    // every other mode get RetMap2Lma.
                    case CommReinitMod.ModRange_FirstIntervalMS:
                        //现仍有meas_freq触发这个实现
                        cmd.RetMap = new Dictionary<string, string> { };
                        break;
                    case CommReinitMod.ModRange_RTU_CRC16_Single:
                    default:
                        //判定过直接放行，否则排队
                        cmd.RetMap = ((HostCmd_PreReadInverse)cmd).RetMap2Lma;
                        break;
                }
                // SwitchID must parse as a byte, 0 to 255; other text makes byte.Parse throw. The
                // same holds on the other path below.
                cmd.SlaveStationAddr = byte.Parse(SwitchID());
                cmd.SetValue("SwitchFacGet", SwitchObj);
                cmd.SetValue("loopDic", this.SwitchParaDic());
                // MsgHandlerBody is called directly on this thread with State 0, so the command is
                // sent at once and its result goes to ComCmdResult.
                MsgHandlerBody(new CMsg { Receiver = this, ReceiverMsgChannel = 1, Sender = this, SenderMsgChannel = 1, State=0, Context=cmd});
                
                return;
            }

            // On the judging path the RetMap comes from the shared instance.
            cmd.RetMap = JudgeContinueResult.GetInstance().RetMap;
            cmd.SlaveStationAddr = byte.Parse(SwitchID());
            cmd.SetValue("SwitchFacGet", SwitchObj);
            cmd.SetValue("loopDic", this.SwitchParaDic());

            CMsg msg = new CMsg
            {
                State = JudgeContinueFlag,
                Receiver = this,
                ReceiverMsgChannel = 1,
                Sender = this,
                SenderMsgChannel = 1,
                Context = cmd
            };
            // The message is handed to the shared instance through SetTasks before the write is
            // sent, and the same msg is also passed into GetWriteCmds.
            JudgeContinueResult.GetInstance().SetTasks(msg);
            {
                cmd = new HostCmd_PreReadInverse();
                Configs myConfigs = LinkModel.GetConfigs<InitTypeRequest>();
                InitTypeRequest entitys = new InitTypeRequest();
                // UnifilityHead fills the request entity using this looper before the write
                // command is built from it.
                this.LinkModel.LinkModelOftenLogic.UnifilityHead(entitys, this);

                cmd = (myConfigs.GetWriteCmds(0, msg, entitys))[0];
                // The inner write is marked false for isAutionOutJudJustice, while the wrapping
                // command built next is marked true.
                cmd.SetValue("isAutionOutJudJustice", false);
                cmd.RetMap = new Dictionary<string, string> { };
                cmd.SlaveStationAddr = byte.Parse(SwitchID());
                cmd.SetValue("SwitchFacGet", SwitchObj);
                cmd.SetValue("loopDic", this.SwitchParaDic());
            }
            // The write becomes the InverseState of a new HostCmd_PreReadInverse, and that wrapper
            // is what ComCmd sends.
            cmd = new HostCmd_PreReadInverse { InverseState = cmd };
            cmd.SetValue("isAutionOutJudJustice", true);
            // Sent with no callback argument, unlike the call in MsgHandlerBody.
            this.MPTI.ComCmd(cmd);
            
        }

    }

    /// <summary>
    /// 发电机标配控制器
    /// </summary>
    public class ReadLooperEDG : ReadLooperBase
    {
        /// <summary>
        /// 完成通讯一次后的回调,只是提供一个发电机标配使用的超简使用监测画面
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="cmd"></param>
        /// <param name="result"></param>
        /// <param name="retCmd"></param>
        protected override void ComCmdResult(CMsg msg, ModbusHostCmd cmd, EModbusCmdResult result, ModbusSlaveCmd retCmd)
        {
            // The base call does nothing in ReadLooperBase.
            base.ComCmdResult(msg, cmd, result, retCmd);
            //从cmd中找到远端监控的起始地址,一般情况是0x1000
            MemAddress startAddr = cmd.RelMems.DeviceMemAddress();
            //从retCmd的结果中找到,设备的远端监测信息
            if (retCmd == null)
                return;
            // The reply's words are looked up by the prototype and start address of the command's
            // device address.
            List<ushort?> ph = retCmd.RelMems.ParaFromAddr(startAddr.Prototype, startAddr.Addr);
            // Fewer than 12 words means no result is reported.
            if (ph.Count < 12)
                return;
            // Missing words count as 0; words 0, 1, 2 and 11 are used, so a reply with ph[11] null
            // gives pS 0.
            UInt32 cM = (UInt32)(ph[0] ?? 0);
            UInt32 ccM = (UInt32)(ph[1] ?? 0);
            UInt16 cmdWord = (UInt16)(ph[2] ?? 0);
            UInt16 pS = (UInt16)(ph[11] ?? 0);
            SingleListRemoteMonitorResult r = new SingleListRemoteMonitorResult(cM, ccM, cmdWord, pS);
            // The result is wrapped as the Obj property of an anonymous object in a message built
            // from msg, then sent through CommManagerCallBack.
            VelriFen.WorkFlow.CMsg rebootMsg = this.FRCommonWarpCallBackMsg(msg,
                new
                {
                    Obj = r
                }
                );
            CommManagerCallBack(rebootMsg);
        }
        /// <summary>
        /// 控制器集按不同的分段调用
        /// 发电机标配监控的内存起始地址
        /// </summary>
        /// <param name="loopDic">子类型特定的数据</param>
        /// <returns></returns>
        protected override void ConsRemoteCmds(Hashtable loopDic, List<MemAddress> addrs)
        {
            List<ModbusHostCmd> cmds = new List<ModbusHostCmd>();

            int cmdsCount = 0;
            for (int i = 0; i < cmdsCount; i++)
            {
                // The as cast leaves RetMap null when the cRetMap entry is missing or is not a
                // string dictionary.
                HostCmd_PreReadInverse cmd = new HostCmd_PreReadInverse
                {
                    RetMap = loopDic[SubLoopInterfaceWarp.cRetMap] as Dictionary<string, string>
                };
                cmds.Add(cmd);
            }
            for (int i = 0; i < cmdsCount; i++)
            {
                int tryTimes;
                int tryInterval;
                int responseTimeout;
                // Each command gets the try count, retry interval and timeout that the transport
                // adapter gives for its index i and the SetTimePara setting.
                this.MPTI.TransRelAdapter.GetHostCmdTryConditions(cmds[i], this.AppCfg.GetByKey("SetTimePara"), i, out tryTimes, out tryInterval, out responseTimeout);
                cmds[i].TryTimes = tryTimes;
                cmds[i].RetryInterval = tryInterval;
                cmds[i].ResponseTimeout = responseTimeout;
            }
            // Stored under cHostCmds, replacing any list already there.
            loopDic[SubLoopInterfaceWarp.cHostCmds] = cmds;
        }

    }

    /// <summary>
    /// 监测轮询触发器用，包括根据终端提示的最后一条界面在主窗体被激活时，激发其在线对象的
    /// </summary>
    public class DockPanelReadLoopTrigger : ControllerBase, IRebootReadLoop
    {

        /// <summary>
        /// 读轮询器
        /// </summary>
        public virtual IReadLooper ReadLooper { get; set; }

        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            // The base registration runs before ConsHashtableAndTrigger, which is empty here.
            base.AddUIEle(ctrl, ctrlDic);
            ConsHashtableAndTrigger();
        }

        /// <summary>
        /// 构造控制器内部用Hashtable，和步进扳机
        /// </summary>
        protected virtual void ConsHashtableAndTrigger()
        {
        }

        /// <summary>
        /// 默认的可获得候选的闭值的，有排斥接口的可编辑界面集，是指
        /// <para>1)Hide()后应无论如何不能调Show，否则出现异常</para>
        /// <para>2)自设IsHideOnClose属性的可用双击关闭的窗体(DockContent).DockContent的对象无法通过自设IsHideOnClose属性来双击关闭</para>
        /// </summary>
        /// <param name="dockPanel"></param>
        /// <returns></returns>
        public static List<DockContent> GetActiveCnts(DockPanel dockPanel)
        {
            // Returns null, so callers must handle a null list.
            return null;
        }

        /// <summary>
        /// 线程中同步界面显示状态,在界面加载过程中找到当前应显示的界面
        /// <para>在中间的过程中把主体显示切换过来，会有界面效果，界面之间的事件等等需要手动断开过程中的刺激</para>
        /// <para>相反，保证可读-可写，在读-写切换过程中改从新扫描后的界面来处理。就是凸显listView，ListView仍会显示出来吗</para>
        /// </summary>
        protected virtual void DockCntVisibleSync()
        {
            // The delegate is empty, so each call only posts a no-op through CommManagerCallBack.
            Delegate_Invoke_Fun dele_visible = delegate()
            {

            };
            this.CommManagerCallBack(dele_visible);

        }


        /// <summary>
        /// All four dock panel events end in DockCntVisibleSync.
        /// </summary>
        private void dockPanel_ActiveDocumentChanged(object sender, EventArgs e)
        {
            DockCntVisibleSync();
        }

        private void dockPanel_ActiveContentChanged(object sender, EventArgs e)
        {
            DockCntVisibleSync();
        }

        private void dockPanel_ContentRemoved(object sender, DockContentEventArgs e)
        {
            DockCntVisibleSync();
        }

        private void dockPanel_ContentAdded(object sender, DockContentEventArgs e)
        {
            DockCntVisibleSync();
        }

        /// <summary>
        /// 重读触发器的地方
        /// <para>接口改造的时候，针对多通讯器+多设备，（此接口）需要传入引发重读的设备通讯信息</para>
        /// </summary>

        public void RebootReadLoop(object deviceInfo)
        {
            //反激励
            Delegate_Invoke_Fun dele_invoke = delegate()
            {
                //开启从轮询的轮询方式
                this.ReadLooper.FRCommonProcedureMethod("Read");
            };
            // The restart is posted through CommManagerCallBack rather than run directly; the
            // delegate calls ReadLooper.FRCommonProcedureMethod with "Read", so ReadLooper must be
            // set by the time it runs.
            this.CommManagerCallBack(dele_invoke);

        }

    }
}
