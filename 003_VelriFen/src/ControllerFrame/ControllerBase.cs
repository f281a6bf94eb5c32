/*
 * Keeps a map from each registered UI control to its parsed data dictionary, and uses it to move
 * values between controls and device memory. AddUIEle registers a control and runs the one-time
 * Initial hook first. The Load methods evaluate a dictionary's expressions against Mems and fill
 * the control. The Save methods parse the dictionary's addresses, write the control's value into
 * memory, and broadcast a MemChanged message so dependent controllers can reload. Messages go
 * through the controller's own broadcaster, an explicitly passed one, or straight into another
 * controller's MsgHandlerBody. Controls can also persist their values to the app config through a
 * key in their Tag.
 */
using VelriFen.WorkFlow;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Spring.Objects.Factory;
using VelriFen.ControllerFrame.UIValidate;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.Globals;
using VelriFen.UCs;

namespace VelriFen.ControllerFrame
{
    public class ControllerBase
    {
        /// <summary>
        /// Later lookups such as SaveCombox and SaveUlong2Addr0 index this map directly, so a
        /// control must be added through AddUIEle before it is saved, or a KeyNotFoundException is
        /// thrown.
        /// </summary>
        protected Dictionary<object, Hashtable> ctrlDics = new Dictionary<object, Hashtable>(); //Mapping Dictionary Item <Control, Hashtable data segement>, one controller can have more than one ctrlDics
        public bool bInitialed = false;  //The ctrlDics need to be initialed in some controllers after UI controller initialed
        protected IMsgBroadCastor msgToOtherController = null;
        protected string id = "";
        protected UICntEleParser uiElePsr = new UICntEleParser();

        protected MemsManager mems = null;
        protected KVMemsManager kvMems = null;

        protected bool bLoading = false; //Wether being loading

        /// <summary>
        /// Many properties below simply forward to this environment: string resources, app config,
        /// log, validation manager and the general reference controller.
        /// </summary>
        public CWorkEnvironment env = new CWorkEnvironment();

        //Do something when received broadcast message from other controllers
        //Not for inner propose function, don't override it
        public virtual void MsgHandlerBody(CMsg msg)
        {
            //Write by yourself
        }

        public virtual void Initial()
        {
            //Write by yourself if need
        }

        //Add control and its parsed dictionary
        public virtual void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            //Initial it firstly
            if (!bInitialed)
            {
                // The flag is set before Initial runs, so an AddUIEle call made from inside
                // Initial does not call Initial a second time.
                bInitialed = true;
                Initial();
            }

            //Bind parts of things for cosole_ui
            if (ctrlDics.ContainsKey(ctrl)) ctrlDics[ctrl] = ctrlDic;
            else ctrlDics.Add(ctrl, ctrlDic);

            //Common controllers needn't be processed below
            if (ctrlDic.Contains("UpdateDicCon") && ctrlDic["UpdateDicCon"] is Controllers.UpdateDicConBase &&
                !(this is Controllers.UpdateDicConBase))
            {
                // A control is also registered with the binder only when its dictionary names an
                // UpdateDicConBase controller and this controller is not one itself.
                env.UIControllerBinder.AddCtrlDic2Con(ctrl, ctrlDic);
            }
        }

        public virtual void InvokeAfterProcessOnMainForm(afterProcess processor, object para, object retPara)
        {
            // Control.Invoke runs the delegate on the main form's UI thread and blocks the caller
            // until it returns.
            env.MFrm.Invoke(processor, para, retPara);
        }

        public virtual void InvokeWaitCallBackOnMainForm(WaitCallback callback, object para)
        {
            env.MFrm.Invoke(callback, para);
        }

        public virtual void RemoveControl(Control ctrl)
        {
            RemoveUIEle(ctrl);
        }

        //Remove control from ctrlDics
        public virtual void RemoveUIEle(object ctrl)
        {
            if (ctrlDics.ContainsKey(ctrl)) ctrlDics.Remove(ctrl);
        }

