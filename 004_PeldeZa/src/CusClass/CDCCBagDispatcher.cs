/*
 * Collects DCC protocol bags per client session and runs them through one worker loop.
 * DispatchProtocalBag feeds bags in as messages. threadRouteInternal moves up to 50 of them per
 * pass into a list keyed by the sending session. Each bag not yet delivered is marked Delivered
 * and passed once to DCCProtocalBagAnalyserAndDispatcher, which checks the session's rights and
 * then either answers the bag itself or hands it to a service under env.trans. A bag leaves its
 * list only after some code sets Finished, and sessions whose lists are empty are dropped in a
 * sweep about every three minutes.
 */
using System;
using System.Data;
using System.Collections;
using PeldeZa.WorkFlow;
using VelriFen;
using Globals = VelriFen.Globals;
using VelriFen.WorkFlow;
using VelriFen.NetWork;
using System.Threading;
using System.Collections.Generic;
using System.Linq;


namespace PeldeZa.CusClass
{
    public class CDCCBagDispatcher:CWorkFlowLocal
    {
        /// <summary>
        /// Maps each session (bag.FromWhere) to the List&lt;DCCProtocalBag&gt; of its bags still in
        /// progress; only the worker loop reads or changes it.
        /// </summary>
        protected Hashtable dccBagQueues = new Hashtable();
        /// <summary>
        /// Message types from the NoCtrlByMonitorIDs setting; for OrdinaryDCC sessions these types
        /// skip the DTU filter in DCCProtocalBagAnalyserAndDispatcher.
        /// </summary>
        protected List<byte> noCtrlByMIDcmds = new List<byte>();
        public override void Start()
        {
            try
            {
                string cfgStr = env.AppCfgFile.GetValue("NoCtrlByMonitorIDs");
                // The setting is a comma-separated list; for example "3,,12,x" yields 3 and 12,
                // because empty entries and entries that byte.TryParse rejects are skipped.
                string[] subcfgStr = cfgStr.Split(",".ToArray());
                byte b;

                foreach (string s in subcfgStr)
                {
                    if (s!=null && s != "")
                    {
                        b = 0;
                        if (byte.TryParse(s, out b))
                            noCtrlByMIDcmds.Add(b);
                    }
                }

            }
            catch (Exception e)
            {
                // A failure while reading the setting is only logged; the list keeps whatever was
                // added before the failure, and the flow still starts.
                env.WriteLogWithTime("CDCCBagDispatcher:"+e.Message);
            }
            
            base.Start();
        }

        /// <summary>
        /// Wraps the bag in a CMsg for ExeInstruction; the worker loop casts every queued message's
        /// content to DCCProtocalBag, so only bags should come through here.
        /// </summary>
        public void DispatchProtocalBag(DCCProtocalBag bag)
        {
            CMsg msg = new CMsg();
            msg.MsgContent = bag;
            ExeInstruction(msg);
        }

