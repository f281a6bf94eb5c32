using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CommManager.Controllers.LM;
using CommManager.CusCls;
using CommManager.CusCls.AlertionHis;
using CommManager.CusCls.LXC7xxxModbus;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.Globals;
using VelriFen.ModbusBase;
using VelriFen.ModbusBase.TransRel;
using VelriFen.NetWork;
using VelriFen.QForA;
using VelriFen.UCs;
using VelriFen.WorkFlow;
using Xunit;

namespace Tests.CommManager
{
    // The NSC frames, the address blocks, calibration and the alarm history records.

    public class NscFrameTests
    {
        static byte[] WithCrc(params byte[] bs)
        {
            return bs.Concat(BitConverter.GetBytes(CCommon.GenCRCCode(bs, bs.Length, 0))).ToArray();
        }

        [Fact]
        public void MultiReadAndWriteSequenceFrames()
        {
            HostCmdNSC read = new HostCmdNSC { slaveAddr = 1, fucCode = 0x36 };
            read.lsSubCmd.Add(new ModbusHostCmd { memAddr = 0x0102, rwCountOrCnt = 2 });
            read.lsSubCmd.Add(new ModbusHostCmd { memAddr = 0x0200, rwCountOrCnt = 1 });
            Assert.Equal(WithCrc(1, 0x36, 0, 6, 1, 2, 2, 2, 0, 1), read.Bag2Bytes());

            // The reply gives the byte count in two bytes, then the words low byte first.
            ModbusSlaveCmd reply = (ModbusSlaveCmd)new SlaveCmdNSC().Bytes2Bag(WithCrc(1, 0x36, 0, 6, 0x34, 0x12, 0x78, 0x56, 1, 0));
            Assert.Equal(new ushort[] { 0x1234, 0x5678, 1 }, reply.addrCnt);

            foreach (byte code in new byte[] { 0x37, 0x38 })
            {
                HostCmdNSC write = new HostCmdNSC { slaveAddr = 1, fucCode = code };
                write.lsSubCmd.Add(new ModbusHostCmd { memAddr = 0x10, rwCountOrCnt = 2, memCnt = new ushort[] { 1, 0x0302 } });
                byte[] bs = write.Bag2Bytes();
                Assert.Equal(WithCrc(1, code, 0, 7, 0, 0x10, 2, 1, 0, 2, 3), bs);
                HostCmdNSC back = (HostCmdNSC)write.Bytes2Bag(bs);
                Assert.Equal(new ushort[] { 1, 0x0302 }, Assert.Single(back.lsSubCmd).memCnt);
            }
        }
    }

    public class TransportTests
    {
        [Fact]
        public void NscTransportTakesVelriFenTryConditions()
        {
            // 0x72 goes out as 0x38 (write) through CommManager's MPTIBase too.
            ModbusHostCmd cmd = new HostCmdNSC { fucCode = 0x72 };
            int tries = 1, interval = 20, response = 50;
            new MPTINSC<HostCmdNSC, SlaveCmdNSC>().GetHostCmdTryConditions(cmd, "none.xml", 1, new SimpleCfgFile(),
                ref tries, ref interval, ref response);
            Assert.Equal(0x38, cmd.fucCode);

            // A general command on the data-centre link (3) with no NetResponseTime setting keeps its response time.
            new MPTINSC<HostCmdNSC, SlaveCmdNSC>().GetHostCmdTryConditions(new HostCmdNSC { fucCode = 3 }, "none.xml", 3,
                new SimpleCfgFile(), ref tries, ref interval, ref response);
            Assert.Equal(50, response);
        }
    }