        public IMsgBroadCastor MsgToOtherController
        {
            get { return msgToOtherController; }
            set { msgToOtherController = value; }
        }

        //Broadcast the message to another dependant controllers
        protected void BroadMsgToOtherControllers(CMsg msg)
        {
            // With no broadcaster set, the message is dropped silently.
            if (msgToOtherController != null) msgToOtherController.BroadcastMsg(msg);
        }

        public virtual CusStrResourceCulture StrRes
        {
            get { return env.StrRes; }
            set { env.StrRes = value; }
        }

        public String ID
        {
            get { return id; }
            set { id = value; }
        }

        public UICntEleParser UIElePsr
        {
            get { return uiElePsr; }
            set { uiElePsr = value; }
        }

        public virtual MemsManager Mems
        {
            get
            {
                // Each read fetches "MemMan" again from the Spring context whenever the context
                // exists and defines it. In that case a value assigned through the setter is
                // overwritten, and if the object is not a MemsManager, the `as` cast stores null.
                if (SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("MemMan"))
                    mems = SpringIoc.Cxt.GetObject("MemMan") as MemsManager;
                return mems;
            }
            set
            {
                mems = value;
            }
        }

        public virtual KVMemsManager KVMems
        {
            get
            {
                // Follows the same rule as Mems: the "KVMems" object from the context replaces any
                // value set through the setter.
                if (SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("KVMems"))
                    kvMems = SpringIoc.Cxt.GetObject("KVMems") as KVMemsManager;
                return kvMems;
            }
            set { kvMems = value; }
        }

        public VelriFen.Globals.SimpleCfgFile AppCfg
        {
            get { return env.AppCfg; }
        }

        public VelriFen.Globals.LogFileWraper Log
        {
            get { return env.LogWraper; }
        }

        public ValidateProcessMan UIValidateMan
        {
            get { return env.UIValidateMan; }
        }

        public virtual ControllerBase GeneralRefCon
        {
            get { return env.GeneralRefCon; }
            set { env.GeneralRefCon = value; }
        }

        //Write memory changing message to keep up the dependent controlllers sync
        //ranges: the memory ranges for being read by UIElePsr.ConsMmRangeFromCtrlDic
        //keepCtrl: that the object be excluded in reloading processsing
        //para3: the ancillary parameters
        //msgInPipe: the message broadcastor
        public void SendMemChangeMsg(List<MemRange> ranges, List<object> keepCtrls = null, object para3 = null,
            IMsgBroadCastor msgInPipe = null)
        {
            // MsgContent carries the ranges, Para the controls to exclude from reloading, and
            // Para3 the extra argument. An explicit msgInPipe takes precedence over this
            // controller's own broadcaster.
            var msg = new CMsg();
            msg.MsgType = EMsgType.MemChanged;
            msg.MsgContent = ranges;
            msg.Para = keepCtrls;
            msg.Para3 = para3;
            if (msgInPipe != null) msgInPipe.BroadcastMsg(msg);
            else BroadMsgToOtherControllers(msg);
        }

        public void SendKVMemChangeMsg(Dictionary<string, List<string>> ranges, List<object> keepCtrls = null, object para3 = null,
            IMsgBroadCastor msgInPipe = null)
        {
            var msg = new CMsg();
            msg.MsgType = EMsgType.KVMemChanged;
            msg.MsgContent = ranges;
            msg.Para = keepCtrls;
            msg.Para3 = para3;
            if (msgInPipe != null) msgInPipe.BroadcastMsg(msg);
            else BroadMsgToOtherControllers(msg);
        }

        public void SendKVMemChangeMsg(string modelId, List<string> items, List<object> keepCtrls = null,
            object para3 = null, IMsgBroadCastor msgInPipe = null)
        {
            // Wraps one model and its item list in a single-entry dictionary so that the
            // dictionary overload does the sending.
            Dictionary<string, List<string>> d=new Dictionary<string, List<string>>() ;
            d.Add(modelId,items);
            SendKVMemChangeMsg(d, keepCtrls, para3, msgInPipe);
        }





