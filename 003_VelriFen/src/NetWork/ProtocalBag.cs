/*
 * Defines the base message bag and a raw variant. The base bag frames strCnt as two bytes per
 * character behind a 13-byte header, and its parser accepts only MsgType 1 to 14 and returns a
 * reflection copy. RawNetBag treats a whole buffer as one message, and RawBagResover turns
 * whatever bytes have gathered into a single bag copied from its template.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using AppCommonClassLibrary.AppCommonClass;
using VelriFen.Globals;

namespace VelriFen.NetWork
{
    [Serializable]
    public class ProtocalBag
    {
        public byte MsgType = 0;

        public string strCnt = "";
        
        /// <summary>
        ///内容长度 
        /// </summary>
        public int CntLen = 0;

        public int syncId = 0;

        public bool bEncrypt = true;

        /// <summary>
        /// Delivered is set when CServerBagDispatcher hands the bag on. Finished has to be set by
        /// the handler before the next bag from the same session is released. Neither flag is
        /// serialized.
        /// </summary>
        [NonSerialized]
        public bool Delivered = false;

        [NonSerialized]
        public bool Finished = false;

        [NonSerialized]
        public DateTime deliverTime = DateTime.Now;

        [NonSerialized]
        public int timeout = 60;

        public int finishedLen = 0;//已完成的部分（仅用于大包传输时/主要用于校验）

        [NonSerialized]
        public DateTime recvTime = DateTime.Now;



        public byte[] Cnt;

        [NonSerialized]
        public session SendTo;

        [NonSerialized]
        public WorkFlow.afterProcess postSent;

        [NonSerialized]
        public session FromWhere;

        public ProtocalBag()
        {
            
        }

        public virtual ProtocalBag ParseProtocalBagFromBytes(byte[] protocalBytes)
        {
            if (protocalBytes == null || protocalBytes.Length < 13)
                return null;
            MsgType = protocalBytes[12];
            if (MsgType < 1 || MsgType > 14)
                return null;

            CntLen = BitConverter.ToInt32(protocalBytes, 4);
            CntLen -= 5;
            syncId = BitConverter.ToInt32(protocalBytes, 8);

            byte[] realBytes = new byte[protocalBytes.Length - 13];
            // Content is decoded only when the bytes after the header equal CntLen and that count
            // is even; otherwise strCnt becomes "" and the bag is still returned.
            if (realBytes.Length != 0 && realBytes.Length == CntLen && CntLen % 2 == 0)
            {
                Array.Copy(protocalBytes, 13, realBytes, 0, CntLen);
                strCnt = Globals.StrHelper.Arr2Str(realBytes);
            }
            else
                strCnt = "";

            return MakeACopy();
            
        }
        /// <summary>
        /// Copies every public field by reflection into a new instance of the runtime type, so
        /// subclasses need a parameterless constructor. Arrays such as Cnt are shared rather than
        /// duplicated, and non-serialized flags like Delivered are copied too.
        /// </summary>
        public virtual ProtocalBag MakeACopy()
        {
            Type myType = this.GetType();
            object dest = Activator.CreateInstance(myType);
            FieldInfo[] ms = myType.GetFields();
            for (int i = 0; i < ms.Length; i++)
            {
                ms[i].SetValue(dest, ms[i].GetValue(this));
            }

            return (ProtocalBag)dest;
        }
        

        public virtual byte[] GetBytes()
        {
            // strCnt "AB" gives a 17-byte frame with length field 9; this base version sends
            // strCnt unencrypted whatever bEncrypt says.
            byte[] realBytes = new byte[strCnt.Length * 2 + 13];
            int pos = 0;

            Array.Copy(new byte[] {0x5A,0x5F,0x5D,0x5C }, realBytes, 4);
            pos += 4;

            int lenCnt = strCnt.Length * 2 + 5;
            Array.Copy(BitConverter.GetBytes(lenCnt), 0, realBytes, pos, 4);
            pos += 4;

            Array.Copy(BitConverter.GetBytes(syncId), 0, realBytes, pos, 4);
            pos += 4;

            realBytes[pos] = MsgType;
            pos++;

            if (strCnt.Length > 0)
            {
                Array.Copy(Globals.StrHelper.Str2Arr(strCnt), 0, realBytes, pos, strCnt.Length * 2);
            }
            pos += strCnt.Length * 2;

            return realBytes;
            
        }
    }


    /// <summary>
    /// 读取原始网络消息，我们这个网络框架还是第一次这么用（天梯看门狗碰到的，这个类似ModBus的网络方式比较少见）
    /// </summary>
    public class RawNetBag : ProtocalBag
    {
        public override ProtocalBag ParseProtocalBagFromBytes(byte[] protocalBytes)
        {
            // The first byte doubles as MsgType and the whole buffer is kept as content, so an
            // empty buffer throws here.
            MsgType = protocalBytes[0];
            CntLen = protocalBytes.Length;
            Cnt = protocalBytes;
            return this;
        }
        public override byte[] GetBytes()
        {
            return Cnt;

        }

    }
    /// <summary>
    /// 原始包分包符，我们这个网络框架还是第一次这么用（天梯看门狗碰到的，这个类似ModBus的网络方式比较少见）
    /// </summary>
    public class RawBagResover:datagramresolver
    {
        public ProtocalBag bagObj
        {
            get { return _bagObj; }
            set { _bagObj = value; }
        }

        public CLogFileAutoPaging log = new CLogFileAutoPaging();

        /// <summary>
        /// Template copied for each bag; assigning another ProtocalBag subclass through bagObj
        /// changes what resolve produces.
        /// </summary>
        protected ProtocalBag _bagObj = new RawNetBag();

        /// <summary>
        /// Everything buffered becomes one bag: 8 waiting bytes give one RawNetBag with CntLen 8,
        /// and the buffer is cleared. An exception is swallowed, which leaves the list empty and
        /// the bytes still buffered.
        /// </summary>
        public override List<object> resolve(CusByteArray recvList)
        {
            List<object> ret = new List<object>();

            try
            {
                if (recvList.Length > 0)
                {
                    int c = recvList.Length;
                    ProtocalBag b = bagObj.MakeACopy();
                    b.ParseProtocalBagFromBytes(recvList.ToBytes(0, c));
                    ret.Add(b);

                    recvList.Clear();
                }

            }
            catch (Exception)
            {
            }

            return ret;
        }
    }
}
