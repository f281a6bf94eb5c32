/*
 * Binds combo boxes to memory values. Each element's dictionary supplies the item values
 * ("ValueLs"), the display names and the addresses. MemChangedControl rebuilds the items and
 * selects the current memory value, and a user selection is written back. MemChanged messages
 * either just reselect the matching item or, when the filter or reload addresses have changed
 * since the last stored snapshot, rebuild the whole list. LanguageChanged and sort-version
 * messages rebuild every element, and every programmatic refresh sets bLoading so the
 * SelectedIndexChanged handler ignores it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.Globals;
using VelriFen.LittleDB.MemDB;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.Interface;

namespace VelriFen.ControllerFrame.Controllers
{
    public class ComboBoxCon : MemChangedCon
    {
        /// <summary>
        /// Registers the element and fills it once. The handler is attached only after the first
        /// fill, so selection changes caused by the initial binding never reach
        /// ComboBoxCon_SelectedIndexChanged.
        /// </summary>
        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
            // Assigns the "DefaultUpdateDic" object from the Spring context to "UpdateDicCon" only
            // when the element's own dictionary has no "UpdateDicCon" key.
            if (!ctrlDic.Contains("UpdateDicCon") && SpringIoc.Cxt.ContainsObject("DefaultUpdateDic"))
                ctrlDic["UpdateDicCon"] = SpringIoc.Cxt["DefaultUpdateDic"];
            base.AddUIEle(ctrl, ctrlDic);
            MemChangedControl(ctrl, ctrlDic);
            if (ctrl is ComboBox)
                (ctrl as ComboBox).Refresh();
            (ctrl as ComboBox).SelectedIndexChanged += new EventHandler(ComboBoxCon_SelectedIndexChanged);
        }
        /// <summary>
        /// Detaching with a new EventHandler works because delegates with the same target and
        /// method compare equal, so this removes the one added in AddUIEle.
        /// </summary>
        public override void RemoveUIEle(Object ctrl)
        {
            base.RemoveUIEle(ctrl);
            (ctrl as ComboBox).SelectedIndexChanged -= new EventHandler(ComboBoxCon_SelectedIndexChanged);
        }

        /// <summary>
        /// Re-reads each element's dictionary through the binder and then rebuilds its items.
        /// bLoading is reset in finally, so an element that throws cannot leave the controller
        /// ignoring user selections.
        /// </summary>
        protected override void SortVerChangeMsgBody(CMsg msg)
        {
            bLoading = true;
            try
            {
                foreach (Object ctrl in ctrlDics.Keys)
                {
                    env.UIControllerBinder.UpdateCtrlDicAtom(ctrl, false);
                    MemChangedControl(ctrl, ctrlDics[ctrl]);
                    if (ctrl is ComboBox)
                        (ctrl as ComboBox).Refresh();
                }
            }
            finally
            {
                bLoading = false;
            }
        }

        /// <summary>
        /// Each element gets three independent checks per MemChanged message. Any exception ends
        /// the pass for the remaining elements, and bLoading is cleared after the catch.
        /// </summary>
        public override void MsgHandlerBody(CMsg msg)
        {
            switch (msg.MsgType)
            {
                case EMsgType.MemChanged:
                    bLoading = true;
                    try
                    {
                        List<MemRange> memRanges = (List<MemRange>)msg.MsgContent;
                        IEnumerator itor1 = ctrlDics.GetEnumerator();
                        while (itor1.MoveNext())
                        {
                            KeyValuePair<Object, Hashtable> pair = (KeyValuePair<Object, Hashtable>)itor1.Current;

                            List<MemAddress> addrs = UIElePsr.ParseAddrs(pair.Value);
                            // Quick reselect path: only the first parsed address is tested against
                            // the changed ranges, and only combos that already hold items qualify.
                            if (addrs != null && addrs.Count > 0               
                                && UIElePsr.addrsInMemRanges(new List<MemAddress>() { addrs[0] }, memRanges)
                                && (pair.Key as ComboBox).Items.Count > 0)
                            {
                                List<ulong> memValues = UIElePsr.GetAddrsValue(pair.Value, Mems);

                                // k is the value of the currently selected item, and the box is
                                // reselected only when it differs. For example, k = 3 with memory
                                // now 5 selects the item whose value is 5, while equal values
                                // leave the box untouched.
                                short k = Globals.CCommon.GetSelDDLWithValueForObjKeyValuePair(pair.Key as ComboBox);

                                if (memValues != null && memValues.Count > 0 && k != (long)memValues[0])
                                    Globals.CCommon.SelectDDLWithValueForObjKeyValuePair(pair.Key as ComboBox, memValues[0]);
                            }

                            // Filter addresses trigger a full rebuild only when they lie in the
                            // changed ranges and UIElePsr.MemChanges reports a change against the
                            // snapshot kept under "MemOldValues". The fresh values are then stored
                            // back into the element's dictionary, so the next message compares
                            // against them.
                            if (pair.Value.Contains("ItFilterAddrs"))
                            {
                                Hashtable ifDic = new Hashtable();
                                ifDic["Addrs"] = pair.Value["ItFilterAddrs"];
                                ifDic["MemOldValues"] = pair.Value.Contains("MemOldValues") ? pair.Value["MemOldValues"] : null;
                                if (UIElePsr.addrsInMemRanges(ifDic, memRanges)
                                    && UIElePsr.MemChanges(ifDic, Mems, "MemOldValues"))
                                {
                                    MemChangedControl(pair.Key, pair.Value);
                                    pair.Value["MemOldValues"] = UIElePsr.GetAddrsValue(ifDic, Mems);
                                }
                            }

                            // Same snapshot scheme for the Chinese-named key. Its value is a
                            // single MemUnit turned into one address, and its snapshot is kept
                            // under "AddrsMemOldValues".
                            if (pair.Value.Contains("地址内容变化列表重新加载"))
                            {
                                Hashtable ifDic = new Hashtable();
                                ifDic["Addrs"] = new List<MemAddress>() { (pair.Value["地址内容变化列表重新加载"] as VelriFen.LittleDB.MemDB.MemUnit).ToMemAddr() };
                                ifDic["AddrsMemOldValues"] = pair.Value.Contains("AddrsMemOldValues") ? pair.Value["AddrsMemOldValues"] : null;
                                if (UIElePsr.addrsInMemRanges(ifDic, memRanges)
                                    && UIElePsr.MemChanges(ifDic, Mems, "AddrsMemOldValues"))
                                {
                                    MemChangedControl(pair.Key, pair.Value);
                                    pair.Value["AddrsMemOldValues"] = UIElePsr.GetAddrsValue(ifDic, Mems);
                                }
                            }
                        }
                    }
                    catch (Exception ex) { }
                    bLoading = false;
                    break;
                // Display names can depend on the current language, so every element is rebuilt
                // while bLoading is set.
                case EMsgType.LanguageChanged:
                    bLoading = true;
                    try
                    {
                        IEnumerator itor1 = ctrlDics.GetEnumerator();
                        while (itor1.MoveNext())
                        {
                            KeyValuePair<Object, Hashtable> pair = (KeyValuePair<Object, Hashtable>)itor1.Current;
                            MemChangedControl(pair.Key, pair.Value);
                        }
                    }
                    catch (Exception ex) { }
                    bLoading = false;
                    break;
            }
        }
        /// <summary>
        /// 值变了，根据值变的情况，设置控件
        /// </summary>
        protected override void MemChangedControl(Object ctrl, Hashtable ctrlDic)
        {
            // memValues gives the value to select. valueList and nameList are paired by index,
            // with valueList[j] being the item value shown as nameList[j].
            List<ulong> memValues = UIElePsr.GetAddrsValue(ctrlDic, Mems);

            List<ulong> valueList = ctrlDic["ValueLs"] as List<ulong>;
            List<string> nameList = UIElePsr.ParseViewFmts(ctrlDic, Mems);

            #region ViewFmtWithValue
            // The format key is resolved through StrRes, then filled with {0} as the value and {1}
            // as the name. For example, "{0} - {1}" with value 2 and name "Low" gives "2 - Low".
            // Only indexes present in both lists are formatted.
            if (ctrlDic.Contains("ViewFmtWithValue") && ctrlDic["ViewFmtWithValue"].ToString() != "")
            {
                string fmt = ctrlDic["ViewFmtWithValue"].ToString();

                for (int j = 0; j < nameList.Count && j < valueList.Count; j++)
                    nameList[j] = String.Format(StrRes.GetString(fmt), valueList[j], nameList[j]);
            }
            #endregion

            if (ctrlDic.Contains("ItVisibleLs")
                && ctrlDic["ItVisibleLs"] is List<string>)//List<string>是精心设计好的 xml中的元素 key="地址=值"
            {
                // hash carries the filter addresses and expressions, and later a per-item "Vi"
                // entry, for UIElePsr.ParseVi.
                Hashtable hash = new Hashtable();
                if (ctrlDic.Contains("ItFilterAddrs"))
                    hash["Addrs"] = ctrlDic["ItFilterAddrs"];
                if (ctrlDic.Contains("ItFilterExps"))
                    hash["Exps"] = ctrlDic["ItFilterExps"];

                List<ulong> values = new List<ulong>();
                List<string> nameList2 = new List<string>();
                List<string> itVisibleLs = ctrlDic["ItVisibleLs"] as List<string>;

                Dictionary<ulong, string> map = new Dictionary<ulong, string>();
                // Each entry is split at its first '=' into a numeric value and an expression, so
                // "3=a=1" maps 3 to "a=1". Entries without '=' or with a non-numeric value are
                // skipped, and a repeated value makes Dictionary.Add throw.
                foreach (string str in itVisibleLs)
                {
                    if (!str.Contains("="))
                        continue;
                    ulong value = 0;
                    if (!UInt64.TryParse(str.Substring(0, str.IndexOf("=")), out value))
                    {
                        continue;
                    }
                    map.Add(value, str.Substring(str.IndexOf("=") + 1));
                }

                // An item with a map entry is kept only when ParseVi on that entry returns true;
                // an item without one is always kept. The loop stops at the first unmapped value
                // that has no name. Example: values [0,1,2] with names [A,B,C], where the entry
                // for 1 evaluates false, gives values [0,2] and names [A,C].
                for (int j = 0; j < valueList.Count; j++)
                {
                    if (map.ContainsKey(valueList[j]))
                    {
                        hash["Vi"] = map[valueList[j]];
                        if (UIElePsr.ParseVi(hash, Mems, true) && j < nameList.Count)
                        {
                            values.Add(valueList[j]);
                            nameList2.Add(nameList[j]);
                        }
                    }
                    else if (j < nameList.Count)
                    {
                        values.Add(valueList[j]);
                        nameList2.Add(nameList[j]);
                    }
                    else
                        break;
                }

                valueList = values;
                nameList = nameList2;
            }
            // Binding happens only when both lists are non-empty and equal in length; otherwise
            // the items stay as they were. With no memory value, the first item value becomes the
            // selection.
            if (valueList.Count > 0 && nameList.Count > 0
                && valueList.Count == nameList.Count)
            {
                ulong curValue = valueList[0];
                if (memValues.Count > 0)
                    curValue = memValues[0];
                CCommon.BindDDLWithObjArr((ComboBox)ctrl, valueList.ToArray(), nameList.ToArray(), curValue);
            }
        }
        /// <summary>
        /// Override point to veto a user selection before anything is saved; the base allows every
        /// change.
        /// </summary>
        protected virtual bool IsChangePossible(Object sender, EventArgs e)
        {
            return true;
        }
        /// <summary>
        /// Ignores programmatic changes via bLoading, then saves the selection. When "TriggerIndex"
        /// is configured, it also runs MemRelateResponse on the element's dictionary.
        /// </summary>
        protected virtual void ComboBoxCon_SelectedIndexChanged(Object sender, EventArgs e)
        {
            if (bLoading) return;
            if (!IsChangePossible(sender, e))
                return;
            SaveCombox(sender as ComboBox);

            if (ctrlDics[sender].Contains("TriggerIndex"))
                MemRelateResponse(ctrlDics[sender]);
        }

    }
}
