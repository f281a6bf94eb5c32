using System;
using System.Net.Sockets;
using AppCommonClassLibrary.AppCommonClass;

namespace VelriFen.NetWork
{
    /// <summary>
    /// What tcpsvr and tcpcli share: the resolver, the log and the receive loop of a link. Each
    /// resolved bag (or, with no resolver, each read's raw bytes) goes to received; a read of no
    /// bytes ends the link as connexit, an error as exception. endLink says whether the link was
    /// still open; only then is the error logged.
    /// </summary>
    public abstract class tcplink
    {
        public datagramresolver resovlver = null;

        public CLogFileAutoPaging log = new CLogFileAutoPaging();

        protected abstract bool endLink(session ss, exittype t);

        protected abstract void received(session ss, object item);

        protected void receive(session ss)
        {
            try
            {
                ss.clientsocket.BeginReceive(ss.readBuffer, 0, ss.readBuffer.Length, SocketFlags.None, new AsyncCallback(recvCallback), ss);
            }
            catch (Exception ex)
            {
                if (endLink(ss, exittype.exception))
                    log.WriteLogWithCurTime(GetType().Name + " receive:" + ex.Message);
            }
        }

        private void recvCallback(IAsyncResult ar)
        {
            session ss = (session)ar.AsyncState;
            try
            {
                int n = ss.clientsocket.EndReceive(ar);
                if (n <= 0)
                {
                    endLink(ss, exittype.connexit);
                    return;
                }
                foreach (object item in ss.takeReceived(n, resovlver))
                    received(ss, item);
            }
            catch (Exception ex)
            {
                if (endLink(ss, exittype.exception))
                    log.WriteLogWithCurTime(GetType().Name + " receive:" + ex.Message);
                return;
            }
            receive(ss);
        }
    }
}
