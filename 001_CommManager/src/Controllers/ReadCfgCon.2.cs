/*
 * Reads the module configuration from the device on a button click and reloads the form from it.
 * The click disables the button, collects address groups from LinkModelOftenLogic and sends one
 * read for group 0. When the read completes, afterReadCfgFinished passes the form update to
 * DG.InvokeUpdate, and afterReadCfgFinishedOnFrm rebuilds the page and enables the button again.
 * Initial must run before the click so that the logic object is set.
 */
using System;
using System.Collections.Generic;
using VelriFen.ControllerFrame;
using System.Windows.Forms;
using VelriFen.ControllerFrame.MemBase;
using VelriFen.Frms;
using VelriFen.ModbusBase;
using VelriFen.ControllerFrame.Controllers;
using System.Collections;
using VelriFen.ControllerFrame.MemAddrExWithMsg;
using VelriFen.WorkFlow;


namespace CommManager.Controllers
{
    public class ReadCfgCon:ControllerBase
    {
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            (this.UiCtrl as Button).Click += this.ReadCfgCon_Click;
        }

        public override void RemoveUIEle(object ctrl)
        {
            (this.UiCtrl as Button).Click -= this.ReadCfgCon_Click;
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
        public override void Initial()
        {
            base.Initial();
            this.LinkModelOftenLogic = CommManager.CusCls.LinkModelOftenLogic.GetLinkLogicObject(this.DataRefFrm as PanelRefFrmBase);
        }
        protected void ReadLock(bool bLock = false)
        {
        }

        public void ReadCfgCon_Click(object sender, EventArgs e)
        {
            ReadLock();           

            List<List<MemAddress>> readAddrs = new List<List<MemAddress>>();

            this.UiCtrl.Enabled = false;
            // GetModuleFormData must add at least one group, because SendReadCmd indexes group 0.
            this.LinkModelOftenLogic.GetModuleFormData(readAddrs);

            this.SendReadCmd(readAddrs, 0, 0x18);

        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
        }

        protected virtual void SendReadCmd(List<List<MemAddress>> readAddrs, int readIndex, byte funCode)
        {
            // The read command uses the slave address from the HeadModuleInfo in the serial port's
            // Tag, so the active channel must be a CSeialPortModbus that carries one.
            this.LinkModel.SendComReadCmd(HostCmd.Read8BitsArrayCmd((this.LinkModel.SerialPort.Tag as HeadModuleInfo).CommAddrIncre, 0x18, 0x0), readAddrs[readIndex] as List<MemAddress>, this.afterReadCfgFinished);
        }
        protected void afterReadCfgFinished(object para, object retPara)
        {

            this.LinkModelOftenLogic.DG.InvokeUpdate(afterReadCfgFinishedOnFrm);
        }
        protected void afterReadCfgFinishedOnFrm(object para, object retPara)
        {
            this.LinkModelOftenLogic.InitialSerialPortProcessPageRe(this.LinkModelOftenLogic.OftenLogicUiFrmObj);
            ReadLock(true);
            this.UiCtrl.Enabled = true;
        }
    }
}
