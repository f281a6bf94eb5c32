using System;
using System.Diagnostics;

namespace VelriFen.Globals
{
    /// <summary>
    /// CPU usage of this process in percent of all cores, measured between two reads at least
    /// half a second apart; a read in between returns the last measurement.
    /// </summary>
    public static class CurProCPUusage
    {
        private static readonly object objLock = new object();
        private static DateTime lastTime = DateTime.Now;
        private static TimeSpan lastCpu = Process.GetCurrentProcess().TotalProcessorTime;
        private static float lastUsage = 0f;

        public static float CpuUsageForCurrentProcess
        {
            get
            {
                lock (objLock)
                {
                    DateTime now = DateTime.Now;
                    double ms = (now - lastTime).TotalMilliseconds;
                    if (ms >= 500)
                    {
                        TimeSpan cpu = Process.GetCurrentProcess().TotalProcessorTime;
                        lastUsage = (float)((cpu - lastCpu).TotalMilliseconds * 100 / (ms * Environment.ProcessorCount));
                        lastCpu = cpu;
                        lastTime = now;
                    }
                    return lastUsage;
                }
            }
        }
    }
}
