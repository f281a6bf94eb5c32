using System;
using System.Collections.Generic;

namespace PeldeZa.CusClass.TransManager.DataStruct
{
    /// <summary>
    /// 映射实体 (as 003's, over this part's interface types)
    /// </summary>
    [Serializable]
    public class MappingEntry
    {
        public int ID;
        /// <summary>
        /// A节点类型
        /// </summary>
        public ETransitionInterfaceType MAType;
        /// <summary>
        /// B节点类型
        /// </summary>
        public ETransitionInterfaceType MBType;
        /// <summary>
        /// A节点ID
        /// </summary>
        public String MAID="";
        /// <summary>
        /// B节点ID
        /// </summary>
        public String MBID = "";
        /// <summary>
        /// A节点参数
        /// </summary>
        public String MAPara = "";
        /// <summary>
        /// B节点参数
        /// </summary>
        public String MBPara="";
        /// <summary>
        /// Built by joining type and id with no separator, so different pairs can produce the same
        /// key.
        /// </summary>
        public String KeyID
        {
            get 
            {
                return MAType.ToString() + MBType.ToString() + MAID + MBID;
            }
        }
    }
    /// <summary>
    /// One node per interface in TranInteManager. mapTo holds the keys it sends to, and
    /// bMappedAmount counts how many nodes send to it.
    /// </summary>
    class InternalMapElement
    {
        public ITransition i;
        public List<String> mapTo = new List<String>();
        public int bMappedAmount = 0;
    }
}
