/*
 * A small user control that pairs a check box with a color swatch, one row per channel. CIDMsg,
 * Checked and ViewColor pass straight through to the child controls, while CID and SID are plain
 * stored values. Picking a color in the dialog and toggling the check box both raise
 * colorOrSelChanged with this control as sender. One handler can therefore react to either change
 * by reading Checked and ViewColor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace pictureView
{
    public class CCheckPointSelect : UserControl
    {
        /// <summary>
        /// Subscribers get no detail about which change happened, only this control as sender.
        /// </summary>
        public event EventHandler colorOrSelChanged;

        /// <summary>
        /// These defaults stay in place until the owner assigns CID and SID.
        /// </summary>
        protected int cid = -1;
        protected String sID = "xxx";

        private System.Windows.Forms.CheckBox checkBox1;
        private CColorChanger cColorChanger1;
        /// <summary>
        /// ID 信息, 对应 id_msg
        /// </summary>
        public string CIDMsg
        {
            set
            {
                this.checkBox1.Text = value;
            }
            get
            {
                return this.checkBox1.Text;
            }
        }

        /// <summary>
        /// 当前对应Channel ID, 对应 id_run
        /// </summary>
        public int CID
        {
            set
            {
                cid = value;
            }
            get
            {
                return cid;
            }
        }

        public String SID
        {
            set
            {
                this.sID = value;
            }
            get
            {
                return sID;
            }
        }

        /// <summary>
        /// 是否选中当前通道
        /// </summary>
        public bool Checked
        {
            // Assigning a different value fires CheckBox.CheckedChanged, so colorOrSelChanged is
            // raised for changes made in code as well as for clicks.
            set
            {
                this.checkBox1.Checked = value;
            }
            get
            {
                return this.checkBox1.Checked;
            }
        }

        /// <summary>
        /// 当前通道对应显示曲线的颜色(改变背景颜色)
        /// </summary>
        public Color ViewColor
        {
            // Assigning the color here raises no event; only a color confirmed in the dialog does.
            set
            {
                cColorChanger1.BackColor = value;
            }
            get
            {
                return cColorChanger1.BackColor;
            }
        }

        /// <summary>
        /// Component 对象
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public CCheckPointSelect()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 改变颜色
        /// </summary>
        private void cColorChanger1_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                ColorDialog colorDlg = new ColorDialog();
                // The swatch color and the event change only when the user confirms with OK;
                // cancelling leaves everything as it was. Any exception, including one thrown by a
                // subscriber, is caught and dropped here.
                if (colorDlg.ShowDialog() == DialogResult.OK)
                {
                    cColorChanger1.BackColor = colorDlg.Color;
                    // 触发Changed消息
                    if (this.colorOrSelChanged != null)
                    {
                        this.colorOrSelChanged(this, new EventArgs());
                    }
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 选中状态改变后的触发函数
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // 触发Changed消息
                if (this.colorOrSelChanged != null)
                {
                    // As with the color pick, an exception thrown by a subscriber is caught and
                    // does not leave this handler.
                    this.colorOrSelChanged(this, new EventArgs());
                }
            }
            catch { }
        }

        private void CCheckPointSelect_Load(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer component container is released here before the base class
            // disposes the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Component手写代码
        private void InitializeComponent()
        {
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.cColorChanger1 = new pictureView.CColorChanger();
            this.SuspendLayout();
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(25, 1);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(78, 16);
            this.checkBox1.TabIndex = 0;
            this.checkBox1.Text = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // cColorChanger1
            // 
            this.cColorChanger1.BackColor = System.Drawing.Color.Red;
            this.cColorChanger1.Location = new System.Drawing.Point(3, 1);
            this.cColorChanger1.Name = "cColorChanger1";
            this.cColorChanger1.Size = new System.Drawing.Size(21, 15);
            this.cColorChanger1.TabIndex = 1;
            this.cColorChanger1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.cColorChanger1_MouseClick);
            // 
            // CCheckPointSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.cColorChanger1);
            this.Controls.Add(this.checkBox1);
            this.Name = "CCheckPointSelect";
            this.Size = new System.Drawing.Size(158, 19);
            this.Load += new System.EventHandler(this.CCheckPointSelect_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }
}
