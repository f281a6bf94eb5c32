/*
 * Client side of the packet link: it connects to a server with tcpcli and sends ProtocalBag
 * objects one at a time. SendToServer only queues a SendBag instruction. On the workflow thread,
 * ProcessEachMsg moves the packet into bagQueue, and AfterProcessMsgQueue drives the head packet
 * through send, completion, disconnect or timeout. postSent is called with the sent length or 0.
 * Connection changes and received packets from tcpcli become messages for msgBroadcastor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VelriFen.WorkFlow;

namespace VelriFen.NetWork
{
    /// <summary>
    /// 支持协议包方式的高度通讯
    /// </summary>
    public class ClientNetManager : GeneralProcessFlow
    {
        public AppCommonClassLibrary.AppCommonClass.CLogFileAutoPaging log = new AppCommonClassLibrary.AppCommonClass.CLogFileAutoPaging();
        /// <summary>
        /// 最后成功连接的IP
        /// </summary>
        public string lastConnIP = "";
        /// <summary>
        /// 端口
        /// </summary>
        public ushort port = 8058;
        /// <summary>
        /// 解析器
        /// </summary>
        protected datagramresolver resolver = new BagResover();
        /// <summary>
        /// 解析器
        /// </summary>
        public datagramresolver Resolver
        {
            get { return resolver; }
            set { resolver = value; }
        }
        /// <summary>
        /// 消息广播器
        /// </summary>
        public IMsgBroadCastor msgBroadcastor = null;

        protected tcpcli tcpClient = null;
        
        /// <summary>
        /// 打开连接主机
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        public void OpenLinkToServer(string ip, ushort port)
        {
            try
            {
                // The client and its event handlers are created once and reused for later
                // connects.
                if (tcpClient == null)
                {
                    tcpClient = new tcpcli();
                    tcpClient.BKeepAliveOnTcp = false;
                    tcpClient.connectedserver += new netevent(tcpClient_connectedserver);
                    tcpClient.disconnectedserver += new netevent(tcpClient_disconnectedserver);
                    tcpClient.receiveddatagram += new netevent(tcpClient_receiveddatagram);
                    tcpClient.resovlver = this.Resolver;

                }
                tcpClient.connect(ip, port);
                this.lastConnIP = ip;
                this.port = port;
            }
            catch (Exception ex)
            {
                // A connect failure is reported as ConnectToServerFailed with the exception as
                // content instead of being thrown.
                if (msgBroadcastor != null)
                {
                    CMsg msg = new CMsg();
                    msg.MsgType = EMsgType.ConnectToServerFailed;
                    msg.MsgContent = ex;
                    msgBroadcastor.BroadcastMsg(msg);
                }
            }
        }

        /// <summary>
        /// 关闭连接主机
        /// </summary>
        public void CloseLinkToServer()
        {
            if (tcpClient != null)
                tcpClient.close();
        }

        public override void Stop()
        {
            if (tcpClient != null && tcpClient.isconnected)
                CloseLinkToServer();
            base.Stop();
        }
        
        /// <summary>
        /// 测试服务器的连接状态
        /// </summary>
        public bool IsConnected
        {
            get
            {
                if (tcpClient == null)
                    return false;
                return tcpClient.isconnected;
            }
        }

        /// <summary>
        /// Returns at once; whether the packet went out is reported later through its postSent.
        /// </summary>
        public void SendToServer(ProtocalBag bag)
        {
            CMsg miMsg = new CMsg();
            miMsg.MsgType = EMsgType.SendBag;
            miMsg.MsgContent = bag;
            ExeInstruction(miMsg);
        }

        /// <summary>
        /// 发送队列
        /// </summary>
        protected Queue<ProtocalBag> bagQueue = new Queue<ProtocalBag>();
        protected override void ProcessEachMsg(IMsg msg)
        {
            try
            {
                if (msg.MsgType == EMsgType.SendBag)
                {
                    ProtocalBag sendBag = (ProtocalBag)msg.MsgContent;
                    // A packet posted while disconnected fails at once with length 0 and never
                    // enters bagQueue.
                    if (tcpClient != null && tcpClient.isconnected)
                    {
                        bagQueue.Enqueue(sendBag);
                    }
                    else if (sendBag != null && sendBag.postSent != null)
                    {
                        sendBag.postSent(sendBag, 0);
                    }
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
        /// When true, every completed send is also broadcast as a Custom message named SendAfter.
        /// </summary>
        public bool bBroadAfterSendMsg = false;

        protected override void AfterProcessMsgQueue()
        {
            try
            {
                // Only the head packet is handled per pass, so sends stay in order and only one is
                // in flight.
                if (bagQueue.Count > 0)
                {
                    ProtocalBag bag = bagQueue.Peek();
                    if (bag.Delivered)
                    {
                        if (bag.Finished)
                        {
                            bagQueue.Dequeue();
                            if (bag.postSent != null)
                            {
                                bag.postSent(bag, bag.finishedLen);
                            }
                        }
                        else
                        {
                            // A lost connection fails the in-flight packet with length 0.
                            if (tcpClient == null || !tcpClient.isconnected)
                            {
                                bagQueue.Dequeue();
                                if (bag.postSent != null)
                                    bag.postSent(bag, 0);
                                
                            }
                            else
                            {
                                // A negative timeout waits without limit while still connected.
                                if (bag.timeout < 0)
                                    return;
                                if ((DateTime.Now - bag.deliverTime).TotalSeconds > bag.timeout)
                                {
                                    bagQueue.Dequeue();
                                    if (bag.postSent != null)
                                        bag.postSent(bag, 0);
                                }
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            // tcpClient is set here, since packets enter bagQueue only while it
                            // exists and is connected.
                            tcpClient.send(bag.GetBytes(), sentEventHandler, bag);
                        }
                        catch (Exception ex)
                        { 
                        }
                        
                        // The packet is marked delivered even if send threw, so such a packet
                        // leaves the queue only by disconnect or timeout.
                        bag.Delivered = true;
                        bag.deliverTime = DateTime.Now;
                    }
                    
                }
            }
            catch (Exception ex)
            { 
            }
            finally
            { 
                base.AfterProcessMsgQueue();
            }
        }

        private void sentEventHandler(Object para)
        {
            // para is an object array, with index 0 holding the sent length and index 1 holding
            // the packet. The next AfterProcessMsgQueue pass sees Finished and calls postSent.
            Object[] oo = (Object[])para;
            if (oo != null&&oo[1]!=null)
            {
                ProtocalBag bag = (ProtocalBag)oo[1];
                bag.Finished = true;
                bag.finishedLen = (Int32)oo[0];
                if (bBroadAfterSendMsg)
                {
                    CMsg mi = new CMsg();
                    mi.MsgType = EMsgType.Custom;
                    mi.MsgTypeStr = "SendAfter";
                    mi.MsgContent = bag;
                    if(msgBroadcastor!=null)
                        msgBroadcastor.BroadcastMsg(mi);
                }
            }
        }
        private void tcpClient_receiveddatagram(object sender, neteventargs e)
        {
            try
            {
                ProtocalBag bag = (ProtocalBag)e.EventData;
                // A null result from the resolver is ignored.
                if (bag == null)
                    return;
                if (msgBroadcastor != null)
                {
                    CMsg msg = new CMsg();
                    msg.MsgType = EMsgType.ProtocalBag;
                    msg.MsgContent = bag;
                    msgBroadcastor.BroadcastMsg(msg);
                }
            }
            catch (Exception ex)
            { 
            
            }
        }

        private void tcpClient_disconnectedserver(object sender, neteventargs e)
        {
            if (msgBroadcastor != null)
            {
                CMsg msg = new CMsg();
                msg.MsgType = EMsgType.DisConnectedToDCCServer;
                // Content true marks a disconnect, and Para carries the client's typeofexit value.
                msg.MsgContent = true;
                msg.Para = e.client.typeofexit;
                msgBroadcastor.BroadcastMsg(msg);
            }
        }

        private void tcpClient_connectedserver(object sender, neteventargs e)
        {
            if (msgBroadcastor != null)
            {
                CMsg msg = new CMsg();
                msg.MsgType = EMsgType.ConnectedToDCCServer;
                msgBroadcastor.BroadcastMsg(msg);
            }
        }
    }
}
