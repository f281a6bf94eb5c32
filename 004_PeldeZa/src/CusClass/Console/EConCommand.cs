/*
 * Lists the command types exchanged with the console. Requests and replies come in pairs, and
 * ProcessConCmd answers most requests by switching cmdType to the reply member on the same object,
 * for example AddDTU to DTUAdded.
 */
using System;
using PeldeZa.CusClass;
using PeldeZa.CusClass.TransManager.DataStruct;

namespace PeldeZa.CusClass.Console
{
    /// <summary>
    /// Marked Serializable because it travels as cmdType inside serialized ConCommand objects.
    /// </summary>
    [Serializable]
    public enum EConCommand
    {
        None,
        AddDTU,
        DTUAdded,
        DelDTU,
        DTUDeleted,
        UpdateDTU,
        DTUUpdated,
        OrderDTUOffline,
        AddDTUMap,
        DTUMapAddResult,
        DelDTUMap,
        DTUMapDelResult,
        GetMappingList,
        StartLinkTest,
        LinkTestResult,
        StopLinkTest,
        DTUCmd,
        DTUCmdResult,
        UserData,
        GetDTUStatus,
        DTUStatus,
        DTUOnline,
        DTUOffline,
        DCCOnline,
        DCCOffline,
        Testing,
        GetDCCList,
        UnLinkDCC,
        GetNetServicesStatus,
        NetServicesStatus,
        StartNetServices,
        StopNetServices,
        GetServerOption,
        UpdateServerOption,
    }
}
