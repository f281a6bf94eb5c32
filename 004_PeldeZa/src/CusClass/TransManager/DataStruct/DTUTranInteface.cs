/*
 * Acts as a transition endpoint keyed by a DTU id. Incoming bytes are passed to RcvedEvent
 * subscribers. Outgoing bytes are wrapped in a 0x17 bag and sent to the DTU's current session. The
 * DTU is looked up on every send, so nothing is sent while it is unknown or offline.
 */
using System;
using PeldeZa.CusClass.TransManager.DataStruct;
namespace PeldeZa.CusClass.TransManager.DataStruct
{
    /// <summary>
    /// 以DTUINFO为容器的数据发送接收类
    /// 相当于ICCDEVAPI和DTU进行交互的接口
    /// </summary>
    public class DTUTranInteface : ITransitionImp
    {
        PeldeZa.WorkFlow.CWorkEnvironment env = PeldeZa.WorkFlow.CRefEnvironment.GetEnvironment();
        
        public DTUTranInteface(string dtuid)
        {
            IType = ETransitionInterfaceType.DTU_ETI;
            IID = dtuid;
        }
        
        public void RecvData(byte[] recvData)
        {
            // With no subscribers, the received data is dropped.
            if (RcvedEvent != null)
                RcvedEvent(this, recvData);
        }

        public override void TransData(byte[] tranData, ITransition i)
        {
            try
            {
                // Null or empty data returns without sending. Any exception below is caught and
                // ignored, so the caller gets no sign that a send failed.
                if (tranData == null || tranData.Length <= 0)
                    return;
                DTUInfoForDC dtuinfo = env.trans.GetDTUInfo(IID);
                if (dtuinfo == null || !dtuinfo.BIsOnline)
                    return;
                DTUProtocalBag bag = new DTUProtocalBag();
                bag.MsgType = 0x17;
                bag.Cnt = tranData;
                bag.CntLen = (ushort)tranData.Length;
                bag.SendTo = dtuinfo.relateDTUSession;
                env.trans.dtuServices.dtuAnalyser.SendToDTU(bag);
            }
            catch (Exception)
            {
               
            }
        }
    }
}