        protected override void threadRouteInternal()
        {
            // Time of the last empty-session sweep.
            DateTime datCheck = DateTime.Now;
            try
            {
                while (true)
                {
                    Thread.Sleep(10);
                    try
                    {
                        // Takes at most 50 new messages per pass, so the dispatch below still runs
                        // while the queue stays busy.
                        int lmt = 50;
                        while ((msgQueue.Count > 0) && (lmt > 0))
                        {
                            IMsg msg = msgQueue.Dequeue();
                            // Content that is not a DCCProtocalBag throws here; the inner catch
                            // logs it and that message is lost.
                            DCCProtocalBag bag = (DCCProtocalBag)msg.MsgContent;
                            List<DCCProtocalBag> qe = null;
                            // A session's list is created the first time a bag from that session
                            // is seen.
                            if (dccBagQueues.Contains(bag.FromWhere))
                                qe = (List<DCCProtocalBag>)dccBagQueues[bag.FromWhere];
                            else
                            {
                                qe = new List<DCCProtocalBag>();
                                dccBagQueues[bag.FromWhere] = qe;
                            }
                            qe.Add(bag);
                            lmt--;
                        }

                        bool needCheck = false;
                        // TimeSpan.Minutes is the minutes part, not the total; passes are about 10
                        // ms apart, so it reaches 3 once three minutes have passed since the last
                        // sweep, and this pass then sweeps.
                        if ((DateTime.Now - datCheck).Minutes >= 3)
                        {
                            datCheck = DateTime.Now;
                            needCheck = true;
                        }
                        // Sessions to drop are gathered here and removed after the enumeration,
                        // because the Hashtable cannot be changed while its Keys are being
                        // enumerated.
                        List<session> needRemoveSession = new List<session>();

                        foreach (session se in dccBagQueues.Keys)
                        {
                            List<DCCProtocalBag> bagQueue = (List<DCCProtocalBag>)dccBagQueues[se];
                            if (bagQueue.Count > 0)
                            {
                                // Iterates over a copy so that finished bags can be removed from
                                // bagQueue inside the loop.
                                DCCProtocalBag[] bags = bagQueue.ToArray();
                                foreach (DCCProtocalBag bagTmp in bags)
                                {
                                    DCCProtocalBag dccBag = bagTmp;
                                    // A delivered bag that is not yet finished is left in place; a
                                    // handler or callback must set Finished before the bag is
                                    // removed.
                                    if (dccBag.Delivered)
                                    {
                                        if (dccBag.Finished)
                                        {
                                            bagQueue.Remove(dccBag);
                                            // When the last finished bag empties the list during a
                                            // sweep pass, the session is marked for removal.
                                            if (needCheck && bagQueue.Count <= 0)
                                            {
                                                needRemoveSession.Add(dccBag.FromWhere);
                                            }
                                        }

                                    }
                                    else
                                    {
                                        // Set before dispatch so the bag is dispatched only once,
                                        // even if the handler throws.
                                        dccBag.Delivered = true;
                                        // forward to subprocers
                                        DCCProtocalBagAnalyserAndDispatcher(dccBag);
                                    }
                                }
                            }
                            else if (needCheck)
                            {
                                // Lists that are already empty during a sweep pass are dropped as
                                // well.
                                needRemoveSession.Add(se);
                            }

                        }

                        if (needCheck)
                        {                            
                            foreach (session se in needRemoveSession)
                            {
                                List<DCCProtocalBag> bagQueue = (List<DCCProtocalBag>)dccBagQueues[se];
                                bagQueue.Clear();
                                dccBagQueues.Remove(se);
                            }
                        }
                    }
                    catch (Exception ee)
                    {
                        // A failure inside one pass is logged, and the loop goes on with the next
                        // pass.
                        if (env != null)
                            env.WriteLogWithTime("CDCCBagDispatcher-threadInternal-while:" + ee.Message);
                    }


                }
            }
            catch (Exception e)
            {
                // Reached only by an exception thrown outside the inner try, such as from
                // Thread.Sleep; the worker then ends after logging it.
                if (env != null)
                    env.WriteLogWithTime("CDCCBagDispatcher-threadInternal:" + e.Message);
            }
            


        }

