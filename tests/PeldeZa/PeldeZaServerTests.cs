using System;
using System.Net;
using AppCommonClassLibrary.AppCommonClass;
using PeldeZa;
using PeldeZa.CusClass;
using PeldeZa.CusClass.DBTrans;
using PeldeZa.CusClass.DCCLink;
using PeldeZa.CusClass.DTULink;
using PeldeZa.WorkFlow;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using Xunit;

namespace Tests.PeldeZa
{
    public class PeldeZaServerTests
    {
        [Fact]
        public void ADTULogsOnAndADCCClientGetsItsStatusAndUserDataBothWays()
        {
            GeneralProcessFlowEnv.env.LogWraper = new LogFileWraper { LogFile = new CLogFileAutoPaging() };
            CTrans t = Net.StartServer();
            DTUClient dtu = new DTUClient();
            Pipe dtuPipe = new Pipe();
            dccAnalyserForClient dcc = new dccAnalyserForClient();
            DCCClientBagDispather dispather = new DCCClientBagDispather { dccAnalyserForC = dcc, dccUserName = "admin", dccPwd = "dcc123" };
            Pipe ui = new Pipe();
            try
            {
                dtuPipe.onMsg = m =>
                {
                    DTUProtocalBag bag = m.MsgContent as DTUProtocalBag;
                    if (bag != null && bag.MsgType == 0x17)
                        dtu.SendToDCServer(new DTUProtocalBag { MsgType = 0x17, Cnt = bag.Cnt, CntLen = bag.CntLen });
                };
                dtu.msgBroadcastor = dtuPipe;
                dtu.Start();
                dtu.OpenLinkToServer("127.0.0.1", t.serverCfger.DTUListeningPort);
                byte[] logon = StrHelper.Str2AscArr("30,90,GPRS,T1001,pump,0,dtu123");
                dtu.SendToDCServer(new DTUProtocalBag { MsgType = 0x0E, Cnt = logon, CntLen = (ushort)logon.Length });
                DTUProtocalBag answer = (DTUProtocalBag)dtuPipe.WaitFor(m => m.MsgType == EMsgType.MSG_COMMON_RECV_DATA).MsgContent;
                Assert.Equal("OK", StrHelper.AscArr2Str(answer.Cnt));

                dispather.frmMsgBroadcastor = ui;
                dispather.dtuids.Add("T1001");
                dcc.msgBroadcastor = dispather;
                dcc.Start();
                dispather.Start();
                dcc.OpenLinkToServer("127.0.0.1", t.serverCfger.DCCListeningPort);
                Assert.NotNull(ui.WaitFor(m => m.MsgType == EMsgType.logonDCCOK));
                DTUInfoForDC status = (DTUInfoForDC)ui.WaitFor(m => m.MsgType == EMsgType.UIDTUModified).MsgContent;
                Assert.Equal("T1001", status.ID);
                Assert.Equal("pump", status.Alias);
                Assert.True(status.BIsOnline);
                Assert.Equal(IPAddress.Loopback, status.IpAddress.Address);

                // The second status comes from the monitor request, after which user data may pass.
                Assert.NotNull(ui.WaitFor(m => m.MsgType == EMsgType.UIDTUModified, 2));
                dcc.SendToDCCServer(new DCCProtocalBag { MsgType = (byte)EDCCMsg.DCC_APPDATA, DTUID = "T1001", Cnt = StrHelper.Str2AscArr("ping"), CntLen = 4 });
                DCCProtocalBag back = (DCCProtocalBag)ui.WaitFor(m => m.MsgType == EMsgType.rcvedDCCBag && ((DCCProtocalBag)m.MsgContent).MsgType == (byte)EDCCMsg.DCC_APPDATA).MsgContent;
                Assert.Equal("T1001", back.DTUID);
                Assert.Equal("ping", StrHelper.AscArr2Str(back.Cnt));
            }
            finally
            {
                dcc.Stop();
                dispather.Stop();
                dtu.Stop();
                t.Stop();
                new DTUInfoOp().Delete("T1001");
            }
        }
    }
}
