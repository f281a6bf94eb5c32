/*
 * A modal password prompt with a four-character masked text box and two buttons. The confirm
 * button sets DialogResult to OK and closes the form, but only after any UI validation rules
 * stored in its Tag pass. The other button closes the form with Cancel.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VelriFen.Frms;

namespace CommManager.Frms.LXC7xxx
{
    public class FrmInputPwd : FrmBaseController
    {
        private TextBox textBox8;
        private Button button1;
        private Button btnLogon;
        public Label label1;
        private IContainer components = null;


        public FrmInputPwd()
        {
            InitializeComponent();
        }

        private void btnLogon_Click(object sender, EventArgs e)
        {
            // The button's Tag is read as a Hashtable. Rules run only when the table has an
            // "UIVali" entry, and a failed check returns before DialogResult is set, so the dialog
            // stays open.
            Hashtable htUIValidate = (sender as Control).Tag as Hashtable;
            if (htUIValidate.Contains("UIVali"))
            {
                if (!env.UIValidateMan.Validate(htUIValidate, false))
                    return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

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
            this.label1 = new System.Windows.Forms.Label();
            this.textBox8 = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.btnLogon = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(113, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "请输入工程师密码：";
            // 
            // textBox8
            // 
            this.textBox8.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.textBox8.Location = new System.Drawing.Point(81, 41);
            this.textBox8.MaxLength = 4;
            this.textBox8.Name = "textBox8";
            this.textBox8.PasswordChar = '*';
            this.textBox8.Size = new System.Drawing.Size(108, 21);
            this.textBox8.TabIndex = 7;
            this.textBox8.Tag = "Cnt/Current password txt";
            // 
            // button1
            // 
            this.button1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.button1.Location = new System.Drawing.Point(131, 77);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(83, 27);
            this.button1.TabIndex = 9;
            this.button1.Tag = "";
            this.button1.Text = "取消";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // btnLogon
            // 
            this.btnLogon.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnLogon.Location = new System.Drawing.Point(42, 77);
            this.btnLogon.Name = "btnLogon";
            this.btnLogon.Size = new System.Drawing.Size(83, 27);
            this.btnLogon.TabIndex = 8;
            this.btnLogon.Tag = "Cnt/通用密码输入确认";
            this.btnLogon.Text = "确认";
            this.btnLogon.UseVisualStyleBackColor = true;
            this.btnLogon.Click += new System.EventHandler(this.btnLogon_Click);
            // 
            // FrmInputPwd
            // 
            this.AcceptButton = this.btnLogon;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(271, 116);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btnLogon);
            this.Controls.Add(this.textBox8);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.Name = "FrmInputPwd";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "密码输入";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
