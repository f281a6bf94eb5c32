/*
 * Plain public fields grouped by region, with no validation. The defaults describe an empty DTU
 * that is offline and has never logged on. Before queuing a status report, ConsoleAnalyser locks
 * an entry and calls MakeACopy, and it compares relateDTUSession across reports to detect
 * reconnects.
 */
using System.Net.Sockets;
using PeldeZa.CusClass.TransManager.DataStruct;
using PeldeZa.CusClass;
using PeldeZa.WorkFlow.Data;
using System;
using System.Net;
using VelriFen.NetWork;

namespace PeldeZa.CusClass
{
    /// <summary>
    /// 终端信息: what the server keeps about one DTU (registry values, logon, heartbeat, counters,
    /// IO and GPS report, mapping) and what a DCC client shows of it. It is sent to the console as
    /// it is; the link session and the data receiver stay behind.
    /// </summary>
    [Serializable]
    public class DTUInfoForDC
    {
        #region 注册信息
        /// <summary>
        /// ConsoleAnalyser keys its online bookkeeping and its link tests by this ID.
        /// </summary>
        public string ID = "";
        public string Alias = "";
        public string DTUName = "";
        public string DTUType = "";
        public string SimNo = "";
        public bool BIsValid = true;
        public bool BHBEnabled = false;
        /// <summary>
        /// These are the configured heartbeat values; the values the DTU itself reports are kept
        /// separately in CurHBInterval and CurHBTimeout.
        /// </summary>
        public ushort HBIntervals = 0;
        public ushort HBTimeout = 0;
        #endregion

        #region 在线及心跳
        /// <summary>
        /// ConsoleAnalyser sends user data to the DTU only while this is true.
        /// </summary>
        public bool BIsOnline = false;
        /// <summary>
        /// Interval and timeout the DTU reported at logon, or adopted from the heartbeats since.
        /// </summary>
        public ushort CurHBInterval = 0;
        public ushort CurHBTimeout = 0;
        public int hbTimeoutCount = 0;
        public ushort intervalDetected = 0;
        public int intervalDetectedNoChangeTimes = 0;
        public int heartBeatTimeNoChangeTimes = 0;
        public DTUProtocalBag lastReceivedBag = null;
        public DateTime lastReceivedBagTime = DateTime.Now;
        /// <summary>
        /// Compared by reference in ConsoleAnalyser.SendCmd, where a new session while the DTU
        /// stays online is logged as offline followed by online.
        /// </summary>
        [NonSerialized]
        public session relateDTUSession = null;
        [NonSerialized]
        public DTUTranInteface dtuDataRcver = null;
        public IPEndPoint IpAddress = null;
        /// <summary>
        /// 1970-01-01 stands for never; the status report sends seconds since then.
        /// </summary>
        public DateTime DtLatestLogonTime = new DateTime(1970, 1, 1);
        public DateTime DtLatestLogoff = new DateTime(1970, 1, 1);
        public bool BHasLogon = false;
        public bool BHasLogOff = false;
        #endregion

        #region 数据统计
        /// <summary>
        /// Unsigned 32-bit counters; in the default unchecked context they wrap to zero after
        /// uint.MaxValue.
        /// </summary>
        public uint AllRcvedUserBytes = 0;
        public uint AllSentUserBytes = 0;
        public uint AllSendToBytes = 0;
        public uint AllRcvedFromBytes = 0;
        #endregion

        #region GPS及IO
        public string GPS = "";
        public string IO0PortStatus = "";
        public double IO0Value = 0;
        public string IO1PortStatus = "";
        public double IO1Value = 0;
        public string IO2PortStatus = "";
        public double IO2Value = 0;
        public string IO3PortStatus = "";
        public double IO3Value = 0;
        #endregion

        #region 映射
        public ETransitionInterfaceType MapTo = ETransitionInterfaceType.None;
        public string MappingStr = "";
        #endregion

        /// <summary>
        /// Field by field copy; the copy shares the session, the receiver and the last bag.
        /// </summary>
        public DTUInfoForDC MakeACopy()
        {
            return (DTUInfoForDC)this.MemberwiseClone();
        }
    }
}
