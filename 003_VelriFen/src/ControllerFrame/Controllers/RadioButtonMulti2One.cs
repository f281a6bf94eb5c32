/*
 * Replaces two of RadioBtnCon's steps. MemChangedControl compares the first address value with the
 * element's parsed "RadioValue", and the change handler writes that value only for the button that
 * becomes checked. Registration, message filtering and the bLoading guard come unchanged from
 * RadioBtnCon and MemChangedCon.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using VelriFen.ControllerFrame.Interface;
using VelriFen.LittleDB.MemDB;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// 单选按钮多对一的情况，多个单选按钮对应一个地址，用值区分：地址值等于该按钮的值时选中，按钮被选中时把该值写入地址。
    /// </summary>
    public class RadioButtonMulti2One : RadioBtnCon
    {
        protected override void MemChangedControl(Object ctrl, Hashtable ctrlDic)
        {
            List<ulong> memValues = UIElePsr.GetAddrsValue(ctrlDic, Mems);
            ulong curValue = 0;
            // A "RadioValue" that does not parse as ulong leaves the button unchanged. Example:
            // RadioValue 2 with memory 2 checks the button, and memory 3 unchecks it.
            if (!ulong.TryParse(ctrlDic["RadioValue"].ToString(), out curValue))
                return;
            if (memValues != null && memValues.Count > 0)
            {
                RadioButton radioBtn = (RadioButton)ctrl;
                radioBtn.Checked = memValues[0] == curValue ? true : false;
            }
        }
        protected override void RadioBtnCon_CheckedChanged(Object sender, EventArgs e)
        {
            if (bLoading) return;
            RadioButton ctrl = (RadioButton)sender;
            // Only the newly checked button writes. The button unchecked in the same group also
            // raises CheckedChanged but is skipped here, so the shared address is not overwritten.
            if (ctrlDics.ContainsKey(ctrl) && ctrl.Checked)
            {
                Hashtable hash = ctrlDics[ctrl];
                List<MemAddress> addrs = UIElePsr.ParseAddrs(hash);
                if (addrs != null && addrs.Count > 0)
                {
                    ulong curValue = 0;
                    if (ulong.TryParse(hash["RadioValue"].ToString(), out curValue))
                    {
                        Mems.SetAlignmentOrBitLenValue(addrs[0], curValue);
                        SendMemChangeMsgDependFlag(hash);
                    }
                }
            }
        }
    }
}
