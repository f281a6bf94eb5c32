/*
 * Sets up the relay reply parser so that code 15 replies are kept as raw bytes, with no
 * two-byte-length or other special codes.
 */
using System.Collections.Generic;
using VelriFen.ModbusBase;

namespace CommManager.CusCls.RelayModbus
{
    public class SlaveCmdRly : ModbusSlaveCmd
    {
        public SlaveCmdRly()
        {
            byteFormatFucCode = new List<byte>()
            {
                (byte)15 //功能码15的只是回读地址和写内容的长度，故只返回Byte格式的数据。
            };

            byteLenOfTwoByte = new List<byte>();
            otherFunCodes = new List<byte>();
        }
    }
}
