/*
 * Sends one DCC packet at a time and waits for its reply, forwarding traffic to the form
 * broadcaster. SendToDCCServer records the packet, the send time and the allowed seconds, then
 * raises iIsWaitingDCCRetBag to 1. While the flag is 1, ProcessMsgInternal lets through the first
 * download-config reply or command result and clears the flag. After each processed batch,
 * AfterProcessMsgQueue checks whether the wait has run too long and, if so, broadcasts a synthetic
 * timeout built from the waiting packet. CancelOp shortens the allowed time so that this same
 * check ends the wait.
 */
using System;

using VelriFen;
using VelriFen.Globals;
using VelriFen.WorkFlow;

namespace PeldeZa.CusClass.DCCLink
{
    public class DCCCientSyncDispather:DCCClientBagDispather
    {
        #region 数据
        /// <summary>
        /// 值为1则正在侦听DTU下载指令的返回包
        /// </summary>
        protected int iIsWaitingDCCRetBag = 0;
        /// <summary>
        /// 当前正在等待的包
        /// </summary>
        protected DCCProtocalBag curWaitBag = null;
        /// <summary>
        /// DTU指令发送时间
        /// </summary>
        protected DateTime dtSendTime = DateTime.Now;
        /// <summary>
        /// 等待DTU召测返回时间
        /// </summary>
        protected int responseTime = 10;
        #endregion

        #region 重载实现
        /// <summary>
        /// 消息的实际处理
        /// </summary>
        /// <param name="msg"></param>
        protected override void ProcessMsgInternal(VelriFen.WorkFlow.CMsg msg)
        {
            switch (msg.MsgType)
            {
                case EMsgType.DCC2DCC_BagRecved:
                    {
                        DCCProtocalBag bag = (DCCProtocalBag)msg.MsgContent;
                        // Download-config replies count only while a wait is active; any other
                        // packet type is forwarded unconditionally.
                        if (bag.MsgType == (byte)EDCCProtocal.DTUDownLoadCfgRet)//收到报文
                        {
                            if (iIsWaitingDCCRetBag == 1)//正在等待
                            {
                                // Only the first matching reply is forwarded, because the flag
                                // drops to 0 here; a later or duplicate reply finds the flag at 0
                                // and is discarded.
                                System.Threading.Interlocked.Exchange(ref iIsWaitingDCCRetBag, 0);
                                if (frmMsgBroadcastor != null) frmMsgBroadcastor.BroadcastMsg(msg);
                            }
                        }
                        else
                        {
                            if (frmMsgBroadcastor != null) frmMsgBroadcastor.BroadcastMsg(msg);
                        }
                        
                    } break;
                // Command results arriving with no active wait, such as late replies, are dropped
                // rather than forwarded.
                case EMsgType.DCC2DCCCmd_DTUCmdRetRecved:
                    {
                        if (iIsWaitingDCCRetBag == 1)
                        {
                            System.Threading.Interlocked.Exchange(ref iIsWaitingDCCRetBag, 0);
                            if (frmMsgBroadcastor != null) 
                            {
                                frmMsgBroadcastor.BroadcastMsg(msg);
                            }
                        }
                    }break;
                default:
                    {
                        if (frmMsgBroadcastor != null) frmMsgBroadcastor.BroadcastMsg(msg);
                    }break;
            }
        }
        /// <summary>
        /// 处理一批消息后的操作
        /// </summary>
        protected override void AfterProcessMsgQueue()
        {
            try
            {
                // The flag is cleared only in ProcessMsgInternal, so this check repeats after
                // every batch until a matching message is processed there.
                if (iIsWaitingDCCRetBag == 1)
                {
                    // The elapsed time is truncated to whole seconds. With responseTime 10, a send
                    // at 12:00:00 checked at 12:00:10.9 gives s=10, which does not time out; a
                    // check at 12:00:11 gives 11 > 10, which does.
                    int s=(int)(DateTime.Now - dtSendTime).TotalSeconds;
                    if (s > responseTime)//dtu下载指令超时
                    {
                        switch (curWaitBag.MsgType)
                        {
                            case (byte)EDCCProtocal.DTUCmdReq:
                                {
                                    // A timed-out command is reported as a DTUCommand result with
                                    // Timeout status and an empty return string, the same shape a
                                    // real command reply has.
                                    DTUCommand cmd = new DTUCommand(curWaitBag);
                                    cmd.cmdResult = EDTUCmdResult.Timeout;
                                    cmd.cmdRetStr = "";
                                    CMsg msg = new CMsg();
                                    msg.MsgType = EMsgType.DCC2DCCCmd_DTUCmdRetRecved;
                                    msg.MsgContent = cmd;
                                    BroadcastMsg(msg);
                                }break;
                            case (byte)EDCCProtocal.DTUDownLoadCfgReq:
                                {
                                    // The waiting packet object itself is rewritten as a
                                    // download-config reply whose single content byte is TimeOut.
                                    // It is then broadcast as a received packet, so listeners
                                    // handle it like a real reply.
                                    curWaitBag.MsgType = (byte)EDCCProtocal.DTUDownLoadCfgRet;
                                    curWaitBag.CntLen = 1;
                                    curWaitBag.Cnt = new byte[curWaitBag.CntLen];
                                    curWaitBag.Cnt[0] = (byte)DTUConfigOpResult.TimeOut;
                                    CMsg msg = new CMsg();
                                    msg.MsgType = EMsgType.DCC2DCC_BagRecved;
                                    msg.MsgContent = curWaitBag;
                                    BroadcastMsg(msg);
                                } break;
                        }
                    }
                }
            }
            catch (Exception ex)
            { 
            }
        }
        #endregion

        #region 对外操作
        /// <summary>
        /// 在一定时间内，发送DCC包到DTU，并等待DTU返回
        /// </summary>
        /// <param name="bag"></param>
        /// <param name="responseTimeScnds"></param>
        public void SendToDCCServer(DCCProtocalBag bag,int responseTimeScnds)
        {
            // A second send while a wait is active is ignored silently; the caller gets no
            // indication.
            if (iIsWaitingDCCRetBag == 1) return;
            // The timeout, packet and send time are stored before the flag is raised, so the
            // timeout check, which reads them only when the flag is 1, sees this send's values.
            responseTime = responseTimeScnds;
            curWaitBag = bag;
            dtSendTime = DateTime.Now;
            System.Threading.Interlocked.Exchange(ref iIsWaitingDCCRetBag, 1);
            dccAnalyserForC.SendToDCCServer(bag);
        }

        /// <summary>
        /// 取消当前等待的操作
        /// </summary>
        public void CancelOp()
        {
            if (iIsWaitingDCCRetBag == 1)
            {
                // Setting the allowed time to 0 makes the next batch-end check time out once at
                // least one whole second has passed since sending, so cancelled operations still
                // end with a timeout broadcast.
                System.Threading.Interlocked.Exchange(ref responseTime, 0); 
            }
        }

        #endregion
    }
}
