using System;
using System.Windows.Forms;

namespace LControllerCommonCls.Frms
{
    /// <summary>
    /// Temperature sensor curve editor, the base of the other sensor curve editors. xArr holds
    /// the sensor readings (X) and yArr the temperatures (Y) of the curve points; selecting a
    /// point on the chart puts its Y in numericUpDown1, and changing numericUpDown1 moves the
    /// selected point. Each X is shown in its own box of txtArr. txtYkPa shows the Y in °F.
    /// </summary>
    public partial class FrmTempSensorCurve : FrmBaseLocal
    {
        protected ushort[] xArr;
        protected ushort[] yArr;
        protected TextBox[] txtArr;

        public FrmTempSensorCurve()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Puts the points on the chart, with one fifteenth of headroom past the largest X, and
        /// one X box per point. Nothing is drawn until both arrays are set.
        /// </summary>
        private void FrmTempSensorCurve_Load(object sender, EventArgs e)
        {
            try
            {
                if (xArr == null || yArr == null)
                    return;
                double[] x = VelriFen.Globals.CCommon.ushortArrToDoubleArr(xArr);
                double[] y = VelriFen.Globals.CCommon.ushortArrToDoubleArr(yArr);
                double maxX = 0;
                foreach (double d in x)
                    if (d > maxX) maxX = d;
                ucxIntervalEqualPic1.XMax = maxX + maxX / 15;
                ucxIntervalEqualPic1.CalBackGround();
                ucxIntervalEqualPic1.DrawBackGround();
                ucxIntervalEqualPic1.AddPoints(x.Length, x, y);
                ucxIntervalEqualPic1.CalPoint();
                ucxIntervalEqualPic1.DrawPic();

                txtArr = new TextBox[xArr.Length];
                for (int i = 0; i < xArr.Length; i++)
                {
                    txtArr[i] = new TextBox();
                    txtArr[i].Width = 34;
                    txtArr[i].Text = xArr[i].ToString();
                    flpX.Controls.Add(txtArr[i]);
                }
            }
            catch (Exception ca)
            {
                env.WriteLogWithTime("FrmTempSensorCurve_Load:" + ca.Message);
            }
        }

        /// <summary>
        /// The °F readout truncates: 100 gives 212 and 37.5 gives 99.
        /// </summary>
        protected virtual void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                txtYkPa.Text = ((int)((double)numericUpDown1.Value * 1.8 + 32)).ToString();
                if (ucxIntervalEqualPic1.selectedPointIdx >= 0)
                {
                    yArr[ucxIntervalEqualPic1.selectedPointIdx] = (ushort)numericUpDown1.Value;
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

        /// <summary>
        /// Values outside the spin box range are ignored rather than clamped.
        /// </summary>
        protected virtual void ucxIntervalEqualPic1_pointEvent(object sender, pictureView.Pic2D.C2DPicSingleTargetPt.PointValueArgs e)
        {
            try
            {
                decimal iv = (decimal)(int)e.value;
                if (iv >= numericUpDown1.Minimum && iv <= numericUpDown1.Maximum)
                    numericUpDown1.Value = iv;
                if (e.type == pictureView.Pic2D.C2DPicSingleTargetPt.EPointEventType.PointSelectedChanged)
                    lblXValue.Text = xArr[e.index].ToString() + " " + lblXAxisName.Text;
                else
                    numericUpDown1.Refresh();
            }
            catch (Exception ca)
            {
                env.WriteLogWithTime("ucxIntervalEqualPic1_pointEvent:" + ca.Message);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
