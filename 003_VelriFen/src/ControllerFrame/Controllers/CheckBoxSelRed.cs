/*
 * Adds a visual cue to the memory-bound check box. After its memory refresh and its user-toggle
 * handler, AfterChkChanged paints a checked box red and an unchecked one in the default control
 * text colour.
 */
#define _Diag

using System;
using System.Collections;
using System.Windows.Forms;
using VelriFen.Globals;
using System.Drawing;
using VelriFen.WorkFlow;

namespace VelriFen.ControllerFrame.Controllers 
{
    public class CheckBoxSelRed : CheckBoxCon
    {
        protected override void MemChangedControl(Object ctrl, Hashtable ctrlDic)
        {
            base.MemChangedControl(ctrl, ctrlDic);
            AfterChkChanged(ctrl);
        }
        protected override void CheckBoxCon_CheckedChanged(object sender, System.EventArgs e)
        {
            base.CheckBoxCon_CheckedChanged(sender, e);
            AfterChkChanged(sender);
        }

        /// <summary>
        /// Subclasses call this after their own update so the colour follows the final Checked
        /// state; objects that are not CheckBox are ignored.
        /// </summary>
        protected virtual void AfterChkChanged(Object chkBox) 
        {
            if (chkBox is CheckBox)
            {
                CheckBox chk = chkBox as CheckBox;
                if (chk.Checked)
                    chk.ForeColor = Color.Red;
                else
                    chk.ForeColor = SystemColors.ControlText;
            }
        }
    }
}
