/*
 * Drives a TreeViewSwitch that selects which data is read from a module. Selecting a node runs
 * SelNode, which goes through SetLoopReadInterval to build a read command for the selected node
 * with NodeRefInfo.AnalyzeCmd. That command is stored in the node's Tag, with a send interval
 * taken from the data channel's receive timeout, and RebootReadLoop repeats this for the current
 * selection. Replies reach MsgHandlerBody and are passed on per result to the overridable
 * ComCmdResult. The scan command reads the slave address and the read function code from the
 * HeadModuleInfo in the serial port's Tag.
 */
using System;
using VelriFen.ControllerFrame;
using System.Collections;
using VelriFen.UCs;
using VelriFen.ModbusBase;
using VelriFen.ModbusBase.TransRel;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.ModbusBase.RealModule;
using CommManager.CusCls;
using VelriFen.Globals;
using VelriFen.ControllerFrame.Controllers;

using System.Windows.Forms;

namespace CommManager.Controllers
{
    public partial class TreeViewSwitchCon : ControllerBase, IRebootReadLoop
    {
        public override void Initial()
        {
            // The Ctrl2Regi control becomes UiCtrl; if it is not a TreeViewSwitch, UiCtrl becomes
            // null and AddUIEle throws.
            base.UiCtrl = this.Ctrl2Regi as TreeViewSwitch;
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
        protected void AddCtrl2Panel(object para)
        {
        }
        protected void InitialPanelCnt(object para)
        {
        }

        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            TreeViewSwitch tv = this.UiCtrl as TreeViewSwitch;
            tv.AfterSelect += tv_AfterSelect;
        }

        public override void RemoveUIEle(object ctrl)
        {
        }

        public void SwitchToTreeView(TreeViewSwitch tv)
        {


                ushort moduleAddr = (this.LinkModel.SerialPort.Tag as HeadModuleInfo).CommAddrIncre;
                byte readFunCode = (this.LinkModel.SerialPort.Tag as HeadModuleInfo).ReadStatFunCode;
                ModbusHostCmd cmd = HostCmd.GetScanTreeCmd((byte)moduleAddr, readFunCode);
                // The scan command is wrapped in a new MemAddress whose CmdObject is the command,
                // and it is sent only when GetScanTreeCmd returns one.
                MemAddress memAddr = new MemAddress();


                if (cmd != null)
                {
                    memAddr.CmdObject = cmd;
                    this.LinkModel.SendComReadCmd(cmd, memAddr);
                }
            
        }

        

        public override void MsgHandlerBody(CMsg msg)
        {
            // The base handler runs first, before the reply is dispatched by its result.
            base.MsgHandlerBody(msg);


            if (msg.IsPureData)
            {
            }
            else
            {
                ModbusHostCmd cmd = msg.Msg as ModbusHostCmd;
                ModbusSlaveCmd retCmd = msg.RetMsg as ModbusSlaveCmd;

                // The seven listed results are forwarded unchanged to ComCmdResult; any other
                // result is dropped here.
                switch (msg.MessageResult)
                {
                    case global::VelriFen.ModbusBase.EModbusCmdResult.eSucceed:
                        ComCmdResult(msg, cmd, global::VelriFen.ModbusBase.EModbusCmdResult.eSucceed, retCmd);
                        break;
                    case global::VelriFen.ModbusBase.EModbusCmdResult.eSendTimeOut:
                         ComCmdResult(msg, cmd, global::VelriFen.ModbusBase.EModbusCmdResult.eSendTimeOut, retCmd);

                        break;
                    case global::VelriFen.ModbusBase.EModbusCmdResult.eRcvDataFormatErr:
                          ComCmdResult(msg, cmd, global::VelriFen.ModbusBase.EModbusCmdResult.eRcvDataFormatErr, retCmd);
                        break;
                    case global::VelriFen.ModbusBase.EModbusCmdResult.eRcvDataOutTime:
                        ComCmdResult(msg, cmd, global::VelriFen.ModbusBase.EModbusCmdResult.eRcvDataOutTime, retCmd);
                        break;
                    case global::VelriFen.ModbusBase.EModbusCmdResult.eRcvDataCrCErr:
                         ComCmdResult(msg, cmd, global::VelriFen.ModbusBase.EModbusCmdResult.eRcvDataCrCErr, retCmd);
                        break;
                    case global::VelriFen.ModbusBase.EModbusCmdResult.eRcvErrRetCode03:
                        ComCmdResult(msg, cmd, global::VelriFen.ModbusBase.EModbusCmdResult.eRcvErrRetCode03, retCmd);
                        break;
                    case global::VelriFen.ModbusBase.EModbusCmdResult.eRcvErrRetCode04:
                        ComCmdResult(msg, cmd, global::VelriFen.ModbusBase.EModbusCmdResult.eRcvErrRetCode04, retCmd);
                        break;
                    default:
                        break;
                }
            }

        }

