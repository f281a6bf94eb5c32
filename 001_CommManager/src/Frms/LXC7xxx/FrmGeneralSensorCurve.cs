/*
 * Shows a curve of ushort X/Y pairs on a chart control and lets the user move the points. The
 * caller sets XArr, YArr and XCoorName before the form loads. Load turns the arrays into doubles,
 * sets the X range and plots them, then subscribes to the chart's point events. Choosing a point
 * fills the two up-down controls, and changing either control writes the new value into both the
 * form's ushort arrays and the chart's own double arrays, then redraws. The arrow buttons pan the
 * X window, and OK/Cancel set DialogResult so the caller can read XArr/YArr back.
 */
using System;
using System.Windows.Forms;
using VelriFen.Globals;

namespace CommManager.Frms.LXC7xxx
{
    public partial class FrmGeneralSensorCurve : VelriFen.Frms.FrmBaseController, CommManager.CusCls.Inteface.IXYUshortsEditor
    {
        protected int unitIdx = 1;
        protected string xCoorName = "";
        protected string yCoorName = "";
        /// <summary>
        /// Edited in place by the value handlers. Load adds the points in array order, so an index
        /// here matches the chart's point index.
        /// </summary>
        protected UInt16[] xArr;
        protected UInt16[] yArr;

        public FrmGeneralSensorCurve()
        {
            InitializeComponent();
        }


        public virtual ushort[] XArr
        {
            // This stores a copy of the caller's array, so X edits do not reach the caller's array
            // until it reads XArr back.
            set { this.xArr = value == null ? null : (ushort[])value.Clone(); }
            // Returns the form's own copy, which by now holds the X edits made through
            // updownResis.
            get { return this.xArr; }
        }

        public virtual ushort[] YArr
        {
            set
            {
                // A null or empty value is ignored and the previous yArr is kept, while XArr
                // accepts null.
                if (value != null && value.Length > 0)
                {
                    this.yArr = new ushort[value.Length];
                    Array.Copy(value, this.yArr, value.Length);
                }
            }
            get { return this.yArr; }
        }
        /************************************************************************/
        /* 
        * init pic                                                            */
        /************************************************************************/
        private void FrmGeneralSensorCurve_Load(object sender, EventArgs e)
        {
            try
            {
                // The axis name, the axis unit and label7 all take XCoorName, so it has to be set
                // before the form loads.
                ucxIntervalEqualPic1.XCoordinateName = XCoorName;
                ucxIntervalEqualPic1.XCoordinateUnitName = XCoorName;
                label7.Text = XCoorName;

                // The background is computed and drawn before any points, and the handler is
                // attached before plotting so that selections later reach
                // ucxIntervalEqualPic1_pointEvent.
                ucxIntervalEqualPic1.CalBackGround();
                ucxIntervalEqualPic1.DrawBackGround();
                ucxIntervalEqualPic1.pointEvent += new pictureView.Pic2D.C2DPicSingleTargetPt.PointEventHandler(ucxIntervalEqualPic1_pointEvent);

                // The curve is plotted only when both arrays were supplied.
                if (this.xArr != null && this.yArr != null)
                {
                    double[] x = VelriFen.Globals.CCommon.ushortArrToDoubleArr(this.xArr);
                    double[] y = VelriFen.Globals.CCommon.ushortArrToDoubleArr(this.yArr);
                    // Starts the search at x[0], so an empty X array throws here and the catch
                    // below logs it.
                    double maxData = x[0];
                    for (int i = 0; i < x.Length; i++)
                    {
                        if (x[i] > maxData) maxData = x[i];
                    }
                    // With XMaxOriginal at double.MaxValue, the right-pan clamp and the last
                    // point's upper X bound in updownResis_ValueChanged do not limit anything.
                    // XMinOriginal takes the current XMin, which is 0 from the designer, as the
                    // floor.
                    ucxIntervalEqualPic1.XMaxOriginal = double.MaxValue;
                    ucxIntervalEqualPic1.XMinOriginal = ucxIntervalEqualPic1.XMin;
                    // Adds one fifteenth as headroom. For example, a largest X of 300 gives XMax =
                    // 300 + 20 = 320.
                    ucxIntervalEqualPic1.XMax = maxData + maxData / 15;
                    ucxIntervalEqualPic1.AddPoints(x.Length, x, y);
                    ucxIntervalEqualPic1.CalPoint();
                    ucxIntervalEqualPic1.DrawPic();
                }
            }
            catch (Exception ex)
            {
                env.LogWraper.WriteLogWithTime("FrmGeneralSensorCurve_Load:" + ex.Message);
            }
        }

