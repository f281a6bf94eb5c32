/*
 * Clears memory addresses when a bound button is clicked. AddUIEle and RemoveUIEle attach and
 * detach the Click handler for Button controls. The handler parses the addresses from the button's
 * dictionary, sets each one to zero, and then sends a memory-changed message.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.WorkFlow;
using VelriFen.LittleDB.MemDB;
using VelriFen.Globals;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class ClearSomeAddrs:MemChangedCon
    {
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            if (ctrl is Button)
            {
                (ctrl as Button).Click += new EventHandler(ClearSomeAddrs_Click);
            }
        }
        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);
            if (ctrl is Button)
            {
                (ctrl as Button).Click -= new EventHandler(ClearSomeAddrs_Click);
            }
        }
        void ClearSomeAddrs_Click(object sender, EventArgs e)
        {
            List<MemAddress> vAddrs = UIElePsr.ParseAddrs(ctrlDics[sender]);
            foreach (MemAddress var in vAddrs)
            {
                // A MultiAlignment address spans Len units, so it is written with an array of Len
                // zeros. Any other address takes a single zero value.
                if (var.AddrType == MemAddress.AddressType.MultiAlignment)
                    Mems.SetAlignmentValues(var, new ulong[var.Len]);
                else
                    Mems.SetAlignmentOrBitLenValue(var, 0);
            }
            // This is sent once, after the loop, so one message covers every address that was
            // cleared.
            SendMemChangeMsgDependFlag(ctrlDics[sender], null, null, null);
        }
    }
}
