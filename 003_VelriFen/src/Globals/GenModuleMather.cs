using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using VelriFen.Globals;

namespace VelriFen.IDOrSerNO
{
    /// <summary>
    /// 模块序列号：9位十进制数，前4位为模块版本（类型），后5位为流水号。
    /// 例如版本 7、流水号 2003 得 000702003。
    /// 已用过的序列号记在一个文本文件中，每行一个。
    /// </summary>
    public class GenModuleMather
    {
        public const uint SNoBase = 100000;

        public static uint GenModuleSNo(uint moduleVersion, uint sNo)
        {
            return moduleVersion * SNoBase + sNo;
        }

        /// <summary>At most 9 digits, with a non-zero version part and a non-zero serial part.</summary>
        public static bool ValidModuleSNo(uint moduleSNo)
        {
            return moduleSNo <= 999999999 && moduleSNo / SNoBase != 0 && moduleSNo % SNoBase != 0;
        }

        /// <summary>The same rule for text of at most 9 digits, e.g. "702003".</summary>
        public static bool ValidModuleSNo(string moduleSNo)
        {
            if (moduleSNo == null || moduleSNo.Length > 9 || !CDataValidator.isNumberic(moduleSNo))
                return false;
            return ValidModuleSNo(uint.Parse(moduleSNo));
        }

        public static bool TryParseModuleSNo(uint moduleSNo, ref uint moduleVersion, ref uint sNo)
        {
            if (!ValidModuleSNo(moduleSNo))
                return false;
            moduleVersion = moduleSNo / SNoBase;
            sNo = moduleSNo % SNoBase;
            return true;
        }

        /// <summary>
        /// The first serial part in [min, max] that no listed ID uses, starting the search at min.
        /// </summary>
        public static bool GenSNoFromUnused(List<uint> ids, uint min, uint max, ref uint sNoCur)
        {
            HashSet<uint> used = new HashSet<uint>(ids.Select(ii => ii % SNoBase));
            for (uint s = min; s <= max; s++)
            {
                if (!used.Contains(s))
                {
                    sNoCur = s;
                    return true;
                }
            }
            return false;
        }

        /// <summary>The non-empty lines of the IDs file, trimmed.</summary>
        public static List<string> EnumIDs(string filePath, bool bEncrypt = false)
        {
            if (!File.Exists(filePath))
                return null;
            byte[] bs = File.ReadAllBytes(filePath);
            if (bEncrypt && bs.Length > 0)
                bs = GeneralEncryptor.Discrypt(bs);
            return new StreamReader(new MemoryStream(bs), Encoding.UTF8).ReadToEnd().StrSplitToList("\n").Select(ii => ii.Trim()).Where(ii => ii != "").ToList();
        }

        public static bool ContainsID(string id, string filePath, bool bEncrypt)
        {
            List<string> ids = EnumIDs(filePath, bEncrypt);
            return ids != null && ids.Contains(id);
        }

        /// <summary>Adds the ID as a new line, creating the file if needed.</summary>
        public static void WriteID(string id, string filePath, bool bEncrypt)
        {
            List<string> ids = EnumIDs(filePath, bEncrypt) ?? new List<string>();
            ids.Add(id);
            byte[] bs = Encoding.UTF8.GetBytes(string.Join("\r\n", ids.ToArray()) + "\r\n");
            if (bEncrypt)
                bs = GeneralEncryptor.Encrypt(bs);
            File.WriteAllBytes(filePath, bs);
        }
    }
}
