using System.Collections.Generic;

namespace PeldeZa.CusClass
{
    /// <summary>
    /// 登录会话对象: what a logged-on DCC link carries in its session's AppObj.
    /// </summary>
    public class DCCSessionObj
    {
        public EDCCType dccType = EDCCType.OrdinaryDCC;
        /// <summary>
        /// An ordinary DCC: the List&lt;string&gt; of DTU ids it monitors; a virtual COM: its name.
        /// </summary>
        public object obj = null;
        /// <summary>
        /// DTU ids whose status this DCC asked for.
        /// </summary>
        public List<string> statusDTUIDs = new List<string>();
        /// <summary>
        /// Set by the first monitor request, which drops what was monitored before it.
        /// </summary>
        public bool bHaveDesignateDTU = false;
    }
}
