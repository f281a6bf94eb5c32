// Stands in for the data-centre server's console program (not in the repository): it serves the IPC object that
// 004's ConsoleAnalyser links to (an IPCSender at ipc://frDCChannel/sever), puts one ConCommand there for the
// server and prints every ConCommand the server sends back, until the answer it asked for has come (10 s at most)
// and half a second has passed with nothing more (a list comes as one answer an entry), or until Enter without a command.
// Usage: PeldeZaConsole.exe [<EConCommand name> [<arguments>]], the arguments as each command needs them:
//   GetDTUStatus <DTU id, -1: all>   AddDTU|UpdateDTU <DTU id> <alias>   DelDTU|OrderDTUOffline <DTU id>
//   UserData <DTU id> <text>   StartLinkTest <DTU id> <bag length, at least 6> <timeout s>   StopLinkTest <DTU id>
//   AddDTUMap <DTU id> <TCP|DTU|COM|VCOM> <port, DTU id or COM name> [<parameters>]   DelDTUMap <DTU id>   GetMappingList
//   DTUCmd <DTU id> <command type> <text> [<timeout s> [<tries>]]   GetDCCList   UnLinkDCC <ip:port from GetDCCList>
//   GetNetServicesStatus   StartNetServices   StopNetServices   GetServerOption   UpdateServerOption <option> <value>   Testing
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting;
using System.Threading;
using PeldeZa.CusClass;
using PeldeZa.CusClass.Console;
using PeldeZa.CusClass.TransManager.DataStruct;
using VelriFen.Globals;

class PeldeZaConsole
{
    static IPCSender ipc = new IPCSender();

    // The answer each command waits for; a list (all DTUs, the mappings, the DCCs) ends when none more comes.
    static Dictionary<EConCommand, EConCommand> answers = new Dictionary<EConCommand, EConCommand> {
        { EConCommand.AddDTU, EConCommand.DTUAdded }, { EConCommand.UpdateDTU, EConCommand.DTUUpdated },
        { EConCommand.DelDTU, EConCommand.DTUDeleted }, { EConCommand.OrderDTUOffline, EConCommand.DTUStatus },
        { EConCommand.UserData, EConCommand.DTUStatus }, { EConCommand.GetDTUStatus, EConCommand.DTUStatus },
        { EConCommand.AddDTUMap, EConCommand.DTUMapAddResult }, { EConCommand.DelDTUMap, EConCommand.DTUMapDelResult },
        { EConCommand.GetMappingList, EConCommand.AddDTUMap }, { EConCommand.StartLinkTest, EConCommand.LinkTestResult },
        { EConCommand.DTUCmd, EConCommand.DTUCmdResult }, { EConCommand.Testing, EConCommand.Testing },
        { EConCommand.GetDCCList, EConCommand.DCCOnline }, { EConCommand.UnLinkDCC, EConCommand.DCCOffline },
        { EConCommand.GetNetServicesStatus, EConCommand.NetServicesStatus }, { EConCommand.StartNetServices, EConCommand.NetServicesStatus },
        { EConCommand.StopNetServices, EConCommand.NetServicesStatus }, { EConCommand.GetServerOption, EConCommand.GetServerOption },
        { EConCommand.UpdateServerOption, EConCommand.GetServerOption } };

    static void Main(string[] args)
    {
        IpcHelper.RegisterChannel("frDCChannel");
        RemotingServices.Marshal(ipc, "sever");
        if (args.Length == 0)
        {
            Thread t = new Thread(() => Console.ReadLine());
            t.IsBackground = true;
            t.Start();
            while (t.IsAlive)
                Receive(EConCommand.None, DateTime.Now.AddMilliseconds(100));
            return;
        }
        ConCommand cmd = new ConCommand();
        cmd.cmdType = (EConCommand)Enum.Parse(typeof(EConCommand), args[0]);
        if (args.Length > 1)
        {
            cmd.dtuID = args[1];
            cmd.dtuInfo = new DTUInfoForDC();
            cmd.dtuInfo.ID = args[1];
            cmd.dtuInfo.Alias = args.Length > 2 ? args[2] : args[1];
            cmd.userData = StrHelper.Str2AscArr(cmd.dtuInfo.Alias);
        }
        switch (cmd.cmdType)
        {
            case EConCommand.StartLinkTest:
                cmd.linkTestdataLen = ushort.Parse(args[2]);
                cmd.linkTestTimeout = int.Parse(args[3]);
                break;
            case EConCommand.AddDTUMap:
            case EConCommand.DelDTUMap:
                cmd.dtuInfo = null;
                cmd.mapInfo = new MappingEntry();
                cmd.mapInfo.MAType = ETransitionInterfaceType.DTU_ETI;
                cmd.mapInfo.MAID = args[1];
                if (args.Length > 3)
                {
                    cmd.mapInfo.MBType = (ETransitionInterfaceType)Enum.Parse(typeof(ETransitionInterfaceType), args[2] + "_ETI", true);
                    cmd.mapInfo.MBID = args[3];
                    cmd.mapInfo.MBPara = args.Length > 4 ? args[4] : "";
                }
                break;
            case EConCommand.DTUCmd:
                cmd.dtuCmd = new DTUCommand();
                cmd.dtuCmd.dtuID = args[1];
                cmd.dtuCmd.cmdType = byte.Parse(args[2]);
                cmd.dtuCmd.cmdStr = args[3];
                cmd.dtuCmd.responseBagAmount = 1;
                cmd.dtuCmd.responseTimeout = args.Length > 4 ? int.Parse(args[4]) : 10;
                cmd.dtuCmd.tryTimes = args.Length > 5 ? int.Parse(args[5]) : 1;
                break;
            case EConCommand.UnLinkDCC:
                int colon = args[1].LastIndexOf(':');
                cmd.ipEndPoint = new IPEndPoint(IPAddress.Parse(args[1].Substring(0, colon)), int.Parse(args[1].Substring(colon + 1)));
                break;
            case EConCommand.UpdateServerOption:
                // The options as the server has them, with the one named changed.
                Send(new ConCommand { cmdType = EConCommand.GetServerOption });
                cmd.serverOption = Receive(EConCommand.GetServerOption, DateTime.Now.AddSeconds(10)).serverOption;
                FieldInfo f = typeof(DCConfigXmlReader).GetField(args[1]);
                f.SetValue(cmd.serverOption, Convert.ChangeType(args[2], f.FieldType));
                break;
        }
        Send(cmd);
        if (cmd.cmdType == EConCommand.UpdateServerOption)
            Send(new ConCommand { cmdType = EConCommand.GetServerOption });
        if (!answers.ContainsKey(cmd.cmdType))
            Receive(EConCommand.None, DateTime.Now.AddSeconds(1));
        else if (Receive(answers[cmd.cmdType], DateTime.Now.AddSeconds(10)) != null)
            while (Receive(EConCommand.None, DateTime.Now.AddSeconds(0.5)) != null) { }
        else
            Console.WriteLine("no " + answers[cmd.cmdType] + " came");
    }

