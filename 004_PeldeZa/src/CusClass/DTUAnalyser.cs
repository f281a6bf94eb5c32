using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using VelriFen.NetWork;
using VelriFen.WorkFlow;
using PeldeZa.CusClass.DTULink;

namespace PeldeZa.CusClass
{
    /// <summary>
    /// DTU监听: takes the DTU links on the configured port, hands what they send to the DTU bag
    /// dispatcher, sends bags to DTUs from one queue per link, and sets a DTU offline when its
    /// link closes. Sends and closes are queued, so only the route thread touches the queues.
    /// </summary>
    public class DTUAnalyser : PeldeZa.WorkFlow.CWorkFlowLocal
    {
        public tcpsvr DTUNetServer;
        protected DTUBagDispatcher bagDispatcher = new DTUBagDispatcher();
        protected Hashtable dtuBagQueues = new Hashtable();
        public List<session> links = new List<session>();

        /// <summary>
        /// 发送到DTU. postSent gets the sent length, or 0 when the link broke or the bag's timeout
        /// passed first.
        /// </summary>
        public void SendToDTU(DTUProtocalBag bag)
        {
            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.SendBag;
            msg.MsgContent = bag;
            ExeInstruction(msg);
        }

        /// <summary>
        /// 关闭DTU链接
        /// </summary>
        public void CloseLink(session client)
        {
            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.CloseSession;
            msg.MsgContent = client;
            ExeInstruction(msg);
        }

