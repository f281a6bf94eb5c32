/*
 * Edits one memory value that counts hours through two NumericUpDown controls: a "Day" control
 * shows value / 24 and an "Hour" control shows value % 24. Either control may be left out. On
 * edit, the stored total is split, the edited part is replaced, and the recombined total is
 * written back to the first address. If the ctrlDic has "DefaultTarValueCfgName", the control's
 * config data is saved too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Windows.Forms;
using VelriFen.Globals;
using VelriFen.ControllerFrame.Core;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.WorkFlow;
using VelriFen.LittleDB.MemDB;

namespace VelriFen.ControllerFrame.MemBaseEx.ControllersLocal
{
    /// <summary>
    /// 处理日志时间设置的工作，允许配置日和小时ui上使用dateTimePicker,numberUpDown等控件。允许缺省Day或Hour控件。
    /// </summary>
    public class DayHourSet : NumericUpDownCon
    {

        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            // Only the first value is used; with none, the controls keep their current values.
            List<ulong> vals = UIElePsr.GetAddrsValue(ctrlDic, Mems);
            if (vals == null || vals.Count <= 0) return;
            // Example: 50 stored hours show Day 2 and Hour 2.
            if (ctrlDic.Contains("Day") && ctrl is NumericUpDown)
            {
                (ctrl as NumericUpDown).Value = (decimal)(vals[0] / 24);
            }
            else if (ctrlDic.Contains("Hour") && ctrl is NumericUpDown)
            {
                (ctrl as NumericUpDown).Value = (decimal)(vals[0] % 24);
            }
            return;
        }

        protected override void NumericUpDownCon_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // bLoading is kept by the base class and stops writing while it is set.
                if (bLoading) return;
                Hashtable ctrlDic = ctrlDics.ContainsKey(sender) ? ctrlDics[sender] : null;
                if (ctrlDic == null) return;
                List<ulong> vals = UIElePsr.GetAddrsValue(ctrlDic, Mems);
                if (vals == null || vals.Count <= 0) return;



                if (sender is NumericUpDown)
                {
                    // The current total is split again from memory, so the part that was not
                    // edited keeps its stored value.
                    TimeSpan ts = new TimeSpan((int)(vals[0] / 24), (int)(vals[0] % 24), 0, 0);
                    if (ctrlDic.Contains("Day"))
                    {
                        long day = (long)(sender as NumericUpDown).Value;
                        // Example: stored 50 hours (2 days 2 hours) with Day set to 3 gives
                        // TimeSpan(3, 2, 0, 0), and 74 is written.
                        ts = new TimeSpan((int)day, ts.Hours, 0, 0);
                    }
                    else if (ctrlDic.Contains("Hour"))
                    {
                        long hour = (long)(sender as NumericUpDown).Value;
                        // TimeSpan normalizes overflowing hours: from 50 stored hours, Hour set to
                        // 30 gives 2 days plus 30 hours, so 78 is written.
                        ts = new TimeSpan(ts.Days, (int)hour, 0, 0);
                    }

                    
                    // The total hours are written only to the first parsed address.
                    List<MemAddress> addrLs = this.UIElePsr.ParseAddrs(ctrlDic); 
                    if (addrLs!=null&&addrLs.Count>0)
                         this.Mems.SetAlignmentOrBitLenValue(addrLs[0], (ulong)ts.TotalHours);
                }

                // This save runs even when the sender is not a NumericUpDown.
                if (ctrlDic.Contains("DefaultTarValueCfgName"))
                    GeneralRefCon.TrySaveControlCfgDataEach(sender as Control);
            }
            catch (Exception)
            {
            }
        }
    }
}
