/*
 * Prints a percentage and the value it stands for, using two MemUnits from CfgRefObjects. Entry 0
 * is the percentage and entry 1 is the base value. The unit passed in by GetText is replaced by
 * entry 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using VelriFen.Globals;
using VelriFen.LittleDB.MemDB;


namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    public class PrintPercentAndValue : LabelViewSignPrint
    {

        protected override string GetStrAfterEqual(Hashtable ctrlDic, MemUnit unit)
        {
            List<object> cfgDes = ctrlDic["CfgRefObjects"] as List<Object>;

            // Fewer than two entries, or a missing list, print nothing after "=".
            if (cfgDes == null || cfgDes.Count < 2) return "";
            MemUnit u1 = cfgDes[0] as MemUnit;

            unit = cfgDes[1] as MemUnit;
            // A zero scaling factor is treated as 1. The change is made on the MemUnit objects in
            // the control dictionary's list, so it stays there.
            if (unit.ScalingFactor == 0) unit.ScalingFactor = 1;
            if (u1.ScalingFactor == 0) u1.ScalingFactor = 1;


            MemAddress addrBy = unit.ToMemAddr();
            MemAddress addrRered = u1.ToMemAddr();

            if (Mems.GetAlignmentOrBitLenValue(addrBy) && Mems.GetAlignmentOrBitLenValue(addrRered))
            {
                // Example: base raw 2000 with scaling 0.1 gives 200, and percent raw 150 with
                // scaling 0.1 gives 15. The result is 15/100*200 = 30. Each number is formatted by
                // its own scaling and followed by its localized unit.
                double value = addrBy.addrValue.u64 * unit.ScalingFactor;
                double percent = addrRered.addrValue.u64 * u1.ScalingFactor;
                decimal rst = (decimal)(percent / 100 * value);
                return CCommon.GetFmtStrFromScaling(percent, u1.ScalingFactor) + StrRes.GetString(u1.Unit) + " " + CCommon.GetFmtStrFromScaling((double)rst, unit.ScalingFactor) + StrRes.GetString(unit.Unit);
            }

            return "";
        }



    }
}
