namespace VelriFen.NetWork
{
    /// <summary>
    /// Why a link ended: connexit when it was closed in order (by this side, or the peer closed
    /// it), exception when a socket error broke it.
    /// </summary>
    public enum exittype
    {
        connexit,
        exception
    }
}
