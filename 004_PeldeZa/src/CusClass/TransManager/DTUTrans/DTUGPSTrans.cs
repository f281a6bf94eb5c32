/*
 * Handles GPS bags from DTUs. It finds the DTU for the bag's session and stores the bag content as
 * the DTU's GPS text. It then pushes the new status to the DCC analyser and to conAnalyser, and
 * writes a DTUTransferGPSDataEnd performance event stamped with the current time.
 */
using System;
using VelriFen;
using Globals = VelriFen.Globals;
using VelriFen.WorkFlow;
using PeldeZa.WorkFlow;
using PeldeZa.CusClass.TransManager.DataStruct;
using PeldeZa.CusClass.TransManager.DCCTrans;
using PeldeZa.CusClass.TransManager;

namespace PeldeZa.CusClass.TransManager.DTUTrans
{
    public class DTUGPSTrans : DTUBagTrans
    {

        protected override void ProcessDTUBagInQueue(DTUProtocalBag bag)
        {
            try
            {
                DTUInfoForDC dtu = env.trans.GetDTUInfo(bag.FromWhere.AppObj);
                // The early return still runs the finally block, so base.ProcessDTUBagInQueue runs
                // for every bag, whether the DTU is known or not.
                if (dtu == null)
                    return;
                dtu.GPS = Globals.StrHelper.AscArr2Str(bag.Cnt);
                // DCCS will auto pull
                env.trans.dccServices.dccAnalyser.RefreshDTUStatus(dtu, null);


                env.trans.performanceDispather.WriteEventLog("DTUTransferGPSDataEnd", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffffff"));

                env.trans.conAnalyser.RefreshDTUStatus(dtu);
            }
            catch (Exception e)
            {
                env.WriteLogWithTime("DTUGPSTrans:" + e.Message);
            }
            finally
            {
                base.ProcessDTUBagInQueue(bag);
            }
        }

        protected override void AfterProcessMsgQueue()
        {
            base.AfterProcessMsgQueue();
        }

        public override void Start()
        {
            base.Start();
        }
    }
}
