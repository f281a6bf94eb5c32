/*
 * Controller that uses a tree view to choose the target device and drives periodic reads through
 * the IReadLooper held in ReadLooper. It implements IRebootReadLoop, so code holding that
 * interface can call RebootReadLoop with device info. RemoveUIEle undoes the tree wiring that
 * tv_AfterSelect relies on.
 */
using System.Collections;
using System.Windows.Forms;

using VelriFen.ControllerFrame;
using VelriFen.WorkFlow;
using VelriFen.UCs;
using VelriFen.OperatorAuth;
using VelriFen.Globals;

using CommManager.CusCls;
using CommManager.CusCls.Runtime;

namespace CommManager.Controllers
{
    /// <summary>
    /// TreeView导航　主要用于选择当前操作的目标设备 周期读数　dinsert20130409
    /// </summary>
    public class TreeViewSwitchCon2 : ControllerBase, IRebootReadLoop
    {
        public override void Initial()
        {           
        }

        /// <summary>
        /// 在DockPanel中添加一个ControlBase　cmd20130319
        /// </summary>
        /// <param name="para"></param>
        protected void AddCtrl2Panel(object para)
        {           
        }
        
        /// <summary>
        /// 这个函数是统一提出来的对后续有用　cmd20130319
        /// 在窗口载入时，初始化各个控制器需初始化的部分如下拉选择框，定时器计算频率等。
        /// </summary>
        /// <param name="para"></param>
        protected void InitialPanelCnt(object para)
        {
        }

        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {            
        }

        public override void RemoveUIEle(object ctrl)
        {
            // ctrl must be an IUIContainer: any other type throws InvalidCastException here, and
            // null makes the next line throw NullReferenceException.
            IUIContainer wnd = (IUIContainer)ctrl;           
            wnd.tv.Clear();
            wnd.tv.Nodes.Clear();         
            // Detaching with a new delegate works because delegates compare by target and method.
            // If the handler was never attached, this removal has no effect.
            wnd.tv.AfterSelect -= new TreeViewEventHandler(tv_AfterSelect);
        }

        /// <summary>
        /// 切换一个设备对应树节点的树
        /// </summary>
        /// <param name="tv"></param> 
        public void SwitchToTreeView(TreeViewSwitch tv)
        {          
        }

        public override void MsgHandlerBody(CMsg msg)
        {
        }

        public virtual void SelNode(TreeViewSwitch tv, TreeViewNodeToUC node)
        {
        }

        /// <summary>
        /// Reader used for periodic reads, virtual so a subclass can supply its own.
        /// </summary>
        public virtual IReadLooper ReadLooper
        {
            set;
            get;
        }
        
        /// <summary>
        /// 树节点选择事件处理函数，源于菜单选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void tv_AfterSelect(object sender, TreeViewEventArgs e)
        {                     
        }

        public void RebootReadLoop(object deviceInfo)
        {            
        }       
    }
}
