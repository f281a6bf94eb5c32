/*
 * Builds and parses the body of Modbus function 15 (write multiple coils) frames for a relay
 * board. The constructor limits the command to code 15 and sets slave address 0.
 * FillCntOtherThanHeadAndCRC writes the body that follows the address and function bytes,
 * ParseBsArr reads the same layout back, and ProtocalFrameLen reports the total frame length. The
 * three methods share memAddr, relayCount, possessBytes and byteCnt, so the byte count and the
 * data array must agree before a frame is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelriFen.ModbusBase;

namespace CommManager.CusCls.RelayModbus
{
    public class HostCmdRly : ModbusHostCmd
    {
        public HostCmdRly()
        {
            // Only code 15 is listed, so each switch below handles just that code and does nothing
            // for any other.
            funcCodes = new List<byte>() {
                                 (byte)15,
                                                };
            //应用于485广播
            slaveAddr = 0x00;
        }
        /// <summary>
        /// 继电器
        /// </summary>
        public UInt16 relayCount = 16;
        /// <summary>
        /// ModbusSlaveCmd.byteCnt
        /// </summary>
        public byte possessBytes = 2;


        /// <summary>
        /// 根据ModbusHostCmd类构造类时相应myHost暂时不一直
        /// </summary>
        /// <param name="frameCnt"></param>
        /// <param name="iCount"></param>
        protected override void ParseBsArr(ref byte[] frameCnt, ref int iCount)
        {
            switch (fucCode)
            {
                case 15:
                    {
                        #region 写多个线圈
                        // Fields arrive high byte first, so the two bytes are reversed in place
                        // before BitConverter reads them; this changes frameCnt itself, not a
                        // copy.
                        Array.Reverse(frameCnt, iCount, 2);
                        memAddr = BitConverter.ToUInt16(frameCnt, iCount);
                        iCount += 2;

                        Array.Reverse(frameCnt, iCount, 2);
                        relayCount = BitConverter.ToUInt16(frameCnt, iCount);
                        iCount += 2;

                        // One byte gives the length of the coil data; if it is zero, byteCnt keeps
                        // its old value and nothing more is consumed.
                        possessBytes = frameCnt[iCount];
                        iCount += 1;

                        if (possessBytes > 0)
                        {
                            byteCnt = new byte[possessBytes];

                            Array.Copy(frameCnt, iCount, byteCnt,
                                0, possessBytes);

                            iCount += possessBytes;
                        }
                        #endregion
                        break;
                    }
            }
        }

        protected override int ProtocalFrameLen()
        {
            switch (fucCode)
            {
                case 15:
                    {
                        // Nine bytes surround the data: address, function code, start address (2),
                        // coil count (2), byte count and CRC (2). For example, possessBytes 2
                        // gives 11.
                        return 1 + 6 + 2 + possessBytes;
                    }
                default:
                    break;
            }

            // Any other code reports a length of 0.
            return 0;
        }

        /// <summary>
        /// 组合除了头部两个Byte（地址码和功能码）和CRC的报文内容
        /// </summary>
        /// <param name="cnt"></param>
        /// <param name="iCount">填充的起始</param>
        protected override void FillCntOtherThanHeadAndCRC(ref byte[] cnt, ref int iCount)
        {
            byte[] _bytes;
            byte[] _cnt = cnt;

            switch (fucCode)
            {
                case 15:
                    {
                        #region 写多个继电器
                        // The start address and coil count are written high byte first by
                        // reversing the BitConverter output, which mirrors the reversal in
                        // ParseBsArr.
                        _bytes = BitConverter.GetBytes((ushort)memAddr);
                        Array.Reverse(_bytes);
                        Array.Copy(_bytes, 0, _cnt, iCount, 2);
                        iCount += 2;

                        _bytes = BitConverter.GetBytes((ushort)relayCount);
                        Array.Reverse(_bytes);
                        Array.Copy(_bytes, 0, _cnt, iCount, 2);
                        iCount += 2;


                        _cnt[iCount] = possessBytes;
                        iCount += 1;

                        // byteCnt must hold at least possessBytes bytes or Array.Copy throws; the
                        // defaults of 16 coils packed into 2 bytes match that layout.
                        Array.Copy(byteCnt, 0, _cnt, iCount, possessBytes);

                        iCount += possessBytes;
                        #endregion
                        break;
                     }
            }
        }

    }
}
