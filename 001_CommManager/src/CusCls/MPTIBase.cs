using VelriFen.Globals;
using VelriFen.ModbusBase;
using System.Runtime.CompilerServices;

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
        /// Takes VelriFen's conditions (0x71 sent as 0x36, 0x72 as 0x38, retries and timing from
        /// the channel's command file).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void GetHostCmdTryConditions(ModbusHostCmd hostCmd, string timeSetFileName, 
            int DataChIndex, SimpleCfgFile AppCfgFile, ref int tryTimes, ref int tryInterval, 
            ref int responseTime)
        {
            base.GetHostCmdTryConditions(hostCmd, timeSetFileName, DataChIndex, AppCfgFile, ref tryTimes, ref tryInterval, ref responseTime);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MPTIBase()
        {
        }
    }
}
