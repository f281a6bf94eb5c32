/*
 * Base for DTU bag handlers: ProcessDTUBag wraps a bag in a message for the workflow queue.
 * ProcessEachMsg unwraps it and calls ProcessDTUBagInQueue, which subclasses override; its base
 * version marks the bag Finished.
 */
using VelriFen.WorkFlow;
using PeldeZa.WorkFlow;
using System;

namespace PeldeZa.CusClass.TransManager.DTUTrans
{
    public class DTUBagTrans : GeneralProcessFlowLocal
    {
        public virtual void ProcessDTUBag(DTUProtocalBag bag)
        {
            CMsg msg = new CMsg();
            msg.MsgContent = bag;
            ExeInstruction(msg);
        }

        protected override void  ProcessEachMsg(IMsg msg)
        {
            try
            {
                DTUProtocalBag bag = (DTUProtocalBag)msg.MsgContent;
                ProcessDTUBagInQueue(bag);
                base.ProcessEachMsg(msg); 
            }
            catch(System.Exception e)
            {
                // Logged only; base.ProcessEachMsg is skipped for a message that failed.
                env.WriteLogWithTime("DTUBagTrans:"+e.Message);
            }
        }
        protected virtual void ProcessDTUBagInQueue(DTUProtocalBag bag)
        {
            bag.Finished = true;
        }
    }
}
