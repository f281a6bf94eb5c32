using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace VelriFen.NetWork
{
    /// <summary>
    /// One TCP link, on the server (one per accepted client) or on the client. It keeps the
    /// received bytes that the resolver has not yet cut into bags.
    /// </summary>
    public class session
    {
        public session(Socket s)
        {
            clientsocket = s;
            ipEnd = (IPEndPoint)s.RemoteEndPoint;
        }

        /// <summary>
        /// The remote end, taken when the link opens, so it stays readable after the socket closes.
        /// </summary>
        public IPEndPoint ipEnd;

        public Socket clientsocket;

        /// <summary>
        /// Free slots for the owners: the server manager, and the application's objects for the link.
        /// </summary>
        public object SvrObj = null;
        public object AppObj = null;
        public object AppObj2 = null;

        public exittype typeofexit = exittype.connexit;

        /// <summary>
        /// Set by the application once the peer has logged on.
        /// </summary>
        public bool bIsValid = false;

        /// <summary>
        /// When the link opened.
        /// </summary>
        public DateTime logonTime = DateTime.Now;

        internal byte[] readBuffer = new byte[4096];
        internal CusByteArray recvList = new CusByteArray();

        /// <summary>
        /// Takes the count bytes just read into readBuffer. Without a resolver they come back as
        /// one byte array; with one, they join recvList and the bags resolved from it come back.
        /// </summary>
        internal List<object> takeReceived(int count, datagramresolver resolver)
        {
            byte[] data = new byte[count];
            Array.Copy(readBuffer, data, count);
            if (resolver == null)
                return new List<object>() { data };
            recvList.Add(data);
            return resolver.resolve(recvList);
        }
    }
}
