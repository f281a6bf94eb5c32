/*
 * Fills the slave command's code lists: the codes whose data is handled as raw bytes, the one code
 * with a two-byte length field, and the remaining codes.
 */
using System.Collections.Generic;
using VelriFen.ModbusBase;

namespace CommManager.CusCls.LXC6xxxModbus
{
    //发送字格式帧从第二个字节转换模式；发送字节格式帧从第三个字节转换模式

    public class SlaveCmdLXC6320G : ModbusSlaveCmd
    {
        public SlaveCmdLXC6320G()
        {
            byteFormatFucCode = new List<byte>(){0x9A,0x9B,0x9C,0x9D,0x66,0x6F,0x3A,
                    0x3B,0x3C,0x0C ,0x11 , 0x35,0x37,0x38,0x39  ,0x40 , 0x41};    //从第三个字节开始（下标2）

            byteLenOfTwoByte = new List<byte> { 0x36 };  //第三个字节为字节数 
            otherFunCodes = new List<byte>() { 0x01, 0x04, 0x05, 0x03, 0x06, 0x08 };

        }
       
    }
}
