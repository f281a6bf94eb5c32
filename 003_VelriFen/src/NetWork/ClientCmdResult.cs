/*
 * Result of a client command: none yet, success, timeout, network break or cancel.
 */
namespace VelriFen.NetWork
{
    public enum ClientCmdResult
    {
        None,
        OK,
        TimeOut,
        NetBreak,
        Cancel
    }
}
