using VelriFen.Globals;

namespace PerformanceComponent.WorkFlow
{
    /// <summary>
    /// Holds the objects every work flow and form here shares: the paged log file and the
    /// resources. One instance is handed out through CRefEnvironment.
    /// </summary>
    public class CWorkEnvironment
    {
        public AppCommonClassLibrary.AppCommonClass.CLogFileAutoPaging logFile = new AppCommonClassLibrary.AppCommonClass.CLogFileAutoPaging();
        public VelriFen.Globals.ResourceCulture res = new VelriFen.Globals.ResourceCulture();
    }

    /// <summary>
    /// Every caller gets the same static CWorkEnvironment, so its log and resources are shared
    /// across the process.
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
