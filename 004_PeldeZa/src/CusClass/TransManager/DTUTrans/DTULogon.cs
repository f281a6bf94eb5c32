/*
 * Handles DTU logon packets. The comma-separated ASCII content is parsed into a DTUInfoForDC and
 * the password is checked against the server configuration; a wrong password gets a FAIL reply. An
 * unknown ID is handed to dtuInfoMan to be added, and the DTUAdded callback then re-enters
 * DTUAddProcess with the outcome. A known, valid DTU gets an OK reply and has its record
 * refreshed. Its session is also bound to the record, any older connection is closed, and online
 * or offline notifications go to the analysers. The base packet handler always runs afterwards
 * through the finally block.
 */
using System;
using System.Net;
using System.Net.Sockets;

using VelriFen;
using VelriFen.Globals;
using VelriFen.WorkFlow;

using PeldeZa.CusClass.TransManager.DTUTrans;

namespace PeldeZa.CusClass.TransManager.DTUTrans
{
    /// <summary>
    /// DTU登录的消息处理
    /// </summary>
    public class DTULogon : DTUBagTrans
    {
        #region 构造函数
        public DTULogon()
        {
            //DTUTrans的构造函数已经创建了对象，并且开启了线程
            //每次处理的记录数
            eachProcessCount = 100;
        }
        #endregion

        #region 重载实现
        /// <summary>
        /// 处理DTU数据包
        /// </summary>
        /// <param name="bag"></param>
        protected override void ProcessDTUBagInQueue(DTUProtocalBag bag)
        {
            try
            {
                DTUInfoForDC dtuInfo = new DTUInfoForDC();
                // The field order is heartbeat interval, heartbeat timeout, type, ID, name, SIM
                // number and password, for example "60,180,T1,1001,Pump,S1,pwd". Fields beyond the
                // seventh are ignored.
                string[] strArr = StrHelper.AscArr2Str(bag.Cnt).Split(",".ToCharArray());
                // A packet with fewer than seven fields is dropped without any reply to the DTU; a
                // non-numeric heartbeat value throws and is only logged.
                if (strArr.Length < 7) return;
                int cnt = 0;
                dtuInfo.CurHBInterval = ushort.Parse(strArr[cnt++]);
                dtuInfo.CurHBTimeout = ushort.Parse(strArr[cnt++]);
                dtuInfo.DTUType = strArr[cnt++];
                dtuInfo.ID = strArr[cnt++];
                dtuInfo.DTUName = strArr[cnt++];
                dtuInfo.SimNo = strArr[cnt++];
                string sPwd = strArr[cnt++];//密码
                DTUInfoForDC dtuInfoInlist = env.trans.GetDTUInfo(dtuInfo.ID);
                if (dtuInfoInlist == null)
                {
                    // The name becomes the alias only for a DTU not yet registered; for a known
                    // DTU the parsed record serves only as a source of new values.
                    dtuInfo.Alias = dtuInfo.DTUName;//初始值
                }
                else
                {
                }
                // The password is checked before any registry change, so a rejected DTU leaves no
                // trace beyond the FAIL reply.
                if (sPwd == env.trans.serverCfger.DTULogonPwd)//口令正常
                {
                    DTUAddProcess(dtuInfoInlist, dtuInfo, bag);
                }
                else//口令不对
                {
                    ResponseDTU(false, bag);
                }
            }
            catch (Exception e)
            {
                env.WriteLogWithTime("DTULogon:" + e.Message);
            }
            finally
            {
                base.ProcessDTUBagInQueue(bag);
            }
        }
        #endregion

