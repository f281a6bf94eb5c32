/*
 * Contract for a data channel that opens and closes with after-events, sends objects, and receives
 * with a response time through a DelResolveRecvBuff resolver, with cancel, busy and newly-opened
 * flags.
 */
using VelriFen.WorkFlow;


namespace VelriFen.QForA
{
    public interface IDataChannel
    {
        void SendData(object data);
        object RecvData(int responseTime,object resolveRef);
        event afterProcess AfterClosed;
        void Close();
        bool IsOpened { get; }

        event afterProcess AfterOpened;

        bool Open();

        void ClearBrokenData();
        bool bOpCanceled { get; set; }
        bool bIsBusy { get; set; }
        bool BNewOpened { get; set; }
        DelResolveRecvBuff resolver { get; set; }
    }
}
