/*
 * A ControllerBase subclass that also implements IRebootReadLoop, the interface USBPortCon calls
 * through its RebootReadLoop property on a status refresh. It declares tree-node selection,
 * command-result and timed read-loop members. The LinkModel, LinkModelOftenLogic and MPTI getters
 * return null, and the property setters store nothing. SetLoopReadInterval returns at once, and
 * the other methods, RebootReadLoop included, have empty bodies; every accessor and method is
 * marked MethodImpl(NoInlining).
 */
using System;
using System.Collections;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using VelriFen.ControllerFrame;
using VelriFen.WorkFlow;
using VelriFen.UCs;
using VelriFen.ModbusBase;
using VelriFen.GB;
using VelriFen.ModbusBase.TransRel;
using VelriFen.AttributeClasses;
using CommManager.CusCls;
using Protocol.PaidSys;

namespace CommManager.Controllers
{
    public class TreeViewSwitchConNoUC : ControllerBase, IRebootReadLoop
    {
        #region 初始化
        /// <summary>
        /// Overrides Initial without calling base.Initial.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Initial()
        {
        }
        /// <summary>
        /// Same WorkFlow tags as ReadWriteFacOptionATS's LinkModel but with this class name; the
        /// getter returns null and the setter keeps nothing.
        /// </summary>
        [WorkFlow(WorkFlowType.LinkModel, "执行动作", "",
           "TreeViewSwitchConNoUC", "", "执行动作控件",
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
"TreeViewSwitchConNoUC", "", "执行动作控件",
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
        /// <summary>
        /// 加载节点
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="ctrlDic"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
        }
        /// <summary>
        /// 移除控件节点
        /// </summary>
        /// <param name="ctrl"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RemoveUIEle(object ctrl)
        {
        }
        /// <summary>
        /// 切到树
        /// </summary>
        /// <param name="tv"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SwitchToTreeView(TreeViewSwitch tv)
        {
            
        }
        /// <summary>面板组件接收消息
        /// </summary>
        /// <param name="msg"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MsgHandlerBody(CMsg msg)
        {

        }
        #endregion

        #region 命令返回预处理处理
        #region ComCmdResult
        /// <summary>
        /// Protected virtual hook that receives the CMsg, the ModbusHostCmd, its EModbusCmdResult
        /// and the ModbusSlaveCmd; this base version ignores all four.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ComCmdResult(CMsg msg, ModbusHostCmd cmd, EModbusCmdResult result, ModbusSlaveCmd retCmd)
        {

        }
        #endregion
        #endregion

        /// <summary>
        /// The only member here tagged WorkFlowType.SendCmd with DynamicFrame; it is virtual, so a
        /// subclass can replace this empty body.
        /// </summary>
        [WorkFlow(WorkFlowType.SendCmd, "读写命令", "", "TreeViewSwitchConNoUC",
  "", "对应串口的命令接收监视", WorkFlowFlag.Publish | WorkFlowFlag.Subscribe,
  WorkFlowAttribute.DynamicFrame)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SelNode(TreeViewSwitch tv, TreeViewNodeToUC node)
        {}

        /// <summary>
        /// Has the TreeViewEventHandler shape used by TreeView.AfterSelect and does not read
        /// e.Node.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tv_AfterSelect(object sender, TreeViewEventArgs e)
        {

        }
       #region 命令发送者

        protected IMPTIBase MPTI
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Read-only with no setter, and the getter returns null, so dereferencing MPTI
                // throws NullReferenceException.
                return null;
            }
        }
       #region 定时循环命令发送

        #region 定时器
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tRemoteMonitor_Tick(object sender, EventArgs e)
        {
            
            
        }
        #endregion

        /// <summary>
        /// Virtual; ignores both node and sendInterval, so no interval, including 0 or a negative
        /// one, is checked here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void SetReadCmdAndReadInterval(TreeViewNodeToUC node, int sendInterval)
        {

          
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetLoopReadInterval(TreeViewNodeToUC node)
        {
            // Returns immediately; the explicit return has the same effect as reaching the closing
            // brace.
            return;
        }
        #endregion


        /// <summary>
        /// Must be public to implement IRebootReadLoop implicitly. When this object is a
        /// USBPortCon's RebootReadLoop, that controller's status-refresh case calls this method
        /// with the USBPortCon itself as deviceInfo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RebootReadLoop(object deviceInfo)
        {
        }
        #endregion
    }
}
