// Stands in for the maker's shared library AppCommonClassLibrary (not served): CLogFileAutoPaging, a text log in
// LogDir whose files are named FileNamePrefex + the time the file was started; once the current file passes
// MaxFileSize the next line starts a new file. Nothing is written until BOpened is set.
using System;
using System.IO;

namespace AppCommonClassLibrary.AppCommonClass
{
    public class CLogFileAutoPaging
    {
        public const long MaxFileSize = 1024 * 1024;

        protected string logDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
        protected string fileNamePrefex = "Log";
        protected bool bOpened = false;
        protected string curFile = null;
        private readonly object lockObj = new object();

        /// <summary>
        /// '\' separators are read as '/' where the system uses '/'; the folder is made on the first write.
        /// </summary>
        public string LogDir
        {
            get { return logDir; }
            set { lock (lockObj) { logDir = value; curFile = null; } }
        }

        public string FileNamePrefex
        {
            get { return fileNamePrefex; }
            set { lock (lockObj) { fileNamePrefex = value; curFile = null; } }
        }

        public bool BOpened
        {
            get { return bOpened; }
            set { bOpened = value; }
        }

        /// <summary>
        /// Appends the message as one line; a closed log drops it. Safe to call from several threads.
        /// </summary>
        public void WriteLog(string strMsg)
        {
            if (!bOpened)
                return;
            lock (lockObj)
            {
                string dir = Path.DirectorySeparatorChar == '/' ? logDir.Replace('\\', '/') : logDir;
                Directory.CreateDirectory(dir);
                if (curFile == null || (File.Exists(curFile) && new FileInfo(curFile).Length >= MaxFileSize))
                    curFile = Path.Combine(dir, fileNamePrefex + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".log");
                File.AppendAllText(curFile, strMsg + Environment.NewLine);
            }
        }

        public void WriteLogWithCurTime(string strMsg)
        {
            WriteLog(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + strMsg);
        }
    }
}
