/*
 * Prints the localized "使能" when the first configured address value is non-zero, and "不使能"
 * otherwise, including when no value could be read.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using VelriFen.Globals;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Controllers.ConRefObj;

namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    public class PrintCheckBox : LabelViewSignPrint
    {

        protected override string GetStrAfterEqual(Hashtable ctrlDic, MemUnit unit)
        {
            string rst = "不使能";
            List<ulong> values = UIElePsr.GetAddrsValue(ctrlDic, Mems);
            if (values != null && values.Count > 0 && values[0] != 0)
            {
                rst = "使能";
            }
            return StrRes.GetString(rst);
        }

    }
}
