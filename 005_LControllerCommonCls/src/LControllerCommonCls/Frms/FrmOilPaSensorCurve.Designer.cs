namespace LControllerCommonCls.Frms
{
    partial class FrmOilPaSensorCurve
    {
        private System.ComponentModel.IContainer components = null;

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
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // ucxIntervalEqualPic1
            // 
            this.ucxIntervalEqualPic1.Size = new System.Drawing.Size(562, 227);
            this.ucxIntervalEqualPic1.YCoordinateUnitPercent = 0.125;
            this.ucxIntervalEqualPic1.YMax = 200D;
            // 
            // label2
            // 
            this.label2.Size = new System.Drawing.Size(23, 12);
            this.label2.Text = "PSI";
            // 
            // label1
            // 
            this.label1.Text = "油压传感器曲线";
            // 
            // label4
            // 
            this.label4.Size = new System.Drawing.Size(23, 12);
            this.label4.Text = "PSI";
            // 
            // label5
            // 
            this.label5.Size = new System.Drawing.Size(23, 12);
            this.label5.Text = "kPa";
            // 
            // txtYBar
            // 
            this.txtYBar.Visible = true;
            // 
            // label6
            // 
            this.label6.Visible = true;
            // 
            // FrmOilPaSensorCurve
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(618, 327);
            this.MaximizeBox = false;
            this.Name = "FrmOilPaSensorCurve";
            this.Text = "油压传感器编辑";
            this.Load += new System.EventHandler(this.FrmOilPaSensorCurve_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
