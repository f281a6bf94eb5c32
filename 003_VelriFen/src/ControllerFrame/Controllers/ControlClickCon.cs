/*
 * Routes clicks from bound controls and tool strip items to one handler that records the control's
 * CommandName, which overriding click handlers can then use.
 */
#define _Diag

using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;

using VelriFen.Globals;
using VelriFen.WorkFlow;
using VelriFen;

namespace VelriFen.ControllerFrame.Controllers
{
    public class ControlClickCon : ControllerBase
    {
        protected string commandName = "";

        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
            // Checked before the base call registers the control, so rebinding an already known
            // control does not subscribe to Click a second time.
            bool bOldBind = false;
            if (ctrlDics.ContainsKey(ctrl))
                bOldBind = true;
            
            base.AddUIEle(ctrl, ctrlDic);
            if (!bOldBind)
            {
                // Control is tried before ToolStripItem. An object of neither type is registered
                // but gets no click handler.
                if (ctrl is Control)
                {
                    (ctrl as Control).Click += new EventHandler(ControlClickCon_Click);
                }
                else if (ctrl is ToolStripItem)
                {
                    (ctrl as ToolStripItem).Click += new EventHandler(ControlClickCon_Click);
                }
            }

        }

        public override void RemoveUIEle(Object ctrl)
        {
            base.RemoveUIEle(ctrl);
           
            if (ctrl is Control)
            {
                (ctrl as Control).Click -= new EventHandler(ControlClickCon_Click);
            }
            else if (ctrl is ToolStripItem)
            {
                (ctrl as ToolStripItem).Click -= new EventHandler(ControlClickCon_Click);
            }
        }

        public virtual void ControlClickCon_Click(object sender, EventArgs e)
        {
            // Without a CommandName entry, the field keeps the value from the previous click.
            if(ctrlDics.ContainsKey(sender) && ctrlDics[sender].Contains("CommandName"))
                commandName = ctrlDics[sender]["CommandName"] as string;
        }
    }
}
