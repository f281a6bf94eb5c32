// Stands in for the data-centre server's console program (not in the repository): it serves the IPC object that
// 004's ConsoleAnalyser links to (an IPCSender at ipc://frDCChannel/sever), puts one ConCommand there for the
// server and prints every ConCommand the server sends back, for three seconds, or until Enter without a command.
// Usage: PeldeZaConsole.exe [<EConCommand name> [<DTU id> [<alias or user data text>]]], e.g. "GetDTUStatus -1".
using System;
using System.Runtime.Remoting;
using System.Threading;
using PeldeZa.CusClass;
using PeldeZa.CusClass.Console;
using VelriFen.Globals;

class PeldeZaConsole
{
    static void Main(string[] args)
    {
        IpcHelper.RegisterChannel("frDCChannel");
        IPCSender ipc = new IPCSender();
        RemotingServices.Marshal(ipc, "sever");
        if (args.Length > 0)
        {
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
            ipc.SendBytes2A(SerializationUnit.SerializeObject(cmd));
        }
        DateTime end = DateTime.Now.AddSeconds(3);
        Thread t = new Thread(() => Console.ReadLine());
        t.IsBackground = true;
        t.Start();
        while (args.Length > 0 ? DateTime.Now < end : t.IsAlive)
        {
            byte[] buf = ipc.GetBytesFromA();
            if (buf == null)
                Thread.Sleep(50);
            else
                Print((ConCommand)SerializationUnit.DeserializeObject(buf));
        }
    }

    static void Print(ConCommand c)
    {
        string s = c.cmdType.ToString();
        if (c.cmdType == EConCommand.DTUStatus && !c.bDTUExist)
            s += " " + c.dtuID + " is not registered";
        else if (c.dtuInfo != null)
            s += " " + c.dtuInfo.ID + " (" + c.dtuInfo.Alias + ") " + (c.dtuInfo.BIsOnline ? "online from " + c.dtuInfo.IpAddress : "offline")
                + ", user bytes in/out " + c.dtuInfo.AllRcvedUserBytes + "/" + c.dtuInfo.AllSentUserBytes;
        if (c.cmdType == EConCommand.DTUAdded)
            s += ": " + c.addResult;
        if (c.cmdType == EConCommand.DTUDeleted)
            s += ": " + c.delResult;
        if (c.ipEndPoint != null)
            s += " " + c.ipEndPoint;
        if (c.cmdType == EConCommand.NetServicesStatus)
            s += ": " + (c.bNetServicesRunning ? "running" : "stopped");
        Console.WriteLine(s);
    }
}
