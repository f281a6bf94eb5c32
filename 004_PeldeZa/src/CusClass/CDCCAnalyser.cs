/*
 * Runs a TCP server for DCC terminal links and moves protocol bags between those links and the
 * rest of the program. Callers on any thread describe outgoing work as CMsg instructions (send,
 * close, clear queue) through ExeInstruction. The routing thread takes those messages from
 * msgQueue and fans each bag out into a per-session queue. It then sends queued bags one at a time
 * and retires them once the send callback marks them finished, the link drops or their timeout
 * passes. Network events keep the shared links list current, and received bags are handed to a
 * dispatcher. The routing thread also closes links that never log on and links whose sockets are
 * no longer connected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using VelriFen.NetWork;
using VelriFen.Globals;
using System.Collections;
using System.Threading;
using VelriFen.WorkFlow;
using AppCommonClassLibrary;

namespace PeldeZa.CusClass
{
    public class CDCCAnalyser : PeldeZa.WorkFlow.CWorkFlowLocal
    {
        /// <summary>
        /// Created and started inside threadRouteInternal, so it is null until the routing thread
        /// has begun; CloseDCC, Stop and the send path all rely on it being set by then.
        /// </summary>
        public tcpsvr DCCNetServer;
        protected CDCCBagDispatcher bagDispatcher = new CDCCBagDispatcher();
        /// <summary>
        /// Maps each session to its List&lt;DCCProtocalBag&gt; of outgoing bags. In this class it
        /// is read and changed only on the routing thread, which is why it has no lock, unlike
        /// links.
        /// </summary>
        protected Hashtable dccBagQueues = new Hashtable();
        /// <summary>
        /// Connected sessions, added by the connect handler and removed by the close handler. Every
        /// access in this class is made under lock(links).
        /// </summary>
        public List<session> links = new List<session>();
        /// <summary>
        /// 发送到DCC
        /// </summary>
        /// <param name="bag"></param>
        public void SendToDCC(DCCProtocalBag bag)
        {
            // The bag is not queued here; the routing loop picks up dcSendDcc messages from
            // msgQueue. A null SendTo means the bag goes to every link, and a set SendTo means it
            // goes to that session only.
            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.dcSendDcc;
            msg.MsgContent = bag;
            ExeInstruction(msg);
        }
        /// <summary>
        /// 获取所有DCC终端链接
        /// </summary>
        public IPEndPoint[] GetDCCLinks()
        {
            // Copies the endpoints under the lock, so the returned array is a snapshot that later
            // connects or disconnects do not change.
            IPEndPoint[] ipends = null;
            lock(links)
            {
                ipends = new IPEndPoint[links.Count];
                for (int i = 0; i < links.Count; i++)
                {
                    ipends[i] = links[i].ipEnd;
                }
            }
            return ipends;
        }
        /// <summary>
        /// 关闭DCC终端链接
        /// </summary>
        /// <param name="ipendpoint"></param>
        public void CloseDCC(IPEndPoint ipendpoint)
        {
            // Sessions are matched by the text form of their endpoint, which is address and port.
            // A passed endpoint that is only equal in value still finds its session this way.
            session client = null;
            lock (links)
            {
                foreach (session item in links)
                {
                    if (item.ipEnd.ToString() == ipendpoint.ToString())
                    {
                        client = item;
                        break;
                    }
                }
            }
            // An endpoint with no live session is ignored. Otherwise the close is posted as
            // dcCloseDcc, so closesession runs on the routing thread and not on the caller's
            // thread.
            if(client!=null)
            {
                CMsg msg = new CMsg();
                msg.MsgType = EMsgType.dcCloseDcc;
                msg.MsgContent = client;
                ExeInstruction(msg);
            }
        }
        /// <summary>
        /// True keeps the default filter for status bags (MsgType 21), which uses the session's obj
        /// list of DTU IDs. Start sets it to false when the dlfDcc monitor type appears in
        /// NoCtrlByMonitorIDs, and the statusDTUIDs list is then used instead.
        /// </summary>
        protected bool bGetStatusCtrlByIDs = true;
        public override void Start()
        {
            try
            {
                List<byte> needSendToAllMonitorID = new List<byte>();
                string str = this.env.AppCfgFile.GetValue("NoCtrlByMonitorIDs");
                // The setting is a comma-separated list of byte IDs. Empty entries and entries
                // that do not parse as a byte are skipped, so "3,,abc,300" yields only 3.
                string[] ids = str.Split(",".ToArray());
                foreach(string idstr in ids)
                {
                    if (idstr != null && idstr != "")
                    {
                        byte singleid = 0;
                        if (byte.TryParse(idstr, out singleid))
                            needSendToAllMonitorID.Add(singleid);
                    }
                }
                if(needSendToAllMonitorID.Contains((byte)EMonitorType.dlfDcc))
                {
                    bGetStatusCtrlByIDs = false;
                }
            }
            catch(Exception cr)
            {
                env.WriteLogWithTime("CDCCAnalyser_Start:" + cr.Message);
            }
            base.Start();
        }
        /// <summary>
        /// 路由线程方法
        /// </summary>
        protected override void threadRouteInternal()
        {
            try
            {
                // A link that has not become valid within this many seconds after logon is closed
                // by the check further down the loop.
                int logonConcernTime = 60;
                // A failed TryParse sets the out value to 0, so the default written above is
                // restored. The same applies to the other settings read here.
                if (!int.TryParse(env.AppCfgFile.GetValue("dccLogonConcernTime"), out logonConcernTime)) logonConcernTime = 60;//登录超时
                // Parsed from dccEachCircleTimes but not used below; the number of messages per
                // pass is set by intDispatchInterv.
                int maxDispatchSpeed = 1;
                if (!int.TryParse(env.AppCfgFile.GetValue("dccEachCircleTimes"), out maxDispatchSpeed)) maxDispatchSpeed = 1;//每次调度的量
                // The dispatcher is started before the server, so bags that arrive right after the
                // listener opens already have somewhere to go.
                bagDispatcher.Start();
                ///开启DCC监听,并设置监听属性
                DCCNetServer = new tcpsvr(env.trans.serverCfger.DCCListeningPort, env.trans.serverCfger.DCCLinkAmounts);
                DCCNetServer.recvdata_event += new netevent(DCCNetServer_recvdata_event);
                DCCNetServer.clientclose += new netevent(DCCNetServer_clientclose);
                DCCNetServer.clientconn += new netevent(DCCNetServer_clientconn);
                DCCBagResover datagramResolver = new DCCBagResover();
                ///设置解析器
                DCCNetServer.resovlver = datagramResolver;
                bool bKeepAlive = true;
                if (!bool.TryParse(env.AppCfgFile.GetValue("DCCKeepAliveHeartbeat"), out bKeepAlive)) bKeepAlive = true;
                uint keepAliveAfterHowManyMilliseconds = 5000;
                if (!uint.TryParse(env.AppCfgFile.GetValue("AfterHowlongToDetect"), out keepAliveAfterHowManyMilliseconds)) keepAliveAfterHowManyMilliseconds = 5000;
                uint keepAliveTestInterval = 5000;
                if (!uint.TryParse(env.AppCfgFile.GetValue("DetectionInterval"), out keepAliveTestInterval)) keepAliveTestInterval = 5000;
                // -1 is the value written when the DCCEachSendMaxLen setting is missing or does
                // not parse.
                int eachSendMaxLen = -1;
                if (!int.TryParse(env.AppCfgFile.GetValue("DCCEachSendMaxLen"), out eachSendMaxLen)) eachSendMaxLen = -1;
                DCCNetServer.BKeepAliveOnTcp = bKeepAlive;
                DCCNetServer.AfterHowlongToDetect = keepAliveAfterHowManyMilliseconds;
                DCCNetServer.DetectionInterval = keepAliveTestInterval;
                DCCNetServer.EachSendMaxLen = eachSendMaxLen;
                DCCNetServer.start();
                // dtBegin times the three-minute window that lets emptied queues be dropped.
                // checkInvalidLinkBegin times the 60-second logon-timeout sweep.
                DateTime dtBegin = DateTime.Now;
                DateTime checkInvalidLinkBegin = DateTime.Now;
                List<DCCProtocalBag> bagQueue = null;
                while (true)
                {
                    // Each pass of the loop runs four stages in order: drain messages, send queued
                    // bags, sweep logon timeouts, and close disconnected sockets.
                    Thread.Sleep(1);
                    ///分发等待发送的数据报
                    try
                    {
                        // At most 200 messages are handled per pass, so a burst of messages cannot
                        // hold off the sending stage. What is left waits for the next pass.
                        int intDispatchInterv = 200;
                        while (msgQueue.Count > 0 && intDispatchInterv > 0)
                        {
                            IMsg msg = msgQueue.Dequeue();
                            if (msg.MsgType == EMsgType.dcSendDcc)
                            {
                                DCCProtocalBag bag = (DCCProtocalBag)msg.MsgContent;
                                bagQueue = null;
                                // Broadcast path. Each link gets its own copy, because SendTo,
                                // Delivered and Finished are tracked per bag and one shared object
                                // could not record a separate delivery to each session.
                                if (bag.SendTo == null)///TELLAZODataALL_Main转发的是系统所有消息，分发到各个客户端
                                {
                                    lock (links)
                                    {
                                        for (int i = 0; i < links.Count; i++)
                                        {
                                            // A session's queue is created the first time a bag is
                                            // routed to it, and the sending stage removes it again
                                            // once it is no longer needed.
                                            if (dccBagQueues.Contains(links[i]))
                                                bagQueue = (List<DCCProtocalBag>)dccBagQueues[links[i]];
                                            else
                                            {
                                                bagQueue = new List<DCCProtocalBag>();
                                                dccBagQueues[links[i]] = bagQueue;
                                            }
                                            DCCProtocalBag temp = bag.MakeACopy();///使用副本，不用原始包体
                                            // Status bags (MsgType 21) reach only those links
                                            // whose session object lists the bag's DTUID. Every
                                            // other broadcast type goes to all links. A link with
                                            // no DCCSessionObj receives no status bags.
                                            if (bag.MsgType == 21)
                                            {
                                                DCCSessionObj dccss = (DCCSessionObj)links[i].AppObj;
                                                if (bGetStatusCtrlByIDs)
                                                {
                                                    if (dccss != null && ((List<string>)dccss.obj).Contains(temp.DTUID))
                                                    {
                                                        temp.SendTo = links[i];////发送状态消息，需要到控制上，以便于其它监控软件了解DTU是否发生变化
                                                        bagQueue.Add(temp);////转发的是某个DTU的状态
                                                    }
                                                }
                                                else
                                                {
                                                    if (dccss != null && dccss.statusDTUIDs.Contains(temp.DTUID))
                                                    {
                                                        temp.SendTo = links[i];////发送状态消息，需要到控制上，以便于其它监控软件了解DTU是否发生变化
                                                        bagQueue.Add(temp);////转发的是某个DTU的状态
                                                    }

                                                }
                                            }
                                            else
                                            {
                                                temp.SendTo = links[i];
                                                bagQueue.Add(temp);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Directed path. The original bag is queued as it is, with no
                                    // copy, since only one session will send it.
                                    if (dccBagQueues.Contains(bag.SendTo))
                                        bagQueue = (List<DCCProtocalBag>)dccBagQueues[bag.SendTo];
                                    else
                                    {
                                        bagQueue = new List<DCCProtocalBag>();
                                        dccBagQueues[bag.SendTo] = bagQueue;
                                    }
                                    bagQueue.Add(bag);
                                }
                            }
                            else if (msg.MsgType == EMsgType.dcClearDccBagQueue)
                            {
                                // Posted by the close handler. Dropping the queue here, on the
                                // routing thread, keeps every change to dccBagQueues on one
                                // thread.
                                if (dccBagQueues.Contains(msg.MsgContent))
                                {
                                    ///Socket被关闭，需要清除掉所有待发送队列，并其此客户端移除
                                    bagQueue = (List<DCCProtocalBag>)dccBagQueues[msg.MsgContent];
                                    bagQueue.Clear();
                                    dccBagQueues.Remove(msg.MsgContent);
                                }
                            }
                            else if (msg.MsgType == EMsgType.dcCloseDcc)
                            {
                                // Closing the session should in turn raise clientclose, which
                                // posts dcClearDccBagQueue to drop this session's queue.
                                DCCNetServer.closesession((session)msg.MsgContent);
                            }
                            intDispatchInterv--;
                        }
                    }
                    catch (Exception ex)
                    {
                        env.logFile.WriteLogWithCurTime("dccThreadInternal_MsgQueue_Analysing:" + ex.Message);
                    }
                    ///发送数据包
                    try
                    {
                        bool bCheckInvaidSession = false;
                        TimeSpan checkInvaidSession = DateTime.Now - dtBegin;
                        // Set once every three minutes. Only in such a pass can a session whose
                        // queue has just emptied be removed from dccBagQueues; in other passes its
                        // empty queue is kept.
                        if (checkInvaidSession.TotalMinutes >= 3)
                        {
                            dtBegin = DateTime.Now;
                            bCheckInvaidSession = true;
                        }
                        List<session> removeList = new List<session>();
                        foreach (session currClient in dccBagQueues.Keys)
                        {
                            bagQueue = (List<DCCProtocalBag>)dccBagQueues[currClient];
                            if (bagQueue.Count > 0)
                            {
                                DCCProtocalBag[] bagQueueBuf = new DCCProtocalBag[bagQueue.Count];
                                // The send loop walks a copy so that bags can be removed from the
                                // live list during the walk without breaking the enumeration.
                                bagQueue.CopyTo(bagQueueBuf);
                                ///尝试在队列中发送
                                foreach (DCCProtocalBag bag in bagQueueBuf)
                                {
                                    DCCProtocalBag item = bag;
                                    // A bag moves through three states: not yet delivered,
                                    // delivered and waiting for the send callback, and finished.
                                    // Finished is set by sentEventHandler on the thread that
                                    // reports the completed send.
                                    if (item.Delivered)//发送中
                                    {
                                        if (item.Finished)///完全发送，移除
                                        {
                                            bagQueue.Remove(item);
                                            if (bCheckInvaidSession && bagQueue.Count <= 0)
                                            {
                                                removeList.Add(item.SendTo);
                                            }
                                            // postSent is called with the byte count the callback
                                            // reported. The failure paths below call it with 0
                                            // instead.
                                            if (item.postSent != null)
                                            {
                                                item.postSent(item, item.finishedLen);
                                            }
                                        }
                                        else
                                        {
                                            // If the socket has dropped while the send is pending,
                                            // the bag is discarded and the session is marked for
                                            // removal at once, without waiting for the
                                            // three-minute window.
                                            if (!item.SendTo.clientsocket.Connected)///如果终端连接断开，则不等待，丢弃本包
                                            {
                                                bagQueue.Remove(item);
                                                if (item.postSent != null)
                                                    item.postSent(item, 0);
                                                removeList.Add(item.SendTo);
                                            }
                                            else
                                            {
                                                TimeSpan tsSentEscapeTime = DateTime.Now - item.deliverTime;
                                                // A negative timeout leaves the bag pending with no
                                                // limit, for as long as the socket stays connected.
                                                if (item.timeout < 0)////不做超时处理。可能会造成客户端，在1分钟内没有控制请求时，自动断开，并重新连接的情况。
                                                {

                                                }
                                                else if (tsSentEscapeTime.TotalSeconds > item.timeout)///如果等待超时，则丢弃
                                                {
                                                    bagQueue.Remove(item);
                                                    if (item.postSent != null)
                                                        item.postSent(item, 0);
                                                    if (!item.SendTo.clientsocket.Connected)
                                                    {
                                                        removeList.Add(item.SendTo);
                                                    }
                                                    else if (bCheckInvaidSession && bagQueue.Count <= 0)
                                                    {
                                                        removeList.Add(item.SendTo);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // The bag is marked delivered before the send. If the
                                            // socket is already closed, nothing is sent and the
                                            // bag sits as delivered but unfinished, so the next
                                            // pass finds the socket disconnected and drops it.
                                            item.Delivered = true;
                                            item.deliverTime = DateTime.Now;
                                            // The bag itself is passed as the send's state object.
                                            // sentEventHandler gets it back in slot 1 of its
                                            // parameter array.
                                            if (item.SendTo.clientsocket.Connected)
                                                DCCNetServer.send(item.SendTo, item.GetBytes(), 0, sentEventHandler, item);
                                        }
                                        catch (Exception)
                                        { }
                                    }
                                }
                            }
                        }
                        // Queues are cleared and removed only after the walk over
                        // dccBagQueues.Keys ends, because removing keys during that walk would
                        // break the enumeration.
                        foreach (session item in removeList)///移除相应的活动连接
                        {
                            bagQueue = (List<DCCProtocalBag>)dccBagQueues[item];
                            if (bagQueue != null)
                                bagQueue.Clear();
                            dccBagQueues.Remove(item);
                        }
                    }
                    catch (Exception ex)
                    {
                        env.logFile.WriteLogWithCurTime("dccThreadInternal_SendingData:" + ex.Message);
                    }
                    List<session> tempList = new List<session>();
                    ///如果TCP连接登录超时，则关闭连接
                    try
                    {
                        TimeSpan checkInvaidLink = DateTime.Now - checkInvalidLinkBegin;
                        // The sweep runs at most once a minute. With logonConcernTime at 60, a
                        // link that never becomes valid can therefore stay open for up to about
                        // two minutes before it is closed.
                        if (checkInvaidLink.TotalSeconds >= 60)
                        {
                            checkInvalidLinkBegin = DateTime.Now;
                            // The links are copied under the lock and closed outside it. The close
                            // handler also takes lock(links) and removes from the list, which must
                            // not happen while that list is being walked.
                            lock (links)
                                foreach (session item in links)
                                    tempList.Add(item);
                            foreach (session item in tempList)
                            {
                                if ((DateTime.Now - item.logonTime).TotalSeconds > logonConcernTime && !(item.bIsValid))
                                {
                                    env.trans.performanceDispather.WriteEventLog("closeDCCLinkLogonTimeout", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.ffffff"));
                                    DCCNetServer.closesession(item);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        env.logFile.WriteLogWithCurTime("dccThreadInternal_CloseLink:" + ex.Message);
                    }
                    tempList = new List<session>();
                    try
                    {
                        // Runs every pass. Any listed session whose socket reports disconnected is
                        // closed, which should raise the close handler and drop it from links.
                        lock (links)
                            foreach (session item in links)
                                if (!(item.clientsocket.Connected))
                                    tempList.Add(item);
                        foreach (session item in tempList)
                            DCCNetServer.closesession(item);
                    }
                    catch (Exception ex)
                    {
                        env.WriteLogWithTime("DCC invalid link clear:" + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                env.WriteLogWithTime("CDCCAnalyser_threadRouteInternal:" + ex.Message);
            }
        }
        /// <summary>
        /// Runs on the server's event thread. The session is added to links, where broadcasts and
        /// the logon sweep can find it, and conAnalyser is told the endpoint is online.
        /// </summary>
        void DCCNetServer_clientconn(object sender, neteventargs e)
        {
            try
            {
                lock (links)
                    links.Add(e.client);
                env.trans.conAnalyser.DCCOnline(e.client.ipEnd);
            }
            catch (Exception ex)
            {
                env.WriteLogWithTime("DCCNetServer_clientconn:" + ex.Message);
            }
        }
        /// <summary>
        /// The send callback's parameter is an object array holding the byte count sent in slot 0
        /// and the bag passed to send in slot 1. Setting Finished here is what lets the routing
        /// loop retire the bag and call postSent.
        /// </summary>
        void sentEventHandler(object para)
        {
            try
            {
                object[] bagAndSendLen = (object[])para;
                if (bagAndSendLen != null && bagAndSendLen[1] != null)
                {
                    DCCProtocalBag bag = (DCCProtocalBag)bagAndSendLen[1];
                    bag.Finished = true;
                    bag.finishedLen = (int)bagAndSendLen[0];
                    try
                    {
                        // Logs the DTU ID, the message type in hex and the content bytes as
                        // space-separated two-digit hex. A logging failure is caught on its own so
                        // that Finished stays set.
                        env.WriteLogWithTime(bag.DTUID + ":" + string.Format("0x{0:x}", bag.MsgType) + ":dcSendDcc:" + (bag.Cnt != null && bag.Cnt.Length > 0 ? CCommon.StrListToStr(bag.Cnt.Select((ii) => ii.ToString("X2")).ToList(), " ", null) : ""));
                    }
                    catch (Exception cr)
                    {
                        env.WriteLogWithTime("dcSendDccErr:" + cr.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                env.WriteLogWithTime("DCCNetServer_sentEventHandler:" + ex.Message);

            }
        }
        /// <summary>
        /// 客户端连接关闭后消息指令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DCCNetServer_clientclose(object sender, neteventargs e)
        {
            try
            {
                // The order matters. The queue clear is posted first, then the session leaves
                // links so later broadcasts skip it, then the offline notice and map removal run.
                // Stop also calls this handler directly for every remaining link.
                env.WriteLogWithTime("DccNetServer_clientclose,closeType:" + e.client.typeofexit.ToString() + "," + e.client.ipEnd.ToString());
                CMsg msg = new CMsg();
                msg.MsgType = EMsgType.dcClearDccBagQueue;
                msg.MsgContent = e.client;
                ExeInstruction(msg);
                lock (links)
                    links.Remove(e.client);

                env.trans.conAnalyser.DCCOffline(e.client.ipEnd);
                env.trans.dccServices.dccMapManager.DelInte(ETransitionInterfaceType.DCC_ETI, e.client.ipEnd.ToString());
            }
            catch (Exception ex)
            {
                env.WriteLogWithTime("DCCNetServer_clientclose:" + ex.Message);
            }

        }
        /// <summary>
        /// 接收数据事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DCCNetServer_recvdata_event(object sender, neteventargs e)
        {
            try
            {
                // The switch only records performance events for known message types. For type 26,
                // the command type inside the bag picks between the write-config event (0x12) and
                // the read-config event (0x14).
                DCCProtocalBag bag = (DCCProtocalBag)e.EventData;
                switch (bag.MsgType)
                {
                    case 26:
                        DTUCommand dccCmd = new DTUCommand(bag);
                        if (dccCmd.cmdType == 0x12)
                        {
                            env.trans.performanceDispather.WriteEventLog("DCCWConfigBegin", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffffff"));
                        }
                        else if (dccCmd.cmdType == 0x14)
                        {
                            env.trans.performanceDispather.WriteEventLog("DCCRConfigBegin", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffffff"));
                        }
                        break;
                    case 48:
                        env.trans.performanceDispather.WriteEventLog("DCCLogonBegin", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffffff"));
                        break;
                    case 16:
                        env.trans.performanceDispather.WriteEventLog("DCCTransferDataBegin", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffffff"));
                        break;
                    case 22:
                        env.trans.performanceDispather.WriteEventLog("DCCGetStatusBegin", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffffff"));
                        break;
                }
                // FromWhere lets whatever handles the bag reply to the session it came from.
                bag.FromWhere = e.client;
                // Until a session is marked valid, only MsgType 48 (the type logged as the logon
                // start) is passed on; all other bags from it are dropped. The logon sweep closes
                // sessions that stay invalid too long.
                if (e.client.bIsValid || bag.MsgType == 48)
                {
                    bagDispatcher.DispatchProtocalBag(bag);
                }
            }
            catch (Exception ex)
            {
                env.WriteLogWithTime("DCCNetServer_recvdata_event:" + ex.Message);
            }
        }
        public override void Stop()
        {
            try
            {
                // The server and dispatcher are stopped first, then each remaining link goes
                // through the normal close handler, so conAnalyser and the map manager see every
                // DCC endpoint go offline.
                DCCNetServer.stop();
                bagDispatcher.Stop();
                // The handler removes sessions from this.links, so it is walked over a copy; this
                // local name hides the field.
                List<session> links = new List<session>();
                foreach (session link in this.links)
                {
                    session item = link;
                    links.Add(item);
                }
                foreach (session link in links)
                {
                    session item = link;
                    DCCNetServer_clientclose(new object(), new neteventargs(item));
                }
            }
            catch (Exception ex)
            {
                env.WriteLogWithTime("DCCAnalyser_stop-" + ex.Message);
            }
            base.Stop();
        }
        /// <summary>
        /// Online and offline both broadcast a full status bag for the DTU, since RefreshDTUStatus
        /// writes the online flag itself. The null target sends it to every link whose status
        /// filter lists this DTU.
        /// </summary>
        public void DTUOnline(DTUInfoForDC dtuInfo)
        {
            RefreshDTUStatus(dtuInfo, null);
        }
        public void DTUOffline(DTUInfoForDC dtuInfo)
        {
            RefreshDTUStatus(dtuInfo, null);
        }
        /// <summary>
        /// Broadcasts a type 25 bag with no content, carrying only the new DTU's ID and alias.
        /// </summary>
        public void DTUAdded(DTUInfoForDC dtuInfo)
        {
            DCCProtocalBag bag = new DCCProtocalBag();
            bag.MsgType = 25;
            bag.DTUID = dtuInfo.ID;
            bag.DTUAlias = dtuInfo.Alias;
            bag.CntLen = 0;
            bag.SendTo = null;
            SendToDCC(bag);

        }
        /// <summary>
        /// Broadcasts a type 30 bag with no content, carrying the DTU's current ID and alias.
        /// </summary>
        public void DTUUpdated(DTUInfoForDC dtuInfo)
        {
            DCCProtocalBag bag = new DCCProtocalBag();
            bag.MsgType = 30;
            bag.DTUID = dtuInfo.ID;///新DTUID
            bag.DTUAlias = dtuInfo.Alias;///别名
            bag.CntLen = 0;
            bag.SendTo = null;
            SendToDCC(bag);
        }
        /// <summary>
        /// Broadcasts a type 28 bag with no content, carrying the deleted DTU's ID.
        /// </summary>
        public void DTUDeleted(DTUInfoForDC dtuInfo)
        {
            DCCProtocalBag bag = new DCCProtocalBag();
            bag.MsgType = 28;
            bag.DTUID = dtuInfo.ID;
            bag.CntLen = 0;
            bag.SendTo = null;
            SendToDCC(bag);
        }
        /// <summary>
        /// Same type 28 bag, but it goes only to the given session. Passing null broadcasts it,
        /// like the other overload.
        /// </summary>
        public void DTUDeleted(string dtuID, session sendTo)
        {
            DCCProtocalBag bag = new DCCProtocalBag();
            bag.MsgType = 28;
            bag.DTUID = dtuID;
            bag.CntLen = 0;
            bag.SendTo = sendTo;
            SendToDCC(bag);
        }
        /// <summary>
        /// 刷新DTU状态
        /// </summary>
        /// <param name="dtuInfo"></param>
        /// <param name="sendTo">需要指定原连接</param>
        public void RefreshDTUStatus(DTUInfoForDC dtuInfo, session sendTo)
        {
            // Builds the status content in a fixed layout: 48 bytes of fixed fields, a 35-byte IO
            // text slot, 2 logon flag bytes, then the GPS text. With a 20-character GPS string,
            // CntLen is 48+20+35+2 = 105 and the GPS text starts at offset 85.
            DCCProtocalBag bag = new DCCProtocalBag();
            bag.MsgType = 21;
            if (dtuInfo != null)
                bag.CntLen = (ushort)(48 + dtuInfo.GPS.Length);
            else
                bag.CntLen = 48;
            bag.CntLen += 35;
            bag.CntLen += 2;
            bag.Cnt = new byte[bag.CntLen];
            bag.SendTo = sendTo;
            int idx = 0;
            // A null dtuInfo gives an 85-byte all-zero content with status byte 0 and no DTUID or
            // alias set.
            if (dtuInfo == null)
                bag.Cnt[idx] = 0x00;
            else if (dtuInfo.BIsOnline == true)
            {
                bag.DTUID = dtuInfo.ID;
                bag.Cnt[idx] = 0x01;
                idx++;
                // Online status 1 is followed by the IPv4 address as a 4-byte number. Offline
                // status 2 skips those 4 bytes and leaves them zero.
                Array.Copy(BitConverter.GetBytes(StrHelper.IPToNumber(dtuInfo.IpAddress.Address.ToString())), 0, bag.Cnt, idx, 4);
                idx += 4;
            }
            else
            {
                bag.DTUID = dtuInfo.ID;
                bag.Cnt[idx] = 0x02;
                idx++;
                idx += 4;
            }
            idx += 2;///保留
            if (dtuInfo != null)
            {
                bag.DTUAlias = dtuInfo.Alias;///别名
                // Logon time is written as whole seconds since 1970-01-01, cast to uint, and the
                // next byte is left zero. All numbers go through BitConverter, so they use the
                // platform's byte order.
                Array.Copy(BitConverter.GetBytes((uint)(dtuInfo.DtLatestLogonTime - new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds), 0, bag.Cnt, idx, 4);
                idx += 4;
                idx += 1;
                Array.Copy(BitConverter.GetBytes(dtuInfo.AllRcvedUserBytes), 0, bag.Cnt, idx, 4);
                idx += 4;
                Array.Copy(BitConverter.GetBytes(dtuInfo.AllSentUserBytes), 0, bag.Cnt, idx, 4);
                idx += 4;
                Array.Copy(BitConverter.GetBytes((uint)(dtuInfo.DtLatestLogoff - new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds), 0, bag.Cnt, idx, 4);
                idx += 4;
                Array.Copy(BitConverter.GetBytes(dtuInfo.AllSendToBytes), 0, bag.Cnt, idx, 4);
                idx += 4;
                Array.Copy(BitConverter.GetBytes(dtuInfo.AllRcvedFromBytes), 0, bag.Cnt, idx, 4);
                idx += 4;
                string dtuType = dtuInfo.DTUType;// DTUType类型
                // Truncating to 15 characters keeps the type text and its zero terminator inside
                // the 16-byte slot; with 20 characters, only the first 15 are written.
                if (dtuType.Length > 15)
                {
                    dtuType = dtuType.Substring(0, 15);
                }
                byte[] typeBytes = StrHelper.Str2AscArr(dtuType);
                Array.Copy(typeBytes, 0, bag.Cnt, idx, typeBytes.Length);
                bag.Cnt[idx + typeBytes.Length] = 0;
                idx += 16;
                // The IO text is the status and value of ports 0 to 3 as eight comma-separated
                // numbers, zero-terminated in the 35-byte slot. The variable dtuType is reused for
                // it.
                dtuType = string.Format("{0},{1},{2},{3},{4},{5},{6},{7}", dtuInfo.IO0PortStatus, (int)dtuInfo.IO0Value, dtuInfo.IO1PortStatus, (int)dtuInfo.IO1Value, dtuInfo.IO2PortStatus, (int)dtuInfo.IO2Value, dtuInfo.IO3PortStatus, (int)dtuInfo.IO3Value);
                typeBytes = StrHelper.Str2AscArr(dtuType);
                Array.Copy(typeBytes, 0, bag.Cnt, idx, typeBytes.Length);
                bag.Cnt[idx + typeBytes.Length] = 0;
                idx += 35;

                bag.Cnt[idx] = (byte)(dtuInfo.BHasLogon ? 1 : 0);
                idx++;
                bag.Cnt[idx] = (byte)(dtuInfo.BHasLogOff ? 1 : 0);
                idx++;
                // The GPS text fills the tail of the content. Its length was added to CntLen
                // above, so it ends exactly at the last byte.
                if (dtuInfo.GPS.Length > 0)
                    Array.Copy(StrHelper.Str2AscArr(dtuInfo.GPS), 0, bag.Cnt, idx, dtuInfo.GPS.Length);///GPS信息
            }
            // Like the other builders, this only posts the bag. Queuing and sending take place
            // later on the routing thread.
            SendToDCC(bag);
        }
    }
}
