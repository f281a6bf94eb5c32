/*
 * A ControllerBase subclass built around DockPanel Suite's DockContent and IDockContent types. Its
 * overrides and event handlers have empty bodies: Initial, AddUIEle, RemoveUIEle, ControlWndByDic,
 * and the form-closing, timer, click and visibility handlers. Its lookup and factory helpers
 * return constants: null from GetContentFromDockPanel, GetContentFromPersistString and both
 * CreateDockContentFromDic methods, and true from DockPanelContains. No fields are declared, so
 * calls share no state. Every member carries MethodImpl(NoInlining), which keeps the JIT from
 * inlining it.
 */
using System;
using VelriFen.ControllerFrame;
using VelriFen.Services;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.Controllers;
using WeifenLuo.WinFormsUI.Docking;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Collections;

namespace CommManager.Controllers
{
    /// <summary>
    /// 应用面板控制器
    /// </summary>
    public class DockPanelCntsCon : ControllerBase
    {
        #region 初始化
        /// <summary>
        /// Does not call base.Initial, so only this empty body runs when Initial is invoked on this
        /// controller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Initial()
        {
        }
        #region 主窗口关闭响应
        /// <summary>
        /// Has the FormClosingEventHandler shape and leaves e.Cancel untouched, so a close it is
        /// attached to is not blocked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MFrm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
        }
        #endregion
        #endregion



        #region 公开接口
        #region 初始化Panel
        /// <summary>
        /// 至开始窗口响应
        /// </summary>
        /// <param name="ctrl">按钮</param>
        /// <param name="ctrlDic">按钮对应的窗口参数</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
        }
        /// <summary>
        /// 主窗口如果显示了，即载入了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tForLoadXml_Tick(object sender, EventArgs e)
        {
        }
        #endregion
        /// <summary>
        /// Overrides RemoveUIEle, and AddUIEle above, without calling the base versions, so neither
        /// ctrl nor ctrlDic is read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RemoveUIEle(object ctrl)
        {
        }
        #endregion
        /// <summary>
        /// 查找打开窗口
        /// </summary>
        /// <param name="formName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected DockContent GetContentFromDockPanel(string formName)
        {
            // Returns null for any formName, so callers get no DockContent whatever name they
            // pass.
            return null;
        }
        /// <summary>
        /// 查看dock panel里是否包含此 界面窗口
        /// </summary>
        /// <param name="formName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool DockPanelContains(string formName)
        {
            // Reports true for any formName, including null or an empty string, because the
            // argument is never read.
            return true;
        }

        // 根据Hashtable里携带的参数 找到Dll里面对应的主动态界面窗体类型
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual DockContent CreateDockContentFromDicInternal(Hashtable ctrlDic)
        {
            // Virtual, so a subclass may override it; this base version returns null for every
            // ctrlDic, including null.
            return null;
        }


        /// <summary>
        /// 通过此方法 把切换界面等的方法都在此解决。dockpanel控制中心
        /// </summary>
        /// <param name="ctrlDic"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual DockContent CreateDockContentFromDic(Hashtable ctrlDic)
        {
            // Also virtual and returns null regardless of ctrlDic; it does not call
            // CreateDockContentFromDicInternal.
            return null;
        }

         /// <summary>
        /// 在Content里
        /// 仅仅被DeserializeDockContent（）
        /// 通过反序列化转为dockContent
        /// 窗口名字符串 传入 DockPanel控件
        /// 查看DockPanel包含的窗口
        /// </summary>
        /// <param name="persistString"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IDockContent GetContentFromPersistString(string persistString)
        {
            // Returns null for every persistString.
            return null;
        }
        /// <summary>
        /// 根据dictionary里的键值对 加载界面
        /// </summary>
        /// <param name="ctrlDic">写死在XML里 在配置主窗口时候 直接辅</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ControlWndByDic(Hashtable ctrlDic)
        {
        }

        /// <summary>
        /// This handler and the VisibleChanged handler below have the plain EventHandler signature
        /// and read neither sender nor e.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DockPanelCntsCon_Click(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DockPanelCntsCon_VisibleChanged(object sender, EventArgs e)
        {
        }
    }
}
