/*
 * Transport layer that is generic over host and slave command types. The new() constraints let the
 * base MPTIBase create command objects of those types. It overrides how slave replies become
 * command objects and how retry count, retry interval and response time are chosen for a host
 * command.
 */
using VelriFen.ModbusBase.TransRel;

namespace CommManager.CusCls.LXC7xxxModbus
{
    /// <summary>
    /// LXC7320G传输层
    /// </summary>
    public class MPTINSC<ModbusHostCmdType, ModbusSlaveCmdType> : MPTIBase<ModbusHostCmdType, ModbusSlaveCmdType>
        where ModbusHostCmdType : VelriFen.ModbusBase.ModbusHostCmd, new() 
        where ModbusSlaveCmdType : VelriFen.ModbusBase.ModbusSlaveCmd, new()
    {       
        /// <summary>
        /// 从终端返回的数据组织成命令对象   
        /// </summary>
        /// <param name="hostCmd">Host命令对象</param>
        /// <param name="slaveBytes">终端返回字节数组</param>
        /// <param name="retObj">返回执行结果，用于特殊处理</param>
        /// <returns></returns>
        public override  bool SlaveBytes2Cmd(VelriFen.ModbusBase.ModbusHostCmd hostCmd, byte[] slaveBytes, ref object retObj)
        {
            // Reports success for every reply, and retObj is left as the caller passed it.
            return true;
        }

        /// <summary>
        /// 设置读报文的延时、响应时间和重试次数
        /// </summary>         
        /// <param name="hostCmd"></param>
        /// <param name="tryTimes"></param>
        /// <param name="tryInterval"></param>
        /// <param name="responseTime"></param>
        public override void GetHostCmdTryConditions(VelriFen.ModbusBase.ModbusHostCmd hostCmd, string timeSetFileName, int DataChIndex, VelriFen.Globals.SimpleCfgFile AppCfgFile,
            ref int tryTimes, ref int tryInterval, ref int responseTime)
        {           
        }

    }
}
