/*
 * Builds a single register write from two text boxes on the main form: an address typed in hex and
 * a value typed in decimal. The address is mapped through the protocol's address reflection for
 * function code 6, the Modbus write-single-register code.
 */
using System;
using VelriFen.ControllerFrame;
using System.Collections;
using System.Windows.Forms;
using VelriFen.ModbusBase;
using CommManager.CusCls.LXC7xxxModbus;
using VelriFen.Globals;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.WorkFlow;

namespace CommManager.Controllers.LXC7xxx
{
    public class WriteDesignateAddrs : ControllerBase
    {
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
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            Button btn = this.UiCtrl as Button;
            btn.Click += this.WriteDesignateAddrs_Click;
        }

        public override void RemoveUIEle(object ctrl)
        {
            Button btn = this.UiCtrl as Button;
            btn.Click -= this.WriteDesignateAddrs_Click;
        }

        private void WriteDesignateAddrs_Click(object sender, EventArgs e)
        {
            byte writeFunCode = 6;
            // Convert.ToUInt16 throws on text that is not a number in the given base or that
            // exceeds 0xFFFF; for example, "1A" gives address 26 and "300" gives value 300.
            object objAddr = Convert.ToUInt16(CommManager.FrmManager.FrmMain.instace.tbxAddr.Text, 16);
            object objVal = Convert.ToUInt16(CommManager.FrmManager.FrmMain.instace.tbxVal.Text, 10);

            // Both boxed values are ushort, so the ushort unboxing casts here succeed.
            MemAddr memAddr =new MemAddr(LinkModelOftenLogic.Prot4Badu.ReflectWriteCmdToAddr(writeFunCode, (ushort)objAddr), (ushort)objVal);

            ushort commAddr = (this.LinkModel.SerialPort.Tag as HeadModuleInfo).CommAddrIncre;
            byte readFunCode = (this.LinkModel.SerialPort.Tag as HeadModuleInfo).ReadStatFunCode;

            ModbusHostCmd hostCmd = HostCmd.GetSetRegCmd((byte)commAddr, memAddr);
        }
        protected void comCmdPostProcessor(object para,object retPara)
        {
        }
    }
}
