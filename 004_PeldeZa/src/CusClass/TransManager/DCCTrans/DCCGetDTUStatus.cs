/*
 * Handles a DCC request for DTU status. It looks up the requested DTU ID, records it in the
 * requesting session's list of monitored IDs, and asks the DCC analyser to push that DTU's current
 * status back to the same connection. The ID "0" selects every registered DTU and replaces the
 * list with all their IDs. An unknown ID is still recorded, so it stays in the list. Any exception
 * is logged, and the base handler runs afterwards in every case.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace PeldeZa.CusClass.TransManager.DCCTrans
{
    public class DCCGetDTUStatus : DCCBagTrans
    {
        protected override void ProcessDCCBagInQueue(DCCProtocalBag bag)
        {
            try
            {
                string deviceid = bag.DTUID;//要获取的DTUID
                DTUInfoForDC dtu = env.trans.GetDTUInfo(deviceid);
                // If the connection has no attached object, monitoring stays null, so no IDs are
                // recorded but status is still refreshed. An attached object of another type makes
                // the cast throw, and the exception is only logged.
                DCCSessionObj dccsession = (DCCSessionObj)bag.FromWhere.AppObj;
                List<string> monitoring = null;
                if (dccsession != null)
                    monitoring = dccsession.statusDTUIDs;
                if (dtu == null)
                {
                    if (deviceid == "0")//制定全部
                    {
                        if (monitoring != null)
                            monitoring.Clear();
                        List<DTUInfoForDC> alldtu = new List<DTUInfoForDC>();
                        // Entries are copied into a local list while the lock is held, so the
                        // status refreshes below run without holding DTUList.
                        lock (env.trans.DTUList)
                        {
                            System.Collections.IEnumerator temp = env.trans.DTUList.Keys.GetEnumerator();
                            while (temp.MoveNext())
                            {
                                alldtu.Add((DTUInfoForDC)env.trans.DTUList[temp.Current]);
                            }
                        }
                        foreach (DTUInfoForDC v in alldtu)
                        {
                            if (monitoring != null)
                                monitoring.Add(v.ID);
                            env.trans.dccServices.dccAnalyser.RefreshDTUStatus(v, bag.FromWhere);
                        }
                    }
                    else//要求获取的DTU不存在，记录
                    {
                        if (monitoring != null && !monitoring.Contains(bag.DTUID))
                            monitoring.Add(bag.DTUID);
                    }
                }
                else
                {                    
                    if (monitoring != null && !monitoring.Contains(dtu.ID))
                        monitoring.Add(dtu.ID);
                    env.trans.dccServices.dccAnalyser.RefreshDTUStatus(dtu, bag.FromWhere);
                }
            }
            catch (Exception e)
            {
                env.WriteLogWithTime("DCCGetDTUStatus:" + e.Message);
            }
            finally
            {
                base.ProcessDCCBagInQueue(bag);
            }
        }
    }
}
