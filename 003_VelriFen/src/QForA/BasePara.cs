/*
 * Receive-buffer parser delegate; IMPTIBase.resolveRecvBuffForNetAndCom has a matching signature.
 */
namespace VelriFen.QForA
{
    public delegate int DelResolveRecvBuff(NetWork.CusByteArray recvBuffer, object readCmd, ref object retObj);

}
