/*
 * Handles the end of one polling round as a link in a chain. It passes both arguments to
 * LinkModelOftenLogic, first GeneralReadCnt2Mem and then GeneralReadCntBroadCast, and then
 * forwards them to NextProcessor if one is set. The logic object is resolved lazily from the
 * Spring context.
 */
using System;
using VelriFen.WorkFlow;
using VelriFen.Globals;
using VelriFen.ControllerFrame;
using Spring.Context;
using Spring.Context.Support;
using Spring.Objects.Factory;

namespace CommManager.CusCls.ZENTATIALooper
{
    public class ZENTATIALoopPostProcessor : IWork2Para
    {
        #region IWork2Para 成员
        /// <summary>
        /// 如有下一级由下一级来进行处理
        /// </summary>
        protected IWork2Para nextProcessor = null;
        public IWork2Para NextProcessor
        {
            get
            {
                return nextProcessor;
            }
            set
            {
                nextProcessor = value;
            }
        }
        protected LinkModelOftenLogic linkModelOftenLogic = null;
        public virtual LinkModelOftenLogic LinkModelOftenLogic
        {
            get
            {
                // The logic object is looked up once in SpringIoc; if the context lacks it, it
                // stays null until set.
                if (linkModelOftenLogic == null && SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("LinkModelOftenLogic"))
                    linkModelOftenLogic = SpringIoc.Cxt["LinkModelOftenLogic"] as LinkModelOftenLogic;

                return linkModelOftenLogic;
            }
            set { linkModelOftenLogic = value; }
        }
        //param0:DevCom
        public void Work(object para1, object para2)
        {
            // Every exception is swallowed here, including one from a null LinkModelOftenLogic. A
            // failure in either call therefore also skips the broadcast step or the next
            // processor.
            try
            {
                // Memory is updated before the broadcast call, so the broadcast works on the
                // freshly read content.
                LinkModelOftenLogic.GeneralReadCnt2Mem(para1   , para2);
                LinkModelOftenLogic.GeneralReadCntBroadCast(para1, para2);




                // Forwarding happens only after both calls succeed, so later processors see the
                // same two arguments after this step's work.
                if (NextProcessor != null)
                    NextProcessor.Work(para1, para2);
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
