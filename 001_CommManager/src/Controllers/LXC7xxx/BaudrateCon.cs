/*
 * Ties a combo box's selection change to a handler: AddUIEle subscribes and RemoveUIEle
 * unsubscribes, so each detach undoes one attach.
 */
using System;
using VelriFen.ControllerFrame;
using System.Collections;
using System.Windows.Forms;
using VelriFen.ModbusBase;
using CommManager.CusCls.LXC7xxxModbus;
using VelriFen.ControllerFrame.MemBase;
using VelriFen.Globals;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.ControllerFrame.MemAddrExWithMsg;

namespace CommManager.Controllers.LXC7xxx
{
    public class BaudrateCon : ControllerBase
    {
        public virtual CommManager.CusCls.LinkModel LinkModel
        {
            get;
            set;
        }
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            // UiCtrl must be a ComboBox, because the as-cast gives null otherwise and the
            // subscription then throws.
            ComboBox cmb = this.UiCtrl as ComboBox;
            cmb.SelectedIndexChanged += this.cmbBortPort_SelectedIndexChanged;
        }

        public override void RemoveUIEle(object ctrl)
        {
            ComboBox cmb = this.UiCtrl as ComboBox;
            cmb.SelectedIndexChanged -= this.cmbBortPort_SelectedIndexChanged;
        }

        private void cmbBortPort_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
    }
}
