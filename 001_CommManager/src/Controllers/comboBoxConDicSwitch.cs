/*
 * Switches a combo box between modes based on the current memory values. The control dictionary's
 * "模式选择列表字典" holds strings of the form "value,key". GetModeDic returns the UICntDicRef.Dic table
 * named by the first entry whose value passes ParseVi. MemChangedControl uses that mode table to
 * replace the value and format lists before the base refresh. AddrCompute and GetAddrLenPart use
 * the mode's "模式偏移长度列表" to turn the first address value into an absolute address or a length.
 */
using System;
using System.Collections.Generic;
using VelriFen.Globals;
using VelriFen.ControllerFrame.Controllers;
using System.Collections;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Core;
using VelriFen.ControllerFrame.Controllers.ConRefObj;
using VelriFen.ControllerFrame.Controllers;
using System.Windows.Forms;

namespace CommManager.Controllers
{
public class comboBoxConDicSwitch : ComboxConAutoWrite, IAddrComputer
    {
        #region IAddrComputer 成员
        /// <summary>
        /// Returns null when no entry passes ParseVi. An entry that passes but whose key is missing
        /// from UICntDicRef.Dic does not stop the search, so later entries are still tried.
        /// </summary>
        public Hashtable GetModeDic(Hashtable ctrlDic)
        {
            List<string> ls = ctrlDic["模式选择列表字典"] as List<string>;
            foreach (string v in ls)
            {
                List<string> kv = CCommon.StrSplitToList(v, ",");
                Hashtable vht = new Hashtable();
                // A fresh table is built for each entry so that one entry's Vi never carries over
                // to the next; only Addrs and Exps are shared from the control dictionary.
                if (ctrlDic.Contains("Addrs")) vht["Addrs"] = ctrlDic["Addrs"];
                if (ctrlDic.Contains("Exps")) vht["Exps"] = ctrlDic["Exps"];
                vht["Vi"] = kv[0];//因为这里只用到了值，所以仅设虚拟输入
                if(UIElePsr.ParseVi(vht,Mems,true))
                {
                    if(UICntDicRef.Dic.Contains(kv[1]))
                        return UICntDicRef.Dic[kv[1]] as Hashtable;
                }
            }
            return null;
        }
        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            Hashtable ht = GetModeDic(ctrlDic);
            // With no matching mode ht is null and the current lists are kept.
            if (ht != null)
            {
                ctrlDic["ValueLs"] = ht["ValueLs"];
                ctrlDic["ViewFmts"] = ht["ViewFmts"];
            }
            // The base refresh runs after the swap, so it already uses the mode's ValueLs and
            // ViewFmts.
            base.MemChangedControl(ctrl, ctrlDic);
        }

        public MemAddress AddrCompute(Hashtable addrDicInfo)
        {
            // The base address is computed without the mode. The first address value and the
            // mode's offset length list are then handed to Offset2AbsoluteAddr; with no matching
            // mode the list passed is null.
            MemAddress addr =base.UIElePsr.AddrCompute(addrDicInfo, this.Mems);
            Hashtable ht = GetModeDic(addrDicInfo);
            List<ulong> offsets = base.UIElePsr.GetAddrsValue(addrDicInfo, this.Mems);
            return base.UIElePsr.Offset2AbsoluteAddr(addr,(int)offsets[0],ht == null ? null : ht["模式偏移长度列表"] as List<ulong>);
        }

        public int GetAddrLenPart(Hashtable addrDicInfo)
        {
            Hashtable ht = GetModeDic(addrDicInfo);
            List<ulong> ls = ht == null ? null : ht["模式偏移长度列表"] as List<ulong>;
            List<ulong> offsets = base.UIElePsr.GetAddrsValue(addrDicInfo, this.Mems);
            // The first address value indexes the mode length list; no values or no mode give length 0.
            if (ls != null && offsets != null && offsets.Count > 0)
                return (int)ls[(int)offsets[0]];
            else
                return 0;
        }

        #endregion
    }
}
