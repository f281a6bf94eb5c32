/*
 * Reads the microcontroller's current configuration parameters as a ControllerBase controller. It
 * exposes an assignable LinkModel and LinkModelOftenLogic. It also declares a read-click handler,
 * a cancel handler, a sender for batches of addresses indexed by readIndex, and two completion
 * callbacks with the (para, retPara) shape. AddUIEle subscribes no events and each handler's body
 * is empty, so attaching this controller to a control starts no read, and both link-model
 * properties stay null until a caller sets them.
 */
using System;
using System.Collections.Generic;
using VelriFen.ControllerFrame;
using System.Collections;
using System.Windows.Forms;
using VelriFen.ControllerFrame.ConMacCmdDef;
using VelriFen;
using VelriFen.ControllerFrame.WorkFlowNew;
using CommManager.Frms;
using CommManager.CusCls;
using CommManager.Frms.LXC7xxx;

namespace CommManager.Controllers.LXC7xxx
{
    /// <summary>
    /// 读取微控制器的当前的配置参数
    /// </summary>
    public class ReadCfgCon : ControllerBase
    {
        /// <summary>
        /// Performs no setup, so LinkModel and LinkModelOftenLogic start null.
        /// </summary>
        public ReadCfgCon()
        {
        }

        /// <summary>
        /// 将用户对象和事件建立联系
        /// </summary>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
        }

        /// <summary>
        /// 将用户对象和事件进行断开
        /// </summary>
        public override void RemoveUIEle(object ctrl)
        {
        }

        /// <summary>
        /// The ControllerBase initialisation hook; here it sets no state, so calling it before or
        /// after AddUIEle makes no difference.
        /// </summary>
        public override void Initial()
        {
        }

        /// <summary>
        /// 用户输入操作生成模型的入口
        /// </summary>
        public virtual LinkModel LinkModel { get; set; }
        /// <summary>
        /// 每分钟都需要询问的
        /// </summary>
        public virtual LinkModelOftenLogic LinkModelOftenLogic { get; set; }

        #region Common LinkModel

        /// <summary>
        /// 默认是锁定的
        /// </summary>
        protected void ReadLock(bool bLock = false)
        {
        }

        /// <summary>
        /// 读取配置（0X55）
        /// </summary>
        public void ReadCfgCon_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 发送地址的读取命令
        /// </summary>
        protected void SendReadCmd(List<List<MemAddress>> readAddrs, int readIndex)
        {
        }

        /// <summary>
        /// 更新UI界面
        /// </summary>
        protected void afterReadCfgFinished(object para, object retPara)
        {
        }

        /// <summary>
        /// 回调
        /// </summary>
        protected void afterReadCfgFinishedOnFrm(object para, object retPara)
        {
        }

        #endregion
    }
}
