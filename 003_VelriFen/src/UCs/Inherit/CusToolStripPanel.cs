/*
 * Hosts a WinForms Panel as a toolstrip item so arbitrary controls can sit inside a ToolStrip,
 * with Children reading and replacing the panel's child controls.
 */
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace VelriFen.UCs.Inherit
{
    public class CusToolStripPanel : System.Windows.Forms.ToolStripControlHost
    {
        public Panel Pnl
        {
            get
            {
                return this.Control as Panel;
            }
        }

        public CusToolStripPanel() : base(new Panel())
        {

        }

        public CusToolStripPanel(Panel control)
            : base(control)
        {

        }


        public List<Control> Children
        {
            get
            {
                // Returns a fresh copy, so adding or removing items in it leaves the panel
                // unchanged.
                List<Control> lstControl = new List<Control>();

                foreach (Control control in Pnl.Controls)
                {

                    lstControl.Add(control);

                }
                return lstControl;
            }
            set
            {
                // Replacing clears existing children first, then adds the given controls in list
                // order.
                this.Pnl.Controls.Clear();

                foreach (Control value_control in value)
                {

                    Pnl.Controls.Add(value_control);

                }
            }
        }

    }
}