        /// <summary>
        /// 路由线程方法
        /// </summary>
        protected override void threadRouteInternal()
        {
            try
            {
                bagDispatcher.Start();
                DTUNetServer = new tcpsvr(env.trans.serverCfger.DTUListeningPort, env.trans.serverCfger.DTULinkAmounts);
                DTUNetServer.recvdata_event += new netevent(DTUNetServer_recvdata_event);
                DTUNetServer.clientclose += new netevent(DTUNetServer_clientclose);
                DTUNetServer.clientconn += new netevent(DTUNetServer_clientconn);
                DTUNetServer.resovlver = new DUTBagResover();
                DTUNetServer.start();
                while (true)
                {
                    Thread.Sleep(1);
                    try
                    {
                        int intDispatchInterv = 200;
                        while (msgQueue.Count > 0 && intDispatchInterv > 0)
                        {
                            IMsg msg = msgQueue.Dequeue();
                            if (msg.MsgType == EMsgType.SendBag)
                            {
                                DTUProtocalBag bag = (DTUProtocalBag)msg.MsgContent;
                                List<DTUProtocalBag> bagQueue = null;
                                if (dtuBagQueues.Contains(bag.SendTo))
                                    bagQueue = (List<DTUProtocalBag>)dtuBagQueues[bag.SendTo];
                                else
                                {
                                    bagQueue = new List<DTUProtocalBag>();
                                    dtuBagQueues[bag.SendTo] = bagQueue;
                                }
                                bagQueue.Add(bag);
                            }
                            else if (msg.MsgType == EMsgType.Disconn)
                            {
                                if (dtuBagQueues.Contains(msg.MsgContent))
                                {
                                    ((List<DTUProtocalBag>)dtuBagQueues[msg.MsgContent]).Clear();
                                    dtuBagQueues.Remove(msg.MsgContent);
                                }
                            }
                            else if (msg.MsgType == EMsgType.CloseSession)
                            {
                                DTUNetServer.closesession((session)msg.MsgContent);
                            }
                            intDispatchInterv--;
                        }
                    }
                    catch (Exception ex)
                    {
                        env.WriteLogWithTime("dtuThreadInternal_MsgQueue_Analysing:" + ex.Message);
                    }
                    ///发送数据包
                    try
                    {
                        List<session> removeList = new List<session>();
                        foreach (session currClient in dtuBagQueues.Keys)
                        {
                            List<DTUProtocalBag> bagQueue = (List<DTUProtocalBag>)dtuBagQueues[currClient];
                            foreach (DTUProtocalBag item in bagQueue.ToArray())
                            {
                                if (item.Delivered)
                                {
                                    if (item.Finished)
                                    {
                                        bagQueue.Remove(item);
                                        if (item.postSent != null)
                                            item.postSent(item, item.finishedLen);
                                    }
                                    // A negative timeout waits for the send without limit.
                                    else if (!item.SendTo.clientsocket.Connected
                                        || (item.timeout >= 0 && (DateTime.Now - item.deliverTime).TotalSeconds > item.timeout))
                                    {
                                        bagQueue.Remove(item);
                                        if (item.postSent != null)
                                            item.postSent(item, 0);
                                    }
                                }
                                else
                                {
                                    item.Delivered = true;
                                    item.deliverTime = DateTime.Now;
                                    if (item.SendTo.clientsocket.Connected)
                                        DTUNetServer.send(item.SendTo, item.GetBytes(), 0, sentEventHandler, item);
                                }
                            }
                            if (bagQueue.Count <= 0 && !currClient.clientsocket.Connected)
                                removeList.Add(currClient);
                        }
                        foreach (session item in removeList)
                            dtuBagQueues.Remove(item);
                    }
                    catch (Exception ex)
                    {
                        env.WriteLogWithTime("dtuThreadInternal_SendingData:" + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                env.WriteLogWithTime("DTUAnalyser_threadRouteInternal:" + ex.Message);
            }
        }

        /// <summary>
        /// para is { sent length, bag }. The bytes sent are counted to the DTU the link belongs to.
        /// </summary>
        void sentEventHandler(object para)
        {
            try
            {
                object[] bagAndSendLen = (object[])para;
                if (bagAndSendLen != null && bagAndSendLen[1] != null)
                {
                    DTUProtocalBag bag = (DTUProtocalBag)bagAndSendLen[1];
                    DTUInfoForDC dtu = env.trans.GetDTUInfo(bag.SendTo.AppObj);
                    if (dtu != null)
                    {
                        dtu.AllSendToBytes += (uint)(bag.CntLen + 3);
                        if (bag.MsgType == 0x17)
                            dtu.AllSentUserBytes += bag.CntLen;
                    }
                    bag.finishedLen = (int)bagAndSendLen[0];
                    bag.Finished = true;
                }
            }
            catch (Exception ex)
            {
                env.WriteLogWithTime("DTUNetServer_sentEventHandler:" + ex.Message);
            }
        }

        void DTUNetServer_clientconn(object sender, neteventargs e)
        {
            lock (links)
                links.Add(e.client);
        }

        /// <summary>
        /// The DTU logged on through this link (its AppObj is the DTU id; a deleted DTU is in
        /// AppObj2) goes offline, unless it has logged on again through another link meanwhile.
        /// </summary>
        void DTUNetServer_clientclose(object sender, neteventargs e)
        {
            try
            {
                CMsg msg = new CMsg();
                msg.MsgType = EMsgType.Disconn;
                msg.MsgContent = e.client;
                ExeInstruction(msg);
                lock (links)
                    links.Remove(e.client);

                DTUInfoForDC dtu = env.trans.GetDTUInfo(e.client.AppObj);
                if (dtu == null)
                    dtu = e.client.AppObj2 as DTUInfoForDC;
                if (dtu != null && dtu.relateDTUSession == e.client)
                {
                    lock (dtu)
                    {
                        dtu.BIsOnline = false;
                        dtu.BHasLogOff = true;
                        dtu.DtLatestLogoff = DateTime.Now;
                    }
                    env.trans.conAnalyser.DTUOffline(dtu);
                    env.trans.dccServices.dccAnalyser.DTUOffline(dtu);
                }
            }
            catch (Exception ex)
            {
                env.WriteLogWithTime("DTUNetServer_clientclose:" + ex.Message);
            }
        }

        /// <summary>
        /// 接收数据事件
        /// </summary>
        void DTUNetServer_recvdata_event(object sender, neteventargs e)
        {
            try
            {
                DTUProtocalBag bag = (DTUProtocalBag)e.EventData;
                bag.FromWhere = e.client;
                bagDispatcher.DispatchProtocalBag(bag);
            }
            catch (Exception ex)
            {
                env.WriteLogWithTime("DTUNetServer_recvdata_event:" + ex.Message);
            }
        }

        public override void Stop()
        {
            try
            {
                DTUNetServer.stop();
                bagDispatcher.Stop();
                // The server is stopped, so the close events of the links left may not come;
                // they are closed here by hand, over a copy since each close leaves links.
                List<session> links = new List<session>();
                lock (this.links)
                    links.AddRange(this.links);
                foreach (session item in links)
                    DTUNetServer_clientclose(new object(), new neteventargs(item));
            }
            catch (Exception ex)
            {
                env.WriteLogWithTime("DTUAnalyser_stop-" + ex.Message);
            }
            base.Stop();
        }
    }
}
