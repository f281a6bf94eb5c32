/*
 * Monitors DTU links by heartbeat. ProcessDTUBagInQueue compares the two-byte time at the end of
 * each bag with the time in the DTU's previous type 16 bag. It closes the link when that time
 * stops changing, and it tracks a candidate interval when the gap keeps differing from the current
 * one. Online DTUs are answered with a type 17 bag. At most every ten seconds,
 * AfterProcessMsgQueue walks a snapshot of the shared DTU table, adopts a candidate interval once
 * it has repeated often enough, and probes or closes DTUs that have been silent longer than their
 * interval. Both paths read and write the per-DTU fields intervalDetected,
 * intervalDetectedNoChangeTimes and CurHBInterval.
 */
using System;
using System.Collections.Generic;
using System.Text;

using VelriFen;
using VelriFen.NetWork;
using VelriFen.WorkFlow;

using PeldeZa.CusClass.DBTrans;
using PeldeZa.CusClass.TransManager.DataStruct;

namespace PeldeZa.CusClass.TransManager.DTUTrans
{
    public class HeartBeatTrans:DTUBagTrans
    {
        /// <summary>
        /// Sequence byte placed in each type 17 reply; the post-increment wraps from 255 back to 0
        /// under the default unchecked context.
        /// </summary>
        private byte heartBeatBagID = 0;

        /// <summary>
        /// Time of the last timeout scan: set by InitialRoute and advanced by AfterProcessMsgQueue
        /// so scans run at most once per ten seconds; it also becomes each probed DTU's
        /// lastReceivedBagTime.
        /// </summary>
        private DateTime lastHeartbeatScanTime;
        /// <summary>
        /// Number of consecutive scans that find a DTU silent past its interval before its link is
        /// closed; only used when DTUHBTimeoutClose is true.
        /// </summary>
        public int DTUHBTimeoutCount = 3;
        /// <summary>
        /// When false, timed-out DTUs are only probed and never closed by the scan.
        /// </summary>
        public bool DTUHBTimeoutClose = false;
        /// <summary>
        /// When false, ProcessDTUBag forwards no bags, so no heartbeat checking or reply happens.
        /// </summary>
        public bool DTUHBEable = true;


        public override void ProcessDTUBag(DTUProtocalBag bag)
        {
            // With heartbeat handling off, a type 16 bag is marked Finished instead of being
            // passed to the base class; bags of other types are neither forwarded nor marked.
            if (DTUHBEable)
                base.ProcessDTUBag(bag);
            else//set Finished
            {
                if (bag.MsgType == 16)
                    bag.Finished = true;
            }
        }

