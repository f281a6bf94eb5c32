
/*
 * An endpoint identified by IType and IID. It is opened, sent data with TransData and closed, and
 * received bytes come back through RcvedEvent together with the endpoint that got them.
 */
namespace PeldeZa.CusClass.TransManager.DataStruct
{
    public delegate void dataRcved(ITransition i, byte[] dataRcved);
    /// <summary>
    /// 类似设备端口的接口
    /// </summary>
    public interface ITransition
    {
        ETransitionInterfaceType IType { get; set; }
        string IID { get; set; }
        void TransData(byte[] tranData, ITransition i);
        dataRcved RcvedEvent
        { 
            get;
            set;
        }
        bool IsOpened
        { 
            get;
            set;
        }
        bool Open();
        void Close();
    }
}
