using AppCommonClassLibrary.AppCommonClass;
using Spring.Context;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using LControllerCommonCls.CusClsRef;

namespace LControllerCommonCls.WorkFlow
{
    /// <summary>
    /// Holds what the L-controller classes share: the Model engine (set by the program that
    /// builds it), the dispatcher that carries the engine's messages to the open forms, the
    /// object container, the paged log, the language resources and the config file. One instance
    /// is handed out through CRefEnvironment.
    /// </summary>
    public class CWorkEnvironment
    {
        public Model model = null;
        public MsgDispatcher frmMsgBroadcastor = new MsgDispatcher();
        public IApplicationContext cxt = null;
        public CLogFileAutoPaging logFile = new CLogFileAutoPaging();
        public ResourceCulture res = new ResourceCulture();
        public SimpleCfgFile AppCfgFile = new SimpleCfgFile(false);

        /// <summary>
        /// Any failure while writing the log is swallowed, so logging can never stop the caller.
        /// </summary>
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

    /// <summary>
    /// Every caller gets the same static CWorkEnvironment.
    /// </summary>
    public class CRefEnvironment
    {
        static private CWorkEnvironment env = new CWorkEnvironment();
        public static CWorkEnvironment GetEnvironment()
        {
            return env;
        }
    }
}
