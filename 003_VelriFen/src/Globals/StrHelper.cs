using System;
using System.Net;
using System.Text;

namespace VelriFen.Globals
{
    /// <summary>
    /// 字符串与字节/字数组的转换
    /// </summary>
    public class StrHelper
    {
        /// <summary>Two bytes per char, low byte first (UTF-16LE): "A" gives 41 00.</summary>
        public static byte[] Str2Arr(string str)
        {
            return Encoding.Unicode.GetBytes(str);
        }

        public static string Arr2Str(byte[] arr)
        {
            return Encoding.Unicode.GetString(arr);
        }

        /// <summary>Hex digits two at a time: "00AB" gives 00 AB.</summary>
        public static byte[] Str2HexArr(string str)
        {
            byte[] ret = new byte[str.Length / 2];
            for (int i = 0; i < ret.Length; i++)
                ret[i] = Convert.ToByte(str.Substring(i * 2, 2), 16);
            return ret;
        }

        /// <summary>One byte per char, up to the first zero byte.</summary>
        public static string AscArr2Str(byte[] arr)
        {
            int len = Array.IndexOf(arr, (byte)0);
            if (len < 0)
                len = arr.Length;
            return Encoding.ASCII.GetString(arr, 0, len);
        }

        /// <summary>One byte per char.</summary>
        public static byte[] Str2AscArr(string str)
        {
            return Encoding.ASCII.GetBytes(str);
        }

        /// <summary>
        /// The address bytes in order as a little-endian number, so BitConverter.GetBytes gives
        /// them back in order: "192.168.1.2" gives 0x0201A8C0.
        /// </summary>
        public static uint IPToNumber(string ip)
        {
            return BitConverter.ToUInt32(IPAddress.Parse(ip).GetAddressBytes(), 0);
        }

        /// <summary>One char per word, up to the first zero word.</summary>
        public static string UshortArr2Str(ushort[] arr)
        {
            StringBuilder sb = new StringBuilder();
            foreach (ushort u in arr)
            {
                if (u == 0)
                    break;
                sb.Append((char)u);
            }
            return sb.ToString();
        }
    }
}
