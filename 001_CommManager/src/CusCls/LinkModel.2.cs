/*
 * Extends the generic process flow environment with the link's data channel, serial port settings,
 * remote TCP channel and persisted module address. DataChannel and SerialPort are two typed views
 * of the same ProcessFlowEnv slot, chosen by DataChIndex. LoadDCCLinkOption configures the TCP
 * channel from the remote module work flow's environment. SendComReadCmd adjusts the start and
 * count of a flagged read before handing it to the base queue.
 */
using System.Collections.Generic;
using VelriFen.ControllerFrame.Control;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.Helper;
using VelriFen.QForA;
using system = System;
using VelriFen.ModbusBase;
using VelriFen.UCs;
using VelriFen.Globals;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.WorkFlow;


namespace CommManager.CusCls
{
	public class LinkModel:GeneralProcessFlowEnv
	{
        public LinkModel()
            : base()
        {
            //构造函数的意义，没有意义，但可以清晰明了！!
        }

        public int DataChIndex
        {
            get;
            set;
        }
        public string DataChIndexAddrsRef
        {
            get;
            set;
        }
        public string DataChIndexPersistent
        {
            get;
            set;
        }
        /// <summary>
        /// Reads and writes the ProcessFlowEnv element at DataChIndex; the getter gives null when
        /// that element is not an IDataChannel, and the setter stores any object, so it also
        /// replaces what SerialPort returns.
        /// </summary>
        public IDataChannel DataChannel
        {
            get
            {
                IDataChannel retDataCh = null;

                if (this.ProcessFlowEnv[this.DataChIndex] is IDataChannel)
                {
                    retDataCh = this.ProcessFlowEnv[this.DataChIndex] as IDataChannel;
                }

                return retDataCh;
            }
            set { this.ProcessFlowEnv[this.DataChIndex] = value as object; }
        }

        /// <summary>
        /// Uses the same slot as DataChannel; the getter returns null unless the element is a
        /// CSeialPortModbus, and callers that then read its Tag throw.
        /// </summary>
        public CSeialPortModbus SerialPort
        {
            get
            {
                CSeialPortModbus retSerialPortModbus = null;


                if (this.ProcessFlowEnv[this.DataChIndex] is CSeialPortModbus)
                {
                    retSerialPortModbus = this.ProcessFlowEnv[this.DataChIndex] as CSeialPortModbus;
                }

                return retSerialPortModbus;
            }
            set
            {

                this.ProcessFlowEnv[this.DataChIndex] = value as object;
            }
        }
        public string COMParaPersistent
        {
            get;
            set;
        }
        public CComParas ComParas
        {
            get;
            set;
        }


        //TCPIP
        public IDataChannel DCCChannel
        {
            get;
            set;
        }


        public virtual IWorkFlow WKRemoteModuleData
        {
            get;
            set;
        }

        public CommManager.CusCls.USBDataChannel USBDataCh
        {
            get;
            set;
        }

        protected void LoadDCCLinkOption()
        {

            IPAddrParas ipAddrParas = new IPAddrParas(0x01020304);//新建一个虚构的Ip来初始化，避免无解释性的崩溃          

            ushort tcpPort1 = 10000;

            // The defaults are port 10000 and the fixed IPAddrParas above. Element 0 replaces the
            // address only if it is an IPAddrParas, and element 1 replaces the port only if it is
            // a boxed ushort, so a port boxed as int, such as 502, is ignored and 10000 stays.
            if (this.WKRemoteModuleData.ProcessFlowEnv.Length > 0)
            {
                if (this.WKRemoteModuleData.ProcessFlowEnv[0] as IPAddrParas != null)
                {
                    ipAddrParas = this.WKRemoteModuleData.ProcessFlowEnv[0] as IPAddrParas; 
                }
                // Reads index 1 only when the array holds a second element.
                if (this.WKRemoteModuleData.ProcessFlowEnv.Length > 1 && this.WKRemoteModuleData.ProcessFlowEnv[1] is ushort)
                {
                    tcpPort1 = (ushort)this.WKRemoteModuleData.ProcessFlowEnv[1];
                }
            }
      




            // Start runs before the connection parameters are set; an exception from any of the
            // three calls is caught, the remaining calls are skipped, and nothing is reported.
            try
            {

                this.DCCChannel.Start();//if stopped;

                this.DCCChannel.SetConnectPara(ref ipAddrParas);

                this.DCCChannel.SetPeerTcpPort(tcpPort1);
            }
            catch
            {
            }

        }


