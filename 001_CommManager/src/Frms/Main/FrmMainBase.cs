/*
 * Base main window that registers its handle for device notifications through Win32DeviceOp with
 * HIDGuid. When a device arrives or its removal completes, it broadcasts an
 * MT_toolprocess_update_image message with content UpdateUSB to env.UIMsgInPipe.
 */
using System;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI;
using VelriFen.Frms;
using VelriFen;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.ControllerFrame;
using VelriFen.Globals;
using VelriFen.NetWork;
using VelriFen.QForA;
using USBOperation;
using PeldeZa.CusClass;
using VelriFen.WorkFlow;


namespace CommManager.Frms.Main
{
    /// <summary>
    /// 主窗口
    /// </summary>
    public class FrmMainBase : FrmBaseController
    {
        private System.ComponentModel.IContainer components = null;

        public FrmMainBase()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registration needs the window handle, which the constructor does not yet have, so it is
        /// done here after base.OnHandleCreated.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Win32DeviceOp.RegisterForUsbEvents(base.Handle, Win32DeviceOp.HIDGuid);
        }

        protected override void WndProc(ref Message m)
        {
            // Base processing runs first; among device-change messages, only the arrival and
            // removal-complete codes in WParam lead to a broadcast.
            base.WndProc(ref m);
            if (m.Msg == Win32DeviceOp.WM_DEVICECHANGE)
            {
                switch (m.WParam.ToInt32())
                {
                    case Win32DeviceOp.DBT_DEVICEARRIVAL:
                    case Win32DeviceOp.DBT_DEVICEREMOVECOMPLETE:
                        CMsg msgWarnImage = new CMsg();
                        msgWarnImage.MsgType = EMsgType.MT_toolprocess_update_image;
                        msgWarnImage.MsgContent = "UpdateUSB";
                        env.UIMsgInPipe.BroadcastMsg(msgWarnImage);
                        break;
                }
            }
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "FrmMainBase";
        }

        #endregion



    }
}
