/*
 * Holds one serial-port setting and fixed lists of choices, and converts the setting to and from
 * comma-separated text such as "COM3,9600,8,1,0". ToString writes the enums as their integer
 * values, which match the codes the string constructor parses, so the text round-trips.
 */
using System;
using System.IO.Ports;

namespace VelriFen.Globals
{
	public class CComParas
	{
		public CComParas()
		{
			for ( int i = 0;i < comPorts.Length;i ++)
			{
				// Fills names COM1 through COM253; the last slot, index 253, is then overwritten
				// with "COM9Tmp".
				comPorts[i] = "COM" + (i + 1).ToString();
				if ( i == comPorts.Length -1 )
					comPorts[i] = "COM9Tmp";
			}
			comPort  = comPorts[0];
			baudRate = 9600;
			dataBit  = 8;
			stopBit  = StopBits.One;
			parity   = Parity.None;
		}

		/// <summary>
		/// Chains to the default constructor first, so null, empty text, or any blank or
		/// unrecognised field keeps its default.
		/// </summary>
		public CComParas(string strPortPara):this()
		{
			if ( (strPortPara == null) ||(strPortPara == "") || strPortPara.Length <= 0) return;
			// Expects at least five fields in the order port, baud, data bits, stop bits, parity;
			// fewer fields make the index lookups throw.
			string[] strPort = strPortPara.Split(",".ToCharArray());
			comPort = strPort[0];
			if ( strPort[1] != null && strPort[1] != "") baudRate = Int32.Parse ( strPort[1]) ;
			if ( strPort[2] != null && strPort[2] != "") dataBit  = Int32 .Parse ( strPort[2]) ;
			if ( strPort[3] != null && strPort[3] != "")
				if ( strPort[3] == "1") stopBit = StopBits .One ;
				else if ( strPort[3] == "2") stopBit = StopBits .Two ;
			// Only stop-bit codes 1 and 2 and parity codes 0, 1 and 2 change a value.
			if (strPort[4] != null && strPort[4] != "") 
				if ( strPort[4] == "0") parity = Parity.None;
				else if ( strPort[4] == "1") parity = Parity.Odd;
				else if ( strPort [4] == "2") parity = Parity.Even ; 
		}

		public string[]		comPorts = new string[254];
		public int[]		baudRates = { 300, 600, 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200};
		public int[]		dataBits  = {5, 6, 7, 8};
		public StopBits[]   stopBits = { StopBits.One ,StopBits.Two};
		public Parity[]	    parities = { Parity.None, Parity.Odd, Parity.Even };

		public string		comPort;
		public int			baudRate;
		public int			dataBit;
		public StopBits		stopBit;
		public Parity		parity;

		public override string ToString()
		{
			string strPro = "";
			strPro = comPort ;
			strPro +=  "," + baudRate .ToString ();
			strPro +=  "," + dataBit  .ToString ();
			strPro +=  "," + ((int) stopBit) .ToString ();
			strPro +=  "," + ((int) parity) .ToString ();
			return strPro;
		}

		/// <summary>
		/// Copies only the five current settings; the choice lists come fresh from the new
		/// instance.
		/// </summary>
		public CComParas MakeACopy()
		{
			CComParas para = new CComParas();
			para.baudRate = this.baudRate;
			para.comPort  = this.comPort;
			para.dataBit  = this.dataBit;
			para.stopBit  = this.stopBit;
			para.parity   = this.parity;
			return para;
		}

	}
}
