using System;
using System.Windows.Forms;
using VelriFen.Frms;
using VelriFen.ControllerFrame;
using VelriFen;
using VelriFen.UCs;
using VelriFen.Globals;
using VelriFen.DataBase;
using VelriFen.WorkFlow;  

namespace CommManager.Frms.Main
{
    /// <summary>
    /// 主窗体父类　dinsert20130321
    /// </summary>
    public class FrmMainBase : FrmBaseController
    {
        /// <summary>
        /// Disposes designer components first, then lets the base form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Empty, so the base main form has no designer controls of its own.
        /// </summary>
        private void InitializeComponent()
        {
        }
        /// <summary>
        /// The constructor does not call InitializeComponent.
        /// </summary>
        public FrmMainBase()
        {    
        }

        /// <summary>
        /// 改变任务栏图标显示内容
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleCreated(EventArgs e)
        {
        }

        /// <summary>
        /// Overrides WndProc and passes every message on to the base window handling.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
        }
    }
}
