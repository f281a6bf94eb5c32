using VelriFen.Globals;
using VelriFen.ModbusBase;
using System.Runtime.CompilerServices;
using VelriFen.TimeSetCls;

namespace CommManager.CusCls
{
    /// <summary>
    /// MPTI
    /// </summary>
    public class MPTIBase<ModbusHostCmdType, ModbusSlaveCmdType> : VelriFen.ModbusBase.TransRel.MPTIBase<ModbusHostCmdType, ModbusSlaveCmdType>
    where ModbusHostCmdType : VelriFen.ModbusBase.ModbusHostCmd, new()
    where ModbusSlaveCmdType : VelriFen.ModbusBase.ModbusSlaveCmd, new()
    {
        /// <summary>
        /// Empty body leaves tryTimes, tryInterval and responseTime as the caller passed them, so
        /// each command keeps its default retries, interval and timeout.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void GetHostCmdTryConditions(ModbusHostCmd hostCmd, string timeSetFileName, 
            int DataChIndex, SimpleCfgFile AppCfgFile, ref int tryTimes, ref int tryInterval, 
            ref int responseTime)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MPTIBase()
        {
        }
    }
}
