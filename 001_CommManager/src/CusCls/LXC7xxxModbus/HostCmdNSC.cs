/*
 * Extends the LXC6320G host command with its own framing for codes 0x36, 0x37/0x38 and 0x35/0x39,
 * and hands every other code to the base class. ProtocalFrameLen sizes the buffer,
 * FillCntOtherThanHeadAndCRC writes the body into it, and ParseBsArr reads a received body back
 * into memAddr, rwCountOrCnt and lsSubCmd, so all three must agree on the layout. For 0x37/0x38,
 * each sub-command in lsSubCmd carries an address, a count and its word values.
 */
using VelriFen.ModbusBase;
using VelriFen.ModbusBase.TransRel;
using System;
using System.Linq;
using System.Text;
using CommManager.CusCls.LXC6xxxModbus;

namespace CommManager.CusCls.LXC7xxxModbus
{
    public class HostCmdNSC : HostCmdLXC6320G
    {
        protected override int ProtocalFrameLen()
        {
            if (fucCode == 0x36)
            { 
                // Each 0x36 entry takes three bytes (a two-byte address and a one-byte count),
                // plus a fixed 6, so two sub-commands give 12.
                return lsSubCmd.Count * 3 + 6;
            }
            else  if (fucCode == 0x37 || fucCode == 0x38)
            {
                ushort len = 0;
                foreach (ModbusHostCmd cmd in lsSubCmd)
                {
                    // Each 0x37/0x38 entry takes 3 bytes plus two per word, so one entry of 4
                    // words adds 11, for 17 in all. The ushort sum wraps silently past 65535.
                    len += (ushort)(cmd.rwCountOrCnt * 2 + 3);
                }
                return len + 6;
            }
            else if (fucCode == 0x39 || fucCode == 0x35)
            {
                // The 0x35/0x39 body is always three words (length, address, count), so the size
                // is fixed.
                return 10;
            }
            else
                return base.ProtocalFrameLen();
         }
        protected override  void FillCntOtherThanHeadAndCRC(ref byte[] cnt, ref int iCount)
        {
            byte[] bs;
            byte[] bxCnt = cnt;
            if (fucCode == 0x36)
            {
                // The length prefix is the entry byte count, reversed so the high byte comes first
                // on a little-endian host.
                bs = BitConverter.GetBytes((ushort)(lsSubCmd.Count * 3));
                Array.Reverse(bs);
                Array.Copy(bs, 0, bxCnt, iCount, 2);
                iCount += 2;
                foreach (ModbusHostCmd rels in lsSubCmd)
                {
                    bs = BitConverter.GetBytes(rels.memAddr);
                    Array.Reverse(bs);
                    Array.Copy(bs, 0, bxCnt, iCount, 2);
                    iCount += 2;
                    // Only the low byte of the count is written, so counts above 255 are
                    // truncated.
                    bxCnt[iCount] = (byte)rels.rwCountOrCnt;
                    iCount += 1;
                }
            }
            else if (fucCode == 0x37 || fucCode == 0x38)
            {
                // Recomputed with the same formula as ProtocalFrameLen, so the prefix matches the
                // allocated size.
                ushort len = 0;
                foreach (ModbusHostCmd cmd in lsSubCmd)
                {
                    len += (ushort)(cmd.rwCountOrCnt * 2 + 3);
                }
                bs = BitConverter.GetBytes(len);
                Array.Reverse(bs);
                Array.Copy(bs, 0, bxCnt, iCount, 2);
                iCount += 2;

                foreach (ModbusHostCmd cmd in lsSubCmd)
                {
                    bs = BitConverter.GetBytes(cmd.memAddr);
                    Array.Reverse(bs);
                    Array.Copy(bs, 0, bxCnt, iCount, 2);
                    iCount += 2;
                    bxCnt[iCount] = (byte)cmd.rwCountOrCnt;
                    iCount++;
                    for (int i = 0; i < cmd.rwCountOrCnt; i++)
                    {
                        // memCnt must hold at least rwCountOrCnt values. The words are copied in
                        // native order without reversal, and ParseBsArr reads them back the same
                        // way.
                        bs = BitConverter.GetBytes(cmd.memCnt[i]);
                        Array.Copy(bs, 0, bxCnt, iCount, 2);
                        iCount += 2;
                    }
                }
            }
            else if (fucCode == 0x39 || fucCode == 0x35)
            {
                // The length word is always 4, covering the address and count that follow.
                bs = BitConverter.GetBytes((ushort)0x04);
                Array.Reverse(bs);
                Array.Copy(bs, 0, bxCnt, iCount, 2);
                iCount += 2;
                bs = BitConverter.GetBytes(memAddr);
                Array.Reverse(bs);
                Array.Copy(bs, 0, bxCnt, iCount, 2);
                iCount += 2;
                bs = BitConverter.GetBytes(rwCountOrCnt);
                Array.Reverse(bs);
                Array.Copy(bs, 0, bxCnt, iCount, 2);
                iCount += 2;
            }
            else
                base.FillCntOtherThanHeadAndCRC(ref cnt, ref iCount);
        }
        protected override void ParseBsArr(ref byte[] frameCnt, ref int iCount)
        {
            if (fucCode == 0x10)
            {
                base.ParseBsArr(ref frameCnt, ref iCount);
            }
            else
            {

                // Array.Reverse swaps the received bytes in place, so frameCnt is changed and
                // cannot be parsed a second time. For 0x36, 0x37 and 0x38 this first word lands in
                // memAddr but is the body's byte length.
                Array.Reverse(frameCnt, iCount, 2);
                memAddr = BitConverter.ToUInt16(frameCnt, iCount);
                iCount += 2;
                if (fucCode == 0x36)
                {
                    // A byte length not divisible by 3 yields no sub-commands, while 9 yields
                    // three.
                    if (memAddr % 3 == 0)
                    {
                        for (int k = 0; k < memAddr / 3; k++)
                        {
                            ModbusHostCmd rels = new ModbusHostCmd();
                            Array.Reverse(frameCnt, iCount, 2);
                            rels.memAddr = BitConverter.ToUInt16(frameCnt, iCount);
                            iCount += 2;
                            rels.rwCountOrCnt = frameCnt[iCount];
                            iCount += 1;
                            lsSubCmd.Add(rels);
                        }
                    }
                }
                else if (fucCode == 0x37 || fucCode == 0x38)
                {
                    int iNum = iCount;
                    // Entries are read until iCount has moved forward by the byte length read
                    // above.
                    while (iCount < memAddr + iNum)
                    {
                        ModbusHostCmd rels = new ModbusHostCmd();
                        Array.Reverse(frameCnt, iCount, 2);
                        rels.memAddr = BitConverter.ToUInt16(frameCnt, iCount);
                        iCount += 2;
                        rels.rwCountOrCnt = frameCnt[iCount];
                        iCount += 1;
                        rels.memCnt = new ushort[rels.rwCountOrCnt];
                        for (int i = 0; i < rels.memCnt.Length; i++)
                        {
                            // The words are read in native order, matching how the fill above
                            // writes them.
                            rels.memCnt[i] = BitConverter.ToUInt16(frameCnt, iCount);
                            iCount += 2;
                        }
                        lsSubCmd.Add(rels);
                    }
                }
                else if (fucCode == 0x39 || fucCode == 0x35)
                {
                    Array.Reverse(frameCnt, iCount, 2);
                    // For 0x35/0x39 the leading length word is overwritten with the actual
                    // address.
                    memAddr = BitConverter.ToUInt16(frameCnt, iCount);
                    iCount += 2;
                    Array.Reverse(frameCnt, iCount, 2);
                    rwCountOrCnt = BitConverter.ToUInt16(frameCnt, iCount);
                    iCount += 2;
                }
                else
                {
                    Array.Reverse(frameCnt, iCount, 2);
                    // For other codes the leading word stays in memAddr, and the next word becomes
                    // rwCountOrCnt.
                    rwCountOrCnt = BitConverter.ToUInt16(frameCnt, iCount);
                    iCount += 2;
                }
            
            }
        }
    }
}
