/*
 * Builds and parses master-side Modbus request frames, including function codes 0x35–0x38. Those
 * codes pack several sub-requests, held in lsSubCmd, into one frame. Bag2Bytes sizes the buffer
 * with ProtocalFrameLen, writes the slave address and function code, lets
 * FillCntOtherThanHeadAndCRC lay out the body for the current fucCode, then appends the CRC.
 * ProtocalFrameLen and FillCntOtherThanHeadAndCRC must agree on the layout for every code.
 * Bytes2Bag runs the reverse path through ParseModbusHostCmdFrame and ParseBsArr on a fresh
 * instance of the runtime type. Multi-byte fields go high byte first by reversing BitConverter
 * output, while the CRC is copied unreversed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VelriFen.ModbusBase
{
    public class ModbusHostCmd : Communication.IProtocalBag22BARR
    {
        public List<byte> funcCodes = new List<byte> { 0x01, 0x04, 0x0C, 0x11, 0x03, 0x10, 0x06, 0x36, 0x37, 0x38, 0x39, 0x40 };
        public bool bHaveResponse = true;
        public bool bDefaultSlaveAddr = true;

        public byte slaveAddr = 0;
        public byte fucCode = 0;
        public UInt16 memAddr = 0;
        public UInt16 rwCountOrCnt = 0;
        public UInt16 crcCode = 0;

        /// <summary>
        /// Holds the values written by function 16 and by each 0x35/0x37/0x38 sub-request; when
        /// serialized it must hold at least rwCountOrCnt entries.
        /// </summary>
        public UInt16[] memCnt = null; // 寄存器数, 和功能码有关
        public byte[] byteCnt = null;
        /// <summary>
        /// Sub-requests of the batch codes. Only their fucCode (0x36 only), memAddr, rwCountOrCnt
        /// and memCnt are read. Parsing appends to this list without clearing it.
        /// </summary>
        public List<ModbusHostCmd> lsSubCmd = new List<ModbusHostCmd>();
        public bool bSuccess = true;

        public object para = null;
        public object para1 = null;
        public object para2 = null;
        public object para3 = null;
        // Modbus function codes the L-controller classes (005) name.
        public const byte ModbusFuc_ReadCoils = 0x01;
        public const byte ModbusFuc_ReadInputStatus = 0x02;
        public const byte ModbusFuc_ReadHoldingReg = 0x03;
        public const byte ModbusFuc_ReadInputReg = 0x04;
        public const byte ModbusFuc_ReadSlaveId = 0x11;
        #region 发送主机协议包

        /// <summary>
        /// Returns the total frame length, header and CRC included. For 0x36 with three
        /// sub-requests it is 3*5+6 = 21: address, function, two-byte length, fifteen entry bytes,
        /// CRC. For 16 with 3 registers it is 3*2+9 = 15: header, start address, count, byte count,
        /// six data bytes, CRC. Any other code is a fixed 8-byte frame.
        /// </summary>
        protected virtual int ProtocalFrameLen()
        {
            if (fucCode == 0x36)
            {
                return lsSubCmd.Count * 5 + 6;
            }
            else if (fucCode == 0x35 || fucCode == 0x37 || fucCode == 0x38)
            {
                UInt16 contLen = 0;
                foreach (var it in lsSubCmd)
                {
                    // Each sub-request adds 2 address bytes, 2 count bytes and two bytes per
                    // value, with the sum cut to 16 bits. One entry with 2 values adds 8, making a
                    // 14-byte frame.
                    contLen = (ushort)(contLen + it.rwCountOrCnt * 2 + 4);
                }
                return contLen + 6;
            }
            else if (fucCode == 16)
            {
                return rwCountOrCnt * 2 + 9;
            }
            else
                return 8;
        }

        /// <summary>
        /// Writes the body from iCount onward and leaves iCount just past it. cnt must already be
        /// sized by ProtocalFrameLen for the same fucCode, or Array.Copy throws.
        /// </summary>
        protected virtual void FillCntOtherThanHeadAndCRC(ref byte[] cnt, ref int iCount)
        {
            byte[] bs;
            var tmp = cnt;
            if (fucCode == 0x36) // 批量读
            {
                // The length field counts body bytes, five per entry, not the number of entries.
                bs = BitConverter.GetBytes((UInt16)(lsSubCmd.Count * 5));
                Array.Reverse(bs);
                Array.Copy(bs, 0, tmp, iCount, 2);
                iCount = iCount + 2;
                foreach (var it in lsSubCmd)
                {
                    tmp[iCount] = it.fucCode;
                    iCount++;

                    bs = BitConverter.GetBytes(it.memAddr);
                    Array.Reverse(bs);
                    Array.Copy(bs, 0, tmp, iCount, 2);
                    iCount = iCount + 2;

                    bs = BitConverter.GetBytes(it.rwCountOrCnt);
                    Array.Reverse(bs);
                    Array.Copy(bs, 0, tmp, iCount, 2);
                    iCount = iCount + 2;
                }
            }
            else if (fucCode == 0x37 || fucCode == 0x38 || fucCode == 0x35)
            {
                // Recomputes the length exactly as ProtocalFrameLen does; the two sums must stay
                // in step.
                UInt16 contLen = 0;
                foreach (var it in lsSubCmd)
                {
                    contLen = (ushort)(contLen + it.rwCountOrCnt * 2 + 4);
                }
                bs = BitConverter.GetBytes(contLen);
                Array.Reverse(bs);
                Array.Copy(bs, 0, tmp, iCount, 2);
                iCount += 2;

                foreach (var it in lsSubCmd)
                {
                    bs = BitConverter.GetBytes(it.memAddr);
                    Array.Reverse(bs);
                    Array.Copy(bs, 0, tmp, iCount, 2);
                    iCount += 2;

                    bs = BitConverter.GetBytes(it.rwCountOrCnt);
                    Array.Reverse(bs);
                    Array.Copy(bs, 0, tmp, iCount, 2);
                    iCount += 2;

                    // Reads memCnt[0..rwCountOrCnt-1] of each sub-request, so a shorter or null
                    // memCnt throws.
                    for (int i = 0; i < it.rwCountOrCnt; i++)
                    {
                        bs = BitConverter.GetBytes(it.memCnt[i]);
                        Array.Reverse(bs);
                        Array.Copy(bs, 0, tmp, iCount, 2);
                        iCount += 2;
                    }
                }
            }
            else if (fucCode == 16)
            {
                bs = BitConverter.GetBytes(memAddr);
                Array.Reverse(bs);
                Array.Copy(bs, 0, tmp, iCount, 2);
                iCount = iCount + 2;

                bs = BitConverter.GetBytes(rwCountOrCnt);
                Array.Reverse(bs);
                Array.Copy(bs, 0, tmp, iCount, 2);
                iCount = iCount + 2;

                // The byte-count field is a single byte, so it holds (rwCountOrCnt*2) mod 256.
                tmp[iCount] = (byte)(rwCountOrCnt * 2);
                iCount = iCount + 1;
                for (int i = 0; i < rwCountOrCnt; i++)
                {
                    bs = BitConverter.GetBytes(memCnt[i]);
                    Array.Reverse(bs);
                    Array.Copy(bs, 0, tmp, iCount, 2);
                    iCount = iCount + 2;
                }
            }
            else
            {
                bs = BitConverter.GetBytes(memAddr);
                Array.Reverse(bs);
                Array.Copy(bs, 0, tmp, iCount, 2);
                iCount = iCount + 2;

                bs = BitConverter.GetBytes(rwCountOrCnt);
                Array.Reverse(bs);
                Array.Copy(bs, 0, tmp, iCount, 2);
                iCount = iCount + 2;
            }
        }

        /// <summary>
        /// The length is taken from the current fields before anything is written, so those fields
        /// must not change during the call. The crcCode field is overwritten with the new value as
        /// a side effect.
        /// </summary>
        public virtual byte[] Bag2Bytes()
        {
            byte[] ret = null;

            byte[] hostModbus = new byte[ProtocalFrameLen()];// slaveAddr fucCode memAddr rwCountOrCnt crcCode
            var nextIndex = 0;
            hostModbus[nextIndex] = slaveAddr;
            nextIndex++;
            hostModbus[nextIndex] = fucCode;
            nextIndex++;

            FillCntOtherThanHeadAndCRC(ref hostModbus, ref nextIndex);

            // GenCRCCode is given the frame and the number of bytes written so far. Its result is
            // copied in BitConverter order, without the reversal used for the other fields.
            crcCode = Globals.CCommon.GenCRCCode(hostModbus, nextIndex, 0);
            ret = BitConverter.GetBytes(crcCode);

            Array.Copy(ret, 0, hostModbus, nextIndex, 2);
            nextIndex = nextIndex + 2;
            return hostModbus;
        }

        #endregion

        #region 接受主机协议包

        /// <summary>
        /// Reads the body up to frameEnd, which excludes the two CRC bytes. Every Array.Reverse
        /// flips bytes inside frameCnt itself, so the caller's array is changed and cannot be
        /// parsed a second time. For 0x36/0x37/0x38 the first word lands in memAddr but holds the
        /// body byte length.
        /// </summary>
        protected virtual void ParseBsArr(ref byte[] frameCnt, ref int iCount)
        {
            int frameEnd = frameCnt.Length - 2;
            // If there is no room for even one word, it returns with every field left at its
            // default.
            if (iCount + 2 > frameEnd)
            {
                return;
            }
            Array.Reverse(frameCnt, iCount, 2);
            memAddr = BitConverter.ToUInt16(frameCnt, iCount);
            iCount = iCount + 2;

            if (fucCode == 0x36)
            {
                // A length is split into entries only when it is a whole number of 5-byte entries.
                // A length of 10 gives 2 entries, while 12 leaves lsSubCmd empty.
                if (memAddr % 5 == 0) // 批量读
                {
                    // The loop also stops once fewer than five bytes remain before the CRC.
                    for (int i = 0; i < memAddr / 5 && iCount + 5 <= frameEnd; i++)
                    {
                        ModbusHostCmd newCmd = new ModbusHostCmd();
                        newCmd.fucCode = frameCnt[iCount];
                        iCount++;

                        Array.Reverse(frameCnt, iCount, 2);
                        newCmd.memAddr = BitConverter.ToUInt16(frameCnt, iCount);
                        iCount = iCount + 2;

                        Array.Reverse(frameCnt, iCount, 2);
                        newCmd.rwCountOrCnt = BitConverter.ToUInt16(frameCnt, iCount);
                        iCount = iCount + 2;

                        lsSubCmd.Add(newCmd);
                    }
                }
            }
            else if (fucCode == 0x37 || fucCode == 0x38)
            {
                // contLen records where the body starts. The loop stays within memAddr bytes of
                // that point and stops when fewer than four bytes remain before the CRC.
                int contLen = iCount;

                while (iCount < memAddr + contLen && iCount + 4 <= frameEnd)
                {
                    ModbusHostCmd newCmd = new ModbusHostCmd();
                    Array.Reverse(frameCnt, iCount, 2);
                    newCmd.memAddr = BitConverter.ToUInt16(frameCnt, iCount);
                    iCount = iCount + 2;
                    Array.Reverse(frameCnt, iCount, 2);
                    newCmd.rwCountOrCnt = BitConverter.ToUInt16(frameCnt, iCount);
                    iCount = iCount + 2;
                    // The declared value count is clamped to the words left before the CRC. With
                    // frameEnd 20 and iCount 12, a count of 10 becomes 4.
                    int wordsLeft = (frameEnd - iCount) / 2;
                    if (newCmd.rwCountOrCnt > wordsLeft)
                    {
                        newCmd.rwCountOrCnt = (UInt16)wordsLeft;
                    }
                    newCmd.memCnt = new UInt16[newCmd.rwCountOrCnt];
                    for (int i = 0; i < newCmd.memCnt.Length; i++)
                    {
                        Array.Reverse(frameCnt, iCount, 2);
                        newCmd.memCnt[i] = BitConverter.ToUInt16(frameCnt, iCount);
                        iCount = iCount + 2;
                    }
                    lsSubCmd.Add(newCmd);
                }
            }
            else if (fucCode == 16)
            {
                if (iCount + 2 > frameEnd)
                {
                    return;
                }
                Array.Reverse(frameCnt, iCount, 2);
                rwCountOrCnt = BitConverter.ToUInt16(frameCnt, iCount);
                iCount = iCount + 2;

                iCount = iCount + 1;
                // Clamped as in the 0x37/0x38 branch; Math.Max keeps the result at zero when
                // skipping the byte-count field went past frameEnd.
                int wordsLeft = Math.Max((frameEnd - iCount) / 2, 0);
                if (rwCountOrCnt > wordsLeft)
                {
                    rwCountOrCnt = (UInt16)wordsLeft;
                }
                memCnt = new UInt16[rwCountOrCnt];

                for (int i = 0; i < rwCountOrCnt; i++)
                {
                    Array.Reverse(frameCnt, iCount, 2);
                    memCnt[i] = BitConverter.ToUInt16(frameCnt, iCount);
                    iCount = iCount + 2;
                }
            }
            else
            {
                if (iCount + 2 > frameEnd)
                {
                    return;
                }
                Array.Reverse(frameCnt, iCount, 2);
                rwCountOrCnt = BitConverter.ToUInt16(frameCnt, iCount);
                iCount = iCount + 2;
            }
        }

        /// <summary>
        /// Needs at least two bytes, since indexing the address and function throws on a shorter
        /// array. The CRC is read where ParseBsArr stopped, not from the last two bytes, and stays
        /// 0 if fewer than two bytes remain there.
        /// </summary>
        protected virtual void ParseModbusHostCmdFrame(byte[] frameCnt)
        {
            int iNum = 0;
            slaveAddr = frameCnt[iNum];
            iNum++;

            fucCode = frameCnt[iNum];
            iNum++;

            ParseBsArr(ref frameCnt, ref  iNum);
            if (iNum + 2 <= frameCnt.Length)
            {
                crcCode = BitConverter.ToUInt16(frameCnt, iNum);
            }
            iNum += 2;
        }
        #endregion
        /// <summary>
        /// Creates a new instance of the runtime type, so a subclass's overrides do the parsing;
        /// that type needs a public parameterless constructor. The current object is left
        /// unchanged.
        /// </summary>
        public virtual object Bytes2Bag(byte[] protocalBytes)
        {
            ModbusHostCmd bag = (ModbusHostCmd)Activator.CreateInstance(GetType());
            bag.ParseModbusHostCmdFrame(protocalBytes);
            return bag;
        }
    }

}
