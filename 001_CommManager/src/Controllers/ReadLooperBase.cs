/*
 * Runs a periodic remote-read loop over a link model. Switch2ReadLoop takes a loop dictionary,
 * gathers the addresses to read through ParseReadAddrs, packs them into one parent command with
 * function code 0x36 through ConsRemoteCmds, picks the timer interval and per-loop options, then
 * fires one read at once and arms the timer. Each tick sends tabCmds either one command at a time
 * or as one ordered instruction handed to a post-processor. Replies come back through
 * MsgHandlerBody as EMsgType.ComCmdResult messages, and ComCmdResult copies the returned registers
 * into the "MemRemote" array and sends change notices. The link model, its helper logic and the
 * config file are fetched lazily from the Spring context.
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
using CommManager.CusCls;

namespace CommManager.Controllers
{
    /// <summary>
    /// Switch2ReadLoop rewrites tabCmds, para3, postProcessor and curLoopDic, and each timer tick
    /// reads them, so a tick uses whatever the latest loop switch left in them.
    /// </summary>
    public class ReadLooperBase : ControllerBase, IReadLooper ,IWork1Para 
    {

        protected LinkModel linkModel = null;
        
        protected LinkModelOftenLogic linkModelOftenLogic = null;
        
        protected SimpleCfgFile appCfg = null;
        
        /// <summary>
        /// Extra argument sent with each separate read command. It comes from the loop dictionary's
        /// "CusPara" entry and is null when that entry is absent.
        /// </summary>
        protected object para3 = null;

        /// <summary>
        /// Read commands sent on each tick. ParseReadAddrs clears the list and ConsRemoteCmds
        /// appends to it, so that pair must run in that order on every loop switch, or commands
        /// from an earlier loop remain.
        /// </summary>
        protected List<ModbusHostCmd> tabCmds = new List<ModbusHostCmd>();

        /// <summary>
        /// This is a Windows Forms timer, so ticks are raised on the UI thread. Switch2ReadLoop
        /// replaces the 3000 ms set in the constructor.
        /// </summary>
        public Timer tRemoteMonitor = new Timer();
        
        protected IWork2Para postProcessor =null;
        /// <summary>
        /// Loop dictionary of the latest switch. It is handed to the post-processor as the
        /// message's Para.
        /// </summary>
        protected Hashtable curLoopDic = null;
        public ReadLooperBase()
        {
            tRemoteMonitor.Interval = 3000;
            tRemoteMonitor.Tick += new EventHandler(tRemoteMonitor_Tick);
        }
        public virtual LinkModel LinkModel
        {
            get
            {
                // Resolved from the Spring context under the key "LinkModel" and then cached.
                // While the context or the key is missing, the getter returns null and tries again
                // on the next call. A non-null value given to the setter is kept, and the context
                // is not consulted.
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
                // Same lazy lookup as LinkModel, under the key "LinkModelOftenLogic".
                if (linkModelOftenLogic == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("LinkModelOftenLogic"))
                    linkModelOftenLogic = (SpringIoc.Cxt["LinkModelOftenLogic"] as LinkModelOftenLogic);
                return linkModelOftenLogic;
            }
            set
            {
                linkModelOftenLogic = value;
            }
        }
        public virtual SimpleCfgFile AppCfg
        {
            get
            {
                // Same lazy lookup, under "AppCfg". Switch2ReadLoop reads the polling times from
                // it.
                if (appCfg == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("AppCfg"))
                    appCfg = (SpringIoc.Cxt["AppCfg"] as SimpleCfgFile);
                return appCfg;
            }
            set
            {
                appCfg = value;
            }
        }
       
       
        /// <summary>
        /// When a post-processor is set, all commands go out as one EMsgType.ComCmdsOrdinal instruction, and
        /// its Work method runs afterwards. Otherwise each command is sent by itself with para3.
        /// Exceptions are swallowed.
        /// </summary>
        void tRemoteMonitor_Tick(object sender, EventArgs e)
        {
            try
            {
                if (postProcessor != null)
                {
                    CMsg msg1 = new CMsg();
                    msg1.MsgType =EMsgType.ComCmdsOrdinal ;
                    msg1.MsgContent = tabCmds;
                    msg1.PostProcessor = new afterProcess(postProcessor.Work);
                    msg1.Para = curLoopDic;
                    LinkModel.ExeInstruction(msg1);
                }
                else
                {
                    foreach (ModbusHostCmd cmd in tabCmds)
                    {
                        LinkModel.SendComReadCmd(cmd, para3);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Builds the address list in three layers. The UI dictionary's "GlobalReadAddrs" is the
        /// base. The loop dictionary's own "GlobalReadAddrs" replaces that base entirely when the
        /// key exists. The loop's "ExAddrs" is then appended. Clearing tabCmds here is what starts
        /// a fresh command set for ConsRemoteCmds.
        /// </summary>
        protected virtual List<MemAddress> ParseReadAddrs(Hashtable loopDic)
        {
            tabCmds.Clear();
            List<MemAddress> ExAddrs = new List<MemAddress>();

            if (UICntDicRef.Dic.Contains("GlobalReadAddrs")
                && UICntDicRef.Dic["GlobalReadAddrs"] is List<object>)
            {
                ExAddrs = env.GeneralRefCon.UIElePsr.AddrsObjLs2Addrs(
                    UICntDicRef.Dic["GlobalReadAddrs"] as List<object>);

            }
            

            // A key that is present wins even when its value is not a List<object>. In that case
            // the base list is dropped and the result starts empty.
            if (loopDic.Contains("GlobalReadAddrs") )
            {
                if (loopDic["GlobalReadAddrs"] is List<object>)
                    ExAddrs = env.GeneralRefCon.UIElePsr.AddrsObjLs2Addrs(
                    loopDic["GlobalReadAddrs"] as List<object>);
                else
                    ExAddrs = new List<MemAddress>();
            }
            // A null list from either conversion is replaced by an empty one, so AddRange below
            // has a target.
            if (ExAddrs == null)
                ExAddrs = new List<MemAddress>();
            if (loopDic.Contains("ExAddrs"))
                ExAddrs.AddRange((loopDic["ExAddrs"] as List<MemAddress>));
            return ExAddrs;
        }
        /// <summary>
        /// Packs every address into a single parent command built with function code 0x36 and with
        /// address and count 0. Each address becomes a sub-command in lsSubCmd with its own address
        /// and length. A null or empty list adds nothing, so tabCmds stays empty and ticks send no
        /// read.
        /// </summary>
        protected virtual void ConsRemoteCmds(Hashtable loopDic,List<MemAddress> addrs)
        {
            if (addrs != null && addrs.Count > 0)
            {
                ModbusHostCmd mhc = LinkModel.MPTI.ConstructCmd(
                   0x36, 0, 0, true);
                tabCmds.Add(mhc);
                foreach (MemAddress addr in addrs)
                {
                    int len = addr.Len;
                    // Bit-aligned addresses ask for one unit. All other addresses ask for
                    // addr.Len.
                    if (addr.AddrType == MemAddress.AddressType.BitAlignment)
                    {
                        len = 1;
                    }
                    else if (addr.AddrType == MemAddress.AddressType.BitAlignment)
                    {
                        len = addr.Len / 16;
                    }

                    // Address and length are cast to ushort, which keeps only the low 16 bits of
                    // larger values.
                    mhc.lsSubCmd.Add(LinkModel.MPTI.ConstructCmd(0x36, (ushort)addr.Addr, (ushort)len, true));
                }
            }
        }
        /// <summary>
        /// Switches the loop to a new dictionary. "EmptyReadCmd" = "1" leaves no commands, and
        /// "OpenTimer" = "0" skips the first read and keeps the timer off. "SampIntervalTimes"
        /// multiplies the base interval, and "AbsoluteTime" gives an interval per channel.
        /// "CusPara" sets para3, and "PostProcessor" picks the sending mode. Any exception ends the
        /// method silently.
        /// </summary>
        public virtual void Switch2ReadLoop(Hashtable loopDic)
        {
            try
            {
                curLoopDic = loopDic;
                // The default is 60 s, used when the configured value is missing or not positive.
                int sendInterval = 60 * 1000;
                // DataChIndex 1 reads the COM key, 2 reads the USB key, and any other value reads
                // the DTU key.
                if (LinkModel.DataChIndex == 1)
                    int.TryParse(AppCfg.GetValue("COM监控轮询时间"), out sendInterval);
                else if (LinkModel.DataChIndex == 2)
                    int.TryParse(AppCfg.GetValue("USB监控轮询时间"), out sendInterval);
                else
                    int.TryParse(AppCfg.GetValue("DTU监控轮询时间"), out sendInterval);
                if (sendInterval <= 0)
                    sendInterval = 60 * 1000;
                
                List<MemAddress> readAddrs = ParseReadAddrs(loopDic);
                ConsRemoteCmds(loopDic,readAddrs);

                Hashtable ld = loopDic;
                if (null != ld && ld.Contains("EmptyReadCmd")
                    && ld["EmptyReadCmd"].ToString() == "1")
                {
                    tabCmds.Clear();
                }
                bool openTimer = true;
                if (null != ld && ld.Contains("OpenTimer")
                      && ld["OpenTimer"].ToString() == "0")
                {
                    openTimer = false;
                }
                tRemoteMonitor.Interval = sendInterval;
                // For example, a 60000 ms base with "SampIntervalTimes" = "3" gives 180000 ms. A
                // value that does not parse or is not positive leaves the base interval.
                if (null != ld && ld.Contains("SampIntervalTimes"))
                {
                    int intervalTimes = 1;
                    if (int.TryParse(ld["SampIntervalTimes"].ToString(), out intervalTimes) && intervalTimes > 0)
                        tRemoteMonitor.Interval = sendInterval * intervalTimes;
                }
                
                // This is checked after SampIntervalTimes, so a valid entry overrides it. With
                // "1000,2000,3000" and DataChIndex 2 the interval is 2000 ms. Fewer than three
                // values leave the interval as it was.
                if (null != ld && ld.Contains("AbsoluteTime"))
                {
                    List<ulong> times = CCommon.ConvertStrList2ULongList(
                        CCommon.StrSplitToList(ld["AbsoluteTime"].ToString(), ","));
                    if (null != times && times.Count >= 3)
                    {


                        if (LinkModel.DataChIndex == 1)
                            tRemoteMonitor.Interval = (int)times[0];
                        else if (LinkModel.DataChIndex == 2)
                            tRemoteMonitor.Interval = (int)times[1];
                        else
                            tRemoteMonitor.Interval = (int)times[2];
                    }
                }
                para3 = null;
                if (null != ld && ld.Contains("CusPara"))
                {
                    para3 = ld["CusPara"];
                }
                // A value that is not an IWork2Para counts as none, so ticks fall back to sending
                // each command separately.
                if (null != ld && ld.Contains("PostProcessor") 
                    && ld["PostProcessor"] is IWork2Para )
                {
                    postProcessor = ld["PostProcessor"] as IWork2Para;
                }
                else
                    postProcessor = null;
                LinkModel.ClearRestInstruction();
                // Reads once straight away so the first data does not wait a full interval. The
                // timer is enabled only after this call.
                if (openTimer)
                    tRemoteMonitor_Tick(null, null);

                tRemoteMonitor.Enabled = openTimer;

            }
            catch (Exception eee)
            {
            }
        }

        public override void MsgHandlerBody(CMsg msg)
        {
            switch (msg.MsgType)
            {
                case EMsgType.ComCmdResult:
                    {
                        // The hard casts throw unless Para holds a ModbusHostCmd and RetPara an
                        // EModbusCmdResult. Every other message type goes to the base handler.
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
        /// Only function code 0x36 with an OK result is handled. The reply's values are written
        /// into "MemRemote" one child at a time. Then each controller named in the comma-separated
        /// msg.Para3 gets a synchronous change notice for addresses 0 through 65535. When Para3 is
        /// null, a single change message is sent instead.
        /// </summary>
        protected virtual void ComCmdResult(CMsg msg, ModbusHostCmd cmd, EModbusCmdResult result, ModbusSlaveCmd retCmd)
        {
          
            switch (cmd.fucCode)
            {
                case 0x36:
                    {

                        if (result == EModbusCmdResult.OK)
                        {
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

                                // ii is the running total of earlier children's counts and is
                                // passed as each child's position in the reply. For example,
                                // counts 2 and 3 give positions 0 and 2.
                                ii += child.rwCountOrCnt;
                            }

                            if(msg.Para3!=null)
                            {
                                List<string> controllerNames = CCommon.StrSplitToList(msg.Para3.ToString(), ",");
                                if (controllerNames == null || controllerNames.Count <= 0)
                                    return;
                                foreach (string name in controllerNames)
                                {

                                    // A name that is not registered in the Spring context is
                                    // passed as a null controller.
                                    SendMemChangeMsgSync2Controller(UIElePsr.ConsMmRange(ArrayName, 0, 65535),
                                          SpringIoc.Cxt.ContainsObject(name) ? SpringIoc.Cxt[name] as ControllerBase : null,
                                        null,
                                    msg.Para3
                                         );
                                }
                            }else
                            {
                                SendMemChangeMsg(UIElePsr.ConsMmRange(ArrayName, 0, 65535),
                                 null,
                               msg.Para3
                                );
                            }

                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// IWork1Para entry point. It does nothing here, and subclasses may override it.
        /// </summary>
        public virtual void Work(Object para)
        {

        }
        
    }
}
