using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using AppCommonClassLibrary.AppCommonClass;

namespace VelriFen.NetWork
{
    /// <summary>
    /// TCP server on all local addresses. Each accepted client becomes a session and raises
    /// clientconn; the bytes it sends go through resovlver, and every resolved bag raises
    /// recvdata_event (with no resolver, every read raises it with the raw bytes). A link ended by
    /// the peer, by an error, by closesession or by stop raises clientclose once.
    /// </summary>
    public class tcpsvr : tcplink
    {
        public tcpsvr(int port, int maxClients)
        {
            this.port = port;
            this.maxClients = maxClients;
        }

        protected int port;
        /// <summary>
        /// Clients connecting while this many are linked are closed at once.
        /// </summary>
        protected int maxClients;
        protected Socket listener = null;
        protected List<session> sessions = new List<session>();

        public event netevent clientconn;
        public event netevent clientclose;
        public event netevent recvdata_event;

        /// <summary>
        /// TCP keep-alive on accepted links: the first probe after AfterHowlongToDetect ms of
        /// silence, then one every DetectionInterval ms.
        /// </summary>
        public bool BKeepAliveOnTcp = true;
        public uint AfterHowlongToDetect = 5000;
        public uint DetectionInterval = 5000;

        /// <summary>
        /// Largest piece handed to the socket at once; 0 or less sends each buffer whole.
        /// </summary>
        public int EachSendMaxLen = -1;

        public bool isrun = false;

        public void start()
        {
            listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            listener.Bind(new IPEndPoint(IPAddress.Any, port));
            listener.Listen(100);
            isrun = true;
            listener.BeginAccept(new AsyncCallback(acceptCallback), listener);
        }

        /// <summary>
        /// Stops listening and closes every link, raising clientclose for each.
        /// </summary>
        public void stop()
        {
            isrun = false;
            if (listener != null)
            {
                listener.Close();
                listener = null;
            }
            List<session> ss;
            lock (sessions)
                ss = new List<session>(sessions);
            foreach (session item in ss)
                endLink(item, exittype.connexit);
        }

        public void closesession(session s)
        {
            endLink(s, exittype.connexit);
        }

        /// <summary>
        /// Sends data from offset to its end. When the send completes or fails, callback gets
        /// { bytes sent, obj }.
        /// </summary>
        public void send(session s, byte[] data, int offset, afterSend callback, object obj)
        {
            sendFrom(s.clientsocket, data, offset, offset, callback, obj);
        }

        private void sendFrom(Socket sock, byte[] data, int start, int pos, afterSend callback, object obj)
        {
            int len = data.Length - pos;
            if (EachSendMaxLen > 0 && len > EachSendMaxLen)
                len = EachSendMaxLen;
            sock.BeginSend(data, pos, len, SocketFlags.None, (ar) =>
            {
                try
                {
                    pos += sock.EndSend(ar);
                    if (pos < data.Length)
                    {
                        sendFrom(sock, data, start, pos, callback, obj);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    log.WriteLogWithCurTime("tcpsvr send:" + ex.Message);
                }
                if (callback != null)
                    callback(new object[] { pos - start, obj });
            }, null);
        }

        private void acceptCallback(IAsyncResult ar)
        {
            Socket l = (Socket)ar.AsyncState;
            try
            {
                Socket s = l.EndAccept(ar);
                l.BeginAccept(new AsyncCallback(acceptCallback), l);
                session ss = new session(s);
                if (BKeepAliveOnTcp)
                {
                    byte[] vals = new byte[12];
                    BitConverter.GetBytes((uint)1).CopyTo(vals, 0);
                    BitConverter.GetBytes(AfterHowlongToDetect).CopyTo(vals, 4);
                    BitConverter.GetBytes(DetectionInterval).CopyTo(vals, 8);
                    s.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
                    s.IOControl(IOControlCode.KeepAliveValues, vals, null);
                }
                lock (sessions)
                {
                    if (sessions.Count >= maxClients)
                    {
                        s.Close();
                        return;
                    }
                    sessions.Add(ss);
                }
                netevent h = clientconn;
                if (h != null)
                    h(this, new neteventargs(ss));
                receive(ss);
            }
            catch (Exception ex)
            {
                // stop() closes the listener, which ends the waiting accept with an exception.
                if (isrun)
                    log.WriteLogWithCurTime("tcpsvr accept:" + ex.Message);
            }
        }

        protected override void received(session ss, object item)
        {
            netevent h = recvdata_event;
            if (h != null)
                h(this, new neteventargs(ss, item));
        }

        /// <summary>
        /// Closes a link still in the list and raises clientclose; false when it was already gone.
        /// </summary>
        protected override bool endLink(session ss, exittype t)
        {
            lock (sessions)
            {
                if (!sessions.Remove(ss))
                    return false;
            }
            ss.typeofexit = t;
            ss.clientsocket.Close();
            netevent h = clientclose;
            if (h != null)
                h(this, new neteventargs(ss));
            return true;
        }
    }
}
