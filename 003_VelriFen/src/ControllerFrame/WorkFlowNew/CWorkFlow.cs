/*
 * Gives two workflow base classes each their own static CWorkEnvironment, so subclasses can reach
 * shared services through env. Each of these instances caches its lookups separately.
 */
using System.Windows.Forms;
using VelriFen;
using VelriFen.WorkFlow;
using VelriFen.Globals;
using VelriFen.ControllerFrame.WorkEnvironment;

namespace VelriFen.ControllerFrame.WorkFlowNew
{
    public class CWorkFlowEnv : VelriFen.WorkFlow.CWorkFlow
    {
        public CWorkFlowEnv()
            : base()
        {
        }
        public static CWorkEnvironment env = new CWorkEnvironment();
    }

    public class GeneralProcessFlowEnv : GeneralProcessFlowAsynCallback
    {
        public GeneralProcessFlowEnv()
        { 

        }

        public static CWorkEnvironment env = new CWorkEnvironment();
    }
}
