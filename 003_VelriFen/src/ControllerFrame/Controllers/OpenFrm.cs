/*
 * Extends click handling: after the base click behaviour runs, an element whose dictionary names a
 * "FrmType" gets an object created from that type name, which is shown modelessly when it is a
 * Form.
 */
using System;
using System.Collections;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.Interface;
using VelriFen.LittleDB.MemDB;
using System.Windows.Forms;

using VelriFen.Globals;

namespace VelriFen.ControllerFrame.Controllers
{
    public class OpenFrm : ControlClickCon
    {
        public override void ControlClickCon_Click(Object sender, EventArgs e)
        {
            base.ControlClickCon_Click(sender, e);
            Hashtable hash = ctrlDics[sender];
            if (hash.Contains("FrmType"))
            {
                Form frm = CCommon.ReflectionObj(hash["FrmType"].ToString()) as Form;
                // A result that is null or not a Form is ignored.
                if (frm != null)
                    frm.Show();
            }
        }
    }
}
