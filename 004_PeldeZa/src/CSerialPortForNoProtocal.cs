/*
 * Wraps one System.IO.Ports.SerialPort for raw byte traffic with no framing. Open applies optional
 * settings, raises RTS and DTR, drains stale input through EmptyPort and opens the port. From then
 * on, each DataReceived event reads every buffered byte and hands the bytes, with the port name,
 * to the dataRcved delegate. SendData writes bytes straight out. The private read helpers share
 * one convention: -1 when the port is closed, 0 when nothing is buffered, otherwise the count of
 * bytes read.
 */
using System;
using System.IO.Ports;
 
using VelriFen.Globals;

public class CSerialPortForNoProtocal
    {
        /// <summary>
        /// Starts as com1 at 115200 baud, 8N1; these settings stay until SetPortPara runs, directly
        /// or through Open with a non-null argument.
        /// </summary>
        System.IO.Ports.SerialPort serialPort = new System.IO.Ports.SerialPort("com1", 115200, Parity.None, 8, System.IO.Ports.StopBits.One);

        /// <summary>
        /// Called on the serial port's event thread with the port name and a new array of the
        /// received bytes; when null, the bytes are still read and dropped.
        /// </summary>
        public afterComRcved dataRcved = null;
        public void Close()
        {
            serialPort.Close();
        }
        /// <summary>
        /// The port name is lowercased. Changing PortName on an open SerialPort throws, so Open
        /// closes the port before calling this.
        /// </summary>
        public void SetPortPara(CComParas para)
        {
            serialPort.Parity = para.parity;
            serialPort.PortName = para.comPort.ToLower();
            serialPort.BaudRate = para.baudRate;
            serialPort.StopBits = para.stopBit;
            serialPort.DataBits = para.dataBit;
        }
        /// <summary>
        /// Reads without waiting, at most ReadLength bytes: with ReadLength 10 and 4 bytes buffered
        /// it reads 4 and returns 4. Recvbuffer must hold at least ReadLength bytes.
        /// </summary>
        private int RecvData(byte[] Recvbuffer, int ReadLength)
        {
            if (serialPort.IsOpen)
            {
  
                int hasReadCount = serialPort.BytesToRead;
                if (hasReadCount > 0)
                {
                    if (ReadLength <= hasReadCount)
                    {
                        serialPort.Read(Recvbuffer, 0, ReadLength);
                        return ReadLength;
                    }
                    else
                    {
                        serialPort.Read(Recvbuffer, 0, hasReadCount);
                        return hasReadCount;

                    }
                }
                else
                    return 0;
            }
            return -1;
        }
  
        private int RecvData(byte[] Recvbuffer, int ReadLength, int waitMiniSecond)
        {
            if (serialPort.IsOpen)
            {
                int waittedMiniSecond = 0;
                // Polls in 10 ms steps until ReadLength bytes are buffered or the wait runs out;
                // with waitMiniSecond 25 it sleeps three times, up to 30 ms, then reads whatever
                // is there.
                while (waittedMiniSecond < waitMiniSecond)
                {
                    if (HowMuchDataInPortBuffer() >= ReadLength)
                        break;
                    else
                    {
                        System.Threading.Thread.Sleep(10);
                        waittedMiniSecond += 10;
                    }
                }
                int hasReadCount = serialPort.BytesToRead;
                if (hasReadCount > 0)
                {
                    if (ReadLength <= hasReadCount)
                    {
                        serialPort.Read(Recvbuffer, 0, ReadLength);
                        return ReadLength;
                    }
                    else
                    {
                        serialPort.Read(Recvbuffer, 0, hasReadCount);
                        return hasReadCount;

                    }
                }
                else
                    return 0;
            }
            return -1;
        }
        private int RecvDataAfterWait(byte[] Recvbuffer, int waitMiniSecond)
        {
            if (serialPort.IsOpen)
            {
                System.Threading.Thread.Sleep(waitMiniSecond);
                return ReadCurrentDataInPort(ref Recvbuffer);
            }
            return -1;
        }
        /// <summary>
        /// Replaces the caller's array with one sized exactly to the buffered count, so its length
        /// equals the return value; nothing buffered gives an empty array, and a closed port leaves
        /// the array as it was.
        /// </summary>
        private int ReadCurrentDataInPort(ref byte[] Recvbuffer)
        {
            if (serialPort.IsOpen)
            {
                int hasReadCount = serialPort.BytesToRead;
                Recvbuffer = new byte[hasReadCount];
                if (hasReadCount > 0)
                {
                    serialPort.Read(Recvbuffer, 0, hasReadCount);
                }
                return hasReadCount;
            }
            return -1;
        }
        private int HowMuchDataInPortBuffer()
        {
            if (serialPort.IsOpen)
            {
                return serialPort.BytesToRead;
            }
            return -1;
        }
        /// <summary>
        /// On a closed port it opens, drains and closes again, so it can throw if the port cannot
        /// be opened; Open catches that and returns false.
        /// </summary>
        private void EmptyPort()
        {
            if (!serialPort.IsOpen)
            {
                serialPort.Open();
                if (serialPort.BytesToRead != 0)
                {
                    byte[] bEmpty = new byte[serialPort.BytesToRead];
                    serialPort.Read(bEmpty, 0, serialPort.BytesToRead);
                }
                serialPort.Close();
            }
            else
            {
                if (serialPort.BytesToRead != 0)
                {
                    byte[] bEmpty = new byte[serialPort.BytesToRead];
                    serialPort.Read(bEmpty, 0, serialPort.BytesToRead);
                }
            }




        }

        public void SendData(byte[] sendBuffer, int offset, int count)
        {
            // Rejected arguments and a closed port both return silently, so callers get no sign
            // that nothing was sent.
            if (sendBuffer == null || sendBuffer.Length < count || offset >= count || offset < 0 || count < 0)
                return;
            if (serialPort.IsOpen)
            {
                serialPort.Write(sendBuffer, offset, count);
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
                // Closing first lets new settings be applied; a null openPara keeps the current
                // ones.
                if(serialPort.IsOpen)serialPort.Close();
                if (openPara != null)
                {
                    SetPortPara(openPara);
                }
                serialPort.RtsEnable = true;
                serialPort.DtrEnable = true;
                serialPort.ReadBufferSize = 4096;
                serialPort.WriteBufferSize = 1024;

                // A threshold of 1 raises DataReceived as soon as any byte is buffered.
                serialPort.ReceivedBytesThreshold = 1;
                serialPort.DataReceived += new SerialDataReceivedEventHandler(serialPort_DataReceived);
                EmptyPort();
                serialPort.Open();
                return true;
            }
            catch (System.Exception)
            {
                
                return false;
            }
        }

        private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if(serialPort.BytesToRead > 0)
            {
                byte[] recved = null;
                if(ReadCurrentDataInPort(ref recved)>0)
                {
                    if(dataRcved!=null)
                    {
                        dataRcved(serialPort.PortName, recved);
                    }
                }
            }

        }
        public override string ToString()
        {
            string strRst="";
            strRst=serialPort.PortName;
            strRst += ","+serialPort.BaudRate.ToString();
            strRst += ","+serialPort.DataBits.ToString();
            // Stop bits and parity are written as enum numbers, so the defaults give
            // com1,115200,8,1,0.
            strRst += ","+((int)serialPort.StopBits).ToString();
            strRst += ","+((int)serialPort.Parity).ToString();


            return strRst;
        }
    }
