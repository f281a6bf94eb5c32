/*
 * Transport kinds, and a contract for a byte channel that opens, closes and sends data. Received
 * bytes are reported through the RcvedEvent delegate, which passes the channel itself along with
 * the data; afterComRcved instead identifies the source by port name.
 */
using System;

namespace VelriFen.DataCHMapping
{
    [Serializable]
    public enum ETransitionInterfaceType
    { 
        None,
        DTU_ETI,
        COM_ETI,
        VCOM_ETI,
        TCP_ETI,
        DCC_ETI
    }
    public interface ITransition
    {
        ETransitionInterfaceType IType { get; set; }
        string IID { get; set; }
        void TransData(byte[] tranData);
        dataRcved RcvedEvent { get; set; }
        bool IsOpened { get; set; }
        bool Open();

        void Close();
    }
    public delegate void dataRcved(ITransition i, byte[] dataRcved);
    public delegate void afterComRcved(string portName, byte[] recvedData);
}