        //With UI control ranges
        public void SendKVMemChangeMsgSync2Controller(Dictionary<string, List<string>> ranges, ControllerBase c, List<object> keepCtrls = null, object para3 = null)
        {
            // No broadcaster is involved here: the target's handler runs synchronously on the
            // calling thread, and a null target makes the call a no-op.
            var msg = new CMsg();
            msg.MsgType = EMsgType.KVMemChanged;
            msg.MsgContent = ranges;
            msg.Para = keepCtrls;
            msg.Para3 = para3;
            if (c != null) c.MsgHandlerBody(msg);
        }

        public void SendMemChangeMsgSync2Controller(List<MemRange> ranges, ControllerBase c, List<object> keepCtrls = null, object para3 = null)
        {
            var msg = new CMsg();
            msg.MsgType = EMsgType.MemChanged;
            msg.MsgContent = ranges;
            msg.Para = keepCtrls;
            msg.Para3 = para3;
            if (c != null) c.MsgHandlerBody(msg);
        }

        //With MemAddress
        public void SendMemChangeMsg(MemAddress addr, object keepCtrl = null, object para3 = null, IMsgBroadCastor msgInPipe = null)
        {
            // The address is turned into memory ranges by the parser. keepCtrl is wrapped in a
            // list even when it is null, so Para becomes a one-element list rather than null.
            var ranges = UIElePsr.ConsMmRangeFromMemAddr(new List<MemAddress>() { addr });
            SendMemChangeMsg(ranges, new List<object>() { keepCtrl }, para3, msgInPipe);
        }

        //Child class must override it in default
        //Only for dependent controllers which need keep sync, and not for inner objects in this controller
        protected virtual void SendMemChangeMsg(Hashtable ctrlDic, List<object> keepCtrls = null, object para3 = null,
            IMsgBroadCastor msgInPipe = null)
        {
            // The ranges come from every address the parser finds in the control's dictionary.
            var ranges = UIElePsr.ConsMmRangeFromCtrlDic(ctrlDic);
            SendMemChangeMsg(ranges, keepCtrls, para3, msgInPipe);
        }

        //Child class must override it in default, 1
        //Only for dependent controllers which need keep sync, and not for inner objects in this controller
        //Most typical case
        protected virtual void SendMemChangeMsg(Hashtable ctrlDic, object keepCtrl, object para3 = null,
            IMsgBroadCastor msgInPipe = null)
        {
            SendMemChangeMsg(ctrlDic, new List<object>() { keepCtrl }, para3, msgInPipe);
        }


        protected virtual void SendMemChangeMsgDependFlag(Hashtable ctrlDic, List<object> keepCtrls = null,
            object para3 = null, IMsgBroadCastor msgInPipe = null)
        {
            // Only the exact string "1" under "BroadMsg" sends anything. A missing key, or a
            // non-string value such as an integer 1, fails the `as string` cast and nothing is
            // broadcast.
            string broadCast = ctrlDic["BroadMsg"] as string;
            if (broadCast != null && broadCast == "1")
            {
                var ranges = UIElePsr.ConsMmRangeFromCtrlDic(ctrlDic);
                SendMemChangeMsg(ranges, keepCtrls, para3, msgInPipe);
            }
        }



        protected virtual void SendMemChangeMsgDependFlag(Hashtable ctrlDic, object keepCtrl, object para3 = null,
            IMsgBroadCastor msgInPipe = null)
        {
            SendMemChangeMsgDependFlag(ctrlDic, new List<object>() { keepCtrl }, para3, msgInPipe);
        }

