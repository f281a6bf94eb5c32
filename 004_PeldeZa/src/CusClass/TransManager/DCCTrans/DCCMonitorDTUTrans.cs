/*
 * Handles monitor requests from a DCC client, where each queued bag names one DTU. The DTU is kept
 * in a list held in the client's session, mapped to a sender for that client, and its status is
 * refreshed toward the client. Any exception is written to the log, and the base handler runs
 * afterwards in every case.
 */
using System;
using System.Collections.Generic;
using PeldeZa.CusClass.TransManager.DataStruct;
namespace PeldeZa.CusClass.TransManager.DCCTrans
{
    public class DCCMonitorDTUTrans : DCCBagTrans
    {
        protected override void ProcessDCCBagInQueue(DCCProtocalBag bag)
        {
            try
            {
                DCCSessionObj ses = (DCCSessionObj)bag.FromWhere.AppObj;
                List<string> dtus = (List<string>)ses.obj;
                // The client's key is the DCC interface type name plus the socket's remote
                // endpoint. The DTU keys in DelMapping are built the same way, from the DTU type
                // name plus the id.
                string dccuid = ETransitionInterfaceType.DCC_ETI.ToString() + bag.FromWhere.clientsocket.RemoteEndPoint.ToString();
                // On the first bag of a session, every DTU already in the session list is unmapped
                // from this client and the list is emptied. The flag then stops this from running
                // again.
                if (!ses.bHaveDesignateDTU)
                {
                    for (int i = 0; i < dtus.Count; i++)
                        env.trans.dccServices.dccMapManager.DelMapping(ETransitionInterfaceType.DTU_ETI.ToString() + dtus[i], dccuid);
                    dtus.Clear();
                    ses.bHaveDesignateDTU = true;
                }
                // A DTU already in the list only has its status refreshed. If GetDTUInfo returns
                // null, the id still stays in the list, but no mapping is added.
                if (!dtus.Contains(bag.DTUID))
                {
                    dtus.Add(bag.DTUID);
                    DTUInfoForDC dtuinfo = env.trans.GetDTUInfo(bag.DTUID);
                    if (dtuinfo != null)
                    {
                        env.trans.dccServices.dccMapManager.AddMapping(
                                dtuinfo.dtuDataRcver,
                                new DCCSendInteface(bag.FromWhere));
                        env.trans.dccServices.dccAnalyser.RefreshDTUStatus(dtuinfo, bag.FromWhere);
                    }
                }
                else
                {
                    DTUInfoForDC dtuinfo = env.trans.GetDTUInfo(bag.DTUID);
                    if (dtuinfo != null)
                        env.trans.dccServices.dccAnalyser.RefreshDTUStatus(dtuinfo, bag.FromWhere);
                }
            }
            catch (Exception err)
            {
                env.WriteLogWithTime("DCCMonitorDTUTrans:" + err.Message);
            }
            finally
            {
                // This runs even after a logged exception, so the bag is always passed on to the
                // base handler.
                base.ProcessDCCBagInQueue(bag);
            }
        }
    }
}
