/*
 * Restricts the client to one outstanding request at a time and makes a substitute reply when that
 * request times out. SendToServer records the packet and its start time, sets iIsWaitingRetBag to
 * 1 and hands the packet to netManager. An incoming ProtocalBag with MsgType 0 ends the wait.
 * After responseTime seconds, AfterProcessMsgQueue fabricates such a reply.
 */
using System;
using VelriFen.WorkFlow;
using System.Threading;
namespace VelriFen.NetWork
{
    /// <summary>
    /// 客户端同步连接dcc分发器
    /// </summary>
    public class DCCCientSyncDispather : ClientBagDispather
    {
       
        /// <summary>
        /// 处理消息过程
        /// </summary>
        /// <param name="msg"></param>
        protected override void ProcessMsgInternal(CMsg msg)
        {
            switch (msg.MsgType)
            {
                case EMsgType.ProtocalBag:
                    {
                        ProtocalBag bag = (ProtocalBag)msg.MsgContent;
                        // A type-0 packet is forwarded only while a request is pending, and it
                        // clears the flag, so a later duplicate such as a second timeout reply is
                        // dropped.
                        if (bag.MsgType == 0)//最慢的dcc服务器处理异常
                        {
                            if (iIsWaitingRetBag == 1)
                            {
                                Interlocked.Exchange(ref iIsWaitingRetBag, 0);
                                if (frmMsgBroadcastor != null)
                                    frmMsgBroadcastor.BroadcastMsg(msg);
                            }
                        }
                        else
                        {
                          
                            if (frmMsgBroadcastor != null)
                                frmMsgBroadcastor.BroadcastMsg(msg);
                        }
                       
                    }
                    break;
                default:
                   
                    if (frmMsgBroadcastor != null)
                        frmMsgBroadcastor.BroadcastMsg(msg);
                    break;
                   
            }
        }

       
        /// <summary>
        /// 同步发送到服务器
        /// </summary>
        /// <param name="bag"></param>
        public void SendToServer(ProtocalBag bag,int responseTimeScnds)
        {
            // A call made while a request is pending is ignored without notice.
            if (iIsWaitingRetBag == 1)
                return;
            this.responseTime = responseTimeScnds;
            curWaitBag = bag;
            dtSendTime = DateTime.Now;
            Interlocked.Exchange(ref iIsWaitingRetBag, 1);
            // netManager must be set before the first call.
            netManager.SendToServer(bag);
            
        }

        public void CancelOp()
        {
            if (iIsWaitingRetBag == 1)
            {
                // A responseTime of 0 makes the next pass treat the request as expired once at
                // least one whole second has passed.
                Interlocked.Exchange(ref responseTime, 0);
            }
        }

        /// <summary>
        /// 处理消息队列后的时间
        /// </summary>
        protected override void AfterProcessMsgQueue()
        {
            // base.AfterProcessMsgQueue is not called, so the logon timeout check of
            // ClientBagDispather does not run for this class.
            try
            {
                if (iIsWaitingRetBag == 1)
                {
                    int nouse=(int)(DateTime.Now - dtSendTime).TotalSeconds;
                    if (nouse > responseTime)
                    {
                        // Only a pending type-0 request gets a reply. Its own packet is rewritten
                        // in place to one content byte, 1, and passed through this dispatcher's
                        // queue, where ProcessMsgInternal clears the flag and forwards it. For any
                        // other type the flag stays set.
                        switch (curWaitBag.MsgType)
                        {
                            case 0:
                                curWaitBag.MsgType =0;
                                curWaitBag.CntLen = 1;
                                curWaitBag.Cnt = new byte[curWaitBag.CntLen];
                                curWaitBag.Cnt[0] = 1;
                                CMsg newMsg = new CMsg();
                                newMsg.MsgType = EMsgType.ProtocalBag;
                                newMsg.MsgContent = curWaitBag;
                                BroadcastMsg(newMsg);
                                break;
                            default:
                                break;
                            
                        }
                    }
                }
            }
            catch (Exception ex)
            { 
            
            }
        }

        /// <summary>
        /// Holds 0 or 1, written with Interlocked.Exchange but read directly.
        /// </summary>
        protected int iIsWaitingRetBag = 0;
        protected ProtocalBag curWaitBag = null;
        protected DateTime dtSendTime=DateTime.Now;
        protected int responseTime = 10;
    }
}
