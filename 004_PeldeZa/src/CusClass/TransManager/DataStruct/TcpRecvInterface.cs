/*
 * Exposes a TCP server as a transition interface. It listens on the port given as the id, forwards
 * each received block to RcvedEvent and sends outgoing data to the one session it remembers.
 */
using VelriFen.NetWork;
using PeldeZa.CusClass.TransManager.DataStruct;

namespace PeldeZa.CusClass.TransManager.DataStruct
{
    class TcpRecvInterface : ITransitionImp
    {
        tcpsvr server = null;

        session clientSession = null;

        public TcpRecvInterface(string id)
        {

            IType = ETransitionInterfaceType.TCP_ETI;
            // IID must parse as a ushort port number, or Open throws.
            IID = id;
        }
        public override bool Open()
        {
            // The server is created once; later Open calls restart the same instance.
            if(server==null)      
                server=new tcpsvr(ushort.Parse( IID),1);
            // Handlers are removed before being added, so calling Open again does not duplicate the events.
            server.recvdata_event -= new netevent(server_recvdata_event);
            server.clientconn -= new netevent(server_clientconn);
            server.clientclose -= new netevent(server_clientclose);
            server.recvdata_event += new netevent(server_recvdata_event);
            server.clientconn+=new netevent(server_clientconn);
            server.clientclose +=new netevent(server_clientclose);
            // With no resolver, received data arrives as raw byte arrays, which the receive
            // handler casts back.
            server.resovlver = null;
            server.BKeepAliveOnTcp=true;
            server.start();
            return true;
        }

        void server_clientclose(object sender, neteventargs e)
        {
            clientSession = null;
        }

        void server_clientconn(object sender, neteventargs e)
        {
            // Each new connection replaces the remembered session, so only the latest client gets
            // TransData output; any close clears it.
            clientSession = e.client;
        }

        public override void Close()
        {
            server.stop();
        }

        public override bool IsOpened
        {
            get
            {
                return  server.isrun;
            }
            set
            {
                base.IsOpened = value;
            }
        }

        void server_recvdata_event(object sender, neteventargs e)
        {
            if(RcvedEvent!=null)RcvedEvent(this,(byte[])e.EventData);
        }

        /// <summary>
        /// The interface argument is not used; data goes to the remembered session.
        /// </summary>
        public override void TransData(byte[] tranData, ITransition i)
        {
            if (tranData != null && tranData.Length > 0)
                server.send(clientSession, tranData, 0, null, null);
        }
    }
}
