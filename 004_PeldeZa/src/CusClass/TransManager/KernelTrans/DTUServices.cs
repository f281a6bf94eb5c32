/*
 * Starts and stops the DTU transaction workflows and the DTU analyser as one service. Start reads
 * the heartbeat settings from the application config, and heartbeat handling runs only when
 * DTUHBEable is true. The other workflows start in a fixed order with numbered log markers between
 * them, so the log shows how far a failed start got. Stop stops the analyser first, then the rest,
 * and marks the service Stopped.
 */
using VelriFen.WorkFlow;
using PeldeZa.WorkFlow;
using System;
using System.Linq;

namespace PeldeZa.CusClass.TransManager.KernelTrans
{
    public class DTUServices : WorkFlow.CWorkFlowLocal
    {
        public DTUAnalyser dtuAnalyser = new DTUAnalyser();
        public PeldeZa.CusClass.TransManager.DTUTrans.HeartBeatTrans heartBeatTrans = new PeldeZa.CusClass.TransManager.DTUTrans.HeartBeatTrans();
        public PeldeZa.CusClass.TransManager.DTUTrans.DTULogon dtuLogon = new PeldeZa.CusClass.TransManager.DTUTrans.DTULogon();
        public DTULinkCirleTest dtuLinkCircleTest = new DTULinkCirleTest();
        public DTUGeneralCmdTrans dtuGeneralTrans =new DTUGeneralCmdTrans();
        public PeldeZa.CusClass.TransManager.DTUTrans.DTUGPSTrans dtuGPSDataReading = new PeldeZa.CusClass.TransManager.DTUTrans.DTUGPSTrans();
        public PeldeZa.CusClass.TransManager.DTUTrans.DTUUserDataReceiver dtuUserDataReceiver = new PeldeZa.CusClass.TransManager.DTUTrans.DTUUserDataReceiver();
        public PeldeZa.CusClass.TransManager.DTUTrans.DTUIOStatusTrans dtuIOStatusTrans = new PeldeZa.CusClass.TransManager.DTUTrans.DTUIOStatusTrans();
        public PeldeZa.CusClass.TransManager.DTUTrans.DTUUpgradeTrans dtuUpgradeTrans = new PeldeZa.CusClass.TransManager.DTUTrans.DTUUpgradeTrans();
         public override void Start()
        {
            try
            {

                env.WriteLogWithTime("DTUServices 111:");
                // Timeout count and close flag are read only when their key exists. A present but
                // unparsable value sets the field to 0 or false, since TryParse always writes its
                // out argument.
                if (env.AppCfgFile.Contains("DTUHBTimeoutCount")) int.TryParse(env.AppCfgFile["DTUHBTimeoutCount"], out heartBeatTrans.DTUHBTimeoutCount);
                if (env.AppCfgFile.Contains("DTUHBTimeoutClose")) bool.TryParse(env.AppCfgFile["DTUHBTimeoutClose"], out heartBeatTrans.DTUHBTimeoutClose);
                // DTUHBEable is always parsed, so a missing or invalid value turns heartbeat
                // handling off.
                bool.TryParse(env.AppCfgFile.GetValue("DTUHBEable"), out heartBeatTrans.DTUHBEable);
                if (heartBeatTrans.DTUHBEable) heartBeatTrans.Start();
                env.WriteLogWithTime("DTUServices 222:");
                dtuLogon.Start();
                env.WriteLogWithTime("DTUServices 333:");
                dtuLinkCircleTest.Start();
                env.WriteLogWithTime("DTUServices 444:");
                dtuGeneralTrans.Start();
                env.WriteLogWithTime("DTUServices 555:");
                dtuGPSDataReading.Start();
                env.WriteLogWithTime("DTUServices 666:");
                dtuIOStatusTrans.Start();
                env.WriteLogWithTime("DTUServices 777:");
                dtuUserDataReceiver.Start();
                dtuUpgradeTrans.Start();
                env.WriteLogWithTime("DTUServices 888:");
                dtuAnalyser.Start();
                // The state becomes Running only if every service started. An exception skips this
                // line and is only logged, and services already started keep running.
                WorkFlowState = EWorkFlowState.Running;



            }
            catch (System.Exception e)
            {
                env.WriteLogWithTime("DTU NetService Starting:" + e.Message);
            }
        }
         public override void Stop()
         {
             dtuAnalyser.Stop();
             // Heartbeat is stopped only when enabled, the same flag Start checked.
             if (heartBeatTrans.DTUHBEable)heartBeatTrans.Stop();
             dtuLogon.Stop();
             dtuLinkCircleTest.Stop();
             dtuGeneralTrans.Stop();
             dtuGPSDataReading.Stop();
             dtuIOStatusTrans.Stop();
             dtuUserDataReceiver.Stop();
             dtuUpgradeTrans.Stop();
             // Set even if Start never reached Running.
             WorkFlowState = EWorkFlowState.Stopped; 
         }
    }
}
