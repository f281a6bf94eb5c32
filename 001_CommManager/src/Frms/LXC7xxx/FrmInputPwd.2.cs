/*
 * Form for entering the calibration password, derived from FrmBaseController, with a logon button
 * handler and a second button handler.
 */
using System;
using System.Windows.Forms;

using VelriFen.Frms;
using VelriFen.UCs;

namespace CommManager.Frms.LXC7xxx
{
    /// <summary>
    /// 输入校表密码窗口
    /// </summary>
    public class FrmInputPwd : FrmBaseController
    {
        /// <summary>
        /// Designer dispose pattern: managed components are released only when disposing is true,
        /// and base.Dispose always follows.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {             
        }
        public FrmInputPwd()
        {
        }

        private void btnLogon_Click(object sender, EventArgs e)
        {
        }

        private void button1_Click(object sender, EventArgs e)
        {
        }        
    }
}