        //Child class must override it in default
        protected virtual void SaveCombox(object cmb)
        {
            ComboBox c = (ComboBox)cmb;
            // The selected item must be a KeyValuePair<object, object> whose key unboxes to ulong,
            // or the casts throw InvalidCastException.
            KeyValuePair<object, object> kvp = (KeyValuePair<object, object>)c.SelectedItem;

            List<MemAddress> t0MemAdds = UIElePsr.ParseAddrs(ctrlDics[cmb]);
            if (t0MemAdds.Count > 0)
            {
                // Only the first parsed address is written, even when the dictionary lists
                // several. The combo box is then passed as the control to exclude from the reload
                // that follows.
                Mems.SetAlignmentOrBitLenValue(t0MemAdds[0], (ulong)kvp.Key);
                SendMemChangeMsgDependFlag(ctrlDics[cmb], new List<object>() { cmb });
            }
        }

        protected virtual void SaveCusBtn(CusButton btn)
        {
            SaveCusBtn((object)btn);
        }

        protected virtual void SaveCusBtn(object btn)
        {
            if (ctrlDics.ContainsKey(btn))
            {
                List<MemAddress> t0MemAdds = UIElePsr.ParseAddrs(ctrlDics[btn]);
                if (t0MemAdds.Count > 0)
                {
                    // The button's ushort xAxis values are widened to ulong and written as
                    // consecutive aligned values, starting at the first parsed address.
                    Mems.SetAlignmentValues(t0MemAdds[0], ((CusButton)btn).xAxis.ToList().ushortLs2ulongLs().ToArray());
                    // No exclude list is passed here, so the button itself is not kept out of the
                    // reload that follows.
                    SendMemChangeMsgDependFlag(ctrlDics[(Control)btn]);
                }
            }
        }

        public virtual void LoadScrollBarEx(Control ctrl, Hashtable ctrlDic)
        {
            // The dictionary's expressions are evaluated against current memory, and CCommon
            // applies the results to the scroll bar.
            var pars = UIElePsr.GetExpsValue(ctrlDic, Mems);
            CCommon.LoadScrollBarEx(ctrl, pars);
        }

        public virtual void LoadScrollBarEx(object ctrl, Hashtable ctrlDic)
        {
            LoadScrollBarEx(ctrl as Control, ctrlDic);
        }

        public virtual void LoadTrackBar(object ctrl, Hashtable ctrlDic)
        {
            // Controls that are not TrackBars are ignored silently.
            if (!(ctrl is TrackBar)) return;
            var pars = UIElePsr.GetExpsValue(ctrlDic, Mems);
            CCommon.LoadTrackBar(ctrl as Control, pars);
        }

        public virtual void LoadNumericUpdown(Control ctrl, Hashtable ctrlDic)
        {
            var pars = UIElePsr.GetExpsValue(ctrlDic, Mems);
            // One value sets only Value, and only if it lies within the current range. Three or
            // more values are read as value, maximum, minimum: the range is reset first, and a
            // value outside it falls back to Minimum. Exactly two values change nothing. Example:
            // {5, 10, 0} gives range 0..10 and value 5, while {20, 10, 0} gives value 0.
            if (pars.Count > 0)
            {
                if (pars.Count == 1)
                {
                    decimal val = (decimal)pars[0];
                    NumericUpDown nud = (NumericUpDown)ctrl;
                    if (val >= nud.Minimum && val <= nud.Maximum) nud.Value = val;
                }
                else if (pars.Count >= 3)
                {
                    decimal val = (decimal)pars[0];
                    decimal maxVal = (decimal)pars[1];
                    decimal minVal = (decimal)pars[2];
                    NumericUpDown nud = (NumericUpDown)ctrl;
                    nud.ChangeUpDownRange(minVal, maxVal);
                    if (val >= nud.Minimum && val <= nud.Maximum) nud.Value = val;
                    else nud.Value = nud.Minimum;
                }
            }
        }

        public virtual void LoadNumericUpdown(Object ctrl, Hashtable ctrlDic)
        {
            LoadNumericUpdown(ctrl as Control, ctrlDic);
        }

