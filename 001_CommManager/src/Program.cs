using System;
using System.Windows.Forms;
using CommManager.CusCls.General;
using CommManager.Frms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.Globals;
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;

namespace CommManager
{
    public static class Program
    {
        /// <summary>
        /// 配置工具的入口：加载工作环境(Objects.xml, AppCfg.dat, user.dat, 日志)和界面字典，显示主窗口；
        /// 退出时停止通讯并把改过的设置存入 user.dat。
        /// </summary>
        [STAThread]
        static void Main()
        {
            SimpleCfgFile oldAppCfg = null;
            CxtEnv.InitialCxtEnv(ref oldAppCfg);

            LoadUIDics();
            FrmMdiMainBase frm = SpringIoc.Cxt["applicationMForm"] as FrmMdiMainBase;
            ToolStripContainer tsc = SpringIoc.Cxt["MainTSC"] as ToolStripContainer;
            CxtEnv.AddMenu2ToolStripContainer(tsc, "MainMenu");
            CxtEnv.AddToolLs2ToolStripContainer(tsc, "TSList");
            frm.CommStateTracer.Work();
            Application.Run(frm);

            frm.LinkModel.Stop();
            CxtEnv.SaveExchangeAppCfg(oldAppCfg);
        }

        /// <summary>
        /// The UI dictionaries beside the exe: Dic2 as read, Dic3 with a module's on top (OpenFileCon),
        /// Dic the resolved copy the controls are bound from; a [Name] there may be a Spring object.
        /// </summary>
        public static void LoadUIDics()
        {
            UICntDic dic = new UICntDic();
            dic.Cxt = SpringIoc.Cxt;
            dic.LoadStaticDataFromDir(CCommon.GetExeDirPath() + "\\UIDics", false, false);
            // The named addresses looked up before a configuration is open (UIRef/*.uiref: "Module Version"), with the
            // start value an entry gives put in memory, and the empty configuration that OpenFileCon lays a model's
            // configuration file on.
            dic.UIRefs = new ConfigFile();
            foreach (DbBase uiRef in MemAndCfgFileInteract.GetUIRefFromDir(CCommon.GetExeDirPath() + "\\UIRef"))
                dic.UIRefs.OverWriteJustCnt(uiRef);
            MemAndCfgFileInteract.Cfg2Mem(dic.UIRefs as ConfigFile, SpringIoc.Cxt["MemMan"] as MemsManager);
            ConfigFileManager.Backup2 = new ConfigFile();
            UICntDicRef.Dic2 = dic;
            UICntDicRef.Dic3 = dic.MakeACopy();
            UICntDicRef.Dic = dic.MakeACopy();
            UICntDicRef.Dic.ParseUICntsDeeper();
            // The language chosen last (AppCfg Lan_choice, kept in user.dat), from the file LanFileIdxTable maps it to.
            if (SpringIoc.Cxt.ContainsObject("ChangeLan"))
                (SpringIoc.Cxt["ChangeLan"] as ChangeLan).ChangeLanValue();
        }
    }
}
