/*
 * A FrmTempSensorCurve subclass whose load handler only runs the base load handler. Its
 * constructor, Dispose and InitializeComponent add nothing of their own.
 */
using System;
using System.Windows.Forms;
using VelriFen.IUI;
using VelriFen.Globals;

namespace CommManager.Frms.LXC7xxx
{
    //处理方法：先指定定义的继础窗体的控件变化，再重写布局，避免调用父窗体表格自绘函数（在布局的这个函数中调用了，出现衔接现象）
    public class FrmBurningOilSensorCurve : FrmTempSensorCurve
    {
        #region 构造函数
        /// <summary>
        /// 压机油温传感器对码表单构造函数
        /// </summary>
        public FrmBurningOilSensorCurve()
        {
        }
        #endregion
        

        /// <summary>
        /// 油压的码表计算
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmBurningOilSensorCurve_Load(object sender, EventArgs e)
        {
            // All loading work happens in the base handler.
            base.FrmTempSensorCurve_Load(sender, e);
        }

        private void label3_Click(object sender, EventArgs e)
        {

        }

        #region 非自动生成
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        #region 自动生成
        /// <summary>
        /// Empty, and the constructor does not call it.
        /// </summary>
        private void InitializeComponent()
        {
        }

        #endregion
    }
}
