/*
 * Two UI controllers: one is a form toggle that restores and raises a visible form on a click
 * instead of hiding it. The other binds a DateTimePicker to one memory value that packs hour,
 * minute and second together. The picker is filled from memory when it is added and on each
 * MemChanged message. Each user change is written back unless bLoading is set.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using VelriFen.Globals;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.WorkFlow;
using pictureView;
using VelriFen.ControllerFrame.Interface;
using System.Drawing.Imaging;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class ToggleAlwaysVisibleFrm:ToggleFrm
    {
        /// <summary>
        /// Unlike ToggleFrm, this never hides a visible form. A minimized or maximized window is
        /// set back to Normal and brought to front, and a hidden one is shown owned by env.MFrm.
        /// </summary>
        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
            if (FrmToggle != null)
            {
                if (FrmToggle.Visible)
                {
                    if (FrmToggle.WindowState != FormWindowState.Normal)
                        FrmToggle.WindowState = FormWindowState.Normal;
                    FrmToggle.BringToFront();
                }
                else
                    FrmToggle.Show(env.MFrm);
            }
        }
    }
    public class DatetimePickerHourMinSecComAp:MemChangedCon
    {
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            if (ctrl is DateTimePicker)
            {
                DateTimePicker dtpk = ctrl as DateTimePicker;
                // The picker is filled before its handler is subscribed, so the initial load does
                // not write back to memory.
                MemChangedControl(ctrl, ctrlDic);
                dtpk.ValueChanged += new EventHandler(dtpk_ValueChanged);
            }
        }

        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);
            if (ctrl is DateTimePicker)
            {
                DateTimePicker dtpk = ctrl as DateTimePicker;
                dtpk.ValueChanged -= new EventHandler(dtpk_ValueChanged);
            }
        }

        void dtpk_ValueChanged(object sender, EventArgs e)
        {
            if (bLoading)
                return;
            DateTimePicker dtpk = sender as DateTimePicker;
            // Hour goes to bits 8–15 and minute to bits 0–7; the second goes to bits 24–31 on the
            // next line. For example, 13:45:30 gives hm 0x0D2D and v 0x1E000D2D.
            ushort hm = (ushort)(((ushort)dtpk.Value.Hour << 8) | (byte)dtpk.Value.Minute);//小时
            ulong v = (ulong)((((uint)dtpk.Value.Second << 24))|hm);
            // Only the first parsed address is written; with no address, nothing is stored or
            // sent.
            List<MemAddress> ma = UIElePsr.ParseAddrs(ctrlDics[dtpk]);
            if (ma.Count > 0)
            {
                Mems.SetAlignmentOrBitLenValue(ma[0], v);
                SendMemChangeMsgDependFlag(ctrlDics[dtpk], dtpk);
            }
        }

        public override void MsgHandlerBody(CMsg msg)
        {
            // Other message types are ignored before the base handler runs.
            EMsgType msgType = msg.MsgType;

            if (msgType != EMsgType.MemChanged)
                return;

            base.MsgHandlerBody(msg);
        }

        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            DateTimePicker dtpk = ctrl as DateTimePicker;
            List<MemAddress> ma = UIElePsr.ParseAddrs(ctrlDic);
            if (ma.Count > 0 && Mems.GetAlignmentOrBitLenValue(ma[0]))
            {
                // Only the time is bound, so the date part is a constant day. Each field is taken
                // modulo its range, so an out-of-range stored value still yields a valid time.
                dtpk.Value = new DateTime(2012, 1, 1,
                    (int)((ma[0].addrValue.u16 >> 8)%24),
                    (int)(ma[0].addrValue.bt%60),
                    (int)((ma[0].addrValue.u32>>24)%60));
            }
        }
    }
}
