/*
 * Supplies a Modbus host command whose overrides leave the frame buffer and count unchanged, parse
 * nothing, and report a zero frame length.
 */
namespace CommManager.CusCls.SmSModbus
{
    using VelriFen.ModbusBase;

    public class HostCmdSMS : ModbusHostCmd
    {
        public HostCmdSMS()
        {
        }

        protected override void FillCntOtherThanHeadAndCRC(ref byte[] cnt, ref int iCount)
        {
        }

        protected override void ParseBsArr(ref byte[] frameCnt, ref int iCount)
        {
        }

        protected override int ProtocalFrameLen()
        {
            return 0;
        }
    }
}
