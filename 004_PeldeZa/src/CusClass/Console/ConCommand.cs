using System;
using System.Net;
using PeldeZa.CusClass.TransManager.DataStruct;

namespace PeldeZa.CusClass.Console
{
    /// <summary>
    /// 控制台指令: one command from the console or one report to it, serialized across the IPC
    /// channel; cmdType says which of the other fields it carries, and an answer goes back in the
    /// same object with cmdType changed.
    /// </summary>
    [Serializable]
    public class ConCommand
    {
        public EConCommand cmdType = EConCommand.None;

        #region 终端
        public string dtuID = "";
        public DTUInfoForDC dtuInfo = null;
        public bool bDTUExist = false;
        public EDTUAddOpResult addResult = EDTUAddOpResult.Error;
        public EDTUUpdateResult updateReslult = EDTUUpdateResult.Error;
        public EDTUDelOpResult delResult = EDTUDelOpResult.Error;
        public byte[] userData = null;
        public DTUCommand dtuCmd = null;
        #endregion

        #region 映射
        public MappingEntry mapInfo = null;
        public EMapToResult mapResult = EMapToResult.Error;
        public EDelMapResult delMapResult = EDelMapResult.Error;
        #endregion

        #region 链路测试
        public ushort linkTestdataLen = 0;
        public int linkTestTimeout = 0;
        public int linkTestSpenttime = 0;
        public EDTULinkCircleTestResult linkTestResult = EDTULinkCircleTestResult.Timeout;
        #endregion

        #region DCC及服务
        public IPEndPoint ipEndPoint = null;
        public byte ExByte1 = 0;
        public bool bNetServicesRunning = false;
        public DCConfigXmlReader serverOption = null;
        #endregion
    }
}
