/*
 * Prints, after the label, the text that ParseIfFmt builds from the control dictionary and current
 * memory.
 */
using System.Windows.Forms;
using System.Collections;
using VelriFen.Globals;
using VelriFen.LittleDB.MemDB;


namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    public class PrintIfFmt : LabelViewSignPrint
    {
        protected override string GetStrAfterEqual(Hashtable ctrlDic, MemUnit unit)
        {
            return UIElePsr.ParseIfFmt(ctrlDic, Mems);
        }

    }
}
