// The controller device stand-in: a small Modbus-RTU slave with a register image (ushort[65536]) that answers
// the frames the configuration tool (001, HostCmdNSC / SlaveCmdNSC / MPTINSC; SlaveCmdSMS for code 70) sends,
// in the layout its parsers read. It serves a serial port (a socat pty under the ptyshim LD_PRELOAD) or, started
// with "hid", the USB HID stand-in's socket /tmp/hid/vid_0483&pid_5750#1 (stubs/USBOperation). Every reply carries the
// request's slave address. Register words go big-endian in requests of codes 3, 6 and 16 and low byte first
// everywhere else (replies, 0x37/0x38 data), as the NSC classes read and write them; CRCs are low byte first.
// The password status follows the logon writes as Passwords.cs says.
//   mono Controller.exe /tmp/ttyv1|hid [image.txt]  image.txt: "addr=value" lines (decimal or 0x hex) to seed
// On the serial port, SIGUSR1 turns replies with a wrong CRC on and off (a line that garbles the frames).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Mono.Unix;
using Mono.Unix.Native;
using USBOperation;
using VelriFen.Globals;

namespace Controller
{
    public class Program
    {
        /// <summary>Words in one event record, its CRC included (the code's default for 事件日志参数长度).</summary>
        public const int RecordLen = 93;
        /// <summary>
        /// 0x6000 holds the record count and the newest record's number; record k is the RecordLen-1 words
        /// from RecordBase + k * (RecordLen-1), sent with their CRC.
        /// </summary>
        public const int RecordBase = 0x6002;

        /// <summary>
        /// The key register: a key code written there by 0x37/0x38 is done at once (codes 1-4 start, stop, auto, manual
        /// are only kept); 5 resets the active alarms (the 4-bit codes in 513-516 and 521-524 after the counts at 512
        /// and 520), 6 clears the event records.
        /// </summary>
        public const int SysCtrlKeyAddr = 768;

        public static ushort[] image = new ushort[65536];
        /// <summary>Sample counter of code 70 replies, 20 samples on per reply.</summary>
        public static ushort sampleNo = 0;
        /// <summary>Put before each request printed: which side answered it.</summary>
        public static string side = "";

        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: Controller.exe <serial port>|hid [image file of addr=value lines]");
                return;
            }
            if (args.Length > 1)
                LoadImage(args[1]);

            if (args[0] == "hid")
            {
                side = "HID ";
                // The HID side alone, a device that can be pulled: kill (or Ctrl+C) removes its socket and ends
                // its connections.
                string hidPath = Path.Combine(HIDDevice.DeviceDir, "vid_0483&pid_5750#1");
                Thread hid = new Thread(ServeHid);
                hid.IsBackground = true;
                hid.Start(hidPath);
                UnixSignal.WaitAny(new UnixSignal[] { new UnixSignal(Signum.SIGTERM), new UnixSignal(Signum.SIGINT) });
                File.Delete(hidPath);
                return;
            }

