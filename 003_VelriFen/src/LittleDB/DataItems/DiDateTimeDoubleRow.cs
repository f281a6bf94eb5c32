/*
 * Holds one timestamped row of doubles whose ID is rendered from its time, and converts it to and
 * from the flat string list; missing values are NaN in memory and empty strings in the list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace VelriFen.LittleDB.DataItems
{
    /// <summary>
    /// 记录记录的时间
    /// </summary>
    public class DiDateTimeDoubleRow : DataItemBase
    {
        /// <summary>
        /// 记录的时间
        /// </summary>
        public DateTime dt = new DateTime(2013, 3, 12);
        /// <summary>
        /// 对应时间点的一组数据
        /// </summary>
        public List<double> datas = new List<double>();

        public DiDateTimeDoubleRow()
            : base()
        {
            type = "di";
        }

        /// <summary>
        /// ID is always formatted from dt to milliseconds. Setting it parses the text into dt, and
        /// text that DateTime.TryParse rejects sets dt to DateTime.MinValue.
        /// </summary>
        public override string ID
        {
            get { return dt.ToString("yyyy-MM-dd H:mm:ss.fff"); }
            set
            {
                base.ID = value;
                DateTime.TryParse(value, out dt);
            }
        }

        public override void Lstr2Object(List<string> ls)
        {
            base.Lstr2Object(ls);
            foreach (var data in ls)
            {
                double v = 0;
                // Empty entries become NaN so the gap survives, while non-numeric text is dropped,
                // which moves later values up one place.
                if (data == null || data == "")
                    datas.Add(Double.NaN);
                else if (double.TryParse(data, out v))
                    datas.Add(v);
            }
        }

        public override List<string> Object2Lstr()
        {
            List<string> ret = base.Object2Lstr();
            for (int i = 0; i < datas.Count; i++)
            {
                // Values other than NaN are rounded to three decimals: 1.23456 is written as
                // 1.235.
                if (Double.IsNaN(datas[i]))
                    ret.Add("");
                else
                    ret.Add(datas[i].ToString("0.000"));
            }
            return ret;
        }
    }
}
