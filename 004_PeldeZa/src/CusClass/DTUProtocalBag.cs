using System;
using System.Collections.Generic;
using VelriFen.NetWork;
using VelriFen.WorkFlow;

namespace PeldeZa.CusClass
{
    /// <summary>
    /// DTU报文: on the wire the type byte, the content length in two bytes (high byte first), then
    /// the content; so a bag takes CntLen + 3 bytes. LinkBag holds the send and receive bookkeeping.
    /// </summary>
    [Serializable]
    public class DTUProtocalBag : LinkBag
    {
        public byte MsgType = 0;

        /// <summary>
        ///内容长度 
        /// </summary>
        public ushort CntLen = 0;

        public byte[] Cnt;

        /// <summary>
        /// Field by field copy; the copy shares Cnt.
        /// </summary>
        public DTUProtocalBag MakeACopy()
        {
            return (DTUProtocalBag)this.MemberwiseClone();
        }

        public byte[] GetBytes()
        {
            byte[] realBytes = new byte[CntLen + 3];
            realBytes[0] = MsgType;
            realBytes[1] = (byte)(CntLen >> 8);
            realBytes[2] = (byte)CntLen;
            if (CntLen > 0)
                Array.Copy(Cnt, 0, realBytes, 3, CntLen);
            return realBytes;
        }
    }

    /// <summary>
    /// Cuts DTU bags out of the received bytes; an incomplete bag waits for more bytes.
    /// </summary>
    public class DUTBagResover : datagramresolver
    {
        public override List<object> resolve(CusByteArray recvList)
        {
            List<object> ret = new List<object>();
            while (recvList.Length >= 3)
            {
                int len = (recvList[1] << 8) | recvList[2];
                if (recvList.Length < len + 3)
                    break;
                DTUProtocalBag bag = new DTUProtocalBag();
                bag.MsgType = recvList[0];
                bag.CntLen = (ushort)len;
                bag.Cnt = recvList.ToBytes(3, len);
                recvList.CutFront(len + 3);
                ret.Add(bag);
            }
            return ret;
        }
    }
}
