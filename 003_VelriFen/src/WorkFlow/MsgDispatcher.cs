using System;
using System.Collections.Generic;

namespace VelriFen.WorkFlow
{
    /// <summary>
    /// 消息分发器(Spring 对象 "UIMsgDispather")：把收到的消息依次转给每个接收者。
    /// No code registers a receiver; the receivers (for example the controllers manager) are
    /// given in the objects XML through the MsgBroadcastors list. A receiver that throws is
    /// skipped and the rest still get the message.
    /// </summary>
    public class MsgDispatcher : IMsgBroadCastor
    {
        protected List<IMsgBroadCastor> msgBroadcastors = new List<IMsgBroadCastor>();

        public List<IMsgBroadCastor> MsgBroadcastors
        {
            get { return msgBroadcastors; }
            set { msgBroadcastors = value; }
        }

        public virtual void BroadcastMsg(CMsg msg)
        {
            foreach (IMsgBroadCastor item in msgBroadcastors.ToArray())
            {
                try
                {
                    item.BroadcastMsg(msg);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
