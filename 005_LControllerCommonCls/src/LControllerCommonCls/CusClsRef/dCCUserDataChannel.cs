/*
 * Connects the program to a DCC server and keeps a user-data path open to one monitored DTU. Start
 * wires the analyser and dispatcher to each other, with this object as the dispatcher's
 * broadcaster, and restores the DTU list and current DTU from the config file; Stop writes them
 * back. Link events from the dispatcher come back through BroadcastMsg and go on to the form
 * broadcaster. Payloads from the current DTU go into userDataQueue, which RecvData drains under
 * the same lock, feeding each chunk to the resolver until a packet completes or the wait runs out.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PeldeZa.CusClass;
using PeldeZa.CusClass.DCCLink;
using System.Threading;
using System.Windows.Forms;
using VelriFen.QForA;
using VelriFen.WorkFlow;
using LControllerCommonCls.WorkFlow;
using System.Net;
using VelriFen.NetWork;
using VelriFen.Globals;

namespace LControllerCommonCls.CusClsRef
{
    /// <summary>
    /// Implements IMsgBroadCastor so Start can register it as the dispatcher's broadcaster, which
    /// routes every dispatcher message through BroadcastMsg below.
    /// </summary>
    public class DCCUserDataChannel : GeneralProcessFlowLocal, IDataChannel, IMsgBroadCastor
    {
        #region IDataChannel 成员
        /// <summary>
        /// Backing delegates for AfterClosed and AfterOpened, swapped atomically by the event
        /// accessors.
        /// </summary>
        private afterProcess afterClosed;
        private afterProcess afterOpened;

        //当前选中监控的dtu串口ID
        public string curMonitorDTUID = "";

        /// <summary>
        /// Shared by BroadcastMsg (producer) and RecvData/ClearBrokenData (consumers); every access
        /// takes a Monitor lock on the queue object itself.
        /// </summary>
        protected Queue<byte[]> userDataQueue = new Queue<byte[]>();     //用户数据包回传队列  

        //带协议头的数据包分析器客户端
        public dccAnalyserForClient dccAnalyserForC = new dccAnalyserForClient();

        //客户端链路数据包分发器
        public DCCClientBagDispather dispather = new DCCClientBagDispather();

        /// <summary>
        /// Status text for the UI; Open sets it to a connecting or error text, and BroadcastMsg
        /// updates it on connect and disconnect messages.
        /// </summary>
        public string openError = "断开";

        /// <summary>
        /// The UI broadcast happens even for an empty id, so clearing the selection is announced;
        /// the server request is sent only for a non-empty id.
        /// </summary>
        public void SetCurMonitorDTU(string dtuID)
        {
            curMonitorDTUID = dtuID;

            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.CurMonitorDTU;
            msg.MsgContent = dispather.GetDTUInfo(dtuID);
            msg.Para3 = curMonitorDTUID;

            env.frmMsgBroadcastor.BroadcastMsg(msg);

            //发送设置监控dtu采集器的消息到服务器端
            if (dtuID != null && dtuID != "")
                dispather.SendDCMonitorDTUInfo(curMonitorDTUID);
        }

        /// <summary>
        /// Registered in Start as dispather.afterDelMonitorDTU; when the deleted DTU is the current
        /// one it switches to whatever id dispather.dtuids holds first at that moment, or to ""
        /// when the list is empty.
        /// </summary>
        protected void afterCurMonitorDeled(object para, object retPara)
        {
            String dtuid = (String)para;
            if (dtuid != null && dtuid != "" && dtuid == curMonitorDTUID)
            {
                String strDtuid = "";
                if (dispather.dtuids != null && dispather.dtuids.Count > 0)
                {
                    strDtuid = dispather.dtuids[0];
                }
                SetCurMonitorDTU(strDtuid);
            }
        }

        /// <summary>
        /// Incoming DTU bags are filtered rather than forwarded; all other message types reach
        /// env.frmMsgBroadcastor, the two link messages after updating openError.
        /// </summary>
        public void BroadcastMsg(CMsg msg)
        {
            switch (msg.MsgType)
            {
                case EMsgType.rcvedDCCBag:
                    {
                        DCCProtocalBag pro = msg.MsgContent as DCCProtocalBag;
                        // Only the payload bytes Cnt are queued, so RecvData sees user data
                        // without the protocol header; bags for other DTUs are dropped here.
                        if (pro.DTUID == curMonitorDTUID)//如果是当前监测dtu采集器的数据，则回传到用户
                        {
                            bool bDisableLockFlag = false;
                            try
                            {
                                // The ref flag makes the finally block release the lock only if
                                // Enter actually acquired it.
                                Monitor.Enter(userDataQueue, ref bDisableLockFlag);
                                userDataQueue.Enqueue(pro.Cnt);
                            }
                            finally
                            {
                                if (bDisableLockFlag)
                                    Monitor.Exit(userDataQueue);
                            }
                        }

                    }
                    break;
                // The connected text is set only when the dispatcher confirms the link; the
                // message is forwarded either way.
                case EMsgType.异断连接DCC:
                    if (dispather.IsConnected)
                    {
                        openError = "正常连接";
                    }
                    env.frmMsgBroadcastor.BroadcastMsg(msg);
                    break;
                case EMsgType.断开与DCC的连接:
                    if(!dispather.IsConnected)
                    {
                        openError = "断开";
                    }
                    env.frmMsgBroadcastor.BroadcastMsg(msg);
                    break;
                default:
                    env.frmMsgBroadcastor.BroadcastMsg(msg);
                    break;
            }
        }

        /// <summary>
        /// All cross-references are assigned before either Start call, so each object already holds
        /// its partners when it starts; any exception anywhere in this method is swallowed.
        /// </summary>
        public override void Start()
        {
            try
            {
                //关联dtu监控列表删除通知
                dispather.afterDelMonitorDTU = new afterProcess(afterCurMonitorDeled);
                //关联消息广播器
                dispather.frmMsgBroadcastor = this;
                //关联中心分析器
                dispather.dccAnalyserForC = dccAnalyserForC;
                //关联日志文件
                dccAnalyserForC.msgBroadcastor = dispather;
                dccAnalyserForC.log = env.logFile;

                // TryParse writes 0 into the field when the key is missing or not a number,
                // overwriting whatever value it held.
                int.TryParse(env.AppCfgFile.GetValue("exceptionBreakRelinkTimes"), out dispather.exceptionBreakRelinkTimes);
                int.TryParse(env.AppCfgFile.GetValue("relinkInterval"), out dispather.relinkInterval);

                dccAnalyserForC.Start();

                dispather.Start();

                
                //恢复dtu监控列表
                String dtus = env.AppCfgFile.GetValue("DTUList");
                String curDTUID = env.AppCfgFile.GetValue("当前DTUID");
                try
                {
                    if (dtus != "")
                    {
                        // Empty entries from the split are skipped, so "A,,B" adds A and B.
                        String[] str = dtus.Split(",".ToCharArray());
                        foreach (String strdtu in str)
                        {
                            if (strdtu != null && strdtu != "")
                            {
                                dispather.AddMonitorDTU(strdtu);
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                }
                // The current DTU is restored after the list, so SetCurMonitorDTU can look up its
                // info in the dispatcher.
                if (curDTUID != null && curDTUID != "")
                    SetCurMonitorDTU(curDTUID);//控制采集器开始监测数据
            }
            catch (Exception exp)
            {
            }
        }

        /// <summary>
        /// Saves the list as a comma-joined string and the current id under the same keys Start
        /// reads, before the link and both workers are stopped.
        /// </summary>
        public override void Stop()
        {
            String dtus = CCommon.StrListToStr(dispather.dtuids, ",", null, false);
            env.AppCfgFile.SetValue("DTUList", dtus);
            env.AppCfgFile.SetValue("当前DTUID", curMonitorDTUID);

            if (dccAnalyserForC.IsConnected)
                dccAnalyserForC.CloseLinkToServer();
            dccAnalyserForC.Stop();
            dispather.Stop();
        }

        /// <summary>
        /// 仅仅是关闭通道,不是将所有数据资源都释放 如此关闭了还可以Open回来
        /// 不释放的目的是避免用户需要重新新建一个连接对象的麻烦
        /// </summary>
        public void Close()
        {
            // Only the link is closed; the analyser and dispatcher keep running, and AfterClosed
            // fires even if no link was open.
            if (dccAnalyserForC.IsConnected)
                dccAnalyserForC.CloseLinkToServer();
            if (afterClosed != null)
                afterClosed(this, null);
        }


        /// <summary>
        /// Lock-free subscribe: read the current delegate, build the combined one, and store it
        /// only if the field is still unchanged, otherwise retry, so concurrent subscribers cannot
        /// overwrite each other.
        /// </summary>
        public event afterProcess AfterClosed
        {
            add
            {
                afterProcess orign;
                afterProcess news;
                do
                {
                    orign = afterClosed;
                    news = (afterProcess)Delegate.Combine(orign, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref afterClosed, news, orign) != orign);
            }
            remove
            {
                afterProcess orign;
                afterProcess news;
                do
                {
                    orign = afterClosed;
                    news = (afterProcess)Delegate.Remove(orign, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref afterClosed, news, orign) != orign);
            }
        }

        /// <summary>
        /// Reflects the dispatcher's connection state, not the analyser that Open uses to open the
        /// link.
        /// </summary>
        public bool IsOpened
        {
            get { return dispather.IsConnected; }
        }
        //连接socket 服务器
        public bool Open()
        {
            // Each address failure sets openError and broadcasts an 异断连接DCC message so listeners
            // can show the text, then returns false; port failures set openError but do not
            // broadcast.
            try
            {
                CMsg pCMsg = new CMsg();
                pCMsg.MsgType = EMsgType.异断连接DCC;

                string strIp = "";
                openError = env.res.GetString("正在连接...");
                bool bDSNISP = false;
                if (env.model.isIpOrDsn)//如果IP有效
                {
                    if (!CDataValidator.IsIP(env.model.ipAddr))
                    {
                        openError = env.res.GetString("IP地址不符合要求");
                        BroadcastMsg(pCMsg);

                        return false;
                    }
                    strIp = env.model.ipAddr;

                }
                else//尝试用DNS域名获取IP
                {
                    if (env.model.dsn == "")
                    {
                        openError = env.res.GetString("域名不能为空");
                        BroadcastMsg(pCMsg);

                        return false;
                    }
                    // The data-center option is replaced by the configured host name. Only a local
                    // copy is replaced, so env.model.dsn keeps the option text for later calls.
                    string strDsn = env.model.dsn;
                    if (strDsn == env.res.GetString("连接到厂家数据中心"))
                    {
                        bDSNISP = true;
                        strDsn = env.AppCfgFile.GetValue("DSNP");
                    }
                    if (CDataValidator.IsDNSName(strDsn))
                    {
                        // Only the first address Dns.GetHostAddresses returns is used.
                        IPAddress[] ips = Dns.GetHostAddresses(strDsn);
                        if (ips != null && ips.Length > 0)
                            strIp = ips[0].ToString();
                        else
                        {
                            openError = env.res.GetString("此域名不存在");
                            BroadcastMsg(pCMsg);

                            return false;
                        }
                    }
                    else
                    {
                        openError = env.res.GetString("非有效域名");
                        BroadcastMsg(pCMsg);
                        return false;
                    }
                }
                string strPort = env.model.dccPort;
                int ret_port = -1;
                // The data-center choice takes port and credentials from the config keys instead
                // of the model.
                if(!env.model.isIpOrDsn && bDSNISP)
                {
                    strPort = env.AppCfgFile.GetValue("端口号P");
                }
                if (strPort=="")
                {
                    openError = env.res.GetString("Please input tcp port.");
                    return false;
                }
                // A non-numeric port makes int.Parse throw, which the outer catch turns into
                // false; "8080" passes, while "0" and "70000" fail the range check below, which
                // also rejects 65535.
                ret_port = int.Parse(strPort);
                if (ret_port <= 0 || ret_port > 65534)
                {
                    openError = env.res.GetString("Please input legal tcp port.(1~65534)");
                    return false;
                }

                if (!env.model.isIpOrDsn && bDSNISP)
                {
                    dispather.dccUserName = env.AppCfgFile.GetValue("用户名P");
                    dispather.dccPwd = env.AppCfgFile.GetValue("密码P");
                }
                else
                {
                    dispather.dccUserName = env.model.dccUserName;
                    dispather.dccPwd = env.model.dccPwd;
                }

                // After the link call, AfterOpened is raised and true returned right away.
                if (strIp != "" && ret_port > 0)
                    env.model.dccChannel.dccAnalyserForC.OpenLinkToServer(strIp, (ushort)ret_port);

                if (afterOpened != null)
                    afterOpened(this, null);
                return true;
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        public event afterProcess AfterOpened
        {
            add
            {
                afterProcess orign;
                afterProcess news;
                do
                {
                    orign = afterOpened;
                    news = (afterProcess)Delegate.Combine(orign, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref afterOpened, news, orign) != orign);
            }
            remove
            {
                afterProcess orign;
                afterProcess news;
                do
                {
                    orign = afterOpened;
                    news = (afterProcess)Delegate.Remove(orign, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref afterOpened, news, orign) != orign);
            }
        }

        /// <summary>
        /// Called with the accumulated buffer, the caller's resolveRef and a by-ref result; its
        /// return code drives RecvData.
        /// </summary>
        protected DelResolveRecvBuff _resolver = null;

        public DelResolveRecvBuff resolver
        {
            set
            {
                _resolver = value;
            }
            get
            {
                return _resolver;
            }
        }

        /// <summary>
        /// Collects every chunk of one RecvData call so the resolver always sees the whole reply so
        /// far; cleared at the start of each call and by ClearBrokenData.
        /// </summary>
        protected CusByteArray recvBuff = new CusByteArray();

        /// <summary>
        /// Polls the queue every 50 ms and returns the resolved object, or null when no resolver is
        /// set, the operation is cancelled, the resolver reports an error or responseTime
        /// milliseconds pass. Example: responseTime 3000, an incomplete chunk at 200 ms keeps
        /// waiting, and with nothing more the call returns null on the first poll after 3000 ms.
        /// </summary>
        public object RecvData(int responseTime,object resolveRef)//同步
        {
            if (resolver == null) return null;

            recvBuff.Clear();

            object result = null;

            int bRet = 0;//bRet为1未解析完，继续等待接收，为2完成一个包，其他为出错

            long begTimeTicks = Environment.TickCount;
            long curTimeTicks = begTimeTicks;
            long curOpTime = begTimeTicks;

            while (true)
            {
                // The sleep comes before the first check, so even data already queued waits at
                // least 50 ms.
                Thread.Sleep(50);

                // The flag is read on every pass and never reset here, so it stays set until the
                // caller clears it.
                if (bOpCanceled)
                    return null;

                byte[] new_rcv = null;
                bool bDisableLockFlag = false;
                try
                {
                    Monitor.Enter(userDataQueue, ref bDisableLockFlag);
                    if (userDataQueue.Count > 0)
                    {
                        new_rcv = (byte[])userDataQueue.Dequeue();
                    }
                }
                finally
                {
                    if (bDisableLockFlag)
                        Monitor.Exit(userDataQueue);
                }

                if (new_rcv != null)
                {
                    recvBuff.Add(new_rcv);

                    bRet = resolver(recvBuff, resolveRef,ref result);
                    
                    if (bRet == 1)
                    {
                        curTimeTicks = Environment.TickCount;
                        // Elapsed milliseconds since the call began, not since the last chunk, so
                        // a reply trickling in still ends at responseTime. Example: begin 1000,
                        // now 1500 gives 500.
                        if (unchecked((uint)((int)curTimeTicks - (int)begTimeTicks)) < responseTime)
                        {
                            continue;
                        }
                        else return null;
                    }
                    else
                    {
                        if (bRet == 2)//完成1个包
                        {
                            return result;
                        }
                        else return null;//出错;
                    }

                }
                else//end if 没有读到
                {
                    curTimeTicks = Environment.TickCount;
                    // Casting the int difference to uint keeps the result correct when TickCount
                    // wraps: begin int.MaxValue - 10 and now int.MinValue + 40 gives 51.
                    if (unchecked((uint)((int)curTimeTicks - (int)begTimeTicks)) < responseTime)
                        continue;
                    else
                        return null;
                }
            }//END WHILE

        }//END RecvData

        /// <summary>
        /// Does nothing without a current DTU; otherwise data must be a byte array, which is
        /// wrapped in a bag addressed to the current DTU and sent through the analyser.
        /// </summary>
        public void SendData(Object data)//同步
        {
            if (curMonitorDTUID == null || curMonitorDTUID == "") return;

            DCCProtocalBag dccBag = new DCCProtocalBag();
            dccBag.MsgType = 16;
            dccBag.DTUID = curMonitorDTUID;
            dccBag.Cnt = (byte[])data;
            dccBag.CntLen = (ushort)dccBag.Cnt.Length;

            dccAnalyserForC.SendToDCCServer(dccBag);
        }

        public void ClearBrokenData()//清除仅有可能具有故障的数据，用于下次分析
        {
            bool bDisableLockFlag = false;
            try
            {
                // The queue and the receive buffer are cleared under the same lock, so no chunk is
                // queued between the two clears.
                Monitor.Enter(userDataQueue, ref bDisableLockFlag);
                userDataQueue.Clear();
                recvBuff.Clear();
            }
            finally
            {
                if (bDisableLockFlag)
                    Monitor.Exit(userDataQueue);
            }
        }

        /// <summary>
        /// Cancellation flag read by RecvData on every polling pass.
        /// </summary>
        public bool bOpCanceled
        {
            set
            {
                _bOpCanceled = value;
            }
            get
            {
                return _bOpCanceled;
            }
        }
        /// <summary>
        /// Stored only; nothing in this class reads it.
        /// </summary>
        public bool bIsBusy
        {
            set
            {
                _bIsBusy = value;
            }
            get
            {
                return _bIsBusy;
            }
        }
        protected bool _bOpCanceled = false;
        protected bool _bIsBusy = false;
        /// <summary>
        /// Stored only; nothing in this class reads it.
        /// </summary>
        protected bool bNewOpened = false;
        public bool BNewOpened
        {
            set
            {
                bNewOpened = value;
            }
            get
            {
                return bNewOpened;
            }
        }

        #endregion
    }
}
