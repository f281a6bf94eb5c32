using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Text;
using System.Threading;
using AppCommonClassLibrary.AppCommonClass;
using PeldeZa;
using PeldeZa.CusClass;
using PeldeZa.CusClass.Console;
using PeldeZa.CusClass.DBTrans;
using PeldeZa.CusClass.DCCLink;
using PeldeZa.CusClass.DTULink;
using PeldeZa.CusClass.TransManager.DataStruct;
using PeldeZa.WorkFlow;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using Xunit;

namespace Tests.PeldeZa
{
    public class ConsoleDomain : MarshalByRefObject
    {
        public IPCSender Serve()
        {
            IPCSender ipc = new IPCSender();
            IpcHelper.RegisterChannel("frDCChannel");
            RemotingServices.Marshal(ipc, "sever");
            return ipc;
        }
    }

    /// <summary>
    /// A started server with a DTU logged on as C1001 that answers as a modem does (link tests, general commands and
    /// user data back), DCC logons as admin/dcc123, the upgrade file upfiles/7.hex served, and the console's IPC
    /// object in a domain of its own.
    /// </summary>
    public class ServerWithConsole : IDisposable
    {
        static IPCSender ipc;
        public CTrans t = Net.NewTrans();
        public DTUClient dtu = new DTUClient();
        internal Pipe dtuPipe = new Pipe();
        public string[] hexLines = Enumerable.Range(0, 45).Select(i => ":10" + (i * 16).ToString("X4") + "00" + new string('A', 32) + "FF").ToArray();
        string upfiles = CCommon.GetExeDirPath() + "/upfiles";

        public ServerWithConsole()
        {
            if (ipc == null)
            {
                // Mono takes one IPC channel per domain, and the server registers its client one here.
                AppDomain d = AppDomain.CreateDomain("console", null, AppDomain.CurrentDomain.SetupInformation);
                ipc = ((ConsoleDomain)d.CreateInstanceAndUnwrap(typeof(ConsoleDomain).Assembly.FullName, typeof(ConsoleDomain).FullName)).Serve();
            }
            Directory.CreateDirectory(upfiles);
            File.WriteAllText(upfiles + "/7.hex", string.Join("\r\n", hexLines) + "\r\n");
            Program.CreateDb();
            t.serverCfger.DTUListeningPort = Net.FreePort();
            t.serverCfger.DCCListeningPort = Net.FreePort();
            t.serverCfger.DTULogonPwd = "dtu123";
            t.serverCfger.DCCUserName = "admin";
            t.serverCfger.DCCLogonPwd = "dcc123";
            GeneralProcessFlowEnv.env.LogWraper = new LogFileWraper { LogFile = new CLogFileAutoPaging() };
            dtuPipe.onMsg = m =>
            {
                DTUProtocalBag bag = m.MsgContent as DTUProtocalBag;
                if (bag != null && new byte[] { 0x13, 0x15, 0x16, 0x17, 0x1A }.Contains(bag.MsgType))
                    dtu.SendToDCServer(new DTUProtocalBag { MsgType = bag.MsgType, Cnt = bag.Cnt, CntLen = bag.CntLen });
            };
            dtu.msgBroadcastor = dtuPipe;
            t.Start();
            Assert.NotNull(Net.Wait(() => t.dtuServices.dtuAnalyser.DTUNetServer));
            Assert.NotNull(Net.Wait(() => t.dccServices.dccAnalyser.DCCNetServer));
            dtu.Start();
            LogOn();
        }

        /// <summary>The DTU links to the server and logs on; the server's answer (LogonRet) has come.</summary>
        public void LogOn()
        {
            Func<CMsg, bool> answer = m => m.MsgContent is DTUProtocalBag && ((DTUProtocalBag)m.MsgContent).MsgType == (byte)EDTUProtocal.LogonRet;
            int answers;
            lock (dtuPipe.msgs)
                answers = dtuPipe.msgs.Count(answer);
            dtu.OpenLinkToServer("127.0.0.1", t.serverCfger.DTUListeningPort);
            Send(0x0E, "30,90,GPRS,C1001,pump,0,dtu123");
            Assert.NotNull(dtuPipe.WaitFor(answer, answers + 1));
        }

        public void Send(byte type, string text)
        {
            byte[] cnt = StrHelper.Str2AscArr(text);
            dtu.SendToDCServer(new DTUProtocalBag { MsgType = type, Cnt = cnt, CntLen = (ushort)cnt.Length });
        }

        public void Console(ConCommand cmd)
        {
            ipc.SendBytes2A(SerializationUnit.SerializeObject(cmd));
        }