        protected override void ProcessDTUBagInQueue(DTUProtocalBag bag)
        {
            try
            {
                // A session with no DTU info yields null and the bag gets no checks, though the
                // finally block still passes it to the base method.
                DTUInfoForDC dtuInfo = env.trans.GetDTUInfo(bag.FromWhere.AppObj);
                if (dtuInfo == null)
                {
                    return;
                }

                // Reverses the final two payload bytes in place so BitConverter.ToUInt16 below
                // reads the trailing time field in the opposite byte order; the bag's own buffer
                // is changed.
                System.Array.Reverse(bag.Cnt, bag.CntLen - 2, 2);

                if (dtuInfo.lastReceivedBag != null)
                {
                    // Timing checks run only when the previous bag from this DTU was also type 16;
                    // otherwise the unchanged-time counter restarts at 0.
                    if (dtuInfo.lastReceivedBag.MsgType == 16)
                    {
                        ushort lastHBTime = BitConverter.ToUInt16(dtuInfo.lastReceivedBag.Cnt, dtuInfo.lastReceivedBag.CntLen - 2);
                        ushort hbTime = BitConverter.ToUInt16(bag.Cnt, bag.CntLen - 2);
                        // Counts consecutive heartbeats carrying the same time; with the check
                        // below, the link is closed once the count reaches 6.
                        if (lastHBTime == hbTime)
                            dtuInfo.heartBeatTimeNoChangeTimes++;
                        else
                            dtuInfo.heartBeatTimeNoChangeTimes = 0;

                        if (dtuInfo.heartBeatTimeNoChangeTimes > 5)
                        {
                            env.WriteLogWithTime("closeLink,Heartbeat,no changes of heartbeat time in 5 check times." + dtuInfo.ID);
                            env.trans.dtuServices.dtuAnalyser.CloseLink(bag.FromWhere);
                        }

                        // The cast wraps the gap across the 16-bit limit: last 65530 and now 4
                        // give (ushort)(4 - 65530) = 10.
                        ushort hbInterval = (ushort)(hbTime - lastHBTime);
                        // Gaps within 5 of CurHBInterval count as normal. With CurHBInterval 60, a
                        // gap of 30 records intervalDetected 30 with count 1. Later gaps of 26 to
                        // 35 raise the count, and a gap of 45 resets it to 0, so the next outlier
                        // starts a new candidate.
                        if (Math.Abs(hbInterval - dtuInfo.CurHBInterval) > 5)//interval differ from the DTU CofingTime
                        {
                            //if the detected interval stays the same several times,take it for the interval
                            if (dtuInfo.intervalDetectedNoChangeTimes == 0)
                            {
                                dtuInfo.intervalDetected = hbInterval;
                                dtuInfo.intervalDetectedNoChangeTimes = 1;
                            }
                            else
                            {
                                if (Math.Abs(hbInterval - dtuInfo.intervalDetected) <= 5)
                                {
                                    dtuInfo.intervalDetectedNoChangeTimes += 1;
                                }
                                else
                                {
                                    dtuInfo.intervalDetectedNoChangeTimes = 0;
                                }
                            }
                        }
                        else
                        {
                            dtuInfo.intervalDetectedNoChangeTimes = 0;//back to normal heartbeat
                        }
                    }
                    else
                    {
                        dtuInfo.heartBeatTimeNoChangeTimes = 0;
                    }
                }

                // Only DTUs marked online get the type 17 reply, whose one-byte payload is the
                // running heartBeatBagID.
                if (dtuInfo.BIsOnline)
                {
                    //send heartbeat back
                    DTUProtocalBag modeBack = new DTUProtocalBag();
                    modeBack.SendTo = bag.FromWhere;
                    modeBack.MsgType = 17;
                    modeBack.CntLen = 1;
                    modeBack.Cnt = new byte[] { heartBeatBagID++ };
                    env.trans.dtuServices.dtuAnalyser.SendToDTU(modeBack);
                }
            }
            catch (Exception err)
            {
                env.WriteLogWithTime("HeartBeatTrans_ProcessDTUBagInQueue" + err.Message);
            }finally{
                // Runs on every outcome, including the early return and caught exceptions, so the
                // base class always receives the bag.
                base.ProcessDTUBagInQueue(bag);
            }
        }

        protected override void InitialRoute()
        {
            lastHeartbeatScanTime = DateTime.Now;
        }

