/*
 * Wires a system-control button to this ControllerBase controller. AddUIEle first sets Enabled on
 * every disabled Control among the values of ctrlDic, and then, if ctrl is a Button, subscribes
 * MouseDown and Click. RemoveUIEle unsubscribes MouseDown, MouseLeave, MouseMove and Click from a
 * Button. Because .NET events count subscriptions, each AddUIEle call needs a matching RemoveUIEle
 * call. The handlers and SystemControlBtnDo do no work, and both link-model properties are plain
 * assignable values.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.ConMacCmdDef;
using VelriFen;
using VelriFen.ControllerFrame.WorkFlowNew;
using CommManager.CusCls;
using VelriFen.SharpZipLib.Zip;
using VelriFen.WorkFlow;

namespace CommManager.Controllers
{
    /// <summary>
    /// 系统控制按钮
    /// 06:解锁/08:锁定/AC:启用锁/CA:解除启动锁/81;清除系统故障码(所有DTC)/00;工作电压低(DTC)
    /// </summary>
    public class SystemControlBtn : ControllerBase
    {
        /// <summary>
        /// Performs no setup, so LinkModel and LinkModelOftenLogic start null.
        /// </summary>
        public SystemControlBtn()
        {
        }

        /// <summary>
        /// 将用户对象和事件建立联系
        /// </summary>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            // Enabling runs before the Button check, so the dictionary's controls are enabled even
            // when ctrl is not a Button. A null ctrlDic throws at this foreach.
            foreach (DictionaryEntry de in ctrlDic)
            {
                // Non-Control values in the table are skipped, and controls that are already
                // enabled are left alone, so only disabled Control values change.
                if (de.Value is Control && !((Control)de.Value).Enabled)
                {
                    ((Control)de.Value).Enabled = true;
                }
            }
            //绑定事件和动作
            if (ctrl is Button)
            {
                ((Button)ctrl).MouseDown += SystemControlBtn_MouseDown;
                ((Button)ctrl).Click += SystemControlBtn_Click;
            }
        }

        /// <summary>
        /// 按下
        /// </summary>
        private void SystemControlBtn_MouseDown(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// 离开
        /// </summary>
        private void SystemControlBtn_MouseLeave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 移动
        /// </summary>
        private void SystemControlBtn_MouseMove(object sender, MouseEventArgs e)
        {
        }
        /// <summary>
        /// 将用户对象和事件进行断开
        /// </summary>
        public override void RemoveUIEle(object ctrl)
        {
            // Removing a handler that is not subscribed is harmless for .NET events, so this can
            // remove all four handlers in one pass. A ctrl that is not a Button is ignored.
            if (ctrl is Button)
            {
                ((Button)ctrl).MouseDown -= SystemControlBtn_MouseDown;
                ((Button)ctrl).MouseLeave -= SystemControlBtn_MouseLeave;
                ((Button)ctrl).MouseMove -= SystemControlBtn_MouseMove;
                ((Button)ctrl).Click -= SystemControlBtn_Click;
            }
        }

        /// <summary>
        /// 功能按钮执行函数
        /// </summary>
        private void SystemControlBtn_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 用户输入操作(解锁(安全密码)(EC,81)) 和模块呼应后(5B) ，需要将EC，81包装成常规行走层数据(5A)，模块再返回响应(5B)
        /// 常规交互模型
        /// </summary>
        public virtual LinkModel LinkModel { get; set; }

        /// <summary>
        /// 发送前，先获取个人信息，在软件模块和DC模块之间设置
        /// 点击此按钮时，需要将个人信息进行加密
        /// 发送的数据物理格式一致，很好分包，做成场景表，每次点击按钮的场景都需要更新
        /// </summary>
        /// <param name="ctrlDic">要操作的控件</param>
        /// <param name="e">点击按钮时传入进来额外的参数</param>
        /// <param name="afterProcess">后续处理</param>
        public virtual void SystemControlBtnDo(Hashtable ctrlDic, EventArgs e, afterProcess afterProcess = null)
        {
        }

        #region LinkModel用到函数

        /// <summary>
        /// 更新界面
        /// </summary>
        protected virtual void AfterSendCmd(object para, object retPara)
        {
        }

        /// <summary>
        /// Assignable like LinkModel; no member of this class reads it.
        /// </summary>
        public virtual LinkModelOftenLogic LinkModelOftenLogic { get; set; }
        #endregion
    }
}
