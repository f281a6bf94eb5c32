using System.Net.Sockets;
using VelriFen.WorkFlow;
using PeldeZa.UCs;
using VelriFen.Globals;
using System.Windows.Forms;

namespace PeldeZa.CusClass.TransManager.KernelTrans
{
    /// <summary>
    /// 实现网络服务的通用实现类。
    /// </summary>
    public class ServicesNet : PeldeZa.WorkFlow.CWorkFlowLocal
    {

        /// <summary>
        /// 构造函数。
        /// </summary>
        public ServicesNet()
        {

        }       

    }//class
}//ns