            SerialPort port = new SerialPort(args[0], 9600, Parity.None, 8, StopBits.One);
            port.ReadTimeout = 100;
            port.Open();
            Console.WriteLine("serving " + args[0]);
            bool corrupt = false;
            UnixSignal usr1 = new UnixSignal(Signum.SIGUSR1);
            List<byte> buf = new List<byte>();
            byte[] rd = new byte[256];
            while (true)
            {
                int n;
                try
                {
                    n = port.Read(rd, 0, rd.Length);
                }
                catch (TimeoutException)
                {
                    // A silent line ends a frame in RTU: what is left belongs to no request.
                    buf.Clear();
                    continue;
                }
                buf.AddRange(rd.Take(n));
                byte[] req;
                while ((req = TakeRequest(buf)) != null)
                {
                    byte[] rsp = Answer(req);
                    if (usr1.IsSet)
                    {
                        corrupt = !corrupt;
                        usr1.Reset();
                    }
                    if (corrupt)
                        rsp[rsp.Length - 1] ^= 0xFF;
                    port.Write(rsp, 0, rsp.Length);
                }
            }
        }

        public static void LoadImage(string file)
        {
            foreach (string line in File.ReadAllLines(file))
            {
                string[] kv = line.Split('=');
                if (kv.Length != 2)
                    continue;
                image[ParseNum(kv[0])] = ParseNum(kv[1]);
            }
        }

        static ushort ParseNum(string s)
        {
            s = s.Trim();
            return s.StartsWith("0x") ? Convert.ToUInt16(s, 16) : Convert.ToUInt16(s, 10);
        }

        /// <summary>
        /// Each connection to the socket is one open of the HID device: 64-byte reports, byte 0 the count of
        /// data bytes that follow.
        /// </summary>
        static void ServeHid(object para)
        {
            string path = (string)para;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (File.Exists(path))
                File.Delete(path);
            Socket listener = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            listener.Bind(new UnixEndPoint(path));
            listener.Listen(4);
            // Said once the device answers: a socket left by a killed stand-in is there before that.
            Console.WriteLine("serving " + path);
            while (true)
            {
                Socket client = listener.Accept();
                Thread t = new Thread(ServeHidClient);
                t.IsBackground = true;
                t.Start(client);
            }
        }

        static void ServeHidClient(object para)
        {
            Socket s = (Socket)para;
            List<byte> buf = new List<byte>();
            byte[] report = new byte[HIDDevice.ReportLength];
            try
            {
                while (true)
                {
                    int got = 0;
                    while (got < report.Length)
                    {
                        int n = s.Receive(report, got, report.Length - got, SocketFlags.None);
                        if (n <= 0)
                            return;
                        got += n;
                    }
                    buf.AddRange(report.Skip(1).Take(Math.Min((int)report[0], report.Length - 1)));
                    byte[] req;
                    while ((req = TakeRequest(buf)) != null)
                    {
                        byte[] rsp = Answer(req);
                        for (int i = 0; i < rsp.Length; i += report.Length - 1)
                        {
                            byte[] outRep = new byte[report.Length];
                            int n = Math.Min(report.Length - 1, rsp.Length - i);
                            outRep[0] = (byte)n;
                            Array.Copy(rsp, i, outRep, 1, n);
                            s.Send(outRep);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                s.Close();
            }
        }

        /// <summary>
        /// Length of the request at the head of buf, from its function code: 16 carries a byte count at 6;
        /// 0x35 to 0x39 a big-endian length at 2 of what follows it up to the CRC; the others are 8 bytes.
        /// -1 while the length is not in yet.
        /// </summary>
        static int RequestLength(List<byte> buf)
        {
            if (buf.Count < 2)
                return -1;
            switch (buf[1])
            {
                case 0x10:
                    return buf.Count < 7 ? -1 : 9 + buf[6];
                case 0x35:
                case 0x36:
                case 0x37:
                case 0x38:
                case 0x39:
                    return buf.Count < 4 ? -1 : 6 + (buf[2] << 8 | buf[3]);
                default:
                    return 8;
            }
        }

        /// <summary>The next whole request with a good CRC taken from buf; bytes that start none are dropped.</summary>
        public static byte[] TakeRequest(List<byte> buf)
        {
            while (true)
            {
                int len = RequestLength(buf);
                if (len < 0 || buf.Count < len)
                    return null;
                byte[] frame = buf.GetRange(0, len).ToArray();
                if (CCommon.CRCValidate(frame))
                {
                    buf.RemoveRange(0, len);
                    return frame;
                }
                buf.RemoveAt(0);
            }
        }

        static ushort BE(byte[] q, int i)
        {
            return (ushort)(q[i] << 8 | q[i + 1]);
        }

        static void AddBE(List<byte> r, int v)
        {
            r.Add((byte)(v >> 8));
            r.Add((byte)v);
        }

        static void AddLE(List<byte> r, ushort v)
        {
            r.Add((byte)v);
            r.Add((byte)(v >> 8));
        }

        /// <summary>The reply to one request (CRC included).</summary>
        public static byte[] Answer(byte[] q)
        {
            List<byte> r = new List<byte>() { q[0], q[1] };
            lock (image)
            {
                switch (q[1])
                {
                    case 3: // addr, count -> byte count, words
                        {
                            ushort addr = BE(q, 2), n = BE(q, 4);
                            r.Add((byte)(n * 2));
                            for (int i = 0; i < n; i++)
                                AddLE(r, image[(ushort)(addr + i)]);
                        }
                        break;
                    case 6: // addr, value -> the request again
                        image[BE(q, 2)] = BE(q, 4);
                        Passwords.Written(BE(q, 2));
                        Console.WriteLine(BE(q, 2) + "=" + image[BE(q, 2)]);
                        r.AddRange(q.Skip(2).Take(4));
                        break;
                    case 0x10: // addr, count, byte count, words -> byte count, the words written
                        {
                            ushort addr = BE(q, 2), n = BE(q, 4);
                            r.Add((byte)(n * 2));
                            for (int i = 0; i < n; i++)
                            {
                                image[(ushort)(addr + i)] = BE(q, 7 + i * 2);
                                Passwords.Written(addr + i);
                                AddLE(r, image[(ushort)(addr + i)]);
                            }
                        }
                        break;
                    case 0x36: // length, (addr, count byte)... -> length, the words of every part in turn
                        {
                            int end = 4 + BE(q, 2);
                            List<byte> words = new List<byte>();
                            for (int i = 4; i + 3 <= end; i += 3)
                            {
                                ushort addr = BE(q, i);
                                for (int j = 0; j < q[i + 2]; j++)
                                    AddLE(words, image[(ushort)(addr + j)]);
                            }
                            AddBE(r, words.Count);
                            r.AddRange(words);
                        }
                        break;
                    case 0x37:
                    case 0x38: // length, (addr, count byte, words)... -> length 1, status 1 (done)
                        {
                            int end = 4 + BE(q, 2);
                            for (int i = 4; i + 3 <= end; i += 3 + q[i + 2] * 2)
                            {
                                ushort addr = BE(q, i);
                                for (int j = 0; j < q[i + 2]; j++)
                                {
                                    image[(ushort)(addr + j)] = BitConverter.ToUInt16(q, i + 3 + j * 2);
                                    Passwords.Written(addr + j);
                                    // The register image as written, "addr=value" as the seed file has it.
                                    Console.WriteLine((ushort)(addr + j) + "=" + image[(ushort)(addr + j)]);
                                    if (addr + j == SysCtrlKeyAddr && image[SysCtrlKeyAddr] == 5)
                                        for (int k = 0; k < 4; k++)
                                            image[513 + k] = image[521 + k] = 0;
                                    else if (addr + j == SysCtrlKeyAddr && image[SysCtrlKeyAddr] == 6)
                                        image[0x6000] = 0;
                                }
                            }
                            AddBE(r, 1);
                            r.Add(1);
                        }
                        break;
                    case 0x39: // length 4, newest record number, count -> length, records before (0), count, records downward
                        {
                            ushort start = BE(q, 4), n = BE(q, 6);
                            AddBE(r, 2 + n * RecordLen * 2);
                            r.Add(0);
                            r.Add((byte)n);
                            ushort[] rec = new ushort[RecordLen];
                            for (int k = 0; k < n; k++)
                            {
                                int from = RecordBase + (start - k) * (RecordLen - 1);
                                for (int j = 0; j < RecordLen - 1; j++)
                                    rec[j] = image[(ushort)(from + j)];
                                rec[RecordLen - 1] = CCommon.GenCRCCode(rec, RecordLen - 1);
                                foreach (ushort w in rec)
                                    AddLE(r, w);
                            }
                        }
                        break;
                    case 70: // -> length, sample number, the next 20 samples: a plain generator, a speed of 1500 (raw 7500)
                        {        // swinging by 50 over 400 samples
                            AddBE(r, 2 + 20 * 2);
                            AddLE(r, sampleNo);
                            for (int i = 0; i < 20; i++)
                                AddLE(r, (ushort)(7500 + 250 * Math.Sin((sampleNo + i) * Math.PI / 200)));
                            sampleNo += 20;
                        }
                        break;
                    default: // illegal function
                        r[1] = (byte)(q[1] | 0x80);
                        r.Add(1);
                        break;
                }
                Passwords.AfterRequest(image);
            }
            byte[] ret = r.ToArray();
            Array.Resize(ref ret, ret.Length + 2);
            Array.Copy(BitConverter.GetBytes(CCommon.GenCRCCode(ret, ret.Length - 2, 0)), 0, ret, ret.Length - 2, 2);
            Console.WriteLine(side + BitConverter.ToString(q) + " -> " + BitConverter.ToString(ret));
            return ret;
        }
    }
}
