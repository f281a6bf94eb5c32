/*
 * Receives DTU protocol bags, groups them into one FIFO queue per source session, and feeds each
 * session's bags one at a time to the service chosen by the bag's MsgType. DispatchProtocalBag
 * wraps a bag in a CMsg for the base workflow. The worker loop in threadRouteInternal drains
 * msgQueue into dtuBagQueues, then looks at the head of every queue on each pass: an undelivered
 * head is marked Delivered and dispatched, and a head that is both Delivered and Finished is
 * dequeued and recorded on the DTU's status. Finished is set by the services or, for unknown types
 * and failures, by DTUProtocalBagAnalyserAndDispatcher. About every three minutes, empty session
 * queues are discarded.
 */
using System;
using System.Collections.Generic;

using System.Collections;
using System.Threading;
using System.Windows.Forms;

using PeldeZa.CusClass.TransManager.DataStruct;
using PeldeZa.WorkFlow;

using VelriFen.WorkFlow;
using VelriFen.Globals;


namespace PeldeZa
{
    namespace CusClass
    {
        namespace DTULink
        {
            //DTUBagDispatcher DTUMsgDispather
            //	DTUBagDispatcher @0..* -> @1 CDataCenterEnv env
            //	DTUBagDispatcher @0..* -> @0..* DTUProtocalBag
            //	client @0..* -> @1 DTUBagDispatcher
            //	~client @0..* -> @1 DTUBagDispatcher
            
            /// <summary>
            /// DTU数据包的分发器
            /// 职责： 过滤出信道被抢注的数据 将数据包分发给udp会话层
            /// </summary>
            public class DTUBagDispatcher : CWorkFlowLocal 
            {
                /// <summary>
                /// Maps each source session (bag.FromWhere) to a Queue&lt;DTUProtocalBag&gt;;
                /// within this class only threadRouteInternal reads or changes it.
                /// </summary>
                protected Hashtable dtuBagQueues = new Hashtable();
                public void DispatchProtocalBag(DTUProtocalBag bag)
                {
                    VelriFen.WorkFlow.CMsg msg = new CMsg();
                    msg.MsgContent = bag;
                    this.ExeInstruction(msg);

                }

