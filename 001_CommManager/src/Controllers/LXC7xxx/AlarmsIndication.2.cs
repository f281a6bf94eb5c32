/*
 * Polls a module for alarm information and turns each reply into label state on the panel. Two
 * tick handlers build read commands from the HeadModuleInfo held in the serial port's Tag and send
 * them. MsgHandlerBody receives the successful replies; for the block at address 0x2B81 it asks
 * the injected AlarmLstGetor to split the reply into Realarm entries, each tied to a label. A
 * label whose entry has an active record is shown in alert colours, and the others are hidden.
 * Initial must run before a reply arrives, because the handler repaints through
 * LinkModelOftenLogic.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using VelriFen.ControllerFrame;
using System.Collections;
using System.Windows.Forms;
using VelriFen.ModbusBase;
using CommManager.CusCls.LXC7xxxModbus;
using VelriFen.ControllerFrame.Control;
using VelriFen.ControllerFrame.MemBase;
using VelriFen.ControllerFrame.MemBaseEx.Interface;
using VelriFen.ControllerFrame.MemBaseEx;
using VelriFen.Frms;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.MemAddrExWithMsg;

namespace CommManager.Controllers.LXC7xxx
{
    public partial class AlarmsIndication : ControllerBase
    {
        public override void Initial()
        {
            base.Initial();
            // The logic object is looked up from the panel this controller is bound to, and every
            // later repaint in this class goes through it.
            this.LinkModelOftenLogic = CommManager.CusCls.LinkModelOftenLogic.GetLinkLogicObject(this.DataRefFrm as PanelRefFrmBase);

        }

        public override void MsgHandlerBody(CMsg msg)
        {
            base.MsgHandlerBody(msg);

            // Pure data messages are ignored; only command replies are decoded, and of those only
            // successful ones.
            if (msg.IsPureData)
            {
            }
            else
            {
                ModbusHostCmd cmd = msg.Msg as ModbusHostCmd;
                ModbusSlaveCmd retCmd = msg.RetMsg as ModbusSlaveCmd;

                switch (msg.MessageResult)
                {
                    case global::VelriFen.ModbusBase.EModbusCmdResult.eSucceed:
                        {
                           
                            int dataAddrBgn = (cmd.Tag as MemAddress).wAddr;


                            // The MemAddress stored in the sent command's Tag tells which block
                            // the reply belongs to; replies for any other address fall to the
                            // default case and change nothing.
                            switch ((cmd.Tag as MemAddress).Addr)
                            {
                                #region  5041H
                                
                                case 0x2B81://AlarmRecord是集合
                                    {
                                        // Byte 8 of the reply frame is taken as the entry count;
                                        // when it is 0 no label is touched, so each label keeps
                                        // its last state and only the status label is repainted.
                                        int number = retCmd.Frame[8];
                                        if (number > 0)
                                        {
                                            bool bIsAlarms = false;
                                            int iNumOfReales = 0;
                                            ushort count;
                                            List<Realarm> ralarmLst = this.AlarmLstGetor.Get(retCmd, out count);
                                            foreach (Realarm ralarm in ralarmLst)
                                            {
                                                // A null entry is skipped, and the check below also
                                                // requires a non-null entry, so its label stays as
                                                // it was.
                                                if (ralarm != null)
                                                {
                                                    foreach (AlarmRecord alarmRecord in ralarm.alarmRecords)
                                                    {
                                                        // A record with iIndex above 0 counts as active; the
                                                        // first one found shows the label and ends the scan
                                                        // of that entry, so later records are not examined.
                                                        if (alarmRecord.iIndex > 0)
                                                        {
                                                            bIsAlarms = true;
                                                            AddSwitchLabel(ralarm.uiLabel, BasicLogic.AlertColor, Color.White);
                                                            iNumOfReales++;
                                                            break;
                                                        }


                                                    }
                                                }
                                                // An entry with no active record hides its label;
                                                // bIsAlarms is then cleared so the next entry starts
                                                // unset.
                                                if (bIsAlarms == false && ralarm != null)
                                                {
                                                    RemoveSwitchLabel(ralarm.uiLabel);
                                                }
                                                bIsAlarms = false;
                                            }
                                        }
                                        this.LinkModelOftenLogic.OftenLogicUiFrmObj.LblPlantStat.Invalidate();
                                    }
                                    break;
                                #endregion
                                default:
                                    break;
                            }

                            break;
                        }

                    default:
                        break;
                }
            }
        }
        

        private void tForRefresh_Tick(object sender, EventArgs e)
        {

           // A poll is queued only while the link has no pending tasks and is not locked, so a
           // slow reply lets ticks pass without stacking further reads; the form refresh is
           // skipped on those ticks too.
           if(this.LinkModel.TaskList.Count == 0 && this.LinkModel.TaskLocked == false){
            ushort commAddr = (this.LinkModel.SerialPort.Tag as HeadModuleInfo).CommAddrIncre;

            byte readFunCode = (this.LinkModel.SerialPort.Tag as HeadModuleInfo).ReadStatFunCode;            
                ModbusHostCmd readCmd = HostCmd.ReadAlarmInfomation((byte)commAddr, readFunCode);

                this.LinkModel.SendComReadCmd(readCmd);
                this.LinkModelOftenLogic.OftenLogicUiFrmObj.FlushUiDataEveryTick();
            }
        }

        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            this.UiCtrl.Click += this.AlarmsIndication_Click;
        }

        public override void RemoveUIEle(object ctrl)
        {
            this.UiCtrl.Click -= this.AlarmsIndication_Click;
        }

        private void AlarmsIndication_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows the label first, then writes and repaints the colours only when they differ from
        /// the current ones, so an unchanged alarm causes no repaint.
        /// </summary>
        private void AddSwitchLabel(Label lbl, Color fr, Color bk)
        {
            lbl.Visible = true;

            if (lbl.ForeColor != fr || lbl.BackColor != bk)
            {
                lbl.ForeColor = fr;
                lbl.BackColor = bk;
                lbl.Invalidate();
            }

            // In WinForms the Visible getter also reports false while a parent is hidden, so this
            // block can still run after the assignment above and recolours the label anyway.
            if (lbl.Visible == false)
            {
                lbl.ForeColor = fr;
                lbl.BackColor = bk;
                lbl.Invalidate();
                lbl.Visible = true;
            }
        }
        /// <summary>
        /// Hides the label only when it is shown; its colours are kept for the next AddSwitchLabel
        /// call.
        /// </summary>
        private void RemoveSwitchLabel(Label lbl)
        {
            if (lbl.Visible == true)
            {

                lbl.Visible = false;
            }
        }
        public virtual CommManager.CusCls.LinkModel LinkModel
        {
            get;
            set;
        }
        public virtual IGetAlarmLst AlarmLstGetor
        {
            get;
            set;
        }
        private void timer1_Tick(object sender, EventArgs e)
        {
           
            {
                // This poll goes straight to the serial port instead of LinkModel.SendComReadCmd,
                // so it skips the task-list check and the overflow adjustment done there; the
                // slave address is the configured one plus ModuleAddrViewToRealOffset, cast to 16
                // bits.
                this.LinkModel.SerialPort.SendComReadCmd(HostCmd.Read8BitsArrayCmd((ushort)((this.LinkModel.SerialPort.Tag as HeadModuleInfo).CommAddrIncre + CommManager.CusCls.BasicLogic.ModuleAddrViewToRealOffset), 0x5041, 1, (this.LinkModel.SerialPort.Tag as HeadModuleInfo).ReadStatFunCode));

                this.LinkModelOftenLogic.OftenLogicUiFrmObj.FlushUiDataEveryTick();
            }
        }
    }
}
