/*
 * Applies a DTU IO status report to the stored info of the DTU that sent it, then refreshes both
 * analysers. The finally block marks the bag Finished in every case.
 */
using PeldeZa.CusClass;
using System;
using System.Collections.Generic;
using System.Linq;
namespace PeldeZa.CusClass.TransManager.DTUTrans
{
    public class DTUIOStatusTrans : DTUBagTrans
    {
        protected override void ProcessDTUBagInQueue(DTUProtocalBag bag)
        {
            try
            {
                DTUInfoForDC dtuInfo = env.trans.GetDTUInfo(bag.FromWhere.AppObj);
                // A bag from an unknown DTU is ignored, but finally still marks it Finished.
                if (dtuInfo == null) return;
                
                    string str=VelriFen.Globals.StrHelper.AscArr2Str(bag.Cnt);
                    System.Collections.Generic.List<string> strSplit=VelriFen.Globals.CCommon.StrSplitToList(str,",",System.StringSplitOptions.RemoveEmptyEntries);
                    // Content is ASCII text split on commas, with empty entries removed; fewer
                    // than three fields skips the update. For CH2,ON,3.5 the status becomes ON and
                    // IO2Value becomes 3.5; a value that fails to parse sets the field to 0.
                    if(strSplit.Count<3)return;
                    switch (strSplit[0])
                    {
                        case "CH0":
                            dtuInfo.IO0PortStatus = strSplit[1];
                            double.TryParse(strSplit[2],out dtuInfo.IO0Value);
                            break;
                        case "CH1":
                            dtuInfo.IO1PortStatus = strSplit[1];
                            double.TryParse(strSplit[2],out dtuInfo.IO1Value);
                            break;
                        case "CH2":
                            dtuInfo.IO2PortStatus = strSplit[1];
                            double.TryParse(strSplit[2],out dtuInfo.IO2Value);
                            break;
                        case "CH3":
                            dtuInfo.IO3PortStatus = strSplit[1];
                            double.TryParse(strSplit[2], out dtuInfo.IO3Value);
                            break;

                        default:
                            break;
                    }
                // Runs for any channel name with three fields, including unknown names that
                // changed nothing.
                env.trans.dccServices.dccAnalyser.RefreshDTUStatus(dtuInfo,null );
                env.trans.conAnalyser.RefreshDTUStatus(dtuInfo );

            }
            catch (System.Exception e)
            {
                env.WriteLogWithTime("DTUGPSTrans:" + e.Message);
            }
            finally
            {
                base.ProcessDTUBagInQueue(bag);
            }
        }

    }
}
