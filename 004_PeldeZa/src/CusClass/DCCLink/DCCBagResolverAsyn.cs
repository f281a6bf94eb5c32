/*
 * Passes raw TCP bytes on without parsing them. Each resolve call puts the buffered ByteArrs into
 * a TcpRecvRawData CMsg, clears the buffer and broadcasts the message through dataMsgPipe. It
 * always returns an empty list.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using VelriFen.NetWork;
using AppCommonClassLibrary.AppCommonClass;
using VelriFen.WorkFlow;

namespace PeldeZa.CusClass.DCCLink
{
    public class DCCBagResolverAsyn : datagramresolver
    {
        /// <summary>
        /// 日志
        /// </summary>
        public CLogFileAutoPaging log = new CLogFileAutoPaging();
        public IMsgBroadCastor dataMsgPipe = null;

        public override List<object> resolve(CusByteArray recvList)
        {
            List<object> resMsg = new List<object>();
            // With no pipe attached, the bytes are not cleared and stay in recvList.
            if (dataMsgPipe != null && recvList.Length > 0)
            {
                CMsg msg = new CMsg();
                msg.MsgType = EMsgType.TcpRecvRawData;
                msg.MsgTypeStr = "TcpRecvRawData";
                msg.MsgContent = recvList.ByteArrs;
                recvList.Clear();
                dataMsgPipe.BroadcastMsg(msg);
            }
            return resMsg;
        }
    }
}
