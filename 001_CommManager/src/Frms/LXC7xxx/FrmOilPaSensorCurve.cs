/*
 * Reuses the temperature-curve editor for an oil-pressure curve by changing the axis limits, the
 * labels and the value conversions. The inherited yArr holds the curve in the spinner's units. The
 * picture's own yArr holds the same values passed through PhysicsTransform.OilPaTransform from
 * unit 1 to unitIdx. Loading fills the picture from yArr, editing the spinner writes both arrays
 * for the selected point, and point events convert the picture's value back with the two unit
 * arguments swapped. Each handler logs its exceptions and does not rethrow them.
 */
using System;
using System.Windows.Forms;
using VelriFen.AppConcreate;

using pictureView;
using pictureView.Pic2D;

namespace CommManager.Frms.LXC7xxx
{
    public class FrmOilPaSensorCurve : FrmTempSensorCurve
    {
        private System.ComponentModel.IContainer components = null;

        public FrmOilPaSensorCurve()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces the temperature handler without calling it, so no Fahrenheit text is produced.
        /// The two text boxes show the spinner value converted from unit 1 to units 2 and 3.
        /// </summary>
        protected override void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                txtYBar.Text = PhysicsTransform.OilPaTransform((double)numericUpDown1.Value, 1, 2).ToString("0.##");
                txtYkPa.Text = PhysicsTransform.OilPaTransform((double)numericUpDown1.Value, 1, 3).ToString("0");
                // Runs only when the picture has a selected point, meaning an index of zero or
                // more. The ushort cast drops any fraction before the value is stored in yArr,
                // while the picture gets the converted value and is then recomputed and redrawn.
                if (ucxIntervalEqualPic1.selectedPointIdx >= 0)
                {
                    yArr[ucxIntervalEqualPic1.selectedPointIdx] = (ushort)(double)numericUpDown1.Value;
                    ucxIntervalEqualPic1.yArr[ucxIntervalEqualPic1.selectedPointIdx] = PhysicsTransform.OilPaTransform((double)numericUpDown1.Value, 1, unitIdx);
                    ucxIntervalEqualPic1.CalPoint();
                    ucxIntervalEqualPic1.DrawPic();
                }
            }
            catch (Exception exp)
            {
                env.LogWraper.WriteLogWithTime("numericUpDown1_ValueChanged:" + exp.Message);
            }
        }


        protected override void ucxIntervalEqualPic1_pointEvent(object sender, C2DPicSingleTargetPt.PointValueArgs e)
        {
            try
            {
                switch (e.type)
                {
                    case C2DPicSingleTargetPt.EPointEventType.PointSelectedChanged:
                        // Formatting and reparsing rounds the picture value to one decimal, so
                        // 123.46 becomes 123.5. A value outside the spinner's range leaves the
                        // spinner unchanged.
                        decimal tempVal = decimal.Parse(e.value.ToString("0.#"));
                        if (tempVal >= numericUpDown1.Minimum && tempVal <= numericUpDown1.Maximum)
                            numericUpDown1.Value = (decimal)PhysicsTransform.OilPaTransform((double)tempVal, unitIdx, 1);
                        int index = e.index;
                        updownResis.Value = (decimal)e.xValue;
                        break;
                    case C2DPicSingleTargetPt.EPointEventType.PointValueChanged:
                        // Because this is assigned before the spinner, an exception here skips the
                        // spinner update and leaves only the log entry.
                        updownResis.Value = (decimal)e.xValue;
                        decimal tempVal2 = decimal.Parse(e.value.ToString("0.#"));
                        if (tempVal2 >= numericUpDown1.Minimum && tempVal2 <= numericUpDown1.Maximum)
                        {
                            numericUpDown1.Value = (decimal)PhysicsTransform.OilPaTransform((double)tempVal2, unitIdx, 1);
                            numericUpDown1.Refresh();
                        }
                        break;
                }
            }
            catch (Exception exp)
            {
                env.LogWraper.WriteLogWithTime("ucxIntervalEqualPic1_pointEvent:" + exp.Message);
            }
        }

        private void FrmOilPaSensorCurve_Load(object sender, EventArgs e)
        {
            try
            {
                ucxIntervalEqualPic1.XCoordinateName = XCoorName;
                ucxIntervalEqualPic1.XCoordinateUnitName = XCoorName;
                label7.Text = XCoorName;
                if (yArr != null)
                {
                    double[] tempArr = new double[yArr.Length];
                    for (int i = 0; i < yArr.Length; i++)
                    {
                        tempArr[i] = PhysicsTransform.OilPaTransform((double)yArr[i], 1, unitIdx);
                    }
                    ucxIntervalEqualPic1.yArr = tempArr;
                    ucxIntervalEqualPic1.CalPoint();
                    ucxIntervalEqualPic1.DrawPic();
                }
            }
            catch (Exception exp)
            {
                env.LogWraper.WriteLogWithTime("FrmOilPaSensorCurve_Load:" + exp.Message);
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

        /// <summary>
        /// Only adjusts controls inherited from the base form. The spinner maximum of 1500 matches
        /// the picture's YMax and YMaxOriginal.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.updownResis)).BeginInit();
            this.SuspendLayout();
            // 
            // ucxIntervalEqualPic1
            // 
            this.ucxIntervalEqualPic1.Size = new System.Drawing.Size(562, 227);
            this.ucxIntervalEqualPic1.YCoordinateUnitPercent = 0.125D;
            this.ucxIntervalEqualPic1.YMax = 1500D;
            this.ucxIntervalEqualPic1.YMaxOriginal = 1500D;
            // 
            // label2
            // 
            this.label2.Size = new System.Drawing.Size(23, 12);
            this.label2.Text = "KPa";
            // 
            // label1
            // 
            this.label1.Text = "油压传感器曲线";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(31, 278);
            // 
            // lblXValue
            // 
            this.lblXValue.Location = new System.Drawing.Point(137, 257);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(303, 284);
            this.label4.Size = new System.Drawing.Size(23, 12);
            this.label4.Text = "PSI";
            // 
            // txtYkPa
            // 
            this.txtYkPa.Location = new System.Drawing.Point(267, 274);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(238, 284);
            this.label5.Size = new System.Drawing.Size(23, 12);
            this.label5.Text = "kPa";
            // 
            // txtYBar
            // 
            this.txtYBar.Visible = true;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(370, 281);
            this.label6.Visible = true;
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new System.Drawing.Point(187, 274);
            this.numericUpDown1.Maximum = new decimal(new int[] {
            1500,
            0,
            0,
            0});
            this.numericUpDown1.Size = new System.Drawing.Size(48, 21);
            // 
            // updownResis
            // 
            this.updownResis.Location = new System.Drawing.Point(123, 274);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(167, 281);
            // 
            // FrmOilPaSensorCurve
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(618, 327);
            this.Name = "FrmOilPaSensorCurve";
            this.Text = "油压传感器编辑";
            this.Load += new System.EventHandler(this.FrmOilPaSensorCurve_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.updownResis)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