    static void Send(ConCommand cmd)
    {
        ipc.SendBytes2A(SerializationUnit.SerializeObject(cmd));
    }

    /// <summary>
    /// Prints what comes until an answer of the awaited type (None: any), or until the end; returns that answer.
    /// </summary>
    static ConCommand Receive(EConCommand awaited, DateTime end)
    {
        while (DateTime.Now < end)
        {
            byte[] buf = ipc.GetBytesFromA();
            if (buf == null)
            {
                Thread.Sleep(50);
                continue;
            }
            ConCommand c = (ConCommand)SerializationUnit.DeserializeObject(buf);
            Print(c);
            if (c.cmdType == awaited || awaited == EConCommand.None)
                return c;
        }
        return null;
    }

    static void Print(ConCommand c)
    {
        string s = c.cmdType.ToString();
        if (c.cmdType == EConCommand.DTUStatus && !c.bDTUExist)
            s += " " + c.dtuID + " is not registered";
        else if (c.dtuInfo != null)
        {
            DTUInfoForDC d = c.dtuInfo;
            s += " " + d.ID + " (" + d.Alias + ") " + (d.BIsOnline ? "online from " + d.IpAddress : "offline")
                + ", user bytes in/out " + d.AllRcvedUserBytes + "/" + d.AllSentUserBytes;
            if (d.GPS != "")
                s += ", GPS " + d.GPS;
            foreach (string io in new[] { "CH0 " + d.IO0PortStatus + " " + d.IO0Value, "CH1 " + d.IO1PortStatus + " " + d.IO1Value,
                "CH2 " + d.IO2PortStatus + " " + d.IO2Value, "CH3 " + d.IO3PortStatus + " " + d.IO3Value })
                if (io.Split(' ')[1] != "")
                    s += ", " + io;
            if (d.MappingStr != "")
                s += ", mapped to " + d.MappingStr;
        }
        switch (c.cmdType)
        {
            case EConCommand.DTUAdded: s += ": " + c.addResult; break;
            case EConCommand.DTUUpdated: s += ": " + c.updateReslult; break;
            case EConCommand.DTUDeleted: s += ": " + c.delResult; break;
            case EConCommand.NetServicesStatus: s += ": " + (c.bNetServicesRunning ? "running" : "stopped"); break;
            case EConCommand.DTUMapAddResult: s += ": " + c.mapResult; break;
            case EConCommand.DTUMapDelResult: s += ": " + c.delMapResult; break;
            case EConCommand.LinkTestResult:
                s += " " + c.dtuID + ": " + c.linkTestResult + ", " + c.linkTestdataLen + " bytes in " + c.linkTestSpenttime + " ms (timeout " + c.linkTestTimeout + " s)";
                break;
            case EConCommand.DTUCmdResult:
                s += " " + c.dtuCmd.dtuID + " type " + c.dtuCmd.cmdType + ": " + c.dtuCmd.cmdResult + " \"" + c.dtuCmd.cmdRetStr + "\"";
                break;
            case EConCommand.GetServerOption:
                foreach (FieldInfo f in typeof(DCConfigXmlReader).GetFields())
                    if (f.Name != "xmlPath")
                        s += Environment.NewLine + "  " + f.Name + " = " + f.GetValue(c.serverOption);
                break;
        }
        if (c.mapInfo != null)
            s += " " + c.mapInfo.MAType + " " + c.mapInfo.MAID + " <-> " + c.mapInfo.MBType + " " + c.mapInfo.MBID + " " + c.mapInfo.MBPara;
        if (c.ipEndPoint != null)
            s += " " + c.ipEndPoint;
        Console.WriteLine(s);
    }
}
