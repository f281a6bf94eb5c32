/*
 * When a data-center bag names a known, online DTU, queues a LINEOFF command of type 18 for it
 * through the general command queue, with no reply expected, a 60 s timeout and one try; errors
 * are logged, and the bag always goes on to the base handler.
 */
using System;
using PeldeZa.CusClass.TransManager.DTUTrans;

namespace PeldeZa.CusClass.TransManager.DCCTrans
{
    public class DCCOrderDTUOffline : DCCBagTrans
    {
        protected override void ProcessDCCBagInQueue(DCCProtocalBag bag)
        {
            try
            {
                string dtuKey = bag.DTUID;
                DTUInfoForDC dtuInfo = env.trans.GetDTUInfo(dtuKey);
                if (dtuInfo != null && dtuInfo.BIsOnline)
                {
                    string cmdStr = "LINEOFF";
                    env.trans.dtuServices.dtuGeneralTrans.AddCmd(dtuInfo, 18, cmdStr, 0, 60, 1, null,null);
                }
            }
            catch (Exception ex)
            {
                env.WriteLogWithTime("DCCOrderDTUOffline:" + ex.Message);
            }
            finally
            {
                base.ProcessDCCBagInQueue(bag);
            }
        }
    }
}
