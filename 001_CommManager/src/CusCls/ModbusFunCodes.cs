namespace CommManager.CusCls
{
    /// <summary>
    /// Function codes by their FreeModbus names, as the relay transport and the loop commands use
    /// them: 0x36 is the combined read of several address blocks (0x71 is sent as 0x36).
    /// </summary>
    public class FreeModbusDefine
    {
        public enum MBFunctionCode : byte
        {
            MB_FUNC_READ_COILS = 0x01,
            MB_FUNC_WRITE_SINGLE_REGISTER = 0x06,
            MB_FUNC_READ_CONFIGINFO_2 = 0x36,
        }
    }

    /// <summary>
    /// ReadFileRecord reads records through the combined read (0x36): the command carries one
    /// sub-read per address block, as the alarm history count read at 0x6000 does.
    /// </summary>
    public enum MBFuncCode : byte
    {
        ReadFileRecord = 0x36,
    }

    /// <summary>
    /// NoFunCode marks a function code not yet taken from the control's dictionary.
    /// </summary>
    public enum EOftenUsedModbusFunCode : byte
    {
        NoFunCode = 0,
    }
}
