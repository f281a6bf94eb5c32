/*
 * Lists alarm texts for the set bits of a block of memory words. GetAlarmViewStrs walks each
 * inclusive bit range in ValueRanges. Bit index i maps to word Addr + i / 16 and bit i % 16. For
 * every set bit, it adds the localized string at the same index of the reference list.
 * MemChangedControl binds the non-empty results into a ListBox, and AddUIEle runs it once at
 * registration. GetAlrsFromCtrlDic returns the same list through IGetAlarmLst.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelriFen.ControllerFrame.Controllers;
using System.Collections;
using VelriFen.LittleDB.MemDB;
using System.Windows.Forms;
using VelriFen.Globals;
using VelriFen.ControllerFrame.MemBaseEx.Interface;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    /// <summary>
    ///  历史事件控件，控件用当前址及ValueRanges中各位的值，从历史记录警告显示列表引用中读出值为1的位对应的信息显示到列表中。
    /// Controls Address ValueRange--历史记录警告显示列表引用
    /// UCs.HisEventRdListView
    /// </summary>
    public class HisEventRdListView : MemChangedCon, IGetAlarmLst
    {
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            MemChangedControl(ctrl, ctrlDic);
        }
        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            if (!(ctrl is ListBox))
                return;
            ListBox vList = ctrl as ListBox;
            List<string> vStrs = GetAlarmViewStrs(ctrlDic);
            List<KeyValuePairItem<string, string>> vSource = new List<KeyValuePairItem<string, string>>();
            foreach (string var in vStrs)
            {
                // Null and empty texts are skipped, so reference entries with no text never appear
                // as rows.
                if (var == null)
                    continue;
                if (var == "")
                    continue;
                vSource.Add(new KeyValuePairItem<string, string>(var, var));
            }
            // The current SelectedItem is passed in together with the rebuilt item list.
            vList.BindListBoxWithObjArr(vSource, vList.SelectedItem);

        }

        public List<string> GetAlarmViewStrs(Hashtable ctrlDic)
        {
            List<string> vAlrLst = new List<string>();
            List<MemAddress> vAddrs = UIElePsr.ParseAddrs(ctrlDic);
            // It returns an empty list when there are no addresses or no reference list.
            if (vAddrs == null || !(vAddrs.Count > 0))
                return vAlrLst;
            List<string> vViewList = ctrlDic["历史记录警告显示列表引用"] as List<string>;
            if (vViewList == null || vViewList.Count <= 0)
                return vAlrLst;
            // vAddr is moved word by word and bit by bit inside the loop. vAddrs[0].Addr stays the
            // base for every index.
            MemAddress vAddr = vAddrs[0].MakeACopy();
            Dictionary<double, double> vValRanges = ctrlDic["ValueRanges"] as Dictionary<double, double>;
            System.Collections.IDictionaryEnumerator vRangeEnumerator = vValRanges.GetEnumerator();
            while (vRangeEnumerator.MoveNext())
            {
                KeyValuePair<double, double> vKeyValue = (KeyValuePair<double, double>)vRangeEnumerator.Current;
                // Key and Value are inclusive start and end bit indices, truncated to int.
                // Example: the range 18..20 reads word Addr+1 at bits 2, 3 and 4.
                for (int i = (int)vKeyValue.Key; i <= (int)vKeyValue.Value; i++)
                {
                    vAddr.Addr = vAddrs[0].Addr + i / 16;
                    vAddr.BitAddr = i % 16;
                    // A bit counts only when the read succeeds and the bit is 1.
                    if (Mems.GetBitValue(vAddr) && vAddr.addrValue.b)
                    {
                        // Set bits whose index lies outside the reference list produce no text.
                        if (i >= 0 && i < vViewList.Count)
                            vAlrLst.Add(StrRes.GetString(vViewList[i]));
                    }
                }
            }
            return vAlrLst;
        }

        public List<string> GetAlrsFromCtrlDic(Hashtable ctrlDic)
        {
            return GetAlarmViewStrs(ctrlDic);
        }
    }

}
