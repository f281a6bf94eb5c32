using System.Threading;

namespace VelriFen.QForA
{
    /// <summary>
    /// One question, one answer over a data channel: the request is sent, and after tryInterval
    /// ms the channel's resolver (given resolveRef, usually the host command) is asked for the
    /// reply for up to responseTime ms. A try without a reply is repeated until tryTimes tries
    /// are used up; a cancel on the channel ends the tries at once.
    /// </summary>
    public class QForAComOp
    {
        public static bool SendCmdAndWaitResponse(IDataChannel channel, byte[] sendBytes, int tryTimes, int tryInterval, int responseTime, object resolveRef, ref object retObj)
        {
            for (int i = 0; i < tryTimes; i++)
            {
                channel.ClearBrokenData();
                channel.SendData(sendBytes);
                Thread.Sleep(tryInterval);
                object ret = channel.RecvData(responseTime, resolveRef);
                if (ret != null)
                {
                    retObj = ret;
                    return true;
                }
                if (channel.bOpCanceled)
                    break;
            }
            return false;
        }
    }
}
