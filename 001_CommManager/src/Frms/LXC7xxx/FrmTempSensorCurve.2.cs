/*
 * Gives the temperature form of the sensor-curve editor, inheriting the X and Y arrays and axis
 * names of FrmGeneralSensorCurve. It overrides only numericUpDown1_ValueChanged, and that override
 * does nothing, so a value change has no effect here either.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using VelriFen.Frms;
using pictureView;
using pictureView.Pic2D;
using BitMapUtil;
using VelriFen.WorkFlow;
using Point = System.Drawing.Point;
using CommManager.CusCls.Inteface;
using CommManager.CusCls;
using VelriFen;

namespace CommManager.Frms.LXC7xxx
{
    public class FrmTempSensorCurve : FrmGeneralSensorCurve
    {
        #region 组件设计器生成的代码

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Defers to FrmGeneralSensorCurve, which in turn defers to FrmBaseController.
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        { 
        }

        #endregion

        /// <summary>
        /// The base constructor runs first; neither constructor calls InitializeComponent, so the
        /// form starts without controls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FrmTempSensorCurve()
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FrmTempSensorCurve_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Replaces the base handler rather than extending it, since
        /// base.numericUpDown1_ValueChanged is not called.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            
        }
    }
}
