using System.Collections.Generic;

namespace VelriFen.LittleDB.DataItems
{
    /// <summary>
    /// The column names of a recording, kept under the fixed ID "列头" as record type "hdr".
    /// </summary>
    public class DataItemHeader : DataItemBase
    {
        public List<string> headers = new List<string>();

        public DataItemHeader()
            : base()
        {
            type = "hdr";
            ID = "列头";
        }

        public override void Lstr2Object(List<string> ls)
        {
            base.Lstr2Object(ls);
            headers.Clear();
            for (int i = 2; i < ls.Count; i++)
            {
                headers.Add(ls[i]);
            }
        }

        public override List<string> Object2Lstr()
        {
            List<string> ret = base.Object2Lstr();
            ret.AddRange(headers);
            return ret;
        }
    }
}
