/*
 * Checks for and stops running processes by name, comparing against Process.ProcessName, which has
 * no extension. KillProcess kills every match and waits for each to exit. It then polls
 * DetectProcess every 100 ms until no process of that name remains.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace VelriFen.Globals
{
    public class ProcessOp
    {

        /// <summary>
        /// 检测进程是否在运行
        /// </summary>
        /// <param name="pProcessName">进程名</param>
        /// <param name="bContainExtension">进程名存在扩展名</param>
        /// <returns>是否在运行</returns>
        public static bool DetectProcess(string pProcessName, bool bContainExtension = true)
        {
            // "app.exe" becomes "app", and a path also loses its folder: "C:\x\app.exe" becomes
            // "app". The comparison below is case-sensitive.
            if (bContainExtension)
                pProcessName = Path.GetFileNameWithoutExtension(pProcessName);

            Process[] proc = Process.GetProcesses();
            foreach (Process item in proc)
            {
                // Reading ProcessName can throw for a process that ends during enumeration; such
                // entries are skipped.
                try
                {
                    if (item.ProcessName == pProcessName)
                    {
                        return true;
                    }
                }
                catch { }
            }
            return false;
        }


        /// <summary>
        /// 关闭指定进程
        /// </summary>
        /// <param name="pProcessName">进程名</param>
        /// <param name="bContainExtension">进程名存在扩展名</param>
        /// <returns>操作是否成功</returns>
        public static bool KillProcess(string pProcessName, bool bContainExtension = true)
        {
            try
            {
                if (bContainExtension)
                    pProcessName = Path.GetFileNameWithoutExtension(pProcessName);

                Process[] proc = Process.GetProcesses();
                if (proc != null && proc.Length != 0)
                {
                    foreach (Process item in proc)
                    {
                        if (item.ProcessName == pProcessName)
                        {
                            // Any exception, such as access denied, leaves the loop and makes the
                            // method return false, and the remaining matches are not killed.
                            item.Kill();
                            item.WaitForExit();
                            item.Close();
                            item.Dispose();
                        }
                    }
                }


                // Returns true only once no process of that name is found. This wait has no time
                // limit.
                while (DetectProcess(pProcessName,false))
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
