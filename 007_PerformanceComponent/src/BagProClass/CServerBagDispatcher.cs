/*
 * Puts received bags in order per sending session before handing them upstream. BroadcastMsg
 * queues PresentationMsg messages through ExeInstruction and passes every other type straight to
 * msgBroadcastor. The worker loop drains up to 50 queued messages per pass into per-session queues
 * keyed by FromWhere, then forwards each session's head bag once. A head bag stays in place until
 * its Finished flag is set, so a session's next bag is forwarded only after the previous one
 * completes, while other sessions proceed on their own.
 */
using System;
using System.Collections.Generic;
using VelriFen.WorkFlow;
using System.Collections;
using VelriFen.NetWork;
using AppCommonClassLibrary.AppCommonClass;

namespace PerformanceComponent.BagProClass
{
    public class CServerBagDispatcher : CWorkFlow, IMsgBroadCastor
    {
        /// <summary>
        /// Maps each FromWhere session to its queue of received bags; only the worker loop reads or
        /// changes it.
        /// </summary>
        protected Hashtable dccBagQueues = new Hashtable();

        public CLogFileAutoPaging log = new CLogFileAutoPaging();


        //重载线程方法
        protected override void threadRouteInternal()
        {
            DateTime sendCountStartTick = DateTime.Now;
            while (true)
            {
            try
            {
                {
                    // Sleeps 10 ms per pass and takes at most 50 messages, so a burst is spread
                    // over several passes.
                    System.Threading.Thread.Sleep(10);
                    int msgCounter = 50;
                    while (msgQueue.Count > 0 && msgCounter > 0)
                    {
                        IMsg msg = msgQueue.Dequeue();
                        ProtocalBag bag = (ProtocalBag)msg.MsgContent;
                        Queue<ProtocalBag> bagQueue = null;

                        if (dccBagQueues.Contains(bag.FromWhere))
                            bagQueue = (Queue<ProtocalBag>)dccBagQueues[bag.FromWhere];
                        else
                        {
                            bagQueue = new Queue<ProtocalBag>();
                            dccBagQueues[bag.FromWhere] = bagQueue;
                        }
                        bagQueue.Enqueue(bag);
                        msgCounter--;
                    }
                    bool bCalBagCount = false;
                    TimeSpan ts = System.DateTime.Now - sendCountStartTick;
                    // One pass in roughly every 3 minutes sets bCalBagCount; on that pass, queues
                    // emptied by a finished bag and queues that were already empty are both marked
                    // for removal.
                    if (ts.Minutes >= 3)
                    {
                        sendCountStartTick = System.DateTime.Now;
                        bCalBagCount = true;
                    }

                    List<session> keyNeedDel = new List<session>();
                    System.Collections.IEnumerator msgQueues = dccBagQueues.Keys.GetEnumerator();
                    while (msgQueues.MoveNext())
                    {
                        Queue<ProtocalBag> bagQueue = (Queue<ProtocalBag>)dccBagQueues[msgQueues.Current];
                        if (bagQueue.Count > 0)
                        {
                            ProtocalBag bag = bagQueue.Peek();
                            if (bag.Delivered)
                            {
                                if (bag.Finished)
                                {
                                    bagQueue.Dequeue();
                                    if (bCalBagCount)
                                    {
                                        if (bagQueue.Count <= 0) //单个队列为0条时清除
                                        {
                                            keyNeedDel.Add(bag.FromWhere);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Marked delivered before forwarding, so the same bag is not
                                // forwarded again while it waits for Finished.
                                bag.Delivered = true;
                                DCCProtocalBagAnalyserAndDispatcher(bag);
                            }
                        }
                        else if (bCalBagCount)
                        {
                            keyNeedDel.Add((session)msgQueues.Current);
                        }
                    }
                    // Removal happens after the enumeration, since Hashtable keys cannot change
                    // while they are being enumerated; every queue marked here is already empty.
                    if (bCalBagCount)
                    {
                        foreach (session s in keyNeedDel)
                        {
                            Queue<ProtocalBag> bagQueue = (Queue<ProtocalBag>)dccBagQueues[s];
                            bagQueue.Clear();
                            dccBagQueues.Remove(s);
                        }
                    }

                }
            }
            catch (System.Exception ex)
            {
                // An exception ends only the current pass, and the outer while loop continues.
                if(log!=null)
                    log.WriteLogWithCurTime("CDCCBagDispatcher-"+ex.Message);
            }
            }
        }

        protected void DCCProtocalBagAnalyserAndDispatcher(ProtocalBag bag)
        {
            if (msgBroadcastor != null)
            {
                CMsg msg = new CMsg();
                msg.MsgType = EMsgType.PresentationMsg;
                msg.MsgContent = bag;
                msgBroadcastor.BroadcastMsg(msg);
            }
        }

        public IMsgBroadCastor msgBroadcastor = null;
        /// <summary>
        /// PresentationMsg, as sent by CNetManager's data handler, is queued for per-session
        /// ordering; connect and disconnect notices and all other types skip the queue.
        /// </summary>
        public virtual void BroadcastMsg(CMsg msg)
        {
            switch (msg.MsgType)
            {
                case EMsgType.PresentationMsg:
                    {
                        ExeInstruction(msg);
                    }
                    break;
                default:
                    {
                        if (msgBroadcastor != null)
                            msgBroadcastor.BroadcastMsg(msg);
                    }
                    break;
            }
        } 
    }
}
