/*
 * Client end of a TCP link to a DCC server. OpenLinkToServer creates one tcpcli, wires its
 * connect, disconnect and receive events, and connects; received bags are forwarded to
 * msgBroadcastor as rcvedDCCBag messages. Bags to send come in through SendToDCCServer and are
 * queued per DTUID in ProcessEachMsg. AfterProcessMsgQueue sends them one at a time per DTU,
 * holding the head bag until it is finished, the link drops or its timeout passes. Each retired
 * bag's postSent callback receives the bytes sent, or 0 when the bag was dropped.
 */
using System;
using System.Data;
using System.Collections;
using VelriFen.NetWork;
using VelriFen.WorkFlow;
using System.Collections.Generic;
using System.Linq;
using VelriFen;
using Globals = VelriFen.Globals;
using System.Runtime.CompilerServices;
using AppCommonClassLibrary.AppCommonClass;

namespace PeldeZa.CusClass.DCCLink
{
    public class dccAnalyserForClient : GeneralProcessFlow
    {
        /// <summary>
        /// Must be set before the first OpenLinkToServer call; the tcpcli takes its resolver only
        /// when it is created, with DCCBagResover as the default.
        /// </summary>
        public datagramresolver Resolver
        {
            get { return resolver; }
            set { resolver = value; }
        }
        public void OpenLinkToServer(string ip, ushort port)
        {
            try
            {
                // Any current link is closed first, and the existing tcpcli is reused with the new
                // address.
                CloseLinkToServer();
                if (tcpClient == null)
                {
                    tcpClient = new tcpcli();
                    tcpClient.log = log;
                    tcpClient.connectedserver += new netevent(tcpClient_connectedserver);
                    tcpClient.disconnectedserver += new netevent(tcpClient_disconnectedserver);
                    tcpClient.receiveddatagram += new netevent(tcpClient_receiveddatagram);
                    if (Resolver == null)
                        tcpClient.resovlver = new DCCBagResover();
                    else
                        tcpClient.resovlver = this.Resolver;
                }
                //以下为可重设参数
                lastConnIP = ip;
                this.port = port;

                tcpClient.connect(ip, (int)port);
            }
            catch (Exception)
            {
                // A failed connect attempt broadcasts the same message type that
                // tcpClient_connectedserver sends.
                if (msgBroadcastor != null)
                {
                    CMsg newmsg = new CMsg();
                    newmsg.MsgType = EMsgType.异断连接DCC;
                    msgBroadcastor.BroadcastMsg(newmsg);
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
            // Closes the link only if it is connected, then stops the flow.
            if ((tcpClient != null) && (tcpClient.isconnected))
                CloseLinkToServer();

            base.Stop();
        }

        // READ ONLY property

        public bool IsConnected
        {
            get
            {
                // False until OpenLinkToServer has created the client.
                if (tcpClient == null)
                {
                    return false;
                }
                else
                {
                    return tcpClient.isconnected;
                }
            }
        }

        /// <summary>
        /// Default port, replaced by each OpenLinkToServer call.
        /// </summary>
        public ushort port = 9001;

        /// <summary>
        /// The bag is queued only if the link is up when ProcessEachMsg handles it; otherwise it is
        /// dropped and its postSent is never called.
        /// </summary>
        public void SendToDCCServer(DCCProtocalBag bag)
        {
            CMsg cmsg = new CMsg();
            cmsg.MsgType = EMsgType.DCCBag;
            cmsg.MsgContent = bag;
            ExeInstruction(cmsg);
        }

        protected override void ProcessEachMsg(IMsg msg)
        {
            try
            {
                switch (msg.MsgType)
                {
                    case EMsgType.DCCBag:
                        {
                            if (tcpClient != null && tcpClient.isconnected)
                            {
                                // bagTmp and bagQueue are reused fields and hold meaningful values
                                // only within this step.
                                bagTmp = msg.MsgContent as DCCProtocalBag;

                                // One FIFO queue per DTUID keeps each DTU's bags in order while
                                // different DTUs proceed side by side.
                                if (bagQueues.ContainsKey(bagTmp.DTUID))
                                    bagQueue = bagQueues[bagTmp.DTUID];
                                else
                                {
                                    bagQueue = new Queue<DCCProtocalBag>();
                                    bagQueues.Add(bagTmp.DTUID, bagQueue);
                                }
                                bagQueue.Enqueue((DCCProtocalBag)(msg.MsgContent));
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                base.ProcessEachMsg(msg);
            }
        }

        protected override void AfterProcessMsgQueue()
        {
            try
            {
                // Each pass looks only at the head of each queue and takes one step on it, so a
                // bag is sent in one pass and retired in a later one.
                foreach (Queue<DCCProtocalBag> bags in bagQueues.Values)
                {
                    if (bags.Count > 0)
                    {
                        DCCProtocalBag bag = bags.Peek();
                        if (bag.Delivered)
                        {
                            if (bag.Finished)
                            {
                                bags.Dequeue();
                                // postSent receives the byte count that sentEventHandler stored.
                                if (bag.postSent != null)
                                {
                                    bag.postSent(bag, bag.finishedLen);
                                }
                            }
                            else
                            {
                                // 如果socket连接失败，会导致包无寄发送状态
                                if ((tcpClient == null) || (!tcpClient.isconnected))
                                {
                                    // A lost link retires the head bag with 0 so the queue does
                                    // not stall.
                                    bags.Dequeue();
                                    if (bag.postSent != null) bag.postSent(bag, 0);
                                }
                                else
                                {
                                    // if bag.timeout < 0 forerver wait
                                    if (bag.timeout >= 0)
                                    {
                                        // For example, with timeout 5 and a bag delivered 6
                                        // seconds ago, 6 > 5, so the bag is dropped and postSent
                                        // receives 0.
                                        TimeSpan escT = DateTime.Now - bag.deliverTime; 
                                        if (escT.TotalSeconds > bag.timeout)
                                        {
                                            //Time out , discard;
                                            bags.Dequeue();

                                            if (bag.postSent != null) bag.postSent(bag, 0);
                                        }
                                    }
                                }
                                
                            }
                        }
                        else
                        {
                            try
                            {
                                // sentEventHandler gets the bag back so it can mark it Finished.
                                tcpClient.send(bag.GetBytes(), sentEventHandler, bag);
                            }
                            catch (Exception e)
                            {
                                this.log.WriteLogWithCurTime("tcpClient_send:" + e.Message);
                            }
                            // Set even when send throws; the bag is then retired by the disconnect
                            // or timeout check, or waits without limit if its timeout is negative.
                            bag.Delivered = true;
                            bag.deliverTime = DateTime.Now;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.log.WriteLogWithCurTime("tcpClient_AfterProcessMsgQueue:" + e.Message);
            }
            finally
            {
                base.AfterProcessMsgQueue();
            }
        }

        /// <summary>
        /// Send-completion callback from tcpcli: para is an object[] with the byte count at 0 and
        /// the bag passed to send at 1. Marking the bag Finished lets AfterProcessMsgQueue retire
        /// it.
        /// </summary>
        private void sentEventHandler(object para)
        {
            object[] pars = (object[])para;
            if (pars != null && pars[ 1] != null)
            {
                DCCProtocalBag bag = (DCCProtocalBag)pars[1];
                bag.Finished = true;
                bag.finishedLen = (int)pars[ 0];
                log.WriteLogWithCurTime(bag.DTUID + ":" + string.Format("0x{0:x}" ,bag.MsgType) + ":send:" +bag.finishedLen.ToString() + ":"+((bag.Cnt != null && bag.Cnt.Length > 0) ? (Globals.CCommon.StrListToStr(bag.Cnt.Select(ii => ii.ToString("X2")).ToList()," ",null,false)) :"")  );
            }
        }

        private void tcpClient_receiveddatagram(object sender, neteventargs e)
        {
            try
            {
                // EventData holds the bag built by the resolver; a null bag is ignored.
                DCCProtocalBag bag = (DCCProtocalBag)(e.EventData);
                if (bag == null) return;
                log.WriteLogWithCurTime(bag.DTUID + ":" + bag.MsgType.ToString() + ":recv");
                if (msgBroadcastor != null)
                {
                    CMsg cmsg = new CMsg();
                    cmsg.MsgType = EMsgType.rcvedDCCBag;
                    cmsg.MsgContent = bag;
                    msgBroadcastor.BroadcastMsg(cmsg);
                }
            }
            catch (Exception ee)
            {
                log.WriteLogWithCurTime("tcpClient_receiveddatagram:" + ee.Message);
            }
        }

        private void tcpClient_disconnectedserver(object sender, neteventargs e)
        {
            if (msgBroadcastor != null)
            {
                CMsg newmsg = new CMsg();
                newmsg.MsgType = EMsgType.断开与DCC的连接;
                newmsg.MsgContent = true;
                // Para carries the client's typeofexit to the receivers.
                newmsg.Para = e.client.typeofexit;
                msgBroadcastor.BroadcastMsg(newmsg);
            }
        }

        private void tcpClient_connectedserver(object sender, neteventargs e)
        {
            if (msgBroadcastor != null)
            {
                CMsg newmsg = new CMsg();
                newmsg.MsgType = EMsgType.异断连接DCC;
                msgBroadcastor.BroadcastMsg(newmsg);
            }
        }
        /// <summary>
        /// Shared with the tcpcli created in OpenLinkToServer.
        /// </summary>
        public CLogFileAutoPaging log = new CLogFileAutoPaging();
        /// <summary>
        /// Target address of the last OpenLinkToServer call.
        /// </summary>
        public string lastConnIP = "";

        protected datagramresolver resolver = null;
        public IMsgBroadCastor msgBroadcastor = null;
        protected tcpcli tcpClient = null;
        protected Queue<DCCProtocalBag> bagQueue = new Queue<DCCProtocalBag>();
        protected DCCProtocalBag bagTmp = new DCCProtocalBag();
        /// <summary>
        /// Send queues keyed by DTUID; a queue is never removed, even when it is empty.
        /// </summary>
        protected Dictionary<string, Queue<DCCProtocalBag>> bagQueues = new Dictionary<string, Queue<DCCProtocalBag>>();
    }
}
