/*
 * Matches server replies to the requests that caused them. A request with a callback is stored in
 * cmdBags under its syncId before it is sent. The entry is removed when a ProtocalBag with that
 * syncId passes through this flow's queue, when its response time passes, or when CancelWait is
 * called. The callback then runs on the thread pool or through the given control's BeginInvoke.
 * Because getDinfo removes entries under the lock, only one of reply, timeout or cancel reaches a
 * given request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelriFen.WorkFlow;
using System.Threading;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.WorkFlowNew;

namespace VelriFen.NetWork
{
    /// <summary>
    /// 客户端命令发送分发处理器
    /// </summary>
    public class ClientCmdInfo
    {
        public int syncId = 0;//会话ID
        public WaitCallback postProc = null;//后置处理的方法
        public int responseSecds=0;//回应等待时间
        //已经发送的协议包信息
        public ProtocalBag bag = null;
        //返回的协议包信息
        public ProtocalBag retBag = null;
        //当前结果，决定消息是返回还是超时
        public ClientCmdResult result = ClientCmdResult.None;
        //发送时间
        public DateTime dtSend = DateTime.Now;
        //返回支持，传输的参数
        public Object para=null;
        //调用的窗体
        public Control uiInvokeCtrl = null;
    }

    /// <summary>
    /// 客户端命令发送分发处理器
    /// </summary>
    public class ClientCmdDele : GeneralProcessFlowEnv, IMsgBroadCastor
    {
        /// <summary>
        /// 客户网络管理对象
        /// </summary>
        public virtual  ClientNetManager ClientNetManager  {
            // Looked up once in the SpringIoc context under the name ClientNetManager and then
            // cached. If nothing is found it stays null, and the send methods then throw.
            get
            {
                if (clientNetManager == null)
                {
                    if (SpringIoc.Cxt != null)
                        if (SpringIoc.Cxt.ContainsObject("ClientNetManager"))
                            clientNetManager = SpringIoc.Cxt["ClientNetManager"] as ClientNetManager;
                }
                return clientNetManager;
            }
            set { clientNetManager = value; }
        }

        /// <summary>
        /// 发送对象到服务器，预估现在服务器返回时间可以接受
        /// </summary>
        /// <param name="obj"></param>
        public void Send2Server(Object obj, byte bagType,int syncId)
        {
            // No callback is given, so the packet is sent fire-and-forget and there is nothing to
            // wait on.
            this.Send2Server(obj, bagType, null, null, null, 5, syncId);
        }

        /// <summary>
        /// 发送对象到服务器，预估现在服务器返回时间可以接受
        /// </summary>
        /// <param name="obj"></param>
        public virtual int Send2Server(Object obj, byte bagType, WaitCallback postProc = null, Control uiInvokeCtrl = null, Object para = null, int responseSecds = 5, int syncId = -1)
        { 
            GeneralNetBag bag=NetWorkCommon.SerialObj2Bag(obj);
            bag.MsgType = bagType;
            return Send2Server(bag, postProc,uiInvokeCtrl, para, responseSecds, syncId);
        }

        /// <summary>
        /// 发送协议包
        /// </summary>
        /// <param name="bag"></param>
        public int Send2Server(ProtocalBag bag, WaitCallback postProc = null, Control uiInvokeCtrl = null, Object para = null, int responseSecds = 5, int syncId = -1)
        {
            // Without a callback nothing is tracked: the packet is sent only when connected, and
            // -1 is returned.
            if (postProc == null)
            {
                if (ClientNetManager.IsConnected)
                {
                    bag.syncId = syncId;
                    ClientNetManager.SendToServer(bag);
                }
                return -1;
            }
            else
            {
                int retSyncId = syncId;
                //同步处理
                ClientCmdInfo cmdInfo = new ClientCmdInfo();
                cmdInfo.bag = bag;
                cmdInfo.postProc = postProc;
                cmdInfo.responseSecds = responseSecds;
                cmdInfo.para = para;
                cmdInfo.uiInvokeCtrl = uiInvokeCtrl;
                // -1 means choose an id. The ClientCmdInfo hash code is used, and the packet
                // carries the same id so the reply can be matched.
                if (retSyncId == -1)
                {
                    cmdInfo.bag.syncId = cmdInfo.syncId = cmdInfo.GetHashCode();
                    retSyncId = cmdInfo.syncId;
                }
                else
                    cmdInfo.bag.syncId = cmdInfo.syncId = retSyncId;
                lock (cmdBags)
                {
                    // If the id is already pending, the earlier entry is kept and this request is
                    // not registered.
                    if(!cmdBags.ContainsKey(bag.syncId))
                        cmdBags.Add(bag.syncId, cmdInfo);
                }
                cmdInfo.dtSend = DateTime.Now;
                // The entry stays registered even when not connected, so the caller still gets a
                // TimeOut callback after responseSecds.
                if (ClientNetManager.IsConnected)
                    ClientNetManager.SendToServer(bag);
                return retSyncId;
            }
        }

        /// <summary>
        /// 发送协议包到服务器，同步，异步使用回调处理
        /// </summary>
        /// <param name="bas"></param>
        /// <param name="postProc"></param>
        /// <param name="para"></param>
        public ProtocalBag Send2ServerSync(Object obj,byte bagType,int respSecs = 5)
        {
            // paras[0] holds the event that SyncRet sets, and paras[1] receives the reply, which
            // stays null on timeout or cancel.
            Object[] paras = new object[2];
            ManualResetEvent event1 = new ManualResetEvent(false);
            paras[0] = event1;
            Send2Server(obj, bagType, SyncRet, null, paras, respSecs, -1);
            // There is no wait limit here; the wait ends when a reply arrives or the timeout sweep
            // reports TimeOut after respSecs.
            event1.WaitOne();
            return paras[1] as ProtocalBag;
        }

        private void SyncRet(Object para)
        {
            ClientCmdInfo cinfo = para as ClientCmdInfo;
            Object[] oo = cinfo.para as Object[];
            if (cinfo.result == ClientCmdResult.OK)
            { 
                oo[1]=cinfo.retBag;
            }
            (oo[0] as ManualResetEvent).Set();
        }

        /// <summary>
        /// 取消等待
        /// </summary>
        /// <param name="syncId"></param>
        public void CancelWait(int syncId)
        {
            // getDinfo removes the entry, so a reply arriving later is ignored.
            ClientCmdInfo cinfo= getDinfo(syncId);
            if (cinfo != null)
            {
                if (cinfo.postProc != null)
                {
                    cinfo.result = ClientCmdResult.Cancel;
                    ThreadPool.QueueUserWorkItem(retPost, cinfo);
                }
            }
        }

        protected virtual void retPost(Object para)
        {
            ClientCmdInfo cinfo = para as ClientCmdInfo;  
            if (cinfo.uiInvokeCtrl != null)
            {
                // BeginInvoke runs postProc on the control's UI thread with the ClientCmdInfo as
                // argument; without a control it runs on the current pool thread.
                cinfo.uiInvokeCtrl.BeginInvoke(cinfo.postProc, cinfo);
            }
            else
                cinfo.postProc(cinfo);
        }

        /// <summary>
        /// 指令消息广播
        /// </summary>
        /// <param name="msg"></param>
        public void BroadcastMsg(CMsg msg)
        {
            this.ExeInstruction(msg);
        }

        protected ClientNetManager clientNetManager = null;

        /// <summary>
        /// Pending requests keyed by syncId, and every access locks the dictionary itself.
        /// </summary>
        protected Dictionary<int, ClientCmdInfo> cmdBags = new Dictionary<int, ClientCmdInfo>();

        protected ClientCmdInfo getDinfo(int syncId)
        {
            ClientCmdInfo cinfo = null;
            lock (cmdBags)
            {
                if (cmdBags.ContainsKey(syncId))
                {
                    cinfo = cmdBags[syncId];
                    cmdBags.Remove(syncId);
                }
            }
            return cinfo;
        }


        protected override void ProcessEachMsg(IMsg msg)
        {
            try
            {
                // Only packets whose syncId is pending are acted on, and others pass through
                // unchanged.
                if (msg.MsgType == EMsgType.ProtocalBag)
                {
                    ClientCmdInfo cinfo = getDinfo((msg.MsgContent as ProtocalBag).syncId);
                    if (cinfo != null)
                    {
                        if (cinfo.postProc != null)
                        {
                            cinfo.result = ClientCmdResult.OK;
                            cinfo.retBag = msg.MsgContent as ProtocalBag;
                            ThreadPool.QueueUserWorkItem(retPost, cinfo);
                        }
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

        protected override void AfterProcessMsgQueue()
        {
            try
            {


                DateTime curr = DateTime.Now;
                List<ClientCmdInfo> cinfos=null;
                lock (cmdBags)
                {
                    // A copy of the pending requests is taken so callbacks are queued outside the
                    // lock.
                    cinfos=cmdBags.Values.ToList();
                }
                
                foreach (ClientCmdInfo item in cinfos)
                {
                    // Example: with responseSecds 5 and a send 6 s ago, 6 > 5, so TimeOut is
                    // reported. getDinfo again decides against a reply that was handled in the
                    // meantime.
                    if ((curr - item.dtSend).TotalSeconds > item.responseSecds)
                    {
                        ClientCmdInfo cinfo = getDinfo(item.syncId);
                        if (cinfo != null)
                        {
                            if (cinfo.postProc != null)
                            {
                                cinfo.result = ClientCmdResult.TimeOut;
                                ThreadPool.QueueUserWorkItem(retPost, cinfo);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
