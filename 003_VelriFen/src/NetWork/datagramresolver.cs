using System.Collections.Generic;

namespace VelriFen.NetWork
{
    /// <summary>
    /// Cuts a link's received bytes into bags. resolve takes the complete bags off the front of
    /// recvList and returns them; the bytes of an incomplete bag stay for the next call.
    /// </summary>
    public abstract class datagramresolver
    {
        public abstract List<object> resolve(CusByteArray recvList);
    }
}
