/*
 * Binds a DateTimePicker's hour and minute to the first parsed address, in both directions. When
 * the user edits the picker, the time is packed as hour shifted left 8 bits OR minute. That value
 * is written to memory and a memory-changed message follows. When memory changes,
 * MemChangedControl unpacks the stored value back into the picker. AddUIEle loads the picker
 * before subscribing to ValueChanged, so that initial assignment does not trigger a write.
 */
using System;
using System.Collections.Generic;
using VelriFen.ControllerFrame.Controllers;
using System.Windows.Forms;
using System.Collections;
using VelriFen.WorkFlow;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class DatetimePickerHourMin : MemChangedCon
    {
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            if (ctrl is DateTimePicker)
            {
                DateTimePicker vNumUpDown = ctrl as DateTimePicker;
                MemChangedControl(ctrl, ctrlDic);
                vNumUpDown.ValueChanged += new EventHandler(dtpk_ValueChanged);
            }
        }
        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);
            if (ctrl is DateTimePicker)
            {
                DateTimePicker vNumUpDown = ctrl as DateTimePicker;
                vNumUpDown.ValueChanged -= new EventHandler(dtpk_ValueChanged);
            }
        }
        void dtpk_ValueChanged(object sender, EventArgs e)
        {
            if (bLoading) return;
            DateTimePicker vDtpk = sender as DateTimePicker;
            // Example: 14:35 packs as (14 << 8) | 35 = 3584 + 35 = 3619, which is 0x0E23.
            ulong val = (ulong)((vDtpk.Value.Hour << 8) | vDtpk.Value.Minute);
            List<MemAddress> vAddrs = UIElePsr.ParseAddrs(ctrlDics[vDtpk]);
            // Only the first address is written. When no address is configured, the change is
            // dropped and no message is sent.
            if (vAddrs.Count > 0)
            {
                Mems.SetAlignmentOrBitLenValue(vAddrs[0], val);
                SendMemChangeMsgDependFlag(ctrlDics[vDtpk], vDtpk);
            } 
        }
        /// <summary>
        /// Only MemChanged messages are passed to the base handler. All other types are ignored.
        /// </summary>
        public override void MsgHandlerBody(CMsg msg)
        {
            switch(msg.MsgType)
            {    
                case EMsgType.MemChanged:
                    base.MsgHandlerBody(msg);
                    break;
                default:
                    break;
            }
        }
        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            DateTimePicker vDtpk = ctrl as DateTimePicker;
            List<MemAddress> vAddrs = UIElePsr.ParseAddrs(ctrlDic);
            // GetAlignmentOrBitLenValue reports success and fills addrValue. The picker is updated
            // only when that read succeeds.
            if (vAddrs.Count > 0 
                && Mems.GetAlignmentOrBitLenValue(vAddrs[0]))
            {
                // Reverses the packing: the hour comes from the high byte of the low 16 bits, and the
                // minute from addrValue.bt, each wrapped into range. The date part is fixed, so only the time matters.
                vDtpk.Value = new DateTime(2012, 1,1, (int)(((vAddrs[0].addrValue.u64>>8) & 0xFF) % 24), (int)(vAddrs[0].addrValue.bt % 60), 0);
            }            
        }
    }
}
