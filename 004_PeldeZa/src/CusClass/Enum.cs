/*
 * Declares the type and result codes that pass between the server, DCC clients and the console,
 * plus the afterComRcved callback for bytes received on a named port. The enums that travel inside
 * serialized objects are marked Serializable, while the byte-backed protocol enums carry wire
 * values instead.
 */
using System;

public delegate void afterComRcved(string portName, byte[] recvedData);

namespace PeldeZa.CusClass
{
    /// <summary>
    /// Serializable so that it can travel as DTUInfoForDC.MapTo.
    /// </summary>
    [Serializable]
    public enum ETransitionInterfaceType
    {
        None,
        DTU_ETI,
        COM_ETI,
        VCOM_ETI,
        TCP_ETI,
        DCC_ETI,
    };
    
    /// <summary>
    /// The explicit values start at 1, so a zero value matches no member.
    /// </summary>
    public enum EDCCType
    {
        VirtualCom=1,
        OrdinaryDCC=2,
    }
    
   
    [Serializable]
    public enum EDTUAddOpResult
    {
        OK,
        Existing,
        AliasConfict,
        Error,
    }
    [Serializable]
    public enum EDTUDelOpResult
    {
        OK,
        NotExisting,
        ExistingMapping,
        Error,
    }
    [Serializable]
    public enum EDTUUpdateResult
    {
        OK,
        NotExisting,
        AliasConfict,
        Error,
        /// <summary>
        /// Of the three DTU list results, only the update result has a Timeout member.
        /// </summary>
        Timeout
    }

    [Serializable]
    public enum EMapToResult
    {
        OK,
        DTUExistMap,
        MapToDTUExistMap,
        COMExistMap,
        VCOMExistMap,
        TCPExistMap,
        Error,
    }

    [Serializable]
    public enum EDelMapResult
    {
        OK,
        MapNotExist,
        Error,
    }

    /// <summary>
    /// The first item of the result array that linkTestResultProcessor reads.
    /// </summary>
    [Serializable]
    public enum EDTULinkCircleTestResult
    {
        OK,
        Timeout,
    }

    /// <summary>
    /// Only Returned comes with a reply string, which dtuCmdPostProcessor reads from the second
    /// item of the result array.
    /// </summary>
    [Serializable]
    public enum EDTUCmdResult
    {
        Returned,
        Timeout,
        LinkBreak,
    }
    [Serializable]
    public enum EDTUCmdSubType
    {
        None,
        ResetDTU,
        DefaultDTU,
        WriteCfg,
        ReadCfg,
        GetCSQ,
        EnterCfg,
        ExitCfg,
    }

    [Serializable]
    public enum EDTUMappingType
    {
        None,
        ToDTU,
        ToVirtualCom,
        ToTcpPort,
        ToPhysicalCom,
    }

    /// <summary>
    /// DCC报文类型 (the MsgType byte of a DCCProtocalBag), as CDCCBagDispatcher dispatches them.
    /// Requests to the server are answered, where they are, one number higher: 0x18 by 0x19 (DTU
    /// added), 0x1B by 0x1C (DTU deleted), 0x1D by 0x1E; a DTU command 0x1A is answered by 0x1F.
    /// DCC_CTRLDTU_A up to 47 are user management and need no monitored DTU.
    /// </summary>
    public enum EDCCMsg : byte
    {
        DCC_APPDATA = 0x10,
        DCC_CTRLDTU = 0x13,
        DCC_GETDTUST = 0x16,
        DCC_ORDEROFFLINE = 0x17,
        DCC_ADDDTU = 0x18,
        DCC_CFGDTU = 0x1A,
        DCC_DELDTU = 0x1B,
        DCC_SETPARA = 0x1D,
        DCC_SETPARA_RT = 0x1E,
        DCC_CTRLDTU_A = 0x20,
        DCC_CTRLDTU_NA = 0x21,
        DCC_RECONNECT = 0x23,
        DCC_RECONNECT_RT = 0x24,
        DCC_LOGIN = 0x30,
    }

    /// <summary>
    /// DTU报文类型 sent by the server: the logon answer follows the logon 0x0E, and a link
    /// circle test bag comes back from the DTU with the same type 0x1A.
    /// </summary>
    public enum EDTUProtocal : byte
    {
        LogonRet = 0x0F,
        LinkCircleTestCmd = 0x1A,
    }

    /// <summary>
    /// DCC报文类型 that a DCC client waits for an answer to.
    /// </summary>
    public enum EDCCProtocal : byte
    {
        /// <summary>
        /// 0x1A is also DCC_CFGDTU in EDCCMsg and LinkCircleTestCmd in EDTUProtocal, so these
        /// numbers are unique only within one protocol.
        /// </summary>
        DTUCmdReq = 0x1A,
        DTUDownLoadCfgReq = 0x25,
        DTUDownLoadCfgRet = 0x26,
    }

    /// <summary>
    /// Message numbers listed in the NoCtrlByMonitorIDs setting: dlfDcc is the status request,
    /// and when it is listed the status goes to the DCCs that asked for it.
    /// </summary>
    public enum EMonitorType : byte
    {
        /// <summary>
        /// The same number as DCC_GETDTUST in EDCCMsg.
        /// </summary>
        dlfDcc = 0x16,
    }

    /// <summary>
    /// First content byte of a DTU configuration answer; 0 is success.
    /// </summary>
    public enum DTUConfigOpResult : byte
    {
        OK = 0,
        TimeOut = 1,
    }

}
