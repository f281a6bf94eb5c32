/*
 * Owns the DCC-side services and starts and stops them together. Start reads the heartbeat
 * settings into dccHeartBeatTrans before starting it, and starts it only when DCCHBEable is true;
 * Stop checks the same flag, so the heartbeat service is stopped only if it was started.
 * dccAnalyser is started last and stopped first. dccMapManager is not started here, only cleared
 * on Stop.
 */
using System;
using System.Data;
using VelriFen.WorkFlow;
using PeldeZa.WorkFlow;
using PeldeZa.CusClass.TransManager.DataStruct;
using VelriFen.NetWork;
using PeldeZa.CusClass.TransManager.DCCTrans;
using VelriFen;
using PeldeZa.CusClass.TransManager.DTUTrans;
using PeldeZa.CusClass.TransManager;

namespace PeldeZa.CusClass.TransManager.KernelTrans
{
    public class DCCServices : GeneralProcessFlowLocal
    {
        public DCCUserDataTrans dccUserDataTrans = new DCCUserDataTrans();
        public DCCLogin dccLoginTrans = new DCCLogin();
        public DCCMonitorDTUTrans dccMonitorDTUTrans = new DCCMonitorDTUTrans();
        public DCCRemoveMonitorDTUTrans dccRMonitorDTUTrans = new DCCRemoveMonitorDTUTrans();
        public DCCGetDTUStatus dccGetDTUStatus = new DCCGetDTUStatus();
        public DCCOrderDTUOffline dccOrderDTUOfflineTrans = new DCCOrderDTUOffline();
        public DCCHeartBeatTrans dccHeartBeatTrans = new DCCHeartBeatTrans();

        public TranInteManager dccMapManager = new TranInteManager();
        public CDCCAnalyser dccAnalyser = new CDCCAnalyser();
        public override void Start()
        {
            // A setting that is present but does not parse sets the field to 0 or false, because
            // TryParse always writes its out value.
            if (env.AppCfgFile.Contains("DCCHBInterval"))
                int.TryParse(env.AppCfgFile["DCCHBInterval"], out dccHeartBeatTrans.DCCHBInterval);
            
            if (env.AppCfgFile.Contains("DCCHBTimeoutCount"))
                int.TryParse(env.AppCfgFile["DCCHBTimeoutCount"], out dccHeartBeatTrans.DCCHBTimeoutCount);

            if (env.AppCfgFile.Contains("DCCHBTimeoutClose"))
                bool.TryParse(env.AppCfgFile["DCCHBTimeoutClose"], out dccHeartBeatTrans.DCCHBTimeoutClose);
            
            // Read without a Contains check; any value that bool.TryParse rejects leaves the
            // heartbeat disabled.
            bool.TryParse(env.AppCfgFile.GetValue("DCCHBEable"), out dccHeartBeatTrans.DCCHBEable);
            
            if (dccHeartBeatTrans.DCCHBEable)
                dccHeartBeatTrans.Start();

            dccUserDataTrans.Start();
            dccLoginTrans.Start();
            dccMonitorDTUTrans.Start();
            dccRMonitorDTUTrans.Start();
            
            dccGetDTUStatus.Start();
            dccOrderDTUOfflineTrans.Start();
            dccAnalyser.Start();
            WorkFlowState = EWorkFlowState.Running;
        }

        public override void Stop()
        {
            dccAnalyser.Stop();
            if (dccHeartBeatTrans.DCCHBEable)
                dccHeartBeatTrans.Stop();

            dccUserDataTrans.Stop();
            dccLoginTrans.Stop();
            dccMonitorDTUTrans.Stop();
            dccRMonitorDTUTrans.Stop();

            dccGetDTUStatus.Stop();
            dccOrderDTUOfflineTrans.Stop();
            // A failure while clearing dccMapManager is ignored, so the flow still ends as
            // Stopped.
            try
            {
                dccMapManager.ClearAllInte();
            }
            catch
            {
            }
            
            WorkFlowState = EWorkFlowState.Stopped;
        }



        protected override void AfterProcessMsgQueue()
        {
            try
            {
            }
            catch (Exception)
            {

            }
            finally
            {
                base.AfterProcessMsgQueue();
            }
        }



    }
}
