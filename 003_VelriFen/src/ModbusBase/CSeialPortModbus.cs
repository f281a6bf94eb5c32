/*
 * Wraps one System.IO.Ports.SerialPort as a request/response data channel. Open sets up and opens
 * the port, and it keeps the port open when the settings already match. SendData or SendDataBytes
 * writes a request. RecvData then polls the port every 50 ms, adds the bytes to recvBuff and asks
 * the resolver delegate whether a full reply has arrived, until the resolver settles or
 * responseTime runs out. bOpCanceled lets another caller stop that wait, and ClearBrokenData
 * drains leftovers between exchanges. The private RecvData overloads and buffer helpers read the
 * port directly, without the resolver.
 */
using System;
using System.Threading;

namespace VelriFen.ModbusBase
{
    /// <summary>
    /// 串口通讯类
    /// </summary>
    public class CSeialPortModbus : VelriFen.QForA.IDataChannel
    {
        /// <summary>
        /// 关闭串口
        /// </summary>
        public void Close()
        {
            // AfterClosed is not raised here.
            serialPort.Close();
        }
        /// <summary>
        /// 设置端口的参数
        /// </summary>
        /// <param name="para">参数</param>
        public void SetPortPara(Globals.CComParas para)
        {
            // The port name is stored lower-cased so that Open's comparison against
            // openPara.comPort.ToLower() matches settings applied through this method.
            serialPort.Parity = para.parity;
            serialPort.PortName = para.comPort.ToLower();
            serialPort.BaudRate = para.baudRate;
            serialPort.StopBits = para.stopBit;
            serialPort.DataBits = para.dataBit;
        }

        #region Prepare to obsolete

        /// <summary>
        /// Returns -1 when the port is closed and 0 when nothing is waiting. Otherwise it reads
        /// min(ReadLength, BytesToRead) bytes into the start of Recvbuffer without waiting; e.g.
        /// ReadLength 8 with 5 bytes waiting reads and returns 5.
        /// </summary>
        private int RecvData(byte[] Recvbuffer, int ReadLength)
        {
            if (serialPort.IsOpen) //如果串口打开
            {
                int Length = serialPort.BytesToRead;    //检查当前数据

                if (Length > 0)   //如果有数据
                {
                    if (ReadLength <= Length)       //长度已经足够
                    {
                        serialPort.Read(Recvbuffer, 0, ReadLength);    //读数据

                        return ReadLength;
                    }
                    else     //否则还是自由操作缓冲区
                    {
                        serialPort.Read(Recvbuffer, 0,Length);        //读数据

                        return Length;
                    }

                }
                else return 0;    //0 indicate there are nothing received 
            }
            else
            {
                return -1;          //-1 indicate the serial port is not opened yet
            }
        }

        private int RecvData(byte[] Recvbuffer, int ReadLength, int waitMiniSecond)
        {
            if (serialPort.IsOpen) //如果串口打开
            {
                //Wait until specific length is received
                int curTicks = 0;
                // Polls every 10 ms until ReadLength bytes are waiting or waitMiniSecond has
                // passed. ReadLength 8 with waitMiniSecond 100 makes at most 10 polls, then reads
                // whatever has arrived, even if it is short.
                while (curTicks < waitMiniSecond)
                {

                    if (HowMuchDataInPortBuffer() >= ReadLength)
                        break;
                    Thread.Sleep(10);
                    curTicks += 10;
                }


                int Length = serialPort.BytesToRead;    //检查当前数据



                if (Length > 0)   //如果有数据
                {
                    if (ReadLength <= Length)       //长度已经足够
                    {
                        serialPort.Read(Recvbuffer, 0, ReadLength);    //读数据

                        return ReadLength;
                    }
                    else     //否则还是自由操作缓冲区
                    {
                        serialPort.Read(Recvbuffer, 0, Length);        //读数据

                        return Length;
                    }

                }
                else return 0;    //0 indicate there are nothing received 
            }
            else
            {
                return -1;          //-1 indicate the serial port is not opened yet
            }
        }

        /// <summary>
        /// Sleeps the full waitMiniSecond even if data arrives earlier, then reads everything
        /// waiting; returns the byte count, or -1 when the port is closed.
        /// </summary>
        private int RecvDataAfterWait(byte[] Recvbuffer, int waitMiniSecond)
        {
            if (serialPort.IsOpen) //如果串口打开
            {
                System.Threading.Thread.Sleep(waitMiniSecond);

                //Receive data
                return ReadCurrentDataInPort(ref Recvbuffer);
            }
            else
            {
                return -1;          //-1 indicate the serial port is not opened yet
            }
        }
        #endregion
        
