/*
 * Shows a sensor-curve area view as a FrmBaseController form. The constructor does not call
 * InitializeComponent, so the form starts with no child controls. PicName throws away written
 * values and always reads back null, and the load, tooltip and message handlers change nothing.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using VelriFen.Frms;
using pictureView;
using pictureView.Pic2D;
using VelriFen.WorkFlow;
using Point = System.Drawing.Point;

namespace CommManager.Frms
{
    /// <summary>
    /// 传感器曲线类
    /// </summary>
    public class FrmAreaScale : FrmBaseController
    {
        /// <summary>
        /// Builds no controls, so the form is empty when shown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FrmAreaScale()
        { }

        /// <summary>
        /// 主窗体用来序列化自己的XML文件
        /// </summary>
        public string PicName
        {
            // The value is discarded, so a later read still returns null.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set{;}
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {return null;}
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FrmAreaScale_Load(object sender, EventArgs e)
        {
        }


        #region 异步显示toolTip

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void cFalse3DPicViewer1_RenderToolTip(object sender, ToolTipEventArgs e)
        { }

        #endregion

        /// <summary>
        /// Receives framework messages; none alter the form.
        /// </summary>
        public override void MsgHandlerBody(CMsg msg)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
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
    }
}
