/*
 * Drives the configuration-file menu actions of opening, creating, saving, loading defaults and
 * reopening recent files. It carries settable properties for the file path, filter, extension,
 * type id, module version and subscribed-module list. The shown members never call one another,
 * and their bodies either do nothing or return a fixed answer. IsLocalCfgFile,
 * LoadDesignateCfgFile, AfterSaveQuery and NeedToSaveCurrent give true, SaveCurrentCfg gives OK,
 * and both file-action lookups give an empty string. A caller of these helpers therefore sees
 * every path accepted, every load and save reported as done, and saving always requested.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using CommManager.CusCls;
using VelriFen;
using VelriFen.Frms;
using FRDataAbs;
using VelriFen.WorkFlow;

namespace CommManager.Controllers
{
    /// <summary>
    /// 打开一个LXC7**标定控制器模块的读写配置文件
    /// </summary>
    public class OpenFileCon : ControllerBase
    {
        /// <summary>
        /// Assigns nothing, so the string properties and InformsMems start null and CurModuleVer
        /// starts at 0.
        /// </summary>
        public OpenFileCon()
        {
        }

        public override void Initial()
        {
        }
        /// <summary>
        /// 将用户对象和事件建立联系
        /// </summary>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
        }

        /// <summary>
        /// 在Disable此Controller时，则会删除主窗体绑定的关闭事件
        /// </summary>
        public override void RemoveUIEle(object ctrl)
        {
        }

        /// <summary>
        /// Leaves e.Cancel as it arrived and saves nothing, so closing the parent form is never
        /// blocked by this handler.
        /// </summary>
        private void parentFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void OpenFileCon_MouseHover(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The trigger argument is not read, so any trigger, including null, yields an empty action
        /// name.
        /// </summary>
        private string GetFileAction(object trigger)
        {
            return "";
        }

        /// <summary>
        /// Like GetFileAction, this ignores its argument and returns an empty string for every
        /// trigger.
        /// </summary>
        private string GetFileAcitonPara(object trigger)
        {
            return "";
        }

        /// <summary>
        /// 当前的版本，用来进行增量修改，以带来改变
        /// </summary>
        public ushort CurModuleVer { get; set; }

        /// <summary>
        /// 加载出厂配置
        /// </summary>
        public void LoadDefaultLXCVer()
        {
        }

        /// <summary>
        /// Receives framework messages; no message changes this controller's properties.
        /// </summary>
        public override void MsgHandlerBody(CMsg msg)
        {
         
        }

        /// <summary>
        ///     只有“要么没有新建（没有目录，连控制文件都没有），要么配置文件已经完成更新了，文件才会被禁止模块更新
        /// </summary>
        private void EnableOrDisableFileOption()
        {
        }

        /// <summary>
        /// 要操作的文件路径(显示在标题中)
        /// </summary>
        public string CfgFilePath { get; set; }
        /// <summary>
        /// 文件过滤器模板
        /// </summary>
        public string CfgFileFilter { get; set; }
        /// <summary>
        /// 该文件类型
        /// </summary>
        public string CfgFileExt { get; set; }
        /// <summary>
        /// 配置文件的类型的类型标志
        /// </summary>
        public string CfgFileTypeId { get; set; }

        /// <summary>
        /// 是否是可以接受的配置文件路径
        /// </summary>
        protected virtual bool IsLocalCfgFile(string filePath)
        {
            // Virtual, so a derived controller can narrow the check; this version accepts any
            // path, including null or empty.
            return true;
        }

        /// <summary>
        /// 创建配置文件
        /// </summary>
        public void GeneralFileCon_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 加载指定的配置文件
        /// </summary>
        private bool LoadDesignateCfgFile(string filePaths)
        {
            // Reports success for any path string without reading a file.
            return true;
        }

        /// <summary>
        /// 问询后操作
        /// </summary>
        /// <returns>true:可以继续操作:问询密码允许或者问询时用户直接关闭窗口了;false: 等待用户确定；问询密码后允许，可以继续以前的操作，再强迫性地再弹出一次详情框</returns>
        private bool AfterSaveQuery(Hashtable ctrlDic)
        {
            // Always returns true, which the documented contract treats as "continue the
            // operation"; ctrlDic is not read.
            return true;
        }
        /// <summary>
        /// 打开最近打开的文件
        /// </summary>
        private void OpenRecentRocord(string filePath)
        {
        }

        /// <summary>
        /// 保存当前的配置，写入保存路径
        /// </summary>
        private DialogResult SaveCurrentCfg(ref string savedPath)
        {
            // Returns OK without writing anything, and savedPath is passed by ref but comes back
            // unchanged.
            return DialogResult.OK;
        }

        /// <summary>
        /// 判断是否要保存
        /// </summary>
        private bool NeedToSaveCurrent()
        {
            // Always true, so the current configuration is treated as needing a save whether or
            // not anything changed.
            return true;
        }

        /// <summary>
        /// 加载指定模块的静态数据
        /// </summary>
        private void LoadModuleCfgStaticObjs(string modulePath)
        {
        }

        /// <summary>
        /// 按照模块路径加载UI
        /// </summary>
        private void LoadUIAccording2ModulePath(string modulePath)
        {
        }

        /// <summary>
        /// 按照模块的路径集合加载UI
        /// </summary>
        /// <param name="modulePaths">模块的路径</param>
        private void LoadUIAccording2ModulePaths(string modulePaths)
        {
        }

        /// <summary>
        /// 订阅的相关模块列表
        /// </summary>
        public List<string> InformsMems { get; set; }


        /// <summary>
        /// 检查菜单栏的勾选状况
        /// </summary>
        protected void CheckMenuItem()
        {
        } 
    }
}