        public virtual void SaveUlong2Addr0(ulong ul, Object ctrl)
        {
            // Only the first address is written. The control must already be registered in
            // ctrlDics.
            var t0MemAdds = UIElePsr.ParseAddrs(ctrlDics[ctrl]);
            if (t0MemAdds.Count > 0)
            {
                Mems.SetAlignmentOrBitLenValue(t0MemAdds[0], ul);
                // Passing the single control selects the overload that wraps it in a one-element
                // exclude list.
                SendMemChangeMsgDependFlag(ctrlDics[ctrl], ctrl);
            }
        }

        //Do something which relate to memory address change
        public virtual void MemRelateResponse(Hashtable ctrlDic)
        {
            // Finds the row of "IndexTable" whose entries at the trigger positions equal current
            // memory at those addresses, then writes the rest of that row to the other addresses.
            // Example: addresses a0..a2, TriggerIndex "0", table [[1,5,-1],[2,7,9]]. If a0 reads
            // 2, a1 is set to 7 and a2 to 9. If a0 reads 1, a1 is set to 5 and a2 is left alone
            // because of the -1.
            var addrs = UIElePsr.ParseAddrs(ctrlDic);
            if (addrs == null || !(addrs.Count > 0)) return;

            var triIndex = ctrlDic["TriggerIndex"] as List<ushort>;
            // TriggerIndex may be stored either as a ready List<ushort> or as comma-separated text
            // that is parsed into one.
            if (triIndex == null) triIndex = CCommon.StrList2ULongLs(CCommon.StrSplitToList(ctrlDic["TriggerIndex"].ToString(), ",")).ULongLs2UshortLs();
            if (triIndex == null || !(triIndex.Count > 0)) return;
            foreach (var index in triIndex)
            {
                // A single trigger index beyond the address count aborts the whole response, not
                // just that index.
                if (index >= addrs.Count) return;
            }

            var groupValue = ctrlDic["IndexTable"] as List<List<long>>;

            if (groupValue == null || !(groupValue.Count > 0)) return;

            List<long> valueToBeReset = null;
            //find the given group by refering to triIndex
            foreach (var valGroup in groupValue)
            {
                bool bFounded = true;
                foreach (var t in triIndex)
                {
                    MemAddress t1 = addrs[t].MakeACopy();
                    // A failed memory read counts as a mismatch, just like a differing value. The
                    // read value is compared as a signed long against the table entry.
                    if (Mems.GetAlignmentOrBitLenValue(t1) && (long)t1.addrValue.u64 == valGroup[t]);
                    else
                    {
                        bFounded = false;
                        break;
                    }
                }

                if (bFounded)
                {
                    valueToBeReset = valGroup;
                    break;
                }
            }

            // When no row matches, memory is left unchanged.
            if (valueToBeReset == null) return;

            //Set value to memory
            var newMemAddrsToBeKeepCtrl = new List<MemAddress>();
            for (ushort i = 0; i < valueToBeReset.Count; i++)
            {
                // Trigger positions are skipped because they already match, and negative entries
                // mean "leave this address unchanged".
                if (!triIndex.Contains(i) && valueToBeReset[i] >= 0)
                {
                    Mems.SetAlignmentOrBitLenValue(addrs[i], (ulong)valueToBeReset[i]);
                    newMemAddrsToBeKeepCtrl.Add(addrs[i]);
                }
            }

            if (newMemAddrsToBeKeepCtrl.Count > 0)
            {
                // Only the addresses actually written are broadcast, with no exclude list and
                // through this controller's own broadcaster.
                SendMemChangeMsg(UIElePsr.ConsMmRangeFromMemAddr(newMemAddrsToBeKeepCtrl));
            }
        }

        public MemAddress GetAddrFrmUIRef(string key)
        {
            // o only serves as the ref target. The result is null when the key is not found or the
            // found object does not implement IToMemAddr.
            object o = new object();
            MemAddress addr = null;

            if (UICntDicRef.Dic.ContainsObjInUIRefs(key, ref o))
            {
                if (o is IToMemAddr)
                    addr = (o as IToMemAddr).ToMemAddr();
            }
            return addr;
        }

