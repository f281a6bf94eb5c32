/*
 * A ControlClickCon subclass with a serial-number flag, two link-model properties tagged with
 * WorkFlow attributes, and click and post-processing callbacks. AutoGenSNo always reads true and
 * its setter discards the value. The LinkModel and LinkModelOftenLogic getters return null and
 * their setters store nothing, so nothing assigned to these properties can be read back. The
 * callbacks share an (object para, object retPara) signature and, like the click override, have
 * empty bodies; every member is marked MethodImpl(NoInlining).
 */
using System;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.WorkFlow;
using VelriFen.UCs;
using System.Runtime.CompilerServices;
using VelriFen.ModbusBase;
using VelriFen.ModbusBase.TransRel;
using VelriFen.Globals;
using VelriFen.GB;
using VelriFen.AttributeClasses;
using CommManager.CusCls;
using CommManager.CusUI;
using VelriFen.ModbusBase.TransDri;
using VelriFen.ProcessTypes;
using Spring.Context.Support;
using VelriFen.Services;
using Protocol.PaidSys;

namespace CommManager.Controllers
{
    public class ReadWriteFacOptionATS : ControlClickCon
    {

        #region 自动生成序列号标志
        /// <summary>设置是否自动生成出厂编号
        /// </summary>
        public bool AutoGenSNo { [MethodImpl(MethodImplOptions.NoInlining)] set { } [MethodImpl(MethodImplOptions.NoInlining)] get { return true; } }
        #endregion




        /// <summary>
        /// Tagged as a WorkFlowType.LinkModel entry with the Publish and Subscribe flags and
        /// ToolBoxClass. LinkModelOftenLogic below carries the same texts but uses
        /// WorkFlowType.LinkModelOftenLogic.
        /// </summary>
        [WorkFlow(WorkFlowType.LinkModel, "执行动作", "",
         "ReadWriteFacOptionATS", "", "执行动作控件",
             WorkFlowFlag.Publish | WorkFlowFlag.Subscribe, WorkFlowAttribute.ToolBoxClass)]
        public virtual LinkModel LinkModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        [WorkFlow(WorkFlowType.LinkModelOftenLogic, "执行动作", "",
 "ReadWriteFacOptionATS", "", "执行动作控件",
     WorkFlowFlag.Publish | WorkFlowFlag.Subscribe, WorkFlowAttribute.ToolBoxClass)]
        public virtual LinkModelOftenLogic LinkModelOftenLogic
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void afterGetModuleVer(object para, object retPara)
        {
            
        }
        /// <summary>
        /// Overrides the base click handler without calling base, so only this empty body runs on a
        /// click.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
            
        }
        /// <summary>
        /// Protected virtual, so a subclass can supply the post-processing; readFacInfoAfterWrite
        /// further down is likewise overridable but public.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ReadWritePostProcessor(object para, object retPara)
        {
        }
        #region 初始化

        #region 自动向下张读取
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AfterWriteExAddrs(object para, object retPara)
        {
        }
        
        
        
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void readFacInfoAfterWrite(object para, object retPara)
        {}
        #endregion

        #region 加载控件及事件方法导入
        #region 加载控件
        #endregion
        #endregion
    }
}
