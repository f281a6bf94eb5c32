/*
 * Temperature variant of the general sensor-curve editor. It sets the picture's X range to 480,
 * the spinner maximum to 250 and the Celsius/Fahrenheit labels, and it adds a Fahrenheit readout
 * to the spinner handler.
 */
using System;
using System.Windows.Forms;
using VelriFen.AppConcreate;

using pictureView;

namespace CommManager.Frms.LXC7xxx
{
    public class FrmTempSensorCurve : FrmGeneralSensorCurve
    {
        private System.ComponentModel.IContainer components = null;

        public FrmTempSensorCurve()
        {
            InitializeComponent();
        }

        private void FrmTempSensorCurve_Load(object sender, EventArgs e)
        {
        }

        protected override void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                base.numericUpDown1_ValueChanged(sender, e);
                // After the base handling, this shows C × 1.8 + 32 truncated toward zero in the
                // reused txtYkPa box. For example, 37 gives 98.6 and displays 98.
                txtYkPa.Text = ((int)((double)numericUpDown1.Value * 1.8 + 32)).ToString();
            }
            catch (Exception exp)
            {
                env.LogWraper.WriteLogWithTime("numericUpDown1_ValueChanged:" + exp.Message);
            }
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
            pictureView.CDrawPointCircle cDrawPointCircle1 = new pictureView.CDrawPointCircle();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.updownResis)).BeginInit();
            this.SuspendLayout();
            // 
            // ucxIntervalEqualPic1
            // 
            cDrawPointCircle1.Color = System.Drawing.Color.Red;
            cDrawPointCircle1.DrawPointType = pictureView.EDrawPointType.Circle;
            cDrawPointCircle1.Radius = 4;
            this.ucxIntervalEqualPic1.DrawPointStyle = cDrawPointCircle1;
            this.ucxIntervalEqualPic1.Location = new System.Drawing.Point(20, 27);
            this.ucxIntervalEqualPic1.Size = new System.Drawing.Size(559, 230);
            this.ucxIntervalEqualPic1.XCoordinateUnitPercent = 0.125D;
            this.ucxIntervalEqualPic1.XMax = 480D;
            this.ucxIntervalEqualPic1.XMaxOriginal = 480D;
            // 
            // label2
            // 
            this.label2.Size = new System.Drawing.Size(17, 12);
            this.label2.Text = "℃";
            // 
            // label1
            // 
            this.label1.Text = "温度传感器曲线";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(442, 284);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(519, 284);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(43, 279);
            // 
            // lblXValue
            // 
            this.lblXValue.Location = new System.Drawing.Point(136, 255);
            this.lblXValue.Size = new System.Drawing.Size(41, 12);
            this.lblXValue.Text = "0 0hms";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(236, 283);
            this.label4.Size = new System.Drawing.Size(17, 12);
            this.label4.Text = "℃";
            // 
            // txtYkPa
            // 
            this.txtYkPa.Location = new System.Drawing.Point(267, 273);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(303, 283);
            this.label5.Size = new System.Drawing.Size(17, 12);
            this.label5.Text = "℉";
            // 
            // txtYBar
            // 
            this.txtYBar.Location = new System.Drawing.Point(332, 274);
            this.txtYBar.Visible = false;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(395, 260);
            this.label6.Visible = false;
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new System.Drawing.Point(191, 274);
            this.numericUpDown1.Maximum = new decimal(new int[] {
            250,
            0,
            0,
            0});
            // 
            // updownResis
            // 
            this.updownResis.Location = new System.Drawing.Point(126, 274);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(172, 282);
            // 
            // FrmTempSensorCurve
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(618, 327);
            this.MaximizeBox = false;
            this.Name = "FrmTempSensorCurve";
            this.Text = "温度传感器编辑";
            this.Load += new System.EventHandler(this.FrmTempSensorCurve_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.updownResis)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
