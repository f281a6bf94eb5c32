/*
 * Adapts a serial port to the transition interface. Open hooks the port's receive callback and
 * opens it with the settings in openPara; received bytes go out through RcvedEvent, and TransData
 * writes outgoing bytes to the port.
 */
using System;

using VelriFen.DBClass.SimDAL;
using VelriFen.Globals;
namespace VelriFen.DataCHMapping
{
    public class COMInterface : ITransitionImp
    {
        public string openPara = "";
        //串口
        public CSerialPortForNoProtocal comPort = new CSerialPortForNoProtocal();

        public COMInterface(string id,string openPara)
        {
            IType = ETransitionInterfaceType.COM_ETI;
            IID = id;
            this.openPara = openPara;
        }
        public override void TransData(byte[] tranData)
        {
            try
            {
                // Empty payloads are dropped, a closed port drops data silently, and any
                // exception, including one from a null array, is swallowed.
                if (tranData.Length == 0)
                    return;
                if (comPort.IsOpen)
                {
                    comPort.SendData(tranData, 0, tranData.Length);
                }
            }
            catch (Exception)
            { }
        }

        private void RecvData(string comid, byte[] recvData)
        {
            try
            {
                // The reporting port name is compared with IID ignoring case, so IID must name the
                // port this instance opened.
                if (comid.ToUpper() == IID.ToUpper() && RcvedEvent != null && recvData != null && recvData.Length != 0)
                {
                    RcvedEvent(this, recvData);
                }
            }
            catch (Exception)
            { }
        }
        public override bool Open()
        {
            comPort.dataRcved = RecvData;
            return comPort.Open(new CComParas(openPara));
        }
        public override void Close()
        {
            comPort.Close();
        }
        public override bool IsOpened
        {
            get
            {
                // The getter reports the live port state; the setter only stores the base flag,
                // which this getter does not read.
                return comPort.IsOpen;
            }
            set
            {
                base.IsOpened = value;
            }
        }
    }
}
