/*
 * Shows a selection label chosen the same way as in the plain selection view. Here, though, at
 * least two addresses must be configured. When the matched ValueLs entry is 0, the text is read
 * from the words at the second address instead. It falls back to localized text when the result is
 * empty. In every other case, the result is "---".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using VelriFen.ControllerFrame.Controllers;
using System.Collections;
using VelriFen.LittleDB.MemDB;
using VelriFen.Globals;
using VelriFen.ControllerFrame.Controllers.ConRefObj;
using VelriFen.DerivedNetFrmLib;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
//    参数选择表示
//地址1为参数选择地址（必填），地址2为具体的定时确定时间的的站名地址（但0时要显示“自定义输入-未命名”）
//显示格式与“参数选择表示”相同
    public class LabelViewParaInStrExCus : VelriFen.ControllerFrame.Controllers.ConRefObj.LabelViewCon
    {
        protected override string GetText(Hashtable ctrlDic)
        {
            string vRet = "---";
            List<MemAddress> vAddrs = UIElePsr.ParseAddrs(ctrlDic);
            
            List<string> vFmts = UIElePsr.ParseViewFmts(ctrlDic, Mems);
            List<ulong> vVals = ctrlDic["ValueLs"] as List<ulong>;
            // With fewer than two addresses, the result is "---" even when the first address would
            // match.
            if (vAddrs.Count>1)
            {
                if (Mems.GetAlignmentOrBitLenValue(vAddrs[0])&&vVals.Count > 0 && vFmts !=null && vFmts.Count>0)
                {
                    // The index comes from the value just read into addrValue, and only when that
                    // read succeeded.
                    int idx = vVals.IndexOf(vAddrs[0].addrValue.u64);
                    if (idx >= 0 && idx < vFmts.Count)
                    {
                        vRet = vFmts[idx];
                        // Value 0 selects the custom entry, whose text is read from Len words at
                        // the second address.
                        if (vVals[idx] == 0)
                        {
                            ushort[] readBackVals = Mems.GetUshortValues(vAddrs[1].MemName, vAddrs[1].Addr,vAddrs[1].Len);
                            if (readBackVals != null && readBackVals.Length > 0)
                                vRet = StrHelper.UshortArr2Str(readBackVals);
                            // This fallback applies whenever the result is empty, whether the
                            // empty text came from the words read back or from the format entry
                            // itself.
                            if (vRet == "")
                                vRet = StrRes.GetString("自定义输入-未命名");
                        }
                    }
                }
            }
            return vRet;
        }
    }
}
