/*
 * Runs repeated round-trip link tests against DTUs. OpenCircleTest registers a test under a new ID
 * in dtuCmds. After every batch, AfterProcessMsgQueue reports unanswered sends as timed out and
 * lets SendTestBag send a fresh packet to each test not in flight. A returning packet whose test
 * ID and packet ID match reports OK with the round-trip milliseconds. Each callback receives
 * {result, dataLen, elapsed ms, timeout}. A test repeats until CloseCircleTest is called or its
 * DTU goes offline. dtuCmds is guarded by its own lock and each test by a lock on itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using VelriFen;
using VelriFen.Globals;
using VelriFen.WorkFlow;

using PeldeZa.CusClass.TransManager.DTUTrans;

namespace PeldeZa.CusClass.TransManager.KernelTrans
{
    /// <summary>
    /// 链路循环测试业务-服务器侧
    /// </summary>
    public class DTULinkCirleTest : DTUTrans.DTUBagTrans
    {
        #region 数据
        /// <summary>
        /// 所有在等待结果的链路循环测试，格式：｛测试ID，测试实例｝
        /// </summary>
        private Hashtable dtuCmds = new Hashtable();
        /// <summary>
        /// 链路循环测试计数，服务器侧递增控制，用于区分发包
        /// </summary>
        private ushort bagID = 0;
        /// <summary>
        /// 链路循环测试计数，服务器侧递增控制，用于区分DTU
        /// </summary>
        private int cmdID = 0;
        #endregion

        #region 操作
        /// <summary>
        /// 打开一次链路循环测试
        /// </summary>
        /// <param name="dtuInfo"></param>
        /// <param name="dataLen"></param>
        /// <param name="Timeout"></param>
        /// <param name="postProcessor"></param>
        /// <returns></returns>
        public int OpenCircleTest(DTUInfoForDC dtuInfo, ushort dataLen, int Timeout, afterProcess postProcessor)
        {
            //构建一个测试实例
            DTUCircleTestCmd cmd = new DTUCircleTestCmd();
            cmd.dataLen = dataLen;
            cmd.timeout = Timeout;
            cmd.postProcessor = postProcessor;
            cmd.dtuInfo = dtuInfo;
            lock (dtuCmds)
            {
                // The ID is incremented under the dtuCmds lock so that concurrent opens get
                // distinct IDs; the returned value is the handle CloseCircleTest expects.
                cmdID++;//增加ID
                cmd.cmdID = cmdID;
                dtuCmds[cmd.cmdID] = cmd;
            }
            return cmd.cmdID;
        }

        /// <summary>
        /// 关闭一次测试
        /// </summary>
        /// <param name="cmdID"></param>
        public void CloseCircleTest(int cmdID)
        {
            DTUCircleTestCmd cmd=null;
            lock (dtuCmds)
            {
                if (dtuCmds.Contains(cmdID))
                {
                    cmd = (DTUCircleTestCmd)dtuCmds[cmdID];
                    dtuCmds.Remove(cmdID);//删除标示
                }
            }
            //取消后处理
            if (cmd != null)
            {
                lock (cmd)
                {
                    // Clearing the callback under the test's lock also stops any copy of the test
                    // that a batch-end pass has already taken. Both sending and reporting require
                    // a non-null callback, so nothing further fires.
                    cmd.postProcessor = null;
                }
            }
        }
        #endregion

        #region 重载实现
        /// <summary>
        /// 处理每一个DTU传来的数据包
        /// </summary>
        /// <param name="bag"></param>
        protected override void ProcessDTUBagInQueue(DTUProtocalBag bag)
        {
            try
            {
                // The content layout matches SendTestBag: bytes 0-1 carry the packet ID and bytes
                // 2-5 the test ID. Content shorter than 6 bytes throws, and the exception is only
                // logged.
                ushort bagID = BitConverter.ToUInt16(bag.Cnt, 0);//包ID
                int cmdID = BitConverter.ToInt32(bag.Cnt, 2);//命令ID
                //找到DTU
                DTUInfoForDC dtuInfo = env.trans.GetDTUInfo(bag.FromWhere.AppObj);
                if (dtuInfo != null)
                {
                    //DTU是否可以测试
                    DTUCircleTestCmd cmd = null;
                    lock (dtuCmds)
                    {
                        if (dtuCmds.Contains(cmdID)) cmd = (DTUCircleTestCmd)dtuCmds[cmdID];
                    }
                    if (cmd != null)
                    {
                        // Only an echo of the latest send counts. If packet 7 timed out and packet
                        // 8 was sent, a late echo of 7 is ignored.
                        if (cmd.bagID == bagID)
                        {
                            lock (cmd)
                            {
                                //调用后处理
                                if (cmd.postProcessor != null)
                                {
                                    // The round trip runs from the last send to the packet's
                                    // receive time; a send at 10:00:00.000 received at
                                    // 10:00:00.250 reports 250.
                                    cmd.postProcessor(dtuInfo, new object[] { EDTULinkCircleTestResult.OK,
                                                                              cmd.dataLen,
                                                                              (int)(bag.recvTime-cmd.lastSendTime).TotalMilliseconds,
                                                                              cmd.timeout});
                                    // Clearing delivered makes the next batch-end pass send a new
                                    // packet, which keeps the test looping.
                                    cmd.delivered = false;//结束
                                }
                            }                            
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                env.WriteLogWithTime("DTULinkCirleTest_ProcessEachMsg:" + ex.Message);
            }
            finally
            {
                base.ProcessDTUBagInQueue(bag);
            }
        }
        /// <summary>
        /// 处理完一批消息后的操作
        /// </summary>
        protected override void AfterProcessMsgQueue()
        {
            try
            {
                // The tests are copied out under the lock so that callbacks and sends run without
                // holding dtuCmds; SendTestBag takes dtuCmds while already holding a test's lock.
                List<DTUCircleTestCmd> cmds = new List<DTUCircleTestCmd>();
                lock (dtuCmds)
                {
                    IEnumerator iee = dtuCmds.Keys.GetEnumerator();
                    while (iee.MoveNext())
                    {
                        cmds.Add((DTUCircleTestCmd)dtuCmds[iee.Current]);
                    }
                }
                //首先处理超时的DTU测试
                for (int i = 0; i < cmds.Count; i++)
                {
                    lock (cmds[i])
                    {
                        if (cmds[i].delivered)
                        {
                            TimeSpan ts = DateTime.Now - cmds[i].lastSendTime;
                            // The timeout is in seconds and checked only at batch end. With
                            // timeout 5, a send at 10:00:00 checked at 10:00:05.5 reports Timeout
                            // with 0 ms and is queued for resending.
                            if (ts.TotalSeconds > cmds[i].timeout)//超时
                            {
                                if (cmds[i].postProcessor != null) cmds[i].postProcessor(cmds[i].dtuInfo,
                                                                                         new object[]{ EDTULinkCircleTestResult.Timeout,
                                                                                                        cmds[i].dataLen,
                                                                                                        0,
                                                                                                        cmds[i].timeout});
                                cmds[i].delivered = false;//重发
                            }
                        }
                    }
                }
                // Sending comes after the timeout pass, so a test that has just timed out is
                // resent in the same batch.
                for (int i = 0; i < cmds.Count; i++)
                {
                    SendTestBag(cmds[i]);
                }

            }
            catch (Exception ex)
            {
                env.WriteLogWithTime("DTULinkCirleTest_AfterProcessMsgQueue:" + ex.Message);
            }
        }
        #endregion

        #region 辅助函数
        /// <summary>
        /// 发包
        /// </summary>
        /// <param name="cmd"></param>
        private void SendTestBag(DTUCircleTestCmd cmd)
        {
            lock (cmd)
            {
                //是否已经离线
                if (!cmd.dtuInfo.BIsOnline)
                {
                    // A test whose DTU is offline is removed and its callback cleared, so it ends
                    // without a final callback and the check below sends nothing.
                    lock (dtuCmds)
                    {
                        dtuCmds.Remove(cmd.cmdID);
                    }
                    cmd.postProcessor = null;
                }
                if (!cmd.delivered && cmd.postProcessor != null)//没有发过包，并且有等待返回值的处理存在
                {
                    // The packet ID counter is shared by all tests, so each send across all DTUs
                    // carries a distinct ID, stored on the test for matching the echo.
                    bagID++;//递增，作为包的ID
                    cmd.bagID = bagID;
                    cmd.delivered = true;
                    cmd.lastSendTime = DateTime.Now;//当前时间
                    DTUProtocalBag bag = new DTUProtocalBag();
                    bag.MsgType = (byte)EDTUProtocal.LinkCircleTestCmd;
                    // Content is at least 6 bytes to hold both IDs. With dataLen 100, the content
                    // is 100 bytes with the IDs first and zeros after; with dataLen 0 it is 6
                    // bytes.
                    ushort cntLen = Math.Max(cmd.dataLen, (ushort)6);//至少容纳包ID和命令ID
                    bag.CntLen = cntLen;
                    bag.Cnt = new byte[cntLen];
                    Array.Copy(BitConverter.GetBytes(this.bagID), 0, bag.Cnt, 0, 2);
                    Array.Copy(BitConverter.GetBytes(cmd.cmdID), 0, bag.Cnt, 2, 4);
                    // The packet goes to the session bound to the DTU at its last logon.
                    bag.SendTo = cmd.dtuInfo.relateDTUSession;
                    env.trans.dtuServices.dtuAnalyser.SendToDTU(bag);
                }
            }
        }
        #endregion
    }
}
