/*
 * Relays messages from the client network layer to a form-level broadcaster on its own workflow
 * thread, and tracks a logon timeout. Anything given to BroadcastMsg is queued with
 * ExeInstruction. ProcessEachMsg then sends protocol packets to ProcessProtocalBag and every other
 * message straight to frmMsgBroadcastor. After each queue pass, a logon pending longer than
 * logTime seconds produces a timeout result.
 */
using System;
using VelriFen.WorkFlow;
using System.Windows.Forms;

namespace VelriFen.NetWork
{
    /// <summary>
    ///客户端连接dcc分发器
    /// </summary>
    public class ClientBagDispather : GeneralProcessFlow, IMsgBroadCastor
    {
       
        /// <summary>
        /// 消息广播器
        /// </summary>
        public IMsgBroadCastor frmMsgBroadcastor = null;

        //特殊处理层
        protected bool bLinkUnlink = false;

        /// <summary>
        /// Seconds a logon may stay pending before AfterProcessMsgQueue reports a timeout.
        /// </summary>
        public int logTime = 10;
        
        public bool bIsLogoning = false;
        protected DateTime dtSendLogonTime = DateTime.Now;
        /// <summary>
        /// 网络管理
        /// </summary>
        public ClientNetManager netManager = null;
        /// <summary>
        /// 消息广播
        /// </summary>
        /// <param name="msg"></param>
        public virtual void BroadcastMsg(CMsg msg)
        {
            this.ExeInstruction(msg);
        }

        /// <summary>
        /// 处理消息过程
        /// </summary>
        /// <param name="msg"></param>
        protected virtual void ProcessMsgInternal(CMsg msg)
        {
            switch (msg.MsgType)
            {
                case EMsgType.ProtocalBag:
                    {
                        ProcessProtocalBag((ProtocalBag)msg.MsgContent);
                    }
                    break;
                default:
                    if (frmMsgBroadcastor != null)
                        frmMsgBroadcastor.BroadcastMsg(msg);
                    break;
                    
            }
        }

        protected override void ProcessEachMsg(IMsg msg)
        {
            try
            {
                // Exceptions from subclass handling are swallowed, so base.ProcessEachMsg always
                // runs for the message.
                ProcessMsgInternal(msg as CMsg);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                base.ProcessEachMsg(msg);
            }
        }

        protected virtual void ProcessProtocalBag(ProtocalBag bag)
        {
            if (frmMsgBroadcastor != null)
            {
                CMsg msg = new CMsg();
                msg.MsgType = EMsgType.ProtocalBag;
                msg.MsgContent = bag;
                frmMsgBroadcastor.BroadcastMsg(msg);
            }
        }

        /// <summary>
        /// 正在登陆中处理
        /// </summary>
        protected override void AfterProcessMsgQueue()
        {
            try
            {
                if (bIsLogoning)
                {
                    // Whole seconds are compared, so with logTime 10 the timeout fires once 11
                    // seconds have passed.
                    int timeDt = (int)(DateTime.Now - dtSendLogonTime).TotalSeconds;
                    if (timeDt > logTime)
                    {
                        CMsg cMsg = new CMsg();
                        cMsg.MsgType = EMsgType.DCCLogonRet;
                        cMsg.MsgContent = (byte)1;//检查超时
                        // The result goes through this dispatcher's own queue and reaches
                        // frmMsgBroadcastor by the default branch. bIsLogoning is not cleared
                        // here, so the result is sent on every pass until other code clears it.
                        BroadcastMsg(cMsg);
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

        protected virtual void AfterConnected(Object para)
        {
            // para must be an object array with at least three elements, and only the logon flag
            // and its start time are updated.
            Object[] oo = (Object[])para;
            string ip = oo[0].ToString();
            string userName = oo[1].ToString();
            string pwd = oo[2].ToString();
            bIsLogoning = true;
            dtSendLogonTime = DateTime.Now;

        }

    }
}
