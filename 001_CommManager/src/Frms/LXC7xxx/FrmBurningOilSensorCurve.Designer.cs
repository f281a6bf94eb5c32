namespace CommManager.Frms.LXC7xxx
{
    partial class FrmBurningOilSensorCurve
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.updownResis)).BeginInit();
            this.SuspendLayout();
            // 
            // ucxIntervalEqualPic1
            // 
            this.ucxIntervalEqualPic1.YMax = 255;
            this.ucxIntervalEqualPic1.YMaxOriginal = 255;
            // 
            // label2
            // 
            this.label2.Size = new System.Drawing.Size(11, 12);
            this.label2.Text = "%";
            // 
            // label1
            // 
            this.label1.Size = new System.Drawing.Size(152, 16);
            this.label1.Text = "燃油液位传感器曲线";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(38, 278);
            this.label3.Click += new System.EventHandler(this.label3_Click);
            // 
            // lblXValue
            // 
            this.lblXValue.Location = new System.Drawing.Point(133, 245);
            // 
            // label4
            // 
            this.label4.Size = new System.Drawing.Size(11, 12);
            this.label4.Text = "%";
            // 
            // txtYkPa
            // 
            this.txtYkPa.Visible = false;
            // 
            // label5
            // 
            this.label5.Visible = false;
            // 
            // txtYBar
            // 
            this.txtYBar.Location = new System.Drawing.Point(335, 269);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(388, 284);
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            // 
            // updownResis
            // 
            this.updownResis.Location = new System.Drawing.Point(131, 274);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(176, 283);
            // 
            // FrmBurningOilSensorCurve
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(618, 327);
            this.Name = "FrmBurningOilSensorCurve";
            this.Text = "燃油液位传感器编辑";
            this.Load += new System.EventHandler(this.FrmBurningOilSensorCurve_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.updownResis)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
