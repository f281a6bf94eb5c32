/*
 * Supplies the text after the equals sign for a print unit. The unit's address is read as aligned
 * values, turned into 16-bit words, and then into a string. A failed read yields an empty string.
 */
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using VelriFen.Globals;
using VelriFen.LittleDB.MemDB;
using VelriFen.DerivedNetFrmLib;


namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    public class PrintTextBox:LabelViewSignPrint
    {
        protected override string GetStrAfterEqual(Hashtable ctrlDic, MemUnit unit)
        {
            MemAddress vAddr = unit.ToMemAddr();
            ulong[] vAddrValue = Mems.GetAlignmentValues(vAddr);
            if (vAddrValue != null)
            {
                return StrHelper.UshortArr2Str(vAddrValue.ToList().ulongLs2ushortLs().ToArray());
            }
            else
                return "";
        }
    }


}
