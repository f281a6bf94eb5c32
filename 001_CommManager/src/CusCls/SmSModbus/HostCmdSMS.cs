using VelriFen.ModbusBase;
namespace CommManager.CusCls.SmSModbus
{
    /// <summary>
    /// Modbus host command whose overrides add no bytes between head and CRC and read nothing back
    /// from a received frame.
    /// </summary>
    public class HostCmdSMS : ModbusHostCmd

    {
        public HostCmdSMS() { }
        protected override int ProtocalFrameLen()
        {
            // Reports zero as this protocol's frame length.
            return 0;
        }
       
        protected override void FillCntOtherThanHeadAndCRC(ref byte[] cnt, ref int iCount)
        {
          
        }

        protected override void ParseBsArr(ref byte[] frameCnt, ref int iCount)
        {
        }
    }
}
