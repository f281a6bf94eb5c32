/*
 * A FrmBaseController form whose load handler records in env.Vars that this form has loaded.
 * LoadCompleted and Dispose only call the base, the btnXBigger and btnXSmaller handlers are empty,
 * and InitializeComponent, called from the constructor, adds no controls.
 */
using System;

using VelriFen.Globals;
using VelriFen.Frms;
using System.Windows.Forms;
using Spring.Context;
using VelriFen.WorkFlow;
using VelriFen.ModbusBase;
using VelriFen.ControllerFrame;
using CommManager.CusCls;

namespace CommManager.Frms.SmS
{
    /// <summary>
    /// Sub模块表页面，自动刷新
    /// <para>1.可以开启DTU的Ifc轮询,2014年08月21日也已经可以开启ifc轮询的术语(已经完成相关操作</para>
    /// </summary>
    public class FrmVideo : FrmBaseController
    {
        #region 构造函数
        public FrmVideo()
            : base()
        {
            InitializeComponent();
        }
        #endregion


        private void btnXBigger_Click(object sender, EventArgs e)
        {
        }

        private void btnXSmaller_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 遥控窗体的加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmVideo_Load(object sender, EventArgs e)
        {
            // Other code can read the VideoFormLoadCompleted flag from env.Vars; it is set to true
            // here and never cleared in this form.
            env.Vars["VideoFormLoadCompleted"] = true;
        }

        protected override void LoadCompleted()
        {
            // Only the base completion runs.
            base.LoadCompleted();


        }

        #region 非自动生成的代码

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        #region 自动生成的代码
        private void InitializeComponent()
        {
        }
        #endregion
    }
}
