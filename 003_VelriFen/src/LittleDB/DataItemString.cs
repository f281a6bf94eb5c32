/*
 * Adds one string field to the base item's serialised list, appending it on output and reading it
 * back from index 2.
 */
using System.Collections.Generic;

namespace VelriFen.LittleDB
{
    public class DataItemString: DataItemBase
    {
        public string Str = "";
        public override void Lstr2Object(List<string> ls)
        {
            base.Lstr2Object(ls);
            Str = ls[2];
        }

        public override List<string> Object2Lstr()
        {
            List<string> tmp = base.Object2Lstr();
            tmp.Add(Str);
            return tmp;
        }
    }
}
