/*
 * Carries request and response bytes over a link to a DCC server. Open picks the address and
 * credentials from LinkModel or from the configuration and asks dccAnalyserForC to connect.
 * SendData wraps bytes in a DCCProtocalBag for the current monitored unit, and RecvData waits for
 * the reply. Start links the parts into a chain: dccAnalyserForC reports to dispather, and its
 * asynchronous resolver feeds bagResovlerRoute, which passes bags on to dispather. dispather
 * reports back to this object, whose BroadcastMsg queues reply payloads for RecvData. Start and
 * Stop restore and save the watched units through the application configuration.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen;
using VelriFen.NetWork;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame;
using System.Threading;
using VelriFen.Globals;
using System.Net.Sockets;
using System.Net;
using VelriFen.QForA;
using PeldeZa.CusClass;
using PeldeZa.CusClass.DCCLink;

namespace CommManager.CusCls
{
    public class DCCUserDataChannel : GeneralProcessFlowEnv, IDataChannel, CommManager.CusCls.General.IDCCSetCurDTU, IMsgBroadCastor
    {
        #region 定义变量
        /// <summary>
        /// Id of the monitored unit; an empty string means none, and SendData then sends nothing.
        /// </summary>
        protected string _curMonitorDTUID = "";
        public IMsgBroadCastor bagMsgPipe = null;
        /// <summary>
        /// Filled by BroadcastMsg and drained by RecvData and ClearBrokenData; every access in this
        /// class locks the queue itself.
        /// </summary>
        protected Queue<byte[]> userDataQueue = new Queue<byte[]>();
        public dccAnalyserForClient dccAnalyserForC = new dccAnalyserForClient();
        public DCCClientBagDispather dispather = new DCCClientBagDispather();
        public DCCBagResolverImdia bagResovlerRoute = new DCCBagResolverImdia();
        protected LinkModel linkModel = null;
        /// <summary>
        /// Link status text, rewritten by Open and by the connection branches of BroadcastMsg; it
        /// starts as the same text the disconnect branch sets.
        /// </summary>
        public string openError = "断开";
        #endregion

        #region DCCD客户端接收数据相关


        /// <summary>
        /// Collects the chunks of one RecvData call so the resolver can see a reply split over
        /// several bags; cleared when each call starts.
        /// </summary>
        protected CusByteArray recvBuff = new CusByteArray();
        protected DelResolveRecvBuff _resolver = null;
        /// <summary>
        /// Polled by RecvData on each 50 ms pass; setting it makes a waiting RecvData return null.
        /// </summary>
        protected bool _bOpCanceled = false;
        protected bool _bIsBusy = false;



        #endregion

        #region dccd测试时使用

        /// <summary>
        /// Announces the new unit to the UI pipe with dispather's info for it, even when the id is
        /// empty; only a non-empty id is also sent to the server.
        /// </summary>
        public void SetCurMonitorDTU(String dtuID)
        {
            _curMonitorDTUID = dtuID;

            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.CurMonitorDTU;
            msg.MsgContent = dispather.GetDTUInfo(dtuID);
            msg.Para3 = _curMonitorDTUID;

            GeneralProcessFlowEnv.env.UIMsgInPipe.BroadcastMsg(msg);

            if (dtuID != null && dtuID != "")
                dispather.SendDCMonitorDTUInfo(_curMonitorDTUID);
        }

        //监视的厂家DTU的处理
        protected void afterCurMonitorDeled(object para, object retPara)
        {
            // Callback given to dispather in Start, with the removed id in para. Only removing the
            // current unit changes anything: the first id left in dispather.dtuids becomes
            // current, or "" if none is left. Example: watching A, with B and C left after A goes,
            // B becomes current.
            string _delID = (string)para;
            if (_delID != null && _delID != "" && _delID == _curMonitorDTUID)
            {
                string _newID = "";
                if (dispather.dtuids != null && dispather.dtuids.Count > 0)
                {
                    _newID = dispather.dtuids[0];
                }
                SetCurMonitorDTU(_newID);
            }
        }
        #endregion

        #region 实现IMsgBroadCastor接口

        /// <summary>
        /// Received bags go only to bagMsgPipe, never to the UI pipe; every other message type
        /// reaches env.UIMsgInPipe, some after openError is updated.
        /// </summary>
        public void BroadcastMsg(CMsg msg)
        {
            switch(msg.MsgType)
            {
                case EMsgType.rcvedDCCBag:
            {
                DCCProtocalBag bag = (DCCProtocalBag)msg.MsgContent;
                // Only bags from the current unit, and only while LinkModel.DataChIndex is 3,
                // reach the queue that RecvData reads; the payload is copied into a new array
                // before queuing.
                if (bag.DTUID == _curMonitorDTUID)
                { 
                    if (this.LinkModel != null)
                    {
                        if (this.LinkModel.DataChIndex == 3)
                        {
                            byte[] _bytes = new byte[bag.Cnt.Length];
                            Array.Copy(bag.Cnt, _bytes, bag.Cnt.Length);
                            lock (userDataQueue)
                            {
                                userDataQueue.Enqueue(_bytes);
                            }
                        }
                    }
                }
                if (bagMsgPipe != null)
                    bagMsgPipe.BroadcastMsg(msg);
                break;
             }
                case EMsgType.异断连接DCC:
                 {
                    // The message is forwarded either way. It comes without content when the server
                    // could not be reached, and with some when the link closed or the logon failed.
                    if (dispather.IsConnected)
                        {
                            openError = "正常连接";//正常连接
                        }
                    else
                        openError = msg.MsgContent == null ? "连接数据中心失败" : "数据中心拒绝登录";
                    env.UIMsgInPipe.BroadcastMsg(msg);
                    break;
                 }
                case EMsgType.断开与DCC的连接:
                 {
                    // openError is reset only when dispather reports no connection; otherwise it
                    // keeps its last text.
                    if (!dispather.IsConnected)
                        {
                           openError = "断开";
                        }
                    env.UIMsgInPipe.BroadcastMsg(msg);
                    break;
                 }
                default:
                    {
                        env.UIMsgInPipe.BroadcastMsg(msg);
                        break;
                    }
            }

        }
        #endregion

        #region IDataChannel接口实现

        public override void Start()
        {
            // Any exception is swallowed, so a failure part-way leaves the later steps undone
            // while Start still returns normally.
            try
            {
                dispather.afterDelMonitorDTU = new afterProcess(afterCurMonitorDeled);
                dispather.frmMsgBroadcastor = this;
                dispather.dccAnalyserForC = dccAnalyserForC;
                dccAnalyserForC.msgBroadcastor = dispather;
                DCCBagResolverAsyn resolver = new DCCBagResolverAsyn();
                dccAnalyserForC.Resolver = resolver;
                resolver.dataMsgPipe = bagResovlerRoute;
                bagResovlerRoute.dccBagMsgPipe = dispather;
                dccAnalyserForC.log = GeneralProcessFlowEnv.env.LogWraper.LogFile;
                // int.TryParse writes 0 into the field when the key is missing or not a number.
                int.TryParse(GeneralProcessFlowEnv.env.AppCfg.GetValue("exceptionBreakRelinkTimes"), out dispather.exceptionBreakRelinkTimes);
                int.TryParse(GeneralProcessFlowEnv.env.AppCfg.GetValue("relinkInterval"), out dispather.relinkInterval);
                // The unit list below is restored only after the route, the analyser and dispather
                // have all been started.
                bagResovlerRoute.Start();

                dccAnalyserForC.Start();
                dispather.Start();

                // The watched units and the current one as Stop saved them; the current one is
                // set after the list so that it is announced to the server with its entry.
                string dtus = env.AppCfg.GetValue("DTUList");
                string curDTUID = env.AppCfg.GetValue("当前DTUID");
                if (dtus != null && dtus != "")
                    foreach (string strdtu in dtus.Split(','))
                        if (strdtu != "")
                            dispather.AddMonitorDTU(strdtu);
                if (curDTUID != null && curDTUID != "")
                    SetCurMonitorDTU(curDTUID);
            }
            catch (Exception)
            {
            }
        }

        public override void Stop()
        {
            // The watched units and the current one are kept for the next Start.
            env.AppCfg.SetValue("DTUList", CCommon.StrListToStr(dispather.dtuids, ",", null, false));
            env.AppCfg.SetValue("当前DTUID", _curMonitorDTUID);
            if (dccAnalyserForC.IsConnected)
                dccAnalyserForC.CloseLinkToServer();
            dccAnalyserForC.Stop();
            bagResovlerRoute.Stop();
            dispather.Stop();
        }

        /// <summary>
        /// Closes only the server link and raises AfterClosed; unlike Stop, it stops no part and
        /// saves nothing.
        /// </summary>
        public void Close()
        {
            if (dccAnalyserForC.IsConnected)
                dccAnalyserForC.CloseLinkToServer();
            if (AfterClosed != null)
                AfterClosed(this, null);
        }

        /// <summary>
        /// Reflects dispather's view of the link, not Open's result, since Open returns once the
        /// connection request is issued.
        /// </summary>
        public bool IsOpened
        {
            get
            {
                return dispather.IsConnected;
            }
        }

        virtual public LinkModel LinkModel
        {
            get
            {
                // Fetched from SpringIoc.Cxt under the name "LinkModel" on first read and kept; a
                // value set through the setter is used instead, and null comes back when no
                // context or entry exists.
                if (linkModel == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("LinkModel"))
                    linkModel = SpringIoc.Cxt["LinkModel"] as LinkModel;
                return linkModel;
            }
            set
            {
                linkModel = value;
            }
        }

        /// <summary>
        /// Returns false when the address, name or port is rejected or any exception occurs, e.g. a
        /// null LinkModel, a non-numeric port in int.Parse or a failed Dns.GetHostAddresses. True
        /// means only that the request went to dccAnalyserForC and AfterOpened was raised.
        /// </summary>
        public bool Open()
        {
            try
            {
                CMsg openedMsg = new CMsg();
                // On address failures this content-less message goes through this object's
                // BroadcastMsg, whose branch then sets openError from dispather.IsConnected before
                // passing it to the UI.
                openedMsg.MsgType = EMsgType.异断连接DCC;
                string ip = "";

                openError = env.StrRes.GetString("正在连接...");
                bool bIpDsnP = false;
                string dsn = "";

                if (LinkModel.isIpOrDsn)
                {
                    if (!CDataValidator.IsIP(LinkModel.ipAddr))
                    {
                        openError = env.StrRes.GetString("IP地址不符合要求");
                        BroadcastMsg(openedMsg);
                        return false;
                    }
                    ip = LinkModel.ipAddr;
                }
                else
                {
                    if (LinkModel.dsn == "")
                    {
                        openError = env.StrRes.GetString("域名不能为空");
                        BroadcastMsg(openedMsg);
                        return false;
                    }
                    else
                    {
                        // A dsn equal to the localized text of 连接到厂家数据中心 switches host, port and
                        // credentials to the configuration keys DSNP, 端口号P, 用户名P and 密码P.
                        if (LinkModel.dsn == env.StrRes.GetString("连接到厂家数据中心"))
                        {
                            bIpDsnP = true;
                            dsn = env.AppCfg.GetValue("DSNP");
                        }
                        else
                            dsn = LinkModel.dsn;

                        if (CDataValidator.IsDNSName(dsn))
                        {
                            System.Net.IPAddress[] adds = Dns.GetHostAddresses(dsn);
                            if (adds != null && adds.Length > 0)
                                ip = adds[0].ToString();
                            else
                            {
                                openError = env.StrRes.GetString("此域名不存在");
                                BroadcastMsg(openedMsg);
                                return false;
                            }
                        }
                        else
                        {
                            openError = env.StrRes.GetString("非有效域名");
                            BroadcastMsg(openedMsg);
                            return false;
                        }
                    }
                }

                string strPort = LinkModel.dccPort;
                int port = -1;
                if (!LinkModel.isIpOrDsn && bIpDsnP)
                {
                    strPort = env.AppCfg.GetValue("端口号P");
                }
                if (strPort == "")
                {
                    openError = env.StrRes.GetString("Please input tcp port.");
                    return false;
                }
                port = int.Parse(strPort);
                // Accepted range is 1 to 65534, so the value fits the ushort used below; e.g. 8080
                // passes, while 0 or 70000 is rejected.
                if (port <= 0 || port > 65534)
                {
                    openError = env.StrRes.GetString("Please input legal tcp port.(1~65534)");
                    return false;
                }

                if (!LinkModel.isIpOrDsn && bIpDsnP)
                {
                    dispather.dccUserName = env.AppCfg.GetValue("用户名P");
                    dispather.dccPwd = env.AppCfg.GetValue("密码P");
                }
                else
                {
                    dispather.dccUserName = LinkModel.dccUserName;
                    dispather.dccPwd = LinkModel.dccPwd;
                }

                if (ip != "" && port > 0)
                    dccAnalyserForC.OpenLinkToServer(ip, (ushort)port);


                if (AfterOpened != null)
                    AfterOpened(this, null);



                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public DelResolveRecvBuff resolver
        {
            get
            {
                return _resolver;
            }
            set
            {
                _resolver = value;
            }
        }

        /// <summary>
        /// Returns null at once without a resolver. Each pass sleeps 50 ms, returns null if
        /// bOpCanceled is set, then takes at most one chunk. The resolver sees all of recvBuff each
        /// time: 1 waits for more, 2 returns respObj, any other value gives null.
        /// </summary>
        public object RecvData(int responseTime, object resolveRef)
        {
            if (resolver != null)
            {
                recvBuff.Clear();
                Object respObj = null;
                int result = 0;
                // dwOld never changes, so responseTime limits the whole call, not the gap between
                // chunks; e.g. 1000 allows about 20 passes.
                long dwOld = Environment.TickCount;
                long dwNow = 0;
                long dwStart = dwOld;

                while (true)
                {
                    System.Threading.Thread.Sleep(50);
                    if (bOpCanceled)
                    {
                        return null;
                    }
                    byte[] bs = null;
                    lock (userDataQueue)
                    {
                        if (userDataQueue.Count > 0)
                        {
                            bs = userDataQueue.Dequeue();
                        }
                    }
                    if (bs != null)
                    {
                        recvBuff.Add(bs);
                        result = resolver(recvBuff, resolveRef, ref respObj);
                        if (result == 1)
                        {
                            // continue skips the timeout test, so a pass that brings a partial
                            // reply never ends the wait.
                            continue;
                        }
                        else if (result == 2)
                        {
                            break;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    dwNow = Environment.TickCount;
                    // The difference is taken in 32 bits and read unsigned, so it stays right when
                    // TickCount wraps. Example: old 2147483600, now -2147483600 gives 96 ms.
                    if (unchecked((uint)((int)dwNow - (int)dwOld)) >= responseTime)
                    {
                        return null;
                    }
                }
                return respObj;
            }
            return null;
        }

        public void SendData(object data)
        {
            if (_curMonitorDTUID != null && _curMonitorDTUID != "")
            {
                SendDataThroughDTU(data, _curMonitorDTUID);
            }
        }

        /// <summary>
        /// data must be a byte[] or the cast throws; the bag gets MsgType 16, is addressed to
        /// dtuid, and stores the length in the ushort CntLen.
        /// </summary>
        public void SendDataThroughDTU(Object data, string dtuid)
        {
            DCCProtocalBag bag = new DCCProtocalBag();
            bag.MsgType = 16;
            bag.DTUID = dtuid;
            bag.Cnt = (byte[])data;
            bag.CntLen = (ushort)bag.Cnt.Length;
            dccAnalyserForC.SendToDCCServer(bag);
        }

        /// <summary>
        /// Clears the queued chunks and the partial buffer together under the queue lock.
        /// </summary>
        public void ClearBrokenData()
        {
            lock (userDataQueue)
            {
                userDataQueue.Clear();
                recvBuff.Clear();
            }
        }

        public bool bOpCanceled
        {
            get
            {
                return _bOpCanceled;
            }
            set
            {
                _bOpCanceled = value;
            }
        }

        /// <summary>
        /// Only stored; nothing in this class reads it.
        /// </summary>
        public bool bIsBusy
        {
            get
            {
                return _bIsBusy;
            }
            set
            {
                _bIsBusy = value;
            }
        }
        #endregion

        #region 事件
        public event afterProcess AfterClosed;

        public event afterProcess AfterOpened;
        #endregion

        /// <summary>
        /// Only stored; nothing in this class reads it.
        /// </summary>
        public bool BNewOpened
        {
            get
            {
                return bNewOpened;
            }
            set
            {
                bNewOpened = value;
            }
        }

        protected bool bNewOpened = false;

        /// <summary>
        /// Assigning goes through SetCurMonitorDTU, so the UI and the server are told too.
        /// </summary>
        public string curMonitorDTUID
        {
            set
            {
                SetCurMonitorDTU(value);
                
            }
            get
            {

                return _curMonitorDTUID;
            }
        }
    }
}
