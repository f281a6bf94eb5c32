/*
 * Shows the ViewFmts entry at the position where the first address value appears in ValueLs, and
 * "---" when there is no match. Example: with ValueLs [0, 5, 9], a value of 5 gives index 1 and
 * the second format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VelriFen.ControllerFrame.Controllers;
using System.Collections;
using VelriFen.LittleDB.MemDB;
using VelriFen.Globals;
using VelriFen.ControllerFrame.Controllers.ConRefObj;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class LabelViewParaInStr : VelriFen.ControllerFrame.Controllers.ConRefObj.LabelViewCon
    {
        protected override string GetText(Hashtable ctrlDic)
        {
            string vRet = "---";
            List<ulong> vAddrs = UIElePsr.GetAddrsValue(ctrlDic, Mems);
            List<string> vFmts = UIElePsr.ParseViewFmts(ctrlDic, Mems);
            List<ulong> vVals = ctrlDic["ValueLs"] as List<ulong>;
            if (vAddrs.Count > 0 && vVals.Count >0 && vFmts.Count>0)
            {
                int idx = vVals.IndexOf(vAddrs[0]);
                // ValueLs can be longer than the formats list, so the index is checked against
                // vFmts as well.
                if (idx >= 0 && idx < vFmts.Count)
                {
                    vRet = vFmts[idx];
                }
            }
            return vRet;
        }
    }
}
