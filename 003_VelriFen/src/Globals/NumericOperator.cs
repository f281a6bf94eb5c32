/*
 * Converts between delimited number text and numeric arrays, and parses short hex strings into a
 * byte or a UInt16. The hex parsers pad the input with zeros and pass the digits to
 * StrHelper.Str2HexArr.
 */
using System;
using System.Linq;

namespace VelriFen.Globals
{
    public class NumericOperator
    {
        #region Convert..
        public static byte[] SplitStrToByteArr(string str, string spe)
        {
            byte[] bytes = null;
            // Every character of spe acts as a separator: "1,2;x" with ",;" gives [1,2,0].
            // Unparsable or out-of-range parts such as "300" become 0, and so do empty parts
            // between adjacent separators.
            string[] strArr = str.Split(spe.ToCharArray());
            if (strArr != null && strArr.Length != 0)
            {
                bytes = new byte[strArr.Length];
                for (int i = 0; i < strArr.Length; i++)
                {
                    if (!byte.TryParse(strArr[i], out bytes[i]))
                        bytes[i] = 0;
                }
            }
            return bytes;
        }

        public static UInt16[] SplitStrToUInt16Arr(string str, string spe)
        {
            UInt16[] bytes = null;
            string[] strArr = str.Split(spe.ToCharArray());
            if (strArr != null && strArr.Length != 0)
            {
                bytes = new UInt16[strArr.Length];
                for (int i = 0; i < strArr.Length; i++)
                {
                    if (!UInt16.TryParse(strArr[i], out bytes[i]))
                        bytes[i] = 0;
                }
            }
            return bytes;
        }

        public static string NumericArrToString(Array arr, string spe)
        {
            // An empty array yields ""; {1,2,3} with "-" yields "1-2-3".
            string ret = "";
            for (int i = 0; i < arr.Length; i++)
            {
                if (i == 0)
                    ret = arr.GetValue(i).ToString();
                else
                    ret += spe + arr.GetValue(i).ToString();
            }
            return ret;
        }
        #endregion

        /// <summary>
        /// 字符串转换成16位整形
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static UInt16 GetU16FromHexStr(string str)
        {
            // Left-pads with zeros and keeps the last four characters, so "1A" becomes "001A" and
            // "12345" becomes "2345". The two bytes from Str2HexArr are reversed before
            // BitConverter.ToUInt16 reads them in machine byte order.
            string newStr = "0000";
            newStr += str;
            newStr = newStr.Substring(newStr.Length - 4);
            byte[] bytesArr = StrHelper.Str2HexArr(newStr);
            Array.Reverse(bytesArr);
            UInt16 ret = BitConverter.ToUInt16(bytesArr,0);
            return ret;
        }

        public static byte GetByteFromHexStr(string str)
        {
            string newStr = "00";
            newStr += str;
            // Same padding to two characters: "A" becomes "0A" and "1FF" becomes "FF".
            newStr = newStr.Substring(newStr.Length - 2);
            byte[] bytesArr = StrHelper.Str2HexArr(newStr);
            return bytesArr[0];
        }

    }
}
