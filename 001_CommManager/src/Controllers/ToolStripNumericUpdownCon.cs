/*
 * Lets a tool-strip numeric wrapper be handled by NumericUpDownCon. AddUIEle swaps in the
 * wrapper's inner NumericUpdown and copies the wrapper's Tag onto it before base registration, so
 * the base controller works on an ordinary control.
 */
using VelriFen.ControllerFrame.MemBaseEx.ControllersLocal;
using System.Collections;

namespace CommManager.Controllers
{
    public class ToolStripNumericUpdownCon : NumericUpDownCon
    {
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            if (ctrl is CommManager.UCs.ToolStripNumericUpdown)
            {
                CommManager.UCs.ToolStripNumericUpdown toolStripNumericUpdown = ctrl as CommManager.UCs.ToolStripNumericUpdown;
                ctrl = toolStripNumericUpdown.NumericUpdown;
                (ctrl as System.Windows.Forms.Control).Tag = toolStripNumericUpdown.Tag;
            }
            base.AddUIEle(ctrl, ctrlDic);
        }
        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            base.MemChangedControl(ctrl, ctrlDic);
        }

    }
}
