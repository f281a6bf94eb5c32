using System;

public delegate void afterComRcved(string portName, byte[] recvedData);

namespace PeldeZa.CusClass
{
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

    [Serializable]
    public enum EDTULinkCircleTestResult
    {
        OK,
        Timeout,
    }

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

}