        public void UpdateCtrlDicAndParseController()
        {
            // The keys are copied first, so the loop is not invalidated if ctrlDics changes while
            // each control is re-parsed.
            List<object> ctrls = ctrlDics.Keys.ToList();
            foreach (var ctrl in ctrls)
            {
                env.UIControllerBinder.UpdateCtrlDicAndParseController(ctrl);
            }
        }

        public void UpdateCtrlDic()
        {
            foreach (var ctrl in ctrlDics.Keys)
                env.UIControllerBinder.UpdateCtrlDic(ctrl);
        }


        #region Device version change

        protected virtual void SortVerChangeMsg(CMsg msg)
        {
            var msgType = msg.MsgType;
            // Only Custom messages whose MsgTypeStr is "VerChange" are handled; every other
            // message is ignored.
            if (msgType != EMsgType.Custom) return;
            if (msg.MsgTypeStr == "VerChange") SortVerChangeMsgBody(msg);
        }

        protected virtual void SortVerChangeMsgBody(CMsg msg)
        {
            // After a device version change, every registered control's dictionary is rebuilt and
            // its controller re-parsed.
            UpdateCtrlDicAndParseController();
        }
        #endregion

        public void TrySaveControlCfgDataEach(Control ctrl)
        {
            string cfgKey = "";
            Hashtable ht = ctrl.Tag as Hashtable;

            // The config key comes from "DefaultTarValueCfgName" in the control's Tag Hashtable.
            // Without a Hashtable tag or that key, nothing is saved. Only NumericUpDown and
            // CusTextBoxDouble values are stored, and other controls are ignored.
            if (ht != null && ht.Contains("DefaultTarValueCfgName")) cfgKey = ht["DefaultTarValueCfgName"].ToString();
            if (cfgKey == null || cfgKey == "") return;

            if (ctrl is NumericUpDown)
            {
                NumericUpDown nmd = (NumericUpDown)ctrl;
                // The value is stored as its ToString text, which TryLoadControlCfgDataEach later
                // parses back.
                AppCfg.SetValue(cfgKey, nmd.Value.ToString());
            }
            else if (ctrl is CusTextBoxDouble)
            {
                var ctd = (CusTextBoxDouble)ctrl;
                AppCfg.SetValue(cfgKey, ctd.Value.ToString());
            }
        }


        public void TryLoadControlCfgDataEach(Control ctrl)
        {
            string cfgKey = "";
            Hashtable ht = ctrl.Tag as Hashtable;

            if (ht != null && ht.Contains("DefaultTarValueCfgName")) cfgKey = ht["DefaultTarValueCfgName"].ToString();
            if (cfgKey == null || cfgKey == "") return;
            if (cfgKey == null || cfgKey == "") return;
            // Unparsable or out-of-range text leaves the control unchanged. For example, a
            // NumericUpDown with range 0..100 ignores a stored "150".
            string val = AppCfg.GetValue(cfgKey);

            if (ctrl is NumericUpDown)
            {
                NumericUpDown nmd = (NumericUpDown)ctrl;
                decimal dc;
                if (decimal.TryParse(val, out dc))
                {
                    if (dc >= nmd.Minimum && dc <= nmd.Maximum)
                    {
                        nmd.Value = dc;
                    }
                }
            }
            else if (ctrl is CusTextBoxDouble)
            {
                CusTextBoxDouble ctd = (CusTextBoxDouble)ctrl;
                double dc=0.0;
                if (double.TryParse(val, out dc))
                {
                    // The CusTextBoxDouble is checked against its own Min and Max, the same way
                    // the NumericUpDown is checked against Minimum and Maximum.
                    if (dc >= ctd.Min && dc <= ctd.Max)
                    {
                        ctd.Value = dc;
                    }
                }
            }
        }

    }
}
