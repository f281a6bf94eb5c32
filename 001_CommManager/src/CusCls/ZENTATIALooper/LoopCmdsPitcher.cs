/*
 * Turns an address list and a transport (IMPTIBase) into a single READ_CONFIGINFO_2 host command
 * that groups one sub-command per address. The parent command keeps the address list in para and
 * the tag LoopCmd in para3. MPTIRly.GetBackBagLen sums the sub-commands' counts to check the
 * reply's length field.
 */
using System.Collections.Generic;
using VelriFen.WorkFlow;
using VelriFen.ModbusBase.TransRel;
using VelriFen.ModbusBase;
using VelriFen.ControllerFrame;
using CommManager.CusCls.SmSModbus;
using CommManager.CusCls.RelayModbus;

namespace CommManager.CusCls.ZENTATIALooper
{
    public class LoopCmdsPitcher : IWorkAndRet
    {
        #region IWorkAndRet 成员
        public object Work(params object[] paras)
        {
            List<ModbusHostCmd> retns = new List<ModbusHostCmd>();
            List<MemAddress> param0 = null;
            IMPTIBase param1 = null;

            // If either argument has the wrong type, an empty list is returned; an empty address
            // list also gives an empty list.
            if (paras != null && paras.Length >= 2 && paras[0] is List<MemAddress>
                && paras[1] is IMPTIBase)
            {
                param0 = paras[0] as List<MemAddress>;
                param1 = paras[1] as IMPTIBase;
            }
            else
                return retns;

            if (param0 != null && param1 != null && param0.Count > 0)
            {

                // The parent command's address and count are 0; the real ranges are held in
                // lsSubCmd.
                ModbusHostCmd hcmd = param1.ConstructCmd((byte)FreeModbusDefine.MBFunctionCode.MB_FUNC_READ_CONFIGINFO_2,
                                                               0, 0, true, null);
                retns.Add(hcmd);
                hcmd.para = param0;
                hcmd.para3 = "LoopCmd";

                //转换
                foreach (MemAddress ma in param0)
                {
                    // For word-type addresses, the count sent is the address's own length.
                    int len = ma.Len;
                    // A coil counts as one word; DispCoil bits pack 16 per word, e.g. 40 bits
                    // gives 3, under 16 gives 1.
                    if (ma.AddrType == MemAddress.AddressType.BitAlignment)
                        len = 1;
                    else if (ma.AddrType == MemAddress.AddressType.BitAlignment)
                    {
                        if (ma.Len >= 16) len = (ma.Len + 15) / 16;
                        else
                            len = 1;
                    }
                    // Each sub-command carries one address and its word count; addresses are cast
                    // to ushort, so values above 65535 wrap.
                    hcmd.lsSubCmd.Add(param1.ConstructCmd((byte)FreeModbusDefine.MBFunctionCode.MB_FUNC_READ_CONFIGINFO_2,
                                                                (ushort)ma.Addr, (ushort)len, true, null));
                }
            }


            return retns;
        }

        #endregion
    }
}
