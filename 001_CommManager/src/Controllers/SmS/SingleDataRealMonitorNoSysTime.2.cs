/*
 * A ControllerBase subclass that declares monitoring, recording and playback state as properties
 * tagged with WorkFlow attributes. It also has timer handlers, command post-processing, curve and
 * data-buffer lookups, and CFalse3DPicViewer helpers. Only LinkModel is an auto-property that
 * keeps what is assigned. Every other property getter returns a constant (0 for numbers, true for
 * flags) and its setter discards the value, so writing and then reading gives the constant back.
 * The lookups return null, 0 or true without reading their arguments, and the other methods,
 * including the Initial, AddUIEle, RemoveUIEle and message overrides, have empty bodies. Every
 * method and accessor except the LinkModel getter is marked MethodImpl(NoInlining).
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.WorkFlow;
using VelriFen.UCs;
using System.Runtime.CompilerServices;
using System.Collections;
using VelriFen.ModbusBase;
using VelriFen.ModbusBase.TransRel;
using VelriFen.Globals;
using VelriFen.GB;
using VelriFen.AttributeClasses;
using CommManager.CusCls;
using CommManager.CusUI;
using System.Resources;
using CommManager.DTUStruct;
using VelriFen.ModbusBase.TransDri;
using VelriFen.Services;
using pictureView;
using VelriFen.UCs.BasicCtrls;
using Protocol.PaidSys;
using BLL.Paid.Basic;

namespace CommManager.Controllers.SmS
{
    public class SingleDataRealMonitorNoSysTime : ControllerBase
    {

        #region 公开接口
        #region 数据监视命令属性
        /// <summary>
        /// LinkModel is the only auto-property here, so it stores and returns what is assigned. It
        /// is tagged ToolBoxClass, while the properties below use DynamicFrame.
        /// </summary>
        [WorkFlow(WorkFlowType.LinkModel, "执行动作", "",
 "SingleDataRealMonitorNoSysTime", "", "执行动作控件",
     WorkFlowFlag.Publish | WorkFlowFlag.Subscribe, WorkFlowAttribute.ToolBoxClass)]
        public virtual LinkModel LinkModel { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// USBInterval, COMInterval and DCInterval share the same second attribute text. Each
        /// getter returns 0 and each setter drops its value, so a caller using one as a period
        /// always gets 0.
        /// </summary>
        [WorkFlow(WorkFlowType.Common, "USB监视周期", "数据监视周期控制", "SingleDataRealMonitorNoSysTime", "USB监视周期", "",
             WorkFlowFlag.Publish | WorkFlowFlag.Subscribe, WorkFlowAttribute.DynamicFrame)]
        public int USBInterval { [MethodImpl(MethodImplOptions.NoInlining)] set { } [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; } }
        [WorkFlow(WorkFlowType.Common, "COM监视周期", "数据监视周期控制", "SingleDataRealMonitorNoSysTime", "COM监视周期", "",
            WorkFlowFlag.Publish | WorkFlowFlag.Subscribe, WorkFlowAttribute.DynamicFrame)]
        public int COMInterval { [MethodImpl(MethodImplOptions.NoInlining)] set { } [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; } }
        [WorkFlow(WorkFlowType.Common, "DTU监视周期", "数据监视周期控制", "SingleDataRealMonitorNoSysTime", "DTU监视周期", "",
            WorkFlowFlag.Publish | WorkFlowFlag.Subscribe, WorkFlowAttribute.DynamicFrame)]
        public int DCInterval { [MethodImpl(MethodImplOptions.NoInlining)] set { } [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; } }
        #region 监视暂停标志
        /// <summary>
        /// 监视暂停标志
        /// </summary>
        [WorkFlow(WorkFlowType.Common, "暂停", "", "SingleDataRealMonitorNoSysTime", "暂停", "",
      WorkFlowFlag.Publish | WorkFlowFlag.Subscribe, WorkFlowAttribute.DynamicFrame)]
        public bool IsPausing { [MethodImpl(MethodImplOptions.NoInlining)] set { } [MethodImpl(MethodImplOptions.NoInlining)] get { return true; } }
        #endregion
        #region 监視録像標誌
        /// <summary>
        /// 监視録像標誌
        /// </summary>
        [WorkFlow(WorkFlowType.Common, "监视录像中", "", "SingleDataRealMonitorNoSysTime", "监视录像标志", "",
    WorkFlowFlag.Publish | WorkFlowFlag.Subscribe, WorkFlowAttribute.DynamicFrame)]
        public bool IsVedioing { [MethodImpl(MethodImplOptions.NoInlining)] set { } [MethodImpl(MethodImplOptions.NoInlining)] get { return true; } }
        #endregion
        #region 回放暂停标志
        /// <summary>
        /// 回放暂停标志
        /// </summary>
        [WorkFlow(WorkFlowType.Common, "回放监视中", "", "SingleDataRealMonitorNoSysTime", "回放监视标志", "",
        WorkFlowFlag.Publish | WorkFlowFlag.Subscribe, WorkFlowAttribute.DynamicFrame)]
        public bool IsPlaybacking { [MethodImpl(MethodImplOptions.NoInlining)] set { } [MethodImpl(MethodImplOptions.NoInlining)] get { return true; } }
        #endregion

        #region 远程监视是否处于对应界面的监视标志位
        /// <summary>
        /// 远程监视是否处于对应界面的监视标志位
        /// </summary>
        [WorkFlow(WorkFlowType.Common, "远程监视是否处于对应界面的监视标志位", "", "SingleDataRealMonitorNoSysTime", "远程监视是否处于对应界面的监视标志位", "",
       WorkFlowFlag.Publish | WorkFlowFlag.Subscribe, WorkFlowAttribute.DynamicFrame)]
        public bool IsInRealmonitorWnd { [MethodImpl(MethodImplOptions.NoInlining)] set { } [MethodImpl(MethodImplOptions.NoInlining)] get { return true; } }
        #endregion
        #region 远程回放是否处于对应界面的监视标志位
        /// <summary>
        /// 远程回放是否处于对应界面的监视标志位
        /// </summary>
        [WorkFlow(WorkFlowType.Common, "远程回放是否处于对应界面的监视标志位", "", "SingleDataRealMonitorNoSysTime", "远程回放是否处于对应界面的监视标志位", "",
       WorkFlowFlag.Publish | WorkFlowFlag.Subscribe, WorkFlowAttribute.DynamicFrame)]
        public bool IsInPlaybackWnd { [MethodImpl(MethodImplOptions.NoInlining)] set { } [MethodImpl(MethodImplOptions.NoInlining)] get { return true; } }
        #endregion
        #region 加载是否完成
        /// <summary>
        /// 加载是否完成
        /// </summary>
        [WorkFlow(WorkFlowType.Common, "加载是否完成", "", "SingleDataRealMonitorNoSysTime", "加载是否完成", "",
        WorkFlowFlag.Publish | WorkFlowFlag.Subscribe, WorkFlowAttribute.DynamicFrame)]
        public bool IsFileOnLoad { [MethodImpl(MethodImplOptions.NoInlining)] set { } [MethodImpl(MethodImplOptions.NoInlining)] get { return true; } }
        #endregion
        #region 回放播放状态 0 停止 1 播放 2 暂停
        /// <summary>
        /// 回放播放状态 0 停止 1 播放 2 暂停
        /// </summary>
        [WorkFlow(WorkFlowType.Common, "回放播放状态", "", "SingleDataRealMonitorNoSysTime", "回放播放状态", "",
       WorkFlowFlag.Publish | WorkFlowFlag.Subscribe, WorkFlowAttribute.DynamicFrame)]
        public ushort PlaybackStatus { [MethodImpl(MethodImplOptions.NoInlining)] set { } [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; } }
        #endregion
        #region 视频长度和回放状态的判断
        /// <summary>
        /// 视频长度和回放状态的判断
        /// </summary>
        [WorkFlow(WorkFlowType.Common, "视频长度", "", "SingleDataRealMonitorNoSysTime", "视频长度", "",
       WorkFlowFlag.Publish | WorkFlowFlag.Subscribe, WorkFlowAttribute.DynamicFrame)]
        public int VideoTime { [MethodImpl(MethodImplOptions.NoInlining)] set { } [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; } }
        #endregion
        #region 图像旋转命令
        /// <summary>
        /// 图像旋转命令 0 不旋转 1 顺时针90 2 180 3 270 4 镜像
        /// </summary>
        [WorkFlow(WorkFlowType.Common, "图像旋转命令", "", "SingleDataRealMonitorNoSysTime", "图像旋转命令", "",
       WorkFlowFlag.Publish | WorkFlowFlag.Subscribe, WorkFlowAttribute.DynamicFrame)]
        public ushort CurRotation { [MethodImpl(MethodImplOptions.NoInlining)] set { } [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; } }
        #endregion
        #region 回放倍速
        /// <summary>
        /// 回放倍速
        /// </summary>
        [WorkFlow(WorkFlowType.Common, "回放倍速", "", "SingleDataRealMonitorNoSysTime", "回放倍速", "",
        WorkFlowFlag.Publish | WorkFlowFlag.Subscribe, WorkFlowAttribute.DynamicFrame)]
        public int PlaybackTimeMulti { [MethodImpl(MethodImplOptions.NoInlining)] set { } [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; } }
        #endregion
        #region 回放视频总时间
        /// <summary>
        /// 回放视频总时间
        /// </summary>
        [WorkFlow(WorkFlowType.Common, "回放视频总时间", "", "SingleDataRealMonitorNoSysTime", "回放视频总时间", "",
        WorkFlowFlag.Publish | WorkFlowFlag.Subscribe, WorkFlowAttribute.DynamicFrame)]
        public int PlaybackTotalTime { [MethodImpl(MethodImplOptions.NoInlining)] set { } [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; } }
        #endregion
        #region 区域放缩检测标志
        /// <summary>
        /// 区域放缩检测标志
        /// </summary>
        [WorkFlow(WorkFlowType.Common, "区域放缩检测标志", "", "SingleDataRealMonitorNoSysTime", "区域放缩检测标志", "",
        WorkFlowFlag.Publish | WorkFlowFlag.Subscribe, WorkFlowAttribute.DynamicFrame)]
        public bool IsAreaScaling { [MethodImpl(MethodImplOptions.NoInlining)] set { } [MethodImpl(MethodImplOptions.NoInlining)] get { return true; } }
        #endregion
        #region 当前帧对应视频内的时间
        /// <summary>
        /// 当前帧对应视频内的时间
        /// </summary>
        [WorkFlow(WorkFlowType.Common, "当前时间", "", "SingleDataRealMonitorNoSysTime", "当前时间", "",
        WorkFlowFlag.Publish | WorkFlowFlag.Subscribe, WorkFlowAttribute.DynamicFrame)]
        public int PlaybackCurTime { [MethodImpl(MethodImplOptions.NoInlining)] set { } [MethodImpl(MethodImplOptions.NoInlining)] get { return 0; } }

        #endregion
        #endregion
        #endregion
        #region 初始化
        /// <summary>
        /// Overrides Initial without calling base.Initial.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Initial()
        {}

        #region 数据读取
        #region 数据缓存分配
        #region 数据缓存分配


        #endregion
        #endregion
        #region 曲线数据字典刷新
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RefreshCurvesDic()
        {
        }
        #endregion
        #endregion
        #endregion

        #region 回放刷新视频数据
        /// <summary>
        /// tPlayback_Tick, timer_Tick and tRefreshPic_Tick all have the EventHandler shape a
        /// WinForms Timer.Tick uses, and each ignores sender and e.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tPlayback_Tick(object sender, EventArgs e)
        {
        }
        #endregion
        #region 定时器
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void timer_Tick(object sender, EventArgs e)
        {
        }
        #endregion
        #region 命令发生类

        #region 命令执行后达到波形刷新的地带
        /// <summary>
        /// Takes the same (object para, object retPara) pair as the callbacks in
        /// ReadWriteFacOptionATS and reads neither.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void comCmdPostProcessor(object para, object retPara)
        {
        }
        #endregion
        #region 获取速度做图片查看器的数据的起始偏移与倍率
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected List<ushort> GetSpeedData()
        {
            // Returns null, not an empty list, so a caller that enumerates or counts the result
            // throws NullReferenceException.
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double ConvertSpeed(ushort ii)
        {
            // Returns 0 for every ushort input from 0 to 65535.
            return 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double ScaleSpeed(double ii)
        {
            // Returns 0 for any double, including NaN and infinities, so
            // ScaleSpeed(ConvertSpeed(x)) is 0 for every x.
            return 0;
        }
        #endregion
        #region 刷新3d
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tRefreshPic_Tick(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// 清除当前图形
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void ClearPic(bool cur, bool his)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AutoScaleRelatePicViewer(string scaleGroup)
        {

        }

        /// <summary>
        /// Both parameters are optional; a bare RefreshPicViewer() call passes bHis = false and a
        /// null viewer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RefreshPicViewer(bool bHis = false, CFalse3DPicViewer picViewerDesignated = null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected List<Hashtable> TryGetCurvesLs()
        {
            // Returns null rather than an empty list, as do GetCurvesID and CopyDataBuffs below,
            // so callers must null-check before iterating.
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected List<string> GetCurvesID()
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Dictionary<string, DatetimeDouble> CopyDataBuffs()
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RefreshPicViewerCur()
        {
        }
        #endregion
        #endregion
        #region 加载控件
        /// <summary>
        /// Overrides AddUIEle, and RemoveUIEle below, without calling the base versions; neither
        /// ctrl nor ctrlDic is read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RemoveUIEle(object ctrl)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RealMonitor_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// SortVerChangeMsgBody and MsgHandlerBody override the base message hooks without calling
        /// them, so every CMsg passed in is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SortVerChangeMsgBody(CMsg msg)
        {}
        #endregion
        #region 参数界面数据同步
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MsgHandlerBody(CMsg msg)
        {}
        #endregion
        #region 图形查看器
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string GetPicViewerCurveID(CFalse3DPicViewer picViewer)
        {
            // Returns null for any picViewer, including null.
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool TryGetCurveDic(string curveID, ref Hashtable curveDic)
        {
            // Returns true but never assigns curveDic, so the caller's variable keeps whatever it
            // held before, possibly null. A true result here does not mean curveDic was filled.
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool TryGetDataBuffer(string curveID, ref DatetimeDouble dataBuff)
        {
            // Behaves like TryGetCurveDic: it returns true and leaves dataBuff as it was passed
            // in.
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RefreshPicViewerCurveSel(CFalse3DPicViewer picViewer, bool bRedrawBk = true)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitialPicViewer(CFalse3DPicViewer picViewer)
        {
        }

        
        #region 鼠标操作时的作用

        /// <summary>
        /// The four picViewer_ handlers match MouseEventHandler (move, down, up) and EventHandler
        /// (leave), and none reads its arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void picViewer_MouseMove(object sender, MouseEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void picViewer_MouseLeave(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void picViewer_MouseDown(object sender, MouseEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void picViewer_MouseUp(object sender, MouseEventArgs e)
        {
        }
        #endregion
        #endregion

    }
}
