/*
 * Generic factory that creates a CusCmd and sets its function code, start address, count and
 * response flag; the three-argument overload always expects a response.
 */
using System;

namespace VelriFen.ModbusBase
{
    public class ModbusHostCmdOp<CusCmd> where CusCmd : ModbusHostCmd, new()
    {
        public static CusCmd ConstructCmd(byte fucCode, UInt16 addr, UInt16 cnt)
        {
            return ConstructCmd(fucCode, addr, cnt, true);
        }
        public static CusCmd ConstructCmd(byte fucCode, UInt16 addr, UInt16 cnt, bool bResponse)
        {
            CusCmd ret = null;
            ret = new CusCmd();
            ret.fucCode = fucCode;
            ret.memAddr = addr;
            ret.rwCountOrCnt = cnt;
            ret.bHaveResponse = bResponse;
            return ret;
        }
    }
}
