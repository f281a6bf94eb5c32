// Stands in for a DTU, the GPRS modem between a controller and the data centre: 004's own DTUClient links to the
// server's DTU port, logs on (bag 0x0E "heartbeat interval,heartbeat timeout,type,id,name,SIM number,password"),
// keeps the link with DTUClient's own heartbeats and prints every bag the server sends. Once logged on it sends its
// GPS text (0x18) and IO states (0x1B "CHn,status,value") as given, and runs an upgrade when asked: 0x1C requests
// from the first frame number on, each for the frame after the last line received (Intel HEX: address + byte
// count), the lines appended to a file, until an end-of-file record or no answer. It answers the server's general
// commands (0x13, 0x15, 0x16: the send id and text back) and link tests (0x1A back), goes offline on 0x12 (LINEOFF),
// and passes user data (0x17) on as a modem does (UserData): out on the serial port given (com=, the controller
// stand-in's pty, 9600 8N1), and what comes back on it to the server as user data (0x17), a packet after 50 ms of
// silence; with no serial port it sends user data straight back.
// Usage: PeldeZaDTU.exe <server ip> <DTU port> <DTU id> <DTU logon password> [com=<serial port>] [gps=<text>]
//        [io=<CHn,status,value>]... [upgrade=<first frame number>,<file>]; Ctrl+C ends it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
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
    static List<DTUProtocalBag> reports = new List<DTUProtocalBag>();
    static string upgradeFrame, upgradeFile;
    static int upgradeLines;
    static SerialPort com;
    static Timer upgradeTimeout = new Timer(o => Console.WriteLine("upgrade: no answer for frame " + upgradeFrame + ", " + upgradeLines + " lines in " + upgradeFile));

    static void Main(string[] args)
    {
        for (int i = 4; i < args.Length; i++)
        {
            string value = args[i].Substring(args[i].IndexOf('=') + 1);
            if (args[i].StartsWith("gps="))
                reports.Add(Bag(0x18, StrHelper.Str2AscArr(value)));
            else if (args[i].StartsWith("io="))
                reports.Add(Bag(0x1B, StrHelper.Str2AscArr(value)));
            else if (args[i].StartsWith("upgrade="))
            {
                upgradeFrame = value.Substring(0, value.IndexOf(','));
                upgradeFile = value.Substring(value.IndexOf(',') + 1);
            }
            else if (args[i].StartsWith("com="))
            {
                com = new SerialPort(value, 9600, Parity.None, 8, StopBits.One);
                com.ReadTimeout = 50;
                com.Open();
                new Thread(SerialToServer) { IsBackground = true }.Start();
            }
        }
        // DTUClient hands the 003 environment's log to its TCP client.
        GeneralProcessFlowEnv.env.LogWraper = new LogFileWraper();
        GeneralProcessFlowEnv.env.LogWraper.LogFile = new CLogFileAutoPaging();
        dtu.msgBroadcastor = new PeldeZaDTU();
        dtu.Start();
        dtu.OpenLinkToServer(args[0], ushort.Parse(args[1]));
        dtu.SendToDCServer(Bag(0x0E, StrHelper.Str2AscArr("30,90,DTU," + args[2] + "," + args[2] + ",0," + args[3])));
        Thread.Sleep(Timeout.Infinite);
    }

    static DTUProtocalBag Bag(byte type, byte[] cnt)
    {
        DTUProtocalBag bag = new DTUProtocalBag();
        bag.MsgType = type;
        bag.Cnt = cnt;
        bag.CntLen = (ushort)cnt.Length;
        return bag;
    }

    /// <summary>
    /// User data from the data centre goes to the controller behind the modem; its answer goes back.
    /// </summary>
    static void UserData(byte[] data)
    {
        if (com == null)
            dtu.SendToDCServer(Bag(0x17, data));
        else
            com.Write(data, 0, data.Length);
    }

    /// <summary>What the controller sends on the serial port goes to the server, a packet after 50 ms of silence.</summary>
    static void SerialToServer()
    {
        List<byte> packet = new List<byte>();
        byte[] rd = new byte[256];
        while (true)
        {
            try
            {
                packet.AddRange(rd.Take(com.Read(rd, 0, rd.Length)));
            }
            catch (TimeoutException)
            {
                if (packet.Count == 0)
                    continue;
                Console.WriteLine("to the server: " + BitConverter.ToString(packet.ToArray()));
                dtu.SendToDCServer(Bag(0x17, packet.ToArray()));
                packet.Clear();
            }
        }
    }

    static void RequestFrame()
    {
        dtu.SendToDCServer(Bag(0x1C, StrHelper.Str2AscArr(upgradeFrame)));
        upgradeTimeout.Change(5000, Timeout.Infinite);
    }

    public void BroadcastMsg(CMsg msg)
    {
        if (msg.MsgType != EMsgType.MSG_COMMON_RECV_DATA)
        {
            Console.WriteLine(msg.MsgType);
            return;
        }
        DTUProtocalBag bag = (DTUProtocalBag)msg.MsgContent;
        string text = StrHelper.AscArr2Str(bag.Cnt);
        Console.WriteLine("0x" + bag.MsgType.ToString("X2") + " " + BitConverter.ToString(bag.Cnt) + " " + text);
        switch (bag.MsgType)
        {
            case 0x0F:
                if (text != "OK")
                    break;
                foreach (DTUProtocalBag report in reports)
                    dtu.SendToDCServer(report);
                if (upgradeFile != null)
                {
                    File.Delete(upgradeFile);
                    RequestFrame();
                }
                break;
            case 0x12:
                dtu.Stop();
                Environment.Exit(0);
                break;
            case 0x13:
            case 0x15:
            case 0x16:
            case 0x1A:
                dtu.SendToDCServer(Bag(bag.MsgType, bag.Cnt));
                break;
            case 0x17:
                UserData(bag.Cnt);
                break;
            case 0x1C:
                upgradeTimeout.Change(Timeout.Infinite, Timeout.Infinite);
                string last = null;
                foreach (string line in text.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    File.AppendAllText(upgradeFile, ":" + line + "\r\n");
                    upgradeLines++;
                    last = line;
                }
                if (last.Substring(6, 2) == "01")
                    Console.WriteLine("upgrade: end of file, " + upgradeLines + " lines in " + upgradeFile);
                else
                {
                    upgradeFrame = (Convert.ToInt32(last.Substring(2, 4), 16) + Convert.ToInt32(last.Substring(0, 2), 16)).ToString("X4");
                    RequestFrame();
                }
                break;
        }
    }
}
