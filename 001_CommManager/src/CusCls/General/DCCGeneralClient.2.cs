using System;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.WorkFlow;
using VelriFen.ModbusBase.TransRel;
using CommManager.CusCls;
using CommManager.Controllers;

namespace CommManager.CusCls.General 
{
    /// <summary>
    /// 客户端相关流程实现(支持DTU)
    /// </summary>
    public class DCCGeneralClient : GeneralProcessFlowEnv, IMsgBroadCastor 
    { 

        /// <summary>
        /// 启动流程实例
        /// </summary>
        public override void Start()
        {                       
        }

        /// <summary>
        /// 结束流程实例
        /// </summary>
        public override void Stop()
        {           
        }

        

        /// <summary>
        /// 经过DTU发送数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="dtuid"></param>
        public void SendDataThroughDTU(object data, String dtuid)
        {                       
        }

        /// <summary>
        /// 必须实现的接口
        /// </summary>
        /// <param name="msg"></param>
        public void BroadcastMsg(CMsg msg)
        {
        }
    }
}
