/*
 * Keeps up to ten slots per named group spaced apart, where each slot is a number box, a scroll
 * bar and a label, so that moving one slot pushes its neighbours to keep each slot's minimum gap.
 * AddUIEle files each control into a shared SubGroup chosen by its GroupName and SubGroupNo
 * entries. Both ValueChanged handlers send every change made outside loading into CoordinateFlash.
 * CoordinateFlash gets its before and after values from the virtual hooks GetOldB,
 * GetOldAndNewValue and ComputeNB1fromNC1, adjusts SubGroup.value outward from the changed slot,
 * then saves through SaveChangedValue and sends change messages. The bLoading flag is raised while
 * a control is attached, so its load-time value changes never reach CoordinateFlash.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.WorkFlow;
using VelriFen.UCs;
namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class ScrollExUpdownLabelBase : MemChangedCon
    {
        /// <summary>
        /// One slot of a group: the number box, scroll bar and label that share a GroupName and
        /// SubGroupNo, plus value, the working number CoordinateFlash computes for the slot before
        /// it is saved.
        /// </summary>
        public class SubGroup
        {
            public NumericUpDown upDown = null;
            public Object scroll = null;
            public Label label = null;
            public double value = 0.0;
        }
        /// <summary>
        /// Maps each GroupName string to its ten-element SubGroup array, indexed by SubGroupNo;
        /// unused slots stay null, and CoordinateFlash treats a null slot as the end of a chain.
        /// </summary>
        protected Hashtable htForSubGs = new Hashtable();
        /// <summary>
        /// Taken by CoordinateFlash so that calls from different threads run one at a time; Monitor
        /// is re-entrant, so a nested call on the same thread is not blocked.
        /// </summary>
        protected Object obj = new Object();
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            // Controls without a non-empty GroupName are registered with the base only and take no
            // part in spacing.
            String GroupName = ctrlDic["GroupName"] as String;
            if (GroupName != null && GroupName != "")
            {
                SubGroup[] sgGroup = htForSubGs[GroupName] as SubGroup[];
                if (sgGroup == null)
                {
                    sgGroup = new SubGroup[10];
                    htForSubGs[GroupName] = sgGroup;
                }
                int SubGroupNo = -1;
                // If SubGroupNo is not numeric, TryParse leaves 0 and the control goes into slot
                // 0; numbers outside 0 to 9 are registered but never attached to a slot.
                int.TryParse(ctrlDic["SubGroupNo"].ToString(), out SubGroupNo);
                if (SubGroupNo >= 0 && SubGroupNo < 10)
                {
                    // 同一个Name共用一个SubGroup
                    SubGroup subG = new SubGroup();
                    if (sgGroup[SubGroupNo] == null)
                    {
                        sgGroup[SubGroupNo] = subG;
                    }
                    else
                        subG = sgGroup[SubGroupNo];
                    // While bLoading is true, both ValueChanged handlers return at once, so the
                    // value set while loading from memory does not start a coordination.
                    bLoading = true;
                    AddCtrlMoment(ctrl, subG, ctrlDic);
                    bLoading = false;
                }
            }
        }

        /// <summary>
        /// Unhooks the handler that matches the control's type; a new delegate over the same method
        /// and instance compares equal to the one added in AddCtrlMoment, so that handler is
        /// removed.
        /// </summary>
        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);
            if (ctrl is NumericUpDown)
            {
                (ctrl as NumericUpDown).ValueChanged -= new EventHandler(upDown_ValueChanged);
            }
            else if (ctrl is ScrollBarEx)
            {
                (ctrl as ScrollBarEx).ValueChanged -= new EventHandler(scroll_ValueChanged);
            }
            else if (ctrl is ScrollBar)
            {
                (ctrl as ScrollBar).ValueChanged -= new EventHandler(scroll_ValueChanged);
            }
        }

        /// <summary>
        /// Fills the slot field that matches the control's type, loads its value or label text from
        /// memory and hooks ValueChanged; only the first matching branch runs, and labels get no
        /// handler.
        /// </summary>
        protected virtual void AddCtrlMoment(Object ctrl, SubGroup sg, Hashtable ctrlDic)
        {
            try
            {
                if (ctrl is NumericUpDown)
                {
                    sg.upDown = ctrl as NumericUpDown;
                    LoadNumericUpdown(sg.upDown, ctrlDic);
                    sg.upDown.ValueChanged += new EventHandler(upDown_ValueChanged);
                }
                else if (ctrl is ScrollBarEx)
                {

                    ScrollBarEx tmpCtrl = ctrl as ScrollBarEx;
                    sg.scroll = tmpCtrl;
                    LoadScrollBarEx(sg.scroll, ctrlDic);
                    tmpCtrl.ValueChanged += new EventHandler(scroll_ValueChanged);

                }
                else if (ctrl is ScrollBar)
                {

                    ScrollBarEx tmpCtrl = ctrl as ScrollBarEx;
                    sg.scroll = tmpCtrl;
                    LoadScrollBarEx(sg.scroll, ctrlDic);
                    tmpCtrl.ValueChanged += new EventHandler(scroll_ValueChanged);

                }
                else if (ctrl is Label)
                {
                    sg.label = ctrl as Label;
                    sg.label.Text = GetLabelText(ctrlDic);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Refreshes one control after its memory changed: number boxes and ScrollBarEx reload
        /// their value, labels re-render their formatted text, and other types are left alone.
        /// </summary>
        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            if (ctrl is NumericUpDown)
            {
                LoadNumericUpdown(ctrl, ctrlDic);
            }
            else if (ctrl is ScrollBarEx)
            {
                LoadScrollBarEx(ctrl, ctrlDic);
            }
            else if (ctrl is Label)
            {
                Label tmpCtrl = ctrl as Label;
                tmpCtrl.Text = GetLabelText(ctrlDic);
            }
        }

        /// <summary>
        /// Writes the number box's decimal Value to memory through the control's dictionary.
        /// </summary>
        public virtual void SaveNumericUpDown(NumericUpDown ctrl, Hashtable ctrlDic)
        {
            UIElePsr.SaveValues(ctrlDic, mems, new object[] { ctrl.Value });
        }

        public virtual string GetLabelText(Hashtable ctrlDic)
        {
            return UIElePsr.ParseIfFmt(ctrlDic, mems);
        }

        /// <summary>
        /// Only MemChanged and LanguageChanged are handled, and other message types are not passed
        /// to the base; on a language change the text of every registered Label is rebuilt.
        /// </summary>
        public override void MsgHandlerBody(CMsg msg)
        {
            switch (msg.MsgType)
            {
                case EMsgType.MemChanged:
                    {
                        base.MsgHandlerBody(msg);
                        break;
                    }
                case EMsgType.LanguageChanged:
                    {
                        IEnumerator ict = ctrlDics.GetEnumerator();
                        while (ict.MoveNext())
                        {
                            KeyValuePair<object, Hashtable> de = (KeyValuePair<object, Hashtable>)ict.Current;
                            if (de.Key is Label)
                            {
                                (de.Key as Label).Text = GetLabelText(de.Value);
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Scroll movement is ignored during loading; otherwise the group is coordinated.
        /// </summary>
        protected void scroll_ValueChanged(Object sender, EventArgs e)
        {
            if (bLoading) return;
            CoordinateFlash(sender);
        }

        /// <summary>
        /// B is the sender's position: the raw Value of a scroll bar, or the number box's new Value
        /// converted by ComputeSaveValues through the sender's dictionary. C is the first
        /// expression value of the number box read from Mems, and C2 is the number box's expression
        /// recomputed from B and the second address. C is set only when at least two expression
        /// values come back, and C2 only when there are also at least two addresses; otherwise the
        /// caller's values are kept.
        /// </summary>
        public virtual void GetOldAndNewValue(Object sender, SubGroup sg, ref double C2, ref double C)
        {
            List<double> listValue = new List<double>();
            Hashtable ctrlDic = ctrlDics[sender];
            double B = 0.0;
            if (sender is ScrollBarEx)
            {
                B = (sender as ScrollBarEx).Value;
            }
            else if (sender is NumericUpDown)
            {
                listValue = UIElePsr.ComputeSaveValues(ctrlDic, Mems, new object[] { (double)(sender as NumericUpDown).Value });
                if (listValue != null && listValue.Count > 0) B = listValue[0];
            }
            listValue = UIElePsr.GetExpsValue(ctrlDics[sg.upDown], Mems);
            if (listValue != null && listValue.Count > 1)
            {
                C = listValue[0];
                List<ulong> lAddr =UIElePsr.GetAddrsValue(ctrlDics[sg.upDown], Mems);
                if (lAddr.Count > 1)
                {
                    listValue=UIElePsr.ComputeExpByValues(ctrlDics[sg.upDown], new object[]{B,lAddr[1]});
                    if(listValue!=null&&listValue.Count>0)
                        C2 = listValue[0];
                }
            }
                
        }

        /// <summary>
        /// Reads the scroll bar's expression from memory before anything is saved, so
        /// CoordinateFlash gets the prior position; returns NaN when no value comes back.
        /// </summary>
        public virtual double GetOldB(Object sender, SubGroup sg)
        {
            List<double> listValue = UIElePsr.GetExpsValue(ctrlDics[sg.scroll], Mems);
            if (listValue != null && listValue.Count > 0)
            {
                return listValue[0];
            }
            else
                return Double.NaN;
        }

        /// <summary>
        /// Converts the slot's final working value into stored form through the number box's
        /// dictionary; returns NaN when the list is empty.
        /// </summary>
        public virtual double ComputeNB1fromNC1(Object sender, SubGroup sg)
        {
            SubGroup tmpSg = sg;
            List<double> listValue = UIElePsr.ComputeSaveValues(ctrlDics[tmpSg.upDown], Mems, new object[] { tmpSg.value });
                
            if (listValue.Count > 0)
                return listValue[0];
            else
                return Double.NaN;
        }

        /// <summary>
        /// For a number box, recomputes its expression from NB and the second address and returns
        /// true when the result differs from C; a ScrollBarEx sender always gives true, and any
        /// other sender gives false.
        /// </summary>
        public virtual bool NeedSendMsg2Sender(Object sender, SubGroup sgTrigger, double NB, double C, double B)
        {
            bool bResult = false;
            if (sender is NumericUpDown)
            {
                List<ulong> lAddr = UIElePsr.GetAddrsValue(ctrlDics[sgTrigger.upDown], Mems);
                if (lAddr.Count > 1)
                {
                    List<double> listValue = UIElePsr.GetExpsValue(ctrlDics[sgTrigger.upDown], Mems, new object[] { NB, lAddr[1] });
                    if (listValue.Count > 0) 
                        bResult = (listValue[0] != C);
                }
            }
            else if (sender is ScrollBarEx)
            {
                bResult = true;
            }
            return bResult;
        }
        public virtual void SaveChangedValue(Object sender, SubGroup sg)
        {
            UIElePsr.SaveValues(ctrlDics[sg.upDown],Mems, new object[]{sg.value});
        }
        /// <summary>
        /// Parses the Interval entry and ignores ctrl; returns false, leaving interval at 0, when
        /// the entry is not a number. Both walks in CoordinateFlash read the interval from the
        /// lower slot of each pair, so it is the minimum gap that slot keeps below the next higher
        /// one.
        /// </summary>
        public virtual bool GetInterval(Control ctrl,Hashtable ctrlDic,ref double interval){
           return double.TryParse(ctrlDic["Interval"].ToString(), out interval);
        }
        /// <summary>
        /// Exact double equality; CoordinateFlash saves only when this returns false.
        /// </summary>
        public virtual bool CmpNBandB(Object sender, SubGroup sgTrigger, double NB, double B)
        {
            return(B==NB);
        }
        /// <summary>
        /// Re-spaces the sender's group by working on SubGroup.value alone, then saves and
        /// announces the slots collected in lDoNow.
        /// </summary>
        protected virtual void CoordinateFlash(Object sender)
        {
            lock (obj)
            {
                Hashtable ctrlDic = ctrlDics[sender as Control];
                if (ctrlDic == null) return;

                SubGroup[] sgGroup = htForSubGs[ctrlDic["GroupName"].ToString()] as SubGroup[];
                if (sgGroup == null) return;

                int SubGroupNo = -1;
                int.TryParse(ctrlDic["SubGroupNo"].ToString(), out SubGroupNo);
                if (SubGroupNo >= 0 && SubGroupNo < 10)
                {
                }
                else
                    return;
                // Read before any save, so OldB reflects memory as it stood before this change.
                double OldB = GetOldB(sender,sgGroup[SubGroupNo]);

                double OldC2 = 0.0;
                double NewC = 0.0;
                GetOldAndNewValue(sender,sgGroup[SubGroupNo],ref OldC2, ref NewC);

                // The trigger slot starts at C2, and lDoNow always begins with it.
                sgGroup[SubGroupNo].value = OldC2;
                List<SubGroup> lDoNow = new List<SubGroup>();
                bool NoMatch = false;
                lDoNow.Add(sgGroup[SubGroupNo]);

                // C2 below C: walk down through the lower slots, pushing each one whose Value plus
                // its Interval would pass the slot above it.
                if (OldC2 < NewC)
                {
                    // 向左
                    for (int i = SubGroupNo - 1; i >= 0; i--)
                    {
                        double interval = 0.0;
                        if (sgGroup[i] == null)
                        {
                            break;
                        }
                        if (GetInterval(sgGroup[i].upDown, ctrlDics[sgGroup[i].upDown], ref interval))
                        {
                            double v = (double)sgGroup[i].upDown.Value+interval;
                            // Casting through decimal rounds to 15 significant digits, so a sum
                            // such as 0.1 + 0.2 compares as 0.3 rather than 0.30000000000000004.
                            v = (double)(decimal)v;
                            // The gap is already kept, so this slot and every slot below it stay
                            // where they are.
                            if (v <= sgGroup[i + 1].value)
                            {
                                break;
                            }
                            lDoNow.Add(sgGroup[i]);
                            string AutoFixed = ctrlDics[sgGroup[i].upDown]["AutoFixed"] as string;
                            // AutoFixed "1" moves the slot to one interval below its upper
                            // neighbour and the walk goes on unless that drops under Minimum; any
                            // other setting keeps the slot's Value and ends the walk.
                            if (AutoFixed != null && AutoFixed == "1")
                            {
                                sgGroup[i].value = sgGroup[i + 1].value - interval;
                                if (sgGroup[i].value < (double)sgGroup[i].upDown.Minimum)
                                {
                                    sgGroup[i].value = (double)sgGroup[i].upDown.Minimum;
                                    // Once a slot hits its Minimum, every non-null lower slot is
                                    // also set to its own Minimum, and the chain is rebuilt below.
                                    i--;
                                    for (; i >= 0; i--)
                                    {
                                        if (sgGroup[i] != null)
                                        {
                                            lDoNow.Add(sgGroup[i]);
                                            sgGroup[i].value = (double)sgGroup[i].upDown.Minimum;
                                        }
                                    }
                                    NoMatch = true;
                                    break;
                                }
                            }
                            else
                            {
                                // The slot holds its Value, so the rebuild pushes the trigger back
                                // up. Example: slot 1 at 10 with Interval 5 and slot 2 moved to 8
                                // leaves slot 1 at 10, and slot 2 becomes 15.
                                sgGroup[i].value = (double)sgGroup[i].upDown.Value;
                                NoMatch = true;
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    // After the reversal, lDoNow runs upward from the lowest collected slot, and
                    // each next slot is set one interval above the previous, so the trigger can
                    // end above C2. Example: every Interval is 5 with AutoFixed "1", slot 0 has
                    // Minimum 0 and Value 3, slot 1 has Value 10, and slot 2 is moved to 8. Slot 1
                    // becomes 3, slot 0 would be -2 and is clamped to 0, and the rebuild gives
                    // slot 1 = 5 and slot 2 = 10.
                    if (NoMatch)
                    {

                        if (lDoNow.Count > 1)
                        {
                            lDoNow.Reverse();
                            for (int i = 1; i < lDoNow.Count; i++)
                            {
                                double interval = 0.0;
                                if (GetInterval(lDoNow[i-1].upDown, ctrlDics[lDoNow[i-1].upDown], ref interval))
                                {
                                    lDoNow[i].value = lDoNow[i - 1].value + interval;
                                }
                            }
                        }
                    }

                }
                else if (OldC2 > NewC)
                {
                    // 向右
                    for (int i = SubGroupNo + 1; i < 10; i++)
                    {
                        double interval = 0.0;
                        if (sgGroup[i] == null)
                        {
                            break;
                        }
                        // Going up, the gap still comes from slot i - 1, the lower slot of the
                        // pair, and is checked against that slot's working value, with no decimal
                        // rounding.
                        if (GetInterval(sgGroup[i-1].upDown, ctrlDics[sgGroup[i-1].upDown], ref interval))
                        {

                            if ((sgGroup[i - 1].value + interval) <= (double)sgGroup[i].upDown.Value)
                            {
                                break;
                            }
                            lDoNow.Add(sgGroup[i]);
                            string AutoFixed = ctrlDics[sgGroup[i].upDown]["AutoFixed"] as string;
                            if (AutoFixed != null && AutoFixed == "1")
                            {
                                sgGroup[i].value = sgGroup[i - 1].value + interval;
                                // Past Maximum, the slot and every non-null higher slot are set to
                                // their Maximum, and the chain is then rebuilt downward from the
                                // highest.
                                if (sgGroup[i].value > (double)sgGroup[i].upDown.Maximum)
                                {
                                    sgGroup[i].value = (double)sgGroup[i].upDown.Maximum;
                                    i++;
                                    for (; i < 10; i++)
                                    {
                                        if (sgGroup[i] != null)
                                        {
                                            lDoNow.Add(sgGroup[i]);
                                            sgGroup[i].value = (double)sgGroup[i].upDown.Maximum;
                                        }
                                    }
                                    NoMatch = true;
                                    break;
                                }
                            }
                            else
                            {
                                sgGroup[i].value = (double)sgGroup[i].upDown.Value;
                                NoMatch = true;
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (NoMatch)
                    {

                        if (lDoNow.Count > 1)
                        {
                            // Reversed, lDoNow runs down from the highest collected slot, and each
                            // lower slot is set its own interval below the slot above it.
                            lDoNow.Reverse();
                            for (int i = 1; i < lDoNow.Count; i++)
                            {
                                double interval = 0.0;
                                if (GetInterval(lDoNow[i].upDown, ctrlDics[lDoNow[i].upDown], ref interval))
                                {
                                    lDoNow[i].value = lDoNow[i - 1].value - interval;
                                }
                            }
                        }
                    }
                }

                // 发发发
                bool bNeedSendMsg2Sender = false; //是否需要发送坐标变化的消息：NB由B引起
                bool bIsNBandB = true;
                // NB is the trigger's final value passed through ComputeNB1fromNC1; values are
                // saved only when NB differs from OldB according to CmpNBandB, and a NaN on either
                // side skips saving.
                double NB = ComputeNB1fromNC1(sender, sgGroup[SubGroupNo]);
                if (double.IsNaN(OldB) || double.IsNaN(NB))
                    bIsNBandB = false;
                else
                    bIsNBandB = (!CmpNBandB(sender, sgGroup[SubGroupNo], NB, OldB));
                if (bIsNBandB)
                {
                    // When NeedSendMsg2Sender returns true, SendMemChangeMsg gets null instead of
                    // the sender as its second argument. Saving follows lDoNow's order: lowest
                    // first after a downward rebuild, highest first after an upward one.
                    bNeedSendMsg2Sender = NeedSendMsg2Sender(sender, sgGroup[SubGroupNo], NB, NewC, OldB);
           
                    List<Control> lRefresh = new List<Control>();
                    foreach (SubGroup sg in lDoNow)
                    {
                        SaveChangedValue(sender, sg);
                        if (bNeedSendMsg2Sender)
                            SendMemChangeMsg(ctrlDics[sg.upDown], null, null);
                        else
                            SendMemChangeMsg(ctrlDics[sg.upDown],sender, null);
                        if (sg != sgGroup[SubGroupNo])
                            lRefresh.Add(sg.scroll as Control);
                    }
              
                }
                else if(NoMatch)
                {
                    // Nothing was saved, but the walk ended at a held or clamped slot, so a change
                    // message is still sent for the trigger's number box.
                    SendMemChangeMsg(ctrlDics[sgGroup[SubGroupNo].upDown], null, null);
                }
            }
        }
        /// <summary>
        /// Number-box edits follow the same path as scroll movement.
        /// </summary>
        protected void upDown_ValueChanged(Object sender, EventArgs e)
        {
            if (bLoading) return;
            CoordinateFlash(sender);
        }

    }
}
