using System;
using System.Collections.Generic;
using System.Threading;

namespace VelriFen.WorkFlow
{
    /// <summary>
    /// 工作流基类：一个消息队列加一个工作线程。
    /// Start runs InitialRoute and then threadRouteInternal on a background thread; subclasses
    /// either override threadRouteInternal with their own loop over msgQueue, or derive from
    /// GeneralProcessFlow, whose loop hands each message to ProcessEachMsg.
    /// </summary>
    public class CWorkFlow
    {
        public CWorkFlow()
        {
        }

        /// <summary>
        /// 待处理的指令，ExeInstruction 加到队尾，ExeInstructionPrior 加到队头
        /// </summary>
        protected CThreadSafeQueue<IMsg> msgQueue = new CThreadSafeQueue<IMsg>();

        /// <summary>
        /// 过滤对象：不为空时，只处理 FilterPara 在其中的消息，其余消息被丢弃。
        /// A read or write of the whole configuration puts its lock object here and tags its own
        /// commands with it, so no other command reaches the link while it runs.
        /// </summary>
        public List<object> filterObjs = new List<object>();

        /// <summary>
        /// 每轮处理之后的休眠时间(毫秒)
        /// </summary>
        protected int sleepMS = 10;

        protected Thread workThread = null;

        public EWorkFlowState WorkFlowState { get; set; } = EWorkFlowState.UnStarted;

        /// <summary>
        /// 队列中尚未处理的消息数
        /// </summary>
        public int MsgCount
        {
            get { return msgQueue.Count; }
        }

        /// <summary>
        /// 启动工作线程；已在运行时不再启动第二个
        /// </summary>
        public virtual void Start()
        {
            if (workThread != null && workThread.IsAlive)
                return;
            WorkFlowState = EWorkFlowState.Running;
            workThread = new Thread(new ThreadStart(threadRoute));
            workThread.IsBackground = true;
            workThread.Start();
        }

        /// <summary>
        /// 停止工作线程。A loop that watches WorkFlowState ends by itself; one that never ends
        /// (while(true) in a subclass) is aborted after a second.
        /// </summary>
        public virtual void Stop()
        {
            WorkFlowState = EWorkFlowState.Stopped;
            Thread t = workThread;
            workThread = null;
            if (t != null && t.IsAlive && t != Thread.CurrentThread)
            {
                if (!t.Join(1000))
                    t.Abort();
            }
        }

        /// <summary>
        /// 执行指令：加到队尾
        /// </summary>
        public void ExeInstruction(IMsg instruction)
        {
            msgQueue.Enqueue(instruction);
        }

        /// <summary>
        /// 优先执行指令：加到队头
        /// </summary>
        public void ExeInstructionPrior(IMsg instruction)
        {
            msgQueue.EnqueueHead(instruction);
        }

        /// <summary>
        /// 清除剩余未执行的指令
        /// </summary>
        public void ClearRestInstruction()
        {
            msgQueue.Clear();
        }

        /// <summary>
        /// 工作线程开始时执行一次
        /// </summary>
        protected virtual void InitialRoute()
        {
        }

        /// <summary>
        /// 工作线程的主体
        /// </summary>
        protected virtual void threadRouteInternal()
        {
        }

        private void threadRoute()
        {
            try
            {
                InitialRoute();
                threadRouteInternal();
            }
            catch (Exception)
            {
            }
        }
    }
}
