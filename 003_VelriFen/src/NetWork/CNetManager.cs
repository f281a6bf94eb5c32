/*
 * Runs a TCP server as a workflow thread and delivers protocol packets to connected sessions, one
 * at a time per session. Callers only post SendBag or CloseSession messages through
 * ExeInstruction. On its own thread, threadRouteInternal drains those messages into per-session
 * send queues in dccBagQueues. It then drives each queue's head packet through send, completion,
 * disconnect or timeout. tcpsvr events keep links current and are forwarded to msgBroadcastor,
 * while a client close is also posted back as Disconn so its queue is dropped on the loop thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Net;
using VelriFen.WorkFlow;
using System.Threading;
using VelriFen.Globals;
using VelriFen;

namespace VelriFen.NetWork
{
    public class CNetManager:CWorkFlow
    {
        public tcpsvr NetServer;

        /// <summary>
        /// Only queues the packet as a SendBag message, and the real send happens later on the loop
        /// thread. A packet whose SendTo is null is copied to every session connected when the loop
        /// handles it.
        /// </summary>
        public void SendToClient(ProtocalBag bag)
        {
            
            CMsg coMsg = new CMsg();
            coMsg.MsgType = EMsgType.SendBag;
            coMsg.MsgContent = bag;
            this.ExeInstruction(coMsg);
        }

        /// <summary>
        /// 发送到客户端
        /// </summary>
        /// <param name="bagType"></param>
        /// <param name="obj"></param>
        /// <param name="s"></param>
        public void SendToClient(byte bagType, object obj, session s, int syncId = -1)
        {
            SendToClient(bagType, obj, new List<session>() { s }, syncId);
        }

        /// <summary>
        /// The object is serialized once, and every per-session packet shares that same byte array,
        /// so Cnt must not be changed after this call. A null or empty list sends nothing, and null
        /// entries are skipped.
        /// </summary>
        public virtual void SendToClient(byte bagType, object obj, List<session> ss, int syncId = -1)
        {
            if (ss == null || ss.Count <= 0)
                return;
            //序列化对象到二进制
             byte[] cnt = SerializationUnit.SeriWtag(obj, true);
            //生成数据包对象
            foreach (session item in ss)
            {
                if (item == null)
                    continue;
                GeneralNetBag newBag = new GeneralNetBag();
                newBag.MsgType = bagType;
                newBag.Cnt = cnt;
                newBag.CntLen = newBag.Cnt.Length;
                newBag.SendTo = item;
                newBag.syncId = syncId;
                SendToClient(newBag);
            }
        }


         /// <summary>
        /// 返回连接
        /// </summary>
        public List<session> Sessions
        {
            // Returns a copy taken under the lock, so callers can iterate it while sessions
            // connect or disconnect.
            get
            {
                List<session> ss = new List<session>();
                lock (this.links)
                {
                    foreach (session item in links)
                        ss.Add(item);
                }
                return ss;
            }
        }
        /// <summary>
        /// 返回然后终连接
        /// </summary>
        /// <returns></returns>
        public IPEndPoint[] GetLinks()
        {
            // Endpoints come in connection order and reflect links only at the moment of the call.
            IPEndPoint[] ipArr = null;
            lock (this.links)
            {
                 ipArr = new IPEndPoint[this.links.Count];
                for (int i = 0; i < this.links.Count; i++)
                {
                    ipArr[i] = this.links[i].ipEnd;
                }
            }
            return ipArr;
        }
        /// <summary>
        /// 关闭连接
        /// </summary>
        /// <param name="ipendpoint"></param>
        public void CloseLink(IPEndPoint ipendpoint)
        {
            log.WriteLogWithCurTime("host close link");
            session ss = null;
            lock (links)
            {
                foreach (session item in links)
                {
                    // Sessions are matched by the string form of the endpoint, address and port
                    // together.
                    if (item.ipEnd.ToString() == ipendpoint.ToString())
                    {
                        ss = item;
                        break;
                    }
                }
            }
            if (ss != null)
            {
                // Closing is handed to the loop thread as a CloseSession message instead of
                // calling the server from the caller's thread.
                CMsg msg = new CMsg();
                msg.MsgType = EMsgType.CloseSession;
                msg.MsgContent = ss;
                this.ExeInstruction(msg);
            }
        }

        /// <summary>
        /// 获得连接Session
        /// </summary>
        /// <param name="linkIpPort"></param>
        /// <returns></returns>
        public session GetLinkSession(string linkIpPort)
        {
            session ss = null; 
            lock (links)
            {
                foreach (session item in links)
                {
                    // linkIpPort must be in the format IPEndPoint.ToString produces, and null is
                    // returned when no session matches.
                    if (item.ipEnd.ToString() == linkIpPort)
                    {
                        ss = item;
                        break;
                    }
                }
            }
            return ss;
        }


        /// <summary>
        /// Maps each session to its Queue&lt;ProtocalBag&gt; of pending outgoing packets. An entry
        /// is created on the first send and removed on disconnect, on send failure or by the
        /// periodic idle cleanup. It is read and changed only inside threadRouteInternal.
        /// </summary>
        protected Hashtable dccBagQueues = new Hashtable();

       
        /// <summary>
        /// Shared with the tcpsvr event handlers, and readers and the connect and close handlers
        /// lock the list itself.
        /// </summary>
        public List<session> links = new List<session>();
        /// <summary>
        /// Listening port and the second tcpsvr constructor argument, which are read when the loop
        /// thread creates the server, so they must be set before starting.
        /// </summary>
        public ushort DCCListeningPort = 8001;
        public int DCCLinkAmounts = 100;

        /// <summary>
        /// Frame splitter handed to tcpsvr. It defaults to BagResover, which is why
        /// DCCNetServer_recvdata_event can cast EventData to ProtocalBag.
        /// </summary>
        protected datagramresolver resolver = new BagResover();

        public datagramresolver Resolver
        {
            get { return resolver; }
            set { resolver = value; }
        }



        protected override void threadRouteInternal()
        {
            try
            {
                // Server setup runs on the workflow thread, and a failure here ends the thread
                // with only a log entry.
                NetServer = new tcpsvr(this.DCCListeningPort, this.DCCLinkAmounts);
                NetServer.BKeepAliveOnTcp = false;
                NetServer.recvdata_event += new netevent(DCCNetServer_recvdata_event);
                NetServer.clientclose += new netevent(DCCNetServer_clientclose);
                NetServer.clientconn += new netevent(DCCNetServer_clientconn);
                NetServer.resovlver = this.Resolver;
                // The keep-alive value actually applied is the bKeepAliveOnTcp field, which
                // defaults to true.
                NetServer.BKeepAliveOnTcp = bKeepAliveOnTcp;
                NetServer.log = this.log;
                NetServer.start();
                DateTime dt1=DateTime.Now,dt2=DateTime.Now;
                while (true)
                {
                    try
                    {
                    // Each pass sleeps 1 ms and handles at most 50 queued messages, so a burst of
                    // posts cannot hold off the delivery step below.
                    Thread.Sleep(1);
                    int itemAmounts = 50;
                    while (msgQueue.Count > 0 && itemAmounts > 0)
                    {
                        IMsg msg = msgQueue.Dequeue();
                        if (msg.MsgType == EMsgType.SendBag)
                        {
                            ProtocalBag bag = (ProtocalBag)msg.MsgContent;
                            Queue<ProtocalBag> ss = null;

                            // Broadcast: each session gets its own copy with SendTo set, so no
                            // queued packet is ever without a target.
                            if (bag.SendTo == null)
                            {
                                lock (links)
                                {
                                    for (int i = 0; i < links.Count; i++)
                                    {
                                        if (dccBagQueues.Contains(links[i]))
                                            ss = (Queue<ProtocalBag>)dccBagQueues[links[i]];
                                        else
                                        {
                                            ss = new Queue<ProtocalBag>();
                                            dccBagQueues[links[i]] = ss;
                                        }
                                        ProtocalBag newbag = bag.MakeACopy();
                                        newbag.SendTo = links[i];
                                        ss.Enqueue(newbag);
                                    }
                                }
                            }
                            else
                            {
                                if (dccBagQueues.Contains(bag.SendTo))
                                    ss = (Queue<ProtocalBag>)dccBagQueues[bag.SendTo];
                                else
                                {
                                    ss = new Queue<ProtocalBag>();
                                    dccBagQueues[bag.SendTo] = ss;
                                }
                                ss.Enqueue(bag);
                            }

                        }
                        else if (msg.MsgType == EMsgType.Disconn)
                        {
                            // Disconn comes from DCCNetServer_clientclose, and dropping the queue
                            // discards the session's waiting packets without calling their
                            // postSent.
                            if (dccBagQueues.Contains(msg.MsgContent))
                            {
                                Queue<ProtocalBag> ss = (Queue<ProtocalBag>)dccBagQueues[msg.MsgContent];
                                ss.Clear();
                                dccBagQueues.Remove(msg.MsgContent);
                                
                            }
                           
                        }
                        else if (msg.MsgType == EMsgType.CloseSession)
                        {
                            NetServer.closesession((session)msg.MsgContent);
                        }
                        itemAmounts--;
                    }
                    // timeArrive is true for one pass every three minutes. On that pass, a queue
                    // just emptied by a finished packet is scheduled for removal so idle sessions
                    // do not keep entries.
                    bool timeArrive = false;
                    TimeSpan ss1 = DateTime.Now - dt1;
                    if (ss1.TotalMinutes >= 3)
                    { 
                        dt1=DateTime.Now;
                        timeArrive=true;
                    }
                    List<session> errLk=new List<session>();
                    // Only the head packet of each queue is handled per pass. A session therefore
                    // has at most one packet in flight, and its packets go out in order.
                    foreach (object item in dccBagQueues.Keys)
                    {
                        Queue<ProtocalBag> ss = (Queue<ProtocalBag>)dccBagQueues[item];
                        if (ss.Count > 0)
                        {
                            ProtocalBag bag = ss.Peek();
                            // A delivered packet stays at the head until sentEventHandler marks it
                            // Finished, the socket drops, or its timeout expires.
                            if (bag.Delivered)
                            {
                                if (bag.Finished)
                                {
                                    ss.Dequeue();
                                    if (timeArrive && ss.Count <= 0)
                                    {
                                        errLk.Add(bag.SendTo);
                                    }
                                    // postSent receives the length reported by the send completion
                                    // on success, and 0 on every failure path below.
                                    if (bag.postSent != null)
                                    {
                                        bag.postSent(bag, bag.finishedLen);
                                    }
                                }
                                else
                                {
                                    // A closed socket fails the packet with 0 and schedules the
                                    // whole queue for removal.
                                    if (!bag.SendTo.clientsocket.Connected)
                                    {
                                        ss.Dequeue();
                                        if (bag.postSent != null)
                                            bag.postSent(bag, 0);
                                        errLk.Add(bag.SendTo);
                                        continue;
                                    }
                                    // A negative timeout waits without limit for completion or
                                    // disconnect.
                                    if (bag.timeout < 0)
                                        continue;
                                    TimeSpan sss = DateTime.Now - bag.deliverTime;
                                    // Example: with timeout 10 and deliverTime 12 s ago, 12 > 10,
                                    // so the packet fails with 0 and the next one can go out; the
                                    // queue is kept while the socket is still connected.
                                    if (sss.TotalSeconds > bag.timeout)
                                    {
                                        ss.Dequeue();
                                        if (bag.postSent != null)
                                            bag.postSent(bag, 0);

                                        if (!bag.SendTo.clientsocket.Connected)
                                        {
                                            errLk.Add(bag.SendTo);
                                        }
                                    }
                                }
                            }
                            else
                            { 
                                try
                                {
                                    // Delivered is set before send, so the packet is never sent
                                    // twice even if send throws; such a packet then leaves only by
                                    // disconnect or timeout.
                                    bag.Delivered = true;
                                    bag.deliverTime = DateTime.Now;
                                    NetServer.send(bag.SendTo, bag.GetBytes(), 0, sentEventHandler, bag);
                                }
                                catch (Exception ex)
                                { 
                                
                                }
                            }
                        }
                      
                    }
                    // Removal waits until enumeration ends, because changing a Hashtable while
                    // enumerating its keys throws.
                    foreach (session item in errLk)
                    {
                        Queue<ProtocalBag> ss = (Queue<ProtocalBag>)dccBagQueues[item];
                        ss.Clear();
                        dccBagQueues.Remove(item);

                    }
                    }
                    catch (Exception ex)
                    {
                        // The error is logged and the loop keeps running, so one bad message or
                        // packet does not stop delivery.
                        log.WriteLogWithCurTime("netman loop:" + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            { 
                log.WriteLogWithCurTime("netman thread:" + ex.Message);
            }
        }

        /// <summary>
        /// 当客户端连接到服务器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DCCNetServer_clientconn(object sender, neteventargs e)
        {
            lock (links)
            {
                // The session's SvrObj points at this manager before the session becomes visible
                // in links.
                e.client.SvrObj = this;
                links.Add(e.client);
            }
            // ConnectedToDCCServer carries the endpoint as content and the session itself as Para.
            if (msgBroadcastor != null)
            {
                CMsg msg = new CMsg();
                msg.MsgType = EMsgType.ConnectedToDCCServer;
                msg.MsgContent = e.client.ipEnd;
                msg.Para = e.client;
                msgBroadcastor.BroadcastMsg(msg);
            }
        }

        private void sentEventHandler(Object para)
        {
            // para is an object array, with index 0 holding the sent length as Int32 and index 1
            // holding the packet given to send. Only Finished and finishedLen are set here; the
            // loop thread sees them on its next pass and calls postSent.
            Object[] oo = (Object[])para;
            if (oo != null && oo[1] != null)
            {
                ProtocalBag bag = (ProtocalBag)oo[1];
                bag.Finished = true;
                bag.finishedLen = (Int32)oo[0];
            }
        }

        /// <summary>
        /// 当客户端关闭连接时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DCCNetServer_clientclose(object sender, neteventargs e)
        {
            //client socket 自动要删除
            try
            {
                log.WriteLogWithCurTime("netman close in");
                // Queue cleanup waits for the loop thread, while the session leaves links right
                // away, so broadcasts after this point no longer include it.
                CMsg msg = new CMsg();
                msg.MsgType = EMsgType.Disconn;
                msg.MsgContent = e.client;
                this.ExeInstruction(msg);
                log.WriteLogWithCurTime("netman EMsgType.Disconn");
                lock (links)
                {
                    links.Remove(e.client);
                }
                log.WriteLogWithCurTime("links.Remove clent");
                if (msgBroadcastor != null)
                {
                    CMsg clientdis = new CMsg();
                    clientdis.MsgType = EMsgType.DisConnectedToDCCServer;
                    clientdis.MsgContent = e.client.ipEnd;
                    clientdis.Para = e.client;
                    msgBroadcastor.BroadcastMsg(clientdis);
                    log.WriteLogWithCurTime("net close send EMsgType.DisConnectedToDCCServer;");
                }
            }
            catch (Exception ex)
            { 
               log.WriteLogWithCurTime("clientclose:"+ex.Message);
            }
        }

        /// <summary>
        /// 当从客户端收到数据包时传递到msgQqueue中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DCCNetServer_recvdata_event(object sender, neteventargs e)
        {

            ProtocalBag bag = (ProtocalBag)e.EventData;
            // FromWhere records which session sent the packet for whoever receives the broadcast.
            bag.FromWhere = e.client;
            
            if (msgBroadcastor != null)
            {
                CMsg msg = new CMsg();
                msg.MsgType = EMsgType.ProtocalBag;
                msg.MsgContent = bag;
                msgBroadcastor.BroadcastMsg(msg);
            }
        }

        /// <summary>
        /// 停止
        /// </summary>
        public override void Stop()
        {
            try
            {
                NetServer.stop();
                // links is copied first because DCCNetServer_clientclose removes each session from
                // it. Every session then gets the same Disconn and broadcast as a normal client
                // close.
                List<session> lkSession = new List<session>();
                foreach (session item in links)
                    lkSession.Add(item);
                foreach (session item in lkSession)
                {
                    DCCNetServer_clientclose(new object(), new neteventargs(item));
                }
            }
            catch (Exception ex)
            {
                log.WriteLogWithCurTime("DCCAnalyser_stop-"+ex.Message);
            }
            // base.Stop runs even when closing failed, since the catch only logs.
            base.Stop();
        }
        public bool bKeepAliveOnTcp = true;

        public AppCommonClassLibrary.AppCommonClass.CLogFileAutoPaging log = new AppCommonClassLibrary.AppCommonClass.CLogFileAutoPaging();

       /// <summary>
       /// When this is null, server events still update links but nothing is forwarded.
       /// </summary>
       public IMsgBroadCastor msgBroadcastor = null;

    }
}
