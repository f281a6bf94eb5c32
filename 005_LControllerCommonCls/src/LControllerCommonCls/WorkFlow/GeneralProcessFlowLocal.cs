using VelriFen.WorkFlow;

namespace LControllerCommonCls.WorkFlow
{
    /// <summary>
    /// Base for process flows that need the shared environment in env.
    /// </summary>
    public class GeneralProcessFlowLocal : GeneralProcessFlow
    {
        protected CWorkEnvironment env = CRefEnvironment.GetEnvironment();
    }
}
