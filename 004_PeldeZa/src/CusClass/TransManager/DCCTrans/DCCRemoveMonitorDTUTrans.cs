/*
 * Handles two DCC requests against the session's list of monitored DTU IDs, which login stores in
 * the session object. Message type 0x20 carries a comma-separated list of IDs to stop monitoring.
 * Each ID that was in the list is removed, and if that DTU is known, its data mapping to this DCC
 * connection is deleted. Any other message type returns the current list as a comma-joined reply
 * of type 0x22.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VelriFen;
using Globals = VelriFen.Globals;
using PeldeZa.CusClass.TransManager.DataStruct;

namespace PeldeZa.CusClass.TransManager.DCCTrans
{
    public class DCCRemoveMonitorDTUTrans:DCCBagTrans
    {
        protected override void ProcessDCCBagInQueue(DCCProtocalBag bag)
        {
            try
            {
                DCCSessionObj session = (DCCSessionObj)bag.FromWhere.AppObj;
                // When the session object is not a list, such as the string stored by a
                // virtual-COM login, this cast throws and the exception is only logged.
                List<string> monitorings = (List<string>)session.obj;

                if (bag.MsgType == 0x20)//去除某几个DTU编号的监控
                {
                    List<string> dtuids = null;
                    string ids = Globals.StrHelper.Arr2Str(bag.Cnt);
                    if (ids != null && ids != "")
                    {
                        dtuids = Globals.CCommon.StrSplitToList(ids, ",");
                    } 
                    if (dtuids != null)
                    {
                        foreach (string dtuid in dtuids)
                        {
                            // IDs not in the list are skipped, so duplicate or unknown IDs cause
                            // no mapping deletion.
                            if (monitorings.Contains(dtuid))
                            {
                                monitorings.Remove(dtuid);
                                DTUInfoForDC dtu = env.trans.GetDTUInfo(dtuid);
                                
                                if (dtu != null)
                                {
                                    env.trans.dccServices.dccMapManager.DelMapping((ITransition)dtu.dtuDataRcver, (ITransition)new DCCSendInteface(bag.FromWhere));
                                }
                            }
                        }
                    }
                }
                else
                {
                    byte[] buff = new byte[0];
                    if (monitorings != null && monitorings.Count > 0)
                    {
                        // For example, a list holding A and B becomes the text A,B. An empty or
                        // null list leaves a zero-length reply.
                        buff = Globals.StrHelper.Str2Arr(Globals.CCommon.StrListToStr(monitorings, ",", null, false));
                    }
                    DCCProtocalBag retBag = new DCCProtocalBag();
                    retBag.MsgType = 0x22;
                    retBag.Cnt = (buff == null ? new byte[0] : buff);
                    retBag.CntLen = retBag.Cnt.Length;
                    retBag.SendTo = bag.FromWhere;
                    env.trans.dccServices.dccAnalyser.SendToDCC(retBag);
                }
            }
            catch (Exception e)
            {
                env.WriteLogWithTime("DCCMonitorDTUTrans:" + e.Message);
            }
            finally
            {
                base.ProcessDCCBagInQueue(bag);
            }
        }
    }
}
