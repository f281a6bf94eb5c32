/*
 * Sets the Enabled state of controls and tool-strip items from UIElePsr.ParseEna. This happens
 * once on registration and again on each MemChanged message whose ranges touch the element's
 * addresses; other message types are dropped.
 */
using System.Windows.Forms;
using System.Collections;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.Interface;
using VelriFen.LittleDB.MemDB;

namespace VelriFen.ControllerFrame.Controllers
{
    public class EnableCon : MemChangedCon
    {
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            MemChangedControl(ctrl, ctrlDic);
        }

        public override void MsgHandlerBody(CMsg msg)
        {
            switch (msg.MsgType)
            {
                case EMsgType.MemChanged:
                    base.MsgHandlerBody(msg);
                    break;
            }
        }
        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            if (ctrl is Control)
            {
                Control c = ctrl as Control;
                // The element's current Enabled value is passed to ParseEna, and its result is
                // assigned back.
                c.Enabled = UIElePsr.ParseEna(ctrlDic, Mems, c.Enabled);
            }
            else if (ctrl is ToolStripMenuItem)
            {
                // ToolStripMenuItem derives from ToolStripItem, so this branch is tested first but
                // does the same work. Objects of any other type are left alone.
                ToolStripMenuItem c = ctrl as ToolStripMenuItem;
                c.Enabled = UIElePsr.ParseEna(ctrlDic, Mems, c.Enabled);
            }
            else if (ctrl is ToolStripItem)
            {
                ToolStripItem c = ctrl as ToolStripItem;
                c.Enabled = UIElePsr.ParseEna(ctrlDic, Mems, c.Enabled);
            }
        }

    }
}
