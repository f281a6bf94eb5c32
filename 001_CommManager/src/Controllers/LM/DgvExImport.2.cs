/*
 * Hooks the export and import buttons for history alert records to two click handlers. Each
 * handler looks up the record grid on the LibOilUI form and the "DeviceExtend" entry of the link
 * model's DataRecorder, then reads that entry's "renameTab3" string.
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
using VelriFen.Frms;
using VelriFen.ControllerFrame.MemAddrExWithMsg;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.MemBaseEx;
using LXC7000RViewer.Forms;

namespace CommManager.Controllers.LM
{
    public partial class DgvExImport : ControlClickCon
    {
        public override void AddUIEle(object ctrl, System.Collections.Hashtable ctrlDic)
        {
            this.btnExportHisAldt.Click += this.btnExportHisAlertion_Click;
            this.btnImportHisAldt.Click += this.btnImportHisAlertion_Click;
        }
        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
        }

        private void btnExportHisAlertion_Click(object sender, EventArgs e)
        {
            // The as-cast gives null unless the form object is a LibOilUI, and reading DGVRecord
            // then throws; likewise, a DataRecorder entry that is not a __DeviceExtend makes the
            // "renameTab3" lookup throw.
            DataGridView dgv = (this.LinkModelOftenLogic.OftenLogicUiFrmObj as LibOilUI).DGVRecord;

            __DeviceExtend deviceExtend = this.LinkModel.DataRecorder["DeviceExtend"] as __DeviceExtend;

            

            String deviceExtendStr = deviceExtend["renameTab3"] as string;
        }

        private void btnImportHisAlertion_Click(object sender, EventArgs e)
        {
            DataGridView dgv = (this.LinkModelOftenLogic.OftenLogicUiFrmObj as LibOilUI).DGVRecord;

            __DeviceExtend deviceExtend = this.LinkModel.DataRecorder["DeviceExtend"] as __DeviceExtend;

            String deviceExtendStr = deviceExtend["renameTab3"] as string;
        }
    }
}