        /// <summary>
        /// Each case of this version is empty; a derived controller can override the method to
        /// react to success or to a specific failure.
        /// </summary>
        protected virtual void ComCmdResult(CMsg msg, ModbusHostCmd cmd, EModbusCmdResult result, ModbusSlaveCmd retCmd)
        {
            TreeViewSwitch tv = this.UiCtrl as TreeViewSwitch;

            switch (result)
            {
                case global::VelriFen.ModbusBase.EModbusCmdResult.eSucceed:
                    break;
                case global::VelriFen.ModbusBase.EModbusCmdResult.eSendTimeOut:
                    break;
                case global::VelriFen.ModbusBase.EModbusCmdResult.eRcvDataFormatErr:
                    break;
                case global::VelriFen.ModbusBase.EModbusCmdResult.eRcvDataOutTime:
                    break;
                case global::VelriFen.ModbusBase.EModbusCmdResult.eRcvDataCrCErr:
                    break;
                case global::VelriFen.ModbusBase.EModbusCmdResult.eRcvErrRetCode03:
                    break;
                case global::VelriFen.ModbusBase.EModbusCmdResult.eRcvErrRetCode04:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A null node is allowed, because SetLoopReadInterval then falls back to the tree's
        /// selected node.
        /// </summary>
        public virtual void SelNode(TreeViewSwitch tv, TreeViewNodeToUC node)
        {

            NodeRefInfo.NodeCfg nc = default(NodeRefInfo.NodeCfg);
            if (node != null)
                nc = node.NodeRefInfo.NdCfg;

            this.SetLoopReadInterval(node);
        }



        void tv_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The node is null when the selected node is not a TreeViewNodeToUC, and SelNode
            // handles that case.
            TreeViewNodeToUC node = e.Node as TreeViewNodeToUC;

            TreeViewSwitch tv = sender as TreeViewSwitch;

            this.SelNode(tv, node);
        }


        /// <summary>
        /// Returns the MultiplePortToInter of the HeadModuleInfo in the serial port's Tag; if the
        /// active channel is not a CSeialPortModbus, SerialPort is null and this getter throws.
        /// </summary>
        protected IMPTIBase MPTI
        {
            get{
                HeadModuleInfo hmi = this.LinkModel.SerialPort.Tag as HeadModuleInfo;
                IMPTIBase mptiBase = hmi.MultiplePortToInter;

                return mptiBase;
            }
        }

        void tRemoteMonitor_Tick(object sender, EventArgs e)
        {

            TreeViewSwitch tv = this.UiCtrl as TreeViewSwitch;
            HeadModuleInfo hmi = this.LinkModel.SerialPort.Tag as HeadModuleInfo;

            ushort commAddr = (this.LinkModel.SerialPort.Tag as HeadModuleInfo).CommAddrIncre;

            byte readFunCode = (this.LinkModel.SerialPort.Tag as HeadModuleInfo).ReadStatFunCode;



            ModbusHostCmd pickCmd = VelriFen.ModbusBase.NodeRefInfo.AnalyzeCmd((this.Ctrl2Regi as TreeViewSwitch).SelectedNode as TreeViewNodeToUC);

            // Each tick redraws the tree's instant data through RefreshInstantData.
            tv.RefreshInstantData();
        }

        /// <summary>
        /// Stores a read command for the selected node, with the given interval, in the Tag of the
        /// selected node; the node argument itself is not used.
        /// </summary>
        protected virtual void SetReadCmdAndReadInterval(TreeViewNodeToUC node,int sendInterval)
        {
            TreeViewSwitch tv = this.UiCtrl as TreeViewSwitch;
            ushort commAddr = (this.LinkModel.SerialPort.Tag as HeadModuleInfo).CommAddrIncre;

            byte readFunCode = (this.LinkModel.SerialPort.Tag as HeadModuleInfo).ReadStatFunCode;


            // If AnalyzeCmd returns null, for instance with no usable selection, setting
            // SendInterval throws, so a selected node that AnalyzeCmd can turn into a command must
            // exist.
            ModbusHostCmd hostCmd = VelriFen.ModbusBase.NodeRefInfo.AnalyzeCmd((tv.SelectedNode as TreeViewNodeToUC));
            hostCmd.SendInterval = sendInterval;
            // The command is kept in the Tag of the selected node.
            tv.SelectedNode.Tag = hostCmd;
        }

        public virtual void SetLoopReadInterval(TreeViewNodeToUC node)
        {
            // Passing null, as RebootReadLoop does, uses the tree's current selection.
            if(node == null){
                node = (this.Ctrl2Regi as TreeViewSwitch).SelectedNode as TreeViewNodeToUC;
            }

            // The interval passed on is what the data channel reports from GetRecieveTimeout for
            // recieveBuffLength; a null DataChannel here throws.
            this.SetReadCmdAndReadInterval(node, this.LinkModel.DataChannel.GetRecieveTimeout(recieveBuffLength));
        }

        /// <summary>
        /// Rebuilds the stored read command for the current selection; deviceInfo is not read.
        /// </summary>
        public void RebootReadLoop(object deviceInfo)
        {
            this.SetLoopReadInterval(null);
        }
    }
}
