using VelriFen.ModbusBase;

namespace CommManager.CusCls.LXC6xxxModbus
{
    /// <summary>
    /// LXC6320G 的主机命令
    /// </summary>
    public class HostCmdLXC6320G : ModbusHostCmd 
    {  
    }
}
