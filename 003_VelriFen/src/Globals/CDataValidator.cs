using System;

namespace VelriFen.Globals
{
    /// <summary>
    /// 输入数据格式校验
    /// </summary>
    public class CDataValidator
    {
        /// <summary>Only the digits 0-9, at least one.</summary>
        public static bool isNumberic(string str)
        {
            if (str == null || str == "")
                return false;
            foreach (char c in str)
            {
                if (c < '0' || c > '9')
                    return false;
            }
            return true;
        }

        /// <summary>A dotted IPv4 address such as 192.168.1.10.</summary>
        public static bool IsIP(string str)
        {
            if (str == null)
                return false;
            string[] parts = str.Split('.');
            if (parts.Length != 4)
                return false;
            byte b;
            foreach (string p in parts)
            {
                if (!isNumberic(p) || p.Length > 3 || !byte.TryParse(p, out b))
                    return false;
            }
            return true;
        }

        /// <summary>A host name such as localhost or dc.example.com; an IP address is not one.</summary>
        public static bool IsDNSName(string str)
        {
            if (str == null || str == "")
                return false;
            return Uri.CheckHostName(str) == UriHostNameType.Dns;
        }
    }
}
