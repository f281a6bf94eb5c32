/*
 * Configures a CLogFileAutoPaging from settings in a SimpleCfgFile, then routes messages either to
 * the log or to a message box. LogFile and AppCfgFile must both be set before InitialEnvironment
 * runs. Any exception during setup is swallowed, which can leave the log only partly configured.
 * The write methods swallow their exceptions too.
 */
using System;
using AppCommonClassLibrary.AppCommonClass;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

namespace VelriFen.Globals
{
    public class LogFileWraper
    {
        protected CLogFileAutoPaging logFile = null;
        protected bool bWriteLog = true;
        protected SimpleCfgFile appCfgFile = null;


        public CLogFileAutoPaging LogFile
        {
            get { return logFile; }
            set { logFile = value; }
        }
        public SimpleCfgFile AppCfgFile
        {
            get { return appCfgFile; }
            set { appCfgFile = value; }
        }

        public void InitialEnvironment()
        {
            try
            {
                // An empty or missing logDirPath falls back to the executing assembly's folder.
                // The Log subfolder is appended only when the chosen folder exists; otherwise
                // C:\Log is used.
                string logDir = AppCfgFile.GetValue("logDirPath");
                if (logDir == "" || logDir == null)
                    logDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (Directory.Exists(logDir))
                    logFile.LogDir = logDir + "\\Log";
                else
                    logFile.LogDir = "C:\\Log";

                logFile.FileNamePrefex = "Log";

                bool bOpen = false;
                // When openLog does not parse as a boolean, bOpen stays false and logging is
                // closed.
                bool.TryParse(AppCfgFile.GetValue("openLog"), out bOpen);
                logFile.BOpened = bOpen;
                bool bWrite;
                // When WriteLogOrMsgOut does not parse, bWriteLog keeps its current value, which
                // starts as true.
                if (bool.TryParse(AppCfgFile.GetValue("WriteLogOrMsgOut"), out bWrite))
                    bWriteLog = bWrite;
            }
            catch (Exception) { }
        }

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
                // When bWriteLog is false, the text is shown in a modal MessageBox instead, which
                // blocks the calling thread until it is dismissed.
                if (bWriteLog)
                    logFile.WriteLogWithCurTime(strMsg);
                else
                    MessageBox.Show(strMsg);
            }
            catch
            {
            }
        }
    }
}
