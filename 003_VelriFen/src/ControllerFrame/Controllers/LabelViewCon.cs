/*
 * Supplies label text to the ConRefObj LabelViewCon base by evaluating the element's dictionary
 * with UIElePsr.ParseIfFmt against Mems.
 */
using System.Windows.Forms;
using System.Collections;
using VelriFen.WorkFlow;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Interface;
using AppCommonClassLibrary;

namespace VelriFen.ControllerFrame.Controllers
{
    public class LabelViewCon : VelriFen.ControllerFrame.Controllers.ConRefObj.LabelViewCon
    {
        protected override string GetText(Hashtable ctrlDic)
        {
            return UIElePsr.ParseIfFmt(ctrlDic, Mems);
        }
    }
}
