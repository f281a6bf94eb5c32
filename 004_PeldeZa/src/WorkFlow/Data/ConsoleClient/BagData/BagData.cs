using PeldeZa.WorkFlow.Data;
using PeldeZa.CusClass;

namespace PeldeZa.WorkFlow.Data.ConsoleClient.BagData
{
}
