/*
 * Acts as the client that keeps a link to a data center, combining a GeneralProcessFlowEnv
 * workflow, an IMsgBroadCastor and an IGetDTUInfo source. ProcessEachMsg and AfterProcessMsgQueue
 * override the workflow's message hooks, and ProcessMsgInternal and ProcessDCCBag are virtual
 * dispatch points for messages and parsed protocol bags. The DTU monitor, logon and status methods
 * are the commands a caller issues. In this part Open and IsConnected always report true and
 * GetDTUInfo returns null for every id. Callers should not take these results as proof of a live
 * link, and they must handle a null DTU record.
 */
using System.Collections.Concurrent;
using VelriFen.WorkFlow;
using PeldeZa.CusClass;
using VelriFen.ControllerFrame.WorkFlowNew;
using PeldeZa.Enums;
using PeldeZa.Events;
using VelriFen;
using System.Windows.Forms;

namespace CommManager.CusCls.General
{
    /// <summary>
    /// 在CommManager项目中实现一个实例，作为与数据中心进行通讯的客户端，通过向数据中心注册相关的事件，可以完成DTU信息的修改和添加，
    /// 并向数据中心发送命令进行相应的监控命令；还可以用于自动连接数据中心
    /// </summary>
    public partial class DCCClientOnlineKeeper : GeneralProcessFlowEnv, IMsgBroadCastor, PeldeZa.UCs.IGetDTUInfo
    {
        /// <summary>
        /// Performs no setup of its own.
        /// </summary>
        public DCCClientOnlineKeeper()
        {
        }

        #region GeneralProcessFlowEnv
        /// <summary>
        /// 启动工作流
        /// </summary>
        public override void Start()
        {
        }

        /// <summary>
        /// 其实没有任何作用
        /// </summary>
        public bool Open()
        {
            // Returns true without opening anything, so a true result says nothing about the link
            // state.
            return true;
        }

        /// <summary>
        /// Releases nothing, so repeated calls have no effect.
        /// </summary>
        public void Close()
        {
        }

        /// <summary>
        /// Virtual so a derived keeper can forward messages; this version drops every message it
        /// receives.
        /// </summary>
        public virtual void BroadcastMsg(CMsg msg)
        {
        }

        #endregion

        #region 状态机处理
        /// <summary>
        /// true if online with dc
        /// </summary>
        public bool IsConnected
        {
            // Always true, whatever has happened, so code gated on this property always proceeds.
            get { return true; }
        }

        /// <summary>
        /// 进入广播状态和监控状态
        /// </summary>
        public void EnterLinkStatus()
        {
        }

        /// <summary>
        /// 退出所有的广播状态和监控状态
        /// </summary>
        public void OutLinkStatus()
        {
        }

        /// <summary>
        /// 进入指定的状态
        /// </summary>
        private void EnterStatus(DCCClientLinkState s)
        {
        }
        #endregion

        #region 消息处理
        /// <summary>
        /// 内部，消息派遣
        /// </summary>
        protected virtual void ProcessMsgInternal(CMsg msg)
        {

        }
        /// <summary>
        /// 每条消息的处理函数
        /// </summary>
        protected override void ProcessEachMsg(IMsg msg)
        {
        }

        /// <summary>
        /// 用来处理解析出来的DCC协议数据，仅处理与数据中心交互的协议
        /// </summary>
        protected virtual void ProcessDCCBag(PeldeZa.CusClass.DCCProtocalBag bag)
        {

        }

        /// <summary>
        /// 消息处理后的动作
        /// </summary>
        protected override void AfterProcessMsgQueue()
        {
        }
        #endregion

        #region 数据中心相关信息
        /// <summary>
        /// 获取指定DTU的信息
        /// </summary>
        /// <param name="dtuid">DTU的标识</param>
        public PeldeZa.CusClass.DTUInfoForDC GetDTUInfo(string dtuid)
        {
            // Returns null for any dtuid, including null or unknown ids, so IGetDTUInfo consumers
            // must check the result.
            return null;
        }

        private void AddDTU_Internal(PeldeZa.CusClass.DTUInfoForDC dtuInfo)
        {
        }

        private void UpdateDTU_Internal(PeldeZa.CusClass.DTUInfoForDC dtuInfo)
        {
        }

        private void DelDTU_Internal(PeldeZa.CusClass.DTUInfoForDC dtuInfo)
        {
        }

        /// <summary>
        /// 更新UI
        /// </summary>
        public void UpdateUIDTU(PeldeZa.CusClass.DTUInfoForDC dtuInfo)
        {
        }

        /// <summary>
        /// Virtual, so a subclass can register the DTU for monitoring; this version ignores dtuID.
        /// </summary>
        public virtual void AddMonitorDTU(string dtuID)
        {
        }

        public virtual void DelMonitorDTU(string dtuID)
        {
        }

        /// <summary>
        /// Neither stores nor sends the credentials; a derived class that overrides it performs the
        /// logon.
        /// </summary>
        public virtual void LogonDC(string userName, string pwd)
        {
        }

        public virtual void GetDTUStatusAndMonitorIt(string dtuid)
        {
        }

        /// <summary>
        /// Virtual like the other DTU commands; this version sends nothing for the given id.
        /// </summary>
        public virtual void SendDCMonitorDTUInfo(string dtuid)
        {

        }
        #endregion
    }
}