        #region Prepare to obsolete
        private int ReadCurrentDataInPort(ref byte[] Recvbuffer)
        {
            //this function is only available after the entire data package sending over !!!! 
            //It is readily available with low delay

            if (serialPort.IsOpen) //如果串口打开
            {
                int length = serialPort.BytesToRead;    //检查当前数据
                // The array is sized to exactly the waiting byte count, so with nothing waiting
                // the result is an empty array and 0.
                Recvbuffer = new byte[length];
                if (length > 0)   //如果有数据
                {
                    serialPort.Read(Recvbuffer, 0, length);    //读数据
                }
                return length;
            }
            else
            {
                return -1;          //-1 indicate the serial port is not opened yet
            }
        }
        /// <summary>
        /// Returns -1 rather than 0 for a closed port so callers can tell the two apart; the wait
        /// loop in RecvData only calls it once the port is known to be open.
        /// </summary>
        private int HowMuchDataInPortBuffer()
        {
            if (serialPort.IsOpen) //如果串口打开
            {
                return serialPort.BytesToRead;
            }
            else
            {
                return -1;          //-1 indicate the serial port is not opened yet
            }
        }

        /// <summary>
        /// Discards whatever the driver has buffered. A closed port is opened just for the drain
        /// and closed again, so its open state is the same afterwards.
        /// </summary>
        private void EmptyPort()
        {
            //this function explicitly eliminate any data on the port!!!!.

            if (!serialPort.IsOpen)     //如果串口没有开启
            {
                serialPort.Open();      //打开串口

                if (serialPort.BytesToRead != 0)        //端口缓冲区有数据
                {
                    byte[] buffer = new byte[serialPort.BytesToRead];        //拷贝数据
                    serialPort.Read(buffer, 0, serialPort.BytesToRead);       //读取数据
                }
                serialPort.Close();
            }
            else
            {
                if (serialPort.BytesToRead != 0)        //端口缓冲区有数据
                {
                    byte[] buffer = new byte[serialPort.BytesToRead];        //拷贝数据
                    serialPort.Read(buffer, 0, serialPort.BytesToRead);       //读取数据

                }
            }
        }
        #endregion
        