                protected override void threadRouteInternal()
                {
                    DateTime pretime = DateTime.Now;
                    // Caps how many messages are moved from msgQueue per 10 ms pass, so a burst
                    // cannot keep the loop from reaching the dispatch step; with 120 queued, three
                    // passes move 50, 50 and 20.
                    int recvedBagLimitPerLoop = 50;
                    try
                    {

                    
                    while (true)
                    {
                        Thread.Sleep(10);

                        //将msgqueue中各分组的数据 暂存到dtubagqueue分别存放

                        try
                        {
                            int recvedBagCount = recvedBagLimitPerLoop;
                            // Bags keep their arrival order within each session queue, and a
                            // session gets its queue when its first bag arrives.
                            while (msgQueue.Count > 0 && recvedBagCount > 0)
                            {
                                IMsg msg = msgQueue.Dequeue();
                                DTUProtocalBag bag = (DTUProtocalBag)msg.MsgContent;

                                Queue<DTUProtocalBag> q = null;
                                string str = StrHelper.AscArr2Str(bag.Cnt);
                                if (dtuBagQueues.Contains(bag.FromWhere))
                                    q = (Queue<DTUProtocalBag>)dtuBagQueues[bag.FromWhere];
                                else
                                {
                                    q = new Queue<DTUProtocalBag>();
                                    dtuBagQueues[bag.FromWhere] = q;

                                }
                                q.Enqueue(bag);
                                recvedBagCount = recvedBagCount - 1;
                            }
                        }
                        catch (Exception ce)
                        {
                            env.logFile.WriteLogWithCurTime("dtuDispather_threadInternal_msgqueueAnalysing:" + ce.Message);
                        }

                        try
                        {
                            bool checkPeriodly = false;
                            // Minutes is the minutes component of the elapsed span, so an elapsed
                            // 3 min 5 s reads 3 and makes this a periodic pass. Because the loop
                            // runs every 10 ms, this is reached long before the component wraps at
                            // one hour.
                            if ((DateTime.Now - pretime).Minutes >= 3)//收包回话保护时限 防止漏删收包会话
                            {
                                pretime = DateTime.Now;
                                checkPeriodly = true;
                            }
                            // Sessions to drop are collected here and removed after the loop,
                            // because the Hashtable cannot be changed while its Keys are being
                            // enumerated.
                            List<VelriFen.NetWork.session> finishedSession = new List<VelriFen.NetWork.session>();
                            foreach (object obj in dtuBagQueues.Keys)
                            {
                                Queue<DTUProtocalBag> q = (Queue<DTUProtocalBag>)dtuBagQueues[obj];
                                // Only the head bag is examined, so on each pass a session either
                                // dispatches one bag or retires one finished bag. A bag therefore
                                // takes at least two passes, and a head that is delivered but not
                                // finished holds back the later bags of its session.
                                if (q.Count > 0)
                                {
                                        DTUProtocalBag bag = q.Peek();


                                        string str = StrHelper.AscArr2Str(bag.Cnt);
                                        if (bag.Delivered)
                                        {
                                            //确定已经处理完成 首先删除出队列 然后

                                            if (bag.Finished)
                                            {
                                                q.Dequeue();
                                                DTUInfoForDC dtu = env.trans.GetDTUInfo(bag.FromWhere.AppObj);

                                                // A finished bag updates the DTU's last bag and
                                                // receive time and resets hbTimeoutCount, but only
                                                // while the DTU is online; these fields are written
                                                // under a lock on the DTU object.
                                                if (dtu != null && dtu.BIsOnline)
                                                {
                                                    lock (dtu)
                                                    { //接收的包的数量 包的字节

                                                        dtu.lastReceivedBag = bag;
                                                        dtu.lastReceivedBagTime = bag.recvTime;
                                                        dtu.hbTimeoutCount = 0;

                                                    }
                                                }
                                                // A session becomes removable only on a periodic
                                                // pass and only when its queue is empty.
                                                if(checkPeriodly && q.Count <=0 )
                                                {
                                                    finishedSession.Add(bag.FromWhere);
                                                }
                                            }


                                            
                                        }
                                        else
                                        {
                                            // Delivered is set before dispatch, so even if the
                                            // service throws, later passes do not dispatch this
                                            // bag again.
                                            bag.Delivered = true;
                                            DTUProtocalBagAnalyserAndDispatcher(bag);
                                        }
                                }
                                else if (checkPeriodly)
                                {
                                    finishedSession.Add((VelriFen.NetWork.session)obj);
                                }
                            }
                            //回收收包队列用尽的会话 防止垃圾会话积攒越来越多 可能也是导致收发报不能交互的问题
                            if (checkPeriodly)
                            {
                                foreach(VelriFen.NetWork.session sess in finishedSession)
                                {
                                    Queue<DTUProtocalBag> q = (Queue<DTUProtocalBag>)dtuBagQueues[sess];
                                    q.Clear();
                                    dtuBagQueues.Remove(sess);
                                }
                            }

                        }
                        catch (Exception ce)
                        {
                            env.logFile.WriteLogWithCurTime("dtuDispather_threadInternal_bagAnalysing:" + ce.Message);
                        }
                        
                    }
                    }
                    catch (Exception ce)
                    {
                        // Exceptions inside either inner step are logged and the loop continues;
                        // only an exception escaping them ends the routine, and it is logged when
                        // env is set.
                        if (env != null)
                            env.WriteLogWithTime("DTUBagDispatcher-" + ce.Message);
                    }
                }