        #region 处理逻辑
        /// <summary>
        /// 处理DTU的登录：新DTU加入信息管理员队列，已有DTU更新信息并上线
        /// </summary>
        /// <param name="dtuInfoInlist"></param>
        /// <param name="dtuInfo"></param>
        /// <param name="bagRecved"></param>
        private void DTUAddProcess(DTUInfoForDC dtuInfoInlist,DTUInfoForDC dtuInfo,DTUProtocalBag bagRecved)
        {
            //处理新上线DTU
            if (dtuInfoInlist == null)
            {
                CMsg msg = new CMsg();
                msg.MsgType = EMsgType.MsgTrans_AddNoAliasDTU;
                msg.MsgContent = dtuInfo;
                // The packet travels in Para together with the parsed record because DTUAdded gets
                // only these objects back once dtuInfoMan finishes the add.
                msg.PostProcessor = DTUAdded;
                msg.Para = new object[] { dtuInfo, bagRecved };
                env.trans.dtuInfoMan.ExeInstruction(msg);
            }
            else//已有DTU
            {
                //此情况出现在已经登录之后， //关闭DTU登陆会话，然后DTU会话保持等待，时间过后，会话会被关掉，之后发起的登陆会出现此种情况
                if (!dtuInfoInlist.BIsValid)//是不合法的链接，说明DTU已经被Timeout加入回收队列
                {
                    // A stored record that is no longer valid gets its new connection closed with
                    // no reply, so the DTU has to log on again later.
                    env.WriteLogWithTime("closeLink,DTUAddProcess,link isn't valid, ID:" + dtuInfo.ID);
                    env.trans.dtuServices.dtuAnalyser.CloseLink(bagRecved.FromWhere);
                }
                else
                {
                    // OK is sent before the stored record is updated.
                    ResponseDTU(true, bagRecved);//链接是没有问题的情况下，返回登录成功
                    lock (dtuInfoInlist)
                    {
                        try
                        {
                            dtuInfoInlist.DTUName = dtuInfo.DTUName; ;
                            dtuInfoInlist.DTUType = dtuInfo.DTUType;
                            dtuInfoInlist.SimNo = dtuInfo.SimNo;
                            dtuInfoInlist.BIsOnline = true;
                            dtuInfoInlist.lastReceivedBagTime = bagRecved.recvTime;
                            dtuInfoInlist.hbTimeoutCount = 0;
                            dtuInfoInlist.DtLatestLogonTime = bagRecved.recvTime;
                            dtuInfoInlist.BHasLogon = true;
                            // Only one connection per DTU is kept. A different, still-connected
                            // session bound earlier is closed; a repeat logon on the same session
                            // skips this step.
                            if (dtuInfoInlist.relateDTUSession != null && dtuInfoInlist.relateDTUSession != bagRecved.FromWhere)
                            {
                                if (dtuInfoInlist.relateDTUSession.clientsocket.Connected)
                                {
                                    env.WriteLogWithTime("closelink,DTUAddProcess,close old link,ID:" + dtuInfoInlist.ID);
                                    env.trans.dtuServices.dtuAnalyser.CloseLink(dtuInfoInlist.relateDTUSession);
                                }
                            }
                            dtuInfoInlist.relateDTUSession = bagRecved.FromWhere;
                            // The endpoint is read from the new session's socket, so the stored
                            // address follows the most recent logon.
                            dtuInfoInlist.IpAddress = (IPEndPoint)bagRecved.FromWhere.clientsocket.RemoteEndPoint;
                            dtuInfoInlist.CurHBInterval = dtuInfo.CurHBInterval;
                            dtuInfoInlist.CurHBTimeout = dtuInfo.CurHBTimeout;

                        }
                        catch (Exception ex)
                        {
                            env.logFile.WriteLogWithCurTime("loginError:" + ex.Message);
                        }
                    }
                    //更新DTU会话状态-已经Logon
                    bagRecved.FromWhere.bIsValid = true;
                    bagRecved.FromWhere.AppObj = dtuInfoInlist.ID;
                    // If the socket dropped during processing, the record is marked offline and
                    // only the offline notification is sent, even though OK was already sent.
                    if (bagRecved.FromWhere.clientsocket.Connected)
                    {
                        //上线处理
                        env.trans.conAnalyser.DTUOnline(dtuInfoInlist);
                        env.trans.dccServices.dccAnalyser.DTUOnline(dtuInfoInlist);
                    }
                    else
                    {
                        lock (dtuInfoInlist)
                        {
                            dtuInfoInlist.BIsOnline = false;
                        }
                        env.trans.conAnalyser.DTUOffline(dtuInfoInlist);
                    }
                }
            }
        }
        /// <summary>
        /// 在DTU信息管理员队列中添加了一个DTU信息记录后的操作
        /// </summary>
        /// <param name="para"></param>
        private void DTUAdded(object para, object retPara)
        {
            object[] paras = (object[])para;
            DTUInfoForDC dtuInfo = (DTUInfoForDC)paras[0];
            DTUProtocalBag bagToDeal = (DTUProtocalBag)paras[1];
            EDTUAddOpResult opResult = (EDTUAddOpResult)retPara;
            if (opResult == EDTUAddOpResult.OK)//操作成功
            {
                // On a successful add, the stored record is the parsed record, so the same object
                // goes in as both arguments and takes the known-DTU path.
                DTUAddProcess(dtuInfo, dtuInfo, bagToDeal);                
            }
            else if(opResult == EDTUAddOpResult.Existing)//已经有DTU上线了
            {
                //重新取一下已经上线了的DTU
                DTUInfoForDC dtuInfoInlist=env.trans.GetDTUInfo(dtuInfo.ID);
                DTUAddProcess(dtuInfoInlist, dtuInfo, bagToDeal);
            }
            else if (opResult == EDTUAddOpResult.Error) 
            {
                // Only Error gets a FAIL reply; any other result leaves the DTU without an answer.
                ResponseDTU(false, bagToDeal);
            }
        }
        /// <summary>
        /// 回复DTU
        /// </summary>
        /// <param name="logon"></param>
        /// <param name="bagRcved"></param>
        private void ResponseDTU(bool logon, DTUProtocalBag bagRcved)
        {
            DTUProtocalBag bagToBack = new DTUProtocalBag();
            bagToBack.MsgType = (byte)EDTUProtocal.LogonRet;
            // The reply content is ASCII "OK" or "FAIL", so CntLen becomes 2 or 4, and the reply
            // goes back on the session the logon came from.
            if (logon) bagToBack.Cnt = StrHelper.Str2AscArr("OK");
            else bagToBack.Cnt = StrHelper.Str2AscArr("FAIL");
            bagToBack.CntLen = (ushort)bagToBack.Cnt.Length;
            bagToBack.SendTo = bagRcved.FromWhere;
            env.trans.dtuServices.dtuAnalyser.SendToDTU(bagToBack);
        }
        #endregion
    }
}
