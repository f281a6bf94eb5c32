/*
 * Lets the user edit an oil-pressure sensor curve on the inherited curve form. The spinner holds
 * the selected point's pressure in PSI, and the chart shows the same values. Each curve y value is
 * held twice: as ushort tenths in yArr, and as a double in the chart's own yArr. Load copies the
 * first into the second, and the spinner handler writes both. Chart point events feed the spinner
 * and the x text boxes, so selecting or dragging a point and typing in the spinner stay in step.
 * Failures in any handler are only logged.
 */
using System;
using System.Windows.Forms;

namespace LControllerCommonCls.Frms
{
    public partial class FrmOilPaSensorCurve : FrmTempSensorCurve
    {
        public FrmOilPaSensorCurve()
        {
            InitializeComponent();
        }


        protected override void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // The PSI value is shown as bar by dividing by 14.5 and as kPa by a further ×100;
                // e.g. 145 PSI shows as "10" and "1000".
                txtYBar.Text = ((double)numericUpDown1.Value / 14.5).ToString("0.##");
                txtYkPa.Text = ((double)numericUpDown1.Value / 14.5 * 100.0).ToString("0");

                // A negative index means no point is selected, so only the readouts change.
                if (ucxIntervalEqualPic1.selectedPointIdx >= 0)
                {
                    // The curve is stored in tenths as ushort, so 123.4 PSI becomes 1234. The
                    // chart gets the unscaled value and is then recomputed and redrawn.
                    yArr[ucxIntervalEqualPic1.selectedPointIdx] = (ushort)(numericUpDown1.Value * 10);
                    ucxIntervalEqualPic1.yArr[ucxIntervalEqualPic1.selectedPointIdx] = (double)numericUpDown1.Value;
                    ucxIntervalEqualPic1.CalPoint();
                    ucxIntervalEqualPic1.DrawPic();
                }

            }
            catch (Exception ca)
            {
                env.WriteLogWithTime("numericUpDown1_ValueChanged:" + ca.Message);
            }

        }
        protected override void ucxIntervalEqualPic1_pointEvent(object sender, pictureView.Pic2D.C2DPicSingleTargetPt.PointValueArgs e)
        {
            try
            {
                decimal iv;
                switch (e.type)
                {
                    case pictureView.Pic2D.C2DPicSingleTargetPt.EPointEventType.PointSelectedChanged:
                        {
                            // The chart value is rounded to one decimal and copied to the spinner
                            // only inside the spinner's range, because an out-of-range Value would
                            // throw.
                            iv = decimal.Parse(e.value.ToString("0.#"));
                            if (iv >= numericUpDown1.Minimum && iv <= numericUpDown1.Maximum)
                                numericUpDown1.Value = iv;
                            int idx = e.index;
                            if (txtArr[idx] != null)
                            {
                                ushort v = 0;
                                if (ushort.TryParse(txtArr[idx].Text, out v))
                                {
                                    // The typed x is clamped between its neighbours so xArr stays
                                    // in order. With neighbours 20 and 40, typing 15 stores 20 and
                                    // typing 50 stores 40, and the box is rewritten with the
                                    // stored value.
                                    if (idx > 0 && v < xArr[idx - 1])
                                        xArr[idx] = xArr[idx - 1];
                                    else if (idx + 1 < xArr.Length && v > xArr[idx + 1])
                                        xArr[idx] = xArr[idx + 1];
                                    else xArr[idx] = v;
                                    txtArr[idx].Text = xArr[idx].ToString();
                                }
                            }
                            lblXValue.Text = xArr[idx].ToString() + " " + lblXAxisName.Text;

                        }
                        break;
                    case pictureView.Pic2D.C2DPicSingleTargetPt.EPointEventType.PointValueChanged:
                        {
                            // A drag updates the spinner, and Refresh repaints it at once while
                            // the drag goes on.
                            iv = decimal.Parse(e.value.ToString("0.#"));
                            if (iv >= numericUpDown1.Minimum && iv <= numericUpDown1.Maximum)
                            {
                                numericUpDown1.Value = iv;
                                numericUpDown1.Refresh();
                            }
                        }
                        break;
                    default:
                        break;
                }

            }
            catch (Exception ca)
            {
                env.WriteLogWithTime("ucxIntervalEqualPic1_pointEvent:" + ca.Message);
            }

        }
        private void FrmOilPaSensorCurve_Load(object sender, EventArgs e)
        {
            try
            {
                // Converts the stored tenths back to PSI for the chart, e.g. 1234 becomes 123.4.
                // With no yArr the chart is left as it is.
                if (yArr != null)
                {
                    double[] dArr = new double[yArr.Length];
                    for (int i = 0; i < yArr.Length; ++i)
                        dArr[i] = yArr[i] / 10.0;
                    ucxIntervalEqualPic1.yArr = dArr;

                    ucxIntervalEqualPic1.CalPoint();
                    ucxIntervalEqualPic1.DrawPic();
                }

            }
            catch (Exception ca)
            {
                env.WriteLogWithTime("FrmOilPaSensorCurve_Load:" + ca.Message);
            }
        }

    }
}
