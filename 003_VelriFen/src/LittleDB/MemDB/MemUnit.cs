/*
 * Describes one memory cell or register group by page, offset, bit position and length, together
 * with its limits, scaling factor, sign code and current value text, and turns it into a
 * MemAddress for reading and writing. Lstr2Object and Object2Lstr keep the same field order after
 * the base entries. Equals compares location, ID and value.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using VelriFen.ControllerFrame;
using VelriFen.Globals;

namespace VelriFen.LittleDB.MemDB
{
    public class MemUnit : DataItemBase, IToMemAddr
    {
        public int Offset;
        public MemAddress.AddressType AddrType = MemAddress.AddressType.SingleAlignment;
        /// <summary>
        /// 位地址
        /// </summary>
        public int BitAddr = 0;
        /// <summary>
        /// 地址长度
        /// </summary>
        public int Len = 0;
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit = "";
        /// <summary>
        /// 读写权限
        /// </summary>
        public RWPermission RWRight = RWPermission.ReadOnly;
        /// <summary>
        /// 最小值
        /// </summary>
        public long Min = 0;
        /// <summary>
        /// 最大值
        /// </summary>
        public long Max = 1;
        /// <summary>
        /// 最小值
        /// </summary>
        public double dMin = 0;
        /// <summary>
        /// 最大值
        /// </summary>
        public double dMax = 1;
        /// <summary>
        /// 缩放因子
        /// </summary>
        public double ScalingFactor = 1;
        /// <summary>
        /// 符号
        /// </summary>
        public string sign = "";
        /// <summary>
        /// 参数值
        /// </summary>
        public string ValueStr = "";

        /// <summary>
        /// 页号
        /// </summary>
        [XmlIgnore]
        public int PageNo = 0;
        /// <summary>
        /// 内存空间名称
        /// </summary>
        [XmlIgnore]
        public string MemName = "";

        /// <summary>
        /// 地址别名
        /// </summary>
        public string AddrAlias { get; set; }

        public MemAddress ToMemAddr()
        {
            MemAddress addr = new MemAddress();
            // Pages are 256 units apart, so page 2 with offset 5 gives address 517. BitAddr is
            // reduced by one: 3 becomes 2, and the default 0 becomes -1.
            addr.Addr = this.PageNo * 256 + this.Offset;
            addr.AddrType = AddrType;
            addr.BitAddr = BitAddr - 1;
            addr.Len = Len;
            addr.MemName = this.MemName;
            addr.AddrAlias = AddrAlias;
            ulong v = 0;
            // For bit and single-alignment units whose ValueStr parses as an unsigned integer,
            // that value is preloaded into addrValue. Negative or fractional text leaves addrValue
            // as MemAddress created it.
            if ((AddrType == MemAddress.AddressType.BitAlignment || AddrType == MemAddress.AddressType.SingleAlignment) && !string.IsNullOrWhiteSpace(ValueStr) && ulong.TryParse(ValueStr, out v))
                addr.addrValue.u64 = v;
            return addr;
        }

        #region 代替序列化读写功能
        /// <summary>
        /// obj is cast directly, so it must be a MemUnit. Single and bit values are compared as
        /// numbers, so "1.0" equals "1". Two units whose ValueStr does not parse, empty ones
        /// included, are unequal. Unit, RWRight, the limits, sign and ScalingFactor are not
        /// compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            MemUnit mu1 = (MemUnit)obj;
            if (PageNo == mu1.PageNo && MemName == mu1.MemName &&
                Offset == mu1.Offset && AddrType == mu1.AddrType &&
                BitAddr == mu1.BitAddr && Len == mu1.Len && ID == mu1.ID)
            {
                if (AddrType == MemAddress.AddressType.MultiAlignment)
                    return ValueStr == mu1.ValueStr;
                double v1 = 0;
                double v2 = 0;
                if (double.TryParse(ValueStr, out v1) && double.TryParse(mu1.ValueStr, out v2))
                {
                    return v2 == v1;
                }
            }
            return false;
        }

        public override void Lstr2Object(List<string> ls)
        {
            base.Lstr2Object(ls);
            int startIndex = 2;
            // Reads positions 2 to 14, so the list needs at least 15 entries. A failed integer
            // parse sets its field to 0, and an AddrType or access right outside 1 to 3 keeps its
            // current value.
            int.TryParse(ls[startIndex], out this.PageNo);
            ++startIndex;
            int rw = 1;
            if (int.TryParse(ls[startIndex], out rw) && rw > 0 && rw < 4)
                this.RWRight = (RWPermission)rw;
            ++startIndex;
            this.MemName = ls[startIndex];
            ++startIndex;
            int.TryParse(ls[startIndex], out this.Offset);
            ++startIndex;
            if (int.TryParse(ls[startIndex], out rw) && rw > 0 && rw < 4)
                this.AddrType = (MemAddress.AddressType)rw;
            ++startIndex;
            int.TryParse(ls[startIndex], out this.BitAddr);
            ++startIndex;
            int.TryParse(ls[startIndex], out this.Len);
            ++startIndex;
            Unit = ls[startIndex];
            ++startIndex;
            // Min and Max are truncated from the doubles, so -2.7 gives -2. When parsing fails,
            // dMin becomes 0 but Min keeps its previous value.
            if (double.TryParse(ls[startIndex],out this.dMin))
                this.Min = (long)dMin;
            ++startIndex;
            if (double.TryParse(ls[startIndex], out this.dMax))
                this.Max = (long)dMax;
            ++startIndex;
            this.sign = ls[startIndex];
            ++startIndex;
            // Unparseable text leaves ScalingFactor at 0, which the converters treat as 1 when
            // encoding and as no scaling when decoding.
            double.TryParse(ls[startIndex], out this.ScalingFactor);
            ++startIndex;
            this.ValueStr = ls[startIndex];
            ++startIndex;

            // The alias is reset to the ID on every load.
            AddrAlias = ID;
        }

        public override List<string> Object2Lstr()
        {
            List<string> ret = base.Object2Lstr();
            ret.Add(this.PageNo.ToString());
            ret.Add(((int)this.RWRight).ToString());
            ret.Add(this.MemName);
            ret.Add(this.Offset.ToString());
            ret.Add(((int)this.AddrType).ToString());
            ret.Add(this.BitAddr.ToString());
            ret.Add(this.Len.ToString());
            ret.Add(Unit);
            // Writes the fractional dMin and dMax; loading restores Min and Max from them.
            ret.Add(this.dMin.ToString("R"));
            ret.Add(this.dMax.ToString("R"));
            ret.Add(this.sign);
            ret.Add(this.ScalingFactor.ToString());
            ret.Add(this.ValueStr);
            return ret;
        }
        #endregion
    }
}
