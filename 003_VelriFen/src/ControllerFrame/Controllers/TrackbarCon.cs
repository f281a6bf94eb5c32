/*
 * Binds a TrackBar to memory in both directions. Memory changes reload the bar unless the user is
 * dragging it. Each ValueChanged saves the value with "IsValueChange" set to "1", and MouseUp
 * saves again with "0" and sends the change. bUserChanging is shared by all bars this controller
 * handles; MouseDown sets it and MouseUp clears it.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.ControllerFrame.Core;
using VelriFen.LittleDB.MemDB;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// 101214
    /// </summary>
    public class TrackbarCon : MemChangedCon
    {
        /// <summary>
        /// While true, MemChangedControl skips reloading, so memory updates during a drag do not
        /// move the thumb under the mouse.
        /// </summary>
        protected bool bUserChanging = false;

        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            MemChangedControl(ctrl, ctrlDic);
            // MemChangedControl runs before the handlers are attached.
            if (ctrl is TrackBar) (ctrl as TrackBar).ValueChanged += new EventHandler(TrackBarCon_ValueChanged);
            if (ctrl is TrackBar)
            {
                (ctrl as TrackBar).MouseUp += new MouseEventHandler(TrackbarCon_MouseUp);
                (ctrl as TrackBar).MouseDown += new MouseEventHandler(TrackbarCon_MouseDown);
            }
        }

        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);
            if (ctrl is TrackBar) (ctrl as TrackBar).ValueChanged -= new EventHandler(TrackBarCon_ValueChanged);
            if (ctrl is TrackBar)
            {
                (ctrl as TrackBar).MouseUp -= new MouseEventHandler(TrackbarCon_MouseUp);
                (ctrl as TrackBar).MouseDown -= new MouseEventHandler(TrackbarCon_MouseDown);
            }
        }

        private void TrackbarCon_MouseDown(object sender, MouseEventArgs e)
        {
            bUserChanging = true;
        }

        public override void MsgHandlerBody(CMsg msg)
        {
            EMsgType type = msg.MsgType;
            switch (type)
            {
                // Only MemChanged messages reach the base handler; every other message type is
                // dropped here.
                case EMsgType.MemChanged:
                    base.MsgHandlerBody(msg);
                    break;
                default:
                    break;
            }
        }

        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            if (!bUserChanging)
                LoadTrackBar(ctrl, ctrlDic);
        }

        protected virtual void TrackBarCon_ValueChanged(object sender, EventArgs e)
        {
            // bLoading is kept by the base class and stops saving while it is set.
            if (bLoading) return;
            double val = 0;
            if (sender is TrackBar) val = (double)(sender as TrackBar).Value;
            // The sender is cast to Control for the lookup, so a non-Control sender would throw
            // here.
            if (ctrlDics.ContainsKey((Control)sender))
            {
                // The flag is written into the ctrlDic that is then handed to SaveValues and
                // SendMemChangeMsgDependFlag.
                ctrlDics[(Control)sender]["IsValueChange"] = "1";
                this.UIElePsr.SaveValues(ctrlDics[(Control)sender], Mems, val);
                SendMemChangeMsgDependFlag(ctrlDics[sender as Control], sender as Control, null, null);
            }
        }

        private void TrackbarCon_MouseUp(object sender, MouseEventArgs e)
        {
            // Clearing the flag first lets later memory changes reload the bar again. The final
            // value is saved once more with "IsValueChange" set to "0".
            bUserChanging = false;
            double val = 0;
            if (sender is TrackBar) val = (double)(sender as TrackBar).Value;
            if (ctrlDics.ContainsKey((Control)sender))
            {
                ctrlDics[(Control)sender]["IsValueChange"] = "0";
                this.UIElePsr.SaveValues(ctrlDics[(Control)sender], Mems, val);
                SendMemChangeMsgDependFlag(ctrlDics[sender as Control], sender as Control, null, null);
            }
        }
    }
}
