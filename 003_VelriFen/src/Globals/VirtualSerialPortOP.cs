/*
 * Calls a virtual serial port driver's control library and sorts the machine's COM port names into
 * real and virtual ones. Virtual ports are recognized only by name: a name containing "TPair" or
 * "Pair" is virtual, and removing that text gives its base name. CreatePairSuccessed loads the
 * control library, creates a pair, and then polls the port list once per second until the first
 * port appears or a time limit passes. WaitForVSPDSetup runs a helper executable from the program
 * directory and blocks until it exits.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO.Ports;
using System.Linq;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;

namespace VelriFen.Globals
{
    public class VirtualSerialPortOP
    {
        /// <summary>
        /// 建立虚拟com口对
        /// </summary>
        /// <param name="Port1"></param>
        /// <param name="Port2"></param>
        /// <returns></returns>
        [DllImport("vspdctl.dll", CharSet = CharSet.Ansi)]
        public static extern bool CreatePair(string Port1, string Port2);

        /// <summary>
        /// 删除虚拟com口队
        /// </summary>
        /// <param name="Port1"></param>
        /// <returns></returns>
        [DllImport("vspdctl.dll", CharSet = CharSet.Ansi)]
        public static extern bool DeletePair(string Port1);

        /// <summary>
        /// 获取实际com口
        /// </summary>
        /// <returns></returns>
        public static List<string> GetRealCOMs()
        {
            string[] ports = SerialPort.GetPortNames();
            List<string> comList = new List<string>();
            foreach (string port in ports)
            {
                // Any name containing "Pair" is skipped, which also covers every "TPair" name.
                if (
                     (port.Contains("Pair") || port.Contains("TPair"))
                    )
                {
                    continue;
                }
                comList.Add(port);
            }
            return comList;
        }

        /// <summary>
        /// 获取所有COM口
        /// <remarks>包括VCOM</remarks>
        /// </summary>
        /// <returns></returns>
        public static List<string> GetRealCOMsWithVCom()
        {
            // Copies all port names without filtering.
            string[] ports = SerialPort.GetPortNames();
            List<string> comList = new List<string>();
            foreach (string port in ports)
            {
                comList.Add(port);
            }
            return comList;
        }

        /// <summary>
        /// 读取虚拟com口对的名字
        /// </summary>
        /// <returns></returns>
        public static List<string> GetVirtualComsPair()
        {
            string[] ports = SerialPort.GetPortNames();
            List<string> comList = new List<string>();
            foreach (string port in ports)
            {
                // Keeps plain "Pair" ports with that text removed; for example, "COM5Pair" gives
                // "COM5".
                if (port.Contains("Pair") && !port.Contains("TPair"))
                    comList.Add(port.Replace("Pair", ""));
            }
            return comList;
        }

        /// <summary>
        /// 读取虚拟com口对的名字
        /// </summary>
        /// <returns></returns>
        public static List<string> GetVirtualComsTPair()
        {
            string[] ports = SerialPort.GetPortNames();
            List<string> comList = new List<string>();
            foreach (string port in ports)
            {
                // For example, "COM7TPair" gives "COM7".
                if (port.Contains("TPair"))
                    comList.Add(port.Replace("TPair", ""));
            }
            return comList;
        }

        /// <summary>
        /// 读取虚拟com口对的名字
        /// </summary>
        /// <returns></returns>
        public static List<string> GetVirtualComs()
        {
            // Pair base names come first, then TPair base names.
            List<string> coms1 = GetVirtualComsPair();
            List<string> coms2 = GetVirtualComsTPair();
            foreach (string item in coms2)
                coms1.Add(item);
            return coms1;
        }

        /// <summary>
        /// 读取实际com口(除去虚拟com口)
        /// </summary>
        /// <returns></returns>
        public static List<string> GetRealComsOtherThanVirtual()
        {
            // Real ports already exclude every name containing "Pair", and the TPair base-name
            // filter then also drops a real port whose exact name equals such a base name.
            List<string> realComs = GetRealCOMs();
            List<string> tPairComs = GetVirtualComsTPair();
            List<string> comList = new List<string>();
            foreach (string port in realComs)
            {
                if(!tPairComs.Contains(port))
                    comList.Add(port);
            }
            return comList;
        }

        /// <summary>
        /// 获取所有的虚拟com口对
        /// <para>tpair放在前面，pair放在后面</para>
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string,string> GetAllVitualComPair()
        {
            Dictionary<string,string> comsPairs=new Dictionary<string,string>();
            string[] ports = SerialPort.GetPortNames();
            foreach (string port in ports)
            {
                // "TPair" is checked first because those names also contain "Pair". The key is the
                // base name and the value the full port name, and Add throws if two ports share a
                // base name, such as "COM3Pair" and "COM3TPair".
                if (port.Contains("TPair"))
                {
                    comsPairs.Add(port.Replace("TPair", ""), port);
                }
                else if (port.Contains("Pair"))
                {
                    comsPairs.Add(port.Replace("Pair", ""), port);
                }
            }
            return comsPairs;
        }

        /// <summary>
        /// 等待虚拟com口安装完成
        /// </summary>
        public static void WaitForVSPDSetup()
        {
            string path = CCommon.GetExeDirPath();
            // The helper is started from the directory that CCommon.GetExeDirPath returns, with
            // that directory as its working directory.
            ProcessStartInfo info =new ProcessStartInfo(path + @"\VCOMSetHelper.exe");
            info.WorkingDirectory = path;
            Process process = Process.Start(info);
            // Waits with no time limit until the helper exits.
            process.WaitForExit();
        }

        /// <summary>
        /// 创建com口对是否成功
        /// <para>把有些需要等待驱动完成的工作放到这里处理</para>
        /// </summary>
        /// <param name="com1"></param>
        /// <param name="com2"></param>
        /// <remarks>创建com对时有些问题，使用此方法进行封装</remarks>
        /// <param name="wSec">从调用方法开始到最后放弃(防止会死掉)的最长运行时间</param>
        public static bool CreatePairSuccessed(string com1,string com2,int wSec)
        {
            // Step 0 tries to create the pair and step 1 checks that com1 is visible; the loop
            // runs until success or until wSec seconds pass, so a wSec of 0 returns false without
            // trying.
            int runStep = 0;
            DateTime start = DateTime.Now;
            while ((DateTime.Now - start).TotalSeconds < wSec)
            {
                //先创建虚拟com口
                if (runStep == 0)
                {
                    bool conSu = false;
                    try
                    {
                        // Loads vspdctl.dll explicitly before each attempt; an exception from the
                        // load or from CreatePair counts as a failed attempt and is retried.
                        LoadLibrary("vspdctl.dll");
                        conSu = CreatePair(com1, com2);
                    }
                    catch (System.Exception ex)
                    {
                        conSu = false;
                    }
                    if (conSu)
                        runStep = 1;
                }
                else if (runStep == 1)
                {
                    //等待com口创建
                    List<string> coms = SerialPort.GetPortNames().ToList<string>();
                    // Only com1 is checked. If it has not appeared, the state goes back to step 0
                    // and the pair is created again.
                    if (coms.Contains(com1))
                    {
                        return true;
                    }
                    else
                    {
                        runStep = 0;
                    }
                }

                // One second passes between steps, so success needs at least a second after
                // creation; with wSec 10 there are about ten steps before the method gives up.
                System.Threading.Thread.Sleep(1000);
            }
            return false;
        }

        /// <summary>
        /// Kernel32 import used only to load vspdctl.dll; the returned handle is not kept.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr LoadLibrary(string lpFileName);
    }
}
