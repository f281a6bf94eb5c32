/*
 * Coordinates up to ten number-box and scroll-bar slots per group, using its own slot registry,
 * lock and event handlers. AddUIEle shares one SubGroup for each GroupName and SubGroupNo, and
 * every ValueChanged outside loading runs CoordinateFlash. There, GetOldAndNewValue gives the
 * number box's value before and after the change, two walks re-space the neighbours through
 * SubGroup.value, and every collected slot is saved and announced with a null sender. A scroll-bar
 * move is written to memory inside GetOldAndNewValue, before any spacing runs.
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
    /// <summary>
    /// Same spacing rules as ScrollExUpdownLabelBase, but values are compared directly in
    /// number-box units and every moved slot is saved with its computed value.
    /// </summary>
    public class ScrollExUpdownLabelsCon : MemChangedCon
    {
        /// <summary>
        /// One slot of a group, with scroll typed as ScrollBarEx; value holds the working number
        /// that CoordinateFlash computes before saving.
        /// </summary>
        public class SubGroup
        {
            public NumericUpDown upDown = null;
            public ScrollBarEx scroll = null;
            public Label label = null;
            public double value = 0.0;
        }
        /// <summary>
        /// Maps GroupName to a ten-slot SubGroup array; a null slot ends each spacing walk.
        /// </summary>
        protected Hashtable htForSubGs = new Hashtable();
        /// <summary>
        /// Taken by CoordinateFlash; Monitor is re-entrant, so this orders calls from different
        /// threads but does not block a nested call on the same thread.
        /// </summary>
        protected Object obj = new Object();
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            // Controls without a non-empty GroupName are registered with the base only.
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
                // 0; values outside 0 to 9 are not attached.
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
                    // Both handlers ignore the ValueChanged raised while the control is loaded
                    // from memory here.
                    bLoading = true;
                    AddCtrlMoment(ctrl, subG, ctrlDic);
                    bLoading = false;
                }
            }
        }

        /// <summary>
        /// Unhooks the handler for number boxes and ScrollBarEx; a new delegate over the same
        /// method and instance compares equal to the one that was added.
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
        }

        /// <summary>
        /// Fills the slot field that matches the control's type, loads its value or label text from
        /// memory and hooks ValueChanged; labels get no handler.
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

                    sg.scroll = ctrl as ScrollBarEx;
                    LoadScrollBarEx(sg.scroll, ctrlDic);
                    sg.scroll.ValueChanged += new EventHandler(scroll_ValueChanged);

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
        /// Refreshes one control from memory: the value for number boxes and ScrollBarEx, the
        /// formatted text for labels.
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
        /// Writes the number box's decimal Value to memory through its dictionary entry.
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
        /// Handles MemChanged through the base and re-renders every registered label on
        /// LanguageChanged; other message types are not acted on.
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
        /// Ignored during loading; otherwise the group is coordinated.
        /// </summary>
        protected void scroll_ValueChanged(Object sender, EventArgs e)
        {
            if (bLoading) return;
            CoordinateFlash(sender);
        }

        /// <summary>
        /// Both values are in number-box units. For a scroll bar, the old value is the box's
        /// displayed Value; the scroll position is then saved to memory, and the new value is the
        /// box's expression read back from memory. For a number box, the new value is its Value and
        /// the old one is its expression read from memory. With no expression result the two values
        /// are equal, and neither spacing walk runs.
        /// </summary>
        public virtual void GetOldAndNewValue(Object sender, SubGroup sg, ref double oldValue, ref double newValue)
        {
            Hashtable ctrlDic = ctrlDics[sender as Control];
            if (sender is ScrollBarEx)
            {
                oldValue = (double)sg.upDown.Value;
                UIElePsr.SaveValues(ctrlDic, mems, new object[] { (double)(sender as ScrollBarEx).Value });
                List<double> listValue = UIElePsr.GetExpsValue(ctrlDics[sg.upDown], mems);
                if (listValue != null && listValue.Count > 0)
                    newValue = listValue[0];
                else
                    newValue = oldValue;
                
            }
            else if (sender is NumericUpDown)
            {
                newValue = (double)sg.upDown.Value;
                List<double> listValue = UIElePsr.GetExpsValue(ctrlDics[sg.upDown], mems);
                if (listValue != null && listValue.Count > 0)
                    oldValue = listValue[0];
                else
                    oldValue = newValue;
            }
        }

        /// <summary>
        /// The trigger slot takes newValue, neighbours are pushed by the two walks, and then every
        /// slot in lDoNow is saved. Interval on a slot is its minimum gap below the next higher
        /// slot, and both walks read it from the lower slot of each pair.
        /// </summary>
        protected virtual void CoordinateFlash(Object sender)
        {
            lock (obj)
            {
                Hashtable ctrlDic = ctrlDics[sender as Control];
                if (ctrlDic == null) return;

                SubGroup[] sgGroup = htForSubGs[ctrlDic["GroupName"].ToString()] as SubGroup[];
                if (sgGroup == null) return;

                double oldValue = 0.0;
                double newValue = 0.0;

                int SubGroupNo = -1;
                int.TryParse(ctrlDic["SubGroupNo"].ToString(), out SubGroupNo);
                // Slot numbers outside 0 to 9 leave the group untouched.
                if (SubGroupNo >= 0 && SubGroupNo < 10)
                {
                    GetOldAndNewValue(sender, sgGroup[SubGroupNo], ref oldValue, ref newValue);
                    sgGroup[SubGroupNo].value = newValue;
                    List<SubGroup> lDoNow = new List<SubGroup>();
                    bool NoMatch = false;
                    lDoNow.Add(sgGroup[SubGroupNo]);

                    // A decrease walks the lower slots, pushing each one whose Value plus its
                    // Interval would pass the slot above it.
                    if (newValue < oldValue)
                    {
                        // 向左
                        for (int i = SubGroupNo - 1; i >= 0; i--)
                        {
                            double interval = 0.0;
                            if (sgGroup[i] == null)
                            {
                                break;
                            }
                            // A non-numeric Interval ends the walk at this slot.
                            if (double.TryParse(ctrlDics[sgGroup[i].upDown]["Interval"].ToString(), out interval))
                            {
                                // Compared as raw doubles: the gap counts as kept when Value plus
                                // Interval is at most the upper slot's working value.
                                if ((double)sgGroup[i].upDown.Value+ interval <= sgGroup[i + 1].value)
                                {
                                    break;
                                }
                                lDoNow.Add(sgGroup[i]);
                                string AutoFixed = ctrlDics[sgGroup[i].upDown]["AutoFixed"] as string;
                                // AutoFixed "1" moves the slot to one interval below its upper
                                // neighbour and keeps walking unless that drops under Minimum; any
                                // other setting keeps its Value and ends the walk.
                                if (AutoFixed != null && AutoFixed == "1")
                                {
                                    sgGroup[i].value = sgGroup[i + 1].value - interval;
                                    if (sgGroup[i].value < (double)sgGroup[i].upDown.Minimum)
                                    {
                                        // The slot rests at Minimum, the lower slots follow to
                                        // theirs, and the rebuild then re-spaces the chain upward.
                                        sgGroup[i].value = (double)sgGroup[i].upDown.Minimum;
                                        i--;
                                        for (; i >= 0; i--)
                                        {
                                            // Null lower slots are skipped.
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
                                    // The slot holds its Value, so the rebuild pushes the trigger
                                    // back up. Example: slot 1 at 10 with Interval 5 and slot 2
                                    // moved to 8 leaves slot 1 at 10, and slot 2 becomes 15.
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
                        // Reversed, lDoNow runs upward from the lowest collected slot, and each
                        // next slot is placed one interval above the previous, so the trigger can
                        // end above newValue.
                        if (NoMatch)
                        {

                            if (lDoNow.Count > 1)
                            {
                                lDoNow.Reverse();
                                for (int i = 1; i < lDoNow.Count; i++)
                                {
                                    double interval = 0.0;
                                    if (double.TryParse(ctrlDics[lDoNow[i - 1].upDown]["Interval"].ToString(), out interval))
                                    {
                                        lDoNow[i].value = lDoNow[i - 1].value + interval;
                                    }
                                }
                            }
                        }

                    }
                    else if (newValue > oldValue)
                    {
                        // 向右
                        for (int i = SubGroupNo + 1; i < 10; i++)
                        {
                            double interval = 0.0;
                            if (sgGroup[i] == null)
                            {
                                break;
                            }
                            // Going up, the gap comes from slot i - 1 and is checked against that
                            // slot's working value and slot i's displayed Value.
                            if (double.TryParse(ctrlDics[sgGroup[i - 1].upDown]["Interval"].ToString(), out interval))
                            {
                                if ((sgGroup[i - 1].value+interval) <= (double)sgGroup[i].upDown.Value)
                                {
                                    break;
                                }
                                lDoNow.Add(sgGroup[i]);
                                string AutoFixed = ctrlDics[sgGroup[i].upDown]["AutoFixed"] as string;
                                if (AutoFixed != null && AutoFixed == "1")
                                {
                                    sgGroup[i].value = sgGroup[i - 1].value + interval;
                                    // Past Maximum, the slot and every non-null higher slot are
                                    // set to their Maximum, and the chain is rebuilt downward.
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
                                // Reversed, lDoNow runs down from the highest slot, and each lower
                                // slot is set its own interval below the one above. Example: with
                                // Interval 5 and AutoFixed "1", slot 1 is moved to 12 and slot 2
                                // has Value 14 and Maximum 15. Slot 2 would be 17 and is clamped
                                // to 15, and the rebuild pulls slot 1 back to 10.
                                lDoNow.Reverse();
                                for (int i = 1; i < lDoNow.Count; i++)
                                {
                                    double interval = 0.0;
                                    if (double.TryParse(ctrlDics[lDoNow[i].upDown]["Interval"].ToString(), out interval))
                                    {
                                        lDoNow[i].value = lDoNow[i - 1].value - interval;
                                    }
                                }
                            }
                        }
                    }

                    // 发发发
                    List<Control> lRefresh = new List<Control>();
                    // Also runs for the trigger alone when no neighbour was pushed, so every
                    // change that reaches this point is written to memory and announced with a
                    // null sender.
                    foreach (SubGroup sg in lDoNow)
                    {
                        // Each slot's computed value is saved, so the neighbours move with it.
                        UIElePsr.SaveValues(ctrlDics[sg.upDown], mems, new object[] { sg.value });
                        SendMemChangeMsg(ctrlDics[sg.upDown], null, null);
                        if (sg != sgGroup[SubGroupNo])
                            lRefresh.Add(sg.scroll as Control);
                    }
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
