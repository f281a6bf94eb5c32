using VelriFen.WorkFlow;
using PeldeZa.WorkFlow;
using System;

namespace PeldeZa.CusClass.TransManager.DCCTrans
{
    /// <summary>
    /// Queued handler for one DCC message, the mirror of DTUBagTrans: ProcessDCCBag wraps the bag
    /// and queues it, and ProcessEachMsg later unwraps it on the flow's own thread.
    /// </summary>
    public class DCCBagTrans : GeneralProcessFlowLocal
    {
        public virtual void ProcessDCCBag(DCCProtocalBag bag)
        {
            CMsg msg = new CMsg();
            msg.MsgContent = bag;
            ExeInstruction(msg);
        }

        protected override void ProcessEachMsg(IMsg msg)
        {
            try
            {
                DCCProtocalBag bag = (DCCProtocalBag)msg.MsgContent;
                ProcessDCCBagInQueue(bag);
                base.ProcessEachMsg(msg);
            }
            catch (System.Exception e)
            {
                env.WriteLogWithTime("DCCBagTrans:" + e.Message);
            }
        }

        /// <summary>
        /// Subclasses do their work here and call this base last, so the bag is marked finished.
        /// </summary>
        protected virtual void ProcessDCCBagInQueue(DCCProtocalBag bag)
        {
            bag.Finished = true;
        }
    }
}
