/*
 * Turns raw TCP byte chunks into DCCProtocalBag frames. Chunks arrive as TcpRecvRawData messages
 * and wait in dataBuffs; they are appended to recvList only when no parse task is running.
 * AfterProcessMsgQueue then starts a background task running AnalyseData, which cuts whole frames
 * out of recvList and broadcasts each one as an rcvedDCCBag message through dccBagMsgPipe.
 * Appending and parsing never overlap, and a partial frame stays in recvList until more data
 * starts the next task.
 */
using System;
using System.Data;
using VelriFen.WorkFlow;
using VelriFen.NetWork;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using VelriFen;
using Globals = VelriFen.Globals;
using System.Runtime.CompilerServices;
using AppCommonClassLibrary.AppCommonClass;

namespace PeldeZa.CusClass.DCCLink
{
    public class DCCBagResolverImdia : GeneralProcessFlow, IMsgBroadCastor
    {
        /// <summary>
        /// Receiver of parsed bags; when it is null, frames are still parsed and logged but not
        /// passed on.
        /// </summary>
        public IMsgBroadCastor dccBagMsgPipe = null;
        /// <summary>
        /// Chunk lists that have been received but not yet appended to recvList.
        /// </summary>
        private List<List<byte[]>> dataBuffs = new List<List<byte[]>>();
        private Task tA = null;
        private CusByteArray recvList = new CusByteArray();
        /// <summary>
        /// Its token is checked on every parse step; cancelling it ends AnalyseData through the
        /// catch.
        /// </summary>
        private CancellationTokenSource clTokenSrc = new CancellationTokenSource();
        private int rBagCount = 0;
        public CLogFileAutoPaging log = new CLogFileAutoPaging();

        /// <summary>
        /// Lets other flows push messages into this one through ExeInstruction.
        /// </summary>
        public void BroadcastMsg(CMsg msg)
        {
            ExeInstruction(msg);
        }

        protected override void ProcessEachMsg(IMsg msg)
        {
            try
            {
                switch (msg.MsgType)
                {
                    case EMsgType.TcpRecvRawData:
                        {
                            // Only the chunk list is stored here; parsing waits for
                            // AfterProcessMsgQueue.
                            dataBuffs.Add(msg.MsgContent as List<byte[]>);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception) { }
            finally
            {
                base.ProcessEachMsg(msg);
            }
        }

        protected override void AfterProcessMsgQueue()
        {
            // A new task starts only after the previous one has ended (IsCompleted also covers
            // faulted tasks) and new chunks have arrived.
            if ((tA == null) || tA.IsCompleted || tA.IsFaulted)
            {
                if (dataBuffs.Count > 0)
                {
                    foreach (List<byte[]> bufs in dataBuffs)
                    {
                        recvList.AddByteArrs(bufs);
                    }

                    dataBuffs.Clear();

                    if (tA != null)
                    {
                        tA.Dispose();
                    }

                    // LongRunning asks the scheduler for a dedicated thread instead of a pool
                    // thread.
                    tA = new Task(() => AnalyseData(), clTokenSrc.Token, TaskCreationOptions.LongRunning);
                    tA.Start();
                }
            }
        }

        /// <summary>
        /// With fi as the header offset, a frame has 4 header bytes, a type byte at fi+4 in the
        /// range 16..48, and a 32-bit length dl at fi+74..fi+77 in machine byte order (via
        /// BitConverter), followed by dl more bytes. A frame is therefore 78+dl bytes long; a
        /// header at 0 with dl=10 gives totalLen 88, covering bytes 0..87. u is the parser state: 1
        /// find header, 2 check type, 3 read length, 4 wait for the whole frame.
        /// </summary>
        protected void AnalyseData()
        {
            try
            {
                // Fewer than 78 bytes cannot hold a whole frame, so nothing is parsed.
                if ((recvList.Length >= 78))
                {
                    int fi = -1;
                    int dl = 0;
                    byte[] protHead = new byte[4] { 0x9C, 0x9C, 0x9C, 0x9C };
                    int u = 1;
                    int cPo = 0;

                    while (cPo < recvList.Length)
                    {
                        // Yields for 2 ms per step while the process CPU use is above 40 percent.
                        if (Globals.CurProCPUusage.CpuUsageForCurrentProcess > 40f)
                        {
                            Thread.Sleep(2);
                            rBagCount = 0;
                        }

                        clTokenSrc.Token.ThrowIfCancellationRequested();

                        if (u == 1)  //找包头
                        {
                            fi = recvList.IndexOf(protHead, cPo); //找包头
                            if (fi >= 0)
                            {
                                u = 2;
                                cPo = fi + protHead.Length;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else if (u == 2)   //判断类型
                        {
                            byte b = recvList[cPo];
                            if ((b >= 16)&&(b <= 48))
                            {
                                u = 3;
                            }
                            else
                            {
                                // A bad type byte drops everything up to and including the first
                                // header byte, and the search restarts from the start of the
                                // buffer.
                                recvList.CutFront(fi + 1);

                                cPo = 0;
                                u = 1;
                            }

                        }
                        else if (u == 3)  //判断数据长度 并且等待数据接收完整；
                        {
                            if (cPo + 74 <= recvList.Length)
                            {
                                dl = BitConverter.ToInt32(new byte[] { recvList[cPo + 70]
                                    , recvList[cPo + 71], recvList[cPo + 72], recvList[cPo + 73] }
                                    , 0);
                                // Rejects negative lengths and any length that would make
                                // cPo+74+dl overflow an int.
                                if ((dl < 0) || (dl > int.MaxValue - cPo - 74))
                                {
                                    recvList.CutFront(fi + 1);

                                    cPo = 0;
                                    u = 1;
                                }
                                else
                                {
                                    u = 4;
                                }
                            }
                            else
                            {
                                // The length bytes have not all arrived yet; the task ends and
                                // waits for more data.
                                break;
                            }
                        }
                        else if (u == 4)
                        {
                            int totalLen = cPo + 74 + dl;

                            if (totalLen <= recvList.Length)
                            {
                                // The frame runs from the header to totalLen; the CutFront below
                                // also drops any bytes skipped before the header.
                                DCCProtocalBag dccBag = new DCCProtocalBag(recvList.ToBytes(fi, totalLen - fi));
                                // broadcast
                                if (dccBagMsgPipe != null)
                                {
                                    CMsg msgTmp = new CMsg();
                                    msgTmp.MsgType = EMsgType.rcvedDCCBag;
                                    msgTmp.MsgContent = dccBag;
                                    dccBagMsgPipe.BroadcastMsg(msgTmp);
                                }

                                //go ahead
                                recvList.CutFront(totalLen);

                                cPo = 0;
                                u = 1;

                                log.WriteLogWithCurTime(dccBag.DTUID + ":" + string.Format("0x{0:x}", dccBag.MsgType) + ":recv:" + dccBag.CntLen.ToString() + ":" + ((dccBag.Cnt != null && dccBag.Cnt.Length > 0) ? (Globals.CCommon.StrListToStr(dccBag.Cnt.Select(ii => ii.ToString("X2")).ToList(), " ", null, false)) : ""));
                            }
                            else
                            {
                                //等待一条完整数据到来
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, cancellation included, is only logged; unparsed bytes stay in
                // recvList.
                log.WriteLogWithCurTime("DCCBagResover:" + e.Message);
            }
        }
    }
}
