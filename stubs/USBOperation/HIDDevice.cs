// Stands in for the maker's HID library USBOperation (not served): HIDDevice, one USB HID device opened by its
// device path, as the callers use it. There is no kernel HID device here: a device is a Unix domain socket that
// the controller stand-in (stubs/Controller) serves in /tmp/hid/, named after the USB ids like a Windows HID path,
// e.g. "/tmp/hid/vid_0483&pid_5750#1". Reports are fixed 64-byte frames over the socket: byte 0 holds the
// number of data bytes that follow (1..63), the rest is zero padding. Write cuts a Modbus frame into as many
// reports as it needs; each report read is handed on by OnDataRecved with its data bytes only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Mono.Unix;

namespace USBOperation
{
    public class HIDDevice
    {
        /// <summary>Bytes in one report; the first says how many data bytes follow.</summary>
        public const int ReportLength = 64;

        /// <summary>Folder that holds the device sockets.</summary>
        public static readonly string DeviceDir = Path.Combine(Path.GetTempPath(), "hid");

        public class DataRecvedArgus : EventArgs
        {
            public byte[] recvedData;
        }

        public event EventHandler<DataRecvedArgus> OnDataRecved;
        public event EventHandler OnDeviceRemoved;

        protected Socket socket = null;
        protected bool bOpened = false;

        public string DevicePath { get; set; }

        public bool opened
        {
            get { return bOpened; }
        }

        /// <summary>
        /// Paths of the devices with these ids, e.g. FindDevice(0x483, 0x5750) lists
        /// "/tmp/hid/vid_0483&amp;pid_5750#1".
        /// </summary>
        public static List<string> FindDevice(int vid, int pid)
        {
            List<string> ret = new List<string>();
            if (Directory.Exists(DeviceDir))
                ret.AddRange(Directory.GetFileSystemEntries(DeviceDir, String.Format("vid_{0:x4}&pid_{1:x4}#*", vid, pid)));
            ret.Sort();
            return ret;
        }

        /// <summary>
        /// Opens the device at devicePath (closing one already open) and starts reading its reports;
        /// false when no device answers there.
        /// </summary>
        public bool Initialise(string devicePath)
        {
            Dispose();
            DevicePath = devicePath;
            Socket s = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            try
            {
                s.Connect(new UnixEndPoint(devicePath));
            }
            catch (Exception)
            {
                s.Close();
                return false;
            }
            socket = s;
            bOpened = true;
            Thread reader = new Thread(ReadReports);
            reader.IsBackground = true;
            reader.Start(s);
            return true;
        }

        /// <summary>Sends data in reports of up to 63 bytes each.</summary>
        public void Write(byte[] data)
        {
            Socket s = socket;
            if (s == null)
                return;
            for (int i = 0; i < data.Length; i += ReportLength - 1)
            {
                byte[] report = new byte[ReportLength];
                int n = Math.Min(ReportLength - 1, data.Length - i);
                report[0] = (byte)n;
                Array.Copy(data, i, report, 1, n);
                s.Send(report);
            }
        }

        public void Dispose()
        {
            Socket s = socket;
            socket = null;
            bOpened = false;
            if (s != null)
                s.Close();
        }

        /// <summary>
        /// Reads whole reports until the socket ends; an end that Dispose did not cause means the device
        /// went away, reported by OnDeviceRemoved.
        /// </summary>
        protected void ReadReports(object para)
        {
            Socket s = (Socket)para;
            byte[] report = new byte[ReportLength];
            try
            {
                while (true)
                {
                    int got = 0;
                    while (got < ReportLength)
                    {
                        int n = s.Receive(report, got, ReportLength - got, SocketFlags.None);
                        if (n <= 0)
                            throw new IOException("device removed");
                        got += n;
                    }
                    int len = Math.Min((int)report[0], ReportLength - 1);
                    byte[] data = new byte[len];
                    Array.Copy(report, 1, data, 0, len);
                    if (OnDataRecved != null)
                        OnDataRecved(this, new DataRecvedArgus() { recvedData = data });
                }
            }
            catch (Exception)
            {
            }
            if (socket == s)
            {
                Dispose();
                if (OnDeviceRemoved != null)
                    OnDeviceRemoved(this, EventArgs.Empty);
            }
        }
    }
}