        /// <summary>
        /// Both event types copy the point's X and Y into the up-downs. Setting Value raises their
        /// ValueChanged handlers, which write into the arrays and redraw. numericUpDown1 accepts
        /// 0–200; a value outside that range throws and is logged.
        /// </summary>
        protected virtual void ucxIntervalEqualPic1_pointEvent(object sender, pictureView.Pic2D.C2DPicSingleTargetPt.PointValueArgs e)
        {
            try
            {
                switch (e.type)
                {
                    case pictureView.Pic2D.C2DPicSingleTargetPt.EPointEventType.PointSelectedChanged:
                        this.updownResis.Value = (decimal)e.xValue;
                        // The cast to int drops the fraction, so 12.7 becomes 12.
                        this.numericUpDown1.Value = (decimal)((int)e.value);
                        break;
                    case pictureView.Pic2D.C2DPicSingleTargetPt.EPointEventType.PointValueChanged:
                        this.updownResis.Value = (decimal)e.xValue;
                        this.numericUpDown1.Value = (decimal)((int)e.value);
                        this.numericUpDown1.Refresh();
                        int idx = e.index;
                        // The index is checked against xArr.Length before yArr is written.
                        if (idx >= 0 && idx < this.xArr.Length)
                        {
                            this.yArr[idx] = (UInt16)e.value;
                        }
                        break;

                }
            }
            catch (Exception ex)
            {
                env.LogWraper.WriteLogWithTime("ucxIntervalEqualPic1_pointEvent:" + ex.Message);
            }

        }

