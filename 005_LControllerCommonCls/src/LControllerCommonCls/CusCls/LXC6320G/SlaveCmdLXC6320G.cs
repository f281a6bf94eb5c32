using System.Collections.Generic;

namespace LControllerCommonCls.CusCls.LXC6320G
{
    /// <summary>
    /// 从机命令通用类
    /// </summary>
    public class SlaveCmdLXC6320G:VelriFen.ModbusBase.ModbusSlaveCmd
    {
        /// <summary>
        /// 功能码的初始化
        /// </summary>
        public SlaveCmdLXC6320G()
        {
            //写命令的功能码
            byteFormatFucCode = new List<byte>(new byte[] 
            { 0x9A, 0x9B, 0x9C, 0x9D, 0x66,0x6F, 
                0x3A, 0x3B, 0x3C, 0x0C, 0x11, 
                0x35, 0x37, 0x38, 0x39, 0x40, 0x41 });

            byteLenOfTwoByte = new List<byte>(new byte[] { 0x36 });

            //读命令的功能码
            otherFunCodes = new List<byte>(new byte[] { 0x01, 0x04, 0x05, 0x03, 
                0x06, 0x08 });
        }
    }
}
