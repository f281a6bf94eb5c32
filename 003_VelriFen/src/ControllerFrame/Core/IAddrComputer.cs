/*
 * Contract for building a MemAddress from a hashtable of address settings.
 */
using System.Collections;

namespace VelriFen.ControllerFrame.Core
{
    public interface IAddrComputer
    {
        MemAddress AddrCompute( Hashtable addrDicInfo );
    }
}
