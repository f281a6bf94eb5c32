using System;
using System.Threading;

namespace VelriFen.WorkFlow
{
    /// <summary>
    /// 通用处理流程：工作线程每轮从队列取出至多 eachProcessCount 条消息，逐条交给
    /// ProcessEachMsg，然后调用 AfterProcessMsgQueue，再休眠 sleepMS 毫秒，直到 Stop。
    /// While filterObjs holds anything, a message whose FilterPara is not in it is dropped
    /// unprocessed. An exception from one message does not end the loop.
    /// </summary>
    public class GeneralProcessFlow : CWorkFlow
    {
        /// <summary>
        /// 每轮最多处理的消息数
        /// </summary>
        protected int eachProcessCount = 50;

        protected override void threadRouteInternal()
        {
            while (WorkFlowState == EWorkFlowState.Running)
            {
                int count = eachProcessCount;
                while (count > 0)
                {
                    IMsg msg = msgQueue.Dequeue();
                    if (msg == null)
                        break;
                    count--;
                    if (filterObjs.Count > 0 && !filterObjs.Contains(msg.FilterPara))
                        continue;
                    try
                    {
                        ProcessEachMsg(msg);
                    }
                    catch (Exception)
                    {
                    }
                }
                try
                {
                    AfterProcessMsgQueue();
                }
                catch (Exception)
                {
                }
                Thread.Sleep(sleepMS);
            }
        }

        /// <summary>
        /// 处理一条消息。子类处理完后调用本方法(通常在 finally 中)：有 PostProcessor 的消息
        /// 在此以 (Para, RetPara) 回调。
        /// </summary>
        protected virtual void ProcessEachMsg(IMsg msg)
        {
            if (msg.PostProcessor != null)
                msg.PostProcessor(msg.Para, msg.RetPara);
        }

        /// <summary>
        /// 每轮处理完队列中的消息之后调用，用于超时检查、定时发送等
        /// </summary>
        protected virtual void AfterProcessMsgQueue()
        {
        }
    }
}
