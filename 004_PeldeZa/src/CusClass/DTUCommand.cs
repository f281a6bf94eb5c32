using System;
using VelriFen.Globals;
using VelriFen.WorkFlow;

namespace PeldeZa.CusClass
{
    /// <summary>
    /// DTU指令: one command for a DTU, from the console or a DCC, and its answer. In a DCC bag the
    /// content is: the command type, the result, the awaited answer count and the answer timeout
    /// (two bytes each), the try count, then the text: the command in a request (0x1A), the answer
    /// in a return (0x1F). The callback, its parameter and the DTU bag stay on the server.
    /// </summary>
    [Serializable]
    public class DTUCommand
    {
        /// <summary>
        /// DCC报文类型 of the answer to a DTU command (EDCCMsg.DCC_CFGDTU).
        /// </summary>
        public const byte DTUCmdRetType = 0x1F;

        public byte cmdType = 0;
        public string cmdStr = "";
        public int responseBagAmount = 0;
        public int responseTimeout = 0;
        public int tryTimes = 0;

        [NonSerialized]
        public afterProcess postProcessor = null;
        [NonSerialized]
        public object para = null;
        [NonSerialized]
        public DTUProtocalBag relateSendBag = null;

        public byte sendID = 0;
        public string dtuID = "";
        public bool Delivered = false;
        public DateTime deliverTime = DateTime.Now;

        public EDTUCmdResult cmdResult = EDTUCmdResult.Returned;
        public string cmdRetStr = "";

        public DTUCommand()
        {
        }

        public DTUCommand(DCCProtocalBag bag)
        {
            dtuID = bag.DTUID;
            cmdType = bag.Cnt[0];
            cmdResult = (EDTUCmdResult)bag.Cnt[1];
            responseBagAmount = BitConverter.ToUInt16(bag.Cnt, 2);
            responseTimeout = BitConverter.ToUInt16(bag.Cnt, 4);
            tryTimes = bag.Cnt[6];
            byte[] strBytes = new byte[bag.CntLen - 7];
            Array.Copy(bag.Cnt, 7, strBytes, 0, strBytes.Length);
            if (bag.MsgType == DTUCmdRetType)
                cmdRetStr = StrHelper.AscArr2Str(strBytes);
            else
                cmdStr = StrHelper.AscArr2Str(strBytes);
        }

        /// <summary>
        /// The copy gets its own DTU bag and content, so its send ID and target are its own.
        /// </summary>
        public DTUCommand MakeACopy()
        {
            DTUCommand cmd = (DTUCommand)this.MemberwiseClone();
            if (relateSendBag != null)
            {
                cmd.relateSendBag = relateSendBag.MakeACopy();
                if (relateSendBag.Cnt != null)
                    cmd.relateSendBag.Cnt = (byte[])relateSendBag.Cnt.Clone();
            }
            return cmd;
        }

        /// <summary>
        /// The answer to the DCC that sent the command.
        /// </summary>
        public DCCProtocalBag ToDCCBag()
        {
            byte[] strBytes = StrHelper.Str2AscArr(cmdRetStr);
            DCCProtocalBag bag = new DCCProtocalBag();
            bag.MsgType = DTUCmdRetType;
            bag.DTUID = dtuID;
            bag.CntLen = 7 + strBytes.Length;
            bag.Cnt = new byte[bag.CntLen];
            bag.Cnt[0] = cmdType;
            bag.Cnt[1] = (byte)cmdResult;
            Array.Copy(BitConverter.GetBytes((ushort)responseBagAmount), 0, bag.Cnt, 2, 2);
            Array.Copy(BitConverter.GetBytes((ushort)responseTimeout), 0, bag.Cnt, 4, 2);
            bag.Cnt[6] = (byte)tryTimes;
            Array.Copy(strBytes, 0, bag.Cnt, 7, strBytes.Length);
            return bag;
        }
    }
}
