/*
 * Wraps one System.IO.Ports.SerialPort. Open applies the CComParas settings, drains leftover input
 * and opens the port; after that, each DataReceived event reads all buffered bytes and hands them,
 * with the port name, to the dataRcved callback. SendData writes raw bytes only while the port is
 * open. The private readers return the number of bytes read, 0 when nothing is waiting, or -1 when
 * the port is closed.
 */
using System;
using System.IO.Ports;
using System.Threading;

using VelriFen.Globals;

namespace VelriFen.DataCHMapping
{
    /// <summary>
    /// 包含对串口操作的相关方法
    /// PS:非面向对象的设计，此类仅用于囊括一些串口操作方法，不带通用性。
    /// </summary>
    public class CSerialPortForNoProtocal
    {
        /// <summary>
        /// Until Open is called with parameters, the port is com1 at 115200 baud, 8 data bits, no
        /// parity and one stop bit.
        /// </summary>
        private SerialPort serialPort = new SerialPort("com1", 115200, Parity.None, 8, StopBits.One);
        /// <summary>
        /// Invoked from serialPort_DataReceived, which SerialPort raises on a worker thread, so the
        /// callback runs off the caller's thread.
        /// </summary>
        public afterComRcved dataRcved = null;
        ///<summary>
        ///关闭端口
        ///</summary>
        public void Close()
        {
                //关闭端口
            serialPort.Close();
        }
        ///<summary>
        ///设置串口参数
        ///</summary>
        ///<param name="para">串口参数</param>
        public void SetPortPara(CComParas para)
        {
            serialPort.Parity = para.parity;
            // The name is stored in lower case, and serialPort_DataReceived reports this
            // lower-case name to dataRcved.
            serialPort.PortName = para.comPort.ToLower();
            serialPort.BaudRate = para.baudRate;
            serialPort.StopBits = para.stopBit;
            serialPort.DataBits = para.dataBit;
        }
        ///<summary>
        ///从端口中读取指定个数的字节（先前已知道队列中数字的个数）
        ///</summary>
        ///<param name="Recvbuffer">缓存数组</param>
        ///<param name="ReadLength">读取长度</param>
        ///<returns>无:-1,正常:>=0:返回读取的长度</returns>
        private int RecvData(byte[] Recvbuffer, int ReadLength)
        {
            //情况1：正常读取，ReadLength=BytesToRead
            //情况2：实际可读小于要求的长度，ReadLength>BytesToRead，按实际可读的读
            //情况3：实际可读大于要求的长度，ReadLength<BytesToRead，按要求读
            if (serialPort.IsOpen)
            {
                // Reads min(ReadLength, BytesToRead): with 5 bytes waiting and ReadLength 8 it
                // reads and returns 5; with 20 waiting it reads 8 and leaves 12 in the buffer.
                int returnLength = serialPort.BytesToRead;
                if (returnLength > 0)
                {
                    if (ReadLength <= returnLength)
                    {
                        serialPort.Read(Recvbuffer, 0, ReadLength);
                        return ReadLength;
                    }
                    else
                    {
                        serialPort.Read(Recvbuffer, 0, returnLength);
                        return returnLength;
                    }
                }
                else
                    return 0;
            }
            else
            {
                return -1;
            }
        }

        ///<summary>
        ///从端口中读取指定个数的字节（先前已知道队列中数字的个数，可设定等待超时时间） 1ms 2ms 4ms
        ///</summary>
        ///<param name="Recvbuffer">缓存数组</param>
        ///<param name="ReadLength">读取长度</param>
        ///<param name="waitMiniSecond">等待超时时间</param>
        ///<returns>无:-1,正常:>=0:返回读取的长度</returns>
        private int RecvData(byte[] Recvbuffer, int ReadLength, int waitMiniSecond)
        {
            //情况1：正常读取，ReadLength=BytesToRead
            //情况2：实际可读小于要求的长度，ReadLength>BytesToRead，按实际可读的读
            //情况3：实际可读大于要求的长度，ReadLength<BytesToRead，按要求读
            if (serialPort.IsOpen)
            {
                // Polls every 10 ms until ReadLength bytes are waiting or the time runs out, so
                // the wait rounds up to tens: waitMiniSecond 25 sleeps three times, 30 ms in all,
                // unless the data arrives sooner.
                int fullTime = 0;
                while (fullTime < waitMiniSecond)
                {
                    if (HowMuchDataInPortBuffer() >= ReadLength)
                        break;
                    Thread.Sleep(10);
                    fullTime += 10;
                }
                int returnLength = serialPort.BytesToRead;
                if (returnLength > 0)
                {
                    if (ReadLength <= returnLength)
                    {
                        serialPort.Read(Recvbuffer, 0, ReadLength);
                        return ReadLength;
                    }
                    else
                    {
                        serialPort.Read(Recvbuffer, 0, returnLength);
                        return returnLength;
                    }
                }
                else
                    return 0;
            }
            else
            {
                return -1;
            }
        }

