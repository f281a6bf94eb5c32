/*
 * Binds NumericUpDown controls to one memory value that holds a duration in seconds. Each control
 * shows the part chosen by its Day, Hour or Min key. Reading splits the seconds into parts.
 * Editing rebuilds a TimeSpan from the stored value, replaces the edited part and writes the whole
 * value back, so several controls can share one address.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.MemBaseEx.Interface;
using VelriFen.Globals;
using System.Data.SqlServerCe;
using VelriFen.ControllerFrame.Interface;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.ControllerFrame.Controllers;

namespace VelriFen.ControllerFrame.MemBaseEx.ControllersLocal
{
    public class HourMinSet : NumericUpDownCon
    {
        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            List<ulong> addrVs = UIElePsr.GetAddrsValue(ctrlDic, Mems);
            if (addrVs == null || addrVs.Count <= 0)
                return;
            if(ctrlDic.Contains("Day")&&ctrl is NumericUpDown)
            {
                (ctrl as NumericUpDown).Value = (decimal)(addrVs[0] / (60ul * 60 * 24));
            }
            else if (ctrlDic.Contains("Hour") && ctrl is NumericUpDown)
            {
                // With HasDays, the hour is taken within the day; without it, all whole hours are
                // shown. For example, 93784 s gives Day 1, Hour 2 (or 26 without HasDays) and Min
                // 3.
                if(ctrlDic.Contains("HasDays"))
                    (ctrl as NumericUpDown).Value = (decimal)(addrVs[0] / (3600ul) % 24ul);
                else
                    (ctrl as NumericUpDown).Value = (decimal)(addrVs[0] / (3600ul));
            }
            else if (ctrlDic.Contains("Min") && ctrl is NumericUpDown)
            {
                (ctrl as NumericUpDown).Value = (decimal)(addrVs[0]%(3600ul)/ (60ul));
            }
        }
        protected override void NumericUpDownCon_ValueChanged(object sender, EventArgs e)
        {
            // Any exception is caught and ignored.
            try
            {
                if (bLoading)
                    return;
                Hashtable ctrlDic = ctrlDics.ContainsKey(sender) ? ctrlDics[sender] : null;
                if (ctrlDic == null)
                    return;
                #region 写或者回读地址内容
                List<ulong> addrVs = UIElePsr.GetAddrsValue(ctrlDic, Mems);
                if (addrVs == null || addrVs.Count <= 0)
                    return;
                if (sender is NumericUpDown)
                {
                    // Seconds are left out of the rebuilt span, so a write clears any seconds part
                    // of the stored value.
                    TimeSpan ts = new TimeSpan((int)(addrVs[0] / (60ul * 60 * 24)),
                        (int)(addrVs[0] % (60ul * 60 * 24) / 3600ul),
                        (int)(addrVs[0] % (60ul * 60 * 24) % 3600) / 60, 0);
                    if (ctrlDic.Contains("Day"))
                    {
                        long d0 = (long)((sender as NumericUpDown).Value);
                        ts = new TimeSpan((int)d0, ts.Hours, ts.Minutes, 0);

                    }
                    else if (ctrlDic.Contains("Hour"))
                    {
                        long h0 = (long)((sender as NumericUpDown).Value);
                        // Without HasDays, the control carries whole hours, so the value is split
                        // back into days and hours; for example, 26 becomes 1 day 2 hours.
                        if(ctrlDic.Contains("HasDays"))
                            ts = new TimeSpan(ts.Days, (int)h0, ts.Minutes, 0);
                        else
                            ts = new TimeSpan((int)(h0/24), (int)(h0%24), ts.Minutes, 0);
                    }
                    else if (ctrlDic.Contains("Min"))
                        ts = new TimeSpan(ts.Days, ts.Hours, (int)((sender as NumericUpDown).Value), 0);
                    List<MemAddress> mA = UIElePsr.ParseAddrs(ctrlDic);
                    if (mA != null && mA.Count > 0)
                        Mems.SetAlignmentOrBitLenValue(mA[0], (ulong)ts.TotalSeconds);
                }
                #endregion
                // Controls with a DefaultTarValueCfgName also have their value saved to the
                // control configuration.
                if (ctrlDic.Contains("DefaultTarValueCfgName"))
                    GeneralRefCon.TrySaveControlCfgDataEach(sender as Control);
            }
            catch (Exception)
            {

            }
        }
    }
}