                //数据包解析分发处理函数 
                protected void DTUProtocalBagAnalyserAndDispatcher(DTUProtocalBag bag)
                {
                    try
                    {
                        // Looks up the DTU by the session's AppObj. Every bag from an online DTU
                        // adds CntLen + 3 to AllRcvedFromBytes before any type-specific handling,
                        // so a 20-byte content counts 23.
                        DTUInfoForDC dtu = env.trans.GetDTUInfo(bag.FromWhere.AppObj);

                        if (dtu != null && dtu.BIsOnline)
                        {
                            dtu.AllRcvedFromBytes += (uint)(bag.CntLen + 3);
                        }
                        //根据不同的指令类型分发服务到相应的处理服务
                        switch (bag.MsgType)
                        {
                            //心跳
                            case 0x10:
                                env.trans.dtuServices.heartBeatTrans.ProcessDTUBag(bag);
                                break;
                            //登录
                            case 0x0E:
                                env.trans.dtuServices.dtuLogon.ProcessDTUBag(bag);
                                break;


                            //链路检查
                            case 0x1A:
                                env.trans.dtuServices.dtuLinkCircleTest.ProcessDTUBag(bag);
                                break;

                            // Types 0x13, 0x15 and 0x16 all go to the same general transfer
                            // service.
                            case 0x13:
                                env.trans.dtuServices.dtuGeneralTrans.ProcessDTUBag(bag);
                                break;

                            //完全透传协议
                            case 0x15:
                                env.trans.dtuServices.dtuGeneralTrans.ProcessDTUBag(bag);
                                break;
                            case 0x16:
                                env.trans.dtuServices.dtuGeneralTrans.ProcessDTUBag(bag);
                                break;

                            case 0x17:
                                // User data adds only CntLen to AllRcvedUserBytes, on top of the
                                // per-bag total above, and the DTU's status is refreshed only
                                // while it is online.
                                if (dtu != null && dtu.BIsOnline)
                                {
                                    dtu.AllRcvedUserBytes += bag.CntLen;
                                    env.trans.conAnalyser.DTURefresUserBytes(dtu);
                                    env.trans.dccServices.dccAnalyser.RefreshDTUStatus(dtu, null);
                                }
                                try
                                {
                                    // Logs the AppObj, the type in lower-case hex (0x17 prints as
                                    // "0x17") and each content byte as two upper-case hex digits,
                                    // so 10 prints as "0A". A logging failure is caught so that
                                    // the bag still reaches the receiver.
                                    env.WriteLogWithTime((bag.FromWhere.AppObj.ToString() + ":" + string.Format("0x{0:x}", bag.MsgType).ToString() +
                                        ":dcRecvDtu:" + (bag.Cnt == null || bag.Cnt.Length <= 0 ? "" : CCommon.StrListToStr(System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(bag.Cnt, ii => ii.ToString("X2"))), " ", null, false))));
                                }
                                catch (Exception ce)
                                {
                                    env.WriteLogWithTime("dcRecvDtuErr:" + ce.Message);
                                }
                                env.trans.dtuServices.dtuUserDataReceiver.ProcessDTUBag(bag);
                                break;
                            //gps数据接收
                            case 0x18:
                                env.trans.dtuServices.dtuGPSDataReading.ProcessDTUBag(bag);
                                break;
                            case 0x1B://强制指定DTU参数
                                env.trans.dtuServices.dtuIOStatusTrans.ProcessDTUBag(bag);
                                break;
                            case 0x1C://升级登陆 
                                env.trans.dtuServices.dtuUpgradeTrans.ProcessDTUBag(bag);
                                break;
                            // Unknown types are marked Finished here because no service will
                            // finish them, and an unfinished head would hold its session queue
                            // forever.
                            default://忽略会话
                                bag.Finished = true;
                                break;
                        }
                    }
                    catch (Exception ce)
                    {
                        bag.Finished = true; //会话处理出错直接忽略
                        env.WriteLogWithTime("DTUProtocalBagAnalyserAndDispatcher:" + ce.Message);
                    }
                }
            }

        }
    }
}