        ///<summary>
        ///等待一定时间后读取缓冲区的数据 1ms 2ms 4ms
        ///</summary>
        ///<param name="Recvbuffer">缓存数组</param>
        ///<param name="waitMiniSecond">等待超时时间</param>
        ///<returns>无:-1,正常:>=0:返回读取的长度</returns>
        private int RecvDataAfterWait(byte[] Recvbuffer, int waitMiniSecond)
        {
            if (serialPort.IsOpen)
            {
                // The full wait always elapses before reading, however early the data arrives.
                Thread.Sleep(waitMiniSecond);
                return ReadCurrentDataInPort(ref Recvbuffer);
            }
            else
            {
                return -1;
            }

        }

        ///<summary>
        ///读当前串口缓冲区的数据
        ///</summary>
        ///<param name="Recvbuffer">缓存数组</param>
        ///<returns>无:-1,正常:>=0:返回读取的长度</returns>
        private int ReadCurrentDataInPort(ref byte[] Recvbuffer)
        {
            if (serialPort.IsOpen)
            {
                int byteToRead = serialPort.BytesToRead;
                // The caller's reference is replaced by a new array sized exactly to the bytes
                // waiting, which is empty when none are.
                Recvbuffer = new byte[byteToRead];
                if (byteToRead > 0)
                {
                    serialPort.Read(Recvbuffer, 0, byteToRead);
                }
                return byteToRead;
            }
            else
            {
                return -1;
            }
        }

        ///<summary>
        ///查询当前串口接受缓冲区的数据长度
        ///</summary>
        ///<returns>无:-1,正常:>=0:返回读取的长度</returns>
        private int HowMuchDataInPortBuffer()
        {
            if (serialPort.IsOpen)
            {
                return serialPort.BytesToRead;
            }
            else
            {
                return -1;
            }
        }
        ///<summary>
        ///清空串口缓冲区的原先数据
        ///</summary>
        private void EmptyPort()
        {
            //判断串口是否打开，如已打开则直接清空；如未打开则打开后清空缓冲区
            if (!serialPort.IsOpen)
            {
                // A closed port is opened only long enough to drain it and is closed again, so the
                // caller's later Open starts with an empty receive buffer.
                serialPort.Open();
                if (serialPort.BytesToRead != 0)
                {
                    byte[] bufferLog = new byte[serialPort.BytesToRead];
                    serialPort.Read(bufferLog, 0, serialPort.BytesToRead);
                }
                serialPort.Close();
            }
            else
            {
                if (serialPort.BytesToRead != 0)
                {
                    byte[] bufferLog = new byte[serialPort.BytesToRead];
                    serialPort.Read(bufferLog, 0, serialPort.BytesToRead);
                }
            }
        }

        ///<summary>
        ///发送一个数组的数据
        ///</summary>
        public void SendData(byte[] sendBuffer, int offset, int count)
        {
            // Writes only when offset is at least 0 and below count and count fits the array;
            // buffer length 10, offset 2, count 5 writes 5 bytes starting at index 2, while count
            // 0 never writes, since it would need offset below 0.
            if ((sendBuffer != null) && (sendBuffer.Length >= count) && (offset < count) && (offset >= 0))
            {
                if (count >= 0)
                {
                    if (serialPort.IsOpen)
                    {
                        serialPort.Write(sendBuffer, offset, count);
                    }
                }
            }
        }

        public bool IsOpen
        {
            get
            {
                return serialPort.IsOpen;
            }
        }

        public bool Open(CComParas openPara)
        {
            try
            {
                // An open port is closed first so the new settings apply to a fresh open.
                if (serialPort.IsOpen)
                    serialPort.Close();
                if (openPara != null)
                {
                    SetPortPara(openPara);
                }
                serialPort.RtsEnable = true;
                serialPort.DtrEnable = true;
                serialPort.ReadBufferSize = 4096;
                serialPort.WriteBufferSize = 1024;
                serialPort.ReceivedBytesThreshold = 1; //一旦串口受到信息，激活dataReceived事件

                // The handler is attached before EmptyPort and Open; any exception during setup or
                // opening returns false instead of throwing.
                serialPort.DataReceived += new SerialDataReceivedEventHandler(serialPort_DataReceived); //添加读取事件
                EmptyPort();
                serialPort.Open();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (serialPort.BytesToRead > 0)
            {
                // readBuf is replaced by ReadCurrentDataInPort, and the callback fires only when
                // at least one byte was read.
                byte[] readBuf = null;
                if (ReadCurrentDataInPort(ref readBuf) > 0)
                {
                    if (dataRcved != null)
                    {
                        dataRcved(serialPort.PortName, readBuf);
                    }
                }
            }
        }

        public override string ToString()
        {
            // Example: the default port gives "com1,115200,8,1,0", with stop bits and parity
            // written as their enum numbers.
            string str="";
            str=serialPort.PortName;            
            str+=","+serialPort.BaudRate.ToString();
            str+=","+serialPort.DataBits.ToString();
            str+=","+((int)serialPort.StopBits).ToString();
            str+=","+((int)serialPort.Parity).ToString();            
            return str;
        }

    }
}
