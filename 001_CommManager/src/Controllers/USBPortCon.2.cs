/*
 * Fills this controller's DataSource with the USB device list an FRUSBDeviceManager returns for
 * USBVid, and keeps VID/PID and the last selection in step with a global USBPortCon.
 * MsgHandlerBody rebuilds the list on a form-loading message. On a status-refresh message it also
 * makes the manager rescan first, then calls the IRebootReadLoop in RebootReadLoop with this
 * controller. The selection handler finds the global controller registered under CtrlName and
 * this.Text and switches its VID/PID between the fixed pair and FuncServices.UsbF's pair depending
 * on the selection text. It then rotates the last-selected text through IntConGlobals.LastSelSBMT.
 * USBDeMan must be set before either message and RebootReadLoop before a refresh, since both are
 * dereferenced without checks.
 */
using System;
using VelriFen.ControllerFrame;
using VelriFen.WorkFlow;
using VelriFen.UCs;
using VelriFen.Services;
using System.Resources;
using System.Globalization;
using System.Windows.Forms;
using VelriFen.ControllerFrame.Controllers;
using CommManager.CusCls;
using Taldevo.Dictionary;
using Microsoft.Win32;
using CommManager.DTUStruct;

namespace CommManager.Controllers
{
    public partial class USBPortCon : ControllerBase
    {
        #region 公开接口
        #region 控件处理
        /// <summary>
        /// AddUIEle and RemoveUIEle override the base hooks without calling them and ignore their
        /// arguments.
        /// </summary>
        public override void AddUIEle(object ctrl, System.Collections.Hashtable ctrlDic)
        {
        }
        public override void RemoveUIEle(object ctrl)
        {
        }
        #endregion
        #region IUSBFind
        #region USB接收处理对象
        public USBDataChannel USBDataCh { get; set; }
        #endregion
        #region USB定位标志
        /// <summary>
        /// USB定位标志
        /// </summary>
        public int USBVid
        {
            get;
            set;
        }
        /// <summary>
        /// USB定位标志
        /// </summary>
        public int USBPid
        {
            get;
            set;
        }
        #endregion
        /// <summary>
        /// Holds the value IntConGlobals.LastSelSBMT had before the latest selection change; it is
        /// written at the end of USBPortCon_SelectedIndexChanged on the global controller.
        /// </summary>
        public string LastSelStringPersistent
        {
            get;
            set;
        }
        public string UsbDeviceType
        {
            get;
            set;
        }
        /// <summary>
        /// Dereferenced without a null check in every status-refresh message, so it must be
        /// assigned before the first refresh.
        /// </summary>
        public IRebootReadLoop RebootReadLoop
        {
            get;
            set;
        }
        #endregion
        private void USBPortCon_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The controller updated below is the global one found by CtrlName and this.Text,
            // which may be a different instance from this. If none is registered, the handler
            // returns before changing any state.
            USBPortCon cmbMain = (USBPortCon)ControlContainer.GetGlobalCtrl(CtrlName, this.Text);//全局变量里查找key为 USBPort的USBPortCon
            if (cmbMain == null)
                return;
            USBPortCon CmbControler = cmbMain;
            // When the static SelectItemString equals this literal, the global controller takes
            // this instance's fixed VID/PID.
            if (USBPortCon.SelectItemString == "定位安装端口")
            {
                CmbControler.USBVid = this.USBVidFix;
                CmbControler.USBPid = this.USBPidFix;
            }
            else if (CmbControler.LastSelStringPersistent == "定位安装端口")
            {
                // Otherwise, if the text stored by the previous call equals that literal, the
                // global VID/PID revert to FuncServices.UsbF's values. This check reads
                // LastSelStringPersistent before the assignment below overwrites it.
                CmbControler.USBVid = FuncServices.UsbF.VID;
                CmbControler.USBPid = FuncServices.UsbF.PID;
            }
            // Order matters: the old global value is saved before this.Text replaces it. Example:
            // if LastSelSBMT is "A" and this.Text is "B", afterwards LastSelStringPersistent is
            // "A" and LastSelSBMT is "B".
            CmbControler.LastSelStringPersistent = IntConGlobals.LastSelSBMT;
            IntConGlobals.LastSelSBMT = this.Text;
        }
        #region USB数据处理接收单元
        public override void MsgHandlerBody(CMsg msg)
        {
            switch (msg.MHType)
            {
                case CMsg.MSGH_TYPE.MSGH_FORM_LOADING:
                    {
                        this.USBDePath.Clear();//防止 数据库变动导致 usbdeview工具段了 但是本地依然处于打开状态
                        // SelLoading is static and is true only while DataSource is replaced and
                        // the last selection restored. Nothing resets it if GetDeviceList or
                        // SetLastSelToCmb throws.
                        USBPortCon.SelLoading = true;
                        FRUSBDeviceManager de = USBDeMan;
                        this.DataSource = de.GetDeviceList(this.USBVid);
                        USBPortCon.SetLastSelToCmb(this);
                        USBPortCon.SelLoading = false;
                        return;
                    }
                case CMsg.MSGH_TYPE.MSGH_STATUS_REFRESH:
                    {
                        FRUSBDeviceManager de = USBDeMan;
                        // Unlike the loading case, the manager rescans before the list is fetched,
                        // SelLoading is not raised and USBDePath is not cleared.
                        de.RefreshDeviceList();
                        this.DataSource = de.GetDeviceList(this.USBVid);
                        USBPortCon.SetLastSelToCmb(this);
                        // Passes this controller as deviceInfo; a null RebootReadLoop throws here
                        // after the list has already been rebound.
                        this.RebootReadLoop.RebootReadLoop(this);
                        return;
                    }
                case CMsg.MSGH_TYPE.MSGH_EX_HARDWARE_CHANGE:
                    {
                        // Hardware-change and all other message types leave the list and the
                        // selection untouched.
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
        #endregion
        #region 内部函数
        /// <summary>
        /// Not null-checked; both handled message cases call into it directly.
        /// </summary>
        public FRUSBDeviceManager USBDeMan
        {
            get;
            set;
        }
        #region 排序函数

        /// <summary>
        /// Builds a sort key from the text after the last '#' in USBPath, parsed as hexadecimal
        /// with the current culture. Example: a tail of 1a gives 26 and ff gives 255. Non-hex text
        /// such as zz, an empty tail, or more than eight hex digits (uint overflow) gives 0. With
        /// no '#', LastIndexOf returns -1, so the whole path is parsed, and a null USBPath throws
        /// before parsing.
        /// </summary>
        protected uint sortUsbDe(DeviceViewItem d)
        {
            uint para;
            if (!uint.TryParse(d.USBPath.Substring(d.USBPath.LastIndexOf('#') + 1), System.Globalization.NumberStyles.HexNumber,
                System.Globalization.CultureInfo.CurrentCulture, out para))
                para = 0;
            return para;
        }
        #region 得到现有的USB列表
        /// <summary>
        /// Takes the combo box as object and does nothing with it.
        /// </summary>
        protected void LoadHIDToCommbox(object cmb)
        {
        }
        #endregion


        #endregion
        #endregion
        #endregion
    }
}