    public class AddrBlockTests
    {
        [Fact]
        public void SortedByMemoryThenAddressAndCutIntoBlocks()
        {
            List<MemAddress> addrs = new List<MemAddress>
            {
                new MemAddress("MemFlash,2,200,-1,150"),
                new MemAddress("MemRemote,1,5,-1,1"),
                new MemAddress("MemFlash,2,10,-1,30"),
                new MemAddress("MemFlash,1,400,-1,1"),
            };
            LinkModelOftenLogic logic = new LinkModelOftenLogic();
            logic.ReadAddrsPreSort(addrs);
            Assert.Equal(new[] { 10, 200, 400, 5 }, addrs.Select(a => a.Addr));

            List<List<MemAddress>> blocks = logic.AverageAddrsByLen(addrs, 100);
            Assert.Equal(new[] { "10+30", "200+100", "300+50 400+1", "5+1" },
                blocks.Select(b => string.Join(" ", b.Select(a => a.Addr + "+" + Math.Max(a.Len, 1)))));
            Assert.Equal("MemRemote", blocks[3][0].MemName);
        }
    }

    /// <summary>
    /// LinkModel with its message handler and channel index open to a test, in the environment its address lookups need.
    /// </summary>
    class Link : LinkModel
    {
        public int Index { set { dataChIndex = value; } }
        public void Process(IMsg msg) { ProcessEachMsg(msg); }

        public static Link New()
        {
            GeneralProcessFlowEnv.env.AppCfg = new SimpleCfgFile();
            GeneralProcessFlowEnv.env.GeneralRefCon = new ControllerBase();
            UICntDicRef.Dic = new UICntDic();
            return new Link { MPTI = new MPTINSC<HostCmdNSC, SlaveCmdNSC>() };
        }
    }

    public class CalibrationTests
    {
        /// <summary>
        /// Answers the combined read (0x36) from its registers and stores a write (0x38).
        /// </summary>
        internal class Controller : IDataChannel
        {
            public Dictionary<int, ushort> Regs = new Dictionary<int, ushort>();
            public IMPTIBase Mpti;
            byte[] reply;

            public void SendData(object data)
            {
                ModbusHostCmd cmd = (ModbusHostCmd)new HostCmdNSC().Bytes2Bag((byte[])((byte[])data).Clone());
                List<byte> words = new List<byte>();
                foreach (ModbusHostCmd sub in cmd.lsSubCmd)
                    for (int i = 0; i < sub.rwCountOrCnt; i++)
                    {
                        if (cmd.fucCode == 0x36)
                            words.AddRange(BitConverter.GetBytes(Regs[sub.memAddr + i]));
                        else
                            Regs[sub.memAddr + i] = sub.memCnt[i];
                    }
                byte[] frame = new byte[] { cmd.slaveAddr, cmd.fucCode, 0, (byte)words.Count }.Concat(words).ToArray();
                reply = frame.Concat(BitConverter.GetBytes(CCommon.GenCRCCode(frame, frame.Length, 0))).ToArray();
            }

            public object RecvData(int responseTime, object resolveRef)
            {
                CusByteArray buf = new CusByteArray();
                buf.Add(reply);
                object ret = null;
                return Mpti.resolveRecvBuffForNetAndCom(buf, resolveRef, ref ret) == 2 ? ret : null;
            }

            public event afterProcess AfterClosed;
            public event afterProcess AfterOpened;
            public void Close() { }
            public bool IsOpened { get { return true; } }
            public bool Open() { return true; }
            public void ClearBrokenData() { }
            public bool bOpCanceled { get; set; }
            public bool bIsBusy { get; set; }
            public bool BNewOpened { get; set; }
            public DelResolveRecvBuff resolver { get; set; }
        }

