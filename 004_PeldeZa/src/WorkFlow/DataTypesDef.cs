/*
 * CWorkEnvironment bundles process-wide services: trans manager, database operator, paging log
 * file, resources and config file. CRefEnvironment holds one static instance and returns it to
 * every caller, so all workflows share the same objects. InitialEnvironment sets up logging from
 * config values.
 */
using System;

using System.Data;
using System.Reflection;
using VelriFen.Globals;
using System.IO;

namespace PeldeZa.WorkFlow
{
    public class CWorkEnvironment
    {
        public PeldeZa.CusClass.CTrans trans = null;
        public sqlceOperator dbOperator = new sqlceOperator();
        

        public AppCommonClassLibrary.AppCommonClass.CLogFileAutoPaging logFile = new AppCommonClassLibrary.AppCommonClass.CLogFileAutoPaging();
        public VelriFen.Globals.ResourceCulture res = new VelriFen.Globals.ResourceCulture();
        public VelriFen.Globals.SimpleCfgFile AppCfgFile = new VelriFen.Globals.SimpleCfgFile(false);

        public void InitialEnvironment()
        {
            try
            {
                // A missing or empty logDirPath falls back to the executable's directory. An
                // existing directory gets a Log subfolder, e.g. D:\Data gives D:\Data\Log; a
                // directory that does not exist is replaced by C:\Log.
                string logDirPath = AppCfgFile.GetValue("logDirPath");
                if(logDirPath == "" || logDirPath == null)
                    logDirPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if(Directory.Exists(logDirPath))
                    logFile.LogDir = logDirPath + "\\Log";
                else
                    logFile.LogDir = @"C:\Log";
                logFile.FileNamePrefex="Log";
                bool bOpenLog = false;
                // Logging stays off unless openLog parses as true.
                bool.TryParse(AppCfgFile.GetValue("openLog"), out bOpenLog);
                logFile.BOpened = bOpenLog;
            }
            catch (System.Exception)
            {

                
            }
        }
        /// <summary>
        /// Write failures are swallowed here and in WriteLogWithTime, so logging does not throw to
        /// callers.
        /// </summary>
        public void WirteLog(string strMsg)
        {
            try
            {
                logFile.WriteLog(strMsg);
            }
            catch
            {
                 
            }
        }

        public void WriteLogWithTime(string strMsg)
        {
            try
            {
                logFile.WriteLogWithCurTime(strMsg);
            }
            catch
            {

            }
        }
 

    }


    
    public class CRefEnvironment
    {
        static private CWorkEnvironment env = new CWorkEnvironment();
        public static CWorkEnvironment GetEnvironment()
        {
            return env;
        }
    }
}
