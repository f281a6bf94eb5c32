/*
 * Edits a curve and implements IXYUshortsEditor with X and Y arrays of ushort values and names for
 * both axes. Every getter of XArr, YArr, XCoorName and YCoorName returns null, and every setter
 * discards its value, so a caller that sets a value and reads it back gets null. The constructor
 * does not call InitializeComponent, so the form has no child controls, and the load, key, click
 * and value-change handlers change no state. numericUpDown1_ValueChanged and
 * ucxIntervalEqualPic1_pointEvent are virtual, and FrmTempSensorCurve overrides the former.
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
using CommManager.CusCls.Inteface;
using CommManager.CusCls;
using Point = System.Drawing.Point;
using VelriFen;
using pictureView.Controls;

namespace CommManager.Frms.LXC7xxx
{
    /// <summary>
    /// 传感器曲线类
    /// </summary>
    public class FrmGeneralSensorCurve : FrmBaseController, IXYUshortsEditor
    {
        /// <summary>
        /// Hands disposal to FrmBaseController; this class adds no fields of its own to release.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #region 组件设计器生成的代码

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
        /// No InitializeComponent call, so no handler below is wired to a control by this
        /// constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FrmGeneralSensorCurve()
        { }


        /// <summary>
        /// XArr
        /// </summary>
        public virtual ushort[] XArr
        {
            // Returns null, never the array last assigned, so code iterating XArr must guard
            // against null.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return null; }
            // The value is dropped, so null and arrays of any length have the same effect.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ;
            }
        }

        /// <summary>
        /// YArr
        /// </summary>
        public virtual ushort[] YArr
        {
            // Returns null like XArr, so code pairing X and Y points gets null for both arrays.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return null; }
            // Discarded like the XArr setter, so the two arrays are never checked against each
            // other for equal length.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ;
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FrmGeneralSensorCurve_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Virtual so a subclass can react when a point on the curve picture is picked; this
        /// version ignores the PointValueArgs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ucxIntervalEqualPic1_pointEvent(object sender,C2DPicSingleTargetPt.PointValueArgs e)
        {
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FrmGeneralSensorCurve_KeyPress(object sender, KeyPressEventArgs e)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FrmGeneralSensorCurve_TextChanged(object sender, EventArgs e)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
        { }

        /// <summary>
        /// Neither sets DialogResult nor closes the form.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnOK_Click(object sender, EventArgs e)
        { }

        /// <summary>
        /// Leaves the form and DialogResult unchanged, like btnOK_Click.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnCancel_Click(object sender, EventArgs e)
        { }

        /// <summary>
        /// FrmTempSensorCurve replaces this handler; the base version changes nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void numericUpDown1_ValueChanged(object sender, EventArgs e)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FrmGeneralSensorCurve_Click(object sender, EventArgs e)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void button1_Click(object sender, EventArgs e)
        { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void button2_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Ignores the resistance spinner's new value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void updownResis_ValueChanged(object sender, EventArgs e)
        { }

        /// <summary>
        /// X坐标名称
        /// </summary>
        public virtual string XCoorName
        {
            // Always returns null whatever was set, so an axis caption built from it must handle
            // null.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return null; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ;
            }
        }

        /// <summary>
        /// Y坐标名称
        /// </summary>
        public virtual string YCoorName
        {
            // Returns null like XCoorName, so both axis captions need a null check.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return null; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ;
            }
        }
    }
}
