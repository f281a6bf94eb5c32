/*
 * Response frame for the smart station, covering both command and TCP data responses, overriding
 * the parse and fill steps of ModbusSlaveCmd.
 */
using VelriFen.ModbusBase;

namespace CommManager.CusCls.SmSModbus
{
    /// <summary>
    /// 智能站报文　响应部分定义，命令响应和TCP数据响应
    /// </summary>
    public class SlaveCmdSMS : ModbusSlaveCmd
    {
        public SlaveCmdSMS()
        {          
        }

        protected override void ParseBsArr(ref byte[] frameCnt, ref int iCount)
        {
        }

        protected override void FillCntOtherThanHeadAndCRC(ref byte[] cnt, ref int iCount)
        {
        }
    }
}
