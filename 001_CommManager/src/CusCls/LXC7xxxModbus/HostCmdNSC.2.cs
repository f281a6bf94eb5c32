/*
 * Host command for NSC devices, built on HostCmdLXC6320G. It overrides how the frame length is
 * given, how the body between head and CRC is filled, and how received bytes are parsed.
 */
using VelriFen.ModbusBase;
using CommManager.CusCls.LXC6xxxModbus;

namespace CommManager.CusCls.LXC7xxxModbus
{
    /// <summary>
    /// NSC的主机命令
    /// </summary>
    public class HostCmdNSC : HostCmdLXC6320G
    {

        protected override int ProtocalFrameLen()
        {
            return 0;
        }

        protected override void FillCntOtherThanHeadAndCRC(ref byte[] cnt, ref int iCount)
        {
        }

        /// <summary>
        /// 根据接收到的字节集解析主机命令帧结构
        /// </summary>
        /// <param name="frameCnt">字节集</param>       
        protected override void ParseBsArr(ref byte[] frameCnt, ref int iCount)
        {
        }       
    }
}
