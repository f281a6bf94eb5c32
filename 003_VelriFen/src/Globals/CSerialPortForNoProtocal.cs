/*
 * Wraps one SerialPort for raw bytes with no framing. Open applies a CComParas setting, drains
 * stale input and starts the port. Then each DataReceived event reads all waiting bytes and passes
 * them with the port name to dataRcved. comOpened and comClosed receive a null byte array. The
 * receive helpers return -1 when the port is closed.
 */
using System;
using System.IO.Ports;
using System.Threading;

namespace VelriFen.Globals
{
	public delegate void afterComRcved(string strPortName, byte[] rcvedData);

	public class CSerialPortForNoProtocal
	{
		private SerialPort serialPort = new System.IO.Ports.SerialPort("com1", 115200, Parity.None, 8, StopBits.One);
		public afterComRcved dataRcved = null;
		public afterComRcved comOpened = null;
		public afterComRcved comClosed = null;

		////////////////////////////////////////////////////////////////
		#region  串口操作函数
		////////////////////////////////////////////////////////////////
		public void Close() // 关闭串口
		{
			if (serialPort.IsOpen)
			{
				serialPort.Close();

				if (comClosed !=null)
					this.comClosed(serialPort.PortName, null);
			}
		}

		public void SetPortPara(CComParas para) // 设置串口参数
		{
			serialPort.Parity = para.parity;
			// The name is lower-cased, so "COM3" becomes "com3". Changing PortName on an open port
			// throws, which is why Open closes first.
			serialPort.PortName = para.comPort.ToLower();
			serialPort.BaudRate = para.baudRate;
			serialPort.StopBits = para.stopBit;
			serialPort.DataBits = para.dataBit;
		}

		/// <summary>
		/// Returns 0 if nothing is waiting, otherwise the smaller of ReadLength and the waiting
		/// count: asking for 10 with 4 waiting reads 4 and returns 4.
		/// </summary>
		private int RecvData(byte[] Recvbuffer, int ReadLength) // 从串口缓冲区读出数据
		{
			if (serialPort.IsOpen)
			{
				int MaxReadLength = 0;
				MaxReadLength = serialPort.BytesToRead;
				if (MaxReadLength > 0)
				{
					if (ReadLength <= MaxReadLength)
					{
						serialPort.Read(Recvbuffer, 0, ReadLength);
						return ReadLength;
					}
					else
					{
						serialPort.Read(Recvbuffer, 0, MaxReadLength);
						return MaxReadLength;
					}
				}
				return 0;
			}
			else
			{
				return -1;
			}
		}

		private int RecvData(byte[] Recvbuffer, int ReadLength, int waitMiniSecond) // 从串口缓冲区读出数据
		{
			if (serialPort.IsOpen)
			{
				int tmpSecond = 0;
				// Polls every 10 ms until ReadLength bytes are waiting or the wait is used up; a
				// 100 ms wait allows at most 10 polls. After that, whatever is present is read.
				while (tmpSecond < waitMiniSecond)
				{
					if (this.HowMuchDataInPortBuffer() >= ReadLength)
					{
						break;
					}
					Thread.Sleep(10);
					tmpSecond += 10;
				}
				int MaxReadLength = 0;
				MaxReadLength = serialPort.BytesToRead;
				if (MaxReadLength > 0)
				{
					if (ReadLength <= MaxReadLength)
					{
						serialPort.Read(Recvbuffer, 0, ReadLength);
						return ReadLength;
					}
					else
					{
						serialPort.Read(Recvbuffer, 0, MaxReadLength);
						return MaxReadLength;
					}
				}
				return 0;
			}
			else
			{
				return -1;
			}
		}

		private int RecvDataAfterWait(byte[] Recvbuffer, int waitMiniSecond) // 从串口缓冲区读出数据
		{
			if (serialPort.IsOpen) // 检查串口是否是打开状态
			{
				Thread.Sleep(waitMiniSecond);
				return ReadCurrentDataInPort(ref Recvbuffer);
			}
			else
			{
				return -1;
			}
		}

