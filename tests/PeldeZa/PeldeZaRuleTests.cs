using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PeldeZa;
using PeldeZa.CusClass;
using PeldeZa.CusClass.DBTrans;
using PeldeZa.CusClass.DCCLink;
using PeldeZa.CusClass.TransManager.DTUTrans;
using PeldeZa.WorkFlow;
using VelriFen.Globals;
using VelriFen.NetWork;
using VelriFen.WorkFlow;
using Xunit;

namespace Tests.PeldeZa
{
    /// <summary>
    /// Collects what a pipeline broadcasts; onMsg, when set, also answers each message.
    /// </summary>
    class Pipe : IMsgBroadCastor
    {
        public List<CMsg> msgs = new List<CMsg>();
        public Action<CMsg> onMsg;

        public void BroadcastMsg(CMsg msg)
        {
            lock (msgs)
                msgs.Add(msg);
            if (onMsg != null)
                onMsg(msg);
        }

        public CMsg WaitFor(Func<CMsg, bool> match, int count = 1)
        {
            return Net.Wait(() =>
            {
                lock (msgs)
                    return msgs.Where(match).Skip(count - 1).FirstOrDefault();
            });
        }
    }

    static class Net
    {
        static List<TcpClient> peers = new List<TcpClient>();

        /// <summary>
        /// A started server on free ports, DTUs logging on with dtu123 and DCCs as admin/dcc123, its DCC listener up.
        /// </summary>
        public static CTrans StartServer()
        {
            Program.CreateDb();
            CTrans t = NewTrans();
            t.serverCfger.DTUListeningPort = FreePort();
            t.serverCfger.DCCListeningPort = FreePort();
            t.serverCfger.DTULogonPwd = "dtu123";
            t.serverCfger.DCCUserName = "admin";
            t.serverCfger.DCCLogonPwd = "dcc123";
            // As the shipped EvdaBex.dat: monitoring a DTU (19) and asking its status (22) need no monitored DTU.
            CRefEnvironment.GetEnvironment().AppCfgFile.parseStr("NoCtrlByMonitorIDs=19,22" + Environment.NewLine);
            t.Start();
            Assert.NotNull(Wait(() => t.dccServices.dccAnalyser.DCCNetServer));
            return t;
        }

        /// <summary>A loopback port that nothing listens on.</summary>
        public static ushort FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            ushort port = (ushort)((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static T Wait<T>(Func<T> get) where T : class
        {
            for (int i = 0; i < 200; i++)
            {
                T v = get();
                if (v != null)
                    return v;
                Thread.Sleep(50);
            }
            return null;
        }

        /// <summary>
        /// The server end of a loopback TCP link.
        /// </summary>
        public static session Loopback()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            TcpClient c = new TcpClient();
            c.Connect((IPEndPoint)l.LocalEndpoint);
            peers.Add(c);
            Socket s = l.AcceptSocket();
            l.Stop();
            return new session(s);
        }

        /// <summary>
        /// A fresh server object as the shared environment's trans, not started.
        /// </summary>
        public static CTrans NewTrans()
        {
            CTrans t = new CTrans();
            CRefEnvironment.GetEnvironment().trans = t;
            return t;
        }
    }

    class DTUAnalyserProbe : DTUAnalyser
    {
        public IMsg Next() { return Net.Wait(() => msgQueue.Dequeue()); }
    }

    class DCCAnalyserProbe : CDCCAnalyser
    {
        public IMsg Next() { return Net.Wait(() => msgQueue.Dequeue()); }
    }

    class DCCClientProbe : dccAnalyserForClient
    {
        public DCCProtocalBag Next() { return (DCCProtocalBag)msgQueue.Dequeue().MsgContent; }
    }

    class HeartBeatScan : HeartBeatTrans
    {
        public void Scan() { AfterProcessMsgQueue(); }
    }

    public class PeldeZaPacketTests
    {
        [Fact]
        public void DTUBagSplitAcrossTwoReadsComesOutOnceWhole()
        {
            DTUProtocalBag bag = new DTUProtocalBag { MsgType = 0x17, Cnt = new byte[] { 1, 2, 3, 4, 5 }, CntLen = 5 };
            byte[] bytes = bag.GetBytes();
            DUTBagResover r = new DUTBagResover();
            CusByteArray recv = new CusByteArray();
            recv.Add(bytes.Take(4).ToArray());
            Assert.Empty(r.resolve(recv));
            recv.Add(bytes.Skip(4).ToArray());
            DTUProtocalBag got = (DTUProtocalBag)Assert.Single(r.resolve(recv));
            Assert.Equal(0x17, got.MsgType);
            Assert.Equal(bag.Cnt, got.Cnt);
            Assert.Equal(0, recv.Length);
        }

