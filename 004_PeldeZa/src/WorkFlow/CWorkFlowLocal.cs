/*
 * Gives each CWorkFlow subclass the single shared environment as env.
 */
using VelriFen.WorkFlow;

namespace PeldeZa.WorkFlow
{
    public class CWorkFlowLocal : CWorkFlow
    {
         protected CWorkEnvironment env = CRefEnvironment.GetEnvironment();
    }
}
