/*
 * Launches an external executable whose path comes from configuration. Before the launch, it can
 * copy the app config's "Lan_choice" value into a second config file, for example an updater's.
 * The click handler delegates to OpenProcessFromCtrlDic. OpenProcessFromAppCfg does the same steps
 * from two key names given by the caller. Both methods start the process only when the resolved
 * path exists and ends in ".exe", and they set its working directory to the executable's folder.
 */
using System;
using VelriFen.Globals;
using System.Windows.Forms;
using System.Collections;
using VelriFen.WorkFlow;
using System.Diagnostics;
using System.IO;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// 打开某个进程
    /// 101122
    /// </summary>
    public class OpenProcess : ControlClickCon
    {
        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
            base.ControlClickCon_Click(sender, e);
            // ctrlDics[sender] is indexed directly, so the clicked control must be registered with
            // this controller.
            Hashtable ctrlDic = ctrlDics[sender];
            OpenProcessFromCtrlDic(ctrlDic, AppCfg);
        }

        /// <summary>
        /// "ExePath" takes precedence over "ExePathAppCfg". When neither key resolves, no path is
        /// found and the existence check below stops the launch.
        /// </summary>
        public static void OpenProcessFromCtrlDic(Hashtable ctrlDic,SimpleCfgFile AppCfg)
        {
            if (ctrlDic != null)
            {
                string exePath = "";
                if (ctrlDic.Contains("ExePath"))
                {
                    exePath = CCommon.GetAbsolutePath(ctrlDic["ExePath"].ToString(), "");
                }
                else if (ctrlDic.Contains("ExePathAppCfg") && AppCfg.Contains(ctrlDic["ExePathAppCfg"].ToString()))
                {
                    exePath = CCommon.GetAbsolutePath(AppCfg[ctrlDic["ExePathAppCfg"].ToString()], "");
                }
                // "UpdaterAppCfgPathFromCfg" names an AppCfg key whose value is the path of the
                // config file to update.
                if (ctrlDic.Contains("UpdaterAppCfgPathFromCfg") && AppCfg.Contains(ctrlDic["UpdaterAppCfgPathFromCfg"].ToString()))
                {
                    string updtPath = CCommon.GetAbsolutePath(AppCfg[ctrlDic["UpdaterAppCfgPathFromCfg"].ToString()], "");
                    if (File.Exists(updtPath))
                    {
                        SimpleCfgFile sc = new SimpleCfgFile();
                        // Open's true argument is passed through unchanged. The language is copied
                        // and flushed to disk only when that file opens and AppCfg has
                        // "Lan_choice".
                        if (sc.Open(updtPath, true) && AppCfg.Contains("Lan_choice"))
                        {
                            sc["Lan_choice"] = AppCfg["Lan_choice"];
                            sc.Flush();
                        }
                    }
                }
                // ToLower makes the check case-insensitive, so "Tool.EXE" passes; other file types
                // are never started.
                if (File.Exists(exePath) && Path.GetExtension(exePath).ToLower() == ".exe")
                {
                    ProcessStartInfo p = new ProcessStartInfo(exePath);
                    // The working directory is set so that a program resolving relative paths
                    // finds files next to itself.
                    p.WorkingDirectory = CCommon.GetDirPath(exePath);
                    Process.Start(p);
                }
            }
        }

        /// <summary>
        /// Takes key names instead of a ctrlDic; a null AppCfg does nothing.
        /// </summary>
        public static void OpenProcessFromAppCfg(SimpleCfgFile AppCfg,string exePathKey,string exeCfgKey)
        {
            if (AppCfg != null)
            {
                string exePath = "";
                if (AppCfg.Contains(exePathKey))
                {
                    exePath = CCommon.GetAbsolutePath(AppCfg[exePathKey], "");
                }
                if (AppCfg.Contains(exeCfgKey))
                {
                    string updtPath = CCommon.GetAbsolutePath(AppCfg[exeCfgKey], "");
                    if (File.Exists(updtPath))
                    {
                        SimpleCfgFile sc = new SimpleCfgFile();
                        if (sc.Open(updtPath, true) && AppCfg.Contains("Lan_choice"))
                        {
                            sc["Lan_choice"] = AppCfg["Lan_choice"];
                            sc.Flush();
                        }
                    }
                }
                if (File.Exists(exePath) && Path.GetExtension(exePath).ToLower() == ".exe")
                {
                    ProcessStartInfo p = new ProcessStartInfo(exePath);
                    p.WorkingDirectory = CCommon.GetDirPath(exePath);
                    Process.Start(p);
                }
            }
        }
    }
}
