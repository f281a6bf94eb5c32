using LControllerCommonCls.WorkFlow;

namespace LControllerCommonCls.CusClsRef
{
    /// <summary>
    /// Base of the helper classes that work on the shared environment.
    /// </summary>
    public class ClsRefEnv
    {
        protected CWorkEnvironment env = CRefEnvironment.GetEnvironment();
    }
}
