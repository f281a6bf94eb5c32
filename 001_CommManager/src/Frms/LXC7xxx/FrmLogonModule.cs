using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VelriFen.Frms;
using VelriFen.Globals;
using VelriFen.ModbusBase;
using CommManager.CusCls;
using VelriFen.ControllerFrame;
using VelriFen.WorkFlow;

namespace CommManager.Frms.LXC7xxx
{
    /// <summary>
    /// Logon form. The typed password is written to the controller and its password status read
    /// back; logonSucceed or logonFailed then runs with afterPara.
    /// </summary>
    public class FrmLogonModule : FrmBaseController
    {
        #region 重载/非自动生成
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        #region 自动生成
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtPwd = new System.Windows.Forms.TextBox();
            this.btnLogon = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 17);
            this.label1.Name = "label1";
            this.label1.Text = "请输入密码：";
            // The box is bound to the current password in memory, which the logon writes.
            this.txtPwd.Location = new System.Drawing.Point(81, 41);
            this.txtPwd.MaxLength = 4;
            this.txtPwd.Name = "txtPwd";
            this.txtPwd.PasswordChar = '*';
            this.txtPwd.Size = new System.Drawing.Size(108, 21);
            this.txtPwd.Tag = "Cnt/Current password txt";
            this.btnLogon.Location = new System.Drawing.Point(94, 77);
            this.btnLogon.Name = "btnLogon";
            this.btnLogon.Size = new System.Drawing.Size(83, 27);
            this.btnLogon.Text = "登录";
            this.btnLogon.Click += new System.EventHandler(this.btnLogon_Click);
            this.AcceptButton = this.btnLogon;
            this.ClientSize = new System.Drawing.Size(271, 116);
            this.Controls.Add(this.btnLogon);
            this.Controls.Add(this.txtPwd);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.Name = "FrmLogonModule";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "登录";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtPwd;
        private System.Windows.Forms.Button btnLogon;
        #endregion

        #region 构造函数
        public FrmLogonModule()
            : base()
        {
            ;
            InitializeComponent();
            if (SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("LinkModel"))
                LinkModel = SpringIoc.Cxt["LinkModel"] as LinkModel;
            if (SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("LinkModelOftenLogic"))
                LinkModelOftenLogic = SpringIoc.Cxt["LinkModelOftenLogic"] as LinkModelOftenLogic;
        }
        #endregion

        /// <summary>
        /// 测试的按钮，不要再调用了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button27_Click(object sender, EventArgs e)
        {
            // This closes with OK and no device check.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        public virtual LinkModel LinkModel { get; set; }
        public virtual LinkModelOftenLogic LinkModelOftenLogic { get; set; }

        /// <summary>
        /// Handed to logonSucceed or logonFailed as their para.
        /// </summary>
        public object afterPara = null;
        /// <summary>
        /// Run in this form's thread after the controller accepted the password.
        /// </summary>
        public afterProcess logonSucceed = null;
        /// <summary>
        /// Run in this form's thread after the logon failed.
        /// </summary>
        public afterProcess logonFailed = null;

        /// <summary>
        /// 点击进入，在这个函数里面进行权限认证
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLogon_Click(object sender, EventArgs e)
        {
            if (this.LinkModel != null && this.LinkModelOftenLogic != null)
            {
                // The password typed here is already in memory through the box's binding.
                LinkModelOftenLogic.LogonController(LinkModel, new afterProcess(afterLogon), afterPara);
            }

        }

        /// <summary>
        /// 通讯委托的使用
        /// </summary>
        /// <param name="para"></param>
        /// <param name="retPara"></param>
        protected void afterLogon(object para, object retPara)
        {
            #region 命令执行返回
            object[] rets = (object[])retPara;
            // The controller took the password when the exchange succeeded and the password
            // status read back is a logged-on level (above 0).
            bool bSucceed = (EModbusCmdResult)rets[0] == EModbusCmdResult.OK && (ushort)rets[1] > 0;
            afterProcess done = bSucceed ? logonSucceed : logonFailed;
            #endregion
            if (done != null)
                this.Invoke(done, afterPara, retPara);
        }
    }
}
