/*
 * Two read-loop interfaces: one switches to a read loop described by a hashtable, the other
 * restarts reading from device information.
 */
using System.Windows.Forms;

namespace CommManager.CusCls
{
    //实现设置通道DTU读取相关控件的接口
    public interface IReadLooper
    {
        void Switch2ReadLoop(System.Collections.Hashtable loopDic);
    }

    //实现激活DTU相关信息并重启DTU读取的接口，并且相关的控件还包含这样一种的属性
    //<Customer Name="DtuCustomer" ControllerID="BaseCustomer" Tag=" DTUID=DTUID&DTUPassWord=DTUPassWord"/>
    public interface IRebootReadLoop
    {
        void RebootReadLoop(object deviceInfo);
    }
}
