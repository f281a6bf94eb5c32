/*
 * Mirrors a memory value in a check box and writes the box state back. A memory change sets
 * Checked from whether the first value is non-zero. A user toggle stores 1 or 0 at the first
 * parsed address and announces the change.
 */
#define _Diag

using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using VelriFen.Globals;
using VelriFen.WorkFlow;

namespace VelriFen.ControllerFrame.Controllers
{
    public class CheckBoxCon : MemChangedCon
    {
        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);

            // bLoading is raised during the initial read so that setting Checked does not run the
            // write-back handler; the handler is attached only afterwards.
            bLoading = true;
            MemChangedControl(ctrl, ctrlDic);
            bLoading = false;

            ((CheckBox)ctrl).CheckedChanged += new EventHandler(CheckBoxCon_CheckedChanged);
        }
        public override void RemoveUIEle(Object ctrl)
        {
            base.RemoveUIEle(ctrl);
            ((CheckBox)ctrl).CheckedChanged -= new EventHandler(CheckBoxCon_CheckedChanged);
        }
        public override void MsgHandlerBody(CMsg msg)
        {
            EMsgType msgType = msg.MsgType;
            // Only MemChanged reaches the base handler; every other message type is ignored.
            switch (msgType)
            {
                case EMsgType.MemChanged:
                    {
                      base.MsgHandlerBody(msg);   
                    }
                    break;
            }

        }
        protected override void MemChangedControl(Object ctrl, Hashtable ctrlDic)
        {
            List<ulong> addrsValues = UIElePsr.GetAddrsValue(ctrlDic, Mems);
            if (addrsValues != null && addrsValues.Count > 0)
            {

                CheckBox chkBox = ctrl as CheckBox;
                    // Any non-zero first value counts as checked, so 2 gives checked and 0 gives
                    // unchecked. A null or empty value list leaves the box as it is.
                    int iChecked = addrsValues[0] > 0 ? 1 : 0;

                    chkBox.Checked = iChecked == 0 ? false : true;

            }
        }

        protected virtual void CheckBoxCon_CheckedChanged(object sender, EventArgs e)
        {
            if (this.bLoading)
                return;
            CheckBox chk = (CheckBox)sender;

            if (ctrlDics.ContainsKey(chk))
            {
                
                Hashtable ctrlDic = ctrlDics[chk] as Hashtable;
                
                List<MemAddress> memAddrs = UIElePsr.ParseAddrs(ctrlDic);
                if (memAddrs != null && memAddrs.Count > 0)
                {
                    // Writes 1 for checked and 0 for unchecked, to the first parsed address only.
                    Mems.SetAlignmentOrBitLenValue(memAddrs[0], chk.Checked ? 1ul : 0ul);
                
                    this.SendMemChangeMsgDependFlag(ctrlDic, null, null, null);
                }
            }
        }
    }
}
