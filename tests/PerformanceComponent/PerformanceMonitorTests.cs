using System;
using System.Data;
using System.Net.Sockets;
using System.Threading;
using PerformanceComponent.BagProClass;
using PerformanceComponent.CusClsRef;
using PerformanceComponent.Frms;
using Xunit;

namespace Tests.PerformanceComponent
{
    public class PerformanceMonitorTests
    {
        class Probe : FrmPerformanceMonitor
        {
            public DataTable Clients { get { return dtClientStatus; } }
            public DataTable Events { get { return dtEventLog; } }
        }

        static bool WaitFor(Func<bool> cond)
        {
            for (int i = 0; i < 100 && !cond(); i++)
                Thread.Sleep(50);
            return cond();
        }

        [Fact]
        public void EventsSentOverLoopbackAreListedInOrderAndTheLinkShowsOnline()
        {
            ushort port = Tests.PeldeZa.Net.FreePort();
            Probe frm = new Probe();
            CServerBagDispatcher dispatcher = new CServerBagDispatcher { msgBroadcastor = frm };
            CNetManager netManager = new CNetManager { msgBroadcastor = dispatcher, DCCListeningPort = port };
            CusClientBagDispather sender = new CusClientBagDispather { serverIp = "127.0.0.1", port = port };
            sender.netManager.msgBroadcastor = sender;
            try
            {
                dispatcher.Start();
                netManager.Start();
                Thread.Sleep(300);
                sender.Start();
                Assert.True(WaitFor(() => frm.Clients.Rows.Count == 1));
                Assert.Equal("DTUIsOnline", frm.Clients.Rows[0]["Status"]);
                // The second event is dispatched only after the form has finished the first.
                sender.WriteEventLog("DCCLogonBegin", "2024-01-02 03:04:05.0000000");
                sender.WriteEventLog("DCCGetStatusBegin", "2024-01-02 03:04:06.0000000");
                Assert.True(WaitFor(() => frm.Events.Rows.Count == 2));
                Assert.Equal("DCCLogonBegin", frm.Events.Rows[0]["事件类型"]);
                Assert.Equal("2024-01-02 03:04:05.0000000", frm.Events.Rows[0]["发送时间"]);
                Assert.Equal(frm.Clients.Rows[0]["IP"], frm.Events.Rows[1]["IP"]);
                Assert.Equal("DCCGetStatusBegin", frm.Events.Rows[1]["事件类型"]);
            }
            finally
            {
                sender.Stop();
                netManager.Stop();
                dispatcher.Stop();
            }
        }
    }
}
