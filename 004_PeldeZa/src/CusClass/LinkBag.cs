using System;
using VelriFen.NetWork;
using VelriFen.WorkFlow;

namespace PeldeZa.CusClass
{
    /// <summary>
    /// The send and receive bookkeeping of a DTU or DCC bag on its link; all but finishedLen stay
    /// out of serialization.
    /// </summary>
    [Serializable]
    public class LinkBag
    {
        [NonSerialized]
        public bool Delivered = false;

        [NonSerialized]
        public bool Finished = false;

        [NonSerialized]
        public DateTime deliverTime = DateTime.Now;

        [NonSerialized]
        public int timeout = 60;

        public int finishedLen = 0;

        [NonSerialized]
        public DateTime recvTime = DateTime.Now;

        [NonSerialized]
        public session SendTo;

        [NonSerialized]
        public afterProcess postSent;

        [NonSerialized]
        public session FromWhere;
    }
}
