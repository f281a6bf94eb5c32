/*
 * Builds and parses slave reply frames, choosing one of three body layouts from the function code.
 * Codes in byteFormatFucCode use raw bytes with no length field. Codes found only in
 * byteLenOfTwoByte use a two-byte length plus 16-bit words, and every other code uses a one-byte
 * length plus words. ProtocalFrameLen, FillCntOtherThanHeadAndCRC and ParseBsArr each make the
 * same choice, so these lists drive sizing, writing and reading alike. Bag2Bytes and Bytes2Bag
 * wrap the body with address, function code and CRC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VelriFen.ModbusBase
{
    public class ModbusSlaveCmd : Communication.IProtocalBag22BARR
    {
        /// <summary>
        /// The byte-format check always comes first. 0x37, 0x38, 0x39 and 0x40 appear in both lists
        /// but are handled as raw bytes, so the two-byte length path applies only to 0x36.
        /// </summary>
        public List<byte> byteFormatFucCode = new List<byte> { 0x9A, 0x9B, 0x9C, 0x9D, 0x66, 0x6F, 0x0C, 0x11, 0x35, 0x37, 0x38, 0x39, 0x40, };
        public List<byte> byteLenOfTwoByte = new List<byte> { 0x36, 0x37, 0x38, 0x39, 0x40 };
        public List<byte> otherFunCodes = new List<byte> { };

        #region 发送从机协议包

        public byte slaveAddr = 0;
        public byte fucCode = 0;
        /// <summary>
        /// Number of 16-bit words in a parsed reply: the length field halved, then clamped to what
        /// the frame holds.
        /// </summary>
        public int wordCount = 0;
        public UInt16[] addrCnt = null;
        public byte[] byteCnt = null;
        public UInt16 crcCode = 0;

        public object para = null;
        public object para1 = null;
        public object para2 = null;
        public object para3 = null;
        public int iPara = 0;
        public int iPara1 = 0;


        /// <summary>
        /// Raw-byte frames are 4 bytes plus byteCnt. Word frames are 5 bytes (6 with a two-byte
        /// length) plus two per word: function 3 with two words gives 9, and 0x36 with three words
        /// gives 12.
        /// </summary>
        protected virtual int ProtocalFrameLen()
        {
            if (byteFormatFucCode.Contains(fucCode))
            {
                if (byteCnt == null)
                    return 4;
                else
                    return 4 + byteCnt.Length;
            }
            else
            {
                int len = 5;
                if (byteLenOfTwoByte.Contains(fucCode))
                    len = 6;

                if (addrCnt != null && addrCnt.Length != 0)
                    return len + addrCnt.Length * 2;
                else
                    return len;
            }
        }

        protected virtual void FillCntOtherThanHeadAndCRC(ref byte[] cnt, ref int iCount)
        {
            System.Byte[] tmp;
            if (byteFormatFucCode.Contains(fucCode))
            {
            }
            else
            {
                if (!byteLenOfTwoByte.Contains(fucCode))
                {
                    if (addrCnt != null)
                    {
                        // Takes the first byte of BitConverter's output, which is the low byte on
                        // a little-endian host, so the count field holds the byte length mod 256.
                        cnt[iCount] = BitConverter.GetBytes(addrCnt.Length * 2)[0];
                        iCount++;
                    }
                    else
                    {
                        cnt[iCount] = BitConverter.GetBytes(0)[0];
                        iCount++;
                    }
                }
                else
                {
                    if (addrCnt != null)
                    {
                        tmp = BitConverter.GetBytes((UInt16)(addrCnt.Length * 2));
                        Array.Reverse(tmp);
                        Array.Copy(tmp, 0, cnt, iCount, 2);
                        iCount += 2;
                    }
                    else
                    {
                        tmp = BitConverter.GetBytes((UInt16)(0));
                        Array.Reverse(tmp);
                        Array.Copy(tmp, 0, cnt, iCount, 2);
                        iCount += 2;
                    }
                }
            }

            // Raw-byte codes get byteCnt copied as-is, with no length field before it.
            if (byteFormatFucCode.Contains(fucCode))
            {
                if (byteCnt != null && byteCnt.Length != 0)
                {
                    Array.Copy(byteCnt, 0, cnt, iCount, byteCnt.Length);
                    iCount += byteCnt.Length;
                }
            }
            else
            {
                if (addrCnt != null && addrCnt.Length != 0)
                {
                    for (int i = 0; i < addrCnt.Length; i++)
                    {
                        tmp = BitConverter.GetBytes(addrCnt[i]);
                        Array.Reverse(tmp);
                        // Each word is written high byte first at its own offset, and iCount is
                        // advanced once after the loop.
                        Array.Copy(tmp, 0, cnt, iCount + i * 2, 2);
                    }
                    iCount += addrCnt.Length * 2;
                }
            }
        }

        /// <summary>
        /// Sizes the buffer from the current fields and writes the header and body. It then sets
        /// crcCode and appends it in BitConverter order.
        /// </summary>
        public virtual byte[] Bag2Bytes()
        {
            byte[] ret = null;
            Byte[] byteSlaveResp = new byte[ProtocalFrameLen()];

            var nextIndex = 0;
            byteSlaveResp[nextIndex] = slaveAddr;
            nextIndex++;
            byteSlaveResp[nextIndex] = fucCode;
            nextIndex++;

            FillCntOtherThanHeadAndCRC(ref byteSlaveResp, ref nextIndex);

            crcCode = Globals.CCommon.GenCRCCode(byteSlaveResp, nextIndex, 0);
            ret = BitConverter.GetBytes(crcCode);

            Array.Copy(ret, 0, byteSlaveResp, nextIndex, 2);
            nextIndex = nextIndex + 2;
            return byteSlaveResp;
        }
        #endregion

        #region 接受从机协议包
        /// <summary>
        /// Raw-byte codes copy every byte between the header and the CRC into byteCnt, which stays
        /// null when there are none. Other codes read a byte length and halve it, so an odd length
        /// drops its last byte. The word count is then clamped to the bytes before the CRC. All
        /// reversals happen in place in frameCnt.
        /// </summary>
        protected virtual void ParseBsArr(ref byte[] frameCnt, ref int iCount)
        {

            if (byteFormatFucCode.Contains(fucCode))
            {
            }
            else
            {
                if (byteLenOfTwoByte.Contains(fucCode))
                {
                    Array.Reverse(frameCnt, iCount, 2);
                    wordCount = BitConverter.ToUInt16(frameCnt, iCount);
                    wordCount /= 2;
                    iCount = iCount + 2;
                }
                else
                {
                    wordCount = frameCnt[iCount];
                    wordCount /= 2;
                    iCount = iCount + 1;
                }
            }

            if (byteFormatFucCode.Contains(fucCode))
            {
                int iByteLen = frameCnt.Length - 2 - iCount;
                if (iByteLen > 0)
                {
                    byteCnt = new byte[iByteLen];
                    Array.Copy(frameCnt, iCount, byteCnt, 0, iByteLen);
                    iCount += iByteLen;
                }
            }
            else
            {
                int wordsLeft = Math.Max((frameCnt.Length - 2 - iCount) / 2, 0);
                if (wordCount > wordsLeft)
                {
                    wordCount = wordsLeft;
                }
                addrCnt = new UInt16[wordCount];
                for (int i = 0; i < wordCount; i++)
                {
                    Array.Reverse(frameCnt, iCount + i * 2, 2);
                    addrCnt[i] = BitConverter.ToUInt16(frameCnt, iCount + i * 2);
                }
                iCount += wordCount * 2;
            }
        }

        /// <summary>
        /// Requires at least two bytes. The CRC is taken from where the body ended, and only when
        /// two bytes remain there.
        /// </summary>
        protected virtual void ParseModbusHostCmdFrame(byte[] frameCnt)
        {
            byte[] bs = null;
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
        /// Parses into a new object of the runtime type, leaving this instance untouched.
        /// </summary>
        public virtual object Bytes2Bag(byte[] protocalBytes)
        {
            ModbusSlaveCmd bag = (ModbusSlaveCmd)Activator.CreateInstance(GetType());
            bag.ParseModbusHostCmdFrame(protocalBytes);
            return bag;
        }
    }
}
