using System.Net.Sockets;
using PeldeZa.CusClass;
using PeldeZa.CusClass.TransManager.DataStruct;

namespace PeldeZa.CusClass.TransManager.DCCTrans
{
    /// <summary>
    /// VirtualCOM连接打开事件
    /// </summary>
    /// <param name="sObj">对应的TCP客户端会话</param>
    public delegate void VComConnEvent(VelriFen.NetWork.session sObj);

}
