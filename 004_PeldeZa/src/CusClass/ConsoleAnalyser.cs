/*
 * Connects the server's DTU and DCC services to a separate console process over an IPC channel.
 * Console requests arrive as raw bytes that AfterProcessMsgQueue pulls from the channel and queues
 * as AddCmd messages. ProcessEachMsg then deserializes them and ProcessConCmd dispatches them,
 * usually by rewriting the same ConCommand into its reply type. Every reply or notification goes
 * through SendCmd, which logs DTU online changes and queues a SendData message; ProcessEachMsg
 * serializes that message and pushes it back over the channel. All three paths share the ipcServer
 * proxy and fetch it again whenever it is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeldeZa.CusClass;
using PeldeZa.CusClass.Console;
using System.Net;
using System.Messaging;
using PeldeZa.CusClass.TransManager.DataStruct;
using PeldeZa.WorkFlow;
using System.Runtime.Serialization.Formatters.Binary;
using VelriFen.WorkFlow;
using PeldeZa.CusClass.TransManager.DCCTrans;
using VelriFen.Globals;
using System.Collections;

namespace PeldeZa.CusClass
{
    public class ConsoleAnalyser:GeneralProcessFlowLocal
    {
        IPCSender ipcClient = null;
        IPCSender ipcServer = null;
        /// <summary>
        /// Used only by the MSMQ receive handler; the IPC path uses SerializationUnit instead.
        /// </summary>
        private BinaryFormatter bFormatter = new BinaryFormatter();
        /// <summary>
        /// The last online flag reported for each DTU ID, so that SendCmd logs only changes of
        /// state.
        /// </summary>
        protected Dictionary<string, bool> dicPreOnlineState = new Dictionary<string, bool>();
        /// <summary>
        /// The session seen with each DTU's last online status. Every true entry in
        /// dicPreOnlineState has an entry here, because SendCmd stores the session whenever the DTU
        /// is reported online.
        /// </summary>
        protected Dictionary<string, object> dicPreOnlineLink = new Dictionary<string, object>();
        private object sendLock = new object();
        /// <summary>
        /// Maps a DTU ID to the int test ID returned by OpenCircleTest, so StopLinkTest can close a
        /// test knowing only the DTU ID.
        /// </summary>
        private Hashtable dtuToLinkTestID = new Hashtable();

        /// <summary>
        /// Fetches the channel proxy once at start, calls ClearFromB on it and sets bExistService.
        /// A failure is only logged, and the lookup is retried later in the message loop.
        /// </summary>
        protected override void InitialRoute()
        {
            try
            {
                ipcServer = (IPCSender)VelriFen.Globals.CCommon.GetIpcChannelClientObj(typeof(IPCSender), "ipc://frDCChannel/sever");
                if (ipcServer != null)
                {
                    ipcServer.ClearFromB();
                    ipcServer.bExistService = true;
                }
            }
            catch (Exception error)
            {
                env.WriteLogWithTime("ConsoleAnalyser_InitialRoute:" + error.Message);
            }
        }
        
        /// <summary>
        /// When false, SendData messages are dropped rather than sent to the console.
        /// </summary>
        protected bool bRunningConsole = true;
        
        /// <summary>
        /// MSMQ队列接收消息完毕后引发的操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void msgQueue_ReceiveCompleted(Object sender,
            ReceiveCompletedEventArgs e)
        {
            // BeginReceive is called again on both the success and the failure path, so a message
            // whose body is not a ConCommand is skipped and the queue keeps receiving.
            if (e.Message != null)
            {
                MessageQueue mqueue = (MessageQueue)sender;
                //接收来自客户端发送过来的消息
                try
                {
                    Message msgReceive = mqueue.EndReceive(e.AsyncResult);
                    ConCommand recvedData = (ConCommand)bFormatter.Deserialize(msgReceive.BodyStream);
                    ProcessConCmd(recvedData);
                    mqueue.BeginReceive();
                }
                catch (Exception)
                {
                    mqueue.BeginReceive();
                }
            }
        }

        /// <summary>
        /// Handles the two message types this class queues itself: AddCmd carries raw console bytes
        /// and SendData carries a ConCommand to send back. Errors are logged, and
        /// base.ProcessEachMsg runs in every case.
        /// </summary>
        protected override void ProcessEachMsg(VelriFen.WorkFlow.IMsg msg)
        {
            try
            {
                switch (msg.MsgType)
                {
                    case EMsgType.AddCmd:
                        ConCommand cmd = (ConCommand)(SerializationUnit.DeserializeObject((byte[])(msg.MsgContent)));
                        this.ProcessConCmd(cmd);
                        break;
                    case EMsgType.SendData:
                        if (ipcServer == null)
                        {
                            ipcServer = (IPCSender)CCommon.GetIpcChannelClientObj(typeof(IPCSender), "ipc://frDCChannel/sever");
                        }
                        // If bRunningConsole is false the reply is discarded, not kept for later.
                        if (ipcServer != null&&bRunningConsole)
                        {
                            byte[] buf = SerializationUnit.SerializeObject(msg.MsgContent);
                            ipcServer.SendBytes2B(buf);
                        }
                        break;
                    default: break;
                }
            }
            catch (System.Exception error)
            {
                env.WriteLogWithTime("ConsoleAnalyser_ProcessEachMsg:" + error.Message);
            }
            finally
            {
                base.ProcessEachMsg(msg);
            }
        }

        /// <summary>
        /// Only DTUStatus commands touch the online bookkeeping. Every command, whatever its type,
        /// is then queued as SendData. Exceptions are logged and swallowed, so a caller never sees
        /// a failed send; for example, a DTUStatus with a null dtuInfo is logged and nothing is
        /// sent.
        /// </summary>
        public void SendCmd(ConCommand cmd)
        {
            try
            {
                // Writes an online (上线) or offline (下线) line only when the state differs from the
                // stored one; a DTU seen for the first time always gets a line. Example: DTU 01 is
                // stored as online with session S1 and is now reported online with S2, so two
                // lines are written, 下线 then 上线, both ending in R.
                if (cmd.cmdType == EConCommand.DTUStatus)
                {
                    if (!this.dicPreOnlineState.ContainsKey(cmd.dtuInfo.ID))
                    {
                        env.WriteLogWithTime(" " + cmd.dtuInfo.ID + " " + (cmd.dtuInfo.BIsOnline ? "上线" : "下线") + " " + cmd.dtuInfo.Alias);
                    }
                    else
                    {
                        if (cmd.dtuInfo.BIsOnline)
                        {
                            // The sessions are compared as object, so by reference. Because of the
                            // &&, the stored session is read only when the stored state is true,
                            // and such an entry always exists.
                            if (this.dicPreOnlineState[cmd.dtuInfo.ID]&&cmd.dtuInfo.relateDTUSession!=this.dicPreOnlineLink[cmd.dtuInfo.ID])
                            {
                                env.WriteLogWithTime(" " + cmd.dtuInfo.ID + " 下线 " + cmd.dtuInfo.Alias+" R");
                                env.WriteLogWithTime(" " + cmd.dtuInfo.ID + " 上线 " + cmd.dtuInfo.Alias+" R");
                            }
                            else if (!this.dicPreOnlineState[cmd.dtuInfo.ID])
                            {
                                env.WriteLogWithTime(" " + cmd.dtuInfo.ID + " 上线 " + cmd.dtuInfo.Alias);
                            }
                        }
                        else if (this.dicPreOnlineState[cmd.dtuInfo.ID])
                        {
                            env.WriteLogWithTime(" " + cmd.dtuInfo.ID + " 下线 " + cmd.dtuInfo.Alias);
                        }
                    }
                    // The session is stored only while the DTU is online, so after it goes offline
                    // the last online session is kept for the reconnect comparison.
                    if(cmd.dtuInfo.BIsOnline)
                    {
                        if(!this.dicPreOnlineLink.ContainsKey(cmd.dtuInfo.ID))
                        this.dicPreOnlineLink.Add(cmd.dtuInfo.ID, cmd.dtuInfo.relateDTUSession);
                        else
                        this.dicPreOnlineLink[cmd.dtuInfo.ID]=cmd.dtuInfo.relateDTUSession;
                    }
                    // The state is updated only after logging, because the comparisons above need
                    // the previous value.
                    if (!this.dicPreOnlineState.ContainsKey(cmd.dtuInfo.ID))
                        this.dicPreOnlineState.Add(cmd.dtuInfo.ID, cmd.dtuInfo.BIsOnline);
                    else
                        this.dicPreOnlineState[cmd.dtuInfo.ID] = cmd.dtuInfo.BIsOnline;
                }
                // ProcessEachMsg's SendData case serializes MsgContent and sends it over the
                // channel.
                CMsg sendCmd = new CMsg();
                sendCmd.MsgType = EMsgType.SendData;
                sendCmd.MsgContent = cmd;
                this.ExeInstruction(sendCmd);
            }
            catch (System.Exception error)
            {
                env.WriteLogWithTime("ConsoleAnalyser_SendCmd:" + error.Message);
            }
        }


        /// <summary>
        /// After each pass over the queue, drains every byte block waiting from the console. Each
        /// block becomes an AddCmd message, so deserialization and dispatch happen later in
        /// ProcessEachMsg, not here. An exception ends the drain for this pass, and
        /// base.AfterProcessMsgQueue still runs.
        /// </summary>
        protected override void AfterProcessMsgQueue()
        {
            try
            {
                if (ipcServer == null)
                    ipcServer = (IPCSender)CCommon.GetIpcChannelClientObj(typeof(IPCSender), "ipc://frDCChannel/sever");
                if (ipcServer != null)
                {
                    byte[] buf = ipcServer.GetBytesFromB();
                    while (buf != null)
                    {
                        CMsg execmd = new CMsg();
                        execmd.MsgType = EMsgType.AddCmd;
                        execmd.MsgContent = buf;
                        this.ExeInstruction(execmd);
                        buf = ipcServer.GetBytesFromB();
                    }
                }
            }
            catch (System.Exception error)
            {
                env.WriteLogWithTime("ConsoleAnalyser_AfterProcessMsgQueue:" + error.Message);
            }
            finally
            {
                base.AfterProcessMsgQueue();
            }
        }

        /// <summary>
        /// Dispatches on cmdType. Most requests are answered by setting a result on the same
        /// object, switching cmdType to the reply type and sending it back. OrderDTUOffline,
        /// StopLinkTest, UserData, UnLinkDCC, StartNetServices, StopNetServices and
        /// UpdateServerOption send no reply; DTUCmd and StartLinkTest answer later through
        /// callbacks. Unknown types are ignored, and so are DTU requests whose DTU GetDTUInfo does
        /// not return, except GetDTUStatus.
        /// </summary>
        public void ProcessConCmd(ConCommand cmd)
        {

            if (cmd.cmdType == EConCommand.AddDTU)
            {
                cmd.addResult = env.trans.dtuInfoMan.AddDTU2List(cmd.dtuInfo);
                cmd.cmdType = EConCommand.DTUAdded;
                this.SendCmd(cmd);
            }
            else if(cmd.cmdType==EConCommand.UpdateDTU)
            {
                cmd.updateReslult=env.trans.dtuInfoMan.UpdateDTUInList(cmd.dtuInfo);
                cmd.cmdType=EConCommand.DTUUpdated;
                this.SendCmd(cmd);
            }
            else if (cmd.cmdType == EConCommand.DelDTU)
            {
                cmd.delResult = env.trans.dtuInfoMan.DelDTUFromList(cmd.dtuInfo.ID);
                cmd.cmdType = EConCommand.DTUDeleted;
                this.SendCmd(cmd);
            }
            else if(cmd.cmdType==EConCommand.OrderDTUOffline)
            {
                DTUInfoForDC dtu = env.trans.GetDTUInfo(cmd.dtuID);
                if(dtu!=null)
                {
                    // 发送指令
                    String strCmd="LINEOFF";
                    // LINEOFF is queued as command type 18 with the other arguments as given. No
                    // callback is passed, so the console gets no result.
                    env.trans.dtuServices.dtuGeneralTrans.AddCmd(dtu, 18, strCmd, 0, 60, 1, null, null);
                }
            }
            else if (cmd.cmdType == EConCommand.AddDTUMap)
            {
                MappingEntry entry = cmd.mapInfo;
                cmd.mapResult = env.trans.dtuMappingMan.AddMapping(entry);
                cmd.cmdType = EConCommand.DTUMapAddResult;
                cmd.mapInfo = entry;
                this.SendCmd(cmd);
            }
            else if (cmd.cmdType == EConCommand.GetMappingList)
            {
                // Each mapping is sent as its own AddDTUMap command, the same type the console
                // uses to add one. An empty list sends nothing, and no end marker follows.
                List<MappingEntry> entrys = env.trans.dtuMappingMan.GetMappings();
                foreach (MappingEntry entry in entrys)
                {
                    MappingEntry mapInfo = entry;
                    ConCommand newcmd = new ConCommand();
                    newcmd.cmdType = EConCommand.AddDTUMap;
                    newcmd.mapInfo = mapInfo;
                    this.SendCmd(newcmd);
                }
            }
            else if (cmd.cmdType == EConCommand.DelDTUMap)
            {
                MappingEntry entry = cmd.mapInfo;
                // DelMapping takes the entry by ref, and whatever it leaves there is what goes
                // back in mapInfo.
                cmd.delMapResult = env.trans.dtuMappingMan.DelMapping(ref entry);
                cmd.cmdType = EConCommand.DTUMapDelResult;
                cmd.mapInfo = entry;
                this.SendCmd(cmd);
            }
            else if(cmd.cmdType==EConCommand.StartLinkTest)
            {
                DTUInfoForDC dtu=env.trans.GetDTUInfo(cmd.dtuID);
                if(dtu!=null)
                {
                    // A second start for the same DTU replaces the stored ID. The callback
                    // receives the DTU as its first argument and the result array as its second.
                    dtuToLinkTestID[cmd.dtuID] = env.trans.dtuServices.dtuLinkCircleTest.OpenCircleTest(dtu, cmd.linkTestdataLen, cmd.linkTestTimeout, new afterProcess(this.linkTestResultProcessor));
                }
            }
            else if(cmd.cmdType==EConCommand.StopLinkTest)
            {
                // A stop for a DTU with no stored test is ignored.
                if(dtuToLinkTestID.Contains(cmd.dtuID))
                {
                    env.trans.dtuServices.dtuLinkCircleTest.CloseCircleTest((int)dtuToLinkTestID[cmd.dtuID]);
                    dtuToLinkTestID.Remove(cmd.dtuID);
                }
            }
            else if(cmd.cmdType==EConCommand.DTUCmd)
            {
                DTUInfoForDC dtu=env.trans.GetDTUInfo(cmd.dtuCmd.dtuID);
                if(dtu!=null)
                {
                    // cmd.dtuCmd is passed as the callback argument and comes back as para in
                    // dtuCmdPostProcessor, which fills in its result.
                    env.trans.dtuServices.dtuGeneralTrans.AddCmd(dtu, cmd.dtuCmd.cmdType, cmd.dtuCmd.cmdStr, cmd.dtuCmd.responseBagAmount, cmd.dtuCmd.responseTimeout, cmd.dtuCmd.tryTimes, new afterProcess(this.dtuCmdPostProcessor), cmd.dtuCmd);
                }
            }
            else if(cmd.cmdType==EConCommand.UserData)
            {
                DTUInfoForDC dtu = env.trans.GetDTUInfo(cmd.dtuID);
                // User data goes only to an online DTU, through its current session, as message
                // type 23. CntLen is the byte count cast to ushort.
                if (dtu != null&&dtu.BIsOnline)
                {
                    DTUProtocalBag bag = new DTUProtocalBag();
                    bag.SendTo = dtu.relateDTUSession;
                    bag.CntLen = (ushort)cmd.userData.Length;
                    bag.Cnt = cmd.userData;
                    bag.MsgType = 23;
                    env.trans.dtuServices.dtuAnalyser.SendToDTU(bag);
                }
            }
            else if(cmd.cmdType==EConCommand.GetDTUStatus)
            {
                // "-1" asks for all DTUs. Every entry is collected and then copied under its own
                // lock, and the whole loop, sends included, runs while DTUList is locked.
                if (cmd.dtuID != null && cmd.dtuID == "-1")
                {
                    // 获取全部
                    List<DTUInfoForDC> dtus = new List<DTUInfoForDC>();
                    lock (env.trans.DTUList)
                    {
                        foreach (string id in env.trans.DTUList.Keys)
                        {
                            dtus.Add((DTUInfoForDC)env.trans.DTUList[id]);
                        }
                        for (int i = 0; i < dtus.Count; i++)
                        {
                            DTUInfoForDC dtu = null;
                            lock (dtus[i])
                            {
                                // It is the copy, not the live entry, that is queued for sending.
                                dtu = dtus[i].MakeACopy();
                            }
                            if (dtu != null)
                            {
                                ConCommand dcmd = new ConCommand();
                                dcmd.bDTUExist = true;
                                dcmd.dtuInfo = dtu;
                                dcmd.cmdType = EConCommand.DTUStatus;
                                this.SendCmd(dcmd);
                            }
                        }
                    }
                }
                else
                {
                    // A single lookup is answered even when the DTU is missing, with bDTUExist set
                    // to false. A found DTU is attached as the live object, not a copy.
                    DTUInfoForDC dtu = env.trans.GetDTUInfo(cmd.dtuID);
                    if (dtu == null)
                    {
                        cmd.bDTUExist = false;
                    }
                    else
                    {
                        cmd.bDTUExist = true;
                        cmd.dtuInfo = dtu;
                    }
                    cmd.cmdType = EConCommand.DTUStatus;
                    this.SendCmd(cmd);
                }
            }
            else if(cmd.cmdType==EConCommand.Testing)
            {
                // Testing is echoed back unchanged.
                this.SendCmd(cmd);
            }
            else if(cmd.cmdType== EConCommand.UnLinkDCC)
            {
                env.trans.dccServices.dccAnalyser.CloseDCC(cmd.ipEndPoint);
            }
            else if(cmd.cmdType==EConCommand.GetDCCList)
            {
                IPEndPoint[] endpoints = env.trans.dccServices.dccAnalyser.GetDCCLinks();
                // Each listed link is sent as DCCOnline with ExByte1 set to 1, which the DCCOnline
                // notification below does not set. Nothing is sent when there are no links.
                if(endpoints!=null&&endpoints.Length>0)
                {
                    for(int i=0;i<endpoints.Length;i++)
                    {
                        ConCommand newcmd = new ConCommand();
                        newcmd.cmdType = EConCommand.DCCOnline;
                        newcmd.ipEndPoint = endpoints[i];
                        newcmd.ExByte1 = 1;
                        this.SendCmd(newcmd);
                    }
                }
            }
            else if(cmd.cmdType==EConCommand.GetNetServicesStatus)
            {
                cmd.cmdType = EConCommand.NetServicesStatus;
                cmd.bNetServicesRunning = env.trans.bNetServicesStarted;
                this.SendCmd(cmd);
            }
            else if(cmd.cmdType==EConCommand.StartNetServices)
            {
                env.trans.StartNetServices();
            }
            else if(cmd.cmdType==EConCommand.StopNetServices)
            {
                env.trans.StopNetServices();
            }
            else if(cmd.cmdType==EConCommand.GetServerOption)
            {
                // The running config object itself is attached to the reply.
                cmd.serverOption = env.trans.serverCfger;
                this.SendCmd(cmd);
            }
            else if(cmd.cmdType==EConCommand.UpdateServerOption)
            {
                // The values are copied into the running config and written to XML; no reply is
                // sent.
                cmd.serverOption.CopyTo(env.trans.serverCfger);
                env.trans.serverCfger.SaveXml();
            }
            
        }

        /// <summary>
        /// Callback for AddCmd. retPara is an object array whose first item is the EDTUCmdResult.
        /// The reply string at index 1 is read only for Returned, so after a Timeout or LinkBreak
        /// cmdRetStr keeps its previous value. The filled DTUCommand is then sent as DTUCmdResult.
        /// </summary>
        private void dtuCmdPostProcessor(Object para, Object retPara)
        {
            DTUCommand cmd = (DTUCommand)para;
            Object[] ret = (Object[])retPara;
            cmd.cmdResult = (EDTUCmdResult)ret[0];
            if (cmd.cmdResult == EDTUCmdResult.Returned)
                cmd.cmdRetStr = ret[1].ToString();
            ConCommand newcmd = new ConCommand();
            newcmd.cmdType = EConCommand.DTUCmdResult;
            newcmd.dtuCmd = cmd;
            this.SendCmd(newcmd);
        }


        /// <summary>
        /// retPara holds the result, data length, time spent and timeout, in that order. The
        /// unboxing casts need a ushort at index 1 and ints at indexes 2 and 3.
        /// </summary>
        private void linkTestResultProcessor(Object para, Object retPara)
        {
            DTUInfoForDC dtu = (DTUInfoForDC)para;
            Object[] ret = (Object[])retPara;
            ConCommand cmd = new ConCommand();
            cmd.cmdType = EConCommand.LinkTestResult;
            cmd.dtuID = dtu.ID;

            cmd.linkTestResult = (EDTULinkCircleTestResult)ret[0];
            cmd.linkTestdataLen= (ushort)ret[1];
            cmd.linkTestSpenttime= (int)ret[2];
            cmd.linkTestTimeout= (int)ret[3];
            this.SendCmd(cmd);
        }

        /// <summary>
        /// Tells the console that a DTU was added on the server side. It is sent as AddDTU, whereas
        /// DTUAdded is the reply type ProcessConCmd uses. A null record is ignored.
        /// </summary>
        public void DTUAdded(DTUInfoForDC dtuInfo)
        {
            if(dtuInfo!=null)
            {
                ConCommand cmd = new ConCommand();
                cmd.cmdType = EConCommand.AddDTU;
                cmd.dtuInfo = dtuInfo;
                this.SendCmd(cmd);
            }
        }
        
        /// <summary>
        /// Sent as UpdateDTU, not DTUUpdated; a null record is ignored.
        /// </summary>
        public void DTUUpdated(DTUInfoForDC dtuInfo)
        {
            if(dtuInfo!=null)
            {
                ConCommand cmd = new ConCommand();
                cmd.cmdType = EConCommand.UpdateDTU;
                cmd.dtuInfo = dtuInfo;
                this.SendCmd(cmd);
            }
        }

        /// <summary>
        /// Sent as DelDTU, not DTUDeleted; a null record is ignored.
        /// </summary>
        public void DTUDeleted(DTUInfoForDC dtuInfo)
        {
            if(dtuInfo!=null)
            {
                ConCommand cmd = new ConCommand();
                cmd.cmdType = EConCommand.DelDTU;
                cmd.dtuInfo = dtuInfo;
                this.SendCmd(cmd);
            }
        }

        /// <summary>
        /// Status pushes go through SendCmd as DTUStatus, so they update the online bookkeeping and
        /// log any change. The live object is sent, not a copy.
        /// </summary>
        public void RefreshDTUStatus(DTUInfoForDC dtuInfo)
        {
            ConCommand cmd = new ConCommand();
            cmd.cmdType = EConCommand.DTUStatus;
            cmd.dtuInfo = dtuInfo;
            cmd.bDTUExist = true;
            this.SendCmd(cmd);
        }

        /// <summary>
        /// Online, offline, user byte and interval changes all send the same full status.
        /// </summary>
        public void DTUOnline(DTUInfoForDC dtuInfo)
        {
            this.RefreshDTUStatus(dtuInfo);
        }
        public void DTUOffline(DTUInfoForDC dtuInfo)
        {
            this.RefreshDTUStatus(dtuInfo);
        }
        public void DTURefresUserBytes(DTUInfoForDC dtuInfo)
        {
            this.RefreshDTUStatus(dtuInfo);
        }
        public void DTURefresDTUInterval(DTUInfoForDC dtuInfo)
        {
            this.RefreshDTUStatus(dtuInfo);
        }

        /// <summary>
        /// Tells the console about a DCC link change; the endpoint is passed on without a null
        /// check.
        /// </summary>
        public void DCCOnline(IPEndPoint endPoint)
        {
            ConCommand cmd = new ConCommand();
            cmd.cmdType = EConCommand.DCCOnline;
            cmd.ipEndPoint = endPoint;
            this.SendCmd(cmd);
        }

        public void DCCOffline(IPEndPoint endPoint)
        {
            ConCommand cmd = new ConCommand();
            cmd.cmdType = EConCommand.DCCOffline;
            cmd.ipEndPoint = endPoint;
            this.SendCmd(cmd);
        }

        public void WriteServerLog(string log)
        {
        }
        
        public void WriteServerLog(DateTime time,string log)
        {
        }
    }
}
