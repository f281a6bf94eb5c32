using System;
using System.Net.Sockets;
using AppCommonClassLibrary.AppCommonClass;

namespace VelriFen.NetWork
{
    /// <summary>
    /// TCP client. connect links at once (or throws) and raises connectedserver; the bytes the
    /// server sends go through resovlver, and every resolved bag raises receiveddatagram (with no
    /// resolver, every read raises it with the raw bytes). The end of the link, by close, by the
    /// server or by an error, raises disconnectedserver once, with the exit type in the session.
    /// </summary>
    public class tcpcli : tcplink
    {
        protected session sess = null;
        protected bool connected = false;
        private object syncObj = new object();

        public event netevent connectedserver;
        public event netevent disconnectedserver;
        public event netevent receiveddatagram;

        public bool BKeepAliveOnTcp = true;

        public bool isconnected
        {
            get { return connected; }
        }

        /// <summary>
        /// Closes any current link first.
        /// </summary>
        public void connect(string ip, int port)
        {
            close();
            Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            if (BKeepAliveOnTcp)
                s.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
            s.Connect(ip, port);
            session ss = new session(s);
            lock (syncObj)
            {
                sess = ss;
                connected = true;
            }
            netevent h = connectedserver;
            if (h != null)
                h(this, new neteventargs(ss));
            receive(ss);
        }

        public void close()
        {
            endLink(sess, exittype.connexit);
        }

        /// <summary>
        /// Sends data whole. When the send completes or fails, callback gets { bytes sent, obj }.
        /// </summary>
        public void send(byte[] data, afterSend callback, object obj)
        {
            Socket s = sess.clientsocket;
            s.BeginSend(data, 0, data.Length, SocketFlags.None, (ar) =>
            {
                int n = 0;
                try
                {
                    n = s.EndSend(ar);
                }
                catch (Exception ex)
                {
                    log.WriteLogWithCurTime("tcpcli send:" + ex.Message);
                }
                if (callback != null)
                    callback(new object[] { n, obj });
            }, null);
        }

        protected override void received(session ss, object item)
        {
            netevent h = receiveddatagram;
            if (h != null)
                h(this, new neteventargs(ss, item));
        }

        /// <summary>
        /// Ends ss if it is the current open link and raises disconnectedserver; false otherwise.
        /// </summary>
        protected override bool endLink(session ss, exittype t)
        {
            lock (syncObj)
            {
                if (ss == null || ss != sess || !connected)
                    return false;
                connected = false;
            }
            ss.typeofexit = t;
            ss.clientsocket.Close();
            netevent h = disconnectedserver;
            if (h != null)
                h(this, new neteventargs(ss));
            return true;
        }
    }
}
