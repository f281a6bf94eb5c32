using System;
using VelriFen.WorkFlow;

namespace PeldeZa.CusClass.TransManager.KernelTrans
{
    /// <summary>
    /// 链路循环测试实例: one running link circle test of one DTU.
    /// </summary>
    public class DTUCircleTestCmd
    {
        public int cmdID = 0;
        public DTUInfoForDC dtuInfo = null;
        /// <summary>
        /// Length of each test bag.
        /// </summary>
        public ushort dataLen = 0;
        /// <summary>
        /// Seconds to wait for a bag to come back.
        /// </summary>
        public int timeout = 0;
        public afterProcess postProcessor = null;
        /// <summary>
        /// ID of the bag in flight.
        /// </summary>
        public ushort bagID = 0;
        /// <summary>
        /// A bag is out and not back yet.
        /// </summary>
        public bool delivered = false;
        public DateTime lastSendTime = DateTime.Now;
    }
}
