/*
 * Asks for a logon password in a dialog and, once it is confirmed, writes the password to the
 * module over the link model. Passwords below 0x100 are sent as a single bit whose address encodes
 * the value. Larger ones are written as a register value, and both kinds carry the same report
 * text key.
 */
using System;
using VelriFen.ControllerFrame;
using System.Windows.Forms;
using VelriFen.ModbusBase;
using CommManager.CusCls.LXC7xxxModbus;
using VelriFen.ControllerFrame.Controllers;
using CommManager.Frms;
using VelriFen.WorkFlow;
using VelriFen.Globals;

namespace CommManager.Controllers.LXC7xxx
{
    public partial class LogonController : ControlClickCon
    {
        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
            LogonFrm logonFrm = new LogonFrm();

            if (logonFrm.ShowDialog() == DialogResult.OK)
            {
                // The logic object is fetched again on each confirmed logon, from the panel the
                // controller is bound to.
                this.LinkModelOftenLogic = CommManager.CusCls.LinkModelOftenLogic.GetLinkLogicObject(this.DataRefFrm as VelriFen.Frms.PanelRefFrmBase);
                if (logonFrm.LogonPwd < 0x100)
                {
                    // The bit address is 0x1930 plus the password; for example, password 5 gives
                    // 0x1935 and 0xFF gives 0x1A2F.
                    MemAddr memAddr = MemAddr.MakeBit(0x1900 + 3 * 16 + logonFrm.LogonPwd);

                    ModbusHostCmd hostCmd = HostCmd.GetSetBitCmd((byte)(this.LinkModel.SerialPort.Tag as HeadModuleInfo).CommAddrIncre, memAddr);

                    hostCmd.TipNameLocStr = "ReportInfo_LS300SetPassWord";
                    this.LinkModel.SendComWriteCmd(hostCmd, memAddr);
                }
                else
                {

                    // Larger values are written as the word at the base address 0x1930.
                    MemAddr memAddr = new MemAddr(0x1900 + 3 * 16 + 0, (ushort)logonFrm.LogonPwd);
                    ModbusHostCmd hostCmd = HostCmd.GetSetRegCmd((byte)(this.LinkModel.SerialPort.Tag as HeadModuleInfo).CommAddrIncre, memAddr);
                    hostCmd.TipNameLocStr = "ReportInfo_LS300SetPassWord";
                    this.LinkModel.SendComWriteCmd(hostCmd, memAddr);
                }
            }

        }
        public virtual CommManager.CusCls.LinkModelOftenLogic LinkModelOftenLogic
        {
            get;
            set;
        }
        private void afterSucceed(object para, object retPara)
        {
        }

        private void afterFailed(object para, object retPara)
        {
        }
    }
}
