using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using Spring.Context;
using Spring.Context.Support;
using LControllerCommonCls.WorkFlow;
using LControllerCommonCls.CusCls;

namespace LControllerCommonCls.Frms
{
    /// <summary>
    /// 密码修改窗口
    /// </summary>
    public class FrmPwdChange : FrmBaseLocal
    {
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txtNewPwd = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtNewPwdAgain = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(37, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "输入新密码：";
            // 
            // txtNewPwd
            // 
            this.txtNewPwd.Location = new System.Drawing.Point(137, 20);
            this.txtNewPwd.Name = "txtNewPwd";
            this.txtNewPwd.Size = new System.Drawing.Size(102, 21);
            this.txtNewPwd.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 54);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label2.Size = new System.Drawing.Size(101, 12);
            this.label2.TabIndex = 0;
            this.label2.Text = "再次输入新密码：";
            // 
            // txtNewPwdAgain
            // 
            this.txtNewPwdAgain.Location = new System.Drawing.Point(137, 49);
            this.txtNewPwdAgain.Name = "txtNewPwdAgain";
            this.txtNewPwdAgain.Size = new System.Drawing.Size(102, 21);
            this.txtNewPwdAgain.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(125, 90);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(54, 22);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(185, 90);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(54, 22);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmPwdChange
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(261, 124);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtNewPwdAgain);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtNewPwd);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FrmPwdChange";
            this.Text = "密码修改";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (txtNewPwdAgain.Text != txtNewPwd.Text)
                {
                    MessageBox.Show("两次输入密码不正确，请重新输入。");
                    return;
                }
                //不同用户类型不能使用相同密码
                string engineerPwd = env.AppCfgFile.GetValue("工程师");
                string technologyerPwd = env.AppCfgFile.GetValue("技术员");
                string operaterPwd = env.AppCfgFile.GetValue("操作员");
                if ((strChangeType == "工程师" && (txtNewPwd.Text == operaterPwd 
                    || txtNewPwd.Text == technologyerPwd)) 
                    || (strChangeType == "技术员" && (txtNewPwd.Text == engineerPwd 
                    || txtNewPwd.Text == operaterPwd)) 
                    || (strChangeType == "操作员" && (txtNewPwd.Text == engineerPwd
                    || txtNewPwd.Text == technologyerPwd)))
                {
                    MessageBox.Show(res.GetString("该密码已经被使用。")); 
                    return;
                }//if
                this.DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                env.WriteLogWithTime("btnOK_Click:" + ex.Message);
            }
        }//btnOK_Click

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }//btnCancel_Click

        private Label label1;
        public TextBox txtNewPwdAgain;
        private TextBox txtNewPwd;
        private Label label2;
        private Button btnOK;
        private Button btnCancel;
        /// <summary>
        /// 修改的用户类型
        /// </summary>
        public string strChangeType = "工程师";
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// 密码修改窗口的构造函数
        /// </summary>

        public FrmPwdChange()
        {
            InitializeComponent();
        }//constructor

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