		private int ReadCurrentDataInPort(ref byte[] Recvbuffer)
		{
			if (serialPort.IsOpen) // 检查串口是否是打开状态
			{
				int dataCount = serialPort.BytesToRead;
				// The new array is exactly as long as the waiting data, so the caller gets a
				// zero-length array when nothing is waiting.
				Recvbuffer = new byte[dataCount];
				if (dataCount > 0)
				{
					serialPort.Read(Recvbuffer, 0, dataCount);
				}
				return dataCount;
			}
			else
			{
				return -1;
			}
		}

		private int HowMuchDataInPortBuffer()
		{
			if (serialPort.IsOpen) // 检查串口是否是打开状态
			{
				return serialPort.BytesToRead;
			}
			else
			{
				return -1;
			}
		}

		private void EmptyPort() // 清空串口缓冲区
		{
			// A closed port is opened just long enough to discard pending input, then closed
			// again.
			if (!serialPort.IsOpen)
			{
				serialPort.Open();
				if (serialPort.BytesToRead != 0)
				{
					Byte[] pBytes = new Byte[serialPort.BytesToRead];
					serialPort.Read(pBytes, 0, serialPort.BytesToRead);
				}
				serialPort.Close();
			}
			else
			{
				if (serialPort.BytesToRead != 0)
				{
					Byte[] pBytes = new Byte[serialPort.BytesToRead];
					serialPort.Read(pBytes, 0, serialPort.BytesToRead);
				}
			}
		}

		public void SendData(byte[] sendBuffer,int offset, int count) // 从串口发送数据
		{
			// Writes only when the buffer exists, count fits in it and offset lies from zero up to
			// count; otherwise, or when closed, nothing happens.
			if (sendBuffer != null && sendBuffer.Length >= count && offset < count && offset >=0 && count >= 0)
			{
				if (serialPort.IsOpen) // 检查串口是否是打开状态
				{
					serialPort.Write(sendBuffer, offset, count);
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

		/// <summary>
		/// Copied into the port by Open, so a new value takes effect at the next Open.
		/// </summary>
		protected int readBufferSize = 4096;

		public int ReadBufferSize
		{
			get
			{
				return readBufferSize;
			}
			set
			{
				readBufferSize = value;
			}
		}

		public bool Open(CComParas openPara) // 打开串口
		{
			try
			{
				if (serialPort.IsOpen) // 如果串口是打开的状态，则关闭它
				{
					serialPort.Close();
					if (comClosed != null)
					{
						this.comClosed(serialPort.PortName, null);
					}
				}

				if (openPara != null)
				{
					this.SetPortPara(openPara);
				}

				serialPort.RtsEnable = true;
				serialPort.DtrEnable = true;
				serialPort.ReadBufferSize = this.ReadBufferSize;
                serialPort.WriteBufferSize = 1024;
				// A threshold of 1 raises DataReceived as soon as any byte arrives.
				serialPort.ReceivedBytesThreshold = 1;
				
				serialPort.DataReceived += new SerialDataReceivedEventHandler(serialPort_DataReceived);

				// Runs while the port is still closed, so it opens, drains and closes it before
				// the real Open.
				EmptyPort();
				serialPort.Open();
				if (comOpened != null) this.comOpened(serialPort.PortName, null);

				return true;
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// SerialPort raises this event on a secondary thread, so dataRcved runs there, and UI
		/// handlers must marshal to the UI thread.
		/// </summary>
		private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			if (serialPort.BytesToRead > 0)
			{
				byte[] rData = null;
				if (ReadCurrentDataInPort(ref rData) > 0)
				{
					if (dataRcved != null)
					{
						dataRcved(serialPort.PortName, rData);
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Same comma format as CComParas.ToString, read from the live port.
		/// </summary>
		public override string ToString()
		{
			string strPro = "";
			strPro = serialPort .PortName ;
			strPro +=  "," + serialPort.BaudRate .ToString ();
			strPro +=  "," + serialPort.DataBits .ToString ();
			strPro +=  "," + ((int) serialPort.StopBits) .ToString ();
			strPro +=  "," + ((int) serialPort.Parity) .ToString ();
			return strPro;
		}

		///////////////////////////////////////////////////////
	}
}