        [Fact]
        public void NewCoefficientIsOldTimesReferenceOverMeasuredAndIsWritten()
        {
            Link link = Link.New();
            Controller dev = new Controller { Mpti = link.MPTI };
            dev.Regs[0x120] = 10000;
            link.DataChannel = dev;
            JiaoZhunFlowEle ele = new JiaoZhunFlowEle { coordiType = "电参量校准", coodiParaAddr = 0x120, curValue = 200, coodiValue = 220 };
            CMsg msg = new CMsg { MsgType = EMsgType.CoordinatePara, MsgContent = new List<JiaoZhunFlowEle> { ele } };

            link.Process(msg);

            object[] ret = (object[])msg.RetPara;
            Assert.Equal(EModbusCmdResult.OK, ret[1]);
            Assert.Equal(0, ret[3]);
            Assert.Equal(0, ele.coResult);
            Assert.Equal(10000, ele.uOldCoPara);
            Assert.Equal(11000, ele.uNewCoPara);
            Assert.Equal(11000, dev.Regs[0x120]);

            // Past 65535 (60000 x 230 / 200 = 69000) the coefficient is refused, not wrapped to 3464 and written.
            dev.Regs[0x121] = 60000;
            JiaoZhunFlowEle past = new JiaoZhunFlowEle { coordiType = "电参量校准", coodiParaAddr = 0x121, curValue = 200, coodiValue = 230 };
            link.Process(new CMsg { MsgType = EMsgType.CoordinatePara, MsgContent = new List<JiaoZhunFlowEle> { past } });
            Assert.Equal(11, past.coResult);
            Assert.Equal(60000, dev.Regs[0x121]);
        }
    }

    public class LinkCommandTests
    {
        [Fact]
        public void ACommandThatCannotGoOutFailsAndLeavesTheChannelNotBusy()
        {
            CSeialPortModbus port = new CSeialPortModbus { comPara = new CComParas { comPort = "/tmp/nosuchport" } };
            Link link = Link.New();
            link.DataChannel = port;
            link.Index = 2;
            // The USB channel (2) is not opened for a command; it is not open here.
            CMsg msg = new CMsg { MsgType = EMsgType.ComCmd, MsgContent = link.MPTI.ConstructCmd(3, 0, 1) };
            link.Process(msg);
            Assert.Equal(EModbusCmdResult.Break, msg.RetPara);
            Assert.False(port.bIsBusy);

            // A command without a reply on a serial port that does not open is no success either.
            link.Index = 1;
            msg = new CMsg { MsgType = EMsgType.ComCmd, MsgContent = link.MPTI.ConstructCmd(6, 0, 1, false) };
            link.Process(msg);
            Assert.Equal(EModbusCmdResult.Break, msg.RetPara);
        }
    }

    public class AlarmHistoryTests
    {
        class Record : AlertionRd
        {
            public override void FillHisParaInTmpMem() { }
        }

        class Reader : AlarmRdRead
        {
            public Reader() { recordLen = 4; }
            public void Replied(object para, object retPara) { afterAlertionsRetOnForm(para, retPara); }
        }

        [Fact]
        public void RecordWithWrongCrcIsNotListed()
        {
            // The program's UI dictionary, where the reader looks up its busy flag's address when the read ends.
            UICntDicRef.Dic = new UICntDic();
            ushort[] good = { 1, 2, 3, 0 };
            good[3] = CCommon.GenCRCCode(good, 3);
            ushort[] bad = { 4, 5, 6, (ushort)(CCommon.GenCRCCode(new ushort[] { 4, 5, 6 }, 3) ^ 1) };
            byte[] body = new byte[4].Concat(good.Concat(bad).SelectMany(w => BitConverter.GetBytes(w))).ToArray();
            UCDGVPagableList dgv = new UCDGVPagableList { Tag = new Hashtable(), RecordObj = new Record() };
            ModbusHostCmd sent = new ModbusHostCmd { fucCode = 0x39, memAddr = 10, rwCountOrCnt = 2 };

            new Reader().Replied(new object[] { 2, dgv },
                new object[] { sent, EModbusCmdResult.OK, new List<ModbusSlaveCmd> { new ModbusSlaveCmd { byteCnt = body } } });

            IAlertionRd listed = Assert.IsAssignableFrom<IAlertionRd>(Assert.Single(dgv.htForRecordObj.Values.Cast<object>()));
            Assert.Equal(new ushort[] { 1, 2, 3 }, listed.AlertionPara);
        }
    }
}
