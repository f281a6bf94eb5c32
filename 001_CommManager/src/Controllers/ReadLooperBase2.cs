/*
 * Runs a timed polling loop over a Modbus link. Switch2ReadLoop takes a hashtable of loop settings
 * and asks three workers in turn for the interval, the addresses to read and the commands for
 * those addresses. It then starts or stops a WinForms timer whose tick sends the stored commands
 * through LinkModel as one ordered batch, together with the chosen post-processor and the current
 * hashtable. Each worker is taken from the hashtable when it holds the matching key; otherwise it
 * comes from a default property. On first use that property fetches the worker from the SpringIoc
 * context and then caches it in its field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Windows.Forms;
using VelriFen.ModbusBase;
using CommManager.CusCls;
using VelriFen.ControllerFrame;
using VelriFen.WorkFlow;
using VelriFen.Globals;


namespace CommManager.Controllers
{
    /// <summary>
    /// 实现读取循环基本功能的控制器基类
    /// </summary>
    public class ReadLooperBase2 : ControllerBase , IReadLooper
    {
        protected LinkModel linkModel = null;
        public virtual LinkModel LinkModel
        {

            get
            {

                // The container is consulted only while the field is null and the context holds
                // the key; after a value is found or set, the cached field is returned. If the
                // context or key is absent, the getter returns null.
                if (linkModel == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("LinkModel"))
                    linkModel = SpringIoc.Cxt["LinkModel"] as LinkModel;
                return linkModel;
            }
            set { linkModel = value; }
        }

        protected LinkModelOftenLogic linkModelOftenLogic = null;
        public virtual LinkModelOftenLogic LinkModelOftenLogic
        {

            get
            {

                if (linkModelOftenLogic == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("LinkModelOftenLogic"))
                    linkModelOftenLogic = SpringIoc.Cxt["LinkModelOftenLogic"] as LinkModelOftenLogic;
                return linkModelOftenLogic;
            }
            set { linkModelOftenLogic = value; }
        }

        protected IWorkAndRet defaultLoopTimePitcher = null;//默认计算循环间隔
        /// <summary>
        /// Default worker for the loop interval: Switch2ReadLoop calls it with the data channel
        /// index and the loop hashtable, and casts the result to int milliseconds.
        /// </summary>
        public virtual IWorkAndRet DefaultLoopTimePitcher
        {
            get
            {
                if (defaultLoopTimePitcher == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("DefaultLoopTimePitcher"))
                    defaultLoopTimePitcher = SpringIoc.Cxt["DefaultLoopTimePitcher"] as IWorkAndRet;
                return defaultLoopTimePitcher;
            }
            set { defaultLoopTimePitcher = value; }
        }
        protected IWorkAndRet defaultLoopAddrsPitcher = null;//建立默认循环地址
        /// <summary>
        /// Default worker that returns the List&lt;MemAddress&gt; to poll; it is called with the
        /// loop hashtable alone.
        /// </summary>
        public virtual IWorkAndRet DefaultLoopAddrsPitcher
        {
            get
            {
                if (defaultLoopAddrsPitcher == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("DefaultLoopAddrsPitcher"))
                    defaultLoopAddrsPitcher = SpringIoc.Cxt["DefaultLoopAddrsPitcher"] as IWorkAndRet;
                return defaultLoopAddrsPitcher;
            }
            set { defaultLoopAddrsPitcher = value; }
        }
        protected IWorkAndRet defaultLoopCmdsPitcher = null;//封装循环地址Cmds
        /// <summary>
        /// Default worker that turns the polled addresses into a List&lt;ModbusHostCmd&gt;; it is
        /// called with the addresses, LinkModel.MPTI and the loop hashtable.
        /// </summary>
        public virtual IWorkAndRet DefaultLoopCmdsPitcher
        {
            get
            {
                if (defaultLoopCmdsPitcher == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("DefaultLoopCmdsPitcher"))
                    defaultLoopCmdsPitcher = SpringIoc.Cxt["DefaultLoopCmdsPitcher"] as IWorkAndRet;
                return defaultLoopCmdsPitcher;
            }
            set { defaultLoopCmdsPitcher = value; }
        }
        protected IWork2Para defaultPostProcessor = null;//依次发Cmds
        /// <summary>
        /// Default callback for polled batches; its Work method is wrapped as the message's
        /// afterProcess delegate on every tick.
        /// </summary>
        public virtual IWork2Para DefaultPostProcessor
        {
            get
            {
                if (defaultPostProcessor == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("DefaultPostProcessor"))
                    defaultPostProcessor = SpringIoc.Cxt["DefaultPostProcessor"] as IWork2Para;
                return defaultPostProcessor;
            }
            set { defaultPostProcessor = value; }
        }

        public ReadLooperBase2()
        {
            // Switch2ReadLoop replaces this starting interval with the computed one before it
            // enables the timer.
            tRemoteMonitor.Interval = 3000;
            tRemoteMonitor.Tick += new EventHandler(tRemoteMonitor_Tick);
        }

        /// <summary>
        /// Commands resent on every tick. Switch2ReadLoop replaces the whole list, and it can set
        /// it to null when no command worker is found.
        /// </summary>
        protected List<ModbusHostCmd> tabCmds = new List<ModbusHostCmd>();

        public Timer tRemoteMonitor = new Timer();

        private void tRemoteMonitor_Tick(object sender, EventArgs e)
        {
            try
            {
                // Nothing is sent until a post-processor and a non-empty command list exist, so a
                // loop with no commands keeps ticking without traffic.
                if (postProcessor != null && tabCmds != null && tabCmds.Count > 0)
                {
                    CMsg cm = new CMsg();
                    cm.MsgType = EMsgType.ComCmdsOrdinal;
                    cm.MsgContent = tabCmds;

                    cm.PostProcessor = new afterProcess(postProcessor.Work);
                    // The loop hashtable travels with the batch, so the post-processor gets the
                    // settings that produced the commands.
                    cm.Para = curLoopDic;

                    // An exception here is caught and the timer keeps running, so the batch is
                    // simply tried again on the next tick.
                    LinkModel.ExeInstruction(cm);
                }

            }
            catch (System.Exception)
            {

            }
        }

        protected IWork2Para postProcessor = null;
        /// <summary>
        /// 切换循环时使用
        /// </summary>
        /// <param name="loopDic">注意不要引用切换认为是一样工况而引用原来的</param>
        protected Hashtable curLoopDic = null;
        /// <summary>
        /// Reads the keys LoopTimePitcher, LoopAddrsPitcher, LoopCmdsPitcher and PostProcessor from
        /// loopDic, each overriding its default property. A null loopDic stops polling, because no
        /// interval is computed and nextTime stays -1.
        /// </summary>
        public virtual void Switch2ReadLoop(Hashtable loopDic)
        {
            try
            {
                curLoopDic = loopDic;
                bool bLoop = true;

                int nextTime = -1;
                IWorkAndRet workPitcher = DefaultLoopTimePitcher;

                if (curLoopDic != null && curLoopDic.Contains("LoopTimePitcher"))
                {
                    // A value that is not an IWorkAndRet becomes null through the as-cast. In that
                    // case no interval is computed and the loop stops; the default is not used
                    // instead.
                    workPitcher = curLoopDic["LoopTimePitcher"] as IWorkAndRet;
                }

                if (curLoopDic != null && workPitcher != null)
                    nextTime = (int)workPitcher.Work(new object[] { LinkModel.DataChIndex, curLoopDic });
                List<ModbusHostCmd> dicCmds = null;
                if (nextTime > 0)
                {
                    List<MemAddress> addrsNow = null;//地址
                    workPitcher = DefaultLoopAddrsPitcher;

                    if (curLoopDic != null && curLoopDic.Contains("LoopAddrsPitcher"))
                    {
                        workPitcher = curLoopDic["LoopAddrsPitcher"] as IWorkAndRet;
                    }

                    if (curLoopDic != null && workPitcher != null)
                        addrsNow = (List<MemAddress>)workPitcher.Work(new object[] { curLoopDic });

                    // An empty address list leaves nothing to poll, so the loop is turned off; a
                    // post-processor is still picked below.
                    if (addrsNow != null && addrsNow.Count > 0)
                    {
                        workPitcher = DefaultLoopCmdsPitcher;//获取cmds
                        if (curLoopDic != null && curLoopDic.Contains("LoopCmdsPitcher"))
                        {
                            workPitcher = curLoopDic["LoopCmdsPitcher"] as IWorkAndRet;
                        }

                        if (curLoopDic != null && workPitcher != null)
                            dicCmds = (List<ModbusHostCmd>)workPitcher.Work(new object[] { addrsNow, LinkModel.MPTI, curLoopDic });
                    }
                    else
                    {
                        bLoop = false;
                    }
                    postProcessor = DefaultPostProcessor;
                    // Unlike the three worker keys, a PostProcessor entry of the wrong type is
                    // ignored and the default is kept.
                    if(curLoopDic != null && curLoopDic.Contains("PostProcessor") && (curLoopDic["PostProcessor"] is IWork2Para))
                    {
                        postProcessor = curLoopDic["PostProcessor"] as IWork2Para;
                    }
                }
                else
                    bLoop = false;

                // Instructions still pending from the previous loop are cleared whether the new
                // loop starts or stops.
                LinkModel.ClearRestInstruction();
                if (bLoop)
                {
                    tabCmds = dicCmds;
                    tRemoteMonitor.Interval = nextTime;
                    // Calling the tick handler directly sends the first batch at once instead of
                    // after one full interval.
                    tRemoteMonitor_Tick(null, null);
                }
                tRemoteMonitor.Enabled = bLoop;
            }
            catch (System.Exception)
            {

            }
           

        }
    }
}
