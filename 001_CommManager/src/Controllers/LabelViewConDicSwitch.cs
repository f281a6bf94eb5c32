/*
 * Produces label text through the base LabelViewCon after putting the memory unit from the
 * configuration into CfgRefObjects. When no unit is found an empty MemUnit is used instead, and
 * any exception gives an empty text.
 */
using System;
using System.Collections.Generic;
using VelriFen.ControllerFrame.MemBaseEx.ControllersLocal;
using System.Collections;
using VelriFen.Globals;
using VelriFen.ControllerFrame;
using VelriFen.LittleDB.MemDB;

namespace CommManager.Controllers
{
    public class LabelViewConDicSwitch : LabelViewCon
    {
        protected override string GetText(Hashtable ctrlDic)
        {
            try
            {
                MemUnit mu = null;
                mu = MemAndCfgFileInteract.GetMemUnit(ctrlDic, Mems);
                if (mu == null) mu = new MemUnit();
                ctrlDic["CfgRefObjects"] = new List<object> { mu };
                return base.GetText(ctrlDic);
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
