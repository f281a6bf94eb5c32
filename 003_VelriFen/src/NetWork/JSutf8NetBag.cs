/*
 * Frames content in the same 13-byte-header layout as GeneralNetBag but treats it as UTF-8 text
 * without encryption. Parsing decodes any non-empty content into strCnt, and GetBytes re-encodes a
 * non-empty strCnt into Cnt before framing.
 */
using System;
using System.Text;

namespace VelriFen.NetWork
{
    public class JSutf8NetBag : ProtocalBag
    {
        public JSutf8NetBag()
        {
            // Encryption is off from construction, so content goes out and is read as plain UTF-8
            // unless a caller sets bEncrypt again.
            bEncrypt = false;
        }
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
            
            // Empty content leaves strCnt unchanged.
            if (realBytes.Length != 0)
                strCnt = new UTF8Encoding().GetString(Cnt);
            return this;
        }

        public override byte[] GetBytes()
        {
            if (strCnt != null && strCnt != "")
            {
                // The byte count, not the character count, sizes the frame: "é" encodes to 2
                // bytes, which gives a 15-byte frame with length field 7.
                Cnt = new UTF8Encoding().GetBytes(strCnt);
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
