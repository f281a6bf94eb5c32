/*
 * Writes the module form's settings to the device as a chain of write commands, one address group
 * at a time. A click disables the button, collects the groups from LinkModelOftenLogic and sends
 * group 0. afterSucceed runs after each successful write and sends the next group; the button is
 * enabled again after the last group or in afterFailed. Initial must run first so that the logic
 * object is set.
 */
using System;
using System.Collections.Generic;
using VelriFen.ControllerFrame;
using System.Collections;
using System.Windows.Forms;
using VelriFen.ModbusBase;
using CommManager.CusCls.LXC7xxxModbus;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.WorkFlow;

namespace CommManager.Controllers.LXC7xxx
{
    public class WriteCfgCon : ControllerBase
    {
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            Button btn = this.UiCtrl as Button;
            btn.Click += this.WriteCfgCon_Click;
        }

        public override void RemoveUIEle(object ctrl)
        {
            Button btn = this.UiCtrl as Button;
            btn.Click -= this.WriteCfgCon_Click;
        }

        public override void Initial()
        {
            base.Initial();
            this.LinkModelOftenLogic = CommManager.CusCls.LinkModelOftenLogic.GetLinkLogicObject(this.DataRefFrm as VelriFen.Frms.PanelRefFrmBase);
        }

        public virtual CommManager.CusCls.LinkModel LinkModel
        {
            get;
            set;
        }

        public virtual CommManager.CusCls.LinkModelOftenLogic LinkModelOftenLogic
        {
            get;
            set;
        }
        private void afterSucceed(object para, object retPara)
        {
            Hashtable ht = para as Hashtable;
            // para must be a Hashtable holding an int "writeIndex", the List<List<MemAddress>>
            // "writeAddrs" and the "funCodes" list. For three groups, success at index 0 sends
            // group 1, success at 1 sends group 2, and at 2 the new index 3 is not below 3, so the
            // chain ends.
            int writeIndex = (int)ht["writeIndex"];
            writeIndex++;
            if (writeIndex < (ht["writeAddrs"] as List<List<MemAddress>>).Count)
            {
                this.SendWriteCmd(ht["writeAddrs"] as List<List<MemAddress>>, writeIndex, ht["funCodes"] as List<byte>);
            }
            else
            {
                this.UiCtrl.Enabled = true;
            }

        }

        private void afterFailed(object para, object retPara)
        {
            this.UiCtrl.Enabled = true;
        }
        protected void WriteLock(bool bLock = false)
        {
        }

        private void WriteCfgCon_Click(object sender, EventArgs e)
        {
            WriteLock();

            this.UiCtrl.Enabled = false;
            List<List<MemAddress>> writeAddrs = new List<List<MemAddress>>();
            // GetModuleFormData must add at least one group, because sending group 0 from an empty
            // list throws.
            this.LinkModelOftenLogic.GetModuleFormData(writeAddrs);

            List<byte> funCodes = new List<byte>();
            funCodes.Add(0);
            funCodes.Add(48);
            funCodes.Add(31);
            funCodes.Add(18);
            this.SendWriteCmd(writeAddrs, 0, null);
        }
        protected void SendWriteCmd(List<List<MemAddress>> writeAddrs, int writeIndex, List<byte> funCodes)
        {
            this.LinkModel.SendWriteCmd(writeAddrs[writeIndex] as List<MemAddress>, afterSucceed, writeAddrs, writeIndex, funCodes);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
        }
        protected void afterWritePreFinished(object para, object retPara)
        {
        }
    }
}