        [Fact]
        public void DCCBagAfterNoiseSplitAcrossTwoReadsComesOutOnceWhole()
        {
            DCCProtocalBag bag = new DCCProtocalBag { MsgType = (byte)EDCCMsg.DCC_APPDATA, DTUID = "1001", DTUAlias = "pump", Cnt = new byte[] { 7, 8, 9 }, CntLen = 3 };
            byte[] bytes = new byte[] { 0x9C, 0x01 }.Concat(bag.GetBytes()).ToArray();
            Pipe pipe = new Pipe();
            DCCBagResolverImdia r = new DCCBagResolverImdia { dccBagMsgPipe = pipe };
            r.Start();
            try
            {
                r.BroadcastMsg(new CMsg { MsgType = EMsgType.TcpRecvRawData, MsgContent = new List<byte[]> { bytes.Take(60).ToArray() } });
                Thread.Sleep(300);
                Assert.Empty(pipe.msgs);
                r.BroadcastMsg(new CMsg { MsgType = EMsgType.TcpRecvRawData, MsgContent = new List<byte[]> { bytes.Skip(60).ToArray() } });
                DCCProtocalBag got = (DCCProtocalBag)pipe.WaitFor(m => m.MsgType == EMsgType.rcvedDCCBag).MsgContent;
                Thread.Sleep(300);
                Assert.Single(pipe.msgs);
                Assert.Equal("1001", got.DTUID);
                Assert.Equal("pump", got.DTUAlias);
                Assert.Equal(bag.Cnt, got.Cnt);
            }
            finally
            {
                r.Stop();
            }
        }
    }

    public class PeldeZaRuleTests
    {
        static DTUProtocalBag LogonBag(string text, session from)
        {
            byte[] cnt = StrHelper.Str2AscArr(text);
            return new DTUProtocalBag { MsgType = 0x0E, Cnt = cnt, CntLen = (ushort)cnt.Length, FromWhere = from };
        }

        [Fact]
        public void DTULogonTakesTheFieldsAndAnswersOKOrFAILByPassword()
        {
            CTrans t = Net.NewTrans();
            t.serverCfger.DTULogonPwd = "dtu123";
            DTUAnalyserProbe probe = new DTUAnalyserProbe();
            t.dtuServices.dtuAnalyser = probe;
            DTUInfoForDC dtu = new DTUInfoForDC { ID = "1001" };
            t.DTUList[dtu.ID] = dtu;
            session link = Net.Loopback();
            DTULogon logon = t.dtuServices.dtuLogon;
            logon.Start();
            try
            {
                logon.ProcessDTUBag(LogonBag("30,90,GPRS,1001,pump,13800000000,dtu123", link));
                DTUProtocalBag answer = (DTUProtocalBag)probe.Next().MsgContent;
                Assert.Equal((byte)EDTUProtocal.LogonRet, answer.MsgType);
                Assert.Equal("OK", StrHelper.AscArr2Str(answer.Cnt));
                Assert.Same(link, answer.SendTo);
                Assert.True(dtu.BIsOnline);
                Assert.Equal(30, dtu.CurHBInterval);
                Assert.Equal(90, dtu.CurHBTimeout);
                Assert.Equal("GPRS", dtu.DTUType);
                Assert.Equal("pump", dtu.DTUName);
                Assert.Equal("13800000000", dtu.SimNo);
                Assert.Equal("1001", link.AppObj);

                logon.ProcessDTUBag(LogonBag("30,90,GPRS,1001,pump,13800000000,wrong", link));
                answer = (DTUProtocalBag)probe.Next().MsgContent;
                Assert.Equal("FAIL", StrHelper.AscArr2Str(answer.Cnt));
            }
            finally
            {
                logon.Stop();
            }
        }

        [Fact]
        public void HeartBeatScanClosesADTUAtTheConfiguredMissesAndProbesOneShortOfThem()
        {
            CTrans t = Net.NewTrans();
            DTUAnalyserProbe probe = new DTUAnalyserProbe();
            t.dtuServices.dtuAnalyser = probe;
            session twoMisses = Net.Loopback(), threeMisses = Net.Loopback();
            foreach (session s in new[] { twoMisses, threeMisses })
            {
                DTUInfoForDC dtu = new DTUInfoForDC { ID = s == twoMisses ? "A" : "B", BIsOnline = true, CurHBInterval = 30, relateDTUSession = s };
                dtu.lastReceivedBagTime = DateTime.Now.AddSeconds(-60);
                dtu.hbTimeoutCount = s == twoMisses ? 1 : 2;
                t.DTUList[dtu.ID] = dtu;
            }
            HeartBeatScan hb = new HeartBeatScan { DTUHBTimeoutClose = true, DTUHBTimeoutCount = 3 };
            hb.Scan();
            List<IMsg> sent = new List<IMsg> { probe.Next(), probe.Next() };
            IMsg close = Assert.Single(sent, m => m.MsgType == EMsgType.CloseSession);
            Assert.Same(threeMisses, close.MsgContent);
            DTUProtocalBag test = (DTUProtocalBag)Assert.Single(sent, m => m.MsgType == EMsgType.SendBag).MsgContent;
            Assert.Equal(25, test.MsgType);
            Assert.Same(twoMisses, test.SendTo);
            Assert.Equal(2, ((DTUInfoForDC)t.DTUList["A"]).hbTimeoutCount);
            Assert.Equal(0, ((DTUInfoForDC)t.DTUList["B"]).hbTimeoutCount);
        }

