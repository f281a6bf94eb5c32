/*
 * Holds one memory entry as public fields with no behaviour: a memory name, address, bit address
 * and length, string tags, a default value, lists of candidate and default values, and display
 * strings.
 */
using System.Collections.Generic;


namespace VelriFen.Real_Mem_Ctrl
{
    /// <summary>
    /// 由配置文件获取的未编译的id,addr,count对
    /// </summary>
    public class PreMemContent
    {
        public string memName = "";
        public string addrTag = "1";
        /// <summary>
        /// addr, bitAddr and len all start at -1 until something assigns them.
        /// </summary>
        public int addr = -1;
        public int bitAddr = -1;
        public int len = -1;
        public string cntTag = "";
        public string idTag = "";
        public ulong defaultValue = 0;
        public List<ulong> possibleValues = new List<ulong>();
        public List<ulong> defaultValues = new List<ulong>();
        public List<List<ulong>> possibleValuess = new List<List<ulong>>();
        public List<string> dispStrs = new List<string>();
    }
}
