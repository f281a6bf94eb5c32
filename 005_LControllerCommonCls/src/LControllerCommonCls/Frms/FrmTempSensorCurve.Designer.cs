namespace LControllerCommonCls.Frms
{
    partial class FrmTempSensorCurve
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
            this.ucxIntervalEqualPic1 = new pictureView.Pic2D.C2DPicSingleTargetPt();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lblXAxisName = new System.Windows.Forms.Label();
            this.flpX = new System.Windows.Forms.FlowLayoutPanel();
            this.lblXValue = new System.Windows.Forms.Label();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.txtYkPa = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtYBar = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // ucxIntervalEqualPic1
            // 
            this.ucxIntervalEqualPic1.Location = new System.Drawing.Point(20, 27);
            this.ucxIntervalEqualPic1.Name = "ucxIntervalEqualPic1";
            this.ucxIntervalEqualPic1.Size = new System.Drawing.Size(559, 227);
            this.ucxIntervalEqualPic1.XCoordinateUnitPercent = 0.125D;
            this.ucxIntervalEqualPic1.YMax = 250D;
            this.ucxIntervalEqualPic1.pointEvent += new pictureView.Pic2D.C2DPicSingleTargetPt.PointEventHandler(this.ucxIntervalEqualPic1_pointEvent);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 8);
            this.label1.Name = "label1";
            this.label1.Text = "温度传感器曲线";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(0, 27);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(17, 12);
            this.label2.Text = "℃";
            // 
            // lblXAxisName
            // 
            this.lblXAxisName.AutoSize = true;
            this.lblXAxisName.Location = new System.Drawing.Point(580, 240);
            this.lblXAxisName.Name = "lblXAxisName";
            this.lblXAxisName.Text = "Ω";
            // 
            // flpX
            // 
            this.flpX.Location = new System.Drawing.Point(20, 256);
            this.flpX.Name = "flpX";
            this.flpX.Size = new System.Drawing.Size(580, 28);
            // 
            // lblXValue
            // 
            this.lblXValue.Location = new System.Drawing.Point(20, 295);
            this.lblXValue.Name = "lblXValue";
            this.lblXValue.Size = new System.Drawing.Size(100, 12);
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new System.Drawing.Point(130, 290);
            this.numericUpDown1.Maximum = new decimal(new int[] { 250, 0, 0, 0 });
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(60, 21);
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(196, 295);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(17, 12);
            this.label4.Text = "℃";
            // 
            // txtYkPa
            // 
            this.txtYkPa.Location = new System.Drawing.Point(225, 290);
            this.txtYkPa.Name = "txtYkPa";
            this.txtYkPa.ReadOnly = true;
            this.txtYkPa.Size = new System.Drawing.Size(50, 21);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(281, 295);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(17, 12);
            this.label5.Text = "℉";
            // 
            // txtYBar
            // 
            this.txtYBar.Location = new System.Drawing.Point(310, 290);
            this.txtYBar.Name = "txtYBar";
            this.txtYBar.ReadOnly = true;
            this.txtYBar.Size = new System.Drawing.Size(50, 21);
            this.txtYBar.Visible = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(366, 295);
            this.label6.Name = "label6";
            this.label6.Text = "bar";
            this.label6.Visible = false;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(442, 288);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(71, 23);
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(519, 288);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(71, 23);
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmTempSensorCurve
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(618, 327);
            this.Controls.Add(this.ucxIntervalEqualPic1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblXAxisName);
            this.Controls.Add(this.flpX);
            this.Controls.Add(this.lblXValue);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtYkPa);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtYBar);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.Name = "FrmTempSensorCurve";
            this.Text = "温度传感器编辑";
            this.Load += new System.EventHandler(this.FrmTempSensorCurve_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected pictureView.Pic2D.C2DPicSingleTargetPt ucxIntervalEqualPic1;
        protected System.Windows.Forms.Label label1;
        protected System.Windows.Forms.Label label2;
        protected System.Windows.Forms.Label lblXAxisName;
        private System.Windows.Forms.FlowLayoutPanel flpX;
        protected System.Windows.Forms.Label lblXValue;
        protected System.Windows.Forms.NumericUpDown numericUpDown1;
        protected System.Windows.Forms.Label label4;
        protected System.Windows.Forms.TextBox txtYkPa;
        protected System.Windows.Forms.Label label5;
        protected System.Windows.Forms.TextBox txtYBar;
        protected System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
