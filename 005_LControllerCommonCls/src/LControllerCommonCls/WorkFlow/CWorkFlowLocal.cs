using System.Windows.Forms;
using VelriFen.NetWork;
using VelriFen.ModbusBase;
using VelriFen.Globals;

namespace LControllerCommonCls.WorkFlow
{
    public class CWorkFlowLocal : VelriFen.WorkFlow.CWorkFlow
    {
        /// <summary>
        /// 工程环境变量
        /// </summary>
        protected CWorkEnvironment env = CRefEnvironment.GetEnvironment();
    }//CWork
}
