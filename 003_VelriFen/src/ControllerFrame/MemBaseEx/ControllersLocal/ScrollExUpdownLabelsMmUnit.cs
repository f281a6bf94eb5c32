/*
 * Binds WinForms numeric up-downs, scroll bars and labels to MemUnit values held in Mems. Each
 * value is converted between the raw stored integer and the displayed number through the unit's
 * ScalingFactor. Two modes recur. With one unit in CfgRefObjects, the control shows that unit's
 * scaled value. With two units, item 0 is a percentage and item 1 a base amount; the control shows
 * base × percent / 100, and writes turn the shown amount back into a raw percentage.
 * ScrollExUpdownLabelsMmUnit picks the mode from the list's count and hands loading to
 * NumericUpDownCon, NumUpDownFPercent and ScrollBarConOriginal instances fetched by name from
 * SpringIoc. Several methods replace a zero ScalingFactor with 1 on the shared MemUnit itself, so
 * that change persists for later callers.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.MemBaseEx.Controllers;
using System.Collections.Generic;
using VelriFen.Globals;
using VelriFen.ControllerFrame.Controllers.ConRefObj;
using VelriFen.ControllerFrame.Controllers;

namespace VelriFen.ControllerFrame.MemBaseEx.ControllersLocal
{
    /// <summary>
    /// Label that shows a percentage together with the amount it stands for. Item 0 of
    /// CfgRefObjects holds the percent and item 1 the base. A missing list or one with fewer than
    /// two items yields an empty string.
    /// </summary>
    public class LabelViewSignPercent:LabelViewCon
    {
        protected override string GetText(Hashtable ctrlDic)
        {
            string ret = "";
            List<object> alUnits = ctrlDic["CfgRefObjects"] as List<object>;
            if (alUnits == null || alUnits.Count < 2)
                return ret;
            MemUnit cN = alUnits[1] as MemUnit;
            MemUnit ntrl = alUnits[0] as MemUnit;
            // A zero factor is rewritten to 1 on the MemUnit object itself, so the multiplications
            // below never zero the value out, and the change stays for every other user of that
            // object.
            if (cN.ScalingFactor == 0)
                cN.ScalingFactor = 1;
            if (ntrl.ScalingFactor == 0)
                ntrl.ScalingFactor = 1;
            MemAddress cNAddr = cN.ToMemAddr();
            MemAddress ntrlAddr = ntrl.ToMemAddr();
            // Text is built only when both raw values can be read; if either read fails, the empty
            // string is returned.
            if (Mems.GetAlignmentOrBitLenValue(cNAddr) && Mems.GetAlignmentOrBitLenValue(ntrlAddr))
            {
                double cN1 = cNAddr.addrValue.u64 * cN.ScalingFactor;
                double ntrlPercent = ntrlAddr.addrValue.u64 * ntrl.ScalingFactor; 
                // Example: base raw 2000 with factor 0.1 gives 200, and percent raw 50 with factor
                // 1 gives 50, so reslt = 50 / 100 × 200 = 100. The text is the percent with its
                // unit, followed by the amount with its unit in parentheses.
                double reslt = ntrlPercent / 100 * cN1;
                // The amount is formatted with the base unit's factor unless a DecimalReserve
                // entry supplies another value.
                double fmt = 1;
                fmt *= cN.ScalingFactor;
                if (ctrlDic.Contains("DecimalReserve"))
                    Double.TryParse(ctrlDic["DecimalReserve"].ToString(), out fmt);
                ret = CCommon.GetFmtStrFromScaling(ntrlPercent, ntrl.ScalingFactor, true) + UnitText(ntrl.Unit) + "(" +
                    CCommon.GetFmtStrFromScaling(reslt, fmt, true) +
                    UnitText(cN.Unit) + ")";
            }
            return ret;
        }
    }
    
    /// <summary>
    /// Up-down controller for a single MemUnit. It loads the unit's scaled value with a step and
    /// decimal places derived from the factor, and writes edits back as raw values.
    /// </summary>
    public class NumericUpDownCon : ControllerFrame.Controllers.NumericUpDownCon
    {
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            // With a DefaultTarValueCfgName entry, stored configuration is loaded into the control
            // and then saved straight back, in that order.
            if (ctrlDic.Contains("DefaultTarValueCfgName") && ctrl is Control)
            {
                GeneralRefCon.TryLoadControlCfgDataEach(ctrl as Control);
                GeneralRefCon.TrySaveControlCfgDataEach(ctrl as Control);
            }
        }
        public override void LoadNumericUpdown(Control ctrl, Hashtable ctrlDic)
        {
            // Write-only configurations are not read from memory at load.
            if (UIElePsr.JustWrite(ctrlDic))
                return;
            MemUnit memAddr = UIElePsr.ParseFirstCfgRefObj(ctrlDic) as MemUnit;
            if (memAddr == null)
                return;
            if (ctrl is NumericUpDown)
            {
                NumericUpDown updown = (NumericUpDown)ctrl;
                if (memAddr.ScalingFactor == 0)
                    memAddr.ScalingFactor = 1;
                // The step equals |ScalingFactor|, and DecimalPlaces counts how many times the
                // step must be multiplied by 10 to reach 1. Example: factor 0.01 gives Increment
                // 0.01 and two places; factor -0.5 gives 0.5 and one place; factor 5 gives
                // Increment 5 and no places.
                double inc = 1;
                inc *= memAddr.ScalingFactor;
                inc = Math.Abs(inc);
                if (inc != 1)
                {
                    updown.Increment = (decimal)inc;
                    int loop = 0;
                    while (inc < 1)
                    {
                        loop++;
                        inc *= 10;
                    }
                    updown.DecimalPlaces = loop;
                }
                else
                {
                    // A step of exactly 1 resets the control to whole numbers with step 1,
                    // replacing whatever the control had before.
                    updown.DecimalPlaces = 0;
                    updown.Increment = Decimal.One;
                }
                // An Increament entry that parses as a decimal overrides the derived step, but
                // DecimalPlaces stays as computed above.
                if(ctrlDic.Contains("Increament"))
                {
                    Decimal dec = Decimal.One;
                    if(Decimal.TryParse(ctrlDic["Increament"].ToString(),out dec))
                        updown.Increment = dec;
                }

                decimal orgVal = (decimal)(memAddr.dMin * memAddr.ScalingFactor);
                orgVal = (decimal)MemAndCfgFileInteract.GetMemUnitValue(Mems,memAddr);
                // Bounds are dMin and dMax scaled by the factor. A negative factor flips their
                // order, so they are swapped. Example: dMin 0, dMax 100 and factor -0.1 give 0 and
                // -10, which become min -10 and max 0.
                decimal min = (decimal)(memAddr.dMin * memAddr.ScalingFactor);
                decimal max = (decimal)(memAddr.dMax * memAddr.ScalingFactor);
                if (max < min)
                {
                    decimal tmp = min;
                    min = max;
                    max = tmp;
                }
                CCommon.ChangeUpDownRange(updown, max, min);
                // A current value outside the range falls back to the minimum instead of being
                // assigned out of range.
                if (orgVal >= updown.Minimum && orgVal <= updown.Maximum)
                    updown.Value = orgVal;
                else
                    updown.Value = updown.Minimum;
            }
        }
        /// <summary>
        /// Writes the edited value back to memory. Events raised while bLoading is set are ignored,
        /// so filling the control during load does not echo into memory. Read-only configurations
        /// are skipped too.
        /// </summary>
        protected override void NumericUpDownCon_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (bLoading)
                    return;
                Hashtable htControlCfgObj = ctrlDics[sender as Control];
                if (UIElePsr.JustRead(htControlCfgObj))
                    return;
                MemUnit mu = UIElePsr.ParseFirstCfgRefObj(htControlCfgObj) as MemUnit;
                if (mu == null)
                    return;

                // GetSaveMemUnitValue turns the shown value into the raw number to store. Any
                // exception in this handler is caught and discarded.
                ulong newVal =(ulong)MemAndCfgFileInteract.GetSaveMemUnitValue(Mems, mu, (double)(double)(sender as NumericUpDown).Value);
                if (ctrlDics.ContainsKey(sender as Control))
                {
                    Mems.SetAlignmentOrBitLenValue(mu.ToMemAddr(), newVal);

                    // A change message is sent only when BroadMsg is exactly "1".
                    if (htControlCfgObj["BroadMsg"] != null && htControlCfgObj["BroadMsg"].ToString() == "1")
                        SendMemChangeMsg(mu.ToMemAddr(), sender, null);
                }
                // The same configuration saving as in AddUIEle runs after every edit.
                if(htControlCfgObj.Contains("DefaultTarValueCfgName"))
                    GeneralRefCon.TrySaveControlCfgDataEach(sender as Control);
            }
            catch (Exception ec)
            {
            }
        }
    }
    /// <summary>
    /// Percent-mode up-down that shows and edits the amount base × percent / 100. Item 0 is the
    /// percent unit and item 1 the base; only the percent unit is ever written.
    /// </summary>
    public class NumUpDownFPercent : NumericUpDownCon
    {

        public override void LoadNumericUpdown(Control ctrl, Hashtable ctrlDic)
        {
            if (ctrl is NumericUpDown)
            {
                NumericUpDown updown = (NumericUpDown)ctrl;
                List<object> al = ctrlDic["CfgRefObjects"] as List<object>;
                if (al == null || al.Count < 2)
                    return;
                MemUnit cN = al[1] as MemUnit;
                MemUnit ntrl = al[0] as MemUnit;
                if (cN.ScalingFactor == 0)
                    cN.ScalingFactor = 1;
                if (ntrl.ScalingFactor == 0)
                    ntrl.ScalingFactor = 1;
                double inc = 1;
                inc *= cN.ScalingFactor;
                // DecimalReserve can override the step. If the entry fails to parse, TryParse
                // leaves inc at 0, so the base factor is put back.
                if (ctrlDic.Contains("DecimalReserve") && !Double.TryParse(ctrlDic["DecimalReserve"].ToString(), out inc))
                    inc = cN.ScalingFactor;
                inc = Math.Abs(inc);
                updown.Increment = (decimal)inc;
                int loop = 0;
                // The inc > 0 guard keeps the loop from running forever on a zero step. Example:
                // step 0.05 becomes 0.5 and then 5, giving two decimal places.
                while (inc > 0 && inc < 1)
                {
                    loop++;
                    inc *= 10;
                }
                updown.DecimalPlaces = loop;
                MemAddress cNAddr = cN.ToMemAddr();
                MemAddress ntrlAddr = ntrl.ToMemAddr();
                // Range and value are set only when both raw values can be read; otherwise the
                // control keeps its previous range and value.
                if (Mems.GetAlignmentOrBitLenValue(cNAddr) && Mems.GetAlignmentOrBitLenValue(ntrlAddr))
                {
                    double cN1 = cNAddr.addrValue.u64 * cN.ScalingFactor;
                    // Percent bounds are mapped to amounts. Example: base raw 2000 × 0.1 = 200,
                    // and percent dMin 0 and dMax 100 with factor 1 give a range of 0 to 200.
                    // Percent raw 50 then gives a value of 100.
                    decimal min = (decimal)(ntrl.dMin * ntrl.ScalingFactor / 100 * cN1);
                    decimal max = (decimal)(ntrl.dMax * ntrl.ScalingFactor / 100 * cN1);
                    decimal val = (decimal)(ntrlAddr.addrValue.u64 * ntrl.ScalingFactor / 100 * cN1);
                    CCommon.ChangeUpDownRange(updown, max, min);
                    if (val >= updown.Minimum && val <= updown.Maximum)
                        updown.Value = val;
                    else
                        updown.Value = updown.Minimum;
                }
            }
        }
        /// <summary>
        /// Reverses the load mapping. The shown amount is divided by the current base, multiplied
        /// by 100, then divided by the percent factor.
        /// </summary>
        protected override void NumericUpDownCon_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (bLoading)
                    return;
                Hashtable ht = ctrlDics[sender as Control];
                List<object> al = ht["CfgRefObjects"] as List<object>;
                if (al == null || al.Count < 2)
                    return;
                MemUnit cN = al[1] as MemUnit;
                MemUnit ntrl = al[0] as MemUnit;
                double val = 0;
                MemAddress cNAddr = cN.ToMemAddr();
                // If the base cannot be read, nothing is written. A zero base factor is treated as
                // 1 here without changing the MemUnit.
                if (Mems.GetAlignmentOrBitLenValue(cNAddr))
                {
                    if (cN.ScalingFactor == 0)
                        val = cNAddr.addrValue.u64;
                    else
                        val = cNAddr.addrValue.u64 * cN.ScalingFactor;
                }
                else
                    return;
                // Example: shown 100 with base 200 gives 50 percent, and with a percent factor of
                // 0.5 the raw value is 100. Math.Ceiling rounds any fraction up before the ulong
                // write.
                double newVal = (double)(double)(sender as NumericUpDown).Value;
                newVal /= val;
                newVal *= 100;
                if (ntrl.ScalingFactor != 0)
                    newVal /= ntrl.ScalingFactor;
                if (ctrlDics.ContainsKey(sender as Control))
                {
                    Mems.SetAlignmentOrBitLenValue(ntrl.ToMemAddr(), (ulong)Math.Ceiling(newVal));
                    if (ht["BroadMsg"] != null && ht["BroadMsg"].ToString() == "1")
                        SendMemChangeMsg(ntrl.ToMemAddr(), sender, null);
                }
            }
            catch (Exception ec)
            {
            }
        }
    }
    /// <summary>
    /// Scroll bar fixed to 0 to 100 that maps a unit's raw Min to Max range linearly onto a
    /// percentage.
    /// </summary>
    public class ScrollBarCon100P : ScrollBarConOriginal
    {
        public override void LoadScrollBarEx(Control ctrl, Hashtable ctrlDic)
        {
            MemUnit memAddr = UIElePsr.ParseFirstCfgRefObj(ctrlDic) as MemUnit;
            if (memAddr == null)
                return;
            int val = 0;
            MemAddress memAdr = memAddr.ToMemAddr();
            if (Mems.GetAlignmentOrBitLenValue(memAdr))
            {
                // Example: Min 0, Max 4000 and raw 1000 give 25. Results outside 0 to 100 are
                // clamped and fractions are rounded up. A failed read leaves the position at 0.
                double tempVal = (memAdr.addrValue.i64 - memAddr.Min) * 1.0 / (memAddr.Max - memAddr.Min) * 100;
                if (tempVal < 0)
                    tempVal = 0;
                if (tempVal > 100)
                    tempVal = 100;
                val = (int)Math.Ceiling(tempVal);
            }
            int min = 0;
            int max = 100;
            CCommon.LoadScrollBarEx(ctrl, new List<double>() { val, min, max });
        }
        /// <summary>
        /// Inverse of the load mapping: position 25 with Min 0 and Max 4000 gives 25 / 100 × 4000 +
        /// 0 = 1000. It is called from the value-changed handler inherited from
        /// ScrollBarConOriginal.
        /// </summary>
        protected override double SaveValueChange(double before, MemUnit unit)
        {
            return (before / 100 * (unit.Max - unit.Min) + unit.Min);
        }
    }
    /// <summary>
    /// Scroll bar that spans the unit's dMin to dMax directly and converts positions to raw values
    /// on change.
    /// </summary>
    public class ScrollBarConOriginal : ScrollBarCon
    {
        public override void LoadScrollBarEx(Control ctrl, Hashtable ctrlDic)
        {
            MemUnit memAddr = UIElePsr.ParseFirstCfgRefObj(ctrlDic) as MemUnit;
            if (memAddr == null)
                return;
            double val = MemAndCfgFileInteract.GetMemUnitValue(Mems, memAddr, false);
            double max = memAddr.dMax;
            double min = memAddr.dMin;
            // A negative factor negates the value and both bounds and reorders the bounds, so the
            // bar still runs from low to high. For example, dMin 0 and dMax 10 become min -10 and
            // max 0.
            if (memAddr.ScalingFactor < 0)
            {
                max = Math.Max(memAddr.dMax * -1, memAddr.dMin * -1);
                min = Math.Min(memAddr.dMax * -1, memAddr.dMin * -1);
                val *= -1;
            }
            CCommon.LoadScrollBarEx(ctrl, new List<double>() { val, min, max });
        }
        protected virtual double SaveValueChange(double before, MemUnit unit)
        {
            // The long cast truncates the raw value to a whole number. A negative factor negates
            // it again, mirroring the negation done at load. Subclasses override this method to
            // change the mapping.
            double retMask = (long)MemAndCfgFileInteract.GetSaveMemUnitValue(Mems, unit, before, false);
            if (unit.ScalingFactor < 0)
                retMask *= -1;
            return retMask;
        }
        /// <summary>
        /// Events during loading are ignored. The position is read from either a standard ScrollBar
        /// or a ScrollBarEx; any other sender gives 0, which is still passed through
        /// SaveValueChange.
        /// </summary>
        protected override void ScrollBarCon_ValueChanged(object sender, EventArgs e)
        {
            if (bLoading)
                return;
            Hashtable htControlCfgObj = ctrlDics[sender as Control];
            MemUnit mu = UIElePsr.ParseFirstCfgRefObj(htControlCfgObj) as MemUnit;
            if (mu == null)
                return;
            double val = 0;
            if (sender is ScrollBar)
                val = (sender as ScrollBar).Value;
            else if (sender is VelriFen.UCs.ScrollBarEx)
                val = (sender as VelriFen.UCs.ScrollBarEx).Value;
            val = SaveValueChange(val, mu);
            if (ctrlDics.ContainsKey(sender as Control))
            {
                // The mapped result is cast to ulong before writing. A change message follows only
                // when BroadMsg is "1".
                Mems.SetAlignmentOrBitLenValue(mu.ToMemAddr(), (ulong)val);
                if (htControlCfgObj["BroadMsg"] != null && htControlCfgObj["BroadMsg"].ToString() == "1")
                    SendMemChangeMsg(mu.ToMemAddr(), sender, null);
            }
        }
    }
    /// <summary>
    /// Combined scroll bar, up-down and label group whose behaviour depends on how many units
    /// CfgRefObjects lists. One unit means a plain scaled value; two mean percent mode as in
    /// NumUpDownFPercent. Most methods look the configuration up through the group's sg.upDown.
    /// </summary>
    public class ScrollExUpdownLabelsMmUnit : ScrollExUpdownLabelBase
    {

        public override void LoadNumericUpdown(Control ctrl, Hashtable ctrlDic)
        {
            List<object> al = ctrlDic["CfgRefObjects"] as List<object>;
            if (al == null)
                return;
            // Loading is delegated to the shared controllers registered as "numericUpDownCon1" and
            // "NumUpDownFPercent". With any other count, the up-down is left untouched.
            if (al.Count == 1)
            {
                NumericUpDownCon numUpDwnCon = (NumericUpDownCon)SpringIoc.Cxt.GetObject("numericUpDownCon1");
                numUpDwnCon.LoadNumericUpdown(ctrl, ctrlDic);
            }
            else if (al.Count == 2)
            {
                NumUpDownFPercent numUpDwFPercent = (NumUpDownFPercent)SpringIoc.Cxt.GetObject("NumUpDownFPercent");
                numUpDwFPercent.LoadNumericUpdown(ctrl, ctrlDic);
            }
        }
        public override void LoadScrollBarEx(Control ctrl, Hashtable ctrlDic)
        {
            // The scroll bar is always loaded by the shared "scrollbarConOriginal" controller, in
            // both modes.
            ScrollBarConOriginal scrlCnOrg = (ScrollBarConOriginal)SpringIoc.Cxt.GetObject("scrollbarConOriginal");
            scrlCnOrg.LoadScrollBarEx(ctrl, ctrlDic);
        }
        public override string GetLabelText(Hashtable ctrlDic)
        {
            LabelViewSign lblView = (LabelViewSign)SpringIoc.Cxt.GetObject("LabelViewSign");
            return lblView.GetTextFromCtrlDic(ctrlDic);
        }
        /// <summary>
        /// One unit returns that unit's scaled value. Two units return the raw integer at the first
        /// address parsed from the scroll bar's configuration. NaN is returned when the list is
        /// empty or the read fails.
        /// </summary>
        public override double GetOldB(object sender, SubGroup sg)
        {
            Hashtable htControlCfgObj = ctrlDics[sg.upDown];
            List<object> al = htControlCfgObj["CfgRefObjects"] as List<object>;
            if (al == null || al.Count <= 0)
                return Double.NaN;
            MemUnit cN = null;
            MemUnit ntrl = null;
            if (al.Count == 1)
            {
                cN = al[0] as MemUnit;
                return MemAndCfgFileInteract.GetMemUnitValue(Mems, cN);
            }
            htControlCfgObj = ctrlDics[sg.scroll];
            List<MemAddress> lAddrs = UIElePsr.ParseAddrs(htControlCfgObj);
            if (lAddrs.Count > 0 && Mems.GetAlignmentOrBitLenValue(lAddrs[0]))
                return lAddrs[0].addrValue.u64;
            return Double.NaN;
        }
        /// <summary>
        /// Sets C to the currently stored value and C2 to the value the sender now shows, both in
        /// display units.
        /// </summary>
        public override void GetOldAndNewValue(object sender,SubGroup sg, ref double C2, ref double C)
        {
            Hashtable htControlCfgObj = ctrlDics[sg.upDown];
            List<object> al = htControlCfgObj["CfgRefObjects"] as List<object>;
            if (al == null || al.Count <= 0)
                return;
            MemUnit cN = null;
            MemUnit ntrl = null;
            if (al.Count == 1)
            {
                cN = al[0] as MemUnit;
                C = MemAndCfgFileInteract.GetMemUnitValue(Mems, cN);
                if (sender is NumericUpDown)
                    C2 = (double)(double)sg.upDown.Value;
                else
                {
                    // Scroll positions are scaled by the factor. The decimal round trip keeps 15
                    // significant digits, so 37 × 0.1 = 3.7000000000000002 becomes 3.7.
                    if (cN.ScalingFactor == 0)
                        cN.ScalingFactor = 1;
                    if (sg.scroll is ScrollBar)
                        C2 = (double)((ScrollBar)sg.scroll).Value * cN.ScalingFactor;
                    else
                        C2 = (double)((VelriFen.UCs.ScrollBarEx)sg.scroll).Value * cN.ScalingFactor;
                    C2 = (double)(double)(decimal)C2;
                }
                return;
            }
            cN = al[1] as MemUnit;
            ntrl = al[0] as MemUnit;
            double cnVal = MemAndCfgFileInteract.GetMemUnitValue(Mems, cN);
            double ntrlPercent = MemAndCfgFileInteract.GetMemUnitValue(Mems, ntrl);
            // In percent mode C is base × percent / 100; base 200 and percent 50 give 100. A
            // ScrollBarEx position is taken as the raw percent, so position 60 with factor 1 gives
            // C2 = 200 × 0.6 = 120. A NumericUpDown already shows the amount, and any other sender
            // leaves C2 as passed in.
            C = cnVal * ntrlPercent * .01;
            double ntrlnew = 0;
            if (sender is VelriFen.UCs.ScrollBarEx)
            {
                ntrlnew = (sender as VelriFen.UCs.ScrollBarEx).Value;
                C2 = cnVal * (ntrlnew * .01 * ntrl.ScalingFactor);
            }
            else if (sender is NumericUpDown)
            {
                C2 = (double)(double)((NumericUpDown)sender).Value;
            }
        }
        /// <summary>
        /// Converts the new shown amount sg.value into the scroll bar's value. It is returned
        /// unchanged for one unit; otherwise it becomes the raw percent, e.g. 120 / 200 × 100 / 1 =
        /// 60.
        /// </summary>
        public override double ComputeNB1fromNC1(object sender, SubGroup sg)
        {
            Hashtable htControlCfgObj = ctrlDics[sg.upDown];
            List<object> al = htControlCfgObj["CfgRefObjects"] as List<object>;
            if (al == null || al.Count <= 0)
                return Double.NaN;
            MemUnit cN = null;
            MemUnit ntrl = null;
            if (al.Count == 1)
                return sg.value;
            cN = al[1] as MemUnit;
            ntrl = al[0] as MemUnit;
            double cnVal = MemAndCfgFileInteract.GetMemUnitValue(Mems, cN);
            return sg.value / cnVal *100/ ntrl.ScalingFactor;
        }
        /// <summary>
        /// Returns true for a ScrollBarEx sender and false for any other non-up-down sender. For an
        /// up-down it compares NB, converted to display units, with C.
        /// </summary>
        public override bool NeedSendMsg2Sender(object sender, SubGroup sg,double NB,double C,double B)
        {
            bool retVal = false;
            if (sender is NumericUpDown)
            {
                Hashtable htControlCfgObj = ctrlDics[sg.upDown];
                List<object> al = htControlCfgObj["CfgRefObjects"] as List<object>;
                if (al == null || al.Count <= 0)
                    return false;
                MemUnit cN = null;
                MemUnit ntrl = null;
                if (al.Count == 1)
                {
                    return NB != C;
                }
                cN = al[1] as MemUnit;
                ntrl = al[0] as MemUnit;
                double cnVal = MemAndCfgFileInteract.GetMemUnitValue(Mems, cN);
                // Example: NB 60 with percent factor 1 and base 200 gives 120, which is compared
                // exactly against C.
                return NB *.01* ntrl.ScalingFactor * cnVal != C;
            }
            else
            {
                if (sender is VelriFen.UCs.ScrollBarEx)
                {
                    retVal = true;
                }
                return retVal;
            } 
        }
        /// <summary>
        /// Writes sg.value back to memory. One unit stores it divided by the factor and rounded up;
        /// percent mode stores the percent of the current base.
        /// </summary>
        public override void SaveChangedValue(object sender, SubGroup sg)
        {
            Hashtable htControlCfgObj = ctrlDics[sg.upDown];
            List<object> al = htControlCfgObj["CfgRefObjects"] as List<object>;
            if (al == null || al.Count <=0)
                return;
            MemUnit cN = null;
            MemUnit ntrl = null;
            if (al.Count == 1)
            {
                cN = al[0] as MemUnit;
                if (cN.ScalingFactor == 0)
                    cN.ScalingFactor = 1;
                // Dividing by the factor gives a raw count; passing it through decimal drops binary
                // noise (0.07 / 0.01 gives 7, not 7.000000000000001), then it is rounded up and written.
                Mems.SetAlignmentOrBitLenValue(cN.ToMemAddr(), (ulong)Math.Ceiling((double)(decimal)(sg.value / cN.ScalingFactor)));
                return;
            }
            cN = al[1] as MemUnit;
            ntrl = al[0] as MemUnit;
            double cnVal = MemAndCfgFileInteract.GetMemUnitValue(Mems, cN);
            if (ntrl.ScalingFactor == 0)
                ntrl.ScalingFactor = 1;
            // The percent is truncated by the ulong cast, not rounded up as in the one-unit
            // branch: 120 / 200 × 100 / 1 = 60. A base of 0 writes nothing.
            if(cnVal!=0)
                Mems.SetAlignmentOrBitLenValue(ntrl.ToMemAddr(), (ulong)(sg.value / cnVal * 100 / ntrl.ScalingFactor));
        }
        /// <summary>
        /// For a two-unit up-down, the interval is the control's Increment, which NumUpDownFPercent
        /// set from the base factor or DecimalReserve. Every other case defers to the base class.
        /// </summary>
        public override bool GetInterval(Control ctrl, Hashtable ctrlDic,ref double interval)
        {
            if(ctrl is NumericUpDown)
            {
                List<object> al = ctrlDic["CfgRefObjects"] as List<object>;
                if (al == null || al.Count <= 0)
                    return base.GetInterval(ctrl, ctrlDic, ref interval);
                if (al.Count == 1)
                {
                    return base.GetInterval(ctrl, ctrlDic, ref interval);
                }
                interval = (double)(double)(ctrl as NumericUpDown).Increment;
                return true;
            }
            else
                return base.GetInterval(ctrl, ctrlDic, ref interval);
        }
        /// <summary>
        /// Values count as equal when they fall in the same integer step. One unit divides by the
        /// factor first, so with factor 0.1 both 3.75 and 3.71 give 37. Percent mode compares the
        /// integer parts directly.
        /// </summary>
        public override bool CmpNBandB(object sender,SubGroup sgTrigger, double NB, double B)
        {
            List<object> al = ctrlDics[sgTrigger.upDown]["CfgRefObjects"] as List<object>;
            if (al == null || al.Count <= 0)
                return base.CmpNBandB(sender,sgTrigger, NB, B);
            if (al.Count == 1)
            {
                MemUnit cN = al[0] as MemUnit;
                if (cN.ScalingFactor == 0)
                    cN.ScalingFactor = 1;
                return (int)(NB / cN.ScalingFactor) == (int)(B / cN.ScalingFactor);
            }
            else
                return (int)B == (int)NB;
        }
    }
    /// <summary>
    /// Same behaviour as its parent, except the label text comes from UIElePsr.ParseIfFmt with Mems
    /// instead of LabelViewSign.
    /// </summary>
    public class ScrollExUpdownLabelsMmUnitCusLabel : ScrollExUpdownLabelsMmUnit
    {
        public override string GetLabelText(Hashtable ctrlDic)
        {
            return UIElePsr.ParseIfFmt(ctrlDic,Mems);
        }
    }
    /// <summary>
    /// Single-unit group that uses only item 0 of CfgRefObjects, however many items are listed. It
    /// behaves like the one-unit branch of ScrollExUpdownLabelsMmUnit, and its save can also run
    /// the base save.
    /// </summary>
    class ScrollExUpdownLabelsMmUnitExSave : ScrollExUpdownLabelBase
    {

        public override void LoadNumericUpdown(Control ctrl, Hashtable ctrlDic)
        {
            List<object> al = ctrlDic["CfgRefObjects"] as List<object>;
            if (al == null || al.Count <=0)
                return;
            NumericUpDownCon numUpDwnCon = (NumericUpDownCon)SpringIoc.Cxt.GetObject("numericUpDownCon1");
            numUpDwnCon.LoadNumericUpdown(ctrl, ctrlDic);
        }
        public override void LoadScrollBarEx(Control ctrl, Hashtable ctrlDic)
        {
            ScrollBarConOriginal scrlCnOrg = (ScrollBarConOriginal)SpringIoc.Cxt.GetObject("scrollbarConOriginal");
            scrlCnOrg.LoadScrollBarEx(ctrl, ctrlDic);
        }
        public override string GetLabelText(Hashtable ctrlDic)
        {
            LabelViewSign lblView = (LabelViewSign)SpringIoc.Cxt.GetObject("LabelViewSign");
            return lblView.GetTextFromCtrlDic(ctrlDic);
        }
        public override double GetOldB(object sender, SubGroup sg)
        {
            Hashtable htControlCfgObj = ctrlDics[sg.upDown];
            List<object> al = htControlCfgObj["CfgRefObjects"] as List<object>;
            if (al == null || al.Count <= 0)
                return Double.NaN;
            MemUnit cN = null;
            cN = al[0] as MemUnit;
            return MemAndCfgFileInteract.GetMemUnitValue(Mems,cN);
        }
        public override void GetOldAndNewValue(object sender, SubGroup sg, ref double C2, ref double C)
        {
            Hashtable htControlCfgObj = ctrlDics[sg.upDown];
            List<object> al = htControlCfgObj["CfgRefObjects"] as List<object>;
            if (al == null || al.Count <= 0)
                return;
            MemUnit cN = null;
            cN = al[0] as MemUnit;
            C = MemAndCfgFileInteract.GetMemUnitValue(Mems, cN);
            if (sender is NumericUpDown)
                C2 = (double)(double)sg.upDown.Value;
            else
            {
                if (cN.ScalingFactor == 0)
                    cN.ScalingFactor = 1;
                if (sg.scroll is ScrollBar)
                    C2 = (double)((ScrollBar)sg.scroll).Value * cN.ScalingFactor;
                else
                    C2 = (double)((VelriFen.UCs.ScrollBarEx)sg.scroll).Value * cN.ScalingFactor;
                C2 = (double)(double)(decimal)C2;
            }
        }
        public override double ComputeNB1fromNC1(object sender, SubGroup sg)
        {
            Hashtable htControlCfgObj = ctrlDics[sg.upDown];
            List<object> al = htControlCfgObj["CfgRefObjects"] as List<object>;
            if (al == null || al.Count <= 0)
                return Double.NaN;
            return sg.value;
        }
        public override bool NeedSendMsg2Sender(object sender, SubGroup sg, double NB, double C, double B)
        {
            bool retVal = false;
            if (sender is NumericUpDown)
            {
                Hashtable htControlCfgObj = ctrlDics[sg.upDown];
                List<object> al = htControlCfgObj["CfgRefObjects"] as List<object>;
                if (al == null || al.Count <= 0)
                    return false;
                return NB != C;
            }
            else
            {
                if (sender is VelriFen.UCs.ScrollBarEx)
                {
                    retVal = true;
                }
                return retVal;
            }
        }
        public override void SaveChangedValue(object sender, SubGroup sg)
        {
            Hashtable htControlCfgObj = ctrlDics[sg.upDown];
            List<object> al = htControlCfgObj["CfgRefObjects"] as List<object>;
            if (al == null || al.Count <= 0)
                return;
            MemUnit cN = al[0] as MemUnit;
            if (cN.ScalingFactor == 0)
                cN.ScalingFactor = 1;
            Mems.SetAlignmentOrBitLenValue(cN.ToMemAddr(), (ulong)Math.Ceiling((double)(decimal)(sg.value / cN.ScalingFactor)));
            // When a SaveExps entry exists, the base class save runs after the direct memory
            // write.
            if(htControlCfgObj.Contains("SaveExps"))
                base.SaveChangedValue(sender,sg);
        }
        /// <summary>
        /// Uses the same step comparison as the one-unit case of ScrollExUpdownLabelsMmUnit,
        /// applied to item 0 whatever the count.
        /// </summary>
        public override bool CmpNBandB(object sender, SubGroup sgTrigger, double NB, double B)
        {
            List<object> al = ctrlDics[sgTrigger.upDown]["CfgRefObjects"] as List<object>;
            if (al == null || al.Count <= 0)
                return base.CmpNBandB(sender, sgTrigger, NB, B);
            MemUnit cN = al[0] as MemUnit;
            if (cN.ScalingFactor == 0)
                cN.ScalingFactor = 1;
            return (int)(NB / cN.ScalingFactor) == (int)(B / cN.ScalingFactor);
        }
    }
}
