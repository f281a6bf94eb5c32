/*
 * Describes one page of a memory space by page number, access right, space name and description.
 * The page holds its units in Units and indexes them by ID through UnitDic. Reading UnitDic
 * rebuilds the index whenever it no longer matches Units, and stamps the page's PageNo and MemName
 * onto each unit, which MemUnit.ToMemAddr uses to form addresses. The indexer, Equals and
 * MakeACopy all go through this index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using VelriFen.Globals;

namespace VelriFen.LittleDB.MemDB
{
    public class MemPage : DataItemBase
    {
        /// <summary>
        /// key  ID
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, MemUnit> UnitDic
        {
            get
            {
                // Rebuilds when the dictionary does not hold exactly the units in Units. Duplicate
                // IDs keep the first unit and keep the counts unequal, so the rebuild runs on every read.
                if (!(unitDic.Count == Units.Count) || Units.Any(u => !unitDic.ContainsKey(u.ID) || !ReferenceEquals(unitDic[u.ID], u)))
                {
                    unitDic.Clear();
                    foreach (var item in Units)
                    {
                        // The stamp happens only during a rebuild, so a later change to the page's
                        // PageNo or MemName does not reach the units while the index still
                        // matches.
                        item.PageNo = this.PageNo;
                        item.MemName = this.MemName;
                        if (!unitDic.ContainsKey(item.ID))
                            unitDic.Add(item.ID, item);
                    }
                }
                return unitDic;
            }
            set
            {
                unitDic = value;
            }
        }

        /// <summary>
        /// 获取配置文件信息,对配置文件修改时不要用到此项
        /// </summary>
        /// <param name="unitName"></param>
        /// <returns></returns>
        public MemUnit this[string unitName]
        {
            get
            {
                // Returns null for an unknown name; the lookup may rebuild UnitDic first.
                if (UnitDic.ContainsKey(unitName))
                    return UnitDic[unitName];
                else
                    return null;
            }
        }

        /// <summary>
        /// 页号
        /// </summary>
        [XmlAttribute]
        public int PageNo = 0;
        /// <summary>
        /// 读写权限
        /// </summary>
        [XmlAttribute]
        public RWPermission RWRight = RWPermission.ReadOnly;
        /// <summary>
        /// 空间名称
        /// </summary>
        [XmlAttribute]
        public string MemName = "";
        /// <summary>
        /// 描述
        /// </summary>
        [XmlAttribute]
        public string Description = "";

        public List<MemUnit> Units = new List<MemUnit>();

        protected Dictionary<string, MemUnit> unitDic = new Dictionary<string, MemUnit>();

        public override IDataItem MakeACopy()
        {
            MemPage mp = base.MakeACopy() as MemPage;
            // The copy's Units are rebuilt from UnitDic with a MakeACopy of each unit, so a unit
            // whose ID repeats an earlier one is not carried over.
            mp.Units = new List<MemUnit>();
            IEnumerator enumerator = UnitDic.GetEnumerator();
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, MemUnit> kv = (KeyValuePair<string, MemUnit>)enumerator.Current;
                mp.Units.Add(kv.Value.MakeACopy() as MemUnit);
            }
            return mp;
        }

        /// <summary>
        /// Returns false for null or a non-MemPage argument. Description is not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            MemPage mp1 = obj as MemPage;
            if ((object)mp1 == null)
                return false;
            if (mp1.ID == this.ID && mp1.PageNo == this.PageNo && mp1.RWRight == this.RWRight && mp1.MemName == MemName)
            {
                // Units are matched by ID in both directions, so their order in Units does not
                // matter; each matched pair must satisfy MemUnit.Equals.
                foreach (var item in this.Units)
                {
                    if (mp1[item.ID] != null && mp1[item.ID].Equals((object)item))
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }
                foreach (var item in mp1.Units)
                {
                    if (this[item.ID] != null && this[item.ID].Equals((object)item))
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }
                return true;
            }
            else
                return false;
        }

        public override void Lstr2Object(List<string> ls)
        {
            base.Lstr2Object(ls);
            // Positions 2 to 5 hold the page number, access right, space name and description, in
            // the order Object2Lstr writes them, and a list shorter than six entries throws. A
            // page number that fails to parse becomes 0, and an access right outside 1 to 3 keeps
            // the current value.
            int.TryParse(ls[2], out this.PageNo);
            int rw = 1;
            if (int.TryParse(ls[3], out rw) && rw > 0 && rw < 4)
                this.RWRight = (RWPermission)rw;
            this.MemName = ls[4];
            this.Description = ls[5];
        }

        public override List<string> Object2Lstr()
        {
            List<string> ret = base.Object2Lstr();
            ret.Add(this.PageNo.ToString());
            ret.Add(((int)this.RWRight).ToString());
            ret.Add(this.MemName);
            ret.Add(this.Description);
            return ret;
        }
    }
}
