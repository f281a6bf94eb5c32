using System;
using VelriFen.NetWork;
using VelriFen.WorkFlow;

namespace PerformanceComponent.CusClsRef
{
    /// <summary>
    /// The server side of the performance monitor: links to it (CNetManager, port 8001 by default)
    /// and sends each event there as a ProtocalBag of type 1 whose text is "event type,time".
    /// Events written while the link is down are dropped.
    /// </summary>
    public class CusClientBagDispather : ClientBagDispather
    {
        public string serverIp = "";
        public ushort port = 8001;

        public CusClientBagDispather()
        {
            netManager = new ClientNetManager();
        }

        public override void Start()
        {
            base.Start();
            netManager.Start();
            netManager.OpenLinkToServer(serverIp, port);
        }

        public override void Stop()
        {
            netManager.Stop();
            base.Stop();
        }

        public void WriteEventLog(string eventType, string eventTime)
        {
            ProtocalBag bag = new ProtocalBag();
            bag.MsgType = 1;
            bag.strCnt = eventType + "," + eventTime;
            netManager.SendToServer(bag);
        }
    }
}
