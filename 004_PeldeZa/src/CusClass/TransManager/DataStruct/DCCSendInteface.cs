using System;
using VelriFen.NetWork;

namespace PeldeZa.CusClass.TransManager.DataStruct
{
    /// <summary>
    /// The DCC end of a mapping: data from a mapped DTU goes to this DCC link as a DCC_APPDATA bag
    /// with the DTU's id and alias. Its IID is the link's end point, so an instance made later for
    /// the same link names the same mapping entry.
    /// </summary>
    public class DCCSendInteface : ITransitionImp
    {
        PeldeZa.WorkFlow.CWorkEnvironment env = PeldeZa.WorkFlow.CRefEnvironment.GetEnvironment();

        protected session dccSession = null;

        public DCCSendInteface(session dccSession)
        {
            IType = ETransitionInterfaceType.DCC_ETI;
            IID = dccSession.ipEnd.ToString();
            this.dccSession = dccSession;
        }

        /// <summary>
        /// i is the DTU's receiver, whose IID is the DTU id; empty data is dropped.
        /// </summary>
        public override void TransData(byte[] tranData, ITransition i)
        {
            try
            {
                if (tranData == null || tranData.Length <= 0)
                    return;
                DCCProtocalBag bag = new DCCProtocalBag();
                bag.MsgType = (byte)EDCCMsg.DCC_APPDATA;
                bag.DTUID = i.IID;
                DTUInfoForDC dtuinfo = env.trans.GetDTUInfo(i.IID);
                if (dtuinfo != null)
                    bag.DTUAlias = dtuinfo.Alias;
                bag.Cnt = tranData;
                bag.CntLen = tranData.Length;
                bag.SendTo = dccSession;
                env.trans.dccServices.dccAnalyser.SendToDCC(bag);
            }
            catch (Exception)
            {

            }
        }
    }
}
