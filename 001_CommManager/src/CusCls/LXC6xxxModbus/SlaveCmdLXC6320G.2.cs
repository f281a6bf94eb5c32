/*
 * Declares SlaveCmdLXC6320G as a ModbusSlaveCmd subclass that adds no members, so it behaves
 * exactly as the base reply command while carrying its own type.
 */
using VelriFen.ControllerFrame.MemBase;

using VelriFen.ModbusBase;

using VelriFen.Globals;
using VelriFen.Helper;
using VelriFen.ControllerFrame.MemAddrExWithMsg;
using VelriFen.ControllerFrame.WorkFlow;

using VelriFen.ControllerFrame.MemBaseEx.Interface;

using System.Collections.Concurrent;
using CommManager.CusCls.LXC6xxxModbus;
using VelriFen.ControllerFrame.MemBaseEx;



namespace CommManager.CusCls.LXC6xxxModbus
{
    public class SlaveCmdLXC6320G : ModbusSlaveCmd
    {
        public SlaveCmdLXC6320G()
        {
            //构造函数的意义，没有意义，但可以清晰明了！!
        }
    }
}
