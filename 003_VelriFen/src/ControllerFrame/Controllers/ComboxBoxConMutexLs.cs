/*
 * Stops a combo selection when the chosen value is already held by any other memory address in a
 * configured group. IsChangePossible returns false when any of the four "MutexSel..." keys is
 * missing, when the index does not parse, or when the address list cannot be resolved. Values
 * listed in "MutexSelExValueLs" may repeat freely. On a conflict it shows a formatted message,
 * sends a memory-change message and rejects the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using VelriFen.Globals;
using System.Windows.Forms;
using VelriFen.WorkFlow;
using VelriFen.LittleDB.MemDB;

namespace VelriFen.ControllerFrame.Controllers
{

    /// <summary>
    ///基于IEComboBox.cs复制而来的combo con,拥有更新Cell值的功能。
    /// 可以临近改变外部Value.
    /// 配置参考该文件:ListSkeltonColumn.cfg.csv
    /// 100806：其中Index参数原来是个数组，需要原样写到UIContainer.config中去，但由于该文件只适合简单参数化配置，所以将数组改为下标和search path，先通过下标和search path找到数组。
    /// 排他组合选择控件。所选值不能与指定的其他内存值相一致
    /// 101214：替代ComboBoxConExMutex使用。
    /// </summary>
    public class ComboxBoxConMutexLs : ComboBoxCon
    {

        protected override bool IsChangePossible(object sender, EventArgs e)
        {
            // ctrlDics[sender] is indexed directly, so the sender must already be registered with
            // this controller.
            Hashtable ctrlDic = ctrlDics[sender] as Hashtable;
            if (ctrlDic == null) return false;
            if (!ctrlDic.Contains("MutexSelNames") || !ctrlDic.Contains("MutexSelIndex") || !ctrlDic.Contains("MutexSelValueAddrs") || !ctrlDic.Contains("MutexSelConflictStr"))
                return false;

            List<string> nameLs = ctrlDic["MutexSelNames"] as List<string>;
            // MutexSelIndex is this combo's own position in the address list, so its own address
            // is skipped in the comparison.
            int idx = 0;
            if (!int.TryParse(ctrlDic["MutexSelIndex"].ToString(), out idx))
                return false;

            List<ulong> exceptValueLs = new List<ulong>();
            // The exception list defaults to empty, so with no "MutexSelExValueLs" every value is
            // checked.
            if (ctrlDic.Contains("MutexSelExValueLs") && ctrlDic["MutexSelExValueLs"] is List<ulong>)
                exceptValueLs = ctrlDic["MutexSelExValueLs"] as List<ulong>;

            List<MemAddress> addrLs = null;
            // "MutexSelValueAddrs" names an entry in the shared UICntDicRef.Dic that must be a
            // List<object>; ParseAddrs turns that list into memory addresses.
            if (UICntDicRef.Dic != null && UICntDicRef.Dic.Contains(ctrlDic["MutexSelValueAddrs"].ToString()) && UICntDicRef.Dic[ctrlDic["MutexSelValueAddrs"].ToString()] is List<object>)
                addrLs = this.UIElePsr.ParseAddrs(UICntDicRef.Dic[ctrlDic["MutexSelValueAddrs"].ToString()] as List<object>);
            else
                return false;

            if (addrLs == null || addrLs.Count <= 0)
                return false;
            
            //如果此项与其他非自身的其他项的值相同，则返回false,并提示之。
            string conflictInfo = StrRes.GetString(ctrlDic["MutexSelConflictStr"].ToString());
            // The selected item must be a KeyValuePair<object, object> with a ulong key; that key
            // is the value that would be written.
            KeyValuePair<object, object> kvp = (KeyValuePair<object, object>)(sender as ComboBox).SelectedItem;
            ulong valueDest = (ulong)kvp.Key;

            //检查是否位于排除列表，若位于，则直接返回TRUE。
            if (exceptValueLs.Contains(valueDest))
                return true;

            // Example: with addresses [A, B, C], idx 1 and a selected value of 5, the loop skips
            // B. If A holds 5, the message uses nameLs[0] and the method returns false.
            for (int j = 0; j < addrLs.Count; j++)
            {
                if (idx == j) continue;
                // The comparison uses addrValue.u64 as filled by the read, and it runs only when
                // the read returns true.
                if (Mems.GetAlignmentOrBitLenValue(addrLs[j]) && addrLs[j].addrValue.u64 == valueDest)
                {
                    // conflictInfo is formatted with {0} as the other entry's name, or "" when
                    // nameLs is shorter than the address list, and {1} as the chosen item's text.
                    if (nameLs.Count > j)
                        MessageBox.Show(string.Format(conflictInfo, nameLs[j], kvp.Value.ToString()), "提示");
                    else
                        MessageBox.Show(string.Format(conflictInfo, "", kvp.Value.ToString()), "提示");
                    // SendMemChangeMsg is called with the ctrlDic before the rejection is
                    // returned.
                    SendMemChangeMsg(ctrlDic, null, null, null);
                    return false;
                }
            }
            return true;
        }
    }
}
