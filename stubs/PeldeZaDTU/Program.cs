// Stands in for a DTU, the GPRS modem between a controller and the data centre: 004's own DTUClient links to the
// server's DTU port, logs on (bag 0x0E "heartbeat interval,heartbeat timeout,type,id,name,SIM number,password"),
// keeps the link with DTUClient's own heartbeats, prints every bag the server sends, and sends user data (0x17)
// straight back, as the controller behind the modem would answer.
// Usage: PeldeZaDTU.exe <server ip> <DTU port> <DTU id> <DTU logon password>; Ctrl+C ends it.
using System;
using System.Threading;
using AppCommonClassLibrary.AppCommonClass;
using PeldeZa.CusClass;
using PeldeZa.CusClass.DTULink;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.Globals;
using VelriFen.WorkFlow;

class PeldeZaDTU : IMsgBroadCastor
{
    static DTUClient dtu = new DTUClient();

    static void Main(string[] args)
    {
        // DTUClient hands the 003 environment's log to its TCP client.
        GeneralProcessFlowEnv.env.LogWraper = new LogFileWraper();
        GeneralProcessFlowEnv.env.LogWraper.LogFile = new CLogFileAutoPaging();
        dtu.msgBroadcastor = new PeldeZaDTU();
        dtu.Start();
        dtu.OpenLinkToServer(args[0], ushort.Parse(args[1]));
        DTUProtocalBag logon = new DTUProtocalBag();
        logon.MsgType = 0x0E;
        logon.Cnt = StrHelper.Str2AscArr("30,90,DTU," + args[2] + "," + args[2] + ",0," + args[3]);
        logon.CntLen = (ushort)logon.Cnt.Length;
        dtu.SendToDCServer(logon);
        Thread.Sleep(Timeout.Infinite);
    }

    public void BroadcastMsg(CMsg msg)
    {
        if (msg.MsgType != EMsgType.MSG_COMMON_RECV_DATA)
        {
            Console.WriteLine(msg.MsgType);
            return;
        }
        DTUProtocalBag bag = (DTUProtocalBag)msg.MsgContent;
        Console.WriteLine("0x" + bag.MsgType.ToString("X2") + " " + BitConverter.ToString(bag.Cnt) + " " + StrHelper.AscArr2Str(bag.Cnt));
        if (bag.MsgType == 0x17)
        {
            DTUProtocalBag back = new DTUProtocalBag();
            back.MsgType = 0x17;
            back.Cnt = bag.Cnt;
            back.CntLen = bag.CntLen;
            dtu.SendToDCServer(back);
        }
    }
}