        public bool SendDataBytes(byte[] sendBuffer)
        {
            // A closed port skips the write but still returns true; false comes only from a null
            // buffer or from an exception thrown by Write.
            if (sendBuffer == null) return false;      //make sure the buffer is not null
            try
            {
                if (serialPort.IsOpen)                       //如果串口是开的
                {
                    serialPort.Write(sendBuffer,0,sendBuffer.Length);  //提交数据
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }
        public byte[] RecvDataBytes(int waitMiniSecond)
        {
            byte[] ret = null;
            
            // Sleep sits in the loop's increment step, so the first check is immediate and later
            // ones come every 10 ms; waitMiniSecond 30 checks at about 0, 10 and 20 ms, and a wait
            // of zero or less checks nothing. Each call takes at most one queued array, and null
            // means none arrived in time.
            for (int i=0;i<waitMiniSecond;i+=10,Thread.Sleep(10))
            {
                if (recvBuffer.Count > 0)
                {
                    ret = recvBuffer.Dequeue();
                    break;
                }
                
            }
            return ret;


        }
        #region IDataChannel 成员

        public bool IsOpened
        {
            get { return serialPort.IsOpen; }
        }
        #endregion
        /// <summary>
        /// Starts on com1 at 115200 baud, no parity, 8 data bits and one stop bit; SetPortPara or
        /// Open(openPara) replaces these.
        /// </summary>
        private System.IO.Ports.SerialPort serialPort = new System.IO.Ports.SerialPort("com1", 115200, System.IO.Ports.Parity.None, 8, System.IO.Ports.StopBits.One);

        #region IProtocalChannel 成员

        /// <summary>
        /// Queue read by RecvDataBytes and emptied by ClearRecvBuffer; it is separate from
        /// recvBuff, which RecvData uses.
        /// </summary>
        private WorkFlow.CThreadSafeQueue<byte[]> recvBuffer = new WorkFlow.CThreadSafeQueue<byte[]>();

        #endregion

        /// <summary>
        /// Settings used by the parameterless Open; when null, Open keeps the current port
        /// settings.
        /// </summary>
        public Globals.CComParas comPara=null;
        #region IDataChannel 成员

        public bool Open()
        {
            // AfterOpened is raised only from this overload, only on success, and with null event
            // arguments. It is also raised when the port was already open with matching settings,
            // because Open(comPara) returns true then.
            bool ret=Open(comPara);
            if (ret && AfterOpened!=null)
                AfterOpened(this,null);
            return ret;
        }

        public bool Open(Globals.CComParas openPara)
        {
            try
            {
                // An open port is kept when no new settings are given or when all five settings
                // match, so repeated Open calls don't reset the line.
                if (serialPort.IsOpen)
                {
                    if (openPara == null)
                        return true;

                    //判断是否是同一个端口
                    if (serialPort.PortName == openPara.comPort.ToLower()
                        && serialPort.Parity == openPara.parity
                        && serialPort.BaudRate == openPara.baudRate
                        && serialPort.DataBits == openPara.dataBit
                        && serialPort.StopBits == openPara.stopBit)
                        return true;

                }

                // Every other case closes the port first, because SerialPort refuses to change its
                // name or buffer sizes while it is open.
                if (serialPort.IsOpen)
                    Close();


                if (openPara != null)
                {
                    SetPortPara(openPara);
                }

                serialPort.RtsEnable = true;
                serialPort.DtrEnable = true;

                serialPort.ReadBufferSize = 4096;
                serialPort.WriteBufferSize = 1024;

                serialPort.Open();

                return true;
            }
            catch (Exception)
            {
                // Any failure, such as a missing or busy port, is reported only as false, and the
                // exception is dropped.
                return false;
            }
        }

        public event VelriFen.WorkFlow.afterProcess AfterClosed;


        public event VelriFen.WorkFlow.afterProcess AfterOpened;


        private void serialPort_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
        }

        public int SendInterval
        {
            get
            {
                // At 9600 baud this gives 1000 / 9600 * 10 * 20 = 20.8, truncated to 20; at 115200
                // baud it gives 1.
                int ret = (int)(1000.0 / serialPort.BaudRate * 10.0 * 20.0);
                return ret++;
            }
        }

        public void ClearRecvBuffer()
        {
            recvBuffer.Clear();
        }
        #endregion

        #region IProtocalChannel 成员


        /// <summary>
        /// The object must be a byte[], since any other type throws InvalidCastException here. Null
        /// or empty arrays are ignored, and SendDataBytes' result is not passed back.
        /// </summary>
        public void SendData(object data)
        {
            byte[] sendBuf = (byte[])data;
            if (sendBuf == null || sendBuf.Length == 0) return;
            SendDataBytes(sendBuf);
        }

        /// <summary>
        /// As RecvData uses it, the resolver gets the whole accumulated recvBuff, the caller's
        /// resolveRef and a ref slot for the result. It returns 1 for an incomplete reply, 2 for a
        /// complete reply placed in response, and any other value to abandon the read.
        /// </summary>
        protected VelriFen.QForA.DelResolveRecvBuff _resolver=null;
        public VelriFen.QForA.DelResolveRecvBuff resolver
        {
            get { return _resolver; }
            set { _resolver = value; }
        }
        /// <summary>
        /// Shared between RecvData and ClearBrokenData, and cleared at the start of each RecvData.
        /// </summary>
        protected NetWork.CusByteArray recvBuff = new NetWork.CusByteArray();

        public object RecvData(int responseTime, object resolveRef)
        {
            // Without a resolver no reply can be recognised, so the call returns null at once
            // without touching the port.
            if (resolver==null) return null;

            recvBuff.Clear();
            object response = null;
            int readLen = 0;
            long oriTc = Environment.TickCount;

            long tcTmp = oriTc;
            int sendInterval = SendInterval;
            long tmp1 = oriTc;

            while (true)
            {
                // Each pass sleeps 50 ms first, so the timeout is checked in 50 ms steps and even
                // a reply that is already complete takes at least one pass.
                Thread.Sleep(50);

                // The flag is not reset here, so while it stays set every RecvData call returns
                // null after its first sleep.
                if (bOpCanceled)
                    return null;

                readLen = serialPort.BytesToRead;
                if (readLen != 0)
                {
                    byte[] arr = new byte[readLen];
                    serialPort.Read(arr, 0, readLen);


                    recvBuff.Add(arr);
                }

                if (recvBuff.Length > 0)
                {
                    // The resolver sees every byte gathered so far, not just this pass's read, so
                    // a reply split across passes can be resolved once the rest arrives.
                    int nResolverRet=resolver(recvBuff, resolveRef, ref response);
                    if (nResolverRet == 1)
                    {
                        tcTmp = Environment.TickCount;
                        // Elapsed milliseconds since the call started: oriTc 1000 and tcTmp 1500
                        // give (500 + 0x7fffffff) % 0x7fffffff = 500, which is compared with
                        // responseTime.
                        if ((tcTmp - oriTc + 0x7fffffff) % 0x7fffffff < responseTime)
                        {
                            continue;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        if (nResolverRet == 2)
                        {
                            return response;
                        }
                        else
                            return null;
                    }

                }
                else
                {
                    // No bytes yet, so the call keeps waiting until responseTime has passed, then
                    // gives up with null.
                    tcTmp = Environment.TickCount;
                    if ((tcTmp - oriTc + 0x7fffffff) % 0x7fffffff < responseTime)
                    {
                        continue;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        public void ClearBrokenData()
        {
            // Nothing waiting is nothing to read: Mono's Read of 0 bytes waits for data.
            if (serialPort.IsOpen && serialPort.BytesToRead > 0)
            {
                int readLen = serialPort.BytesToRead;
                byte[] arr = new byte[readLen];
                serialPort.Read(arr, 0, readLen);
            }
            // Clearing recvBuff as well keeps old fragments out of the next RecvData's reply.
            recvBuff.Clear();
        }
        protected bool _bOpCanceled = false;
        /// <summary>
        /// Set by another thread to cancel a RecvData wait; it has to be cleared again before the
        /// next exchange can succeed.
        /// </summary>
        public bool bOpCanceled
        {
            get { return _bOpCanceled; }
            set { _bOpCanceled = value; }
        }


        protected bool _bIsBusy = false;
        public bool bIsBusy
        {
            get { return _bIsBusy; }
            set { _bIsBusy = value; }
        }

        protected bool bNewOpened = false;
        public bool BNewOpened
        {
            get { return bNewOpened; }
            set { bNewOpened = value; }
        }

        #endregion
    }
}
