/*
 * Hands the text after "=" to the LabelViewParaInStr object in the Spring context, and prints
 * nothing when the context has no such object.
 */
using System.Windows.Forms;
using System.Collections;
using VelriFen.Globals;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Controllers.ConRefObj;
using VelriFen.ControllerFrame.MemBaseEx.Controllers;

namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    public class PrintComboBox : LabelViewSignPrint
    {

        protected override string GetStrAfterEqual(Hashtable ctrlDic, MemUnit unit)
        {
            if (SpringIoc.Cxt.ContainsObject("LabelViewParaInStr"))
                return (SpringIoc.Cxt["LabelViewParaInStr"] as LabelViewParaInStr).GetTextFromCtrlDic(ctrlDic);

            return "";
        }




    }
}