        /// <summary>
        /// Runs once for each bag, called from the worker loop. Every branch that answers the bag
        /// itself sets Finished, while branches that pass the bag to a service under
        /// env.trans.dccServices leave Finished to that service.
        /// </summary>
        protected void DCCProtocalBagAnalyserAndDispatcher(DCCProtocalBag bag)
        {
            try
            {
                #region 状态帧处理

                // Every bag, whatever its type, goes to the heartbeat service first, before the
                // rights checks below.
                env.trans.dccServices.dccHeartBeatTrans.ProcessDCCBag(bag);

                #endregion

                #region 权限判别
                // Sessions without an AppObj, and session types other than VirtualCom and
                // OrdinaryDCC, skip the rights checks.
                if (bag.FromWhere.AppObj != null)
                {
                    DCCSessionObj dccSessionObj = (DCCSessionObj)bag.FromWhere.AppObj;
                    // A VirtualCom session may send only DCC_APPDATA; bags of any other type are
                    // finished and dropped without an answer.
                    if (dccSessionObj.dccType == EDCCType.VirtualCom)
                    {
                        if (bag.MsgType != (byte)EDCCMsg.DCC_APPDATA)
                        {
                            bag.Finished = true;
                            return;
                        }
                    }
                    else if(dccSessionObj.dccType == EDCCType.OrdinaryDCC)
                    {
                        
                        if (noCtrlByMIDcmds.Contains(bag.MsgType))
                        {
                            //指令没有限制用户
                        }
                        else
                        {
                            // Types from DCC_CTRLDTU_A up to 47 pass without the DTU filter.
                            if ((bag.MsgType >= (byte)EDCCMsg.DCC_CTRLDTU_A) && (bag.MsgType <= 47))
                            {
                                //用户管理类的指令不限制
                            }
                            else
                            {
                                // 权限识别
                                if (dccSessionObj.obj == null)
                                {
                                    // With no filter list on the session, every filtered type is
                                    // dropped.
                                    bag.Finished = true;
                                    return;
                                }

                                // dccSessionObj.obj must hold a List<string> of DTU IDs; a bag for
                                // a DTU not in that list is finished and dropped without a reply.
                                List<string> filterdDTuIDs = (List<string>)dccSessionObj.obj;
                                if (!filterdDTuIDs.Contains(bag.DTUID))
                                {
                                    bag.Finished = true;
                                    return;
                                }
                            }
                        }
                        
                    }
                }
                #endregion

                #region 分发
                switch (bag.MsgType)
                {                    
                    case (byte)EDCCMsg.DCC_APPDATA:   //用户数据
                        {
                            // Logs the content as two-digit hex strings joined by StrListToStr
                            // with a space.
                            env.WriteLogWithTime(bag.DTUID + ":" + string.Format("0x{0:x}", bag.MsgType) + ":dcRecvDcc:" + ((bag.Cnt != null && bag.Cnt.Length > 0) ? (Globals.CCommon.StrListToStr(bag.Cnt.Select(ii => ii.ToString("X2")).ToList(), " ", null, false)) : ""));
                            env.trans.dccServices.dccUserDataTrans.ProcessDCCBag(bag);
                        }
                        break;
                    case (byte)EDCCMsg.DCC_GETDTUST:
                        {
                            env.trans.dccServices.dccGetDTUStatus.ProcessDCCBag(bag);
                        }
                        break;                    
                    case (byte)EDCCMsg.DCC_CTRLDTU:
                        {
                            env.trans.dccServices.dccMonitorDTUTrans.ProcessDCCBag(bag);
                            break;
                        }
                    case (byte)EDCCMsg.DCC_CTRLDTU_A:
                    case (byte)EDCCMsg.DCC_CTRLDTU_NA:
                        {
                            env.trans.dccServices.dccRMonitorDTUTrans.ProcessDCCBag(bag);
                            break;
                        }

                    case (byte)EDCCMsg.DCC_ORDEROFFLINE:
                        {
                            env.trans.dccServices.dccOrderDTUOfflineTrans.ProcessDCCBag(bag);
                        }
                        break;
                    case (byte)EDCCMsg.DCC_ADDDTU:        // 用户控制类的，new一个DTU， 并放到列表中
                        {
                            // Adds the DTU named by the bag and sends no answer.
                            DTUInfoForDC dtu = new DTUInfoForDC();
                            dtu.ID = bag.DTUID;
                            dtu.Alias = bag.DTUAlias;
                            env.trans.dtuInfoMan.AddDTU2List(dtu);
                            bag.Finished = true;
                            break;
                        }
                    case (byte)EDCCMsg.DCC_CFGDTU:
                        {
                            env.WriteLogWithTime("recvCmd:" + bag.DTUID);
                            DTUInfoForDC dtu = env.trans.GetDTUInfo(bag.DTUID);
                            // When the bag has no content or the DTU is unknown, nothing is queued
                            // and no answer is sent, but the bag is still finished.
                            if (bag.CntLen > 0 && dtu != null)
                            {
                                // make dtu_cmd ,enqueque
                                DTUCommand cmd = new DTUCommand(bag);
                                env.WriteLogWithTime("before add cmd:" + bag.DTUID + "," + cmd.cmdType);
                                // The bag is passed as the callback argument so that
                                // ConfigDTUReturned can answer the sending session later; the bag
                                // itself is finished at once, leaving the answer to the callback.
                                env.trans.dtuServices.dtuGeneralTrans.AddCmd(dtu, cmd.cmdType, cmd.cmdStr
                                    , cmd.responseBagAmount, cmd.responseTimeout, cmd.tryTimes
                                    , ConfigDTUReturned, bag);
                                env.WriteLogWithTime("after add cmd:" + bag.DTUID + "," + cmd.cmdType);
                            }
                            bag.Finished = true;
                        }
                        break;
                    case (byte)EDCCMsg.DCC_DELDTU:
                        {
                            //直接从名单中删除
                            env.trans.dtuInfoMan.DelDTUFromList(bag.DTUID, DelDTUReturned, bag);
                            // The answer to the session comes from DelDTUReturned, which receives
                            // this bag back as its para.
                            bag.Finished = true;
                            break;
                        }
                    case (byte)EDCCMsg.DCC_SETPARA:
                        {
                            DTUInfoForDC idt = env.trans.GetDTUInfo(bag.DTUID);
                            // The result stays OK only if the DTU exists and UpdateDTUInList
                            // returns OK; an unknown DTU is answered with NotExisting.
                            EDTUUpdateResult result = EDTUUpdateResult.OK;
                            if (idt != null)
                            {
                                // Only the alias changes; the copy with the new alias is handed to
                                // UpdateDTUInList.
                                DTUInfoForDC dt = idt.MakeACopy();
                                dt.Alias = bag.DTUAlias;
                                result = env.trans.dtuInfoMan.UpdateDTUInList(dt);
                            }
                            else
                            {
                                // idt not exist
                                result = EDTUUpdateResult.NotExisting;
                            }
                            // The answer is always sent to the session the request came from, with
                            // the EDTUUpdateResult as its single content byte.
                            DCCProtocalBag updBag = new DCCProtocalBag();
                            updBag.MsgType = (byte)EDCCMsg.DCC_SETPARA_RT;
                            updBag.DTUID = bag.DTUID;
                            updBag.DTUAlias = bag.DTUAlias;
                            updBag.CntLen = 1;
                            updBag.Cnt = new byte[1];
                            updBag.Cnt[0] =(byte) result;
                            updBag.SendTo = bag.FromWhere;
                            env.trans.dccServices.dccAnalyser.SendToDCC(updBag);
                            bag.Finished = true;
                        }
                        break;

                    case (byte)EDCCMsg.DCC_RECONNECT:
                        {
                            DTUInfoForDC dtu = env.trans.GetDTUInfo(bag.DTUID);
                            DCCProtocalBag rcBag = new DCCProtocalBag();
                            rcBag.MsgType = (byte)EDCCMsg.DCC_RECONNECT_RT;
                            rcBag.DTUID = bag.DTUID;
                            // The DCC_RECONNECT_RT answer has no content and carries the stored
                            // alias, or an empty alias when the DTU is unknown.
                            rcBag.DTUAlias = dtu != null ? dtu.Alias : "";
                            rcBag.CntLen = 0;
                            rcBag.Cnt = new byte[0];
                            rcBag.SendTo = bag.FromWhere;
                            env.trans.dccServices.dccAnalyser.SendToDCC(rcBag);
                            bag.Finished = true;
                        }
                        break;

                    case (byte)EDCCMsg.DCC_LOGIN:
                        {
                            env.trans.dccServices.dccLoginTrans.ProcessDCCBag(bag);
                        }
                        break;

                    default:        //其它类型消息暂时丢弃
                        bag.Finished = true;
                        break;
                }
                #endregion
            }
            catch (Exception e)
            {
                // Delivered is already true at this point, so without Finished a failing bag would
                // stay in its session list for good.
                bag.Finished = true;
                env.WriteLogWithTime("DCCProtocalBagAnalyserAndDispatcher:" + e.Message);
            }
        }

