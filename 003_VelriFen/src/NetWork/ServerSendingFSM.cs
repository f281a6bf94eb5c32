/*
 * Delegates for a post-send callback and for network events carrying neteventargs.
 */
namespace VelriFen.NetWork
{
    public delegate void afterSend(object para);
    public delegate void netevent(object sender, neteventargs e);
}
