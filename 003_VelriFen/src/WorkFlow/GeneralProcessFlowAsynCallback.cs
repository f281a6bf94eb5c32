using System;
using System.Threading;

namespace VelriFen.WorkFlow
{
    /// <summary>
    /// 回调异步的处理流程：PostProcessor 在线程池中执行，工作线程不必等待回调完成。
    /// A message with BPostProMsgOrdinal set is called back on the worker thread as in
    /// GeneralProcessFlow, so such callbacks keep the order of their messages.
    /// </summary>
    public class GeneralProcessFlowAsynCallback : GeneralProcessFlow
    {
        protected override void ProcessEachMsg(IMsg msg)
        {
            if (msg.PostProcessor == null || msg.BPostProMsgOrdinal)
                base.ProcessEachMsg(msg);
            else
                ThreadPool.QueueUserWorkItem(new WaitCallback(asynPostProcess), msg);
        }

        private void asynPostProcess(object para)
        {
            IMsg msg = (IMsg)para;
            try
            {
                msg.PostProcessor(msg.Para, msg.RetPara);
            }
            catch (Exception)
            {
            }
        }
    }
}
