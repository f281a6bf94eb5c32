/*
 * Keeps one TCP link to a server and sends DTUProtocalBag packets over it one at a time through
 * the workflow message loop. SendToDCServer posts a send message, and ProcessEachMsg queues the
 * bag only while connected. AfterProcessMsgQueue then sends the head bag. On later passes it
 * removes the bag once sentEventHandler marks it finished, the link drops or its timeout passes,
 * and reports the outcome through postSent. A timer sends a heartbeat when nothing has gone out
 * for over 20 seconds. Connection changes and received bags are broadcast through msgBroadcastor.
 * OpenLinkToServer creates the client, so it must run before anything is sent.
 */
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.NetWork;
using VelriFen.WorkFlow;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace PeldeZa.CusClass.DTULink
{
    public class DTUClient :GeneralProcessFlowEnv
    {
        public string lastConnIP = "";
        public ushort port = 9001;
        protected tcpcli tcpClient=null;
        /// <summary>
        /// Read only when OpenLinkToServer first creates the client; a value set later does not
        /// reach an existing client. Null selects a new DUTBagResover.
        /// </summary>
        public VelriFen.NetWork.datagramresolver Resolver {
            get { return resolver; }
            set { resolver = value; }
        }
        /// <summary>
        /// Time of the last link activity: set when a heartbeat is posted and when a send completes
        /// with a positive length.
        /// </summary>
        private  DateTime dtLastHB = DateTime.Now;
        private System.Timers.Timer tHB = new System.Timers.Timer();
        protected override void InitialRoute()
        {
            tHB.Elapsed +=new System.Timers.ElapsedEventHandler(tHB_Elapsed);
            
            // The check runs every 5 seconds, so a heartbeat goes out 20 to 25 seconds after the
            // last activity.
            tHB.Interval = 5000;
            tHB.Enabled=true;
            base.InitialRoute();
        }

        /// <summary>
        /// The heartbeat is message type 16 with four content bytes: the first two stay zero, and
        /// the last two take the first two BitConverter bytes of a random number from 1 to 65534.
        /// The time is reset even when the bag is dropped for lack of a connection, so while
        /// disconnected this repeats every 20 to 25 seconds.
        /// </summary>
        void tHB_Elapsed(object sender, System.Timers.ElapsedEventArgs e) 
        {
            if((DateTime.Now - dtLastHB).TotalSeconds > 20)
            {
                DTUProtocalBag bag = new DTUProtocalBag();
                bag.MsgType = 16;
                bag.CntLen = 4;
                bag.Cnt = new byte[bag.CntLen];
                Array.Copy(BitConverter.GetBytes(new Random().Next(1, 65535)), 0, bag.Cnt, 2, 2);
                SendToDCServer(bag);
                dtLastHB=DateTime.Now;
            }
        }

        protected VelriFen.NetWork.datagramresolver resolver=null; //如果中途更换这个协议处理部分，也需要相应的更新解析器
        public IMsgBroadCastor msgBroadcastor = null;


        public void OpenLinkToServer(string ip,ushort port)
        {
            try
            {
                // Any existing link is closed first; the client object and its handlers are
                // created once and reused for every later connect.
                CloseLinkToServer();
                if (tcpClient == null)
                {
                    tcpClient = new tcpcli();
                    tcpClient.log = VelriFen.ControllerFrame.WorkFlowNew.GeneralProcessFlowEnv.env.LogWraper.LogFile;
                    tcpClient.connectedserver += new netevent(tcpClient_connectedserver);
                    tcpClient.disconnectedserver += new netevent(tcpClient_disconnectedserver);
                    tcpClient.receiveddatagram += new netevent(tcpClient_receiveddatagram);
                    if (Resolver == null)
                        tcpClient.resovlver = new DUTBagResover();
                    else
                        tcpClient.resovlver = Resolver;
                }

                lastConnIP = ip;
                this.port = port;

                tcpClient.connect(ip, port);
            }
            catch (Exception)
            {
                if (msgBroadcastor != null)
                {
                    CMsg msg = new CMsg();
                    // A failed connect is broadcast as a lost connection.
                    msg.MsgType = EMsgType.MSG_COMMON_CONNECT_LOST;
                    msgBroadcastor.BroadcastMsg(msg);
                }
            }
        }

        public void CloseLinkToServer()
        {
            if (tcpClient != null)
                tcpClient.close();
        }

        public override void Stop()
        {
            if (tcpClient != null && tcpClient.isconnected)
                CloseLinkToServer();
            tHB.Enabled=false;
            base.Stop();
        }

        public bool IsConnected
        {
            get
            {
                if (tcpClient == null) return false;
                return tcpClient.isconnected;
            }
        }

        /// <summary>
        /// Does not send directly: the bag goes through ExeInstruction so that queuing happens in
        /// ProcessEachMsg.
        /// </summary>
        public void SendToDCServer(DTUProtocalBag bag)
        {
            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.MSG_COMMON_SEND_DATA;
            msg.MsgContent =bag;
            ExeInstruction(msg);
        }
        protected Queue<DTUProtocalBag>  bagQueue=new Queue<DTUProtocalBag>();

        protected override void ProcessEachMsg(IMsg msg)
        {
            try
            {
                switch (msg.MsgType)
                {
                    case EMsgType.MSG_COMMON_SEND_DATA:
                        {
                            // Bags posted while disconnected are dropped here without any postSent
                            // call.
                            if(tcpClient!=null && tcpClient.isconnected)
                            {
                                bagQueue.Enqueue((DTUProtocalBag )msg.MsgContent );
                            }
                        }
                        break;
                }
            }
            catch(Exception)
            {
            }
            finally
            {
                base.ProcessEachMsg(msg);
            }
        }
        /// <summary>
        /// Handles only the head bag per call. First pass: send it and mark it Delivered. Later
        /// passes remove it and call postSent: with finishedLen once Finished, or with 0 if the
        /// link is gone. A non-negative timeout also removes it with 0, e.g. timeout 3 drops it at
        /// the first pass more than 3 seconds after delivery. A negative timeout waits for
        /// completion or disconnect.
        /// </summary>
        protected override void AfterProcessMsgQueue()
        {
            try
            {
                if (bagQueue.Count > 0)
                {
                    DTUProtocalBag bag = bagQueue.Peek();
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
                        else if (tcpClient == null || !tcpClient.isconnected)
                        {
                            bagQueue.Dequeue();
                            if (bag.postSent != null)
                                bag.postSent(bag, 0);
                        }
                        else
                        {
                            if (bag.timeout >= 0 && (DateTime.Now - bag.deliverTime).TotalSeconds > bag.timeout)
                            {
                                bagQueue.Dequeue();
                                if (bag.postSent != null)
                                    bag.postSent(bag, 0);
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            // A send that throws still marks the bag Delivered, so it leaves the
                            // queue only through disconnect or timeout.
                            tcpClient.send(bag.GetBytes(), sentEventHandler, bag);
                        }
                        catch (Exception)
                        {
                        }

                        bag.Delivered = true;
                        bag.deliverTime = DateTime.Now;
                    }
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                base.AfterProcessMsgQueue();

            }
        }


         
        /// <summary>
        /// para is an object array: element 0 is the byte count sent, element 1 the bag passed to
        /// send. Setting Finished lets the next AfterProcessMsgQueue pass remove the bag.
        /// </summary>
        void sentEventHandler(object para)
        {
            object[] resultBag = (object[])para;

            if (resultBag != null && resultBag[1] != null)
            {
                DTUProtocalBag bag = (DTUProtocalBag)resultBag[1];
                bag.Finished = true;
                bag.finishedLen = (int)resultBag[0];
                if (bag.finishedLen > 0)
                    dtLastHB = DateTime.Now;
            }
 
        }

          private void tcpClient_receiveddatagram(object sender, neteventargs e)
        {
            try
            {
                // Every bag, whatever its MsgType, is broadcast as MSG_COMMON_RECV_DATA; the
                // switch has only a default branch.
                DTUProtocalBag bag = (DTUProtocalBag)e.EventData;
                if (bag == null)
                    return;

                {
                    switch (bag.MsgType)
                    {

                        default:
                            {
                                if (msgBroadcastor != null)
                                {
                                    CMsg msg = new CMsg();
                                    msg.MsgType = EMsgType.MSG_COMMON_RECV_DATA;
                                    msg.MsgContent = bag;
                                    msgBroadcastor.BroadcastMsg(msg);

                                }
                            }
                            break;
                    }
                }
            }
            catch(Exception)
            {
            }
      
           

             
            

        }
          void tcpClient_disconnectedserver(object sender, neteventargs e)
        {
            if (msgBroadcastor != null)
            {
                CMsg msg = new CMsg();
                msg.MsgType = EMsgType.MSG_COMMON_CONNECT_LOST;
                // Content true and the exit type as Para set this drop apart from the
                // failed-connect broadcast, which carries neither.
                msg.MsgContent = true;
                msg.Para = e.client.typeofexit;
                msgBroadcastor.BroadcastMsg(msg);
            }
        }

        void tcpClient_connectedserver(object sender, neteventargs e)
        {
            if (msgBroadcastor != null)
            {
                CMsg msg = new CMsg();
                msg.MsgType = EMsgType.MSG_COMMON_CONNECT_SUCCESS;
                msgBroadcastor.BroadcastMsg(msg);
            }

        }

    }
}
