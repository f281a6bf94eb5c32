/*
 * Parses and builds slave reply bodies using the LXC6320G code lists. Byte-format codes carry raw
 * bytes in byteCnt, and every other code carries a length field followed by 16-bit words in
 * addrCnt. ParseBsArr and FillCntOtherThanHeadAndCRC mirror each other, and byteLenOfTwoByte
 * decides whether the length field takes one byte or two.
 */
using VelriFen.ModbusBase;
using VelriFen.ModbusBase.TransRel;
using System;

using System.Text;
using CommManager.CusCls.LXC6xxxModbus;

namespace CommManager.CusCls.LXC7xxxModbus
{
    public class SlaveCmdNSC : SlaveCmdLXC6320G 
    {
      protected override void ParseBsArr(ref byte[] frameCnt, ref int iCount)
        {
            if (byteFormatFucCode.Contains(fucCode))
            { }
            else  //字格式
            {
                if (byteLenOfTwoByte.Contains(fucCode))
                {

                    // Codes in byteLenOfTwoByte have a two-byte length, high byte first. The field
                    // counts bytes, so it is halved to get words.
                    Array.Reverse(frameCnt, iCount, 2);
                    wordCount = BitConverter.ToUInt16(frameCnt, iCount);
                    wordCount /= 2;
                    iCount += 2;
                }
                else
                {
                    // A one-byte length drops any odd byte, so 7 gives 3 words.
                    wordCount = frameCnt[iCount];
                    wordCount /= 2;
                    iCount += 1;
                }

            }
            if (byteFormatFucCode.Contains(fucCode))
            {
                // Everything up to the last two bytes of the frame is data. If nothing is left,
                // byteCnt keeps its earlier value.
                int iByteCnt = frameCnt.Length - 2 - iCount;                         // BYTE[数据部分] 
                if (iByteCnt > 0)
                {
                    byteCnt = new byte[iByteCnt];
                    Array.Copy(frameCnt, iCount, byteCnt, 0, iByteCnt);
                    iCount += iByteCnt;
                }
            }
            else                                      //字格式
            {
                addrCnt = new ushort[wordCount];                             // WORD[地址部分！] 指定寄存器位置和内容
                for (int i = 0; i < wordCount; i++)
                {
                    // Words are read in native order without reversal, matching the fill below.
                    addrCnt[i] = BitConverter.ToUInt16(frameCnt, iCount + i * 2);
                }
                iCount += wordCount * 2;
            }

        }
        protected override void FillCntOtherThanHeadAndCRC(ref byte[] cnt, ref int iCount)
        {

            byte[] bs;
            if (byteFormatFucCode.Contains(fucCode))
            {
            }
            else
            {
                if (!byteLenOfTwoByte.Contains(fucCode))
                {
                    if (addrCnt != null)
                    {
                        // Only the low byte of the byte count is written, so on a little-endian
                        // host 200 words give 400, sent as 144.
                        cnt[iCount] = BitConverter.GetBytes(addrCnt.Length * 2)[0];
                        iCount += 1;
                    }
                    else
                    {
                        // A null addrCnt still writes a zero length, so the layout stays the same.
                        cnt[iCount] = BitConverter.GetBytes((int)0)[0];
                        iCount += 1;
                    }
                }
                else
                {
                    if (addrCnt != null)
                    {
                        // The two-byte length is written high byte first, as ParseBsArr expects.
                        bs = BitConverter.GetBytes((ushort)(addrCnt.Length * 2));
                        Array.Reverse(bs);
                        Array.Copy(bs, 0, cnt, iCount, 2);
                        iCount += 2;
                    }
                    else
                    {
                        bs = BitConverter.GetBytes((ushort)0);
                        Array.Reverse(bs);
                        Array.Copy(bs, 0, cnt, iCount, 2);
                        iCount += 2;
                    }
                }
            }
            if (byteFormatFucCode.Contains(fucCode))
            {
                if (byteCnt != null && byteCnt.Length != 0)
                {
                    // Byte-format bodies are copied as they are, with no length field.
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
                        bs = BitConverter.GetBytes(addrCnt[i]);
                        // Words go out in native order, so ParseBsArr on a host of the same byte
                        // order restores them unchanged.
                        Array.Copy(bs, 0, cnt, iCount + i * 2, 2);
                    }
                    iCount += addrCnt.Length * 2;
                }
            }
        }

    }
}
