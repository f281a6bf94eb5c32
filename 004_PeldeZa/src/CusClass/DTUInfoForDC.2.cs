using System.Net.Sockets;
using PeldeZa.CusClass.DataStruct;
using PeldeZa.CusClass;
using PeldeZa.WorkFlow.Data;

namespace PeldeZa.CusClass
{
}
