/*
 * Keeps a queue of text commands for each DTU and matches the DTU's replies to them. AddCmd builds
 * a send bag whose first payload byte is kept for a send ID, and AddCmdInList assigns that ID and
 * appends the command to the DTU's list in configCmds. Each pass of AfterProcessMsgQueue looks
 * only at the head of every list: it sends the head, resends or expires it on timeout, or removes
 * it once it is done. ProcessDTUBagInQueue reports a reply whose first byte echoes the head's send
 * ID. Callers learn results through postProcessor as Returned, Timeout or LinkBreak.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using PeldeZa.CusClass.TransManager.DTUTrans;
using PeldeZa.CusClass.TransManager.DCCTrans;
using VelriFen.WorkFlow;
using VelriFen.Globals;
using Globals = VelriFen.Globals;
using System.IO.Ports;

namespace PeldeZa.CusClass.TransManager.KernelTrans
{
    public class DTUGeneralCmdTrans : DTUBagTrans
    {
        #region Variables
        /// <summary>
        /// Maps each DTUInfoForDC to its List&lt;DTUCommand&gt;; the map and each list are locked
        /// separately, and only index 0 of a list is ever sent or matched.
        /// </summary>
        protected Hashtable configCmds = new Hashtable();
        /// <summary>
        /// One counter shared by all DTUs; the ID is a single byte, so its values repeat after 256
        /// commands.
        /// </summary>
        protected byte sendID = 0;

        #endregion
        #region Interface
        /// <summary>
        /// 增加一个处理命令
        /// </summary>
        /// <param name="dtuInfo">目标DTU，null表示全部</param>
        /// <param name="cmdType">命令类型</param>
        /// <param name="configStr">命令数据</param>
        /// <param name="responseBagAmount">响应数据包数量</param>
        /// <param name="timeout">响应超时</param>
        /// <param name="tryTimes">命令重试次数</param>
        /// <param name="postProcessor">响应处理方法</param>
        /// <param name="para">响应处理额外参数</param>
        public virtual void AddCmd(DTUInfoForDC dtuInfo, byte cmdType, string configStr, int responseBagAmount, int timeout, int tryTimes
            , afterProcess postProcessor, object para)
        {
            DTUProtocalBag bag = new DTUProtocalBag();
            if (configStr == null || configStr.Length == 0)
            {
                // With no payload Cnt still gets a one-byte buffer, so AddCmdInList can write the
                // send ID into Cnt[0]; a request must still carry a payload buffer.
                bag.CntLen = 0; //空字符串表示请求，而不是命令
                bag.Cnt = new byte[1];
            }
            else
            {
                // The payload is the ASCII text moved up by one byte, e.g. "ABC" gives CntLen 4
                // and Cnt [id, 'A', 'B', 'C']; Cnt[0] is filled in by AddCmdInList.
                bag.CntLen = (UInt16)(configStr.Length + 1);
                bag.Cnt = new byte[bag.CntLen];
                Array.Copy(Globals.StrHelper.Str2AscArr(configStr), 0, bag.Cnt, 1, configStr.Length);
            }
            bag.MsgType = cmdType;
            DTUCommand relayCmd = new DTUCommand();
            relayCmd.cmdType = cmdType;
            relayCmd.responseBagAmount = responseBagAmount;
            // A timeout of zero or less becomes 20 seconds, so every command queued through AddCmd
            // has a positive responseTimeout.
            relayCmd.responseTimeout = timeout <= 0 ? 20 : timeout;
            relayCmd.tryTimes = tryTimes;
            relayCmd.postProcessor = postProcessor;
            relayCmd.para = para;
            relayCmd.relateSendBag = bag;
            // A null target means every DTU: the DTU list is copied under its lock, each DTU then
            // gets its own MakeACopy of the command, and AddCmdInList runs only after that lock is
            // released.
            if (dtuInfo == null)
            {
                List<DTUInfoForDC> keys = new List<DTUInfoForDC>();
                lock(env.trans.DTUList)
                {
                    IEnumerator ie = env.trans.DTUList.Keys.GetEnumerator();
                    while (ie.MoveNext())
                        keys.Add((DTUInfoForDC)env.trans.DTUList[ie.Current]);
                }

                for (int i = 0; i < keys.Count; ++i)
                {
                    dtuInfo = keys[i];
                    DTUCommand tmpRelayCmd = relayCmd.MakeACopy();
                    tmpRelayCmd.relateSendBag.SendTo = dtuInfo.relateDTUSession;

                    env.WriteLogWithTime("be add 2 cmd list:" + dtuInfo.ID);
                    AddCmdInList(dtuInfo, tmpRelayCmd);
                    env.WriteLogWithTime("af add 2 cmd list:" + dtuInfo.ID);
                }
            }
            else
            {
                relayCmd.relateSendBag.SendTo = dtuInfo.relateDTUSession;
                env.WriteLogWithTime("be2 add 2 cmd list:" + dtuInfo.ID);
                AddCmdInList(dtuInfo,relayCmd);
                env.WriteLogWithTime("af2 add 2 cmd list:" + dtuInfo.ID);
            }
        }
        #endregion
        #region DTUGeneralCmdTrans异步线程处理以下两个函数
        /// <summary>
        /// Creates the DTU's list on first use and stores it in configCmds. Then, under the list's
        /// lock, it assigns the next send ID, writes it into Cnt[0], and sets deliverTime to the
        /// time the command was queued, which is where the unsent-command timeout starts counting.
        /// </summary>
        protected virtual void AddCmdInList(DTUInfoForDC dtuInfo, DTUCommand cmd)
        {
            List<DTUCommand> cmds = null;

            lock (configCmds)
            {
                if (configCmds.Contains(dtuInfo))
                {
                    cmds = (List<DTUCommand>)configCmds[dtuInfo];
                }
                else
                    cmds = new List<DTUCommand>();
                configCmds[dtuInfo] = cmds;
            }
            lock (cmds)
            {
                sendID++;

                cmd.sendID = sendID;
                cmd.dtuID = dtuInfo.ID;
                cmd.relateSendBag.Cnt[0] = sendID;
                cmd.deliverTime = DateTime.Now;
                cmds.Add(cmd);

                env.WriteLogWithTime("cmd added 2list:" + dtuInfo.ID + "," + sendID.ToString());
            }
        }
        #endregion

        #region 异步线程处理以下两个函数

        /// <summary>
        /// A reply can only match the head command of the DTU's list, and only when that command
        /// has already been sent and the reply's Cnt[0] equals its sendID; any other bag is ignored
        /// here.
        /// </summary>
        protected override void ProcessDTUBagInQueue(DTUProtocalBag bag)
        {
            try
            {
                DTUInfoForDC dtuInfo = env.trans.GetDTUInfo(bag.FromWhere.AppObj);
                if (dtuInfo == null)
                    return;

                //寻找归属命令信息
                List<DTUCommand> cmds = null;
                
                lock (configCmds)
                {
                    if (configCmds.Contains(dtuInfo))
                        cmds = (List<DTUCommand>)configCmds[dtuInfo];
                }
                if (cmds == null) return;

                DTUCommand relayCmd = null;
                lock (cmds)
                {
                    if (cmds.Count > 0)
                        relayCmd = cmds[0];
                }
                if (relayCmd == null)
                    return;

                // Strips the echoed send ID in byte 0 and decodes the rest of the payload as ASCII
                // for postProcessor.
                byte[] retBuf = new byte[bag.CntLen - 1];
                Array.Copy(bag.Cnt, 1, retBuf, 0, bag.CntLen - 1);
                string retStr = Globals.StrHelper.AscArr2Str(retBuf);

                //目标对象已发出，并且命令串能匹配上
                if (relayCmd.Delivered && bag.Cnt[0] == relayCmd.sendID)
                {
                    if (relayCmd.postProcessor != null)
                    {
                        relayCmd.postProcessor(relayCmd.para, new object[] { EDTUCmdResult.Returned, retStr });
                    }
                    // Each matched reply lowers the count of replies still expected; once it
                    // reaches zero, the next pass of AfterProcessMsgQueue removes the command.
                    relayCmd.responseBagAmount--;
                }
            }
            catch (Exception ex)
            {
                env.WriteLogWithTime("DTUGeneralCmdTrans:" + ex.Message);
            }
            finally
            {
                base.ProcessDTUBagInQueue(bag);
            }
        }

        protected override void AfterProcessMsgQueue()
        {
            try
            {
                // Collects the non-empty lists under the configCmds lock and handles them after
                // the lock is released; lists that are empty are dropped from the map.
                List<List<DTUCommand>> cmdsPool = new List<List<DTUCommand>>();
                List<object> keysToRemove = new List<object>();
                lock (configCmds)
                {
                    IEnumerator ie = configCmds.Keys.GetEnumerator();
                    List<DTUCommand> cmds = null;
                    while(ie.MoveNext())
                    {
                        cmds = (List<DTUCommand>)configCmds[ie.Current];
                        if (cmds.Count > 0)
                            cmdsPool.Add(cmds);
                        else
                            keysToRemove.Add(ie.Current);
                    }
                }
                //放在遍历列表之外，防止发生锁死（ProcessDTUBagInQueue先拿到cmds的锁，A尝试拿dtulist锁，此线程拿到dtulist锁后，尝试拿到cmds锁，引发交叉死锁）
                for (int i = 0; i < keysToRemove.Count; ++i)
                {
                    configCmds.Remove(keysToRemove[i]);
                }

                DTUCommand cmd = null;
                //分配资源，发送第一条命令
                for (int i = 0; i < cmdsPool.Count; ++i )
                {
                    // Only the head of each list is handled per pass, so a DTU's later commands
                    // wait until the head has been removed.
                    cmd = cmdsPool[i][0];
                    if (cmd.Delivered)
                    {
                        // Timeout is measured in whole seconds since the last send, e.g. a
                        // responseTimeout of 20 expires once 21 s have passed. Every send spends
                        // one try, so tryTimes 1 gives a single send that expires at its first
                        // timeout, and tryTimes 2 allows one resend.
                        bool overdue = false;
                        //当前处理对象已超时
                        if (cmd.responseTimeout > 0 && (int)((DateTime.Now - cmd.deliverTime).TotalSeconds) > cmd.responseTimeout)
                        {
                            if (cmd.tryTimes <= 0)
                                overdue = true; //已过期
                            else
                            {
                                //重试，重发刚才超时/失败的命令
                                SendCmdToDTU(cmd);
                            }
                        }
                        //处理对象未超时，发送成功，且对象连接有效，需要响应
                        if (overdue || cmd.relateSendBag.SendTo == null || !cmd.relateSendBag.SendTo.clientsocket.Connected || cmd.responseBagAmount <=0)
                        {
                            if (cmd.postProcessor != null)
                            {
                                if (overdue)
                                    cmd.postProcessor(cmd.para, new object[] { EDTUCmdResult.Timeout, 0 });
                                else if(cmd.relateSendBag.SendTo == null || !cmd.relateSendBag.SendTo.clientsocket.Connected)
                                    cmd.postProcessor(cmd.para, new object[] { EDTUCmdResult.LinkBreak, 0 });
                            }
                            
                            // The head is removed when it has expired, has no session, has a
                            // disconnected socket, or has received all expected replies. Timeout
                            // takes precedence over LinkBreak when postProcessor is called, and a
                            // completed command gets no further call.
                            lock(cmdsPool[i])
                            {
                                if (cmdsPool[i].Count > 0)
                                    cmdsPool[i].RemoveAt(0);
                            }
                        }
                    }
                    //处理对象尚未发送
                    else if (!cmd.Delivered)
                    {
                        // An unsent command fails with Timeout once it has waited since queueing
                        // longer than responseTimeout times responseBagAmount (2 replies at 20 s
                        // gives 40 s). It also fails after 600 s when no reply is expected, or at
                        // once when replies are expected but the timeout is zero or less.
                        // Otherwise a send is tried.
                        int sendInternal = (int)(DateTime.Now - cmd.deliverTime).TotalSeconds;
                        //不在线，不要等，直接处理
                        if (cmd.responseBagAmount > 0 && cmd.responseTimeout > 0
                            && sendInternal > cmd.responseTimeout * cmd.responseBagAmount
                            || cmd.responseBagAmount <= 0 && sendInternal > 600
                            || cmd.responseBagAmount > 0 && cmd.responseTimeout <= 0)
                        {
                            if (cmd.postProcessor != null)
                                cmd.postProcessor(cmd.para, new object[] { EDTUCmdResult.Timeout, 0 });
                            lock (cmdsPool[i])
                            {
                                cmdsPool[i].RemoveAt(0);
                            }
                        }
                        else
                            SendCmdToDTU(cmd);
                    }
                }
            }
            catch (Exception ex)
            {
                env.WriteLogWithTime("errorCmdSendRoute:" + ex.Message);
            }
        }

        #endregion
        #region 具体处理函数
        /// <summary>
        /// If the DTU is unknown or offline, every queued command for it is dropped and each
        /// postProcessor is called once with LinkBreak; otherwise the command is marked as sent,
        /// its bag state is reset, and the bag goes to SendToDTU.
        /// </summary>
        protected virtual void SendCmdToDTU(DTUCommand cmd)
        {
            env.WriteLogWithTime("in send:" + cmd.dtuID + ",Trytime:" + cmd.tryTimes.ToString());
            //无效，移除全部指向该DTU的命令
            DTUInfoForDC dtuInfo = env.trans.GetDTUInfo(cmd.dtuID);
            if (dtuInfo == null || !dtuInfo.BIsOnline)
            {
                env.WriteLogWithTime(dtuInfo == null ? "sendnull" : "online:" + dtuInfo.ID + "," + (dtuInfo.BIsOnline? ":on":":off"));
                List<DTUCommand> linkCmds = null;
                lock (configCmds)
                {
                    object key = dtuInfo;
                    // When the DTU lookup fails, the owning list is found by searching each list
                    // for this command.
                    if (key == null)
                    {
                        foreach (DictionaryEntry de in configCmds)
                            if (((List<DTUCommand>)de.Value).Contains(cmd))
                                key = de.Key;
                    }
                    if (key != null && configCmds.Contains(key))
                        linkCmds = (List<DTUCommand>)configCmds[key];
                    if (key != null)
                        configCmds.Remove(key);
                }
                if (linkCmds != null)
                {
                    for (int i = 0; i < linkCmds.Count; i++)
                    {
                        if (linkCmds[i].postProcessor != null)
                        {
                            linkCmds[i].postProcessor(linkCmds[i].para, new object[] { EDTUCmdResult.LinkBreak, 0 });
                            // After its LinkBreak call the callback is set to null, so any later
                            // check of postProcessor on this command skips calling it.
                            linkCmds[i].postProcessor = null;
                        }
                    }
                    linkCmds.Clear();
                }
            }
            else
            {
                cmd.Delivered = true;
                cmd.deliverTime = DateTime.Now;
                cmd.relateSendBag.timeout = cmd.responseTimeout;
                cmd.relateSendBag.Delivered = false;
                cmd.relateSendBag.Finished = false;
                cmd.relateSendBag.finishedLen = 0;
                // Every send, first or retry, spends one try and restarts the response timer
                // through deliverTime.
                cmd.tryTimes--;
                env.WriteLogWithTime("bef real send:" + cmd.dtuID);
                env.trans.dtuServices.dtuAnalyser.SendToDTU(cmd.relateSendBag);//使用此方法确保尽快发出命令,timeout和finished由此方法执行
                // A command that expects no reply is reported as Returned with cmdRetStr right
                // after sending, but only when it has a para.
                if (cmd.responseBagAmount <= 0 && cmd.para != null)
                {
                    cmd.postProcessor(cmd.para, new object[] { EDTUCmdResult.Returned, cmd.cmdRetStr });
                }
            }
            env.WriteLogWithTime("out send:" + cmd.dtuID + ",Trytime:" + cmd.tryTimes.ToString());
        }
        #endregion
    }
}