        private void FrmGeneralSensorCurve_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // Only digits and backspace (char 8) go through. Any other key is marked handled
                // and dropped.
                if ((e.KeyChar <= '9' && e.KeyChar >= '0') || e.KeyChar == 8)
                {

                }
                else
                    e.Handled = true;
            }
            catch (Exception ex)
            {
                env.LogWraper.WriteLogWithTime("FrmGeneralSensorCurve_KeyPress:" + ex.Message);
            }
        }

        private void FrmGeneralSensorCurve_TextChanged(object sender, EventArgs e)
        {

        }

        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
        {

        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // The result is set before Close so that a ShowDialog caller can tell OK from
                // Cancel.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                env.LogWraper.WriteLogWithTime("btnOK_Click:" + ex.Message);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
            catch (Exception ex)
            {
                env.LogWraper.WriteLogWithTime("btnCancel_Click:" + ex.Message);
            }
        }

        protected virtual void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Nothing is written when no point is selected (a negative index).
                if (ucxIntervalEqualPic1.selectedPointIdx >= 0)
                {
                    this.yArr[ucxIntervalEqualPic1.selectedPointIdx] = (UInt16)this.numericUpDown1.Value;
                    // The chart draws from its own double array, so that array is updated too.
                    // CalPoint must recompute positions before DrawPic.
                    this.ucxIntervalEqualPic1.yArr[ucxIntervalEqualPic1.selectedPointIdx] = (double)this.numericUpDown1.Value;
                    ucxIntervalEqualPic1.CalPoint();
                    ucxIntervalEqualPic1.DrawPic();
                }
            }
            catch (Exception ex)
            {
                env.LogWraper.WriteLogWithTime("numericUpDown1_ValueChanged:" + ex.Message);
            }
        }

        private void FrmGeneralSensorCurve_Click(object sender, EventArgs e)
        {
            // Clicking the form background moves focus onto label1, away from the input controls.
            label1.Focus();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // One step is XCoordinateUnitPercent of the visible width, and the step is cut so XMin
            // never goes below XMinOriginal. For example, with XMin 10, XMax 330 and 0.06666, the
            // step is about 21.3, so it is cut to 10 and XMin lands on 0.
            double stepDis = (ucxIntervalEqualPic1.XMax - ucxIntervalEqualPic1.XMin) * ucxIntervalEqualPic1.XCoordinateUnitPercent;
            if (ucxIntervalEqualPic1.XMin - stepDis < ucxIntervalEqualPic1.XMinOriginal)
                stepDis = ucxIntervalEqualPic1.XMin - ucxIntervalEqualPic1.XMinOriginal;
            ucxIntervalEqualPic1.XMax = ucxIntervalEqualPic1.XMax - stepDis;
            ucxIntervalEqualPic1.XMin = ucxIntervalEqualPic1.XMin - stepDis;
            ucxIntervalEqualPic1.CalBackGround();
            ucxIntervalEqualPic1.DrawBackGround();
            ucxIntervalEqualPic1.CalPoint();
            ucxIntervalEqualPic1.DrawPic();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Mirrors button1_Click, but the step is cut so XMax never passes XMaxOriginal. The
            // window width stays the same.
            double stepDis = (ucxIntervalEqualPic1.XMax - ucxIntervalEqualPic1.XMin) * ucxIntervalEqualPic1.XCoordinateUnitPercent;
            if (ucxIntervalEqualPic1.XMax + stepDis > ucxIntervalEqualPic1.XMaxOriginal)
                stepDis = ucxIntervalEqualPic1.XMaxOriginal - ucxIntervalEqualPic1.XMax;
            ucxIntervalEqualPic1.XMax = ucxIntervalEqualPic1.XMax + stepDis;
            ucxIntervalEqualPic1.XMin = ucxIntervalEqualPic1.XMin + stepDis;
            ucxIntervalEqualPic1.CalBackGround();
            ucxIntervalEqualPic1.DrawBackGround();
            ucxIntervalEqualPic1.CalPoint();
            ucxIntervalEqualPic1.DrawPic();
        }

        private void updownResis_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // As for the Y value: with no point selected (the chart reports the first one while it
                // draws), there is no point to move.
                if (ucxIntervalEqualPic1.selectedPointIdx < 0)
                    return;
                // Each point is clamped between its neighbours' X values so the points stay in X
                // order. The first point falls back to XMinOriginal and the last to XMaxOriginal.
                // For example, with neighbours at 100 and 150, an entry of 200 becomes 150.
                Double maxX = ucxIntervalEqualPic1.XMaxOriginal;
                Double minX = ucxIntervalEqualPic1.XMinOriginal;
                if (ucxIntervalEqualPic1.selectedPointIdx + 1 < ucxIntervalEqualPic1.xArr.Length)
                    maxX = ucxIntervalEqualPic1.xArr[ucxIntervalEqualPic1.selectedPointIdx + 1];
                if (ucxIntervalEqualPic1.selectedPointIdx - 1 >= 0)
                    minX = ucxIntervalEqualPic1.xArr[ucxIntervalEqualPic1.selectedPointIdx - 1];
                Double newX = (Double)this.updownResis.Value;
                if (newX < minX) newX = minX;
                if (newX > maxX) newX = maxX;
                ucxIntervalEqualPic1.xArr[ucxIntervalEqualPic1.selectedPointIdx] = newX;
                // The clamped value goes into the chart's double array and, cast to UInt16, into
                // the form's array read through XArr.
                this.xArr[ucxIntervalEqualPic1.selectedPointIdx] = (UInt16)newX;
                ucxIntervalEqualPic1.CalPoint();
                ucxIntervalEqualPic1.DrawPic();
            }
            catch (Exception ex)
            {
                env.LogWraper.WriteLogWithTime("numericUpDown1_ValueChanged:" + ex.Message);
            }
        }
        /// <summary>
        /// Read in Load, so it has to be assigned before the form is shown.
        /// </summary>
        public virtual string XCoorName { get { return xCoorName; } set { xCoorName = value; } }
        public virtual string YCoorName { get { return yCoorName; } set { yCoorName = value; } }
    }
}
