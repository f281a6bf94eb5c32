/*
 * Frames content in the same 13-byte-header layout as GeneralNetBag and also keeps a string form.
 * Parsing turns non-empty, even-length content into strCnt with StrHelper.Arr2Str, and GetBytes
 * rebuilds Cnt from a non-empty strCnt with Str2Arr before framing, so when sending, strCnt wins
 * over Cnt.
 */
using System;
using System.Text;

namespace VelriFen.NetWork
{
    public class JSNetBag : ProtocalBag
    {
        public override ProtocalBag ParseProtocalBagFromBytes(byte[] protocalBytes)
        {
            if (protocalBytes == null || protocalBytes.Length < 13)
                return null;
            MsgType = protocalBytes[12];

            CntLen = BitConverter.ToInt32(protocalBytes, 4);
            CntLen -= 5;
            syncId = BitConverter.ToInt32(protocalBytes, 8);

            byte[] realBytes = new byte[protocalBytes.Length - 13];

            Array.Copy(protocalBytes, 13, realBytes, 0, protocalBytes.Length - 13);

            if (bEncrypt)
                realBytes = Globals.GeneralEncryptor.Discrypt(realBytes);

            Cnt = realBytes;
            // Empty or odd-length content leaves strCnt as it was, so a reused instance can keep a
            // string from an earlier frame.
            if (realBytes.Length != 0 && realBytes.Length % 2 == 0)
                strCnt = VelriFen.Globals.StrHelper.Arr2Str(Cnt);
            return this;
        }

        public override byte[] GetBytes()
        {
            // An empty strCnt leaves Cnt untouched, so byte content set directly is sent as it is.
            if (strCnt != null && strCnt != "")
            {
                Cnt = Globals.StrHelper.Str2Arr(strCnt);
            }

            byte[] realBytes = new byte[Cnt.Length + 13];
            int pos = 0;

            Array.Copy(new byte[] { 0x5A, 0x5F, 0x5D, 0x5C }, realBytes, 4);
            pos += 4;

            int lenCnt = Cnt.Length + 5;
            Array.Copy(BitConverter.GetBytes(lenCnt), 0, realBytes, pos, 4);
            pos += 4;

            Array.Copy(BitConverter.GetBytes(syncId), 0, realBytes, pos, 4);
            pos += 4;

            realBytes[pos] = MsgType;
            pos++;

            if (Cnt.Length != 0)
            {
                byte[] cntBytes = Cnt;

                if (bEncrypt)
                    cntBytes = Globals.GeneralEncryptor.Encrypt(cntBytes);
                Array.Copy(cntBytes, 0, realBytes, pos, cntBytes.Length);
            }
            pos += Cnt.Length;

            return realBytes;
        }
    }
}
