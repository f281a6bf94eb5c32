/*
 * Tracks whether data-center sessions are alive. Every bag processed in the queue stamps its
 * source session with the current time in hbDic and resets that session's miss count. A scan in
 * AfterProcessMsgQueue counts sessions that have been quiet longer than DCCHBInterval, probes them
 * with a one-byte type-49 message, and drops or closes them.
 */
using System;
using System.Collections.Generic;
using VelriFen.NetWork;
using PeldeZa.CusClass.TransManager.DataStruct;
using PeldeZa.CusClass.TransManager.DTUTrans;

namespace PeldeZa.CusClass.TransManager.DCCTrans
{
    public class DCCHeartBeatTrans : DCCBagTrans
    {
        #region Variables
        /// <summary>
        /// For each session, the time it was last heard from or probed and the number of silent
        /// intervals in a row; the queue handler and the scan both update it.
        /// </summary>
        private Dictionary<session, TimeCountPair> hbDic = new Dictionary<session, TimeCountPair>();
        private DateTime lastHeartbeatScanTime;
        /// <summary>
        /// Seconds of silence before a session counts one missed heartbeat.
        /// </summary>
        public int DCCHBInterval = 30;
        public int DCCHBTimeoutCount = 3;
        /// <summary>
        /// False by default, so a stale session is never closed and leaves the map only once its
        /// socket has disconnected.
        /// </summary>
        public bool DCCHBTimeoutClose = false;
        public bool DCCHBEable = true;
        #endregion
        public override void ProcessDCCBag(DCCProtocalBag bag)
        {
            // When heartbeats are disabled, type-49 bags are marked Finished without queueing and
            // no other bag is passed on.
            if(!DCCHBEable)
            {
                if (bag.MsgType == 49)
                    bag.Finished = true;
            }
            else
                base.ProcessDCCBag(bag);
        }
        #region 异步处理以下两个函数
        protected override void ProcessDCCBagInQueue(DCCProtocalBag bag)
        {
            try
            {
                    if (DCCHBEable)
                    {
                        if (hbDic.ContainsKey(bag.FromWhere))
                        {
                            hbDic[bag.FromWhere].dt = DateTime.Now;
                            hbDic[bag.FromWhere].count = 0;
                        }
                        else
                            hbDic.Add(bag.FromWhere, new TimeCountPair(DateTime.Now, 0));
                    }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Bags of every type have already refreshed the session's timestamp above, but
                // only type-49 bags continue to the base handler.
                if (bag.MsgType == 49)
                    base.ProcessDCCBagInQueue(bag);
            }
        }

        protected override void InitialRoute()
        {
            lastHeartbeatScanTime = DateTime.Now;
        }
        protected override void AfterProcessMsgQueue()
        {
            try
            {
                //定期扫描间隔
                if ((DateTime.Now - lastHeartbeatScanTime).TotalSeconds > 10)
                {
                    // The scan runs at most once every 10 seconds, so a silent session is detected
                    // up to that much late.
                    lastHeartbeatScanTime = DateTime.Now;
                    IEnumerator<session> keys = hbDic.Keys.GetEnumerator();
                    List<session> keysToRemove = new List<session>();
                    while (keys.MoveNext())
                    {
                        session tmps = keys.Current;
                        TimeCountPair tm = hbDic[tmps];
                        // Example with the defaults and closing enabled: each probe moves dt to
                        // the scan time, so every further silent stretch over 30 s adds one miss.
                        // The third miss, roughly 90 s after the last message, closes the session.
                        if ((lastHeartbeatScanTime - tm.dt).TotalSeconds > DCCHBInterval)
                        {
                            tm.count++;
                            if (DCCHBTimeoutClose && tm.count >= DCCHBTimeoutCount)
                            {
                                //关闭该会话
                                env.trans.dccServices.dccAnalyser.CloseDCC(tmps.ipEnd);
                                keysToRemove.Add(tmps);
                            }
                            else
                            {
                                if (!tmps.clientsocket.Connected)
                                    keysToRemove.Add(tmps);
                                else
                                {
                                    DCCProtocalBag pkg = new DCCProtocalBag() { SendTo = tmps, MsgType = 49, Cnt = new byte[] { 0 }, CntLen = 1 };
                                    env.trans.dccServices.dccAnalyser.SendToDCC(pkg);
                                    // Only dt is reset here and count is left as it is, so misses
                                    // keep adding up until a message from the session resets count
                                    // to zero.
                                    tm.dt = lastHeartbeatScanTime;
                                }
                            }
                        }
                    }
                    // Removals are applied after the loop because a Dictionary cannot be changed
                    // while its keys are being enumerated.
                    foreach (session tmpse in keysToRemove)
                        hbDic.Remove(tmpse);

                }
            }
            catch (Exception ex)
            {
                env.WriteLogWithTime("HeartBeatTrans_AfterProcessMsgQueue" + ex.Message);
            }
        }
        #endregion
    }
}
