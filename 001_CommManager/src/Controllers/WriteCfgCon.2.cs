/*
 * Writes configuration parameters to the microcontroller as a ControllerBase controller. It
 * declares a click handler, a lock toggle and a completion callback. It also declares a virtual
 * sender that takes the address batches, the index of the batch to send, a function code and a
 * final-batch function code. AddUIEle subscribes nothing and the handlers are empty, so binding a
 * control here triggers no write, and the link-model properties stay null until assigned.
 */
using System;
using System.Collections.Generic;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.ConMacCmdDef;
using System.Collections;
using System.Windows.Forms;
using VelriFen.ControllerFrame.WorkFlowNew;
using CommManager.CusCls;
using VelriFen;
using VelriFen.WorkFlow;

namespace CommManager.Controllers
{
    /// <summary>
    /// 配置参数写入到微控制器中
    /// 1。如果要将现有的用这个工程文件的模块播出，可以只要把本命名空间下用到的类挑出来，其他依赖可能会让你这么高兴地工作不起来的
    /// 2。写入的时候需要注意看其他的软模块有没有同步
    /// </summary>
    public class WriteCfgCon : ControllerBase
    {
        /// <summary>
        /// Performs no setup, so both link-model properties start null.
        /// </summary>
        public WriteCfgCon()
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
        /// 用户输入操作生成模型的入口
        /// </summary>
        public virtual LinkModel LinkModel { get; set; }
        /// <summary>
        /// Assignable like LinkModel; none of the shown methods read it.
        /// </summary>
        public virtual LinkModelOftenLogic LinkModelOftenLogic { get; set; }


        #region Common LinkModel

        /// <summary>
        /// The ControllerBase initialisation hook; it sets no state here.
        /// </summary>
        public override void Initial()
        {
        }

        /// <summary>
        /// 默认是锁定的
        /// </summary>
        protected void WriteLock(bool bLock = false)
        {
        }

        /// <summary>
        /// 写入配置数据，就操作的逻辑而言，是从软件外界发消息过来，需要去检查一下自己
        /// </summary>
        private void WriteCfgCon_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 发送配置命令
        /// </summary>
        protected virtual void SendWriteCmd(List<List<MemAddress>> writeAddrs, int writeIndex, byte funCode, byte lastWFunCode)
        {
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Has the (para, retPara) callback shape used for link-model completion; it leaves the
        /// controller unchanged.
        /// </summary>
        protected void afterWritePreFinished(object para, object retPara)
        {
        }

        #endregion
    }
}
