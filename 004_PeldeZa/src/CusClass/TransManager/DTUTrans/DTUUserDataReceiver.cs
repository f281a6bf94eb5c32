/*
 * Hands the payload of each queued DTU bag to the dtuDataRcver of the DTU that owns the session,
 * but only while that DTU is online and has a receiver; the bag still reaches the base handler
 * through finally, even after the early return.
 */
using System;
namespace PeldeZa.CusClass.TransManager.DTUTrans
{
    public class DTUUserDataReceiver : DTUBagTrans
    {
        protected override void ProcessDTUBagInQueue(DTUProtocalBag bag)
        {
            try
            {
                DTUInfoForDC dtuInfo = env.trans.GetDTUInfo(bag.FromWhere.AppObj);
                if (dtuInfo == null)
                    return;

                if (dtuInfo.BIsOnline && dtuInfo.dtuDataRcver != null)
                {
                    dtuInfo.dtuDataRcver.RecvData(bag.Cnt);
                }
            }
            catch (Exception ex)
            {
                env.WriteLogWithTime("DTUUserDataReceiver:" + ex.Message);
            }
            finally
            {
                base.ProcessDTUBagInQueue(bag);
            }
        }
    }
}
