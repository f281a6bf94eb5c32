/*
 * Specializes the library's generic MPTIBase for this application by overriding the host-command
 * retry lookup with a method that sets nothing.
 */
using System.Runtime.CompilerServices;
using VelriFen;
using VelriFen.Form;
using VelriFen.Util;
using VelriFen.FileIO;
using VelriFen.ModbusBase;
using VelriFen.Globals;
using VelriFen.Form.UpgradeDataChan;
using VelriFen.ModbusBase.TransRel;

namespace CommManager.CusCls
{
    /// <summary>
    /// Both type arguments must derive from ModbusHostCmd and ModbusSlaveCmd and have parameterless
    /// constructors.
    /// </summary>
    public class MPTIBase<ModbusHostCmdType, ModbusSlaveCmdType> : VelriFen.ModbusBase.TransRel.MPTIBase<ModbusHostCmdType, ModbusSlaveCmdType>
        where ModbusHostCmdType : ModbusHostCmd, new()
        where ModbusSlaveCmdType : ModbusSlaveCmd, new()
    {
        /// <summary>
        /// Leaves tryTimes, tryInterval and responseTime untouched, so callers keep the values they
        /// passed in, and ignores the other arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void GetHostCmdTryConditions(ModbusHostCmd hostCmd, string timeSetFileName, int DataChIndex, SimpleCfgFile AppCfgFile, ref int tryTimes, ref int tryInterval, ref int responseTime)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MPTIBase()
        {
        }
    }
}
