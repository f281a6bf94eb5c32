/*
 * Extends the base combo box selection handling so that each user change of selection resets the
 * time count of the WriteDelayer kept in that control's dictionary.
 */
using System;
using VelriFen.Globals;
using VelriFen.ControllerFrame.Controllers;

using VelriFen.ControllerFrame.Controllers;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers.ConRefObj;
using VelriFen.ControllerFrame.Controllers;


namespace CommManager.Controllers
{
    public class ComboxConAutoWrite : ComboBoxCon
    {
        protected override void ComboBoxCon_SelectedIndexChanged(object sender, EventArgs e)
        {
            base.ComboBoxCon_SelectedIndexChanged(sender, e);
            // Changes raised while bLoading is set still run the base handler but leave the
            // delayer untouched.
            if (bLoading) return;
            // The entry must exist and be a WriteDelayer; any other value under the key is
            // ignored.
            if (ctrlDics[sender] != null && ctrlDics[sender].Contains("WriteDelayer") &&
                ctrlDics[sender]["WriteDelayer"] is WriteDelayer)
            {
                (ctrlDics[sender]["WriteDelayer"] as WriteDelayer).ResetTimeCount(sender);
            }
        }
    }        
}
