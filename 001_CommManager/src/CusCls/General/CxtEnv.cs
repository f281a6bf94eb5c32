/*
 * Bootstraps and serves the application's configuration. InitialCxtEnv builds the Spring XML
 * context from Objects.xml beside the assembly, opens AppCfg.dat, keeps a copy of it, and then
 * lays user.dat over it. SaveExchangeAppCfg later writes only the differences from that copy back
 * to user.dat, so it must run after InitialCxtEnv and be given the same copy. The tryParse helpers
 * and the combo-box loaders read and write the shared CWorkEnvironment's AppCfg unless another
 * SimpleCfgFile is passed in. The toolbar and menu helpers take controls from the Spring context
 * and place them in a ToolStripContainer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelriFen.Globals;
using System.Windows.Forms;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.ControllerFrame;
using System.IO;
using Spring.Context;
using VelriFen.ModbusBase;
namespace CommManager.CusCls.General
{
    public class CxtEnv
    {
        /// <summary>
        /// Reads SpringIoc.Cxt on every access, so it only sees a context after InitialCxtEnv has
        /// installed one.
        /// </summary>
        static Spring.Context.IApplicationContext Cxt
        {
            get
            {
                return SpringIoc.Cxt;
            }
        }
        
        /// <summary>
        /// One shared instance that every static helper uses for its default AppCfg and for storing
        /// the toolbar container in Vars.
        /// </summary>
        static CWorkEnvironment env = new CWorkEnvironment();

        #region //逐条解释读取，
        /// <summary>
        /// 判断appCfg里面是否有对应键，如果有就赋给字符串
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="str"></param>
        /// <param name="appCfg"></param>
        /// <returns></returns>
        public static bool tryParseStr(string keyName, ref string str, SimpleCfgFile appCfg = null)
        {
            // A null appCfg falls back to the environment's AppCfg, and every helper below follows
            // the same rule.
            if (appCfg == null)
                appCfg = env.AppCfg;
            if (appCfg.Contains(keyName))
            {
                // str is left untouched when the key is absent, so a caller can preset a default.
                str = appCfg.GetValue(keyName);
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 判断appCfg里面是否有对应键，如果有就赋给变量
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="b"></param>
        /// <param name="appCfg"></param>
        /// <returns></returns>
        public static bool tryParse(string keyName, ref bool b, SimpleCfgFile appCfg = null)
        {
            if (appCfg == null)
                appCfg = env.AppCfg;
            if (appCfg.Contains(keyName))
            {
                // When the key is missing, b keeps its prior value. Once the key exists, TryParse
                // always writes b and sets it to false for text it cannot parse.
                return bool.TryParse(appCfg[keyName], out b);
            }
            else
                return false;
        }
        /// <summary>
        /// 判断appCfg里面是否有对应键，如果有就赋给变量
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="uTmp"></param>
        /// <param name="appCfg"></param>
        /// <returns></returns>
        public static bool tryParse(string keyName, ref ushort uTmp, SimpleCfgFile appCfg = null)
        {
            if (appCfg == null)
                appCfg = env.AppCfg;
            if (appCfg.Contains(keyName))
            {
                // The same rule applies here: non-numeric text or a value outside 0–65535 sets
                // uTmp to 0 and returns false.
                return ushort.TryParse(appCfg[keyName], out uTmp);
            }
            else
                return false;
        }
        /// <summary>
        /// 判断appCfg里面是否有对应键，如果有就赋给变量
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="uTmp"></param>
        /// <param name="appCfg"></param>
        /// <returns></returns>
        public static bool tryParse(string keyName, ref int uTmp, SimpleCfgFile appCfg = null)
        {
            if (appCfg == null)
                appCfg = env.AppCfg;
            if (appCfg.Contains(keyName))
            {
                return int.TryParse(appCfg[keyName], out uTmp);
            }
            else
                return false;
        }
        /// <summary>
        /// 判断appCfg里面是否有对应键，如果有就赋给变量
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="uTmp"></param>
        /// <param name="appCfg"></param>
        /// <returns></returns>
        public static bool tryParse(string keyName, ref double uTmp, SimpleCfgFile appCfg = null)
        {
            if (appCfg == null)
                appCfg = env.AppCfg;
            if (appCfg.Contains(keyName))
            {
                // double.TryParse uses the current culture, so the decimal separator in the file
                // must match it.
                return double.TryParse(appCfg[keyName], out uTmp);
            }
            else
                return false;
        }
        #endregion

        /// <summary>
        /// 工具栏TopToolLsCxtId
        /// </summary>
        public static void AddToolLs2ToolStripContainer(ToolStripContainer tsc, string toolLsCxtId)
        {
            tsc.SuspendLayout();
            // TSList is walked in reverse, so strips are added last-to-first, and entries that are
            // not ToolStrips are skipped.
            GenericListHolder toplst = Cxt["TSList"] as GenericListHolder;
            List<object> lstt = new List<object>();
            if (toplst.List != null && toplst.List.Count > 0)
                lstt = toplst.List.Reverse().ToList();
            foreach (object o in lstt)
            {
                if (o is ToolStrip)
                {
                    ToolStrip tss = o as ToolStrip;
                    tsc.TopToolStripPanel.Controls.Add(tss);
                    if (o is VelriFen.UCs.DragToolStrip.FloatToolstrip)
                        (o as VelriFen.UCs.DragToolStrip.FloatToolstrip).ToolStripPanel = tsc.TopToolStripPanel;
                    tss.Dock = System.Windows.Forms.DockStyle.None;
                }
            }
            // Stored so that other code can reach the container through env.Vars.
            env.Vars["toolStripContainer"] = tsc;
            tsc.ResumeLayout();
        }
        /// <summary>
        /// 主菜单MenuCxtId
        /// </summary>
        public static void AddMenu2ToolStripContainer(ToolStripContainer tsc, string menuCxtId)
        {
            tsc.SuspendLayout();
            MenuStrip ms = Cxt.GetObject("MainMenu") as MenuStrip;
            tsc.TopToolStripPanel.Controls.Add(ms);
            ms.Dock = System.Windows.Forms.DockStyle.None;
            // TsCoordi is hidden only when a context exists and defines it.
            if (SpringIoc.Cxt != null && SpringIoc.Cxt.ContainsObject("TsCoordi"))
                (SpringIoc.Cxt["TsCoordi"] as ToolStrip).Visible = false;
            tsc.ResumeLayout();
        }
        /// <summary>
        /// 冗余的，appCfgFIle中分号分隔的字符串，的下拉列表cmb
        /// </summary>
        public static void LoadCmbFCfg(ComboBox cmb, string keyName, SimpleCfgFile appCfg = null)
        {
            if (appCfg == null)
                appCfg = env.AppCfg;
            // The box is cleared first, so a missing key leaves it empty.
            cmb.Items.Clear();
            if (appCfg.Contains(keyName))
            {
                // Entries in the stored value are separated by a double semicolon.
                List<string> lst = CCommon.StrSplitToList(appCfg[keyName], ";;");
                if (lst != null && lst.Count > 0)
                {
                    foreach (string str in lst)
                    {
                        cmb.Items.Add(str);
                    }
                }
            }
        }
        /// <summary>
        /// 可编辑下拉选择框Text，导出到keyName，的appCfgFile中
        /// </summary>
        public static void SaveCmb2Cfg(ComboBox cmb, string keyName, SimpleCfgFile appCfg = null)
        {
            // A null or empty key makes the save do nothing.
            if (keyName == null || keyName == "")
                return;
            if (appCfg == null)
                appCfg = env.AppCfg;
            string strNow = cmb.Text;
            List<string> lst = new List<string>();
            foreach (object str in cmb.Items)
                lst.Add(str.ToString());
            // Only text that is not already listed is appended and flushed at once; existing
            // entries are never reordered or removed.
            if (!lst.Contains(strNow))
            {
                lst.Add(strNow);
                appCfg.SetValue(keyName, CCommon.StrListToStr(lst, ";;"));
                appCfg.Flush();
            }
        }

        /// <summary>
        /// 初始化工作环境：加载Objects.xml，打开AppCfg.dat，用user.dat覆盖配置，初始化日志
        /// </summary>
        /// <param name="oldAppCfg"></param>
        public static void InitialCxtEnv(ref SimpleCfgFile oldAppCfg, bool bAppCfgEncrypt = false)
        {
            IApplicationContext cxt = null;
            string path = CCommon.GetAsmDirPath();
            // Objects.xml must sit in the assembly directory, and the same context is published as
            // both SpringIoc.Cxt and Cxt2.
            Spring.Context.Support.XmlApplicationContext cxt2 = new Spring.Context.Support.XmlApplicationContext(path + "\\Objects.xml");
            SpringIoc.Cxt2 = cxt2;
            SpringIoc.Cxt = cxt2;
            cxt = cxt2;
            SimpleCfgFile AppCfgFile = cxt["AppCfg"] as SimpleCfgFile;
            CusStrResourceCulture Culture = cxt["CulRes"] as CusStrResourceCulture;
            // If AppCfg.dat cannot be opened, initialization stops here: no copy is taken,
            // user.dat is not applied, logging is not initialized, and oldAppCfg stays as it was
            // passed in.
            if (!AppCfgFile.Open(path + "\\AppCfg.dat", bAppCfgEncrypt))
                return;
            // The copy is taken before user.dat is laid over the config, so it holds only
            // AppCfg.dat's values, which SaveExchangeAppCfg later compares against.
            oldAppCfg = AppCfgFile.MakeACopy();
            if (!File.Exists(path + "\\user.dat"))
            {
                // An empty user.dat is created on first run, so the overlay below always has a
                // file to read.
                StreamWriter fp = File.CreateText(path + "\\user.dat");
                fp.Close();
            }
            AppCfgFile.OverWriteJustCnt(path + "\\user.dat", bAppCfgEncrypt);
            // Records the encryption flag in the live config.
            AppCfgFile["UIDicEncrypt"] = bAppCfgEncrypt.ToString();

            (cxt["LogWraper"] as LogFileWraper).InitialEnvironment();
        }

        public static void SaveExchangeAppCfg(SimpleCfgFile oldAppCfg)
        {
            // Any exception is swallowed, so a failed save reports nothing to the caller.
            try
            {
                SimpleCfgFile AppCfgFile = SpringIoc.Cxt["AppCfg"] as SimpleCfgFile;
                // Only keys whose values differ from the copy are written to user.dat, using the
                // copy's encryption setting.
                SimpleCfgFile diffs = SimpleCfgFile.ExactChanges(oldAppCfg, AppCfgFile);
                string path = CCommon.GetAsmDirPath();
                diffs.FilePath = path + "\\user.dat";
                diffs.BEncrypt = oldAppCfg.BEncrypt;
                diffs.Flush();
            }
            catch (Exception) { }
        }
    }
}
