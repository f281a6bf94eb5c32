/*
 * Binds a check box to one bit of a memory word instead of the whole value: BitAddr selects the
 * bit and the first parsed address gives the word. Both overrides replace the inherited
 * whole-value read and write without calling the base, so each calls AfterChkChanged itself to
 * keep the red highlight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using VelriFen.Globals;
using VelriFen.WorkFlow;
using VelriFen;

namespace VelriFen.ControllerFrame.Controllers
{
    public class CheckBoxBitInAddr : CheckBoxSelRed
    {
        protected override void MemChangedControl(Object ctrl, Hashtable ctrlDic)
        {
            // A missing or non-numeric BitAddr, or an empty address list, returns before the box
            // is recoloured.
            if (!ctrlDic.Contains("BitAddr"))
                return;
            int iBitAddr = 0;
            if (!int.TryParse(ctrlDic["BitAddr"].ToString(), out iBitAddr))
                return;

            List<MemAddress> memAddrs = UIElePsr.ParseAddrs(ctrlDic);
            if (memAddrs == null || memAddrs.Count <= 0)
                return;

            bool bChecked = false;
            // If the bit read fails, the box keeps its current state but is still recoloured from
            // it.
            if(Mems.GetBitValue(memAddrs[0].MemName, memAddrs[0].Addr, iBitAddr, ref bChecked ))
                (ctrl as CheckBox).Checked = bChecked;
            AfterChkChanged(ctrl);
        }

        protected override void CheckBoxCon_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.bLoading)
                return;
            CheckBox chk = (CheckBox)sender;

            if (ctrlDics.ContainsKey(chk))
            {
                Hashtable ctrlDic = ctrlDics[chk] as Hashtable;
                List<MemAddress> memAddrs = UIElePsr.ParseAddrs(ctrlDic);

                if (memAddrs == null || memAddrs.Count <= 0)
                    return;

                if (!ctrlDic.Contains("BitAddr"))
                    return;
                int iBitAddr = 0;
                if (!int.TryParse(ctrlDic["BitAddr"].ToString(), out iBitAddr))
                    return;
                    
                // Writes the box state into bit BitAddr of the first parsed address; for example,
                // BitAddr "3" targets bit 3.
                Mems.SetBitValue(memAddrs[0].MemName, memAddrs[0].Addr, iBitAddr, chk.Checked);

                this.SendMemChangeMsgDependFlag(ctrlDic, null, null, null);
            }
            AfterChkChanged(sender);
        }
    }
}