        protected override void AfterProcessMsgQueue()
        {
            System.Collections.IEnumerator enu;
            try
            {
                // Called after each message-queue pass but does work at most once per ten seconds,
                // so a timeout can be noticed up to about ten seconds late.
                if ((DateTime.Now - lastHeartbeatScanTime).TotalSeconds > 10)//10 seconds
                {
                    lastHeartbeatScanTime = DateTime.Now;
                    List<DTUInfoForDC> dtuList = new List<DTUInfoForDC>();
                    
                    // Copies the entries under the table lock and then works on the copy, so the
                    // table lock is not held during sends and link closes.
                    lock (env.trans.DTUList)
                    {
                        enu = env.trans.DTUList.Keys.GetEnumerator();
                        while (enu.MoveNext())
                        {
                            dtuList.Add((DTUInfoForDC)env.trans.DTUList[enu.Current]);
                        }
                    }

                    for (int i = 0; i < dtuList.Count; i++)
                    {
                        lock (dtuList[i])
                        {
                            if (dtuList[i].BIsOnline)//if online,need to check if  hb time out
                            {
                                // A candidate interval is adopted once it has repeated at least
                                // the configured number of times and differs from the current one
                                // by more than 1; the count then restarts and the new interval is
                                // passed to DTURefresDTUInterval.
                                if ((dtuList[i].intervalDetectedNoChangeTimes >= env.trans.serverCfger.IntervalDetectedNoChangeTimes)
                                    && (Math.Abs(dtuList[i].intervalDetected - dtuList[i].CurHBInterval) > 1))
                                {
                                    {
                                        dtuList[i].CurHBInterval = dtuList[i].intervalDetected;
                                        dtuList[i].intervalDetectedNoChangeTimes = 0;

                                        env.trans.conAnalyser.DTURefresDTUInterval(dtuList[i]);
                                    }
                                }


                                // Silence is measured in seconds against CurHBInterval. With
                                // CurHBInterval 60, DTUHBTimeoutCount 3 and closing on, suppose no
                                // bag arrives. The first two scans that find over 60 s of silence
                                // each raise hbTimeoutCount, send a probe and restart the clock;
                                // the third closes the link and zeroes the count.
                                if ((DateTime.Now - dtuList[i].lastReceivedBagTime).TotalSeconds > dtuList[i].CurHBInterval)
                                {
                                    dtuList[i].hbTimeoutCount++;
                                    if (this.DTUHBTimeoutClose&&dtuList[i].hbTimeoutCount >= this.DTUHBTimeoutCount) // if hb timeout,close it
                                    {
                                        env.WriteLogWithTime("closelink,Heartbeat,timeout,HBInterval:" + dtuList[i].CurHBInterval.ToString());
                                        env.trans.dtuServices.dtuAnalyser.CloseLink(dtuList[i].relateDTUSession);
                                        dtuList[i].hbTimeoutCount = 0;
                                    }
                                    else
                                    {
                                        if (dtuList[i].relateDTUSession.clientsocket.Connected)//link is valid
                                        {
                                            DTUProtocalBag modeBack = new DTUProtocalBag();
                                            modeBack.MsgType = 25;
                                            modeBack.CntLen = 7;
                                            // Probe layout: bytes 0-1 hold (ushort)28, bytes 2-5
                                            // hold the int 28, both in BitConverter's host byte
                                            // order, and byte 6 keeps the preset 0xf1.
                                            modeBack.Cnt = new byte[7] { 0, 0, 0, 0, 0, 0, 0xf1};
                                            System.Array.Copy(BitConverter.GetBytes((ushort)28), 0, modeBack.Cnt, 0, 2);
                                            System.Array.Copy(BitConverter.GetBytes(28), 0, modeBack.Cnt, 2, 4);


                                            modeBack.SendTo = dtuList[i].relateDTUSession;
                                            env.trans.dtuServices.dtuAnalyser.SendToDTU(modeBack);

                                            // Setting the receive time to the scan time means the
                                            // next timeout needs another full interval of silence
                                            // instead of firing again on the next ten-second scan.
                                            dtuList[i].lastReceivedBagTime = lastHeartbeatScanTime;//prevent re-check again
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                env.WriteLogWithTime("HeartBeatTrans_AfterProcessMsgQueue" + err.Message);
            }
        }

        /// <summary>
        /// Callback for an interval-change command. ret must be an object array whose first item is
        /// an EDTUCmdResult and whose second item's text is compared with OK. On success, the
        /// configured HBIntervals and HBTimeout become the current values and both analysers are
        /// told the new status.
        /// </summary>
        private void changeDTUIntervalPostProcessor(object dtu, object ret)
        {
            DTUInfoForDC dtuInfo = (DTUInfoForDC)dtu;
            object[] retObj = (object[])ret;
            EDTUCmdResult result = (EDTUCmdResult)retObj[0];

            if (result == EDTUCmdResult.Returned && retObj[1].ToString() == "OK")
            { 
                dtuInfo.CurHBInterval = dtuInfo.HBIntervals;
                dtuInfo.CurHBTimeout = dtuInfo.HBTimeout;
                env.trans.conAnalyser.RefreshDTUStatus(dtuInfo);
                env.trans.dccServices.dccAnalyser.RefreshDTUStatus(dtuInfo,null);
            }
        }
    }
}