        public string ServerIP
        {
            get
            {
                // GetConnectPara must return an IPAddrParas; any other type gives null, and
                // reading HostAddrString then throws.
                IPAddrParas ipAddrParas = this.DataChannel.GetConnectPara() as IPAddrParas;

                return ipAddrParas.HostAddrString;
            }
        }

        public override void Start()
        {

            base.Start();

        }

        private void dataChannel_AfterOpened(object para, object retPara)
        {
            COMParas comParas;

            comParas = this.ComParas as COMParas;
        }

        public override void Stop()
        {

            base.Stop();

        }

        public string SlaveModuleIDPersistent
        {
            get;
            set;
        }

        /// <summary>
        /// 通讯Ink_Srv的当前通讯单元地址
        /// </summary>
        public ushort CurrentCommModuleAddr
        {
            // Stores the value's hex digits as text; for example 0x12 is stored as "12",
            // and the getter reads "12" back as hex 0x12.
            set
            {
                try
                {
                    // Hex digits A to F are kept as hex text, which the getter reads back.
                    int iSlaveModuleID = value;

                    this.SlaveModuleIDPersistent = iSlaveModuleID.ToString("X2");
                }
                catch
                {

                }

            }

            get
            {
                // The getter returns 0 when SlaveModuleIDPersistent is null, is not hex or is
                // above 0xFFFF, because the parse exception is caught; for example, "1A" gives 26.
                ushort slaveModuleID = 0;


                try
                {

                    slaveModuleID = ushort.Parse(this.SlaveModuleIDPersistent, System.Globalization.NumberStyles.HexNumber);
                }
                catch
                {
                }

                return slaveModuleID;
            }
        }

        public string ExeDir
        {
            get { return CommManager.CusCls.BasicLogic.ExeDir; }
        }

        protected EModbusCmdResult SendEachCmd(ModbusHostCmd cmd, ref object retCmd)
        {
            return EModbusCmdResult.eSucceed;
        }

        public virtual void SendComReadCmd(ModbusHostCmd readCmd, object para3 = null)
        {

            // The short overload sends with priority, no filter and no post-processor, and passes
            // para3 through.
            this.SendComReadCmd(readCmd, true, null, para3, null);

        }
        public virtual void SendComReadCmd(ModbusHostCmd readCmd, bool bPrior, object filterObj = null, object para3 = null, afterProcess PostProcessor = null)
        {
            // Only an OverFlow command whose RefObj is a Dictionary<EDescTemp, List<int>> holding
            // AllItemsAreRequired is adjusted; every other command is passed on unchanged.
            if (true == readCmd.OverFlow && readCmd.RefObj != null && readCmd.RefObj is Dictionary<EDescTemp, List<int>>)
            {
                var tempDscTemp = readCmd.RefObj as Dictionary<EDescTemp, List<int>>;

                if (tempDscTemp.ContainsKey(EDescTemp.AllItemsAreRequired))
                {


                    // The start moves forward by the BeginDifference element and the count shrinks
                    // by the same amount, which keeps the end fixed: wAddr 100, wCount 20 and
                    // difference 4 give wAddr 104, wCount 16. The command object is changed in
                    // place, so sending it again shifts it again, and a difference above wCount
                    // wraps around in the ushort cast.
                    readCmd.wAddr = (ushort)(readCmd.wAddr + tempDscTemp[EDescTemp.AllItemsAreRequired][(int)EBgnOrCount.BeginDifference]);
                    readCmd.wCount = (ushort)(readCmd.wCount - tempDscTemp[EDescTemp.AllItemsAreRequired][(int)EBgnOrCount.BeginDifference]);
                }

            }
            base.SendComReadCmd(readCmd, bPrior, filterObj, para3, PostProcessor);

        }

        protected override void ProcessEachMsg(IMsg msg)
        {


            base.ProcessEachMsg(msg);
        }
    }
}
