/*
 * A DCCBagTrans whose override for queued bags defers to the base class: the finally block passes
 * every bag to base.ProcessDCCBagInQueue, whatever the try block does. DTUAddReslut has the (para,
 * retPara) callback shape and returns without doing anything.
 */
using System;
using PeldeZa.WorkFlow;
using VelriFen.WorkFlow;
using System.Net.Sockets;
using VelriFen.NetWork;
using System.Messaging;
using PeldeZa.WorkFlow.Data;
using System.Runtime.Serialization.Formatters.Binary;
using PeldeZa.CusClass;
using PeldeZa.CusClass.TransManager.DataStruct;

namespace PeldeZa.CusClass.TransManager.DCCTrans
{
    public class DCCAddDTUTrans : DCCBagTrans
    {

        protected override void ProcessDCCBagInQueue(DCCProtocalBag bag)
        {
            try
            {
            }
            catch (System.Exception)
            {
            }
            finally
            {
                base.ProcessDCCBagInQueue(bag);
            }
        }

        private void DTUAddReslut(Object para,Object retPara)
        {
            return;
        }
        
    }
}
