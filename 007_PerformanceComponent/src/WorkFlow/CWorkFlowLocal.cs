/*
 * Gives workflow subclasses the environment returned by CRefEnvironment.GetEnvironment.
 */
using VelriFen.WorkFlow;
using VelriFen.Globals;

namespace PerformanceComponent.WorkFlow
{
    public class CWorkFlowLocal : CWorkFlow
    {
        protected CWorkEnvironment env = CRefEnvironment.GetEnvironment();
    }
}