        [Fact]
        public void DCCLoginTakesTheConfiguredUserAndPasswordAndClosesAWrongOne()
        {
            CTrans t = Net.NewTrans();
            t.serverCfger.DCCUserName = "admin";
            t.serverCfger.DCCLogonPwd = "dcc123";
            DCCAnalyserProbe probe = new DCCAnalyserProbe();
            t.dccServices.dccAnalyser = probe;
            DCCClientProbe client = new DCCClientProbe();
            DCCClientBagDispather dispather = new DCCClientBagDispather { dccAnalyserForC = client };
            session right = Net.Loopback(), wrong = Net.Loopback();
            probe.links.Add(right);
            probe.links.Add(wrong);
            t.dccServices.dccLoginTrans.Start();
            try
            {
                dispather.LogonDC("admin", "dcc123");
                DCCProtocalBag login = client.Next();
                login.FromWhere = right;
                t.dccServices.dccLoginTrans.ProcessDCCBag(login);
                DCCProtocalBag answer = (DCCProtocalBag)probe.Next().MsgContent;
                Assert.Equal(0x30, answer.MsgType);
                Assert.Equal(0, answer.Cnt[0]);
                Assert.Same(right, answer.SendTo);
                Assert.True(right.bIsValid);

                dispather.LogonDC("admin", "dcc124");
                login = client.Next();
                login.FromWhere = wrong;
                t.dccServices.dccLoginTrans.ProcessDCCBag(login);
                IMsg close = probe.Next();
                Assert.Equal(EMsgType.dcCloseDcc, close.MsgType);
                Assert.Same(wrong, close.MsgContent);
                Assert.False(wrong.bIsValid);
            }
            finally
            {
                t.dccServices.dccLoginTrans.Stop();
            }
        }

        [Fact]
        public void DCCUserDataIsAnsweredToItsSender()
        {
            CTrans t = Net.NewTrans();
            DCCAnalyserProbe probe = new DCCAnalyserProbe();
            t.dccServices.dccAnalyser = probe;
            DTUAnalyserProbe dtus = new DTUAnalyserProbe();
            t.dtuServices.dtuAnalyser = dtus;
            foreach (string id in new[] { "U1", "U2" })
                t.DTUList[id] = new DTUInfoForDC { ID = id, BIsOnline = true, relateDTUSession = Net.Loopback() };
            session from = Net.Loopback(), from2 = Net.Loopback();
            t.dccServices.dccUserDataTrans.Start();
            try
            {
                t.dccServices.dccUserDataTrans.ProcessDCCBag(new DCCProtocalBag { MsgType = (byte)EDCCMsg.DCC_APPDATA, DTUID = "none", Cnt = new byte[] { 1 }, CntLen = 1, FromWhere = from });
                DCCProtocalBag answer = (DCCProtocalBag)probe.Next().MsgContent;
                Assert.Equal(0x14, answer.MsgType);
                Assert.Equal(1, answer.Cnt[0]);
                Assert.Same(from, answer.SendTo);

                // Two requests to online DTUs: each is answered when its own send to the DTU ends.
                t.dccServices.dccUserDataTrans.ProcessDCCBag(new DCCProtocalBag { MsgType = (byte)EDCCMsg.DCC_APPDATA, DTUID = "U1", Cnt = new byte[] { 1 }, CntLen = 1, FromWhere = from });
                t.dccServices.dccUserDataTrans.ProcessDCCBag(new DCCProtocalBag { MsgType = (byte)EDCCMsg.DCC_APPDATA, DTUID = "U2", Cnt = new byte[] { 2 }, CntLen = 1, FromWhere = from2 });
                DTUProtocalBag first = (DTUProtocalBag)dtus.Next().MsgContent;
                dtus.Next();
                first.postSent(first, 1);
                answer = (DCCProtocalBag)probe.Next().MsgContent;
                Assert.Equal(0, answer.Cnt[0]);
                Assert.Equal("U1", answer.DTUID);
                Assert.Same(from, answer.SendTo);
            }
            finally
            {
                t.dccServices.dccUserDataTrans.Stop();
            }
        }

        [Fact]
        public void DTUInfoOpInsertsSelectsAndDeletesThroughTheDatabase()
        {
            Program.CreateDb();
            DTUInfoOp op = new DTUInfoOp();
            DTUInfoForDC dtu = new DTUInfoForDC { ID = "T-INFO", Alias = "pump", BHBEnabled = true, HBIntervals = 30, HBTimeout = 90 };
            op.Delete(dtu.ID);
            Assert.True(op.Add(dtu));
            DTUInfoForDC back = (DTUInfoForDC)op.SelectAll()[dtu.ID];
            Assert.Equal("pump", back.Alias);
            Assert.True(back.BHBEnabled);
            Assert.True(back.BIsValid);
            Assert.Equal(30, back.HBIntervals);
            Assert.Equal(90, back.HBTimeout);
            Assert.True(op.Delete(dtu.ID));
            Assert.False(op.SelectAll().Contains(dtu.ID));
        }
    }
}
