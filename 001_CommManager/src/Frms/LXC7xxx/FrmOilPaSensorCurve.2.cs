/*
 * A FrmTempSensorCurve subclass that keeps the base behaviour, except that numericUpDown1's value
 * becomes the upper bound of UcxtxtboxRange1.
 */
using System;
using System.Windows.Forms;

namespace CommManager.Frms.LXC7xxx
{
    public class FrmOilPaSensorCurve : FrmTempSensorCurve
    {
        #region 非自动生成
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion

		#region 自动生成
		private void InitializeComponent()
		{
		}
		#endregion

		#region 构造函数
        /// <summary>
        /// 压机油温传感器对码表单构造函数
        /// </summary>
        public FrmOilPaSensorCurve()
        {
            
        }
        #endregion
        #region 重载
        protected  override void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            // The decimal goes through its string form into float, both in the current culture, so
            // 12.5 becomes 12.5f; digits beyond float precision are rounded.
            UcxtxtboxRange1.ValueMax =float.Parse( numericUpDown1.Value.ToString());
        }
        #endregion

        protected override void ucxIntervalEqualPic1_pointEvent(object sender, pictureView.Pic2D.C2DPicSingleTargetPt.PointValueArgs e)
        {
            // Only the base handler runs.
            base.ucxIntervalEqualPic1_pointEvent(sender, e);

        }

        /// <summary>
        /// 采数计算表格加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmOilPaSensorCurve_Load(object sender, EventArgs e)
        {
            // Loading is done by the base handler.
            base.FrmTempSensorCurve_Load(sender, e);
        }


    }
}