        /// <summary>
        /// Callback given to DelDTUFromList; para is the request bag and retPara is not read. It
        /// tells the analyser which DTU was deleted and which session asked for it.
        /// </summary>
        private void DelDTUReturned(object para, object retPara)
        {
            DCCProtocalBag bag = (DCCProtocalBag)para;
            //noticfy dccs
            env.trans.dccServices.dccAnalyser.DTUDeleted(bag.DTUID, bag.FromWhere);
        }

        /// <summary>
        /// Callback given to AddCmd for DCC_CFGDTU. para is the request bag, and retPara is an
        /// object[] whose item 0 is the EDTUCmdResult and whose item 1, read only for Returned, is
        /// the DTU's reply text.
        /// </summary>
        private void ConfigDTUReturned(object para, object retPara)
        {
            object[] pars = (object[])retPara;
            DCCProtocalBag bag = (DCCProtocalBag)para;

            EDTUCmdResult resType = (EDTUCmdResult)pars[0];
            // No answer is built when the requesting session's socket has closed.
            if (bag != null && bag.FromWhere.clientsocket.Connected)
            {
                // A new DTUCommand is built from the request bag and given the result, and
                // ToDCCBag turns it into the answer sent back to the requesting session.
                DTUCommand cmd = new DTUCommand(bag);
                cmd.cmdResult = resType;
                if (resType == EDTUCmdResult.Returned)
                {
                    if (pars[1] != null)
                    {
                        cmd.cmdRetStr = pars[1].ToString();
                    }
                }
                
                DCCProtocalBag retBag = cmd.ToDCCBag();
                retBag.SendTo = bag.FromWhere;
                env.trans.dccServices.dccAnalyser.SendToDCC(retBag);
            }
        }
    }
}
