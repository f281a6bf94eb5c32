/*
 * Holds a data item whose payload is a list of strings and converts it to and from the flat string
 * list: on save the strings follow the base entries, and on load they are read back from index 2
 * on.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace VelriFen.LittleDB.DataItems
{
    public class DataItemLsStr : DataItemBase
    {
        public List<string> strs = new List<string>();

        public DataItemLsStr()
            : base()
        {
            type = "LsStr";
            ID = "";
        }

        public DataItemLsStr(IEnumerable<string> ls)
            : this()
        {
            strs = ls.ToList();
        }

        public override void Lstr2Object(List<string> ls)
        {
            base.Lstr2Object(ls);
            // strs is not cleared first, so loading into an item that already holds strings
            // appends to them.
            for (int i = 2; i < ls.Count; i++)
            {
                strs.Add(ls[i]);
            }
        }

        public override List<string> Object2Lstr()
        {
            List<string> ret = base.Object2Lstr();
            foreach (var str in strs)
            {
                ret.Add(str);
            }
            return ret;
        }
    }
}
