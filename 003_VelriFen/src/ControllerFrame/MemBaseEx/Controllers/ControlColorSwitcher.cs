/*
 * Recolors a Control or ToolStripItem from values held in memory. AddUIEle applies the colors once
 * when the element is registered. Later MemChanged messages reach the base handler, which
 * refreshes them. Only the BackColor and ForeColor keys present in the element's dictionary are
 * applied. For each key, ParseColor receives the current color along with the dictionary and the
 * memory.
 */
using System;
using System.Linq;
using VelriFen.ControllerFrame.Controllers;
using System.Collections;
using System.Windows.Forms;
using VelriFen.WorkFlow;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class ControlColorSwitcher : MemChangedCon
    { 
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            MemChangedControl(ctrl, ctrlDic);
        }
        /// <summary>
        /// Only MemChanged messages are forwarded to the base handler. Every other message type is
        /// ignored here.
        /// </summary>
        public override void MsgHandlerBody(CMsg msg)
        {
            switch (msg.MsgType)
            {
                case EMsgType.MemChanged:
                    base.MsgHandlerBody(msg);
                    break;
                default:
                    break;
            }
        }
        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            if (ctrlDic.Contains("CntName")&&ctrlDic["CntName"].ToString()=="Gen High Volt Status bkclr")
            {
            }
            // ToolStripItem does not derive from Control, so each type needs its own branch to set
            // colors. Elements of any other type are left unchanged.
            if (ctrl is Control)
            {
                if (ctrlDic.Contains("BackColor"))
                    (ctrl as Control).BackColor = UIElePsr.ParseColor("BackColor", (ctrl as Control).BackColor,ctrlDic, Mems);
                if (ctrlDic.Contains("ForeColor"))
                    (ctrl as Control).ForeColor = UIElePsr.ParseColor("ForeColor", (ctrl as Control).ForeColor, ctrlDic, Mems);
            }
            else if (ctrl is ToolStripItem)
            {
                if (ctrlDic.Contains("BackColor"))
                    (ctrl as ToolStripItem).BackColor = UIElePsr.ParseColor("BackColor", (ctrl as ToolStripItem).BackColor, ctrlDic, Mems);
                if (ctrlDic.Contains("ForeColor"))
                    (ctrl as ToolStripItem).ForeColor = UIElePsr.ParseColor("ForeColor", (ctrl as ToolStripItem).ForeColor, ctrlDic, Mems);
            }
        }
    }
}
