/*
 * Runs a TCP server on one worker thread and sends outgoing protocol bags to connected clients,
 * one at a time per session. The network event handlers keep the shared links list under lock, tag
 * received bags with their session, and pass connect, disconnect and received-data messages to
 * msgBroadcastor. SendToClient, CloseLink and the close handler build messages of the types that
 * the worker loop later dequeues from msgQueue, and the per-session queue table is touched only
 * inside that loop. In each pass the loop drains up to 50 messages, then for every session either
 * sends the head bag or retires it once it is finished, disconnected or timed out.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using VelriFen.NetWork;
using VelriFen.WorkFlow;
using System.Net;
using PerformanceComponent.WorkFlow;
using AppCommonClassLibrary.AppCommonClass;

namespace PerformanceComponent.BagProClass
{
    //托管本地连接到服务器的网络通信
    public class CNetManager :CWorkFlowLocal
    {
        /// <summary>
        /// Created inside the worker loop, so it is null until threadRouteInternal has started;
        /// Stop calls stop on it.
        /// </summary>
        public tcpsvr NetServer;

        //-------------------------------------------------------
        //外部调用
        public void SendToClient(ProtocalBag bag)
        {
            // A bag whose SendTo is null is later copied once for each connected session;
            // otherwise it goes only into that session's queue.
            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.NetServerSendData;
            msg.MsgContent = bag;
            ExeInstruction(msg);
        }

        /// <summary>
        /// Returns a snapshot array of client endpoints taken under the links lock, so later
        /// connects or disconnects do not change it; with no clients it is empty, not null.
        /// </summary>
        public IPEndPoint [] GetLinks()
        {
            IPEndPoint [] links = null;
            lock (this.links)
            {
                links = new IPEndPoint[this.links.Count];
                for (int i = 0; i < this.links.Count; i++)
                {
                    links[i] = this.links[i].ipEnd;
                }
            }
            return links;
        }

        /// <summary>
        /// Matches on the endpoints' address:port text rather than by reference, so a separately
        /// built IPEndPoint with the same values still finds the session; if none matches, nothing
        /// happens.
        /// </summary>
        public void CloseLink(IPEndPoint ipendpoint)
        {
            session ss = null;

            lock (this.links)
            {
                foreach (session s in this.links)
                {
                    if (s.ipEnd.ToString()==ipendpoint.ToString())
                    {
                        ss = s;
                        break;
                    }
                }
            }
            // The close message is posted outside the lock, and closesession then runs on the
            // worker thread when the loop reaches it.
            if (ss != null)
            {
                CMsg msg = new CMsg();
                msg.MsgType = EMsgType.NetServerCloseLink;
                msg.MsgContent = ss;
                ExeInstruction(msg);
            }
        }

        /// <summary>
        /// Looks up a session by its endpoint text in address:port form and returns null if no
        /// connected session matches.
        /// </summary>
        public session GetLinkSession(string linkIpPort)
        {
            session ss = null;
            lock (this.links)
            {
                foreach (session s in this.links)
                {
                    if (s.ipEnd.ToString() == linkIpPort)
                    {
                        ss = s;
                        break;
                    }
                }
            }
            return ss;
        }
        //------------------------------------------------------------------
        protected Hashtable dccBagQueues = new Hashtable();
        /// <summary>
        /// Connected sessions, added and removed by the connect and close handlers on network
        /// threads; reads and changes here lock on the list itself.
        /// </summary>
        public List<session> links = new List<session>();

        /// <summary>
        /// Both values are passed to the tcpsvr constructor only when the worker thread starts, so
        /// changing them after start has no effect.
        /// </summary>
        public ushort DCCListeningPort = 8001;
        public int DCCLinkAmounts = 100;

        /// <summary>
        /// Receives exception text from the worker loop and Stop; the server and resolver write to
        /// env.logFile instead.
        /// </summary>
        public CLogFileAutoPaging log = new CLogFileAutoPaging();

        /// <summary>
        /// Upstream receiver for connect, disconnect and received-bag messages; when it is null
        /// those events are not passed on, and only the links list is updated.
        /// </summary>
        public IMsgBroadCastor msgBroadcastor = null;


        //重载线程方法
        protected override void threadRouteInternal()
        {
            try
            {
                // Handlers and resolver are attached before start so that no connection or data
                // event arrives unhandled; the data handler casts EventData to ProtocalBag, so the
                // resolver set here must produce that type.
                NetServer = new tcpsvr(DCCListeningPort, DCCLinkAmounts);
                NetServer.BKeepAliveOnTcp = false;
                NetServer.recvdata_event += new netevent(DCCNetServer_recvdata_event);
                NetServer.clientclose += new netevent(DCCNetServer_clientclose);
                NetServer.clientconn += new netevent(DCCNetServer_clientconn);
                BagResover resolver = new BagResover();
                NetServer.resovlver = resolver;
                NetServer.log = env.logFile;
                resolver.log = env.logFile;
                NetServer.BKeepAliveOnTcp = false;
                NetServer.start();
                DateTime curTickTime = DateTime.Now;             
                DateTime sendCountStartTick = DateTime.Now;
                while (true)
                {
                    // This per-pass try keeps the loop running after an exception; the outer catch
                    // covers failures while creating or starting the server.
                    try
                    {
                    //逐条摘除处理不超过50条
                    System.Threading.Thread.Sleep(1);
                    // Takes at most 50 messages per pass so that queued sends are still serviced
                    // during a burst; the rest wait for the next pass after the 1 ms sleep.
                    int msgCounter = 50;
                    while (msgQueue.Count > 0 && msgCounter > 0)
                    {
                        IMsg msg = msgQueue.Dequeue();
                        if (msg.MsgType == EMsgType.NetServerSendData)
                        {
                            ProtocalBag bag = (ProtocalBag)msg.MsgContent;
                            Queue<ProtocalBag> bagQueue = null;

                            //广播
                            if (bag.SendTo == null)
                            {
                                // Broadcast: each connected session gets its own copy with SendTo
                                // set, because delivery flags are kept per bag; with no
                                // connections the bag is dropped.
                                lock (this.links)
                                {
                                    for (int i = 0; i < this.links.Count; i++)
                                    {
                                        if (dccBagQueues.Contains(links[i]))
                                            bagQueue = (Queue<ProtocalBag>)dccBagQueues[links[i]];
                                        else
                                        {
                                            bagQueue = new Queue<ProtocalBag>();
                                            dccBagQueues[links[i]] = bagQueue;
                                        }

                                        ProtocalBag copyBag = bag.MakeACopy();
                                        copyBag.SendTo = links[i];
                                        bagQueue.Enqueue(copyBag);
                                    }
                                }

                            }
                            else //单播
                            {
                                // Unicast: the bag itself is queued under its target session, and
                                // the queue is created on first use.
                                if (dccBagQueues.Contains(bag.SendTo))
                                    bagQueue = (Queue<ProtocalBag>)dccBagQueues[bag.SendTo];
                                else
                                {
                                    bagQueue = new Queue<ProtocalBag>();
                                    dccBagQueues[bag.SendTo] = bagQueue;
                                }
                                bagQueue.Enqueue(bag);
                            }
                        }
                        else if (msg.MsgType == EMsgType.NetServerClientClose)
                        {
                            // Sent by the close handler so the session's pending bags are
                            // discarded on this thread; their postSent callbacks are not called.
                            if (dccBagQueues.Contains(msg.MsgContent))
                            {
                                Queue<ProtocalBag> bagQueue = (Queue<ProtocalBag>)dccBagQueues[msg.MsgContent];
                                bagQueue.Clear();
                                dccBagQueues.Remove(msg.MsgContent);
                            }
                        }
                        else if (msg.MsgType == EMsgType.NetServerCloseLink)
                        {
                            NetServer.closesession((session)msg.MsgContent);
                        }
                        msgCounter--;
                    }

                    // bCalBagCount becomes true on one pass roughly every 3 minutes; only on that
                    // pass is a queue emptied by a finished bag removed, so active sessions keep
                    // their queue between sends.
                    bool bCalBagCount = false;
                    TimeSpan ts = System.DateTime.Now - sendCountStartTick;
                    if (ts.TotalMinutes >= 3.0)
                    {
                        sendCountStartTick = System.DateTime.Now;
                        bCalBagCount = true;
                    }

                    // Keys are collected here and removed after the enumeration, because a
                    // Hashtable cannot be changed while its keys are being enumerated.
                    List<session> keyNeedDel = new List<session>();
                    System.Collections.IEnumerator msgQueues = dccBagQueues.Keys.GetEnumerator();
                    while (msgQueues.MoveNext())
                    {
                        // Only the head bag of each session is in flight: it is sent once, then
                        // left in place until it is finished, disconnected or timed out, and the
                        // next bag is sent on a later pass.
                        Queue<ProtocalBag> bagQueue = (Queue<ProtocalBag>)dccBagQueues[msgQueues.Current];
                        if (bagQueue.Count > 0)
                        {
                            ProtocalBag bag = bagQueue.Peek();
                            if (bag.Delivered)
                            {
                                // Finished and finishedLen are set by sentEventHandler from the
                                // send callback; here the bag is retired and postSent receives the
                                // sent byte count.
                                if (bag.Finished)
                                {
                                    bagQueue.Dequeue();
                                    if (bCalBagCount)
                                    {
                                        if (bagQueue.Count <= 0) //单个队列为0条时清除
                                        {
                                            keyNeedDel.Add(bag.SendTo);
                                        }
                                    }
                                    if (bag.postSent != null)
                                    {
                                        bag.postSent(bag, bag.finishedLen);
                                    }
                                }
                                else
                                {
                                    // The bag is not finished and the socket is gone: the bag is
                                    // reported with length 0, and after the scan the whole session
                                    // queue is dropped without callbacks for the remaining bags.
                                    if (!bag.SendTo.clientsocket.Connected)
                                    {
                                        bagQueue.Dequeue();
                                        if (bag.postSent != null)
                                            bag.postSent(bag, 0);

                                        keyNeedDel.Add(bag.SendTo);
                                    }
                                    else
                                    {
                                        // A negative timeout waits indefinitely. For example, with
                                        // timeout 5 and delivery 6 seconds ago, 6 > 5, so the bag
                                        // is dropped, reported with length 0, and the next bag
                                        // goes out on a later pass.
                                        TimeSpan ts1 = DateTime.Now - bag.deliverTime;
                                        if (bag.timeout < 0)
                                        {
                                            //不处理
                                        }
                                        else if (ts1.TotalSeconds > (double)bag.timeout)
                                        {
                                            bagQueue.Dequeue();
                                            if (bag.postSent != null)
                                                bag.postSent(bag, 0);

                                            if (!bag.SendTo.clientsocket.Connected)
                                            {
                                                keyNeedDel.Add(bag.SendTo);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                try
                                {
                                    // Delivered and deliverTime are set before send, so a send
                                    // that throws leaves the bag marked delivered, and only the
                                    // disconnect or timeout checks clear it later; the bag is
                                    // passed as the callback state.
                                    bag.Delivered = true;
                                    bag.deliverTime = DateTime.Now;
                                    this.NetServer.send(bag.SendTo, bag.GetBytes(), 0, new afterSend(sentEventHandler), bag);
                                }
                                catch (System.Exception ex)
                                {

                                }
                            }
                        }
                    }

                    // Dropping a queue also discards any bags still in it.
                    foreach (session s in keyNeedDel)
                    {
                        Queue<ProtocalBag> bagQueue = (Queue<ProtocalBag>)dccBagQueues[s];
                        bagQueue.Clear();
                        dccBagQueues.Remove(s);
                    }
                    }
                    catch (System.Exception ex)
                    {
                        log.WriteLogWithCurTime("DCCAnalyser_threadRoute-" + ex.Message);
                    }
                }
            }
            catch (System.Exception ex)
            {
                log.WriteLogWithCurTime("DCCAnalyser_threadRoute-" + ex.Message);
            }
        }

        /// <summary>
        /// Runs on a network event thread; the session is added under lock before the connect is
        /// announced with its endpoint.
        /// </summary>
        void DCCNetServer_clientconn(object sender, neteventargs e)
        {
            lock (this.links)
            {
                links.Add(e.client);
            }

            if (msgBroadcastor != null)
            {
                CMsg msg = new CMsg();
                msg.MsgType = EMsgType.NetServerClientConn;
                msg.MsgContent = e.client.ipEnd;
                msgBroadcastor.BroadcastMsg(msg);
            }
        }

        /// <summary>
        /// Expects an object array whose slot 0 holds the sent length as an int and whose slot 1
        /// holds the ProtocalBag. It only sets flags, and the worker loop retires the bag on its
        /// next pass.
        /// </summary>
        void sentEventHandler(object para)
        {
            object[] objs = ((object[])(para));
            if (objs != null)
            {
                if (objs[1] != null)
                {
                    ProtocalBag bag = (ProtocalBag)objs[1];
                    bag.Finished = true;
                    bag.finishedLen = (int)objs[0];
                }
            }
        }
        /// <summary>
        /// Posts the close message first so the worker loop discards the session's queue, then
        /// removes the session from links and announces the disconnect; any exception is swallowed.
        /// </summary>
        void DCCNetServer_clientclose(object sender, neteventargs e)
        {
            try
            {
                CMsg msgClose = new CMsg();
                msgClose.MsgType = EMsgType.NetServerClientClose;
                msgClose.MsgContent = e.client;
                ExeInstruction(msgClose);
                lock (this.links)
                {
                    links.Remove(e.client);
                }
                if (msgBroadcastor != null)
                {
                    CMsg msg = new CMsg();
                    msg.MsgType = EMsgType.NetServerClientDisconn;
                    msg.MsgContent = e.client.ipEnd;
                    msgBroadcastor.BroadcastMsg(msg);
                }
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// Tags the received bag with its session in FromWhere, then forwards it as
        /// PresentationMsg; CServerBagDispatcher queues such messages per FromWhere session.
        /// </summary>
        void DCCNetServer_recvdata_event(object sender, neteventargs e)
        {
            ProtocalBag bag = (ProtocalBag)e.EventData;
            bag.FromWhere = e.client;
            if (msgBroadcastor != null)
            {
                CMsg msg = new CMsg();
                msg.MsgType = EMsgType.PresentationMsg;
                msg.MsgContent = bag;
                msgBroadcastor.BroadcastMsg(msg);
            }
        }
 

        //override
        public override void Stop()
        {
            // Stops the server, then runs the close handler for each session from a copy of links,
            // because the handler removes sessions from links and changing a list while
            // enumerating it throws; base.Stop runs even if this part fails.
            try
            {
                NetServer.stop();
                //清除网络连接
                List<session> clients = new List<session>();
                foreach (session client in links)
                {
                    session s = client;
                    clients.Add(s);
                }
                foreach (session client in clients)
                {
                    session s = client;
                    DCCNetServer_clientclose(new object(), new neteventargs(s));
                }
            }
            catch (System.Exception ex)
            {
                log.WriteLogWithCurTime("DCCAnalyser_stop-"+ ex.Message);
            }
            base.Stop();
        }
    }
}
