/*
 * Prints, after the label, the strings that the BitStrsTable list assigns to bits in the
 * configured addresses, joined with commas.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using VelriFen.Globals;
using VelriFen.LittleDB.MemDB;


namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    public class PrintBits2Strs : LabelViewSignPrint
    {

        protected override string GetStrAfterEqual(Hashtable ctrlDic, MemUnit unit)
        {
            List<MemAddress> addrs = UIElePsr.ParseAddrs(ctrlDic);
            List<string> bitStrsTable = ctrlDic["BitStrsTable"] as List<string>;
            List<string> rstStrs = UIElePsr.ParseBitInAddrs2Strs(addrs, bitStrsTable, Mems); ;
            int viewCountInRow = 3; if (ctrlDic["ViewCountInRow"] != null) int.TryParse(ctrlDic["ViewCountInRow"].ToString(), out viewCountInRow);
            // When ParseBitInAddrs2Strs yields no strings, nothing is printed after "=".
            if (rstStrs.Count > 0)
            {
                return CCommon.StrListToStr(rstStrs, ",");
            }
            return "";
        }




    }
}
