using System;
using System.Collections.Generic;
using VelriFen.Globals;
using VelriFen.NetWork;
using VelriFen.WorkFlow;

namespace PeldeZa.CusClass
{
    /// <summary>
    /// DCC报文, as DCCBagResolverImdia cuts it: the sync bytes 9C 9C 9C 9C, the type byte, the
    /// DTU id (20 bytes) and alias (49 bytes) zero padded, the content length as a 4-byte int,
    /// then the content; 78 bytes before the content. LinkBag holds the send and receive bookkeeping.
    /// </summary>
    [Serializable]
    public class DCCProtocalBag : LinkBag
    {
        /// <summary>
        /// Type numbers a DCC client sends.
        /// </summary>
        public static class DCCMsgTypes
        {
            public const byte SendMsgForDTU = 0x10;
        }

        public byte MsgType = 0;

        public string DTUID = "";

        public string DTUAlias = "";

        /// <summary>
        ///内容长度 
        /// </summary>
        public int CntLen = 0;

        public byte[] Cnt;

        public DCCProtocalBag()
        {
        }

        /// <summary>
        /// Reads one whole bag, sync bytes included.
        /// </summary>
        public DCCProtocalBag(byte[] bagBytes)
        {
            MsgType = bagBytes[4];
            byte[] idBytes = new byte[20];
            Array.Copy(bagBytes, 5, idBytes, 0, idBytes.Length);
            DTUID = StrHelper.AscArr2Str(idBytes).Replace("\0", "");
            byte[] aliasBytes = new byte[49];
            Array.Copy(bagBytes, 25, aliasBytes, 0, aliasBytes.Length);
            DTUAlias = StrHelper.AscArr2Str(aliasBytes).Replace("\0", "");
            CntLen = BitConverter.ToInt32(bagBytes, 74);
            Cnt = new byte[CntLen];
            Array.Copy(bagBytes, 78, Cnt, 0, CntLen);
        }

        /// <summary>
        /// Field by field copy; the copy shares Cnt.
        /// </summary>
        public DCCProtocalBag MakeACopy()
        {
            return (DCCProtocalBag)this.MemberwiseClone();
        }

        /// <summary>
        /// An id or alias longer than its field is cut.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] realBytes = new byte[78 + CntLen];
            Array.Copy(new byte[] { 0x9C, 0x9C, 0x9C, 0x9C }, realBytes, 4);
            realBytes[4] = MsgType;
            byte[] idBytes = StrHelper.Str2AscArr(DTUID);
            Array.Copy(idBytes, 0, realBytes, 5, Math.Min(idBytes.Length, 20));
            byte[] aliasBytes = StrHelper.Str2AscArr(DTUAlias);
            Array.Copy(aliasBytes, 0, realBytes, 25, Math.Min(aliasBytes.Length, 49));
            Array.Copy(BitConverter.GetBytes(CntLen), 0, realBytes, 74, 4);
            if (CntLen > 0)
                Array.Copy(Cnt, 0, realBytes, 78, CntLen);
            return realBytes;
        }
    }

    /// <summary>
    /// Cuts DCC bags out of the received bytes in the way DCCBagResolverImdia does, but at once
    /// on the receiving thread. Types 0x10 to 0x31 are taken (0x31 is the heartbeat); after a sync
    /// with any other type byte the search goes on one byte further.
    /// </summary>
    public class DCCBagResover : datagramresolver
    {
        public override List<object> resolve(CusByteArray recvList)
        {
            List<object> ret = new List<object>();
            byte[] protHead = new byte[4] { 0x9C, 0x9C, 0x9C, 0x9C };
            while (true)
            {
                int fi = recvList.IndexOf(protHead, 0); //找包头
                if (fi < 0 || fi + 4 >= recvList.Length)
                    break;
                byte b = recvList[fi + 4];
                if (b < 0x10 || b > 0x31)
                {
                    recvList.CutFront(fi + 1);
                    continue;
                }
                if (fi + 78 > recvList.Length)
                    break;
                int dl = BitConverter.ToInt32(recvList.ToBytes(fi + 74, 4), 0);
                if (fi + 78 + dl > recvList.Length) //等待一条完整数据到来
                    break;
                ret.Add(new DCCProtocalBag(recvList.ToBytes(fi, 78 + dl)));
                recvList.CutFront(fi + 78 + dl);
            }
            return ret;
        }
    }
}