        /// <summary>
        /// The next command the server sends to the console that matches, the others passed over.
        /// </summary>
        public ConCommand Answer(Func<ConCommand, bool> match, int seconds = 10)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; )
            {
                byte[] buf = ipc.GetBytesFromA();
                if (buf == null)
                    Thread.Sleep(20);
                else
                {
                    ConCommand c = (ConCommand)SerializationUnit.DeserializeObject(buf);
                    if (match(c))
                        return c;
                }
            }
            return null;
        }

        public void Dispose()
        {
            dtu.Stop();
            t.Stop();
            new DTUInfoOp().Delete("C1001");
            Directory.Delete(upfiles, true);
        }
    }

    public class PeldeZaConsoleTests : IClassFixture<ServerWithConsole>
    {
        ServerWithConsole s;

        public PeldeZaConsoleTests(ServerWithConsole s)
        {
            this.s = s;
        }

        [Fact]
        public void ALinkTestFromTheConsoleComesBackOKWithItsLengthUntilStopped()
        {
            s.Console(new ConCommand { cmdType = EConCommand.StartLinkTest, dtuID = "C1001", linkTestdataLen = 16, linkTestTimeout = 5 });
            ConCommand r = s.Answer(c => c.cmdType == EConCommand.LinkTestResult);
            Assert.Equal(EDTULinkCircleTestResult.OK, r.linkTestResult);
            Assert.Equal("C1001", r.dtuID);
            Assert.Equal(16, r.linkTestdataLen);
            Assert.Equal(5, r.linkTestTimeout);
            s.Console(new ConCommand { cmdType = EConCommand.StopLinkTest, dtuID = "C1001" });
            Thread.Sleep(500);
            s.Answer(c => false, 1);
            Assert.Null(s.Answer(c => c.cmdType == EConCommand.LinkTestResult, 1));
        }

        [Fact]
        public void GPSAndIOReportsShowInTheDTUStatus()
        {
            s.Send(0x18, "N31.23,E121.47");
            s.Send(0x1B, "CH2,ON,3.5");
            Assert.NotNull(s.Answer(c => c.cmdType == EConCommand.DTUStatus && c.dtuInfo.IO2PortStatus == "ON"));
            s.Console(new ConCommand { cmdType = EConCommand.GetDTUStatus, dtuID = "C1001" });
            DTUInfoForDC d = s.Answer(c => c.cmdType == EConCommand.DTUStatus).dtuInfo;
            Assert.Equal("N31.23,E121.47", d.GPS);
            Assert.Equal("ON", d.IO2PortStatus);
            Assert.Equal(3.5, d.IO2Value);
        }

        [Fact]
        public void ADTUCommandFromTheConsoleReturnsTheDTUsAnswer()
        {
            DTUCommand cmd = new DTUCommand { dtuID = "C1001", cmdType = 0x13, cmdStr = "AT+VER", responseBagAmount = 1, responseTimeout = 5, tryTimes = 1 };
            s.Console(new ConCommand { cmdType = EConCommand.DTUCmd, dtuCmd = cmd });
            DTUCommand r = s.Answer(c => c.cmdType == EConCommand.DTUCmdResult).dtuCmd;
            Assert.Equal(EDTUCmdResult.Returned, r.cmdResult);
            Assert.Equal("AT+VER", r.cmdRetStr);
        }

        [Fact]
        public void ADTUMappedToATCPPortCarriesDataBothWaysUntilTheMappingIsDeleted()
        {
            string port = Net.FreePort().ToString();
            MappingEntry map = new MappingEntry { MAType = ETransitionInterfaceType.DTU_ETI, MAID = "C1001", MBType = ETransitionInterfaceType.TCP_ETI, MBID = port };
            s.Console(new ConCommand { cmdType = EConCommand.AddDTUMap, mapInfo = map });
            Assert.Equal(EMapToResult.OK, s.Answer(c => c.cmdType == EConCommand.DTUMapAddResult).mapResult);
            try
            {
                s.Console(new ConCommand { cmdType = EConCommand.GetMappingList });
                Assert.Equal(port, s.Answer(c => c.cmdType == EConCommand.AddDTUMap && c.mapInfo.MAID == "C1001").mapInfo.MBID);
                using (TcpClient tcp = new TcpClient("127.0.0.1", int.Parse(port)))
                {
                    Thread.Sleep(300);
                    tcp.GetStream().Write(Encoding.ASCII.GetBytes("via tcp"), 0, 7);
                    tcp.ReceiveTimeout = 5000;
                    byte[] buf = new byte[16];
                    Assert.Equal("via tcp", Encoding.ASCII.GetString(buf, 0, tcp.GetStream().Read(buf, 0, 16)));
                }
            }
            finally
            {
                s.Console(new ConCommand { cmdType = EConCommand.DelDTUMap, mapInfo = new MappingEntry { MAID = "C1001" } });
                Assert.Equal(EDelMapResult.OK, s.Answer(c => c.cmdType == EConCommand.DTUMapDelResult).delMapResult);
            }
            s.Console(new ConCommand { cmdType = EConCommand.DelDTUMap, mapInfo = new MappingEntry { MAID = "C1001" } });
            Assert.Equal(EDelMapResult.MapNotExist, s.Answer(c => c.cmdType == EConCommand.DTUMapDelResult).delMapResult);
        }

        [Fact]
        public void TheUpgradeServesTwentyLinesFromTheAskedFrameToTheFileEndAndNothingForAnUnknownFrame()
        {
            Func<DTUProtocalBag[]> replies = () =>
            {
                lock (s.dtuPipe.msgs)
                    return s.dtuPipe.msgs.Select(m => m.MsgContent as DTUProtocalBag).Where(b => b != null && b.MsgType == 0x1C).ToArray();
            };
            s.Send(0x1C, "0000");
            s.Send(0x1C, "0280");
            s.Send(0x1C, "02D0");
            // Bags of one DTU are taken in order: once the GPS after them has come, each request has been served.
            s.Send(0x18, "end");
            s.Answer(c => c.cmdType == EConCommand.DTUStatus && c.dtuInfo.GPS == "end");
            Thread.Sleep(500);
            DTUProtocalBag[] r = replies();
            Assert.Equal(2, r.Length);
            Assert.Equal(string.Concat(s.hexLines.Take(20)), StrHelper.AscArr2Str(r[0].Cnt));
            Assert.Equal(string.Concat(s.hexLines.Skip(40)), StrHelper.AscArr2Str(r[1].Cnt));
        }

        [Fact]
        public void TheNetworkServicesStopAndStartFromTheConsole()
        {
            s.Console(new ConCommand { cmdType = EConCommand.StopNetServices });
            Assert.False(s.Answer(c => c.cmdType == EConCommand.NetServicesStatus).bNetServicesRunning);
            Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", s.t.serverCfger.DTUListeningPort));

            s.Console(new ConCommand { cmdType = EConCommand.StartNetServices });
            Assert.True(s.Answer(c => c.cmdType == EConCommand.NetServicesStatus).bNetServicesRunning);
            // The DTU logs on again, as a modem does after the break.
            s.LogOn();
        }

        [Fact]
        public void ADCCListedByTheConsoleIsUnlinkedFromIt()
        {
            dccAnalyserForClient dcc = new dccAnalyserForClient();
            // No relinking after the break, so the list is read once it has gone.
            DCCClientBagDispather dispather = new DCCClientBagDispather { dccAnalyserForC = dcc, dccUserName = "admin", dccPwd = "dcc123", exceptionBreakRelinkTimes = 0 };
            Pipe ui = new Pipe();
            dispather.frmMsgBroadcastor = ui;
            dcc.msgBroadcastor = dispather;
            dcc.Start();
            dispather.Start();
            try
            {
                dcc.OpenLinkToServer("127.0.0.1", s.t.serverCfger.DCCListeningPort);
                Assert.NotNull(ui.WaitFor(m => m.MsgType == EMsgType.logonDCCOK));
                s.Answer(c => false, 1);
                s.Console(new ConCommand { cmdType = EConCommand.GetDCCList });
                IPEndPoint link = s.Answer(c => c.cmdType == EConCommand.DCCOnline).ipEndPoint;
                s.Console(new ConCommand { cmdType = EConCommand.UnLinkDCC, ipEndPoint = link });
                Assert.Equal(link.ToString(), s.Answer(c => c.cmdType == EConCommand.DCCOffline).ipEndPoint.ToString());
                s.Console(new ConCommand { cmdType = EConCommand.GetDCCList });
                Assert.Null(s.Answer(c => c.cmdType == EConCommand.DCCOnline, 1));
            }
            finally
            {
                dcc.Stop();
                dispather.Stop();
            }
        }

        [Fact]
        public void TheServerOptionsComeToTheConsoleAndAChangedOneIsSavedInTheServersFile()
        {
            // The server's options file (the tests start it without one).
            string xml = Path.GetTempFileName();
            string started = s.t.serverCfger.xmlPath;
            s.t.serverCfger.xmlPath = xml;
            try
            {
                s.Console(new ConCommand { cmdType = EConCommand.GetServerOption });
                DCConfigXmlReader options = s.Answer(c => c.cmdType == EConCommand.GetServerOption).serverOption;
                Assert.Equal(s.t.serverCfger.DTUListeningPort, options.DTUListeningPort);
                Assert.Equal("dtu123", options.DTULogonPwd);

                options.IntervalDetectedNoChangeTimes = 5;
                s.Console(new ConCommand { cmdType = EConCommand.UpdateServerOption, serverOption = options });
                DCConfigXmlReader saved = Net.Wait(() =>
                {
                    DCConfigXmlReader r = new DCConfigXmlReader();
                    try
                    {
                        r.LoadXml(xml);
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                    return r;
                });
                Assert.Equal(5, saved.IntervalDetectedNoChangeTimes);
                Assert.Equal("dtu123", saved.DTULogonPwd);
                Assert.Equal(5, s.t.serverCfger.IntervalDetectedNoChangeTimes);
            }
            finally
            {
                s.t.serverCfger.IntervalDetectedNoChangeTimes = 3;
                s.t.serverCfger.xmlPath = started;
                File.Delete(xml);
            }
        }
    }
}
