/*
 * An implementer returns the DTUInfoForDC record kept for a given DTU ID.
 */
using PeldeZa.CusClass;
namespace PeldeZa.UCs
{
    public interface IGetDTUInfo
    {
        DTUInfoForDC GetDTUInfo(string dtuid);
    }
}
