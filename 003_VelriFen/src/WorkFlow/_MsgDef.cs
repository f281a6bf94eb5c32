using System;

namespace VelriFen.WorkFlow
{
    /// <summary>
    /// Messaging contracts: a broadcaster sends a CMsg, and each handler receives it.
    /// </summary>
    public interface IMsgBroadCastor
    {
        void BroadcastMsg(CMsg msg);
    }

    public interface IMsgHandler
    {
        void MsgHandler(CMsg msg);
    }

    public interface IWork
    {
        void Work(params object[] paras);

    }
    public interface IWork1Para
    {
        void Work(object para);
    }
    public interface IWork2Para
    {
        void Work(object para1, object para2);
    }
    public interface IWorkAndRet
    {
        object Work(params object[] paras);
    }

    public delegate void WorkBody(object para);
    public delegate void afterProcess(object para, object retPara);
    /// <summary>
    /// Explicit, contiguous values, since messages may also carry the type as an int (MsgTypeInt).
    /// New types should take new values, not reuse old ones.
    /// </summary>
    public enum EMsgType
    {
        InitialData = 0x01,
        InitialEnvironment = 0x02,
        ProtocalBag = 0x03,
        None = 0x04,
        ServerLog = 0x05,
        DTULog = 0x06,
        SendBag = 0x07,
        Disconn = 0x08,
        ConsoleServerLog = 0x09,
        CloseSession = 0x0A,
        AddDTU = 0x0B,
        DTUAddResult = 0x0C,
        AddDTUNoAlias = 0x0D,
        DelDTU = 0x0E,
        DTUDeletedResult = 0x0F,
        UpdateDTU = 0x10,
        UpdateDTUInDG = 0x11,
        DTUUpdateResult = 0x12,
        AddMapping = 0x13,
        MappingAddResult = 0x14,
        DelMapping = 0x15,
        GetMappingList = 0x16,
        MappingDelResult = 0x17,
        RefreshServerState = 0x18,
        DCCOnline = 0x19,
        DCCOffline = 0x1A,
        DTULogRefresh = 0x1B,
        ServerLogRefresh = 0x1C,
        DTUCmdResult = 0x1D,
        NetServicesStatus = 0x1E,
        UpdateServerOption = 0x1F,
        Msg2Con = 0x20,
        ConnectedToDCCServer = 0x21,
        ConnectToServerFailed = 0x22,
        DisConnectedToDCCServer = 0x23,
        UserData = 0x24,
        DTUCmdCom = 0x25,
        DTUCmdComResult = 0x26,
        DTUReadCfg = 0x27,
        DTUReadCfgEachResult = 0x28,
        DTUReadCfgResult = 0x29,
        DTUWriteCfg = 0x2A,
        DTUWriteCfgEachResult = 0x2B,
        DTUWriteCfgResult = 0x2C,
        DTUCmd = 0x2D,
        IPCMsg = 0x2E,
        ComCmd = 0x2F,
        ComCmdNeedPostProccess = 0x30,
        ComCmdResult = 0x31,
        DataTransition = 0x32,
        NoDataTransition = 0x33,
        InteractionCtrlDataChanged = 0x34,
        MemChanged = 0x35,
        MemRefreshed=0x36,
        RAMDataRefreshed=0x37,
        LanguageChanged=0x38,
        LoadFileChanged = 0x39,
        SetModuleTime = 0x3A,
        SetRunTime = 0x3B,
        ComCmds = 0x3C,
        ComCmdsOrdinal = 0x3D,

        CoordinatePara=0x3E,
        EnableForm =0x3F,
        CurMonitorDTU = 0x40,

        DCCLogonRet = 0x41,
        DataChannelStatus = 0x42,
        AfterFileOperation = 0x43,
        FormLoadFinished = 0x44,
        Custom = 0x45,
        KVMemChanged = 0x46,   

        // The performance monitor's network server (007).
        NetServerSendData = 0x47,
        NetServerClientConn = 0x48,
        NetServerClientClose = 0x49,
        NetServerClientDisconn = 0x4A,
        NetServerCloseLink = 0x4B,
        PresentationMsg = 0x4C,

        // The data-centre server and its DCC client classes (004).
        AddCmd = 0x4D,
        SendData = 0x4E,
        AddMappingEntry = 0x4F,
        DelMappingEntry = 0x50,
        MsgTrans_AddDTU = 0x51,
        MsgTrans_AddNoAliasDTU = 0x52,
        MsgTrans_DelDTU = 0x53,
        MsgTrans_UpdateDTU = 0x54,
        dcSendDcc = 0x55,
        dcCloseDcc = 0x56,
        dcClearDccBagQueue = 0x57,
        DCCBag = 0x58,
        TcpRecvRawData = 0x59,
        rcvedDCCBag = 0x5A,
        异断连接DCC = 0x5B,
        断开与DCC的连接 = 0x5C,
        logonResult = 0x5D,
        logonDCCOK = 0x5E,
        addDTU_fromDCC = 0x5F,
        delDTU_fromDCC = 0x60,
        UIDTUModified = 0x61,
        getBrknumRES = 0x62,
        透传DCC存储转发过来 = 0x63,
        udpSended = 0x64,
        DCC2DCC_BagRecved = 0x65,
        DCC2DCCCmd_DTUCmdRetRecved = 0x66,
        MSG_COMMON_CONNECT_SUCCESS = 0x67,
        MSG_COMMON_CONNECT_LOST = 0x68,
        MSG_COMMON_RECV_DATA = 0x69,
        MSG_COMMON_SEND_DATA = 0x6A,

        // The L-controller Model engine (005).
        IsBusy = 0x6B,
        MsgConnectOK = 0x6C,
        MsgConnectFailed = 0x6D,
        SignalSwitchesBtn = 0x6E,
        MsgActiveSingle = 0x6F,
        MsgActiveSingleReadBack = 0x70,
        WriteAliceCmd = 0x71,
        WriteAliceCmdReadBack = 0x72,
        SendCmdListReadLast = 0x73,
        SendCmdListReadEach = 0x74,
    }

   

    /// <summary>
    /// Message envelope. PostProcessor runs after handling, BPostProMsgOrdinal selects ordered
    /// post-processing, and Handled marks the message as consumed.
    /// </summary>
    public interface IMsg
    {

        EMsgType MsgType { get; set; }
        int MsgTypeInt { get; set; }
        string MsgTypeStr { get; set; }
        Object MsgContent { get; set; }
        bool BPostProMsgOrdinal { get; set; }
        afterProcess PostProcessor { get; set; }
        object Para { get; set; }
        object FilterPara { get; set; }
        object RetPara { get; set; }
        bool Handled { get; set; }
    }
}
